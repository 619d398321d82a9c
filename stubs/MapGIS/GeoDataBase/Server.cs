// Stand-in for MapGIS: data server; every server name maps to the geodatabase folder of this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace MapGIS.GeoDataBase
{
    /// <summary>数据源（服务器）</summary>
    public partial class Server
    {
        /// <summary>Geodatabase files end with this extension.</summary>
        public const string GdbExt = ".hdf";

        private bool m_bConnected;

        public string SvcName { get; private set; }

        /// <summary>The folder that holds the geodatabase files: env BRIDADOR_GDB_DIR, else Data beside the program.</summary>
        public static string GdbDir
        {
            get
            {
                string strDir = Environment.GetEnvironmentVariable("BRIDADOR_GDB_DIR");
                if (string.IsNullOrEmpty(strDir))
                {
                    strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
                }
                Directory.CreateDirectory(strDir);
                return strDir;
            }
        }

        public bool Connect(string strSvcName, string strUser, string strPwd)
        {
            SvcName = strSvcName;
            m_bConnected = Directory.Exists(GdbDir);
            return m_bConnected;
        }

        public bool HasConnected
        {
            get { return m_bConnected; }
        }

        public void DisConnect()
        {
            m_bConnected = false;
        }

        /// <summary>Path of a geodatabase: a bare name lies in the folder, a path stays as it is.</summary>
        internal static string GdbPath(string strName)
        {
            if (strName.IndexOfAny(new[] { '/', '\\' }) >= 0 || Path.HasExtension(strName))
            {
                return Path.HasExtension(strName) ? strName : strName + GdbExt;
            }
            return Path.Combine(GdbDir, strName + GdbExt);
        }

        /// <summary>Names of the geodatabases in the folder (the id of one is its place in this list plus 1).</summary>
        internal static List<string> GdbNames()
        {
            List<string> lstName = new List<string>();
            foreach (string strFile in Directory.GetFiles(GdbDir, "*" + GdbExt))
            {
                lstName.Add(Path.GetFileNameWithoutExtension(strFile));
            }
            lstName.Sort(StringComparer.OrdinalIgnoreCase);
            return lstName;
        }

        public int GetDBID(string strName)
        {
            int i = GdbNames().FindIndex(s => string.Equals(s, strName, StringComparison.OrdinalIgnoreCase));
            return i + 1;
        }

        public DataBase OpenGDB(string strName)
        {
            if (!File.Exists(GdbPath(strName)))
            {
                return null;
            }
            DataBase db = new DataBase();
            return db.Open(GdbPath(strName)) ? db : null;
        }

        public DataBase OpenGDB(int iDbId)
        {
            List<string> lstName = GdbNames();
            return iDbId > 0 && iDbId <= lstName.Count ? OpenGDB(lstName[iDbId - 1]) : null;
        }

        /// <summary>Creates an empty geodatabase file of the given name; returns its id.</summary>
        public int CreateGDB(string strName)
        {
            DataBase db = new DataBase();
            if (!db.Open(GdbPath(strName)))
            {
                return 0;
            }
            db.Close();
            return GetDBID(strName);
        }

        /// <summary>Makes a geodatabase file known under a name: copies it into the folder when it lies elsewhere.</summary>
        public int AttachGDB(string strName, string strPath, string strLogPath = null)
        {
            string strDes = GdbPath(strName);
            if (!File.Exists(strPath))
            {
                return 0;
            }
            if (!string.Equals(Path.GetFullPath(strPath), Path.GetFullPath(strDes), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(strPath, strDes, true);
            }
            return GetDBID(strName);
        }

        public bool DetachGDB(string strName)
        {
            return GetDBID(strName) > 0;
        }

        public bool DetachGDB(int iDbId)
        {
            return iDbId > 0 && iDbId <= GdbNames().Count;
        }

        public bool DeleteGDB(string strName)
        {
            string strPath = GdbPath(strName);
            if (!File.Exists(strPath))
            {
                return false;
            }
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            File.Delete(strPath);
            return true;
        }
    }
}
