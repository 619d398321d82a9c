/*
 * Static holder for the survey-alteration module's shared state: application and map, online and
 * offline operation drivers, current interaction tool, alteration manager and result tables.
 * IniGApp must run first: it loads the alteration manager from AlterManage.xml under the main
 * config path, then builds both drivers from AlterOper.xml and AlterOperOffLine.xml and hands each
 * the same manager. RunAlter and RunMulAlter forward to the online driver and do nothing while it
 * is null. SetTool replaces the current interaction tool with one built by reflection from an
 * assembly in the parent folder of the config path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DevExpress.XtraEditors;
using Bridador.BaseAlter;
using Bridador.BaseOper;
using Bridador.BaseDC;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using MapGIS.UI.Controls;
using MapGIS.GISControl;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
    public class GApp
    {
        /// <summary>
        /// Reset to null by IniGApp each time initialization gets past loading the manager.
        /// </summary>
        public static IApplication g_app;
        public static Map g_map;        //GeoMap的Map对象

        public static MG_AO_Driver g_driverobj;
        public static MG_AO_OffLineDriver g_offdriverobj;

        public static CtrlAlterManage g_ctrlAlter = null;
        public static MG_AlterIATool g_iaTool = null;
        public static MG_AlterManage g_alterManageObj = null;

        public static bool g_bUnion = true;

        public static string g_helpFullSqlite = null;

        public static System.Data.DataTable g_resultDataTable = null;
        public static Dictionary<long, long> g_dicDltbBGFWOid = null;//地类图斑和变更范围对应的Oid
        public static SFeatureCls g_resultSfcls = null;

        public static SFeatureCls g_bgfwSfcls = null;

        public static string _strPrjName = "";

        public static IVectorCls g_sfclsTmp = null;
        public static string strDsName = "地类图斑批量变更历史";
        public static long lStateId = -1;

        public static AlterBoundInfo alterBoundInfo = null;
        /// <summary>
        /// 是否自动更新图形列表图形列表
        /// </summary>
        public static bool bIsAutoUpdate = false;
        #region 显示警告信息
        /// <summary>
        /// 显示警告信息
        /// </summary>
        /// <param name="rtn"></param>
        public static void ShowErrMsgBeforeIAStart(int rtn)
        {
            // Positive codes mean success and show nothing; zero or negative codes are cast to
            // enumAlter_Err and shown as a tip message.
            if (rtn > 0) return;
            XtraMessageBox.Show(Alter_Err.GetShowErrString((enumAlter_Err)rtn, enumErrType.ieTip));
        }
        #endregion
        #region 执行AlterIA
        /// <summary>
        /// 执行AlterIA
        /// </summary>
        /// <param name="strActType"></param>
        public static void RunAlter(string strActType)
        {
            if (g_driverobj == null)
            {
                return;
            }
            // Forwards the action name to the online driver; calls made before a driver exists are
            // ignored.
            g_driverobj.go(strActType, true);
        }

        /// <summary>
        /// 批量变更
        /// </summary>
        /// <param name="lstActName"></param>
        public static void RunMulAlter(List<string> lstActName)
        {
            if (g_driverobj == null)
            {
                return;
            }
            // Runs several named actions in one call through the same online driver.
            g_driverobj.goMulAct(lstActName);
        }
        #endregion
        #region 设置工具(变更记录编码)
        /// <summary>
        /// 设置工具(变更记录编码)
        /// </summary>
        /// <param name="iaInfo"></param>
        /// <param name="mapctrl"></param>
        /// <returns></returns>
        public static bool SetTool(AO_Info_IATool iaInfo, MapControl mapctrl)
        {
            // The previous tool is released and the map control's basic tool is cleared before the
            // new tool is built, so the map has no basic tool set even if loading fails.
            if (g_iaTool != null)
            {
                g_iaTool.Release();
            }
            if (mapctrl != null)
            {
                mapctrl.SetBasTool(null);
            }
            // Without a file name the tool is looked up in this assembly; without a class name it
            // is "Bridador.SurveyAlter.MG_" plus the enum name of IAType.
            string strIAType = Enum.GetName(typeof(enumIAType), iaInfo.IAType);
            string strModuleFile = "";
            string strOperCls = "";
            if (string.IsNullOrEmpty(iaInfo.strFileName))
            {
                strModuleFile = "Bridador.SurveyAlter.dll";
            }
            else
            {
                strModuleFile = iaInfo.strFileName;
            }
            if (string.IsNullOrEmpty(iaInfo.strOperCls))
            {
                strOperCls = "Bridador.SurveyAlter.MG_" + strIAType;
            }
            else
            {
                strOperCls = iaInfo.strOperCls;
            }

            string strConfigPath = BaseOperate.GetMainConfigPath();
            // Takes the parent of the config folder: "D:\App\Config" gives "D:\App", where the
            // module file is then looked for.
            string strProjPath = strConfigPath.Substring(0, strConfigPath.LastIndexOf('\\'));

            string strFullModuelName = string.Format(@"{0}\{1}", strProjPath, strModuleFile);
            Assembly imodel = Assembly.LoadFile(strFullModuelName);
            if (imodel == null)
            {
                return false;
            }
            // GetType needs the namespace-qualified class name, for example the default built from
            // IAType.
            Type iaToolType = imodel.GetType(strOperCls);
            if (iaToolType == null)
            {
                return false;
            }
            // The tool type needs a constructor taking the tool info and the map control; an
            // instance that does not derive from MG_AlterIATool becomes null and false is
            // returned.
            g_iaTool = Activator.CreateInstance(iaToolType, iaInfo, mapctrl) as MG_AlterIATool;
            if (g_iaTool == null)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 初始化变更管理器
        /// <summary>
        /// 初始化变更管理器
        /// </summary>
        public static void IniGApp()
        {
            string strPath = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterManage.xml";
            DebugTool.yDebugStrTime(strPath);
            AlterManageObj mObj = AlterManageInit.Init(strPath);
            // When AlterManageInit.Init returns null, initialization stops before the drivers are
            // built, so RunAlter and RunMulAlter stay no-ops unless g_driverobj was set earlier.
            if (mObj == null)
            {
                DebugTool.yDebugStr("系统启动，初始化变更管理对象失败");
                return;
            }
            g_app = null;
            g_ctrlAlter = null;
            // g_alterManageObj is null if the manager is not an MG_AlterManage, while the drivers
            // are still given mObj itself.
            g_alterManageObj = mObj as MG_AlterManage;
            strPath = null;
            strPath = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOper.xml";
            // The online and offline drivers read separate operation configs but share the one
            // manager object.
            g_driverobj = new MG_AO_Driver(strPath);
            g_driverobj.SetAlterManageObj(mObj);
            strPath = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOperOffLine.xml";
            g_offdriverobj = new MG_AO_OffLineDriver(strPath);
            g_offdriverobj.SetAlterManageObj(mObj);
            //注册变更插件回调
            MG_AO_Driver._app_ApplicationLoadedEvent();            
        }
        #endregion
    }
}
