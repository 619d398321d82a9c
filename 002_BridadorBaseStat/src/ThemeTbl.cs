namespace Bridador.BaseStat
{
    public struct ThemeTbl
    {
        /// <summary>
        /// 专项强名
        /// </summary>
        public string strSubName;

        /// <summary>
        /// 统计表的名称
        /// </summary>
        public string strStatTbl;

        /// <summary>
        /// 数据库中的表名，多个以“，”分割
        /// </summary>
        public string strTableName;
        
        /// <summary>
        /// 统计的条件
        /// </summary>
        public string strWhere;

        /// <summary>
        /// 排序的条件
        /// </summary>
        public string strOrder;

        /// <summary>
        /// 需要显示的图层
        /// </summary>
        public string strLayerName;

        /// <summary>
        /// Export settings text, matching strTOut in PrintTabel and TblInfor.
        /// </summary>
        public string strTOut;
    }
}
