namespace Bridador.BaseStat
{
    //用于存储一个统计表的结构
    public struct PrintTabel
    {
        public string strTableName ;//中文表名
        /// <summary>
        /// Query text kept unexecuted; PrintDataTable carries the filled DataTable for it.
        /// </summary>
        public string strSQL;       //统计语句sql
        public string strRegionName; //县区的名称
        public string strRegionCode; //县区的代码
        public string strYear; //年份
        public string strLayerName; //图层的名称
        public string strTOut;  //导出参数
    }
}
