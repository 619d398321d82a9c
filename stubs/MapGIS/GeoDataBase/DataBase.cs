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

        /// <summary>Opens (creating when absent) the geodatabase file.</summary>
        public bool Open(string strPath)
        {
            Close();
            string strDir = Path.GetDirectoryName(Path.GetFullPath(strPath));
            Directory.CreateDirectory(strDir);
            m_conn = new SQLiteConnection("Data Source=" + strPath);
            m_conn.Open();
            FilePath = strPath;
            Name = Path.GetFileNameWithoutExtension(strPath);
            Exec("CREATE TABLE IF NOT EXISTS gdb_xcls (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT UNIQUE COLLATE NOCASE, "
                + "xtype INTEGER, geomtype INTEGER, alias TEXT, dsid INTEGER, srid INTEGER, fields TEXT)");
            return true;
        }

        public void Close()
        {
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
        }

        public void Dispose()
        {
            Close();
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

        /// <summary>类是否存在，返回类ID（不存在为0）</summary>
        public int XClsIsExist(XClsType type, string strName)
        {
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
