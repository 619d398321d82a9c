namespace Bridador.Survey
{
    /// <summary>
    /// 待导入的表信息类
    /// </summary>
    public class ImportTblInfo
    {
        public ImportTblInfo()
        {
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string StrTblName { get; set; }

        /// <summary>
        /// 图层存在时是否覆盖
        /// </summary>
        public bool BIsCover { get; set; }
    }
}
