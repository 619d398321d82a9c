/*
 * Runs batch alteration of map parcels from a modeless dialog and then records and reports the
 * result; the file also holds helper routines for coefficient, evaluation-grade and name
 * recalculation. BeginMultiplyAlter opens one AlterMuitiDltbForm. When the user starts the
 * alteration, the handler resets the global error table and calls GApp.g_driverobj.multi_go. It
 * then writes unfailed range OIDs to the ALTERBGFW table on a FormProgress worker thread, runs
 * OtherAlterOper and shows failures in FormMultiError, whose export button copies failed
 * geometries into a map layer. The static form and strAlterType, and GApp globals such as
 * g_resultDataTable, g_resultSfcls and g_bgfwSfcls, carry state between these steps. Worker
 * threads report errors to the UI thread through the process environment variable outputgeom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseGisOper;
using DevExpress.XtraEditors;
using Bridador.Code;
using MapGIS.GeoDataBase;
using Bridador.BaseSurvey;
using Bridador.BaseOper;
using System.Threading;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;
using MapGIS.PluginEngine;
using Bridador.SurveyGisOper;
using MapGIS.GeoMap;
using System.Data;
using Bridador.BaseGisOper.GDALDeal;
using DevExpress.XtraEditors.Controls;
using Bridador.RightManage;
using Bridador.DcMainUI;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Static holder for the batch-alteration workflow and its helpers. Every member is static, so
    /// only one batch alteration can be in progress per process; the state below is reset to its
    /// idle value at the end of each run.
    /// </summary>
    public class MultiAlterOperNew
    {
        /// <summary>
        /// The single dialog instance for the current run. The click handler, the export worker and
        /// the layer-binding code all read its error class, selected range class, group layer name
        /// and OID mapping, so it must stay alive until the error form has been closed.
        /// </summary>
        private static AlterMuitiDltbForm alterMuitiDltbForm = null;

        /// <summary>
        /// Internal alteration type of the run in progress, empty when idle. The region-aware
        /// ReCalKcdlxs overload reads it and returns early when it equals 土地整治项目变更, so its value
        /// changes coefficient recalculation for as long as a run is open.
        /// </summary>
        private static string strAlterType = "";


        /// <summary>
        /// 变更操作:变更指定目录下符合同名数据库的图斑
        /// </summary>
        /// <param name="strActName"> 变更类型</param>
        /// <param name="bCheckXmmc">是否校验项目名称</param>
        /// <param name="strType">内部变更类型 土地整治项目变更,现状变地类变更,1:1矢量变更</param>
        public static void BeginMultiplyAlter(string strActName, bool bCheckXmmc = true,string strType = "")
        {
            // The license check runs before the reentrancy guard, so it is performed on every
            // call, even when the call ends up doing nothing.
            SurveyBaseLicense.BridadorMngDataLicense();

            // Reentrancy guard: while a dialog from an earlier call is still visible, a second
            // call returns without touching strAlterType or creating another form.
            if (alterMuitiDltbForm != null && alterMuitiDltbForm.Visible)
            {
                return;
            }

            // Stored before the form is created so that code reached during the run, such as
            // ReCalKcdlxs, sees the type. It is cleared again when the dialog closes without OK or
            // when the run finishes.
            MultiAlterOperNew.strAlterType = strType;

            alterMuitiDltbForm = new AlterMuitiDltbForm(strActName,bCheckXmmc,strType);
            // The form is shown modeless (Show, not ShowDialog), so the actual work happens later
            // in the click handler rather than when this method returns.
            alterMuitiDltbForm.OnBeginAlterClicked += AlterMuitiDltbForm_OnBeginAlterClicked;
            alterMuitiDltbForm.FormClosed += AlterMuitiDltbForm_FormClosed;
            // TopMost keeps the non-modal dialog above the main window while the user keeps
            // working with the map.
            alterMuitiDltbForm.TopMost = true;
            alterMuitiDltbForm.Show();

        }

        //对话框关闭的时候
        private static void AlterMuitiDltbForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a close without OK disposes the form here. After an OK run, the click handler
            // disposes the form itself once processing is done.
            if (alterMuitiDltbForm.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                alterMuitiDltbForm.Dispose();
                MultiAlterOperNew.strAlterType = "";
            }
        }

        //点击变更的时候
        private static void AlterMuitiDltbForm_OnBeginAlterClicked(AlterMuitiDltbForm alterMuitiDltbForm)
        {
            // The form passes itself to this handler. Any result other than OK is treated as
            // cancel, and the form and type are discarded before any global is touched.
            if (alterMuitiDltbForm.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                alterMuitiDltbForm.Dispose();
                MultiAlterOperNew.strAlterType = "";
                return;
            }

            // A non-empty alteration range class must already exist in GApp.g_bgfwSfcls. Every
            // later step reads ranges from it, so the handler stops with a message if it is
            // missing or empty.
            if (GApp.g_bgfwSfcls == null || GApp.g_bgfwSfcls.Count == 0)
            {
                XtraMessageBox.Show("获取变更范围图元失败!可能原因:筛选失败");
                MultiAlterOperNew.strAlterType = "";
                return;
            }

            //获取新的项目名称
            GApp._strPrjName = alterMuitiDltbForm._strPrjName;

            // The error table is created once with three string columns (OID, 项目名称, 错误信息) and
            // afterwards only cleared. Rows from a previous run therefore never leak into this
            // one, and RecordErrorGeometry can append to the same table while the driver runs.
            if (GApp.g_resultDataTable == null)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("OID", typeof(string));
                dt.Columns.Add("项目名称", typeof(string));
                dt.Columns.Add("错误信息", typeof(string));

                GApp.g_resultDataTable = dt;
            }
            else
            {
                GApp.g_resultDataTable.Rows.Clear();
            }

            //错误数据记录
            if (alterMuitiDltbForm.m_bgcwSfcls == null)
            {
                XtraMessageBox.Show("获取用于记录变更错误图元的简单要素类失败!");
                MultiAlterOperNew.strAlterType = "";
                return;
            }



            //1:获取当前地图
            Map curMap = BaseGlobalOper.bridadorGetCurMap();

            //设置当前变更为批量变更
            GApp.g_bUnion = true;

            // The error class must be published before multi_go runs, because RecordErrorGeometry
            // reads GApp.g_resultSfcls and returns without recording anything when it is null.
            GApp.g_resultSfcls = alterMuitiDltbForm.m_bgcwSfcls;

            if (GApp.g_driverobj != null)
            {
                // When the driver object is absent or CheckEnv rejects the action name, the whole
                // alteration, recording and reporting block is skipped and control goes straight
                // to the cleanup below.
                if (GApp.g_driverobj.CheckEnv(alterMuitiDltbForm.StrActName))
                {
                    // g_sfclsTmp is reset before the driver runs, so the cleanup that follows only
                    // releases a temporary class created during this multi_go call.
                    GApp.g_sfclsTmp = null;
                    GApp.g_driverobj.multi_go(alterMuitiDltbForm.StrActName);

                    // A temporary class left by the driver is cleared, closed, disposed according
                    // to its runtime type and then reset to null, so nothing from this run stays
                    // open afterwards.
                    if (GApp.g_sfclsTmp != null)
                    {
                        GApp.g_sfclsTmp.Clear();
                        GApp.g_sfclsTmp.Close();
                        if (GApp.g_sfclsTmp is SFeatureCls)
                        {
                            (GApp.g_sfclsTmp as SFeatureCls).Dispose();
                        }
                        else if (GApp.g_sfclsTmp is AnnotationCls)
                        {
                            (GApp.g_sfclsTmp as AnnotationCls).Dispose();
                        }
                        else if (GApp.g_sfclsTmp is ObjectCls)
                        {
                            (GApp.g_sfclsTmp as ObjectCls).Dispose();
                        }
                        GApp.g_sfclsTmp = null;
                    }



                    // A non-blank value in the process environment variable multi_before is shown
                    // as an error. In that case the alteration range class is closed, disposed and
                    // removed from its database by name, and no range recording or error report
                    // follows.
                    string str4Env = System.Environment.GetEnvironmentVariable("multi_before");
                    if (!string.IsNullOrWhiteSpace(str4Env))
                    {
                        XtraMessageBox.Show(str4Env, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (GApp.g_bgfwSfcls != null && GApp.g_bgfwSfcls != null)
                        {
                            MapGIS.GeoDataBase.DataBase db = GApp.g_bgfwSfcls.GDataBase;
                            string clsNanme = GApp.g_bgfwSfcls.ClsName;
                            GApp.g_bgfwSfcls.Close();
                            GApp.g_bgfwSfcls.Dispose();
                            SFeatureCls.Remove(db, clsNanme);
                            db.Dispose();
                        }
                    }
                    else
                    {
                        //记录变更范围信息
                        bool bHaveEmpty = false;
                        List<long> lstOidAlter = new List<long>();
                        if (GApp.g_resultDataTable != null && GApp.g_resultDataTable.Rows.Count > 0)
                        {
                            // Each error row with a positive numeric OID adds that OID once to
                            // lstOidAlter. If NewOldPairs maps it, the row's OID cell is then
                            // overwritten with the mapped value, which is the OID later looked up
                            // in sfclsSeledBGFW on export.
                            foreach (DataRow row in GApp.g_resultDataTable.Rows)
                            {
                                //oid
                                var oldOid = row["OID"]?.ToString() ?? "";
                                if (string.IsNullOrWhiteSpace(oldOid))
                                {
                                    bHaveEmpty = true;
                                    break;
                                }

                                long iOldOid = -1;
                                long.TryParse(row["OID"].ToString(), out iOldOid);
                                // Rows whose OID text is not a positive number, for example "0" or
                                // "abc" where TryParse leaves 0, are skipped without affecting
                                // bHaveEmpty.
                                if (iOldOid < 1)
                                {
                                    continue;
                                }
                                else
                                {
                                    // lstOidAlter receives the OID before any rewrite. RcdAllBgfw
                                    // compares it with the range class's own OIDs to leave out
                                    // ranges that failed.
                                    if (!lstOidAlter.Contains(iOldOid))
                                    {
                                        lstOidAlter.Add(iOldOid);
                                    }

                                    if (alterMuitiDltbForm.NewOldPairs != null && alterMuitiDltbForm.NewOldPairs.ContainsKey(iOldOid))
                                    {
                                        row["OID"] = alterMuitiDltbForm.NewOldPairs[iOldOid];
                                    }
                                }
                            }
                        }

                        if (!bHaveEmpty)
                        {
                            // The range-recording worker runs under a progress dialog with
                            // lstOidAlter as its argument. A result other than OK is only logged,
                            // and the alteration continues either way.
                            FormProgress formPro = new FormProgress("记录变更范围信息,请勿关闭", new Thread(RcdAllBgfw), lstOidAlter);
                            if (formPro.ShowDialog() != DialogResult.OK)
                            {
                                DebugTool.yDebugStr("手动中断记录");
                            }
                            formPro.Dispose();
                        }


                        //单矢量变更
                        OtherFeatureAlterCls clsAlter = new OtherFeatureAlterCls();
                        // This step runs whether or not the ranges were recorded, and it receives
                        // the same NewOldPairs mapping used to rewrite the error table.
                        clsAlter.OtherAlterOper(alterMuitiDltbForm.NewOldPairs);


                        //判断是否有无法变更的图斑
                        if (GApp.g_resultDataTable != null && GApp.g_resultDataTable.Rows.Count > 0)
                        {
                            XtraMessageBox.Show("执行完成:部分图元变更存在错误!");

                            bool bDisButton = true;
                            // bDisButton is passed to FormMultiError.SetData as its second
                            // argument. It is false only when the action name contains 新.
                            if (alterMuitiDltbForm.StrActName.Contains("新"))
                            {
                                bDisButton = false;
                            }

                            FormMultiError FormErrorInfo = new FormMultiError("变更错误信息");
                            // The export button is wired before the modal error dialog opens. Its
                            // handler reads alterMuitiDltbForm, which therefore must not be
                            // disposed until this dialog has closed.
                            FormErrorInfo.ButtonOutGeom.Click += ButtonOutGeom_Click;
                            FormErrorInfo.SetData(GApp.g_resultDataTable, bDisButton);
                            FormErrorInfo.ShowDialog();
                            FormErrorInfo.Dispose();
                        }
                        else
                        {
                            XtraMessageBox.Show("全部数据变更成功！");
                        }
                    }

                }
            }


            // Cleanup runs on every path that reached the driver check: form data is closed, the
            // selected range class is released, and the project is saved.
            alterMuitiDltbForm.CloseData();
            //释放图元
            if (alterMuitiDltbForm.sfclsSeledBGFW != null)
            {
                alterMuitiDltbForm.sfclsSeledBGFW.Close();
                alterMuitiDltbForm.sfclsSeledBGFW.Dispose();
            }

            // The project is saved even when the driver check failed or multi_before reported an
            // error.
            SaveProject();

            // Clearing the type before disposal returns ReCalKcdlxs to its normal behaviour for
            // later callers.
            MultiAlterOperNew.strAlterType = "";

            alterMuitiDltbForm.Dispose();//此法会触发窗体关闭事件
        }


        /// <summary>
        /// Worker-thread body started by FormProgress. It writes one ALTERBGFW row per alteration
        /// range that is not in the OID list it receives. Nothing is written when there is no
        /// connection string, the table cannot be opened, or every range is excluded.
        /// </summary>
        private static void RcdAllBgfw(object obj)
        {
            List<long> lstOid = null;
            if (obj != null)
            {
                // A non-null argument that is not a List<long> leaves lstOid null, and then no
                // range is excluded.
                lstOid = obj as List<long>;
            }


            FormProgress.SetTipInfo("正在记录变更范围信息请稍等");

            List<string> sqlLst = new List<string>();

            if (GApp.g_bgfwSfcls != null && GApp.g_bgfwSfcls.Count > 0)
            {
                CBaseOleDb m_dbop = null;
                try
                {
                    // The connection string comes from the global alteration manager. A blank
                    // value stops the worker before any database object is created.
                    string strConn = GApp.g_alterManageObj?.StrConnection ?? "";
                    if (string.IsNullOrWhiteSpace(strConn))
                    {
                        return;
                    }
                    m_dbop = new CBaseOleDb("", strConn);
                    // The ALTERBGFW table is created through the alteration manager when it does
                    // not exist yet, so the inserts below have a target.
                    if (!m_dbop.IsExitTab("ALTERBGFW"))
                    {
                        GApp.g_alterManageObj?.CreateActBGFWTbl();
                    }

                }
                catch (Exception ex)
                {
                    return;
                }

                if (m_dbop == null || (!m_dbop.m_bOpen))
                {
                    return;
                }

                // The state id serves as both the ActID column value and the suffix of the range
                // class name. For example, lStateId 15 renames the class to 变更历史_15 and writes
                // ActID 15 in every row.
                long actNo = GApp.lStateId;

                GApp.g_bgfwSfcls.ClsName = string.Format("{0}_{1}", "变更历史", actNo);

                // DsName is read from the class URL after the rename above, so the stored value is
                // whatever URL reports once the class carries its new name.
                string strDsName = GApp.g_bgfwSfcls.URL;


                QueryDef qryDef = new QueryDef();
                qryDef.CursorType = SetCursorType.StaticCursor | SetCursorType.PointCursor;

                RecordSet recordSet = GApp.g_bgfwSfcls.Select(qryDef);

                if (recordSet != null)
                {
                    recordSet.MoveFirst();
                    while (!recordSet.IsBOF && !recordSet.IsEOF)
                    {
                        //current oid
                        var oidCur = recordSet.CurrentID;
                        // OIDs listed in lstOid had error rows in this run, so their ranges are
                        // skipped and only ranges without a recorded error are written as history.
                        if (lstOid != null && lstOid.Contains(oidCur))
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        string fldXmmc = recordSet.Att.GetFldToStr("项目名称")?? "";


                        //项目名称
                        string strSQl = string.Format("insert into {0}({1},{2},{3},{4},{5}) values({6},'{7}',{8},'{9}',-1)", "ALTERBGFW", "ActID", "DsName", "OID", "XMMC", "UndoActID",
                            actNo, (strDsName ?? "").Replace("'", "''"), oidCur, fldXmmc.Replace("'", "''"));
                        sqlLst.Add(strSQl);

                        recordSet.MoveNext();
                    }

                    recordSet.Detach();
                    recordSet.Dispose();
                }
                qryDef.Dispose();


                if (sqlLst.Count > 0)
                {
                    DebugTool.yDebugStr("将变更范围写入数据库:开始执行批量写入");
                    // All statements are sent in one ExecuteMultiSql call on the already open
                    // connection. Its boolean result only chooses which debug message is logged.
                    bool haveFai = ExecuteSqlList.ExecuteMultiSql(sqlLst, m_dbop.m_objConnection);
                    if (haveFai)
                    {
                        DebugTool.yDebugStr("将变更范围写入数据库完成");
                    }
                    else
                    {
                        DebugTool.yDebugStr("将变更范围写入数据库失败");
                    }
                }
            }
            FormProgress.SetTipInfo("记录完成");
        }

        //导出批量错误图斑
        private static void ButtonOutGeom_Click(object sender, EventArgs e)
        {
            //查询导出要素
            FormProgress formOut = new FormProgress("导出批量变更错误图层", new Thread(threadOutErrorGeom), null);
            if (formOut.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The worker cannot show UI itself, so it leaves a message in the outputgeom
            // environment variable. The variable is cleared right after reading, so a stale
            // message cannot appear on the next export.
            string strpdOut = System.Environment.GetEnvironmentVariable("outputgeom");
            System.Environment.SetEnvironmentVariable("outputgeom", ""); //恢复环境变量
            if (!string.IsNullOrWhiteSpace(strpdOut))
            {
                XtraMessageBox.Show(strpdOut);
                return;
            }

            //确定图层绑定并绑定
            Map curMap = BaseGlobalOper.bridadorGetCurMap();

            // The result layer is bound only when the error class holds at least one feature and a
            // current map exists. The success message below is shown in either case.
            if (GApp.g_resultSfcls != null && GApp.g_resultSfcls.Count > 0)
            {
                if (curMap != null)
                {
                    //获取组是否存在
                    GroupLayer grpLyr = BaseMapOper.bridadorMapGetGroupLayer(curMap, alterMuitiDltbForm.m_AlterGrpName);
                    // The group layer named by the form is created and appended to the map when it
                    // is missing, so the result layer always has a parent.
                    if (grpLyr == null)
                    {
                        //不存在要添加
                        grpLyr = new GroupLayer();
                        grpLyr.Name = alterMuitiDltbForm.m_AlterGrpName;
                        curMap.Append(grpLyr);
                    }

                    //判断批量变更结果图层是否存在
                    MapLayer mapResultLyr = BaseMapOper.bridadorMapGetLayer(grpLyr, "批量变更失败图元");
                    // A missing result layer is appended under the group. An existing one is
                    // detached, pointed at the error class URL, renamed and reconnected, so
                    // repeated exports reuse a single layer.
                    if (mapResultLyr == null)
                    {
                        BaseMapOper.bridadorAppendSFclsLyr(curMap, alterMuitiDltbForm.m_AlterGrpName, GApp.g_resultSfcls.URL
                            , "批量变更失败图元");
                    }
                    else
                    {
                        mapResultLyr.DetachData();
                        mapResultLyr.URL = GApp.g_resultSfcls.URL;
                        mapResultLyr.Name = "批量变更失败图元";
                        mapResultLyr.ConnectData();
                    }

                }
            }

            XtraMessageBox.Show(string.Format("保存成功:信息保存在地图文档中的[{0}]图层中!", "批量变更失败图元"));
        }


        /// <summary>
        /// Worker-thread body for the export. It copies the selected-range geometry of every failed
        /// OID into GApp.g_resultSfcls and then stamps each copy with the source OID in 原变更范围OID.
        /// Failures are reported only through the outputgeom environment variable.
        /// </summary>
        private static void threadOutErrorGeom(object obj)
        {
            //环境变量初始化设置为空
            Environment.SetEnvironmentVariable("outputgeom", "");

            //错误数据表
            if (GApp.g_resultDataTable == null || GApp.g_resultDataTable.Rows.Count == 0 || alterMuitiDltbForm.sfclsSeledBGFW == null)
            {
                Environment.SetEnvironmentVariable("outputgeom", "无法导出");
                return;
            }

            FormProgress.SetTipInfo("正在导出变更错误图元");

            //获取错误图斑Oids
            List<long> listErrorOid = new List<long>();
            // Distinct positive OIDs are collected from the error table. Project-level rows, whose
            // OID is an empty string, fail to parse and are left out, as are duplicates.
            foreach (DataRow row in GApp.g_resultDataTable.Rows)
            {
                //OID
                long iOid = -1;
                long.TryParse(row["OID"].ToString(), out iOid);
                if (iOid <= 0 || listErrorOid.Contains(iOid))
                {
                    continue;
                }
                listErrorOid.Add(iOid);
            }

            if (listErrorOid.Count == 0)
            {
                Environment.SetEnvironmentVariable("outputgeom", "无法导出:获取错误OID列表失败");
                return;
            }

            //错误新旧图班对应
            Dictionary<long, long> dicErrorNewOld = new Dictionary<long, long>();

            //导出要素
            int iOidCount = listErrorOid.Count;
            MapGIS.GeoDataBase.SFeatureCls sfClsResult = GApp.g_resultSfcls;
            // The appends run inside one batch. A false result from EndBatch aborts before the
            // second pass, so no OID stamping happens on a failed write.
            sfClsResult.BeginBatch(BatchType.BatchAppend);
            for (int i = 0; i < iOidCount; i++)
            {
                long iOid = listErrorOid[i];
                if (iOid < 1)
                {
                    continue;
                }

                //查询失败原始矢量
                IGeometry geomTemp = null;
                GeomInfo infoTemp = null;
                Record recTemp = null;
                // The OID, already rewritten through NewOldPairs, is looked up in the dialog's
                // selected range class. A failed lookup, or a missing geometry or attribute
                // record, skips that OID silently.
                bool bSucSele = alterMuitiDltbForm.sfclsSeledBGFW.Get(iOid, out geomTemp, out recTemp, out infoTemp);
                if (!bSucSele || geomTemp == null || recTemp == null)
                {
                    continue;
                }

                //插入批量失败矢量
                long lReturn = sfClsResult.Append(geomTemp, recTemp, infoTemp);
                // Only a positive return value counts as a successful append, and only such copies
                // get an entry in the mapping.
                if (lReturn > 0)
                {
                    if (!dicErrorNewOld.ContainsKey(lReturn))
                    {
                        dicErrorNewOld.Add(lReturn, iOid);
                    }
                }
            }
            bool bWrite = sfClsResult.EndBatch();
            if (!bWrite)
            {
                Environment.SetEnvironmentVariable("outputgeom", "导出变更错误图斑信息失败");
                return;
            }

            //遍历更新

            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet setRec = sfClsResult.Select(qryDef);
            if (setRec != null)
            {
                //开始批量保存原始OIDS
                DebugTool.yDebugStrTime("开始备份原始OIDS");

                sfClsResult.BeginBatch(BatchType.BatchUpdate);
                setRec.MoveFirst();
                while (!setRec.IsEOF && !setRec.IsBOF)
                {
                    Record att1 = setRec.Att;
                    if (att1 == null || (!dicErrorNewOld.ContainsKey(setRec.CurrentID)))
                    {
                        setRec.MoveNext();
                        continue;
                    }
                    // The source OID is written as text into 原变更范围OID, the same field
                    // RecordErrorGeometry fills, so both kinds of error feature can be traced back
                    // to their range.
                    att1.SetFldFromStr("原变更范围OID", dicErrorNewOld[setRec.CurrentID].ToString());
                    sfClsResult.UpdateAtt(setRec.CurrentID, att1);
                    setRec.MoveNext();
                }
                bWrite = sfClsResult.EndBatch();

                setRec.Detach();
                setRec.Dispose();
            }
        }




        /// <summary>
        /// 图斑定位
        /// </summary>
        /// <param name="geom"></param>
        public static void FlashWithGeometryBnd(MapControl m_mapCtrl, IGeometry geom)
        {
            // Locates a geometry on the map: it zooms to twice the geometry's bounding box, draws
            // polygon outlines as flashing focus lines, and falls back to the current map control
            // when none is passed.
            if (geom == null)
            {
                return;
            }

            if (m_mapCtrl == null)
            {
                m_mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            }

            if (m_mapCtrl != null)
            {
                // Any running flash and old focus data are cleared first, so only this geometry
                // flashes.
                m_mapCtrl.EndFlash();
                m_mapCtrl.ClearFocusData();
                if (geom != null)
                {
                    // The bounding rectangle is converted to device coordinates, widened around
                    // its centre by factor 2 with ZoomRect, and passed to JumpTo. A null result at
                    // any stage skips the jump but still flashes the geometry.
                    Rect geomRect = geom.CalRect();
                    if (geomRect != null)
                    {
                        geomRect = Lp2Dp(m_mapCtrl.Transformation, geomRect);
                        if (geomRect != null)
                        {
                            geomRect = ZoomRect(geomRect, 2);
                            if (geomRect != null)
                            {
                                m_mapCtrl.JumpTo(geomRect);
                            }
                        }
                    }
                }

                // The rings of a polygon are flattened, point by point, into one GeoLines and
                // pushed as line focus data with pen width 2, so only the outline flashes.
                if (geom is GeoPolygon)
                {
                    GeoLines linDraw = new GeoLines();
                    GeoPolygon polyDraw = geom as GeoPolygon;
                    if (polyDraw != null)
                    {
                        int iCircleNum = polyDraw.CircleNum;
                        for (int i = 0; i < iCircleNum; i++)
                        {
                            GeoLines lineTemp = polyDraw.Get(i);
                            if (lineTemp != null)
                            {
                                int iLen = lineTemp.Length;
                                for (int j = 0; j < iLen; j++)
                                {
                                    linDraw.Append(lineTemp[j]);
                                }
                            }
                        }
                    }

                    LinInfo geomInfo = new LinInfo();
                    geomInfo.OutPenW = new float[] { 2, 2, 2 };
                    m_mapCtrl.PushFocusData(linDraw, geomInfo, Guid.Empty, FocusDataType.Line);
                }
                else if (geom is GeoPolygons)
                {
                    // Multi-polygons are handled the same way: the points of every ring of every
                    // member polygon are appended to one GeoLines object.
                    GeoLines geomLines = new GeoLines();
                    GeoPolygons polys = geom as GeoPolygons;
                    if (polys != null)
                    {
                        if (polys.Count > 0)
                        {
                            int iPolyCount = polys.Count;
                            for (int i = 0; i < iPolyCount; i++)
                            {

                                int iCircleNum = polys[i].CircleNum;
                                for (int j = 0; j < iCircleNum; j++)
                                {
                                    GeoLines lineTemp = polys[i].Get(j);
                                    if (lineTemp != null)
                                    {
                                        int iLen = lineTemp.Length;
                                        for (int k = 0; k < iLen; k++)
                                        {
                                            geomLines.Append(lineTemp[k]);
                                        }
                                    }
                                }
                            }
                        }


                    }
                    LinInfo geomInfo = new LinInfo();
                    geomInfo.OutPenW = new float[] { 2, 2, 2 };
                    m_mapCtrl.PushFocusData(geomLines, geomInfo, Guid.Empty, FocusDataType.Line);
                }
                else if (geom != null)
                {
                    // Any other geometry type is pushed as it is, with no drawing info.
                    m_mapCtrl.PushFocusData(geom, null);
                }
                m_mapCtrl.StartFlash(500, 6, 7, 6);

            }
        }

        /// <summary>
        /// 逻辑坐标矩形转换为设备坐标矩形
        /// </summary>
        public static Rect Lp2Dp(Transformation tran, Rect lpRect)
        {
            // Only the min and max corners are converted with LpToDp, and the converted values are
            // used in that order as the new rectangle. A null transformation or rectangle gives
            // null.
            Rect dpRect = null;
            if (tran != null && lpRect != null)
            {
                double dXMin = 0;
                double dYMin = 0;
                double dXMax = 0;
                double dYMax = 0;
                tran.LpToDp(lpRect.XMin, lpRect.YMin, ref dXMin, ref dYMin);
                tran.LpToDp(lpRect.XMax, lpRect.YMax, ref dXMax, ref dYMax);
                dpRect = new Rect(dXMin, dYMin, dXMax, dYMax);
            }
            return dpRect;
        }

        /// <summary>
        /// 以中心点按比例缩放矩形
        /// </summary>
        public static Rect ZoomRect(Rect rect, double rate)
        {
            // Scales a rectangle about its centre by rate. For example, (0,0)-(10,4) with rate 2
            // has centre (5,2), width 10 and height 4, and becomes (-5,-2)-(15,6). A null
            // rectangle gives null.
            if (rect == null)
            {
                return null;
            }

            Dot dotCenter = new Dot(0.5 * (rect.XMax + rect.XMin), 0.5 * (rect.YMax + rect.YMin));
            double dWidth = rect.XMax - rect.XMin;
            double dHeight = rect.YMax - rect.YMin;
            Rect rectZoom = new Rect();
            rectZoom.XMin = dotCenter.X - 0.5 * rate * dWidth;
            rectZoom.XMax = dotCenter.X + 0.5 * rate * dWidth;
            rectZoom.YMin = dotCenter.Y - 0.5 * rate * dHeight;
            rectZoom.YMax = dotCenter.Y + 0.5 * rate * dHeight;
            return rectZoom;
        }


        /// <summary>
        /// 记录变更错误信息
        /// </summary>
        public static void RecordErrorGeometry(SFeatureCls sfcls, string strPrjName, string strErrorMsg)
        {
            // A blank project name or an empty source class logs the project name, or an empty
            // string, and records nothing.
            if (string.IsNullOrWhiteSpace(strPrjName) || sfcls == null || sfcls.Count == 0)
            {
                if (strPrjName == null)
                {
                    strPrjName = "";
                }

                DebugTool.yDebugStr("记录变更错误信息失败,变更项目名称:" + strPrjName);
                return;
            }

            //错误类型为空
            if (string.IsNullOrWhiteSpace(strErrorMsg))
            {
                strErrorMsg = "未知原因";
            }

            // Every feature in sfcls whose 项目名称 equals the project name is copied into
            // GApp.g_resultSfcls, and one project-level row with an empty OID is added to the
            // error table. It is that empty OID which later makes the click handler skip range
            // recording.
            if (sfcls != null && sfcls.Count != 0 && !string.IsNullOrWhiteSpace(strPrjName) && !string.IsNullOrWhiteSpace(strErrorMsg))
            {
                //自己循环并写入咨询错误信息
                FormProgress.SetTipInfo(string.Format("正在记录变更项目{0}的错误信息", strPrjName));
                if (GApp.g_resultDataTable == null || GApp.g_resultSfcls == null)
                {
                    return;
                }
                QueryDef qryDef = new QueryDef();
                // The project name is placed in the filter with single quotes doubled. For
                // example, O'Hare becomes 项目名称='O''Hare'.
                qryDef.Filter = string.Format("{0}='{1}'", "项目名称", strPrjName.Replace("'", "''"));
                qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
                RecordSet recordSet = sfcls.Select(qryDef);
                if (recordSet != null && recordSet.Count > 0)
                {
                    // Only fields of the error class that GetFldStrLst keeps are copied, by name,
                    // from source to copy. Excluded names such as mparea or id are never set by
                    // this copy.
                    List<string> lstStr = GetFldStrLst(GApp.g_resultSfcls.Fields);
                    if (lstStr != null)
                    {
                        // The error row is added only when the selection found features and the
                        // field list exists, so a project without matching features leaves no
                        // trace in the error table.
                        GApp.g_resultDataTable.Rows.Add("", strPrjName, strErrorMsg);

                        GApp.g_resultSfcls.BeginBatch(BatchType.BatchAppend);
                        recordSet.MoveFirst();
                        while (!recordSet.IsEOF)
                        {
                            Record att1 = recordSet.Att;
                            IGeometry geom = recordSet.Geometry;
                            GeomInfo info1 = recordSet.Info;
                            Record att2 = new Record();
                            att2.Fields = GApp.g_resultSfcls.Fields;
                            if (att1 != null)
                            {
                                foreach (string strFldName in lstStr)
                                {
                                    att2.SetFldFromStr(strFldName, att1.GetFldToStr(strFldName));
                                }
                            }
                            // Each copy stores its source OID in 原变更范围OID, which
                            // threadOutErrorGeom also fills for exported features.
                            att2.SetFldFromStr("原变更范围OID", recordSet.CurrentID.ToString());
                            GApp.g_resultSfcls.Append(geom, att2, info1);

                            recordSet.MoveNext();
                        }
                        GApp.g_resultSfcls.EndBatch();
                    }
                }
                qryDef.Dispose();
                if (recordSet != null)
                {
                    recordSet.Detach();
                    recordSet.Dispose();
                }
            }
            else
            {
                DebugTool.yDebugStr("记录变更错误信息失败");
            }

        }

        //记录错误的图斑信息
        private static void ThreadRecord(object obj)
        {
            // Thread-body form of RecordErrorGeometry. It takes an object array of exactly three
            // items (source class, project name, error message). Unlike RecordErrorGeometry it
            // rejects a blank message instead of replacing it with 未知原因.
            if (obj == null)
            {
                DebugTool.yDebugStr("记录变更错误信息失败");
                return;
            }

            object[] objList = obj as object[];
            if (objList == null || objList.Length != 3)
            {
                DebugTool.yDebugStr("记录变更错误信息失败");
                return;
            }

            SFeatureCls sfcls = objList[0] as SFeatureCls;
            string strPrjName = objList[1] as string;
            string strErrorMsg = objList[2] as string;

            if (sfcls == null || sfcls.Count == 0 || string.IsNullOrWhiteSpace(strPrjName) || string.IsNullOrWhiteSpace(strErrorMsg))
            {
                DebugTool.yDebugStr("记录变更错误信息失败");
                return;
            }

            //自己循环并写入咨询错误信息
            FormProgress.SetTipInfo(string.Format("正在记录变更项目{0}的错误信息", strPrjName));
            if (GApp.g_resultDataTable == null || GApp.g_resultSfcls == null)
            {
                return;
            }
            QueryDef qryDef = new QueryDef();
            qryDef.Filter = string.Format("{0}='{1}'", "项目名称", strPrjName.Replace("'", "''"));
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSet = sfcls.Select(qryDef);
            if (recordSet != null && recordSet.Count > 0)
            {
                List<string> lstStr = GetFldStrLst(GApp.g_resultSfcls.Fields);
                if (lstStr != null)
                {
                    // As in RecordErrorGeometry, the error row is added with an empty OID and the
                    // matching features are appended to the error class in one batch, each stamped
                    // with its source OID.
                    GApp.g_resultDataTable.Rows.Add("", strPrjName, strErrorMsg);

                    GApp.g_resultSfcls.BeginBatch(BatchType.BatchAppend);
                    recordSet.MoveFirst();
                    while (!recordSet.IsEOF)
                    {
                        Record att1 = recordSet.Att;
                        IGeometry geom = recordSet.Geometry;
                        GeomInfo info1 = recordSet.Info;
                        Record att2 = new Record();
                        att2.Fields = GApp.g_resultSfcls.Fields;
                        if (att1 != null)
                        {
                            foreach (string strFldName in lstStr)
                            {
                                att2.SetFldFromStr(strFldName, att1.GetFldToStr(strFldName));
                            }
                        }
                        att2.SetFldFromStr("原变更范围OID", recordSet.CurrentID.ToString());
                        GApp.g_resultSfcls.Append(geom, att2, info1);
                        recordSet.MoveNext();
                    }
                    GApp.g_resultSfcls.EndBatch();
                }
            }
            qryDef.Dispose();
            if (recordSet != null)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }



        }

        /// <summary>
        /// 获取字段列表
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private static List<string> GetFldStrLst(Fields fields)
        {
            if (fields == null)
            {
                return null;
            }

            // Field names excluded from copying are compared in lower case, so MPArea or ID are
            // excluded as well. Fields whose name is blank are skipped too.
            List<string> lstNoNeed = new List<string>() { "mparea", "mpperimeter", "id", "from_stateid", "to_stateid", "prj_lock",
                "oldoid","old图斑面积"};

            // The result is empty rather than null when every field is excluded. Null is returned
            // only for a null Fields object.
            List<string> lstGet = new List<string>();
            int iFldCount = fields.Count;
            for (int i = 0; i < iFldCount; i++)
            {
                Field fld = fields.GetItem(i);
                if (fld != null)
                {
                    string strFldName = fld.FieldName;
                    if (string.IsNullOrWhiteSpace(strFldName) || lstNoNeed.Contains(strFldName.ToLower()))
                    {
                        continue;
                    }
                    lstGet.Add(strFldName);
                    // Each kept Field object is disposed right after its name is read, so only the
                    // names leave this method.
                    fld.Dispose();
                    fld = null;
                }
            }
            return lstGet;

        }


        /// <summary>
        /// 保存项目
        /// </summary>
        public static void SaveProject()
        {
            // Nothing is saved when no current application is available.
            IApplication app = BaseGlobalOper.bridadorGetCurApplication();
            if (app != null)
            {
                CountryDocOperatorEx docOp = new CountryDocOperatorEx(app);
                docOp.SavePrj();
            }
        }

        /// <summary>
        /// 获取图元OID与项目名称对应关系
        /// </summary>
        /// <param name="lyrParm"></param>
        /// <returns></returns>
        public static Dictionary<long, string> GetOidProjectName(LyrParm lyrParm)
        {
            // Builds an OID-to-project-name map over every feature of the layer's vector class.
            // Blank names are stored as empty strings, and null is returned for a missing or empty
            // class or an empty selection.
            if (lyrParm == null || lyrParm.m_VectCls == null)
            {
                return null;
            }

            IVectorCls vectorCls = lyrParm.m_VectCls;
            if (vectorCls.Count == 0)
            {
                return null;
            }

            Dictionary<long, string> dic = null;
            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSeth = vectorCls.Select(qryDef);
            if (recordSeth != null && recordSeth.Count > 0)
            {
                dic = new Dictionary<long, string>();
                recordSeth.MoveFirst();
                while (!recordSeth.IsEOF)
                {
                    Record att = recordSeth.Att;
                    if (att != null)
                    {
                        long lOid = recordSeth.CurrentID;
                        string strXmmc = att.GetFldToStr("项目名称");
                        if (string.IsNullOrWhiteSpace(strXmmc))
                        {
                            strXmmc = "";
                        }
                        // For a repeated OID the first name read is kept.
                        if (!dic.ContainsKey(lOid))
                        {
                            dic.Add(lOid, strXmmc);
                        }
                    }

                    recordSeth.MoveNext();
                }
            }

            qryDef.Dispose();
            if (recordSeth != null)
            {
                recordSeth.Detach();
                recordSeth.Dispose();
            }
            return dic;
        }

        /// <summary>
        /// 对批量更新中的要素面积赋值
        /// 更新完毕后需同步更新行政区数据库权属面积属性
        /// </summary>
        /// <param name="dicGDLXTKXS"></param>
        /// <returns></returns>
        public static bool ReCalKcdlxs(IVectorCls vectorCls, Dictionary<string, float> dicGDLXTKXS)
        {
            // Writes the 扣除地类系数 field of every feature from a table keyed by "slope-type", for
            // example "2-TT" for slope level 2 and type TT. Features whose key is not in the table
            // keep their own coefficient only when it lies in [0,1); otherwise they get 0.
            if (vectorCls == null || vectorCls.Count == 0)
            {
                DebugTool.yDebugStr(@"获取扣除地类系数失败,可能原因:未录入田坎系数!");
                return false;
            }

            // A null table is treated as empty, so every feature goes through the fallback rules
            // below.
            if (dicGDLXTKXS == null)
            {
                dicGDLXTKXS = new Dictionary<string, float>();
            }


            //属性三大字段,扣除地类系数,耕地类型,耕地坡度
            int iFldPerKcdlxs = BaseFldOper.bridadorGetFieldNo(vectorCls, @"扣除地类系数", false);
            int iGdlx = BaseFldOper.bridadorGetFieldNo(vectorCls, @"耕地类型", false);
            int iGdpd = BaseFldOper.bridadorGetFieldNo(vectorCls, @"耕地坡度级别", false);
            if (iFldPerKcdlxs < 0 || iGdlx < 0 || iGdpd < 0)
            {
                DebugTool.yDebugStr("赋值扣除地类系数失败:缺少字段!");
                return false;
            }

            //以下为更新要素赋值过程
            bool bRe = false;
            QueryDef qryDefB = new QueryDef();
            qryDefB.Filter = "";
            qryDefB.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSetB = vectorCls.Select(qryDefB);
            // An empty selection counts as success, returning true, and no batch is opened.
            if (recordSetB == null || recordSetB.Count == 0)
            {
                bRe = true;
            }
            else
            {
                //使用批量更新方式可能存在超时情况，可以分块更新
                vectorCls.BeginBatch(BatchType.BatchUpdate);
                recordSetB.MoveFirst();
                while (!recordSetB.IsEOF)
                {
                    Record attr = recordSetB.Att;
                    if (attr == null)
                    {
                        recordSetB.MoveNext();
                        continue;
                    }

                    //赋值扣除地类系数

                    //先获取当前图斑扣除地类系数
                    string strXs = attr.GetFldToStr(iFldPerKcdlxs);
                    // An unreadable or non-numeric coefficient parses as 0, so in the fallback
                    // path it stays 0.
                    float fXs = 0f;
                    if (strXs != null)
                    {
                        float.TryParse(strXs, out fXs);
                    }


                    //获取图斑耕地类型和耕地坡度
                    string strGdpdt = attr.GetFldToStr(iGdpd);
                    if (strGdpdt == null)
                    {
                        strGdpdt = "";
                    }
                    string strGdlx = attr.GetFldToStr(iGdlx);
                    if (strGdlx == null)
                    {
                        strGdlx = "";
                    }
                    // Blank slope or type values become empty strings in the key. For example,
                    // slope 3 with a blank type gives the key "3-".
                    string strKey = string.Format(@"{0}-{1}", strGdpdt, strGdlx);

                    //给扣除地类系数赋值
                    if (dicGDLXTKXS != null && dicGDLXTKXS.Count > 0)
                    {
                        // When the key is missing, a blank slope or slope 1 gives 0. Any other
                        // slope keeps the existing coefficient if 0 <= value < 1 and sets 0
                        // otherwise. For example, 0.12 stays 0.12, while 1.5 or -0.2 becomes 0.
                        if (!dicGDLXTKXS.ContainsKey(strKey))
                        {
                            object objTKXS2 = null;

                            if (string.IsNullOrWhiteSpace(strGdpdt))
                            {
                                objTKXS2 = 0;
                            }
                            else
                            {
                                if (strGdpdt == "1")
                                {
                                    objTKXS2 = 0;
                                }
                                else
                                {
                                    if (fXs < 0 || fXs >= 1)
                                    {
                                        objTKXS2 = 0;
                                    }
                                    else
                                    {
                                        objTKXS2 = fXs;
                                    }
                                }

                            }

                            attr.set_FldVal(iFldPerKcdlxs, objTKXS2);

                        }
                        else
                        {
                            // When the key is present, the table value replaces the coefficient
                            // whatever the slope or the current value is.
                            attr.set_FldVal(iFldPerKcdlxs, dicGDLXTKXS[strKey]);
                        }
                    }
                    else
                    {
                        object objTKXS2 = null;

                        if (string.IsNullOrWhiteSpace(strGdpdt))
                        {
                            objTKXS2 = 0;
                        }
                        else
                        {
                            if (strGdpdt == "1")
                            {
                                objTKXS2 = 0;
                            }
                            else
                            {
                                if (fXs < 0 || fXs >= 1)
                                {
                                    objTKXS2 = 0;
                                }
                                else
                                {
                                    objTKXS2 = fXs;
                                }
                            }

                        }
                        attr.set_FldVal(iFldPerKcdlxs, objTKXS2);

                    }



                    // Every feature with attributes is written back, including those whose value
                    // did not change. The method's result is that of EndBatch.
                    vectorCls.UpdateAtt(recordSetB.CurrentID, attr);

                    recordSetB.MoveNext();
                }

                bRe = vectorCls.EndBatch();
            }

            qryDefB.Dispose();
            if (recordSetB != null)
            {
                recordSetB.Detach();
                recordSetB.Dispose();
            }

            return bRe;
        }


        /// <summary>
        /// 对批量更新中的要素面积赋值
        /// 更新完毕后需同步更新行政区数据库权属面积属性
        /// </summary>
        /// <param name="dicXzq_GdlxTkxs"></param>
        /// <returns></returns>
        public static bool ReCalKcdlxs(IVectorCls vectorCls, Dictionary<string, Dictionary<string, float>> dicXzq_GdlxTkxs)
        {
            // Region-aware variant: the coefficient table is chosen per feature by its 座落单位代码,
            // trying the longest matching code prefix first. It requires a fourth field, 座落单位代码,
            // in addition to the three used by the other overload.
            if (vectorCls == null || vectorCls.Count == 0)
            {
                DebugTool.yDebugStr(@"获取扣除地类系数失败,可能原因:未录入田坎系数!");
                return false;
            }

            // During a batch alteration of type 土地整治项目变更 (strAlterType set by BeginMultiplyAlter)
            // the method returns true without changing any feature.
            if (!string.IsNullOrWhiteSpace(strAlterType) && strAlterType == "土地整治项目变更")
            {
                return true;
            }

            if (dicXzq_GdlxTkxs == null)
            {
                dicXzq_GdlxTkxs = new Dictionary<string, Dictionary<string, float>>();
            }

            //属性三大字段,扣除地类系数,耕地类型,耕地坡度
            int iFldPerKcdlxs = BaseFldOper.bridadorGetFieldNo(vectorCls, @"扣除地类系数", false);
            int iGdlx = BaseFldOper.bridadorGetFieldNo(vectorCls, @"耕地类型", false);
            int iGdpd = BaseFldOper.bridadorGetFieldNo(vectorCls, @"耕地坡度级别", false);
            int iZldwdm = BaseFldOper.bridadorGetFieldNo(vectorCls, @"座落单位代码", false);
            if (iFldPerKcdlxs < 0 || iGdlx < 0 || iGdpd < 0 || iZldwdm < 0)
            {
                DebugTool.yDebugStr("赋值扣除地类系数失败:缺少字段!");
                return false;
            }

            //以下为更新要素赋值过程
            bool bRe = false;
            QueryDef qryDefB = new QueryDef();
            qryDefB.Filter = "";
            qryDefB.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSetB = vectorCls.Select(qryDefB);
            if (recordSetB == null || recordSetB.Count == 0)
            {
                bRe = true;
            }
            else
            {
                //使用批量更新方式可能存在超时情况，可以分块更新
                vectorCls.BeginBatch(BatchType.BatchUpdate);
                recordSetB.MoveFirst();
                while (!recordSetB.IsEOF)
                {
                    Record attr = recordSetB.Att;
                    if (attr == null)
                    {
                        recordSetB.MoveNext();
                        continue;
                    }

                    //赋值扣除地类系数

                    //先获取当前图斑扣除地类系数
                    string strXs = attr.GetFldToStr(iFldPerKcdlxs);
                    float fXs = 0f;
                    if (strXs != null)
                    {
                        float.TryParse(strXs, out fXs);
                    }


                    //获取图斑耕地类型和耕地坡度
                    string strGdpd1 = attr.GetFldToStr(iGdpd);
                    if (strGdpd1 == null)
                    {
                        strGdpd1 = "";
                    }
                    string strGdlx1 = attr.GetFldToStr(iGdlx);
                    if (strGdlx1 == null)
                    {
                        strGdlx1 = "";
                    }
                    string strKey = string.Format(@"{0}-{1}", strGdpd1, strGdlx1);

                    string strZldwdm = attr.GetFldToStr(iZldwdm);
                    // A feature with a blank 座落单位代码 always gets coefficient 0, regardless of slope
                    // or any table.
                    if (string.IsNullOrWhiteSpace(strZldwdm))
                    {
                        object objTKXS2 = 0;
                        attr.set_FldVal(iFldPerKcdlxs, objTKXS2);
                    }
                    else
                    {
                        Dictionary<string, float> dicGDLXTKXS = null;

                        //规格化行政区代码不满足规范处理
                        strZldwdm = strZldwdm.TrimEnd('0');
                        if (strZldwdm.Length > 12)
                        {
                            // Codes still longer than 12 digits after trimming are cut to their
                            // first 12 digits, then looked up at 12, 9 and 6 digits.
                            strZldwdm = strZldwdm.Substring(0, 12);
                            if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm.Substring(0, 9)))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm.Substring(0, 9)];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 12 && strZldwdm.Length > 9)
                        {
                            strZldwdm = strZldwdm.PadRight(12, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm.Substring(0, 9)))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm.Substring(0, 9)];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 9 && strZldwdm.Length > 6)
                        {
                            strZldwdm = strZldwdm.PadRight(9, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm];
                            }
                            else if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 6 && strZldwdm.Length > 2)
                        {
                            // For 3 to 6 digits only the 6-digit key is tried. For example, 12345
                            // becomes 123450.
                            strZldwdm = strZldwdm.PadRight(6, '0');
                            if (dicXzq_GdlxTkxs.ContainsKey(strZldwdm))
                            {
                                dicGDLXTKXS = dicXzq_GdlxTkxs[strZldwdm];
                            }
                        }

                        //给扣除地类系数赋值
                        if (dicGDLXTKXS != null && dicGDLXTKXS.Count > 0)
                        {
                            // With a region table but no entry for the slope-type key, the same
                            // fallback as in the other overload applies: blank slope or slope 1
                            // gives 0, otherwise the coefficient is kept when it lies in [0,1) and
                            // 0 is set otherwise.
                            if (!dicGDLXTKXS.ContainsKey(strKey))
                            {
                                object objTKXS2 = null;

                                if (string.IsNullOrWhiteSpace(strGdpd1))
                                {
                                    objTKXS2 = 0;
                                }
                                else if (strGdpd1 == "1")
                                {
                                    objTKXS2 = 0;
                                }
                                else
                                {
                                    if (fXs < 0 || fXs >= 1)
                                    {
                                        objTKXS2 = 0;
                                    }
                                    else
                                    {
                                        objTKXS2 = fXs;
                                    }
                                }

                                attr.set_FldVal(iFldPerKcdlxs, objTKXS2);

                            }
                            else
                            {
                                // With a matching entry, slope blank or 1 still gives 0. For other
                                // slopes the existing coefficient wins when it lies strictly
                                // between 0 and 1, and otherwise the table value is used. For
                                // example, an existing 0 with table value 0.08 becomes 0.08.
                                object objTKXS2 = null;

                                if (string.IsNullOrWhiteSpace(strGdpd1))
                                {
                                    objTKXS2 = 0;
                                }
                                else if (strGdpd1 == "1")
                                {
                                    objTKXS2 = 0;
                                }
                                else
                                {
                                    if (fXs <= 0 || fXs >= 1)
                                    {
                                        objTKXS2 = dicGDLXTKXS[strKey];
                                    }
                                    else
                                    {
                                        objTKXS2 = fXs;
                                    }
                                }

                                attr.set_FldVal(iFldPerKcdlxs, objTKXS2);
                            }
                        }
                        else
                        {
                            // When no region table was found, or it is empty, the fallback rules
                            // decide alone.
                            object objTKXS2 = null;

                            if (string.IsNullOrWhiteSpace(strGdpd1))
                            {
                                objTKXS2 = 0;
                            }
                            else if (strGdpd1 == "1")
                            {
                                objTKXS2 = 0;
                            }
                            else
                            {
                                if (fXs < 0 || fXs >= 1)
                                {
                                    objTKXS2 = 0;
                                }
                                else
                                {
                                    objTKXS2 = fXs;
                                }
                            }

                            attr.set_FldVal(iFldPerKcdlxs, objTKXS2);
                        }
                    }

                    vectorCls.UpdateAtt(recordSetB.CurrentID, attr);

                    recordSetB.MoveNext();
                }

                bRe = vectorCls.EndBatch();
            }

            qryDefB.Dispose();
            if (recordSetB != null)
            {
                recordSetB.Detach();
                recordSetB.Dispose();
            }

            return bRe;
        }



        /// <summary>
        /// 叠加参考图层,按面积加权计算现状图斑的评议等级
        /// </summary>
        /// <param name="sfclsSrc">现状图斑矢量类</param>
        /// <param name="strFilter">查询条件</param>
        /// <param name="sfclSref">参考图斑矢量类</param>
        /// <param name="strFldRef">参考矢量类对应字段</param>
        public static Dictionary<long, int> CalEvaValue(MapGIS.GeoDataBase.SFeatureCls sfclsSrc, string strFilter, MapGIS.GeoDataBase.SFeatureCls sfclSref, string strFldRef)
        {
            // Computes an area-weighted evaluation grade per source parcel from an identity
            // overlay of the reference class onto a temporary copy of the source class. It returns
            // a map from source OID to a grade from 1 to 5, or null when the inputs, the field or
            // the overlay output are missing.
            if (sfclsSrc == null || sfclSref == null || sfclSref.Count == 0)
            {
                return null;
            }

            //原始数据评议所依据字段
            Fields fldsOrg = sfclSref.Fields;
            Field fldRef = fldsOrg.GetItem(strFldRef);
            if (fldRef == null)
            {
                return null;
            }

            //赋值现状图斑的评议级别，即叠加了现状地类和参考指标，查看指标落在现状图斑哪些位置
            int iSrcPdFldNo = BaseFldOper.bridadorGetFieldNo(sfclsSrc, "耕地坡度级别", false);
            // The source class must have the field 耕地坡度级别 even though only its presence is checked
            // here.
            if (iSrcPdFldNo < 0)
            {
                return null;
            }


            Dictionary<long, int> dicPingyi = new Dictionary<long, int>();

            //创建图形叠加评议的临时文件
            MapGIS.GeoDataBase.DataBase dbOlLayerId = null;
            MapGIS.GeoDataBase.SFeatureCls sfclsOv = null;
            // The overlay writes into a temporary class created from the source class. It is freed
            // at the end through bridadorFreeTempCls with the database returned here.
            MapGIS.GeoDataBase.IVectorCls locVectorCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbOlLayerId);

            if (locVectorCls == null)
            {
                return null;
            }
            sfclsOv = locVectorCls as MapGIS.GeoDataBase.SFeatureCls;

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption Options = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();

            // Identity overlay with all attributes of both inputs kept, so each output piece has
            // the reference value in strFldRef and a source OID field.
            Options.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.OT_Identity;

            Options.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OAOT_Exist_AllAttrs;
            Options.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.OIOT_Stay;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis busSA = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            //底图叠加使用500容限，导致找不到对应的参考图斑
            busSA.Tolerance = 0.0001;
            busSA.ShowBar = false;

            busSA.SP_OverLay(sfclSref, sfclsSrc, sfclsOv, Options);//－先放到内存叠加，在回到数据库中



            if (sfclsOv == null || sfclsOv.Count == 0)
            {
                Options.Dispose();
                busSA.Dispose();
                return null;
            }


            var queryDef = new QueryDef();

            // strFilter is applied to the overlay output, not to the source class, so it must use
            // field names that exist in the output.
            queryDef.Filter = strFilter;


            queryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;

            Record attr = null;

            RecordSet recordSet = sfclsOv.Select(queryDef);
            if (recordSet != null)
            {
                //求图斑相同的要素评议等级,用来赋值

                //面积
                double dblArea = 0;
                //耕地质量评议,耕地地力指数以此类推
                double dblGdzlpy;

                // The source parcel's OID is read from the overlay output field GIS_FID_Class2.
                // Pieces with a missing, unparsable or non-positive value are ignored.
                string strOldOid = "GIS_FID_Class2";

                var dicGdzlpy = new Dictionary<long, double[]>();

                recordSet.MoveFirst();
                while (!(recordSet.IsEOF))
                {
                    attr = recordSet.Att;

                    //srcoid
                    long lSrcOid = -1;

                    object objSrcfldValue = attr.get_FldVal(strOldOid);
                    if (objSrcfldValue != null && long.TryParse(objSrcfldValue.ToString(), out lSrcOid))
                    {
                        if (lSrcOid < 1)
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        // The piece area comes from the mpArea field of the overlay output.
                        dblArea = Convert.ToDouble(attr.get_FldVal(@"mpArea"));

                        //取得图斑 评议级别指标
                        //转换为double类型

                        object objfldValue = attr.get_FldVal(strFldRef);
                        dblGdzlpy = 0;
                        try
                        {
                            dblGdzlpy = Convert.ToDouble(objfldValue);
                        }
                        catch (Exception ex)
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        // Per source OID the sums [total area, sum of area × value] are kept. For
                        // example, pieces of 30 with value 2 and 10 with value 4 give [40, 100].
                        if (!dicGdzlpy.ContainsKey(lSrcOid))
                        {
                            double[] getOut = new double[] { dblArea, dblArea * dblGdzlpy };
                            dicGdzlpy.Add(lSrcOid, getOut);
                        }
                        else
                        {
                            double[] dblLocal = dicGdzlpy[lSrcOid];

                            if (dblLocal == null)
                            {
                                dblLocal = new double[2];
                            }

                            dblLocal[0] += dblArea;

                            dblLocal[1] += dblArea * dblGdzlpy;

                        }
                    }


                    recordSet.MoveNext();
                }

                //求取相关图斑地块评议值
                foreach (long ID in dicGdzlpy.Keys)
                {
                    double[] dblLocal = dicGdzlpy[ID];
                    if (dblLocal == null || dblLocal.Length != 2)
                    {
                        continue;
                    }

                    //保护不为0
                    if (dblLocal[0] == 0)
                    {
                        // A zero total area is skipped to avoid dividing by zero.
                        continue;
                    }


                    double dblPy = dblLocal[1] / dblLocal[0]; ;

                    // The weighted mean is range-checked before rounding, so a mean of 0.6 is
                    // dropped. Math.Round rounds halves to even: 100/40 = 2.5 gives grade 2.
                    if (dblPy < 1 || dblPy > 5)
                    {
                        continue;
                    }



                    dicPingyi.Add(ID, (int)Math.Round(dblPy));

                }
            }

            queryDef.Dispose();
            if (recordSet != null)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }

            if (sfclsOv != null)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsOv, dbOlLayerId);
            }


            return dicPingyi;
        }


        /// <summary>
        /// 叠加参考图层,按面积加权计算单个现状图斑的评议等级
        /// </summary>
        public static int CalSingleEvaValue(MapGIS.GeoDataBase.SFeatureCls sfclsSrc, long oid, MapGIS.GeoDataBase.SFeatureCls sfclSref, string strFldRef)
        {
            // Single-parcel version of CalEvaValue. It overlays the reference class onto a
            // temporary class holding only the given OID and returns the rounded area-weighted
            // grade, or 0 on any failure or when the result lies outside 1 to 5.
            if (sfclsSrc == null || sfclSref == null || sfclSref.Count == 0
                || oid < 1)
            {
                return 0;
            }

            //原始数据评议所依据字段
            Fields fldsOrg = sfclSref.Fields;
            Field fldRef = fldsOrg.GetItem(strFldRef);
            if (fldRef == null)
            {
                return 0;
            }

            //赋值现状图斑的评议级别，即叠加了现状地类和参考指标，查看指标落在现状图斑哪些位置
            int iSrcPdFldNo = BaseFldOper.bridadorGetFieldNo(sfclsSrc, "耕地坡度级别", false);
            if (iSrcPdFldNo < 0)
            {
                return 0;
            }

            //透传赋值过来图斑
            SFeatureCls sfclsSelectTemp = sfclsSrc;
            

            int iResultEva = 0;
            DataBase dbOlLayerId = null;
            SFeatureCls sfclsOv = null;

            List < long > lstOidTemp = new List<long>();
            lstOidTemp.Add(oid);

            // A temporary class containing only the requested feature is the overlay's second
            // input. An empty result means the OID was not found and gives 0.
            var locVectorCls = BaseClsOper.bridadorGetTempClsFromCls(sfclsSelectTemp, lstOidTemp);



            if (locVectorCls == null || locVectorCls.Count == 0)
            {
                return 0;
            }


            sfclsSelectTemp = locVectorCls as MapGIS.GeoDataBase.SFeatureCls;
            if (sfclsSelectTemp == null)
            {
                return 0;
            }

            // A second temporary class derived from the full source class receives the overlay
            // output. Both temporary classes are freed at the end.
            locVectorCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbOlLayerId);
            if (locVectorCls == null)
            {
                return 0;
            }
            var queryDef = new QueryDef();

            // No filter is needed on the output, because every piece comes from the single
            // selected parcel.
            queryDef.Filter = null;


            queryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;

            Record attr = null;
            RecordSet recordSet = null;
            sfclsOv = locVectorCls as SFeatureCls;

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption Options = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();

            Options.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.OT_Identity;

            Options.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OAOT_Exist_AllAttrs;
            Options.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.OIOT_Stay;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis busSA = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            //底图叠加使用500容限，导致找不到对应的参考图斑
            busSA.Tolerance = 0.0001;
            busSA.ShowBar = false;

            busSA.SP_OverLay(sfclSref, sfclsSelectTemp, sfclsOv, Options);//－先放到内存叠加，在回到数据库中

           

            if (sfclsOv != null && sfclsOv.Count > 0)
            {
                recordSet = sfclsOv.Select(queryDef);
                if (recordSet != null)
                {
                    //面积
                    double dblArea = 0;
                    //耕地质量评议,耕地地力指数以此类推
                    double dblGdzlpy = 0;
                    //面积合计与加权合计
                    double dblAreaSum = 0;
                    double dblWeightSum = 0;

                    recordSet.MoveFirst();
                    while (!(recordSet.IsEOF))
                    {
                        attr = recordSet.Att;
                        if (attr == null)
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        dblArea = Convert.ToDouble(attr.get_FldVal(@"mpArea"));
                        object objfldValue = attr.get_FldVal(strFldRef);
                        dblGdzlpy = 0;
                        try
                        {
                            dblGdzlpy = Convert.ToDouble(objfldValue);
                        }
                        catch (Exception ex)
                        {

                            recordSet.MoveNext();
                            continue;
                        }



                        dblAreaSum += dblArea;
                        dblWeightSum += dblArea * dblGdzlpy;


                        recordSet.MoveNext();

                    }

                    //求取相关图斑地块评议值
                    if (dblAreaSum > 0)
                    {
                        double dblPy = dblWeightSum / dblAreaSum;

                        // Here rounding happens before the range check. For example, a mean of 0.6
                        // rounds to 1 and is kept, while 5.6 rounds to 6 and gives 0.
                        iResultEva = (int)Math.Round(dblPy);

                        if (iResultEva < 1 || iResultEva > 5)
                        {
                            iResultEva = 0;
                        }
                    }
                }
            }

            queryDef.Dispose();
            if (recordSet != null)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }

            if (sfclsOv != null)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsOv, dbOlLayerId);
            }

            if (sfclsSelectTemp != null)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsSelectTemp, dbOlLayerId);
            }

            return iResultEva;
        }

        /// <summary>
        /// 调绘结果和外业图斑进行属性继承
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="vectCls"></param>
        /// <returns></returns>
        public static bool UpSFClsEntityAtt(DataRow dr, IVectorCls vectCls)
        {
            // Copies a DataRow's values into the attribute record of the feature with the same OID
            // and writes it back. It returns the UpdateAtt result, or false when the row, class or
            // record is missing.
            if (dr == null || vectCls == null)
            {
                return false;
            }

            //oid
            long lOid = (long)dr["OID"];
            Record att = vectCls.GetAtt(lOid);
            if (att == null)
            {
                return false;
            }

            int iCount = att.Fields.Count;
            for (int i = 0; i < iCount; i++)
            {
                string strFldName = att.Fields.GetItem(i).FieldName;
                FieldType fldType = att.Fields.GetItem(i).FieldType;

                // The numeric value of the field type is used. Types above 10 are skipped except
                // 13, so only basic types and the binary variable-length type are copied.
                var dicKey = fldType.GetHashCode();
                //除二进制变长字段外,其余扩展类型字段不用去管
                if (dicKey > 10 && dicKey != 13)
                {
                    continue;
                }

                //获取该字段保存类型,时间,字符,shape
                if (fldType == FieldType.Date)
                {
                    string strVal = dr[strFldName].ToString();
                    if (strVal == "")
                    {
                        att.set_FldVal(strFldName, DateTime.Today);
                    }
                    else
                    {
                        DateTime date;
                        if (DateTime.TryParse(strVal, out date))
                        {
                            att.set_FldVal(strFldName, date);
                        }
                    }
                }
                else if (fldType == FieldType.FieldTypeBlob)
                {
                    // Blob fields also need their column. DBNull clears the field through an empty
                    // string, and any other value must be a byte array or the cast throws.
                    var byteVal = dr[strFldName];

                    if (byteVal == DBNull.Value)
                    {
                        att.SetFldFromStr(strFldName, "");
                    }
                    else
                    {
                        att.set_FldVal(strFldName, (byte[])byteVal);
                    }

                }
                else
                {
                    // Other fields are copied only when the row's table has a column of the same
                    // name. Missing columns leave the record's value untouched.
                    if (dr.Table != null)
                    {
                        int idx1 = dr.Table.Columns.IndexOf(strFldName);
                        if (idx1 < 0)
                        {
                            continue;
                        }
                    }
                    // An empty cell clears only a field that currently has a value. Numeric fields
                    // become null when CanNullField allows it and 0 otherwise, and other types get
                    // an empty string.
                    if (dr[strFldName] == null || dr[strFldName].ToString() == "")
                    {
                        //数据表中有新字段的,但是字段中值为空,修正为系统默认值.
                        var objFld1 = att.get_FldVal(strFldName);
                        if (objFld1 != null && objFld1.ToString() != "")
                        {
                            //是数值型字段
                            if (fldType == FieldType.Short || fldType == FieldType.Short1 || fldType == FieldType.Long || fldType == FieldType.Long1
                                || fldType == FieldType.Float || fldType == FieldType.Double)
                            {
                                //判断是否可以为空,可以则赋值为null否则赋值为0
                                bool bCanNull = CanNullField(att.Fields.GetItem(i));
                                if (bCanNull)
                                {
                                    att.set_FldVal(strFldName, null);
                                }
                                else
                                {
                                    att.set_FldVal(strFldName, 0);
                                }
                            }
                            else
                            {
                                att.SetFldFromStr(strFldName, dr[strFldName] != null ? dr[strFldName].ToString() : "");
                            }
                        }
                    }
                    else
                    {
                        att.SetFldFromStr(strFldName, dr[strFldName].ToString());
                    }
                }
            }

            bool bSuc = vectCls.UpdateAtt(lOid, att);
            if (!bSuc)
            {
                DebugTool.yDebugStr(string.Format("当前属性OID:{0},属性更新失败!", lOid));
            }

            return bSuc;
        }

        private static bool CanNullField(Field field)
        {
            // A null field counts as not nullable. A field without extended info counts as
            // nullable, and otherwise the extended field's IsNull flag decides.
            if (field == null)
            {
                return false;
            }

            bool bRe = true;
            if (field != null)
            {
                ExtField extFld = field.GetExtField();
                if (extFld != null)
                {
                    bRe = extFld.IsNull;
                    extFld.Dispose();
                    extFld = null;
                }
            }
            return bRe;
        }


        /// <summary>
        /// 具体字段编码转换为名称
        /// </summary>
        /// <param name="lyrParm"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static bool EvaNameByCode(LyrParm lyrParm, Dictionary<string, FldInfo> dic)
        {
            // For each entry of dic, the code stored in the key field is translated with
            // cmbInfo.GetNameByCode into the related name field, first in every feature and then
            // in every row of lyrParm.m_dt. It returns the EndBatch result, or false when any
            // input is empty.
            if (dic == null || dic.Count == 0
                || lyrParm == null || lyrParm.m_VectCls == null || lyrParm.m_VectCls.Count == 0
                || lyrParm.m_dt == null || lyrParm.m_dt.Rows.Count == 0)
            {
                return false;
            }

            bool bRe = false;
            QueryDef qryDef = new QueryDef();
            qryDef.Filter = "";
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSeth = lyrParm.m_VectCls.Select(qryDef);
            // An empty selection leaves both the features and the data table unchanged, and the
            // method returns false.
            if (recordSeth == null || recordSeth.Count == 0)
            {

            }
            else
            {
                //使用批量更新方式可能存在超时情况，可以分块更新
                lyrParm.m_VectCls.BeginBatch(BatchType.BatchUpdate);
                recordSeth.MoveFirst();
                while (!recordSeth.IsEOF)
                {
                    Record att = recordSeth.Att;
                    if (att == null)
                    {
                        recordSeth.MoveNext();
                        continue;
                    }

                    foreach (string strKey in dic.Keys)
                    {
                        FldInfo fto = dic[strKey];
                        // Entries without a lookup object or a target field name are skipped in
                        // both passes.
                        if (fto == null || fto.cmbInfo == null || string.IsNullOrWhiteSpace(fto.strRelateFld))
                        {
                            continue;
                        }

                        //根据desc值,描述文件取编码值
                        string outCode = att.GetFldToStr(strKey);
                        // A blank code clears the name. A code the lookup cannot name (null
                        // result) leaves the old name in place.
                        if (string.IsNullOrWhiteSpace(outCode))
                        {
                            att.SetFldFromStr(fto.strRelateFld, "");
                        }
                        else
                        {
                            string strNm = fto.cmbInfo.GetNameByCode(outCode);
                            if (strNm != null)
                            {
                                att.SetFldFromStr(fto.strRelateFld, strNm);
                            }

                        }
                    }



                    lyrParm.m_VectCls.UpdateAtt(recordSeth.CurrentID, att);

                    recordSeth.MoveNext();
                }

                bRe = lyrParm.m_VectCls.EndBatch();


                //循环遍历临时数据表,同步变更的矢量图元属性值
                foreach (DataRow dr in lyrParm.m_dt.Rows)
                {
                    foreach (string strKey in dic.Keys)
                    {
                        FldInfo fto = dic[strKey];
                        if (fto == null || fto.cmbInfo == null || string.IsNullOrWhiteSpace(fto.strRelateFld))
                        {
                            continue;
                        }

                        //根据desc值,描述文件取编码值
                        string outCode = dr[strKey].ToString();
                        if (string.IsNullOrWhiteSpace(outCode))
                        {
                            dr[fto.strRelateFld] = "";

                        }
                        else
                        {
                            string strNm = fto.cmbInfo.GetNameByCode(outCode);
                            if (strNm != null)
                            {
                                dr[fto.strRelateFld] = strNm;
                            }
                        }
                    }
                }

            }

            qryDef.Dispose();
            if (recordSeth != null)
            {
                recordSeth.Detach();
                recordSeth.Dispose();
            }


            return bRe;
        }


        /// <summary>
        /// 获取行政区单位表中单位代码与单位名称键-值对
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetZldwdmAndZldwmc()
        {
            //查找目标图层
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区");
            if (sfcls == null || sfcls.Count == 0)
            {
                return null;
            }

            //获取属性表中座落单位代码字段索引
            int iZldwdm = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
            int iZldwmc = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位名称", false);
            if (iZldwdm < 0 || iZldwmc < 0)
            {
                return null;
            }

            Dictionary<string, string> dic = null;
            QueryDef qryDef = new QueryDef();
            qryDef.Filter = "";
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSeth = sfcls.Select(qryDef);
            if (recordSeth != null && recordSeth.Count > 0)
            {
                dic = new Dictionary<string, string>();
                recordSeth.MoveFirst();
                while (!recordSeth.IsEOF)
                {
                    Record att = recordSeth.Att;
                    if (att == null)
                    {
                        recordSeth.MoveNext();
                        continue;
                    }

                    string strZldwdm = att.GetFldToStr(iZldwdm);
                    string strZldwmc = att.GetFldToStr(iZldwmc);
                    if (string.IsNullOrWhiteSpace(strZldwdm) || string.IsNullOrWhiteSpace(strZldwmc))
                    {
                        recordSeth.MoveNext();
                        continue;
                    }
                    if (!dic.ContainsKey(strZldwdm))
                    {
                        dic.Add(strZldwdm, strZldwmc);
                    }

                    recordSeth.MoveNext();
                }
            }

            qryDef.Dispose();
            if (recordSeth != null)
            {
                recordSeth.Detach();
                recordSeth.Dispose();
            }
            return dic;
        }

        /// <summary>
        /// 获取坐落单位代码
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetZldwdmAndZldwmcByMDB()
        {
            // Builds one code-to-name map from two tables of the current database, the unit table
            // and then the region index. Codes are right-padded with '0' to 19 characters, so
            // 123456 becomes 1234560000000000000.
            string strDbPath = BaseGlobalOper.bridadorGetCurConnectionStr();

            if (string.IsNullOrWhiteSpace(strDbPath))
            {
                return null;
            }

            Dictionary<string, string> dicRc = new Dictionary<string, string>();
            CBaseDataUnit cbDataUnit = new CBaseDataUnit(strDbPath);
            // The filter 1=1 selects every row.
            var dsZldwdm = cbDataUnit.GetDataSet("1=1");
            if (dsZldwdm != null)
            {
                var tabDsZldwdm = dsZldwdm.Tables;
                if (tabDsZldwdm != null && tabDsZldwdm.Count > 0)
                {
                    DataTable dtZldwdm = tabDsZldwdm[0];
                    int iCount = dtZldwdm.Rows.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        string strZldwdm = dtZldwdm.Rows[i]["代码"].ToString().PadRight(19, '0');
                        string strZLDWMC = dtZldwdm.Rows[i]["代码名称"].ToString();
                        // Unit-table entries are added first, so when a padded region code equals
                        // a unit code, the unit-table name is kept.
                        if (!dicRc.ContainsKey(strZldwdm))
                        {
                            dicRc.Add(strZldwdm, strZLDWMC);
                        }
                    }
                }

            }


            cbDataUnit.Close();

            CBaseRegionIndex cbRegIndex = new CBaseRegionIndex(strDbPath);
            var dsZldwdmReg = cbRegIndex.GetDataSet("1=1");
            if (dsZldwdmReg != null)
            {
                var tabDsZldwdm = dsZldwdmReg.Tables;
                if (tabDsZldwdm != null && tabDsZldwdm.Count > 0)
                {
                    DataTable dtZldwdm = tabDsZldwdm[0];
                    int iCount = dtZldwdm.Rows.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        string strXzqdm = dtZldwdm.Rows[i]["行政区代码"].ToString().PadRight(19, '0');
                        string strXzqmc = dtZldwdm.Rows[i]["行政区名称"].ToString();
                        if (!dicRc.ContainsKey(strXzqdm))
                        {
                            dicRc.Add(strXzqdm, strXzqmc);
                        }
                    }
                }

            }
            cbRegIndex.Close();

            return dicRc;

        }



        /// <summary>
        /// 根据座落单位代码和权属单位代码 同步更新 权属单位名称和座落单位名称
        /// </summary>
        /// <param name="lyrParm"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static bool EvaQsdwAndZldwmc(LyrParm lyrParm, Dictionary<string, string> dic)
        {
            // Fills 权属单位名称 and 座落单位名称 from their code fields by exact key lookup in dic. Codes
            // must be stored in the same form as the dictionary keys; for example, the
            // 19-character padded keys of GetZldwdmAndZldwmcByMDB match only codes stored with
            // that padding. It returns the EndBatch result.
            if (lyrParm == null || lyrParm.m_VectCls == null || lyrParm.m_VectCls.Count == 0
                || dic == null || dic.Count == 0
                || lyrParm.m_dt == null || lyrParm.m_dt.Rows.Count == 0)
            {
                return false;
            }

            //判断相关字段是否存在
            int iQsdw = BaseFldOper.bridadorGetFieldNo(lyrParm.m_VectCls, "权属单位代码", false);
            int iQsdwmc = BaseFldOper.bridadorGetFieldNo(lyrParm.m_VectCls, "权属单位名称", false);
            int iZldw = BaseFldOper.bridadorGetFieldNo(lyrParm.m_VectCls, "座落单位代码", false);
            int iZLdwmc = BaseFldOper.bridadorGetFieldNo(lyrParm.m_VectCls, "座落单位名称", false);
            if (iQsdw < 0 || iQsdwmc < 0 || iZldw < 0 || iZLdwmc < 0)
            {
                return false;
            }

            bool bRe = false;
            QueryDef qryDef = new QueryDef();
            qryDef.Filter = "";
            qryDef.CursorType = SetCursorType.PointCursor | SetCursorType.StaticCursor;
            RecordSet recordSeth = lyrParm.m_VectCls.Select(qryDef);
            if (recordSeth == null || recordSeth.Count == 0)
            {

            }
            else
            {
                //使用批量更新方式可能存在超时情况，可以分块更新
                lyrParm.m_VectCls.BeginBatch(BatchType.BatchUpdate);
                recordSeth.MoveFirst();
                while (!recordSeth.IsEOF)
                {
                    Record att = recordSeth.Att;
                    if (att == null)
                    {
                        recordSeth.MoveNext();
                        continue;
                    }

                    string strQsdwdm = att.GetFldToStr(iQsdw);
                    string strZldw = att.GetFldToStr(iZldw);
                    // In the features, a blank or unknown code leaves the existing name unchanged.
                    if (!string.IsNullOrWhiteSpace(strQsdwdm))
                    {
                        if (dic.ContainsKey(strQsdwdm))
                        {
                            string strMc = dic[strQsdwdm];
                            att.SetFldFromStr(iQsdwmc, strMc);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(strZldw))
                    {
                        if (dic.ContainsKey(strZldw))
                        {
                            string strMc = dic[strZldw];
                            att.SetFldFromStr(iZLdwmc, strMc);
                        }
                    }

                    lyrParm.m_VectCls.UpdateAtt(recordSeth.CurrentID, att);

                    recordSeth.MoveNext();
                }

                bRe = lyrParm.m_VectCls.EndBatch();

                //更新临时数据表数据
                if (lyrParm.m_dt.Columns["座落单位代码"] != null && lyrParm.m_dt.Columns["座落单位名称"] != null)
                {
                    foreach (DataRow dr in lyrParm.m_dt.Rows)
                    {
                        string strCode = dr["座落单位代码"].ToString();
                        if (string.IsNullOrWhiteSpace(strCode) || !dic.ContainsKey(strCode))
                        {
                            dr["座落单位名称"] = "";
                        }
                        else
                        {
                            string strMc = dic[strCode];
                            if (strMc != null)
                            {
                                dr["座落单位名称"] = strMc;
                            }
                        }
                    }

                }
                if (lyrParm.m_dt.Columns["权属单位代码"] != null && lyrParm.m_dt.Columns["权属单位名称"] != null)
                {
                    foreach (DataRow dr in lyrParm.m_dt.Rows)
                    {
                        string strCode = dr["权属单位代码"].ToString();
                        if (string.IsNullOrWhiteSpace(strCode) || !dic.ContainsKey(strCode))
                        {
                            dr["权属单位名称"] = "";
                        }
                        else
                        {
                            string strMc = dic[strCode];
                            if (strMc != null)
                            {
                                dr["权属单位名称"] = strMc;
                            }
                        }
                    }

                }


            }

            qryDef.Dispose();
            if (recordSeth != null)
            {
                recordSeth.Detach();
                recordSeth.Dispose();
            }


            return bRe;
        }


        /// <summary>
        /// 获取外业调绘项目列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllAlterPrjName()
        {
            // Returns the distinct, non-blank project names from the ALTERPRJ table of the current
            // database. The list is empty when the connection cannot be opened.
            List<string> lstRc = new List<string>();
            string strDbPath = BaseGlobalOper.bridadorGetCurConnectionStr();
            CBaseOleDb m_dbop = null;

            try
            {
                // Any exception while constructing the connection returns the empty list.
                m_dbop = new CBaseOleDb(@"ALTERPRJ", strDbPath);
            }
            catch (Exception ex)
            {
                return lstRc;
            }


            if (m_dbop == null )
            {
                return lstRc;
            }
            if (m_dbop.m_bOpen)
            {


                DataRow[] drpAll = m_dbop.GetDataRow(string.Format("select prjName from ALTERPRJ"));
                if (drpAll != null && drpAll.Length > 0)
                {

                    foreach (DataRow dr in drpAll)
                    {
                        if (dr[0] != null)
                        {
                            string strDj = dr[0].ToString();
                            // Blank names and repeats are skipped, so each project name appears
                            // once, in the order first read.
                            if (string.IsNullOrWhiteSpace(strDj) || lstRc.Contains(strDj))
                            {
                                continue;
                            }

                            lstRc.Add(strDj);
                        }
                    }
                }
                // The connection is closed only on the path where it was opened.
                m_dbop.Close();
            }

            return lstRc;
        }



    }
}
