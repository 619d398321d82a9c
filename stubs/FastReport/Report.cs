// Stand-in for FastReport (report engine): a template is read as text, and each "[Name]" in it
// names a parameter or a "[table.Column]" to show; Prepare lays out the title, those parameters
// and the registered tables as rows of cells, ready for an export.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FastReport
{
    /// <summary>
    /// 报表：模板、参数、数据和准备好的行
    /// </summary>
    public class Report : IDisposable
    {
        private string m_strName = "";
        private string m_strTemplate = "";
        private readonly Dictionary<string, object> m_dicParam = new Dictionary<string, object>();
        private readonly List<DataTable> m_lstTable = new List<DataTable>();

        public Report()
        {
            PrintSettings = new PrintSettings();
        }

        public PrintSettings PrintSettings { get; private set; }

        /// <summary>
        /// 报表名(模板文件名)
        /// </summary>
        internal string Name
        {
            get { return m_strName; }
        }

        /// <summary>
        /// Prepare生成的行，未准备时为null
        /// </summary>
        internal List<object[]> PreparedRows { get; private set; }

        /// <summary>
        /// 读入模板文件，文件不存在时抛出异常
        /// </summary>
        public void Load(string strFileName)
        {
            // FastReport reads a template file as an XML report definition with bands and objects;
            // here its structure is never checked, and only the bracketed names in it are used
            // later by Prepare.
            m_strTemplate = File.ReadAllText(strFileName);
            m_strName = Path.GetFileNameWithoutExtension(strFileName.Replace('\\', '/'));
            PreparedRows = null;
        }

        public void SetParameterValue(string strName, object value)
        {
            m_dicParam[strName] = value;
        }

        /// <summary>
        /// 登记数据集的表，同名的表替换先前的
        /// </summary>
        public void RegisterData(DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                m_lstTable.RemoveAll(t => t.TableName == dt.TableName);
                m_lstTable.Add(dt);
            }
        }

        /// <summary>
        /// 生成行：报表名；模板提到的参数(名称、值)；每个表的列名行和数据行。模板提到
        /// [表名.列名]时只取这些列(按提到的顺序)，否则取全部列
        /// </summary>
        public bool Prepare()
        {
            List<string> lstMention = Regex.Matches(m_strTemplate, @"\[([^\[\]]+)\]").Cast<Match>()
                .Select(m => m.Groups[1].Value.Trim()).Distinct().ToList();
            List<object[]> lstRow = new List<object[]>();
            lstRow.Add(new object[] { m_strName });
            foreach (string strMention in lstMention)
            {
                if (m_dicParam.ContainsKey(strMention))
                {
                    lstRow.Add(new object[] { strMention, m_dicParam[strMention] });
                }
            }
            foreach (DataTable dt in m_lstTable)
            {
                string strPrefix = dt.TableName + ".";
                List<DataColumn> lstCol = lstMention.Where(s => s.StartsWith(strPrefix) && dt.Columns.Contains(s.Substring(strPrefix.Length)))
                    .Select(s => dt.Columns[s.Substring(strPrefix.Length)]).ToList();
                if (lstCol.Count == 0)
                {
                    lstCol = dt.Columns.Cast<DataColumn>().ToList();
                }
                lstRow.Add(lstCol.Select(c => (object)c.ColumnName).ToArray());
                foreach (DataRow row in dt.Rows)
                {
                    lstRow.Add(lstCol.Select(c => row[c]).ToArray());
                }
            }
            PreparedRows = lstRow;
            // Prepare always returns true here, while FastReport's Prepare returns false when the
            // report was not prepared successfully.
            return true;
        }

        public void Export(Export.ExportBase export, string strFileName)
        {
            export.Export(this, strFileName);
        }

        public void Dispose()
        {
            m_dicParam.Clear();
            m_lstTable.Clear();
            PreparedRows = null;
        }
    }

    public class PrintSettings
    {
        /// <summary>
        /// 只记录设置的值，不显示打印对话框
        /// </summary>
        public bool ShowDialog { get; set; }
    }

    /// <summary>
    /// 环境设置
    /// </summary>
    public class EnvironmentSettings
    {
        public EnvironmentSettings()
        {
            ReportSettings = new ReportSettings();
        }

        public ReportSettings ReportSettings { get; private set; }
    }

    public class ReportSettings
    {
        /// <summary>
        /// 只记录设置的值，不显示进度
        /// </summary>
        public bool ShowProgress { get; set; }
    }
}
