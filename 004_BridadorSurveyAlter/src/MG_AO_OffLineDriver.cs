/*
 * Drives an offline export of a change project on the map. StartIATool sets up an interactive tool
 * on the current map control. When the user finishes, g_iaTool_IAFinished keeps the tool's region
 * class and calls ExecuteAlter, which hands ExecuteOperOut to a progress dialog as a worker
 * thread; the worker runs each action in turn and reports its code back through the RtnValle
 * process environment variable. A result of zero or below deletes the open project and removes its
 * tree node; either way, editing, flashing and selection state are cleared afterwards. A history
 * range region layer, opened or created by GetHisRange, records past exports, and its PRJ_LOCK
 * field decides which ranges block a new one. CheckHisRange stores that layer in _sfClsHisRange,
 * and AppendHisRange needs it, so the check must run before the append.
 */
using Bridador.BaseArcFileGDB;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;

namespace Bridador.SurveyAlter
{
    /// <summary>
    ///  离线变更内外业转换类
    /// </summary>
    public class MG_AO_OffLineDriver : Bridador.BaseAlter.AO_OffLineDriver
    {
        /// <summary>
        /// Taken from GApp.g_app when the driver is built; StartIATool and ExecuteAlter use it to
        /// reach the current map control and map.
        /// </summary>
        private IApplication m_app = GApp.g_app;
        /// <summary>
        /// Set by CheckHisRange from GetHisRange; AppendHisRange returns false while this is still
        /// null.
        /// </summary>
        private SFeatureCls _sfClsHisRange = null;
        /// <summary>
        /// Region class drawn with the interactive tool, set when the tool finishes; CheckHisRange
        /// and AppendHisRange both return false while it is null.
        /// </summary>
        private SFeatureCls _sfClsReg = null;
        public MG_AO_OffLineDriver()
            : base()
        {

        }
        public MG_AO_OffLineDriver(string strFilePath)
            : base(strFilePath)
        {

        }
        /// <summary>
        /// 重载执行离线变更项目转换
        /// </summary>
        /// <param name="lstActName"></param>
        /// <returns></returns>
        public override int goMulAct(List<string> lstActName)
        {
            // The base result goes back to the caller unchanged, after
            // MG_AO_Driver.ShowErrMsgAfterAct is given it with the tip error type.
            int iRtn = base.goMulAct(lstActName);

            MG_AO_Driver.ShowErrMsgAfterAct(iRtn, Bridador.BaseAlter.enumErrType.ERR_TIP);

            return iRtn;
        }
        public override int goOut(string strActName)
        {
            // Clears any engine context left by an earlier action before the base export runs; the
            // null check lets this run without an engine.
            if (null != m_EngineObj)
            {
                m_EngineObj.ClearContext();
            }
            int iRtn = base.goOut(strActName);
            MG_AO_Driver.ShowErrMsgAfterAct(iRtn, Bridador.BaseAlter.enumErrType.ERR_TIP);

            return iRtn;
        }
        /// <summary>
        /// 开始变更
        /// </summary>
        public override void StartIATool()
        {
            // Without action info there is no tool type to create, so nothing starts.
            if (null == m_AoInfo)
            {
                return;
            }
            MapGIS.GISControl.MapControl mapMapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(m_app);
            if (null == mapMapCtrl)
            {
                return;
            }
            // Releases the tool from a previous run before GApp.SetTool replaces it.
            if (null != GApp.g_iaTool)
            {
                GApp.g_iaTool.Release();
            }
            if (GApp.SetTool(m_AoInfo.aoAiTool, mapMapCtrl) == false)//创建离线工具
            {
                return;
            }
            // The finish handler is attached before CreateIATool and SetIATool, so when the user
            // completes the tool, control passes to g_iaTool_IAFinished and from there to
            // ExecuteAlter.
            GApp.g_iaTool.eventIAFinished += new MG_AlterIATool.IAFinishedEventHandler(g_iaTool_IAFinished);//添加完成办法事件

            if (false == GApp.g_iaTool.CreateIATool())
            {
                return;
            }
            GApp.g_iaTool.SetIATool();
        }

        /// <summary>
        /// Keeps the tool's region class before the export starts, so the history range methods
        /// have a drawn region to test and copy.
        /// </summary>
        private void g_iaTool_IAFinished()
        {
            //执行离线动作，保存结果区和执行子线程
            _sfClsReg = GApp.g_iaTool._sfclsReg;

            ExecuteAlter();
        }
        /// <summary>
        /// 执行变更，显示进度条,开启子线程
        /// </summary>
        private void ExecuteAlter()
        {
            // iRtn stays zero when the dialog reports the exit marker, so a user exit takes the
            // failure branch below.
            int iRtn = 0;
            // The thread is handed to FormProgress rather than started here, and ShowDialog blocks
            // this method until the dialog closes.
            System.Threading.Thread threadEX = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ExecuteOperOut));
            FormProgress form = new FormProgress("离线变更项目导出", threadEX, null);
            form.ShowDialog();
            // ExecuteOperOut writes this variable at its end. The exit marker maps to zero and any
            // other text is parsed as an integer; an unset variable gives null, which
            // Convert.ToInt32 turns into zero.
            string success = Environment.GetEnvironmentVariable("RtnValle");
            if (success == "退出")
            {
                iRtn = 0;
            }
            else
            {
                iRtn = Convert.ToInt32(success);
            }

            // On failure the open project is deleted as an ALTER project, its tree node is removed
            // when there is one, and the error is shown as a message rather than a tip.
            if (iRtn <= 0)//失败
            {
                GApp.g_alterManageObj.DeletePrj(GApp.g_alterManageObj.m_openPrjObj.lPrjID, Bridador.BaseAlter.enumPrjType.ALTER);
                DevExpress.XtraTreeList.Nodes.TreeListNode nodeDel = GApp.g_ctrlAlter.NodeOpenPrj;
                if (null != nodeDel)
                {
                    GApp.g_ctrlAlter.GetAlterTree().DeleteNode(nodeDel);
                }

                MG_AO_OffLineDriver.ShowErrMsgAfterAct(iRtn, Bridador.BaseAlter.enumErrType.ERR_MSG);
            }
            else//成功
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("导出成功");
            }
            // This cleanup runs after both success and failure: JxEditTool state, flashing, the
            // interactive tool and the current map's selection set are all cleared or released.
            Bridador.JxEdit.JxEditTool.ClearAll(true);
            Bridador.JxEdit.JxEditTool.ClearCur();
            AlterCommonOper.EndFlash();
            GApp.g_iaTool.Release();

            MapGIS.GeoMap.SelectSet sSelSet = BaseGlobalOper.bridadorGetCurMap(m_app).GetSelectSet();
            sSelSet.Clear();
        }

        private void ExecuteOperOut(object param)
        {
            // With no actions the method returns before RtnValle is written.
            if (null == m_lstActName || m_lstActName.Count <= 0)
            {
                return;
            }
            int iRtn = 0;
            // Actions run one at a time, each with its own AO_Info_Active that holds only that
            // action's name and replaces m_AoInfo. Example: for actions A and B, A runs with the
            // list [A]; if A returns 1, B then runs with [B], and if A returns 0, B is skipped.
            for (int i = 0; i < m_lstActName.Count; i++)
            {
                // Publishes the current action name through the ThreadStatus environment variable
                // before each step.
                Environment.SetEnvironmentVariable("ThreadStatus", string.Format("执行动作：{0}", m_lstActName[i]));
                List<string> lstActName = new List<string>();
                lstActName.Add(m_lstActName[i]);
                m_AoInfo = new Bridador.BaseAlter.AO_Info_Active(m_xmlOffLinePath, lstActName);
                if (null != m_EngineObj)
                {
                    // The engine context is rebuilt for each action; a load failure ends the loop
                    // with Err_CreateMdl and a missing engine ends it with Err_NoEngine.
                    if (false == m_EngineObj.IniContext(m_AoInfo))
                    {
                        iRtn = (int)Bridador.BaseAlter.enumAlter_Err.Err_CreateMdl;
                        break;
                    }
                }
                else//创建引擎失败
                {
                    iRtn = (int)Bridador.BaseAlter.enumAlter_Err.Err_NoEngine;
                    break;
                }
                iRtn = base.RunOperOut();

                // After a failed run the current action is unlocked, unless the failure is
                // Err_FeatChange, in which case the lock stays in place.
                if (iRtn <= 0 && iRtn != (int)Bridador.BaseAlter.enumAlter_Err.Err_FeatChange)
                {
                    m_EngineObj.UnLockCurAct();
                }
                // The first failing action stops the loop, and its code becomes the overall
                // result.
                if (iRtn <= 0)
                {
                    break;
                }
            }
            // Only the final code is written, so for a non-empty list a value above zero means
            // every action ran with a result above zero.
            Environment.SetEnvironmentVariable("RtnValle", iRtn.ToString());
        }

        /// <summary>
        /// 处理错误,必要时要关闭闪烁
        /// </summary>
        /// <param name="rtn"></param>
        /// <param name="errType"></param>
        public static void ShowErrMsgAfterAct(int rtn, Bridador.BaseAlter.enumErrType errType = Bridador.BaseAlter.enumErrType.ERR_TIP)
        {
            // Results above zero show nothing. For failures the shared m_strErrorContent comes
            // first: NONSHOW in any letter case suppresses the message, other non-empty text is
            // shown as it is, and an empty string falls back to Alter_Err.GetShowErrString for the
            // code and errType.
            if (rtn <= 0)
            {
                if (Bridador.BaseAlter.AO_OffLineDriver.m_strErrorContent.ToUpper() == "NONSHOW")
                {
                    return;
                }
                if (!string.IsNullOrEmpty(Bridador.BaseAlter.AO_OffLineDriver.m_strErrorContent))
                {
                    System.Windows.Forms.MessageBox.Show(Bridador.BaseAlter.AO_OffLineDriver.m_strErrorContent, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(Bridador.BaseAlter.Alter_Err.GetShowErrString((Bridador.BaseAlter.enumAlter_Err)rtn, errType));
                }
            }
        }
        /// <summary>
        /// 检查是否与历史导出范围相交
        /// </summary>
        /// <returns></returns>
        public override bool CheckHisRange()
        {
            // Returns true only when no locked history range intersects the drawn region. A
            // missing region, map or history layer also returns false.
            if (null == _sfClsReg)
            {
                DebugTool.yDebugStr("解析区要素类为空");
                return false;
            }
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == curMap)
            {
                return false;
            }

            // Kept in the field so that a later AppendHisRange writes to the same class.
            _sfClsHisRange = GetHisRange();

            if (null == _sfClsHisRange)
            {
                DebugTool.yDebugStr("不存在当前专题的历史导出范围图层");
                return false;
            }

            // Only records with PRJ_LOCK above zero are copied into a temporary class and tested,
            // so ranges reset to 0 by UnLockHisRange no longer block a new export.
            SFeatureCls sfClstmp = AlterCommonOper.OpenTmpCls(_sfClsHisRange);

            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.CURTYPE_LOCATE;
            qDef.Filter = string.Format("{0}>{1}", "PRJ_LOCK", 0);
            SelectToClsOption pSelOpt = new SelectToClsOption();
            pSelOpt.SetOption(SelToClsType.SELTOCLS_BY_LOCATE, 1);

            _sfClsHisRange.SelectToCls(qDef, sfClstmp, pSelOpt);

            List<long> lstInter = BaseGisOper.SpecialQuery.Query(sfClstmp, _sfClsReg, SpaQueryMode.Spa_Intersect);

            // The temporary class is closed before the result is checked, so it is released on
            // both outcomes.
            AlterCommonOper.CloseTmpCls(sfClstmp);

            if (null == lstInter || lstInter.Count <= 0)
            {
                return true;
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前导出范围与历史导出范围相交");
                return false;
            }
        }
        /// <summary>
        /// 追加到历史范围图层
        /// </summary>
        /// <returns></returns>
        public override bool AppendHisRange()
        {
            // Copies each region of the drawn class into the history layer, setting 项目ID and
            // PRJ_LOCK to the open project's ID and 项目名称 to its name, so later CheckHisRange calls
            // treat these ranges as locked. Example: project 42 writes 项目ID=42 and PRJ_LOCK=42.
            if (null == _sfClsReg)
            {
                DebugTool.yDebugStr("解析区要素类为空");
                return false;
            }
            if (null == _sfClsHisRange)
            {
                DebugTool.yDebugStr("历史导出范围要素类为空");
                return false;
            }
            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.CURTYPE_SPATIAL_PROPERTY_FETCH;
            qdef.Filter = null;
            RecordSet sreset = _sfClsReg.Select(qdef);
            // An empty drawn region returns false and writes nothing.
            if (null == sreset || sreset.Count <= 0)
            {
                return false;
            }

            Bridador.BaseAlter.AlterPrj prj = GApp.g_alterManageObj.m_openPrjObj;

            MapGIS.GeoObjects.Att.Record rd = null;
            bool bMove = sreset.MoveFirst();
            while (!sreset.IsBOF && !sreset.IsEOF)
            {
                // Each feature gets a new record built on the history layer's fields, so the three
                // field names resolve against that class.
                rd = new MapGIS.GeoObjects.Att.Record();
                rd.Fields = _sfClsHisRange.Fields;
                rd.set_FldVal("项目ID", prj.lPrjID);
                rd.set_FldVal("项目名称", prj.strName);
                rd.set_FldVal("PRJ_LOCK", prj.lPrjID);

                _sfClsHisRange.Append(sreset.Geometry, rd, sreset.Info);
                sreset.MoveNext();
            }
            return true;
        }
        /// <summary>
        /// 解锁与解析区相交的图层
        /// </summary>
        /// <returns></returns>
        public override bool UnLockHisRange()
        {
            // Releases the open project's ranges by setting PRJ_LOCK to 0 on every record whose
            // PRJ_LOCK equals the project ID. It returns false when the map, the layer or any
            // matching record is missing. Example: once project 42 is unlocked, its ranges drop
            // out of the PRJ_LOCK > 0 test in CheckHisRange.
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == curMap)
            {
                return false;
            }

            SFeatureCls sfClsHis = GetHisRange();

            if (null == sfClsHis)
            {
                return false;
            }

            MapGIS.GeoObjects.Att.Record rd = null;

            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.CURTYPE_INSERT | SetCursorType.CURTYPE_UPDATE;
            qDef.Filter = string.Format("{0}={1}",
                "PRJ_LOCK", GApp.g_alterManageObj.m_openPrjObj.lPrjID);
            RecordSet recordset = sfClsHis.Select(qDef);

            if (null == recordset || recordset.Count <= 0)
            {
                return false;
            }

            bool bflag = recordset.MoveFirst();
            while (!recordset.IsEOF && !recordset.IsBOF)
            {
                rd = recordset.Att;

                if (null != rd)
                {
                    rd.set_FldVal("PRJ_LOCK", 0);
                    sfClsHis.UpdateAtt(recordset.CurrentID, rd);
                }
                recordset.MoveNext();
            }
            return true;
        }
        /// <summary>
        /// 外业历史范围图层，打开图层以写的方式
        /// </summary>
        /// <returns></returns>
        public static SFeatureCls GetHisRange()
        {
            // Opens the class named after the current project classification, with 历史导出范围
            // appended, in the database of its first layer's URL, and creates it when it is
            // absent. It returns null when project info or layers are missing, the database will
            // not open, opening the class fails, or the existing class is not a region class.
            SFeatureCls sfClsHis = null;
            PrjInfo tmpPrjInfo = BridadorDocOperator.CurSelectPrjInfo;
            List<LayerNodeInfo> lstLayerNodeInfo = null != tmpPrjInfo ? tmpPrjInfo.LyrInfos() : null;
            if (null == tmpPrjInfo || null == lstLayerNodeInfo || lstLayerNodeInfo.Count == 0)
            {
                DebugTool.yDebugStr("获取当前调阅专题的信息失败");
                return sfClsHis;
            }
            DebugTool.yDebugStr("项目分类信息：" + tmpPrjInfo.PrjName);
            string SubPrjName = tmpPrjInfo.PrjName;
            DataBase DB = GDBURLHelp.OpenDataBase(lstLayerNodeInfo[0].StrUrl);
            if (null == DB)
            {
                return null;
            }
            // An ID above zero means the class exists; zero or below takes the create branch.
            int XClsID = DB.XClsIsExist(XClsType.DBXCLS_FEATURECLASS, SubPrjName + "历史导出范围");
            SFeatureCls sfClsTemp = (DB.GetXClass(XClsType.DBXCLS_FEATURECLASS) as SFeatureCls);
            if (XClsID > 0)
            {
                if (sfClsTemp.Open(XClsID, 0))
                {
                    if (sfClsTemp.GeomType != MapGIS.GeoObjects.GeomType.GT_Region)
                    {
                        DebugTool.yDebugStr("历史导出范围图层不是区图层");
                        return sfClsHis;
                    }
                    else
                    {
                        sfClsHis = sfClsTemp;
                        return sfClsHis;
                    }
                }
                else
                {
                    DebugTool.yDebugStr("在DataBase中打开历史导出范围图层失败");
                    return sfClsHis;
                }
            }
            else  //如果当前历史图层不存在创建图层----以写的方式打开历史（外业）范围图层
            {
                // The new class gets five fields: 项目ID and 项目名称, which AppendHisRange writes,
                // PRJ_LOCK for locking, and FROM_STATEID and TO_STATEID.
                MapGIS.GeoObjects.Att.Fields fields = new MapGIS.GeoObjects.Att.Fields();
                MapGIS.GeoObjects.Att.Field fieldGno = new MapGIS.GeoObjects.Att.Field();
                fieldGno.FieldName = "项目ID";
                fieldGno.FieldType = MapGIS.GeoObjects.Att.FieldType.enumFldTInteger32;
                fieldGno.FieldLength = 10;
                fieldGno.Editable = 1;
                fieldGno.PointLength = 0;
                fieldGno.MskLength = 15;
                MapGIS.GeoObjects.Att.Field fieldMcp = new MapGIS.GeoObjects.Att.Field();
                fieldMcp.FieldName = "项目名称";
                fieldMcp.FieldType = MapGIS.GeoObjects.Att.FieldType.enumFldTString;
                fieldMcp.FieldLength = 255;
                fieldMcp.Editable = 1;
                fieldMcp.MskLength = 15;

                #region 需要锁定字段
                MapGIS.GeoObjects.Att.Field fieldZph = new MapGIS.GeoObjects.Att.Field();
                fieldZph.FieldName = "PRJ_LOCK";
                fieldZph.FieldType = MapGIS.GeoObjects.Att.FieldType.enumFldTInteger32;
                fieldZph.FieldLength = 10;
                fieldZph.Editable = 1;
                fieldZph.PointLength = 0;
                fieldZph.MskLength = 15;
                MapGIS.GeoObjects.Att.Field fieldFSTID = new MapGIS.GeoObjects.Att.Field();
                fieldFSTID.FieldName = "FROM_STATEID";
                fieldFSTID.FieldType = MapGIS.GeoObjects.Att.FieldType.enumFldTInteger32;
                fieldFSTID.FieldLength = 10;
                fieldFSTID.Editable = 1;
                fieldFSTID.PointLength = 0;
                fieldFSTID.MskLength = 15;
                MapGIS.GeoObjects.Att.Field fieldTSTID = new MapGIS.GeoObjects.Att.Field();
                fieldTSTID.FieldName = "TO_STATEID";
                fieldTSTID.FieldType = MapGIS.GeoObjects.Att.FieldType.enumFldTInteger32;
                fieldTSTID.FieldLength = 10;
                fieldTSTID.Editable = 1;
                fieldTSTID.PointLength = 0;
                fieldTSTID.MskLength = 15;
                MapGIS.GeoObjects.Att.ExtField expStlID = new MapGIS.GeoObjects.Att.ExtField(MapGIS.GeoObjects.Att.FieldType.enumFldTInteger32, 0);
                expStlID.DefVal = 100000000;
                fieldTSTID.SetExtField(expStlID);
                #endregion

                fields.AppendField(fieldGno);
                fields.AppendField(fieldMcp);
                fields.AppendField(fieldZph);
                fields.AppendField(fieldFSTID);
                fields.AppendField(fieldTSTID);

                // Runs after the last AppendField so the computed offsets cover all five fields.
                fields.CalLengthOffset();

                // Create signals success with a value above zero; only then is the new class
                // handed back.
                int hr = sfClsTemp.Create(SubPrjName + "历史导出范围", MapGIS.GeoObjects.GeomType.GT_Region, 0, 0, fields);
                if (hr > 0)
                {
                    sfClsHis = sfClsTemp;
                }
                else
                {
                    DebugTool.yDebugStr("创建历史导出范围图层失败");
                    return sfClsHis;
                }
                return sfClsHis;
            }
        }
    }
}
