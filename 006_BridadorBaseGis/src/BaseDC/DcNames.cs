/*
 * Keeps the SQLite data-center database in the framework config folder and reads its tables.
 * DcDataBase.Open creates the folder and database when they are absent. On every open it runs the
 * create-if-absent statements built by XzqIndexTable and PrjCatalogTable, plus the optional
 * DataCenter.sql script. ReadTable and the lazily cached CDcTable build on Open, so each read
 * opens and closes its own connection. PrjCatalogTable derives its columns from ClassifyKeys, and
 * DcCommand maps command-name prefixes to these table names.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.BaseDC.FileNames
{
    /// <summary>
    /// 数据中心用到的文件名
    /// </summary>
    public class DcFileName
    {
        /// <summary>
        /// 数据中心库(SQLite)：行政区划索引、调查成果目录、工程信息
        /// </summary>
        public const string strDataCenterDb = "DataCenter.sqlite";
        /// <summary>
        /// 行政区划代码各级长度配置
        /// </summary>
        public const string strRegionCodeLength = "RegionCodeLength.xml";
        /// <summary>
        /// 数据中心库各表的建表语句
        /// </summary>
        public const string strDataCenterSql = "DataCenter.sql";

        /// <summary>
        /// 配置文件夹下的文件全路径
        /// </summary>
        public static string GetConfigFile(string strFileName)
        {
            // Joins the name onto the framework config path, so every data-center file, the
            // database included, is looked up in that one folder.
            return Path.Combine(BaseOperate.GetFrameConfigPath(), strFileName);
        }
    }
}

namespace Bridador.BaseDC.DC
{
    /// <summary>
    /// 数据中心库连接；库文件不存在时建空库与表
    /// </summary>
    public class DcDataBase
    {
        /// <summary>
        /// 打开数据中心库(调用者负责关闭)
        /// </summary>
        public static SQLiteConnection Open()
        {
            string strFile = FileNames.DcFileName.GetConfigFile(FileNames.DcFileName.strDataCenterDb);
            string strDir = Path.GetDirectoryName(strFile);
            // SQLite creates a missing database file but not a missing folder, so the folder is
            // made first.
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + strFile);
            conn.Open();
            // Both built-in statements use CREATE TABLE IF NOT EXISTS, so running them on every
            // open leaves an existing database as it is and makes sure both tables exist before
            // any read.
            List<string> lstSql = new List<string>() { XzDw.XzqIndexTable.CreateSql(), MetaData.PrjCatalogTable.CreateSql() };
            string strSqlFile = FileNames.DcFileName.GetConfigFile(FileNames.DcFileName.strDataCenterSql);
            if (File.Exists(strSqlFile))
            {
                // The whole script text is passed as one command after the built-in statements, so
                // it also runs on every open.
                lstSql.Add(File.ReadAllText(strSqlFile));
            }
            foreach (string strSql in lstSql)
            {
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            // The connection is returned open and the caller must dispose it; ReadTable and
            // MapSheetTool wrap it in using.
            return conn;
        }

        /// <summary>
        /// 读表中满足条件(DataTable 表达式)的行；表不存在时为空表
        /// </summary>
        public static DataTable ReadTable(string strTable)
        {
            DataTable dt = new DataTable(strTable);
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@t", conn))
            {
                cmd.Parameters.AddWithValue("@t", strTable);
                // ExecuteScalar gives null when sqlite_master has no row for the name, so a
                // missing table yields an empty DataTable with no columns instead of an error.
                if (cmd.ExecuteScalar() == null)
                {
                    return dt;
                }
                // The name is bracketed with every ']' removed, so it cannot end the bracketed
                // identifier early; for example "A]B" is read as [AB].
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT * FROM [" + strTable.Replace("]", "") + "]", conn))
                {
                    adapter.Fill(dt);
                }
            }
            return dt;
        }
    }

    /// <summary>
    /// 数据中心库中的一张表
    /// </summary>
    public class CDcTable
    {
        protected string m_strTable;
        /// <summary>
        /// Cached table contents: null until the first read, and null again after Close.
        /// </summary>
        private DataTable m_dt = null;

        public CDcTable(string strTable)
        {
            m_strTable = strTable;
        }

        /// <summary>
        /// 表内容(首次用时读)
        /// </summary>
        protected DataTable Table
        {
            get
            {
                if (m_dt == null)
                {
                    // The whole table is loaded once and later calls reuse the cached copy, so
                    // later database changes are not seen until Close clears the cache.
                    m_dt = DcDataBase.ReadTable(m_strTable);
                }
                return m_dt;
            }
        }

        /// <summary>
        /// 按条件取行
        /// </summary>
        /// <param name="strWhere">DataTable 过滤表达式</param>
        /// <param name="bSortByFirstCol">是否按第一列排序</param>
        public DataRow[] GetDataRow(string strWhere, bool bSortByFirstCol)
        {
            DataTable dt = Table;
            // The column check matters for a missing table, which comes back with no columns; its
            // (empty) rows are then returned unsorted.
            if (bSortByFirstCol && dt.Columns.Count > 0)
            {
                // The first column's name is bracketed so that names with spaces or other special
                // characters work as a sort expression.
                return dt.Select(strWhere, "[" + dt.Columns[0].ColumnName + "]");
            }
            return dt.Select(strWhere);
        }

        public void Close()
        {
            if (m_dt != null)
            {
                // Disposing and nulling the cache makes the next Table access read the database
                // again.
                m_dt.Dispose();
                m_dt = null;
            }
        }
    }
}

namespace Bridador.BaseDC.XzDw
{
    /// <summary>
    /// 行政单位(行政区划)索引表
    /// </summary>
    public class XzqIndexTable
    {
        public const string strTable = "XZQ_INDEX";
        public const string strYear = "年度";

        public static string CreateSql()
        {
            // Builds a three-column text table: the code and name columns named by FN_COMM_MG,
            // then the year column.
            return string.Format("CREATE TABLE IF NOT EXISTS {0} ([{1}] TEXT, [{2}] TEXT, [{3}] TEXT)",
                strTable, Bridador.BaseGisOper.FN_COMM_MG.strXzqdm, Bridador.BaseGisOper.FN_COMM_MG.strXzqmc, strYear);
        }
    }
}

namespace Bridador.BaseDC.MetaData
{
    /// <summary>
    /// 调查成果目录表：一行一个图层，按行政区划、专题、年度、比例尺分类
    /// </summary>
    public class PrjCatalogTable
    {
        public const string strTable = "DC_PRJLAYER";
        /// <summary>
        /// 图层类型：0 矢量，1 表格，2 栅格
        /// </summary>
        public const string strLayerType = "图层类型";
        public const string strLayerCode = "图层简称";
        public const string strUrl = "URL";

        public static string CreateSql()
        {
            string strCols = "";
            foreach (string strKey in GeoAtt.ClassifyKeys.Keys)
            {
                // Each classify key gives a code column plus a name column carrying the suffix,
                // for example [专题] and [专题标注].
                strCols += string.Format("[{0}] TEXT, [{0}{1}] TEXT, ", strKey, GeoAtt.ClassifyKeys.strNameSuffix);
            }
            // With the four keys this makes twelve columns: eight from the keys, then layer code,
            // layer code name, layer type (INTEGER) and URL.
            return string.Format("CREATE TABLE IF NOT EXISTS {0} ({1}[{2}] TEXT, [{2}{3}] TEXT, [{4}] INTEGER, [{5}] TEXT)",
                strTable, strCols, strLayerCode, GeoAtt.ClassifyKeys.strNameSuffix, strLayerType, strUrl);
        }
    }
}

namespace Bridador.BaseDC.GeoAtt
{
    /// <summary>
    /// 成果分类信息的键：每键有代码列和"键+标注"的名称列
    /// </summary>
    public class ClassifyKeys
    {
        public const string strNameSuffix = "标注";
        /// <summary>
        /// The order of this array fixes the column order of DC_PRJLAYER.
        /// </summary>
        public static readonly string[] Keys = new string[] { "行政区划代码", "专题", "年度", "比例尺" };
    }
}

namespace Bridador.DC
{
    /// <summary>
    /// 数据中心按命令名取数：命令名对应目录表
    /// </summary>
    public class DcCommand
    {
        /// <summary>
        /// 命令对应的表；未知命令返回空串
        /// </summary>
        public static string GetTable(string strCmd)
        {
            // A null or empty command maps to no table, the same result as an unknown command.
            if (string.IsNullOrEmpty(strCmd))
            {
                return "";
            }
            // Matching is by prefix, so any command in the namespace, such as "DC.Region.List",
            // selects the table. The SurveyManager prefix is tested first.
            if (strCmd.StartsWith("DC.SurveyManager."))
            {
                return Bridador.BaseDC.MetaData.PrjCatalogTable.strTable;
            }
            if (strCmd.StartsWith("DC.Region."))
            {
                return Bridador.BaseDC.XzDw.XzqIndexTable.strTable;
            }
            return "";
        }
    }
}
