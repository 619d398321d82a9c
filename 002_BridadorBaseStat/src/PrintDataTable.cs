/*
 * Carries one filled DataTable with its query text, region, export setting and unit details.
 */
using System.Data;

namespace Bridador.BaseStat
{
    //添加了数据的统计表
    public struct PrintDataTable
    {
        public string strTableName;  //地类的中文名
        public string strSql;  //当前的查询sql语句
        public DataTable dt;  //一个地类所有字段的统计信息。
        public string strRegionName; //县区的名字
        public string strRegionCode; //县区的代码
        public string strTOut; //导出参数

        /// <summary>
        /// The unit is held as text, not as the AreaUnit enum, next to an integer length.
        /// </summary>
        public string AreaUnit;
        public int UnitLength;
    }
}
