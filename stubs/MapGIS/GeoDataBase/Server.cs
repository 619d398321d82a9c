// Stand-in for MapGIS: data server; every server name maps to the geodatabase folder of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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

        /// <summary>Path of a geodatabase: a bare name lies in the folder (or where it was attached from), a path stays as it is.</summary>
        internal static string GdbPath(string strName)
        {
            if (strName.IndexOfAny(new[] { '/', '\\' }) >= 0 || Path.HasExtension(strName))
            {
                return Path.HasExtension(strName) ? strName : strName + GdbExt;
            }
            string strAttached;
            return Attached().TryGetValue(strName, out strAttached) ? strAttached : Path.Combine(GdbDir, strName + GdbExt);
        }

        /// <summary>The server's list of the geodatabases attached from elsewhere (name, tab, file; one a line), kept in the folder.</summary>
        private static string AttachedList
        {
            get { return Path.Combine(GdbDir, "Attached.txt"); }
        }

        /// <summary>Geodatabases attached from elsewhere whose file is there: name to file.</summary>
        private static Dictionary<string, string> Attached()
        {
            Dictionary<string, string> dicAttached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(AttachedList))
            {
                foreach (string[] arr in File.ReadAllLines(AttachedList).Select(s => s.Split('\t')))
                {
                    if (arr.Length == 2 && File.Exists(arr[1]))
                    {
                        dicAttached[arr[0]] = arr[1];
                    }
                }
            }
            return dicAttached;
        }

        private static void SaveAttached(Dictionary<string, string> dicAttached)
        {
            File.WriteAllLines(AttachedList, dicAttached.Select(p => p.Key + "\t" + p.Value));
        }

        /// <summary>Names of the geodatabases in the folder and of those attached (the id of one is its place in this list plus 1).</summary>
        internal static List<string> GdbNames()
        {
            List<string> lstName = Attached().Keys.ToList();
            foreach (string strFile in Directory.GetFiles(GdbDir, "*" + GdbExt))
            {
                if (!lstName.Contains(Path.GetFileNameWithoutExtension(strFile), StringComparer.OrdinalIgnoreCase))
                {
                    lstName.Add(Path.GetFileNameWithoutExtension(strFile));
                }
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

        /// <summary>Makes a geodatabase file known under a name where it lies: one elsewhere than the folder goes into the list of attached ones.</summary>
        public int AttachGDB(string strName, string strPath, string strLogPath = null)
        {
            if (!File.Exists(strPath))
            {
                return 0;
            }
            Dictionary<string, string> dicAttached = Attached();
            dicAttached.Remove(strName);
            string strFull = Path.GetFullPath(strPath);
            if (!string.Equals(strFull, Path.GetFullPath(Path.Combine(GdbDir, strName + GdbExt)), StringComparison.OrdinalIgnoreCase))
            {
                dicAttached[strName] = strFull;
            }
            SaveAttached(dicAttached);
            return GetDBID(strName);
        }

        /// <summary>Forgets an attached geodatabase (its file stays); one in the folder stays known.</summary>
        public bool DetachGDB(string strName)
        {
            if (GetDBID(strName) <= 0)
            {
                return false;
            }
            Dictionary<string, string> dicAttached = Attached();
            if (dicAttached.Remove(strName))
            {
                SaveAttached(dicAttached);
            }
            return true;
        }

        public bool DetachGDB(int iDbId)
        {
            List<string> lstName = GdbNames();
            return iDbId > 0 && iDbId <= lstName.Count && DetachGDB(lstName[iDbId - 1]);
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
