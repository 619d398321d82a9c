// Stand-in for Esri's File Geodatabase API (Esri.FileGDB): a geodatabase is a folder holding one
// SQLite file, a table is an SQLite table with an OBJECTID column, and SQL runs on SQLite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace Esri.FileGDB
{
    /// <summary>
    /// 文件地理数据库(文件夹)
    /// </summary>
    public class Geodatabase
    {
        private const string DbFileName = "gdb.sqlite";
        private readonly SQLiteConnection m_conn;

        private Geodatabase(string strPath)
        {
            m_conn = new SQLiteConnection("Data Source=" + Path.Combine(strPath, DbFileName));
            m_conn.Open();
        }

        /// <summary>
        /// 新建地理数据库，文件夹已存在时抛出异常
        /// </summary>
        public static Geodatabase Create(string strPath)
        {
            strPath = LocalPath(strPath);
            if (Directory.Exists(strPath))
            {
                throw new IOException(string.Format("geodatabase {0} already exists", strPath));
            }
            Directory.CreateDirectory(strPath);
            return new Geodatabase(strPath);
        }

        /// <summary>
        /// 打开地理数据库，不是地理数据库时抛出异常
        /// </summary>
        public static Geodatabase Open(string strPath)
        {
            strPath = LocalPath(strPath);
            // A folder written by Esri's File Geodatabase API holds its own table files and no
            // file with this name, so Open rejects a real file geodatabase.
            if (!File.Exists(Path.Combine(strPath, DbFileName)))
            {
                throw new FileNotFoundException(string.Format("{0} is not a geodatabase", strPath));
            }
            return new Geodatabase(strPath);
        }

        /// <summary>
        /// 打开表，路径的最后一节是表名；表不存在时抛出异常
        /// </summary>
        public Table OpenTable(string strPath)
        {
            string strName = TableName(strPath);
            using (SQLiteCommand cmd = new SQLiteCommand("select count(*) from sqlite_master where type = 'table' and name = @name", m_conn))
            {
                cmd.Parameters.AddWithValue("@name", strName);
                if (Convert.ToInt64(cmd.ExecuteScalar()) == 0)
                {
                    throw new ArgumentException(string.Format("table {0} does not exist", strName));
                }
            }
            return new Table(m_conn, strName);
        }

        /// <summary>
        /// 新建表：OBJECTID和给出的列，路径的最后一节是表名；表已存在时抛出异常
        /// </summary>
        public Table CreateTable(string strPath, IEnumerable<string> columns)
        {
            string strName = TableName(strPath);
            // Columns are declared by name only, with no type, so SQLite stores any value in them,
            // whereas the FileGDB API's CreateTable takes an XML table definition with typed
            // fields.
            StringBuilder sb = new StringBuilder("create table " + Quote(strName) + " (OBJECTID integer primary key autoincrement");
            foreach (string strCol in columns)
            {
                sb.Append(", ").Append(Quote(strCol));
            }
            sb.Append(")");
            using (SQLiteCommand cmd = new SQLiteCommand(sb.ToString(), m_conn))
            {
                cmd.ExecuteNonQuery();
            }
            return new Table(m_conn, strName);
        }

        internal static string Quote(string strName)
        {
            return "\"" + strName.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 删除表(任何数据集类型都按表删除)
        /// </summary>
        public void Delete(string strPath, string strDatasetType)
        {
            // strDatasetType is never read here, while in the FileGDB API the type tells Delete
            // what kind of item the path names.
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("drop table \"{0}\"", TableName(strPath).Replace("\"", "\"\"")), m_conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行SQL，返回读到的全部行
        /// </summary>
        public RowCollection ExecuteSQL(string strSql)
        {
            // The text goes to SQLite unchanged, so any SQLite statement is accepted here, while
            // the FileGDB API's ExecuteSQL accepts only its own limited SQL dialect.
            List<Row> lstRow = new List<Row>();
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> dicValue = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dicValue[reader.GetName(i)] = reader.GetValue(i);
                    }
                    lstRow.Add(new Row(dicValue));
                }
            }
            return new RowCollection(lstRow);
        }

        private static string TableName(string strPath)
        {
            return strPath.Substring(strPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        private static string LocalPath(string strPath)
        {
            return Path.DirectorySeparatorChar == '/' ? strPath.Replace('\\', '/') : strPath;
        }
    }

    /// <summary>
    /// 表
    /// </summary>
    public class Table
    {
        private SQLiteConnection m_conn;
        private readonly string m_strName;

        internal Table(SQLiteConnection conn, string strName)
        {
            m_conn = conn;
            m_strName = strName;
        }

        /// <summary>
        /// 按OBJECTID删除行
        /// </summary>
        public void Delete(Row row)
        {
            if (m_conn == null)
            {
                throw new InvalidOperationException(string.Format("table {0} is closed", m_strName));
            }
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("delete from \"{0}\" where OBJECTID = @oid", m_strName.Replace("\"", "\"\"")), m_conn))
            {
                cmd.Parameters.AddWithValue("@oid", row.OID);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 插入一行(行中给出的列)
        /// </summary>
        public void Insert(Row row)
        {
            if (m_conn == null)
            {
                throw new InvalidOperationException(string.Format("table {0} is closed", m_strName));
            }
            List<string> lstCol = new List<string>(row.Columns);
            StringBuilder sbCol = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            for (int i = 0; i < lstCol.Count; i++)
            {
                sbCol.Append(i == 0 ? "" : ", ").Append(Geodatabase.Quote(lstCol[i]));
                sbVal.Append(i == 0 ? "@p" : ", @p").Append(i);
            }
            string strSql = lstCol.Count == 0 ? string.Format("insert into {0} default values", Geodatabase.Quote(m_strName))
                : string.Format("insert into {0} ({1}) values ({2})", Geodatabase.Quote(m_strName), sbCol, sbVal);
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn))
            {
                for (int i = 0; i < lstCol.Count; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, row[lstCol[i]] ?? DBNull.Value);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            m_conn = null;
        }
    }

    /// <summary>
    /// 行：字段名到值
    /// </summary>
    public class Row
    {
        private readonly Dictionary<string, object> m_dicValue;

        public Row()
            : this(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase))
        {
        }

        internal Row(Dictionary<string, object> dicValue)
        {
            m_dicValue = dicValue;
        }

        /// <summary>
        /// 字段的值，没有该字段时为null
        /// </summary>
        public object this[string strField]
        {
            get { object obj; return m_dicValue.TryGetValue(strField, out obj) ? obj : null; }
            set { m_dicValue[strField] = value; }
        }

        internal IEnumerable<string> Columns
        {
            get { return m_dicValue.Keys; }
        }

        /// <summary>
        /// OBJECTID的值，查询结果没有该字段时抛出异常
        /// </summary>
        internal long OID
        {
            get { return Convert.ToInt64(m_dicValue["OBJECTID"]); }
        }
    }

    public class RowCollection : IEnumerable<Row>
    {
        private readonly List<Row> m_lstRow;

        internal RowCollection(List<Row> lstRow)
        {
            m_lstRow = lstRow;
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return m_lstRow.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_lstRow.GetEnumerator();
        }
    }
}
