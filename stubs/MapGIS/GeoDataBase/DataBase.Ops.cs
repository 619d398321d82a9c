// Stand-in for MapGIS: temporary geodatabases, URLs, feature datasets and transactions of a geodatabase.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using MapGIS.GeoObjects;

namespace MapGIS.GeoDataBase
{
    public partial class DataBase
    {
        private SpatialRefMng m_srefMng;

        /// <summary>gdbp://MapGisLocal/库名</summary>
        public string URL
        {
            get { return "gdbp://MapGisLocal/" + Name; }
        }

        public IntPtr Handle
        {
            get { return HandleTable.Of(this); }
        }

        public Server Server
        {
            get
            {
                Server svr = new Server();
                svr.Connect("MapGisLocal", "", "");
                return svr;
            }
        }

        public SpatialRefMng SpatialRefMng
        {
            get
            {
                if (m_srefMng == null && HasOpened)
                {
                    m_srefMng = new SpatialRefMng(this);
                }
                return m_srefMng;
            }
        }

        /// <summary>新建一个临时库（用完以 FreeTempDB 删除）</summary>
        public static DataBase OpenTempDB()
        {
            DataBase db = new DataBase();
            if (!db.Open(Server.GdbPath("Temp_" + Guid.NewGuid().ToString("N"))))
            {
                return null;
            }
            db.m_shared.Temp = true;
            lock (s_setTemp)
            {
                s_setTemp.Add(db);
            }
            return db;
        }

        /// <summary>还没删去的临时库：程序退出时（一次）删去，释放了仍在等其类的与没有释放的都删，不留到下次</summary>
        private static readonly HashSet<DataBase> s_setTemp = FreeTempAtExit();

        private static HashSet<DataBase> FreeTempAtExit()
        {
            HashSet<DataBase> set = new HashSet<DataBase>();
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                lock (set)
                {
                    foreach (DataBase db in new List<DataBase>(set))
                    {
                        db.m_iOpenCls = 0;
                        db.m_bHadCls = true;
                        FreeTempDB(db);
                    }
                }
            };
            return set;
        }

        /// <summary>本库对象上打开着的类数；释放时还有打开的类(或还没打开过类)则记下，待其都关闭(或程序退出)时再删</summary>
        internal int m_iOpenCls;
        internal bool m_bFreePending;
        internal bool m_bClosePending;
        /// <summary>本库对象上是否打开过类：刚新建就释放的临时库（如先释放、再以其句柄建工作类）待其类用完再删</summary>
        internal bool m_bHadCls;

        public static bool FreeTempDB(DataBase db)
        {
            if (db == null)
            {
                return false;
            }
            if (db.m_iOpenCls > 0 || !db.m_bHadCls && db.m_shared.Temp)
            {
                db.m_bFreePending = true;
                return true;
            }
            lock (s_setTemp)
            {
                s_setTemp.Remove(db);
            }
            string strPath = db.FilePath;
            db.Close();
            SQLiteConnection.ClearAllPools();
            if (strPath != null && File.Exists(strPath))
            {
                File.Delete(strPath);
            }
            return true;
        }

        /// <summary>按URL（gdbp://服务器/库名[/...]）打开库</summary>
        public static DataBase OpenByURL(string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl) || strUrl.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                return null;
            }
            string[] parts = strUrl.Substring(strUrl.IndexOf("://", StringComparison.Ordinal) + 3).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            // This stub ignores the server name in the URL (parts[0]) and always opens the
            // geodatabase by name from a new local Server, unlike MapGIS, where that part picks
            // the data source to connect to.
            return parts.Length < 2 ? null : new Server().OpenGDB(parts[1]);
        }

        /// <summary>取一个某类型的类对象（未打开）</summary>
        public IBasCls GetXClass(XClsType type)
        {
            switch (Kind(type))
            {
                case XClsType.ACls:
                    return new AnnotationCls(this);
                case XClsType.OCls:
                    return new ObjectCls(this);
                default:
                    return new SFeatureCls(this);
            }
        }

        /// <summary>创建要素数据集，返回其ID</summary>
        public int CreateFds(string strName, int iSrId = 0)
        {
            int iId = XClsIsExist(XClsType.Fds, strName);
            if (iId > 0)
            {
                return iId;
            }
            Exec("INSERT INTO gdb_xcls (name, xtype, geomtype, alias, dsid, srid) VALUES (@p0, @p1, 0, @p0, 0, @p2)", strName, (int)XClsType.Fds, iSrId);
            return System.Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
        }

        public bool RemoveFds(int iDsId)
        {
            return Exec("DELETE FROM gdb_xcls WHERE id=@p0 AND xtype=@p1", iDsId, (int)XClsType.Fds) > 0;
        }

        public bool CloseSFeatureCls(string strName)
        {
            return XClsIsExist(XClsType.SFCls, strName) > 0;
        }
    }

    /// <summary>库的系统信息</summary>
    public partial class GDBSysInfo
    {
        public string Name { get; set; }
        public string DataFilePath { get; set; }
    }

    public partial class Server : IDisposable
    {
        /// <summary>服务器登录信息：本机数据源无用户名、密码</summary>
        public static bool GetLogInfo(string strSvcName, out string strUser, out string strPwd)
        {
            strUser = "";
            strPwd = "";
            return true;
        }

        public GDBSysInfo GetGDBSysInfo(int iDbId)
        {
            System.Collections.Generic.List<string> lstName = GdbNames();
            if (iDbId <= 0 || iDbId > lstName.Count)
            {
                return null;
            }
            return new GDBSysInfo { Name = lstName[iDbId - 1], DataFilePath = GdbPath(lstName[iDbId - 1]) };
        }

        public bool HasConnect
        {
            get { return m_bConnected; }
        }

        /// <summary>全部库的ID</summary>
        public System.Collections.Generic.List<int> GDBIDs
        {
            get
            {
                System.Collections.Generic.List<int> lstId = new System.Collections.Generic.List<int>();
                for (int i = 1; i <= GdbNames().Count; i++)
                {
                    lstId.Add(i);
                }
                return lstId;
            }
        }

        public void Dispose()
        {
            DisConnect();
        }
    }
}
