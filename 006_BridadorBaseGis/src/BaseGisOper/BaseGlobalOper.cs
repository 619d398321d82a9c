/*
 * Resolves the host's current application, document, map and folders. From these it derives the
 * business-database connection string, the subject template file path, and layers or classes of
 * the current map. All parameterless lookups read the static m_curApp, so
 * bridadorSetCurApplication must run first; until then they return null or empty strings. The
 * document folder supplies the default business-database location. The layer helpers delegate to
 * BaseMapOper on the map chosen by bridadorGetCurMap.
 */
using System;
using System.Configuration;
using System.IO;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using MapGIS.PluginEngine;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 当前应用程序、文档、地图和业务库
    /// </summary>
    public partial class BaseGlobalOper
    {
        #region 当前宿主
        /// <summary>
        /// Process-wide host read by every static getter below; each bridadorSetCurApplication call
        /// overwrites it.
        /// </summary>
        private static IApplication m_curApp = null;

        /// <summary>
        /// 宿主启动时登记当前应用程序
        /// </summary>
        public static void bridadorSetCurApplication(IApplication app)
        {
            m_curApp = app;
        }

        public static IApplication bridadorGetCurApplication()
        {
            return m_curApp;
        }

        public static MapControl bridadorGetCurMapCtrl(IApplication app = null)
        {
            // An explicit app wins; otherwise the registered host is used.
            app = app ?? m_curApp;
            return app == null ? null : app.ActiveMapControl;
        }

        public static Document bridadorGetCurDocumet(IApplication app = null)
        {
            app = app ?? m_curApp;
            return app == null ? null : app.Document;
        }

        public static Maps bridadorGetCurMaps()
        {
            // Always uses the registered host, unlike the getters that accept an app.
            Document doc = bridadorGetCurDocumet();
            return doc == null ? null : doc.GetMaps();
        }

        /// <summary>
        /// 当前地图：地图控件的活动地图，否则文档的第一幅地图
        /// </summary>
        public static Map bridadorGetCurMap(IApplication app = null)
        {
            MapControl mapCtrl = bridadorGetCurMapCtrl(app);
            // An active map in the control takes priority. Only without one is the document's
            // first map (index 0) used, and a document with no maps gives null.
            if (mapCtrl != null && mapCtrl.ActiveMap != null)
            {
                return mapCtrl.ActiveMap;
            }
            Document doc = bridadorGetCurDocumet(app);
            Maps maps = doc == null ? null : doc.GetMaps();
            if (maps == null || maps.Count <= 0)
            {
                return null;
            }
            return maps.GetMap(0);
        }

        /// <summary>
        /// 当前文档文件；文档未存盘时为空
        /// </summary>
        public static string bridadorGetCurDocumetFilePath(IApplication app = null)
        {
            app = app ?? m_curApp;
            string strPath = app == null || app.Document == null ? null : app.Document.GetFilePath();
            // A missing app, document or path becomes an empty string, so callers only test for
            // empty.
            return strPath ?? "";
        }

        /// <summary>
        /// 当前文档所在文件夹；文档未存为文件时为工作空间所在文件夹
        /// </summary>
        public static string bridadorGetCurDocumetPath(IApplication app = null)
        {
            string strFile = bridadorGetCurDocumetFilePath(app);
            // The workspace fallback applies only when the host is a HostApplication; any other
            // application with an unsaved document gives an empty folder.
            HostApplication host = (app ?? m_curApp) as HostApplication;
            if (string.IsNullOrEmpty(strFile) && host != null && host.WorkSpace != null)
            {
                strFile = host.WorkSpace.FilePath;
            }
            if (string.IsNullOrEmpty(strFile))
            {
                return "";
            }
            // GetFullPath resolves a relative path against the process working directory before
            // the folder is taken.
            return Path.GetDirectoryName(Path.GetFullPath(strFile));
        }
        #endregion

        #region 业务库
        /// <summary>
        /// 本次运行中设为当前的业务库文件(bridadorSetCurConnectionStr 所设)；为空时按设置 BusinessDbPath 或文档旁的 data.db
        /// </summary>
        public static string m_strCurBusinessDb = null;

        /// <summary>
        /// 当前业务库(本次运行中设为当前的，或文档旁的 data.db，可由设置 BusinessDbPath 指定)的连接字符串，无文档时为空。
        /// 同原代码读的 Access 业务库以 OLE DB 连接串给出（变更管理按其中的 Provider 定库类型，原代码以它 new OleDbConnection），
        /// 库文件是 SQLite 文件，由 OLE DB 替身打开
        /// </summary>
        public static string bridadorGetCurConnectionStr(IApplication app = null)
        {
            // Precedence is the value set in this run, then the BusinessDbPath setting, then
            // data.db in the document folder. Because ?? skips only null, setting
            // m_strCurBusinessDb to an empty string bypasses the setting and goes straight to the
            // document folder. Example: a document saved in folder P with no setting gives Data
            // Source=P\data.db.
            string strFile = m_strCurBusinessDb ?? ConfigurationManager.AppSettings["BusinessDbPath"];
            if (string.IsNullOrEmpty(strFile))
            {
                string strDir = bridadorGetCurDocumetPath(app);
                if (string.IsNullOrEmpty(strDir))
                {
                    return "";
                }
                strFile = Path.Combine(strDir, "data.db");
            }
            // Only the Data Source part varies; the provider part is fixed.
            return string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}", strFile);
        }

        /// <summary>
        /// 业务库类型：本地文件库按 ACCESS 方言建表
        /// </summary>
        public static string bridadorGetCurConnectionType(IApplication app)
        {
            // ACCESS is returned whenever a connection string can be built, and an empty string
            // otherwise.
            return string.IsNullOrEmpty(bridadorGetCurConnectionStr(app)) ? "" : "ACCESS";
        }

        #endregion

        #region 系统专题与模板库
        /// <summary>
        /// 当前系统专题：设置 SystemSubject，缺省 Survey
        /// </summary>
        public static string bridadorGetCurSystemSubject()
        {
            string strSubject = ConfigurationManager.AppSettings["SystemSubject"];
            // A missing or empty SystemSubject setting yields Survey.
            return string.IsNullOrEmpty(strSubject) ? "Survey" : strSubject;
        }

        /// <summary>
        /// 专题的模板库名称(如 SurveyTable、CnsTable)
        /// </summary>
        public static string bridadorGetCurSystemHdfName(string strSubject = null)
        {
            if (string.IsNullOrEmpty(strSubject))
            {
                strSubject = bridadorGetCurSystemSubject();
            }
            // Example: subject Survey gives SurveyTable, which bridadorGetCurSystemHdfFilePath
            // turns into SurveyTable.hdf under the frame configuration folder.
            return strSubject + "Table";
        }

        /// <summary>
        /// 专题的模板库文件：框架配置文件夹下的 名称.hdf
        /// </summary>
        /// <param name="bCheckExist">为真时文件不存在返回空</param>
        public static string bridadorGetCurSystemHdfFilePath(string strSubject = null, bool bCheckExist = false)
        {
            string strPath = Path.Combine(BaseOperate.GetFrameConfigPath(), bridadorGetCurSystemHdfName(strSubject) + ".hdf");
            // Without bCheckExist the path is returned even when the file does not exist.
            if (bCheckExist && !File.Exists(strPath))
            {
                return "";
            }
            return strPath;
        }
        #endregion

        #region 当前地图的图层与类
        public static MapLayer bridadorMapCurGetLayer(string strLyrName)
        {
            // These wrappers always use the registered host's map and also search inside group
            // layers; when there is no current map they yield null.
            return BaseMapOper.bridadorMapGetLayer(bridadorGetCurMap(), strLyrName);
        }

        public static GroupLayer bridadorMapCurGetGroupLayer(string strGrpName)
        {
            return BaseMapOper.bridadorMapGetGroupLayer(bridadorGetCurMap(), strGrpName);
        }

        public static SFeatureCls bridadorMapCurGetSfcls(string strLyrName)
        {
            return BaseMapOper.bridadorMapGetsfcls(bridadorGetCurMap(), strLyrName);
        }

        public static AnnotationCls bridadorMapCurGetAnnocls(string strLyrName)
        {
            return BaseMapOper.bridadorMapGetAnnocls(bridadorGetCurMap(), strLyrName);
        }

        public static ObjectCls bridadorMapCurGetObjcls(string strLyrName)
        {
            // A layer whose data is not an ObjectCls gives null through the as cast.
            return BaseMapOper.bridadorMapGetLayerData(bridadorGetCurMap(), strLyrName, true) as ObjectCls;
        }

        /// <summary>
        /// 当前地图的活动(当前编辑)图层，可限定几何类型
        /// </summary>
        public static MapLayer bridadorMapGetCurActiveLayer(GeomType type = GeomType.Unknown)
        {
            return BaseMapOper.bridadorMapGetActiveLayer(bridadorGetCurMap(), type);
        }
        #endregion
    }
}
