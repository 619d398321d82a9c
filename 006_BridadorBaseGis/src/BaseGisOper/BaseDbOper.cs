/*
 * Attaches, creates and detaches local geographic database files through the local data source.
 * Every call opens its own server connection with Connect. The attach and create paths both end in
 * AttachGDB under a caller-given database name, and GetStdGDBUrl attaches the current system's
 * template file to read back its address.
 */
using System.IO;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 本地地理数据库(HDF 文件)的附加、创建与解除
    /// </summary>
    public class BaseDbOper
    {
        private const string m_strSvrName = "MapGisLocal";

        private static Server Connect()
        {
            Server server = new Server();
            // A new Server is created and connected with empty user and password on every call.
            // Null means the connection failed.
            return server.Connect(m_strSvrName, "", "") ? server : null;
        }

        /// <summary>
        /// 把 HDF 文件以 strGdbName 附加到本地数据源并打开；strUrl 返回库地址
        /// </summary>
        public static DataBase AttatchHDF(string strHdfPath, ref string strUrl, string strGdbName)
        {
            // Set before any checks, so strUrl is filled even when attaching fails. Callers must
            // test the returned database, not the address.
            strUrl = "gdbp://" + m_strSvrName + "/" + strGdbName;
            Server server = Connect();
            if (server == null || string.IsNullOrEmpty(strGdbName) || !File.Exists(strHdfPath))
            {
                DebugTool.yDebugStrTime("附加HDF失败:" + strHdfPath);
                return null;
            }
            // A non-positive AttachGDB result means failure. Otherwise the database is opened by
            // the same name it was attached under.
            if (server.AttachGDB(strGdbName, strHdfPath, "") <= 0)
            {
                return null;
            }
            return server.OpenGDB(strGdbName);
        }

        public static DataBase AttatchHDF(string strHdfPath, string strGdbName)
        {
            string strUrl = "";
            return AttatchHDF(strHdfPath, ref strUrl, strGdbName);
        }

        /// <summary>
        /// 在 strHdfPath 创建地理数据库文件并以 strGdbName 附加；返回库号，失败 0。
        /// uInitSize、uGrowSize 为初始与增长大小(本地库文件自行增长，不使用)
        /// </summary>
        public static int bridadorCreateGdb(string strHdfPath, string strGdbName, uint uInitSize, uint uGrowSize)
        {
            Server server = Connect();
            if (server == null || string.IsNullOrEmpty(strHdfPath) || string.IsNullOrEmpty(strGdbName))
            {
                return 0;
            }
            // The full path is resolved first, so a relative file name still yields a folder to
            // create.
            string strDir = Path.GetDirectoryName(Path.GetFullPath(strHdfPath));
            Directory.CreateDirectory(strDir);
            DataBase db = new DataBase();
            // The file goes through DataBase.Open and is closed again before it is attached. The
            // attach result, a positive database number or a failure value, is returned as is.
            if (!db.Open(strHdfPath))
            {
                return 0;
            }
            db.Close();
            return server.AttachGDB(strGdbName, strHdfPath, "");
        }

        public static int bridadorCreateGdb(string strHdfPath, string strGdbName, int iInitSize, int iGrowSize)
        {
            return bridadorCreateGdb(strHdfPath, strGdbName, (uint)iInitSize, (uint)iGrowSize);
        }

        /// <summary>
        /// 文件存在则附加，否则(bCreate 时)创建；返回库号，失败 0
        /// </summary>
        public static int AttatchOrCreatGdb(string strHdfPath, string strGdbName, uint uInitSize = 20, uint uGrowSize = 2, bool bCreate = true)
        {
            // An existing file is attached without being opened. bCreate decides only what happens
            // when the file is missing.
            if (File.Exists(strHdfPath))
            {
                Server server = Connect();
                return server == null ? 0 : server.AttachGDB(strGdbName, strHdfPath, "");
            }
            return bCreate ? bridadorCreateGdb(strHdfPath, strGdbName, uInitSize, uGrowSize) : 0;
        }

        /// <summary>
        /// 关闭并解除附加本地库
        /// </summary>
        public static bool DetachLocalDB(DataBase db)
        {
            if (db == null)
            {
                return false;
            }
            // The name is read before Close, because detaching goes by name.
            string strName = db.Name;
            db.Close();
            Server server = Connect();
            return server != null && server.DetachGDB(strName);
        }

        /// <summary>
        /// 标准库(专题模板 HDF)附加后的地址，模板不存在为空
        /// </summary>
        public static string GetStdGDBUrl(string strSubject = null)
        {
            string strUrl = "";
            // The path and name come from the current system's settings for strSubject. The
            // attached database is only closed, not detached.
            DataBase db = AttatchHDF(BaseGlobalOper.bridadorGetCurSystemHdfFilePath(strSubject), ref strUrl, BaseGlobalOper.bridadorGetCurSystemHdfName(strSubject));
            if (db == null)
            {
                return "";
            }
            db.Close();
            return strUrl;
        }
    }
}
