/*
 * Holds the region-level enum and the region helpers. The code-length settings are staged from an
 * XML config file by Load and only published to the indexer by Apply. CRegionIndex reads and
 * inserts rows of the data-center region index table. RegionTool looks up a name by code or a code
 * by name, taking the row with the latest year when no year is given. BridadorFrame keeps one
 * shared document operator, region tool and history tree in static fields for the whole program.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;
using Bridador.BaseDC.FileNames;
using Bridador.BaseDC.XzDw;
using Bridador.BaseGisOper;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 行政区划级别
    /// </summary>
    public enum HG_REGION_LEVEL
    {
        /// <summary>
        /// Town is 0, village 1 and group 2.
        /// </summary>
        strTown = 0,
        strVillage,
        strGroup,
    }

    /// <summary>
    /// 行政区划代码各级长度配置(Config/RegionCodeLength.xml)；Load 读入，Apply 后经索引器可取
    /// </summary>
    public class RegionCodeLengthXml
    {
        /// <summary>
        /// Load writes only the staged dictionary and the indexer reads only the applied one, so
        /// loaded values stay invisible until Apply runs.
        /// </summary>
        private Dictionary<string, string> m_dicLoaded = new Dictionary<string, string>();
        private Dictionary<string, string> m_dicApplied = new Dictionary<string, string>();

        public bool Load()
        {
            // Clearing comes before the file check, so a missing file leaves the staged set empty,
            // and a later Apply then empties the applied lengths as well.
            m_dicLoaded.Clear();
            string strFile = DcFileName.GetConfigFile(DcFileName.strRegionCodeLength);
            if (!File.Exists(strFile))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strFile);
            // Only element children of the root count; each element name maps to its trimmed text,
            // and a repeated name keeps the last value.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    m_dicLoaded[node.Name] = node.InnerText.Trim();
                }
            }
            return true;
        }

        public void Apply()
        {
            // Copying rather than sharing means a later Load cannot change lengths already
            // applied.
            m_dicApplied = new Dictionary<string, string>(m_dicLoaded);
        }

        /// <summary>
        /// 某级长度；无此项为 null
        /// </summary>
        public string this[string strKey]
        {
            get
            {
                string strVal;
                return m_dicApplied.TryGetValue(strKey, out strVal) ? strVal : null;
            }
        }
    }

    /// <summary>
    /// 行政区划索引表(数据中心库)
    /// </summary>
    public class CRegionIndex
    {
        /// <summary>
        /// 按过滤条件(DataTable 表达式)取行
        /// </summary>
        /// <param name="strWhere">过滤条件，空为全部</param>
        /// <param name="bSortByCode">是否按行政区代码排序</param>
        public DataRow[] GetDataRow(string strWhere, bool bSortByCode)
        {
            // Every call reads the whole table; strWhere is a DataTable filter expression
            // evaluated in memory, not SQL.
            DataTable dt = new DataTable(XzqIndexTable.strTable);
            using (SQLiteConnection conn = DC.DcDataBase.Open())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT * FROM " + XzqIndexTable.strTable, conn))
            {
                adapter.Fill(dt);
            }
            // DataTable.Select sorts ascending by the region code column here.
            return bSortByCode ? dt.Select(strWhere, FN_COMM_MG.strXzqdm) : dt.Select(strWhere);
        }

        /// <summary>
        /// 插入一条：字段名→值
        /// </summary>
        public bool Insert(Dictionary<string, string> dicFields)
        {
            if (dicFields == null || dicFields.Count == 0)
            {
                return false;
            }
            List<string> lstCol = dicFields.Keys.ToList();
            // Each column name is bracketed with any ']' removed, and each value is bound as @p0,
            // @p1, ..., e.g. {A:1, B:2} gives "INSERT INTO t ([A],[B]) VALUES (@p0,@p1)".
            string strSql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", XzqIndexTable.strTable,
                string.Join(",", lstCol.Select(c => "[" + c.Replace("]", "") + "]")),
                string.Join(",", lstCol.Select((c, i) => "@p" + i)));
            using (SQLiteConnection conn = DC.DcDataBase.Open())
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
            {
                for (int i = 0; i < lstCol.Count; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, dicFields[lstCol[i]]);
                }
                // Success means exactly one row was written.
                return cmd.ExecuteNonQuery() == 1;
            }
        }
    }

    /// <summary>
    /// 行政区划代码与名称互查
    /// </summary>
    public class RegionTool
    {
        /// <summary>
        /// 代码对应的名称；给年度时取该年度的，否则取最新年度的；无则空串
        /// </summary>
        public string GetNameByCode(string strCode, string strYear = null)
        {
            return Lookup(FN_COMM_MG.strXzqdm, strCode, FN_COMM_MG.strXzqmc, strYear);
        }

        /// <summary>
        /// 名称对应的代码；无则空串
        /// </summary>
        public string GetCodeByName(string strName, string strYear = null)
        {
            return Lookup(FN_COMM_MG.strXzqmc, strName, FN_COMM_MG.strXzqdm, strYear);
        }

        private string Lookup(string strKeyCol, string strKey, string strValCol, string strYear)
        {
            if (string.IsNullOrEmpty(strKey))
            {
                return "";
            }
            // Column names come from constants and are bracketed; only the lookup key and year are
            // bound as parameters.
            string strSql = string.Format("SELECT [{0}] FROM {1} WHERE [{2}]=@key", strValCol, XzqIndexTable.strTable, strKeyCol);
            if (!string.IsNullOrEmpty(strYear))
            {
                strSql += string.Format(" AND [{0}]=@year", XzqIndexTable.strYear);
            }
            // With no year, sorting by year descending and taking one row picks the latest year;
            // with a year, one matching row of that year.
            strSql += string.Format(" ORDER BY [{0}] DESC LIMIT 1", XzqIndexTable.strYear);
            using (SQLiteConnection conn = DC.DcDataBase.Open())
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
            {
                cmd.Parameters.AddWithValue("@key", strKey);
                cmd.Parameters.AddWithValue("@year", strYear ?? "");
                object obj = cmd.ExecuteScalar();
                // No row gives null and a NULL column gives DBNull; both become the empty string.
                return obj == null || obj == DBNull.Value ? "" : obj.ToString();
            }
        }
    }

    /// <summary>
    /// 用户历史目录
    /// </summary>
    public class HistoryTree
    {
        /// <summary>
        /// 当前用户的文档目录(不存在则建)
        /// </summary>
        public string GetUserDir()
        {
            // The folder is Documents\Bridador\<login name>; CreateDirectory does nothing if it
            // already exists.
            string strDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Bridador", Environment.UserName);
            Directory.CreateDirectory(strDir);
            return strDir;
        }
    }

    /// <summary>
    /// 框架：全局的工程文档、行政区划工具和历史目录
    /// </summary>
    public class BridadorFrame
    {
        /// <summary>
        /// These instances are created once when the class is first used and are shared by every
        /// caller.
        /// </summary>
        private static BridadorDocOperator m_docOperator = new BridadorDocOperator();
        /// <summary>
        /// The field is typed RegionTool but holds a BaseRegionTool, so callers get that subclass's
        /// behaviour through the base type.
        /// </summary>
        private static RegionTool m_regionTool = new Bridador.BaseOneMap.BaseRegionTool();
        private static HistoryTree m_historyTree = new HistoryTree();

        public static BridadorDocOperator PrjDocOperator
        {
            get { return m_docOperator; }
        }

        /// <summary>
        /// 行政区划工具(带缓存与改名的 BaseOneMap.BaseRegionTool)
        /// </summary>
        public static RegionTool RegionTool
        {
            get { return m_regionTool; }
        }

        public static HistoryTree HistoryTree
        {
            get { return m_historyTree; }
        }
    }
}
