/*
 * Runs alteration actions inside the MapGIS host. It opens a shared temporary database when the
 * application loads and closes it on shutdown. For a single action, ExcuteActOnline prepares undo
 * state, the action info and the engine, then StartIATool installs an interactive tool in
 * GApp.g_iaTool whose finish event runs the alteration and refreshes the map. For a batch,
 * StartMultiIATool reads the features of the "变更范围" layer and uses RefreshOpenPrj to open or
 * create each named project before driving the tool. Shared state lives in static GApp members,
 * and the process environment variables "multi_before" and "SetMultiIATool" carry failure text and
 * per-run success between the steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime;

using MapGIS.PluginEngine;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using DevExpress.XtraEditors;

using Bridador.BaseOper;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.GeoSqlite3;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseRightManage;
using Bridador.MGBaseSurvey;
using Bridador.Code;

namespace Bridador.SurveyAlter
{
    public class MG_AO_Driver : AO_Driver
    {
        /// <summary>
        /// 当前应用程序
        /// </summary>
        private MapGIS.PluginEngine.IApplication m_app = GApp.g_app;

        /// <summary>
        /// m_app is copied from GApp.g_app when the instance is created, so later changes to
        /// GApp.g_app are not seen here; StartMultiIATool and RefreshOpenPrj treat a null m_app as
        /// running on a standalone map (GApp.g_map) without the host application.
        /// </summary>
        public MG_AO_Driver(string strFilePath)
            : base(strFilePath)
        {
        }
        /// <summary>
        /// MG-IA驱动 调阅临时库
        /// </summary>
        static string _hdfName = "AlterTmp";
        /// <summary>
        /// MG-IA驱动 调阅临时库
        /// </summary>
        public static DataBase _tmpDataBase = null;
        /// <summary>
        /// MG-IA驱动 应用程序加载
        /// </summary>
        public static void _app_ApplicationLoadedEvent()
        {
            // This runs before the database check, so it happens on every load, even when
            // _tmpDataBase is already set.
            FldNameAlterBase.SetFldAlterName();
            string strErr = "";
            // The temporary database is opened once per process; later calls keep the existing
            // instance.
            if (_tmpDataBase == null)
            {
                Server server = new Server();
                // Connects to the local server with an empty user and password; if the connection
                // fails, _tmpDataBase stays null with no message, and the text placed in strErr is
                // never shown.
                if (server.Connect("MapGislocal", "", ""))
                {
                    //查找库是否存在
                    if (server.GetDBID(_hdfName) <= 0)
                    {
                        //临时库不存在，需要创建临时库
                        string strDb = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AlterTmp.hdf");
                        // When the server has no database under this name, an existing
                        // AlterTmp.hdf next to the executing assembly is attached; otherwise a new
                        // one is created there and opened by name, and only a return value of 1
                        // from the create call counts as success.
                        if (System.IO.File.Exists(strDb))
                        {
                            _tmpDataBase = BaseDbOper.AttatchHDF(strDb, ref strErr, "AlterTmp");
                        }
                        else
                        {
                            if (BaseDbOper.bridadorCreateGdb(strDb, _hdfName, 20, 2) == 1)
                            {
                                _tmpDataBase = server.OpenGDB(_hdfName);
                            }
                        }
                    }
                    else
                    {
                        // The database is already registered on the server, so it is opened by its
                        // id.
                        _tmpDataBase = server.OpenGDB(server.GetDBID(_hdfName));
                    }
                }
            }
        }
        /// <summary>
        /// MG-IA驱动 消息对话框(适合于U7平台)
        /// </summary>
        /// <param name="strMsg"></param>
        /// <param name="strTitle"></param>
        /// <param name="btns"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        public override DialogResult AlterMessageBox(string strMsg, string strTitle, MessageBoxButtons btns, MessageBoxIcon icon)
        {
            // Routes all driver prompts through the DevExpress message box so they match the
            // platform's look.
            return XtraMessageBox.Show(strMsg, strTitle, btns, icon);
        }

        /// <summary>
        /// MG-IA驱动 应用程序关闭
        /// </summary>
        /// <param name="args"></param>
        public static void _app_ApplicationClosingEvent(ApplicationClosingEventArgs args)
        {
            // Shutdown order is: release the global interactive tool first, then close the
            // temporary database. _tmpDataBase is not reset to null after Close.
            if (GApp.g_iaTool != null)
            {
                GApp.g_iaTool.Release();
            }
            if (_tmpDataBase != null)
            {
                _tmpDataBase.Close();
            }
        }

        /// <summary>
        /// MG-IA驱动 启动交互工具
        /// </summary>
        public override void StartIATool()
        {
            // Without action info there is no tool definition to install, so nothing starts.
            if (m_AoInfo == null)
            {
                return;
            }
            // An action whose tool type is Null needs no map interaction, so the finished handler
            // is called at once and runs the alteration directly.
            if (m_AoInfo.aoAiTool.IAType == enumToolType.Null)
            {
                g_iaTool_IAFinished();
            }
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(m_app);
            if (mapCtrl == null)
            {
                DebugTool.yDebugStr("获取地图控件失败");
            }
            DebugTool.yDebugStr("获取地图控件成功");
            //3.释放交互工具
            if (GApp.g_iaTool != null)
            {
                // Only one interactive tool exists at a time: the previous one in GApp.g_iaTool is
                // released before SetTool stores a new one built from the action's tool
                // definition.
                GApp.g_iaTool.Release();
            }
            if (GApp.SetTool(m_AoInfo.aoAiTool, mapCtrl) == false)
            {
                DebugTool.yDebugStr("创建交互工具失败");
            }
            else
            {
                // Required order: SetTool, subscribe the finish handler, CreateIATool, then
                // SetIATool. The handler is attached to the newly created tool instance. If
                // CreateIATool fails, the method returns without a message.
                DebugTool.yDebugStr("创建交互工具成功");
                //2.设置交互工具完成回调
                GApp.g_iaTool.eventIAFinished += new MG_AlterIATool.IAFinishedEventHandler(g_iaTool_IAFinished);
                //3.创建交互工具
                if (!GApp.g_iaTool.CreateIATool())
                {
                    return;
                }
                //4.添加交互工具
                if (!GApp.g_iaTool.SetIATool())
                {
                    DebugTool.yDebugStr("设置交互工具失败");
                }
                else
                    DebugTool.yDebugStr("设置交互工具成功");
            }

        }

        /// <summary>
        /// MG-IA驱动 地图控件基本工具事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapCtrl_BasToolChanged(object sender, MapGIS.GISControl.BasToolChangedEventArgs e)
        {

        }
        /// <summary>
        /// MG-IA驱动 交互工具回调
        /// </summary>
        public virtual void g_iaTool_IAFinished()
        {
            // Handles the end of user interaction for a single action. Any action whose name
            // contains "删除" asks for confirmation with its name as the text, and Cancel leaves
            // without changing data. Otherwise ExecuteAlter(true) runs the alteration, then the
            // current map control is redrawn.
            DebugTool.yDebugStrTime("交互结束，进入变更主体");
            // 判断是否为删除操作
            if (m_AoInfo.m_strActName.Contains("删除"))
            {
                string caption = m_AoInfo.m_strActName;
                if (XtraMessageBox.Show(caption, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                    return;
            }
            ExecuteAlter(true);
            // 变更动作完成刷新地图
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(GApp.g_app);
            if (mapCtrl != null)
            {
                mapCtrl.Refresh();
            }
        }

        /// <summary>
        /// 对话框提示刷新后的操作
        /// </summary>
        /// <param name="rtn">返回值</param>
        /// <param name="errType">错误类型</param>
	    public static void ShowErrMsgAfterAct(int rtn, enumErrType errType = enumErrType.AE_LogType_Client)
        {
            // Only results of zero or below count as failures. m_strErrorContent decides the text:
            // the marker "NONSHOW" (any case) shows a fixed "no matching features selected" note,
            // other non-empty text is shown as is, and empty text falls back to the error table;
            // for example, rtn = -2 is cast to enumAlter_Err and looked up for errType.
            if (rtn <= 0)
            {
                if (m_strErrorContent.ToUpper() == "NONSHOW")
                {
                    MessageBox.Show("没有选中符合条件的图元", "提示");
                }
                else if (!string.IsNullOrEmpty(m_strErrorContent))
                {
                    MessageBox.Show(m_strErrorContent, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    MessageBox.Show(Alter_Err.GetShowErrString((enumAlter_Err)rtn, errType));
            }
        }

        /// <summary>
        /// MG－IA驱动 显示之前激活工程编辑窗口
        /// </summary>
        public override void ActiveAlterWnd()
        {
            // The management dock window is found by its registered key; when the key is missing,
            // TryGetValue leaves wnd null and nothing is activated.
            MapGIS.PluginEngine.IDockWindow wnd = null;
            if (GApp.g_app != null)
            {
                //根据名称查询售后变更管理窗口
                GApp.g_app.PluginContainer.DockWindows.TryGetValue("DC.SurveyAlter.dockWndAlterManage", out wnd);
                //如果售后变更管理窗口存在则激活
                if (wnd != null)
                {
                    //激活售后变更管理窗口
                    GApp.g_app.PluginContainer.ActiveDockWindow(wnd);
                }
            }
        }


        /// <summary>
        /// MG-IA驱动 执行变更业务
        /// </summary>
        /// <param name="strActName">变更名称</param>
        /// <param name="bShowMsg">是否显示消息</param>
        /// <returns></returns>
        public override int go(string strActName, bool bShowMsg = true)
        {
            // The data license check runs before every action, ahead of the base implementation.
            SurveyBaseLicense.BridadorMngDataLicense();
            return base.go(strActName, bShowMsg);
        }
        public override int goMulAct(List<string> lstActName)
        {
            // Batch results of zero or below are turned into a message through GetErrMsg. The
            // result is returned unchanged either way.
            int IRst = base.goMulAct(lstActName);
            if (IRst <= 0)
            {
                string strMsg = GetErrMsg(IRst, enumErrType.AE_LogType_Client);
                XtraMessageBox.Show(strMsg);
            }
            return IRst;
        }
        /// <summary>
        /// 外挂指令执行变更接口
        /// </summary>
        /// <param name="strActName"></param>
        /// <param name="strClassifyInfo"></param>
        /// <returns></returns>
        public override int ExcuteActOnline(string strActName, string strClassifyInfo)
        {
            // Return codes: -4 for an empty XML path or action name, -1 with no alteration
            // manager, -3 when no project is open and m_bAlterState is set, -2 when the engine
            // fails to start, 1 once the tool is installed. The alteration itself runs later, from
            // the finish callback.
            if (m_xmlFilePath == "" || strActName == "")
                return -4;
            DebugTool.yDebugStr(string.Format("开始执行变更动作:{0}", strActName));
            //显示变更管理窗口
            ActiveAlterWnd();
            DebugTool.yDebugStr("ActiveAlterWnd 完成");
            // Clears the context left by the previous action's engine before a new one is built.
            if (m_EngineObj != null)
            {
                m_EngineObj.ClearContext();
            }
            if (m_alterManangeObj == null)
                return -1;
            long id = m_alterManangeObj.GetUndoActID();
            // A non-zero undo action id means an undo is pending: its expression is read back and
            // applied to the map, the undo is saved, and the manager returns to the current state
            // before the new action starts.
            if (id != 0)
            {
                string str = "";
                m_alterManangeObj.GetReUndoStr(ref str);
                m_alterManangeObj.SetMapExpress(str);
                AlterAct[] acountReUndo = m_alterManangeObj.SaveUndo();
                m_alterManangeObj.GoCur();
            }
            DebugTool.yDebugStr("SaveUndo 完成");
            // The action list is rebuilt to hold only this one name.
            m_lstActName.Clear();
            m_lstActName.Add(strActName);
            if (m_alterManangeObj.m_openPrjObj == null)
            {
                if (m_bAlterState)
                {
                    return -3;
                }
            }
            // A new action info is built from the XML file and the one-name list each time,
            // replacing any earlier one.
            m_AoInfo = new AO_Info_Active(m_xmlFilePath, m_lstActName);
            DebugTool.yDebugStr("InitEngine 开始");
            if (!InitEngine())
                return -2;
            // The data-center flag and the classify text are passed on only when the engine is an
            // MG_AlterEngine; other engine types don't get them.
            if (m_EngineObj is MG_AlterEngine)
            {
                // 设置是否通过数据中心启动批标
                MG_AlterEngine vm_EngineObj = m_EngineObj as MG_AlterEngine;
                vm_EngineObj.bAlterByDataCenter = true;
                vm_EngineObj.strClassifyInfo = strClassifyInfo;
            }
            DebugTool.yDebugStr("StartIATool 开始");
            StartIATool();
            return 1;
        }
        /// <summary>
        /// 执行变更完成后 刷新操作
        /// </summary>
        public override void AfterFinishedAlter()
        {
            // The selection set is cleared only when running in the host with no standalone map.
            if (GApp.g_app != null)
            {
                if (GApp.g_map == null)
                {
                    MapGIS.GeoMap.SelectSet ss = BaseGlobalOper.bridadorGetCurMap(GApp.g_app).GetSelectSet();
                    ss.Clear();///清空选代集
                }
            }

        }
        public override int StartMultiIATool()
        {
            // Counts features whose alteration reported success. In the single-project branch this
            // counter is never increased, so the return value there is 0 and results go into
            // GApp.g_resultDataTable instead.
            int iSuccessCount = 0;
            //批量变更返回内容订阅类  以环境变量形式进行订阅
            System.Environment.SetEnvironmentVariable("multi_before", "");
            if (m_AoInfo == null)
            {
                System.Environment.SetEnvironmentVariable("multi_before", "获取变更动作信息失败!");
                return iSuccessCount;
            }
            // mapCtrl stays null without the host application, and in that case SetTool receives
            // null.
            MapGIS.GISControl.MapControl mapCtrl = null;
            if (m_app != null)
            {
                mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(m_app);
                if (mapCtrl == null)
                {
                    System.Environment.SetEnvironmentVariable("multi_before", "获取地图控件失败!");
                    return iSuccessCount;
                }
            }
            //3.释放交互工具
            if (GApp.g_iaTool != null)
            {
                GApp.g_iaTool.Release();
            }
            // As in StartIATool, the old tool is released and a new one created, but here the
            // finish event goes to the batch handler instead.
            if (GApp.SetTool(m_AoInfo.aoAiTool, mapCtrl) == false)
            {
                System.Environment.SetEnvironmentVariable("multi_before", "创建交互工具失败!");
                return iSuccessCount;
            }
            //2.设置交互工具完成回调
            GApp.g_iaTool.eventIAFinished += new MG_AlterIATool.IAFinishedEventHandler(g_iaMultiTool_IAFinished);

            // The boundary features come from the "变更范围" layer. With a standalone map, that layer
            // is looked up inside the "批量变更范围" group (through the host when there is one); in the
            // host alone, the preloaded GApp.g_bgfwSfcls is used.
            SFeatureCls sfcls = null;
            string fldName = "项目名称";
            List<string> lstPriNames = new List<string>();
            Dictionary<long, string> dict = new Dictionary<long, string>();
            // 如果当前是数据文件方式
            MapGIS.GeoMap.Map map = null;
            if (GApp.g_map != null)
            {

                map = GApp.g_map;
                GroupLayer gp = null;
                if (m_app != null)
                {
                    gp = BaseGlobalOper.bridadorMapCurGetGroupLayer("批量变更范围");
                }
                else
                {
                    gp = BaseMapOper.bridadorMapGetGroupLayer(map, "批量变更范围");
                }
                if (gp != null)
                {
                    sfcls = BaseMapOper.bridadorMapGetsfcls(gp, "变更范围");
                }
            }
            else if (m_app != null)
            {
                sfcls = GApp.g_bgfwSfcls;
            }
            if (sfcls == null)
            {
                System.Environment.SetEnvironmentVariable("multi_before", string.Format("当前地图中未找到导入图层:{0}", "变更范围"));
                return iSuccessCount;
            }
            // With no fixed project name, every record is read through a static cursor into an OID
            // to project-name map from the "项目名称" field. A single blank name aborts the whole
            // batch before anything is altered.
            if (String.IsNullOrWhiteSpace(GApp._strPrjName))
            {
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.CursorTypeStatic;
                RecordSet rec = sfcls.Select(queryDef);
                if (rec != null)
                {
                    rec.MoveFirst();
                    while (!rec.IsEOF)
                    {
                        string prjName = rec.Att.GetFldToStr(fldName);
                        if (String.IsNullOrWhiteSpace(prjName))
                        {
                            System.Environment.SetEnvironmentVariable("multi_before", "[项目名称]从导入数据中读取失败！");
                            return iSuccessCount;
                        }
                        dict.Add(rec.CurrentID, prjName);
                        if (!lstPriNames.Contains(prjName))
                        {
                            lstPriNames.Add(prjName);
                        }
                        rec.MoveNext();
                    }
                }
            }
            // Result rows from an earlier batch are removed before this run adds its own.
            if (GApp.g_resultDataTable != null)
            {
                GApp.g_resultDataTable.Rows.Clear();
            }

            List<string> lstCloumn = new List<string>();
            if (sfcls != null)
            {
                if (sfcls.Fields != null)
                {
                    //获取所有字段名称
                    int count = sfcls.Fields.Count;
                    for (int i = 0; i < count; i++)
                    {
                        MapGIS.GeoObjects.Att.Field field = sfcls.Fields.GetItem(i);
                        if (field != null && !lstCloumn.Contains(field.FieldName))
                        {
                            lstCloumn.Add(field.FieldName);
                        }
                    }
                }
            }
            DebugTool.yDebugStrTime("AlterEnter:即将开始变更");
            // With a fixed project name, the whole layer is handled in one SetMultiIATool call
            // under that project, instead of one call per feature.
            if (!String.IsNullOrWhiteSpace(GApp._strPrjName))
            {
                DebugTool.yDebugStrTime("正在执行一次批量变更,当前项目名称:" + GApp._strPrjName);

                // If the project can't be opened or created, one failure row is written and the
                // batch ends with 0.
                if (!RefreshOpenPrj(GApp._strPrjName))
                {
                    if (GApp.g_resultDataTable != null)
                    {
                        GApp.g_resultDataTable.Rows.Add("", GApp._strPrjName, "打开或创建项目失败");
                    }
                    return 0;
                }
                DebugTool.yDebugStrTime("已打开变更项目,开始变更:" + GApp._strPrjName);
                // The variable is cleared before the call and read again afterwards; only the
                // value "1" counts as success.
                System.Environment.SetEnvironmentVariable("SetMultiIATool", "");
                GApp.g_iaTool.SetMultiIATool(string.Format("变更项目:{0}", GApp._strPrjName));
                DebugTool.yDebugStrTime("批量变更结束:" + GApp._strPrjName);
                string strMulti = System.Environment.GetEnvironmentVariable("SetMultiIATool");
                // On failure, m_strErrorContent is logged if set. Otherwise a generic
                // overlay-failure row is added only when the table has no rows yet, so rows
                // already present are not duplicated.
                if (strMulti != "1")
                {
                    string strMultiBefore = m_strErrorContent;
                    if (string.IsNullOrWhiteSpace(strMultiBefore))
                    {
                        if (GApp.g_resultDataTable != null)
                        {
                            if (GApp.g_resultDataTable.Rows.Count == 0)
                            {
                                strMultiBefore = "失败原因可能为与原图层叠加失败";
                                if (GApp.g_resultDataTable != null)
                                {
                                    GApp.g_resultDataTable.Rows.Add("", GApp._strPrjName, strMultiBefore);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GApp.g_resultDataTable != null)
                        {
                            GApp.g_resultDataTable.Rows.Add("", GApp._strPrjName, strMultiBefore);
                        }
                    }
                }
                // Rows are sorted by the "oid" column (the table must have it) and
                // GApp.g_resultDataTable is replaced by the sorted copy, so references held to the
                // old table don't see the order.
                if (GApp.g_resultDataTable != null && GApp.g_resultDataTable.Rows.Count > 0)
                {
                    DataView dv = GApp.g_resultDataTable.DefaultView;
                    dv.Sort = "oid asc";
                    GApp.g_resultDataTable = dv.ToTable();
                }
                // After the run, the last opened project is closed through _fp.Invoke, passing its
                // id only when it is positive.
                if (GApp.g_alterManageObj != null && GApp.g_alterManageObj.m_openPrjObj != null)
                {
                    long id = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                    if (id > 0)
                    {
                        if (GApp.g_ctrlAlter != null)
                        {
                            _fp.Invoke(new CreateRefreshPrjectHandle((lPrjId) => {
                                GApp.g_ctrlAlter.CloseAlterLastPrj(lPrjId);
                            }), id);
                        }
                    }
                }
            }
            else
            {
                // Per-feature mode: each OID's project is opened or created first. A connection
                // failure logs a row and skips the feature without counting it in the progress
                // number; for example, with 10 features and the 2nd failing to connect, the next
                // label reads "2/10".
                if (dict.Count > 0)
                {
                    int i = 0;
                    int total = dict.Count;
                    foreach (long key in dict.Keys)
                    {
                        if (!RefreshOpenPrj(dict[key]))
                        {
                            if (GApp.g_resultDataTable != null)
                            {
                                GApp.g_resultDataTable.Rows.Add(key.ToString(), dict[key], "连接项目失败");
                            }
                            DebugTool.yDebugStr(string.Format("[{0}] OID:{1} 由于连接项目失败导致变更失败！", "变更范围", key));
                            continue;
                        }
                        i++;
                        System.Environment.SetEnvironmentVariable("SetMultiIATool", "");
                        // The OID is passed with the label so the tool works on that one feature.
                        GApp.g_iaTool.SetMultiIATool(string.Format("变更进度：{0}/{1}  ", i, total), key);
                        string strMulti = System.Environment.GetEnvironmentVariable("SetMultiIATool");
                        // Only features for which the tool left "1" in the variable are counted as
                        // successes.
                        if (strMulti == "1")
                        {
                            iSuccessCount = iSuccessCount + 1;
                        }
                        else
                        {
                            if (GApp.g_resultDataTable != null)
                            {
                                // Failure text prefers m_strErrorContent and otherwise falls back
                                // to a generic hint about a failed commit, an empty location or
                                // unchanged attributes.
                                string strMultiBefore = m_strErrorContent;
                                if (string.IsNullOrWhiteSpace(strMultiBefore))
                                {
                                    strMultiBefore = "可能原因:提交失败,当前位置没有图元或者属性没有变化";
                                }
                                GApp.g_resultDataTable.Rows.Add(key.ToString(), dict[key], strMultiBefore);
                            }
                            DebugTool.yDebugStr(string.Format("[{0}] OID:{1} 变更失败！", "变更范围", key));
                        }
                    }
                    // The project left open by the last iteration is closed once, after the loop.
                    if (GApp.g_alterManageObj != null && GApp.g_alterManageObj.m_openPrjObj != null)
                    {
                        long id = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                        if (id > 0)
                        {
                            if (GApp.g_ctrlAlter != null)
                            {
                                _fp.Invoke(new CreateRefreshPrjectHandle((lPrjId) =>
                                {
                                    GApp.g_ctrlAlter.CloseAlterLastPrj(lPrjId);
                                }), id);
                            }
                        }
                    }
                }
                else
                {
                    // An empty layer, or one with no records read, gives an "no data" message and
                    // 0 successes.
                    System.Environment.SetEnvironmentVariable("multi_before", string.Format("{0}没有数据！", "变更范围"));
                    return iSuccessCount;
                }
            }
            return iSuccessCount;
        }
        private void g_iaMultiTool_IAFinished()
        {
            // The text the tool collected is passed to the base batch execution for the features
            // it selected.
            DebugTool.yDebugStrTime("交互工具选取数据结束，开始执行动作");
            base.ExecuteMultiAlter(GApp.g_iaTool._strText);
        }
        /// <summary>
        /// Carries a project id into callbacks that are invoked through _fp.
        /// </summary>
        public delegate void CreateRefreshPrjectHandle(long lPrjId);
        /// <summary>
        /// 选择当前批量变更运行项目
        /// </summary>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        private bool RefreshOpenPrj(string strPrjName)
        {
            // Returns true only when, at the end, the project with this name is the open project
            // of GApp.g_alterManageObj, whether it was found or newly created.
            if (m_app == null && GApp.g_map == null)
            {
                return false;
            }
            bool bb = false;
            long id = 0;
            string strDBConnectStr = "";
            // On a standalone map, the connection comes from SysSet.ini in the map document's
            // folder (the path is cut after its last backslash, so folder\map.mapx gives
            // folder\SysSet.ini), falling back to the framework's SysSet.ini; in the host, the
            // current connection string is used.
            if (GApp.g_map != null)
            {
                if (GApp.g_map.Parent != null)
                {
                    Document doc = GApp.g_map.Parent as Document;
                    if (doc != null)
                    {
                        string strTmp = doc.GetFilePath();
                        string strDBPath = strTmp.Remove(strTmp.LastIndexOf('\\') + 1);
                        strDBPath += "SysSet.ini";
                        if (!File.Exists(strDBPath))
                        {
                            strDBPath = Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini");
                            strDBConnectStr = BaseDb.acGetSysDBConnectString(strDBPath);
                        }
                        else
                        {
                            strDBConnectStr = BaseDb.acGetSysDBConnectString(strDBPath);
                        }
                    }
                }
            }
            else if (m_app != null)
            {
                strDBConnectStr = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            }
            CBaseOleDb baseOleDb = new CBaseOleDb("ALTERPRJ", strDBConnectStr);
            if (baseOleDb.m_bOpen)
            {
                // A null name becomes empty, and single quotes are doubled so the name stays one
                // SQL string literal.
                string strSafePrjName = (strPrjName ?? "").Replace("'", "''");
                // When several rows share the name, only the first row's PrjID is used.
                DataRow[] drNorms = baseOleDb.GetDataRow(string.Format("select PrjID from ALTERPRJ where prjName='{0}'", strSafePrjName));
                if (drNorms != null && drNorms.Length > 0)
                {
                    long itmp = 0;
                    string strPrjId = string.Format("{0}", drNorms[0][0]);
                    // Only a PrjID that parses as a number greater than zero leads to opening an
                    // existing project; any other value falls through to creation.
                    if (Int64.TryParse(strPrjId, out itmp))
                    {
                        if (itmp > 0)
                        {
                            // If a topic is selected, the manager must allow the project to open
                            // under it; otherwise the method returns false without creating a
                            // project.
                            string strCalInfo = GApp.g_alterManageObj.m_selItemInfo.strCalInfo;
                            if (!string.IsNullOrEmpty(strCalInfo)) //以调阅方式打开专题
                            {
                                if (!GApp.g_alterManageObj.IsAllowedOpenPrj(strCalInfo))
                                {
                                    DebugTool.yDebugStr(string.Format("{0}专题非调阅方式！", strCalInfo));
                                    baseOleDb.Close();
                                    return bb;
                                }
                            }
                            // After a successful open, the UI refreshes the project and its
                            // selection info through _fp, and id records the opened project. A
                            // failed open closes the connection and returns false.
                            if (GApp.g_alterManageObj.OpenPrj(itmp))
                            {
                                if (_fp != null && GApp.g_ctrlAlter != null)
                                {
                                    _fp.Invoke(new CreateRefreshPrjectHandle((prjid) =>
                                    {
                                        GApp.g_ctrlAlter.RefreshAlterPrj(prjid);
                                        // 这里跟上面单个批标返回值不同有需要
                                        GApp.g_ctrlAlter.UpdateSelInfo(prjid);
                                    }), itmp);
                                }
                                id = itmp;
                            }
                            else
                            {
                                DebugTool.yDebugStr("打开项目失败！");
                                baseOleDb.Close();
                                return bb;
                            }
                        }
                    }

                }
                // The connection is closed on every path that reaches here.
                baseOleDb.Close();
            }
            // An id still at zero means no row was found, the stored PrjID was not a positive
            // number, or the connection did not open; these fall through to creating a new
            // project under the same name.
            if (id == 0)
            {
                //打开失败，说明项目不存在，开始创建
                PrjInfo pInfo = BridadorDocOperator.CurSelectPrjInfo;
                // A missing topic name is only logged; the project is still created, just without
                // a topic in strCalInfo.
                if (pInfo == null || String.IsNullOrEmpty(pInfo.PrjName))
                {
                    DebugTool.yDebugStr("取当前专题信息失败，名称为空！判断当前为打开工程方式加载数据！");
                }
                // A new project is created under the requested name, with type "新测", the current
                // login user, a fixed description and the current time.
                AlterPrj newPrj = new AlterPrj();
                newPrj.strName = strPrjName;
                newPrj.strAlterType = "新测";
                newPrj.CreateUser = User.GetCurLoginUser();
                newPrj.prjDes = "批量变自动更新建项目";
                newPrj.strBGJLH = "";
                newPrj.CreateDate = DateTime.Now;
                if (pInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(pInfo.PrjName))
                    {
                        newPrj.strCalInfo = pInfo.PrjName;
                    }
                }
                // With no alteration manager, id stays 0 and the check below returns false.
                if (GApp.g_alterManageObj != null)
                {
                    // Without the host application, the current topic selection is reset to an
                    // empty PrjInfo before creating the project.
                    if (m_app == null)
                    {
                        BridadorDocOperator.SetCurSelectPrj(new PrjInfo());
                    }
                    // A positive id from NewPrj leads the UI to insert the manager's open project
                    // and update selection info through _fp.
                    id = GApp.g_alterManageObj.NewPrj(newPrj);
                    if (_fp != null)
                    {
                        if (id > 0)
                        {
                            if (GApp.g_ctrlAlter != null)
                            {
                                _fp.Invoke(new CreateRefreshPrjectHandle((priid) =>
                                {
                                    GApp.g_ctrlAlter.InsPrj(GApp.g_alterManageObj.m_openPrjObj);
                                    GApp.g_ctrlAlter.UpdateSelInfo(priid);
                                }), id);
                            }
                        }
                    }
                }
            }
            // A zero or negative id means neither opening nor creating produced a project.
            if (id <= 0)
            {
                DebugTool.yDebugStr("项目创建失败！");
                return bb;
            }
            // The manager's open project must be the one just found or created; any other state
            // counts as failure.
            if (GApp.g_alterManageObj.m_openPrjObj == null || GApp.g_alterManageObj.m_openPrjObj.lPrjID != id)
            {
                DebugTool.yDebugStr("打开项目失败！");
                return bb;
            }
            // Reached only when the project is open, which the caller needs before running the
            // tool on it.
            return true;
        }
    }
}
