// Stand-in for MapGIS: URL of a class in a geodatabase: GDBP://server/database/kind/name (kind sfcls, acls, ocls, ras).
using System;
using MapGIS.GeoDataBase;

namespace MapGIS.UI.Controls
{
    /// <summary>数据URL帮助</summary>
    public static class GDBURLHelp
    {
        /// <summary>按URL打开类</summary>
        public static IBasCls OpenXCls(string strUrl)
        {
            string[] parts = SplitUrl(strUrl);
            if (parts == null)
            {
                return null;
            }
            Server svr = new Server();
            if (!svr.Connect(parts[0], null, null))
            {
                return null;
            }
            DataBase db = svr.OpenGDB(parts[1]);
            if (db == null)
            {
                return null;
            }
            ClsStore cls;
            switch (parts[2].ToLowerInvariant())
            {
                case "acls":
                    cls = new AnnotationCls(db);
                    break;
                case "ocls":
                    cls = new ObjectCls(db);
                    break;
                default:
                    cls = new SFeatureCls(db);
                    break;
            }
            return cls.Open(parts[3]) ? (IBasCls)cls : null;
        }

        /// <summary>URL所在的地理数据库</summary>
        public static DataBase OpenDataBase(string strUrl)
        {
            string[] parts = SplitUrl(strUrl);
            if (parts == null)
            {
                return null;
            }
            Server svr = new Server();
            return svr.Connect(parts[0], null, null) ? svr.OpenGDB(parts[1]) : null;
        }

        /// <summary>URL中地理数据库部分：GDBP://server/database</summary>
        public static string GetDataBase(string strUrl)
        {
            string[] parts = SplitUrl(strUrl);
            return parts == null ? null : string.Format("GDBP://{0}/{1}", parts[0], parts[1]);
        }

        /// <summary>删除URL所指的类</summary>
        public static bool DeleteXCls(string strUrl)
        {
            string[] parts = SplitUrl(strUrl);
            DataBase db = OpenDataBase(strUrl);
            if (db == null)
            {
                return false;
            }
            XClsType type = parts[2].ToLowerInvariant() == "acls" ? XClsType.ACls : parts[2].ToLowerInvariant() == "ocls" ? XClsType.OCls
                : parts[2].ToLowerInvariant() == "ras" ? XClsType.Raster : XClsType.SFCls;
            int iClsId = db.XClsIsExist(type, parts[3]);
            bool bRet = iClsId > 0 && db.DeleteXCls(type, iClsId);
            db.Close();
            return bRet;
        }

        /// <summary>类的URL</summary>
        public static string GetURL(string strSvr, string strDb, XClsType type, string strName)
        {
            string strKind = type == XClsType.ACls ? "acls" : type == XClsType.OCls ? "ocls" : type == XClsType.Raster ? "ras" : "sfcls";
            return string.Format("GDBP://{0}/{1}/{2}/{3}", strSvr, strDb, strKind, strName);
        }

        /// <summary>server, database, kind, name</summary>
        internal static string[] SplitUrl(string strUrl)
        {
            const string strHead = "GDBP://";
            if (string.IsNullOrEmpty(strUrl) || !strUrl.StartsWith(strHead, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string[] parts = strUrl.Substring(strHead.Length).Split('/');
            if (parts.Length < 3)
            {
                return null;
            }
            string strKind = parts.Length >= 4 ? parts[parts.Length - 2] : "sfcls";
            return new[] { parts[0], parts[1], strKind, parts[parts.Length - 1] };
        }
    }
}
