/*
 * Holds the types passed to the report exporter. PrintDataTbl gives one table's data or SQL, its
 * names and its region. PrintFastreport gives the signature, date and unit values that become
 * report parameters.
 */
using System.Data;

namespace Bridador.FsReport
{
    /// <summary>
    /// 出表类型
    /// </summary>
    public enum PrintType
    {
        /// <summary>报表模板出表</summary>
        FTR = 0,
        /// <summary>县级汇总表</summary>
        ptCounty,
        /// <summary>打印表格</summary>
        PRINT_Table,
        /// <summary>导出Excel</summary>
        EXCEL
    }

    /// <summary>
    /// 一张要输出的表：数据、表名和所属行政区
    /// </summary>
    public class PrintDataTbl
    {
        /// <summary>表数据(为空时按strSql从连接查询)</summary>
        public DataTable DataTbl { get; set; }
        /// <summary>中文表名(也是模板名)</summary>
        public string strTableNameCh { get; set; }
        /// <summary>输出文件名(不含扩展名，空时用表名)</summary>
        public string strPath { get; set; }
        /// <summary>
        /// Read only when DataTbl is null, and only together with a SQLite connection string.
        /// </summary>
        public string strSql { get; set; }
        /// <summary>
        /// Becomes the Xzqdm parameter and prefixes the file name when strPath is empty.
        /// </summary>
        public string strRegionCode { get; set; }
        public string strRegionName { get; set; }
        /// <summary>
        /// The exporter passes the region names, not these codes, as report parameters.
        /// </summary>
        public string strProvCode { get; set; }
        public string strProvName { get; set; }
        public string strCityCode { get; set; }
        public string strCityName { get; set; }
        public string strXianCode { get; set; }
        public string strXianName { get; set; }
        public string strXZCode { get; set; }
        public string strXZName { get; set; }
        public string strCunCode { get; set; }
        public string strCunName { get; set; }
    }

    /// <summary>
    /// 出表参数：填表人、审核人、日期、面积单位
    /// </summary>
    public class PrintFastreport
    {
        /// <summary>
        /// These five values become the WriteMan, CheckMan, WriteTime, CheckTime and AreaUnit
        /// report parameters.
        /// </summary>
        public string StrWriteMan { get; set; }
        public string StrCheckMan { get; set; }
        public string StrWriteTime { get; set; }
        public string StrCheckTime { get; set; }
        public string StrAreaUnit { get; set; }
        /// <summary>是否分幅</summary>
        public bool Bsubfield { get; set; }
        /// <summary>是否直接打印(此处只导出文件)</summary>
        public bool Bview { get; set; }
    }
}
