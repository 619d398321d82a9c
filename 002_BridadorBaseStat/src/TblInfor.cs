namespace Bridador.BaseStat
{
    //专项统计时对后台数据库查询的相关信息
    public struct TblInfor
    {
        /// <summary>
        /// 表示可用，汇总，金额是否可用
        /// </summary>
        public string strtCheck;

        /// <summary>
        /// 表示系友成果表是否可以查询
        /// </summary>
        public string strbStat;

        /// <summary>
        /// 与之关联的专项图层名，为空则该表不允许统计
        /// </summary>
        public string strSubName;

        /// <summary>
        /// 专项统计表名（很奇怪的命名方式！优先显示自定义名字）
        /// </summary>
        public string strSubDemo;

        /// <summary>
        /// 对应的系友成果表的表名（若为空则不允许统计，优先返回自定义名字）
        /// </summary>
        public string strStatTbl;

        /// <summary>
        /// 该专项表对应真实数据库的表名
        /// </summary>
        public string strTableName;

        /// <summary>
        /// 专项统计表的统计条件（统计sql语句查询条件）
        /// </summary>
        public string strWhere;

        /// <summary>
        /// 排序条件
        /// </summary>
        public string strOrder;

        /// <summary>
        /// 导出参数
        /// </summary>
        public string strTOut;

        /// <summary>
        /// 表示该专项统计表是否需要显示，“0”为不显示
        /// </summary>
        public string strVisible;
    }
}
