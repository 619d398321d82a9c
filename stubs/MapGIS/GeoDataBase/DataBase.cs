// Stand-in for MapGIS: a geodatabase, held in one SQLite file (catalog table gdb_xcls, one table per class).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace MapGIS.GeoDataBase
{
    /// <summary>地理数据库</summary>
    public partial class DataBase : IDisposable
    {
        internal SQLiteConnection m_conn;

        public string Name { get; private set; }
        public string FilePath { get; private set; }

        public bool HasOpened
        {
            get { return m_conn != null; }
        }

        /// <summary>One connection per geodatabase file, shared by all DataBase objects of that file (so that their writes do not lock each other).</summary>
        private sealed class SharedConn
        {
            internal SQLiteConnection Conn;
            internal int Refs;
            internal SQLiteTransaction Trans;
            internal int TransLevel;
            internal bool Temp;
        }

        /// <summary>Whether this is a temporary geodatabase (OpenTempDB).</summary>
        internal bool IsTemp
        {
            get { return m_shared != null && m_shared.Temp; }
        }

        /// <summary>Connections of the other open, non-temporary geodatabases that hold a spatial reference list.</summary>
        internal List<SQLiteConnection> OtherConns()
        {
            List<SQLiteConnection> lstConn = new List<SQLiteConnection>();
            lock (s_dicConn)
            {
                foreach (SharedConn shared in s_dicConn.Values)
                {
                    if (shared != m_shared && !shared.Temp && new SQLiteCommand("SELECT 1 FROM sqlite_master WHERE name='gdb_sref'", shared.Conn).ExecuteScalar() != null)
                    {
                        lstConn.Add(shared.Conn);
                    }
                }
            }
            return lstConn;
        }

        private static readonly Dictionary<string, SharedConn> s_dicConn = new Dictionary<string, SharedConn>(StringComparer.OrdinalIgnoreCase);
        private SharedConn m_shared;

        /// <summary>Opens (creating when absent) the geodatabase file.</summary>
        public bool Open(string strPath)
        {
            Close();
            string strFull = Path.GetFullPath(strPath);
            Directory.CreateDirectory(Path.GetDirectoryName(strFull));
            lock (s_dicConn)
            {
                // 文件已删去而旧连接还由开着的类占着时，新开一个（建新文件），旧连接留给那些类
                if (!s_dicConn.TryGetValue(strFull, out m_shared) || !File.Exists(strFull))
                {
                    SQLiteConnection conn = new SQLiteConnection("Data Source=" + strFull + ";Default Timeout=30");
                    conn.Open();
                    m_shared = new SharedConn { Conn = conn };
                    s_dicConn[strFull] = m_shared;
                }
                m_shared.Refs++;
            }
            m_conn = m_shared.Conn;
            FilePath = strFull;
            Name = Path.GetFileNameWithoutExtension(strFull);
            Exec("CREATE TABLE IF NOT EXISTS gdb_xcls (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT UNIQUE COLLATE NOCASE, "
                + "xtype INTEGER, geomtype INTEGER, alias TEXT, dsid INTEGER, srid INTEGER, fields TEXT)");
            return true;
        }

        public void Close()
        {
            if (m_conn == null)
            {
                return;
            }
            // 如宿主：由本库打开的类仍开着时，库在其最后一个类关闭时才关闭
            if (m_iOpenCls > 0)
            {
                m_bClosePending = true;
                return;
            }
            lock (s_dicConn)
            {
                if (--m_shared.Refs == 0)
                {
                    if (m_shared.Trans != null)
                    {
                        m_shared.Trans.Commit();
                    }
                    m_shared.Conn.Dispose();
                    SharedConn shared;
                    if (s_dicConn.TryGetValue(FilePath, out shared) && shared == m_shared)
                    {
                        s_dicConn.Remove(FilePath);
                    }
                }
            }
            m_shared = null;
            m_conn = null;
            m_srefMng = null;
        }

        public void Dispose()
        {
            Close();
        }

        internal bool BeginTrans()
        {
            if (!HasOpened)
            {
                return false;
            }
            if (m_shared.TransLevel++ == 0)
            {
                m_shared.Trans = m_conn.BeginTransaction();
            }
            return true;
        }

        internal bool CommitTrans()
        {
            if (!HasOpened || m_shared.TransLevel == 0)
            {
                return false;
            }
            if (--m_shared.TransLevel == 0)
            {
                m_shared.Trans.Commit();
                m_shared.Trans.Dispose();
                m_shared.Trans = null;
            }
            return true;
        }

        internal SQLiteCommand Cmd(string strSql, params object[] args)
        {
            SQLiteCommand cmd = m_conn.CreateCommand();
            cmd.CommandText = strSql;
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        internal int Exec(string strSql, params object[] args)
        {
            using (SQLiteCommand cmd = Cmd(strSql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal object Scalar(string strSql, params object[] args)
        {
            using (SQLiteCommand cmd = Cmd(strSql, args))
            {
                object obj = cmd.ExecuteScalar();
                return obj is DBNull ? null : obj;
            }
        }

        /// <summary>The stored kind of a class kind asked for (feature, annotation, table).</summary>
        internal static XClsType Kind(XClsType type)
        {
            type = XClsKind.Canon(type);
            return type == XClsType.SFCls || type == XClsType.Unknown ? XClsType.SFCls : type;
        }

        /// <summary>类是否存在，返回类ID（不存在为0；已关闭的库（如随其最后一个类删去的临时库）中没有类）</summary>
        public int XClsIsExist(XClsType type, string strName)
        {
            if (!HasOpened)
            {
                return 0;
            }
            object obj = Scalar("SELECT id FROM gdb_xcls WHERE name=@p0 AND xtype=@p1", strName, (int)Kind(type));
            return obj == null ? 0 : System.Convert.ToInt32(obj);
        }

        /// <summary>取某种类的ID列表</summary>
        public List<int> GetXclses(XClsType type, int iDsId = 0)
        {
            List<int> lstId = new List<int>();
            using (SQLiteCommand cmd = Cmd("SELECT id FROM gdb_xcls WHERE xtype=@p0 ORDER BY id", (int)Kind(type)))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    lstId.Add(reader.GetInt32(0));
                }
            }
            return lstId;
        }

        /// <summary>Name of the class of an id.</summary>
        public string GetXclsName(XClsType type, int iClsId)
        {
            return (string)Scalar("SELECT name FROM gdb_xcls WHERE id=@p0", iClsId);
        }

        /// <summary>删除类</summary>
        public bool DeleteXCls(XClsType type, int iClsId)
        {
            string strName = (string)Scalar("SELECT name FROM gdb_xcls WHERE id=@p0 AND xtype=@p1", iClsId, (int)Kind(type));
            if (strName == null)
            {
                return false;
            }
            Exec("DROP TABLE IF EXISTS " + ClsStore.Quote(strName));
            Exec("DELETE FROM gdb_xcls WHERE id=@p0", iClsId);
            return true;
        }
    }
}
