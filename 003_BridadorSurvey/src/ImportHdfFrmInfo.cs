using System.Collections.Generic;

namespace Bridador.Survey
{
    /// <summary>
    /// 导入Db文件窗体输入信息类
    /// </summary>
    public class ImportHdfFrmInfo
    {
        public ImportHdfFrmInfo()
        {
        }

        /// <summary>
        /// SQLite数据库文件路径
        /// </summary>
        public string StrDbPath { get; set; }

        /// <summary>
        /// 空间数据库URL
        /// </summary>
        public string StrDbUrl { get; set; }

        /// <summary>
        /// 待导入的表信息列表
        /// </summary>
        public List<ImportTblInfo> LstImportTblInfos { get; set; }
    }
}
