/*
 * Registers the second set of project-panel jobs: map views, change comparison, locating, range
 * cancelling, and three entry points called as the external real-estate system would call them.
 * Each job runs after the Start gate. Jobs that need an action take the open project's last
 * action, and range jobs take that action's first row in ALTERBGFW; when either is missing they
 * return a message. Results are read back from the map control, the display conditions and the
 * feature classes. The external-entry jobs run inside a BsDeployment so its environment changes
 * are undone afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using Timer = System.Windows.Forms.Timer;

namespace Bridador.Start
{
    /// <summary>
    /// 变更项目面板的功能（二）：地图视图、变更对比、定位与变更范围撤销。面板不在代码中，启动程序代它在打开的样例变更项目上
    /// 调用 MG_AlterManage 的成员；要动作或变更范围的，取项目的最后一个动作与其记下的变更范围（表 ALTERBGFW）
    /// </summary>
    public static partial class SurveyAlterJobs
    {
        static partial void AddPanelViewsAndRanges(List<StartJob> lstJobs)
        {
            ViewsAndRangesPanel.Add(lstJobs);
        }

        /// <summary>
        /// 撤销变更范围（变更:撤销变更范围），见 ViewsAndRangesPanel.CancelLastRange
        /// </summary>
        private static object CancelLastRange()
        {
            // This wrapper lets other partial files reach the nested implementation through a
            // member of the outer class.
            return ViewsAndRangesPanel.CancelLastRange();
        }

        /// <summary>
        /// 变更项目面板（二）的功能与其帮助方法（放在嵌套类中，免与启动程序其他部分文件中的成员同名）
        /// </summary>
        private static class ViewsAndRangesPanel
        {
            public static void Add(List<StartJob> lstJobs)
            {
                // Each view job passes a member that sets display conditions, and View redraws the
                // map and reports the conditions.
                AddPanel(lstJobs, "GoOrg", c => View(c, Manage.GoOrg));
                AddPanel(lstJobs, "GoAlterCur", c => View(c, Manage.GoAlterCur));
                AddPanel(lstJobs, "GoAlterOrg", c => View(c, Manage.GoAlterOrg));
                // The action ID is cast to int because ViewActOrg takes an int.
                AddPanel(lstJobs, "ViewActOrg", c => OnLastAct(act => string.Format("动作{0}（{1}）之前：{2}", act.lActID, act.strActName, View(c, () => Manage.ViewActOrg((int)act.lActID)))));
                AddPanel(lstJobs, "ShowCompareAlter", c => OnLastRange((act, strUrl, lOid) => CompareRange(act, strUrl, lOid)));
                AddPanel(lstJobs, "JumpToPrjAndFlash", c => JumpToPrj(c));
                AddPanel(lstJobs, "JumpBoundaryOfBGFW", c => OnLastRange((act, strUrl, lOid) =>
                {
                    // The control is taken before the jump, so DispRect and IsFlashing read below
                    // show the state after it.
                    MapControl ctrl = c.App.ActiveMapControl;
                    Manage.JumpBoundaryOfBGFW(strUrl, lOid);
                    Rect rcRange = RangeGeometry(strUrl, lOid).CalRect();
                    return string.Format("变更范围{0}（动作{1}）{2}；显示范围{3}；闪烁：{4}，焦点：{5}", lOid, act.lActID, RectText(rcRange), RectText(ctrl.DispRect),
                        ctrl.IsFlashing ? "是" : "否", string.Join("、", ctrl.FocusDatas.Select(f => f.Geometry == null ? "空" : f.Type + RectText(f.Geometry.CalRect()))));
                }));
                AddPanel(lstJobs, "AlterCommonOper.SearchAlterPrjHisForBS", c => OnDeployment(c, dep =>
                {
                    string[] arrCal = dep.CalInfo;
                    List<SearchPrjInfo> lstPrj = new List<SearchPrjInfo>();
                    // lstPrj is filled by the callee through ref, and an empty return string is
                    // reported as success.
                    string strRtn = AlterCommonOper.SearchAlterPrjHisForBS(arrCal[0], arrCal[1], arrCal[2], arrCal[3], dep.Zddm, ref lstPrj);
                    return string.Format("SearchAlterPrjHisForBS(地籍号{0})：{1}\n项目（序号 名称 当前段 变更前条件 变更后条件）：{2}", dep.Zddm, strRtn == "" ? "成功" : strRtn,
                        string.Join(" | ", lstPrj.Select(p => string.Format("{0} {1} {2} {3} {4}", p.NNO, p.StrPrjName, p.NSate, p.StrBefAlterExp, p.StrAftAlterExp))));
                }));
                AddPanel(lstJobs, "AlterCommonOper.DoAlterPrjForBS", c => OnDeployment(c, dep =>
                {
                    string[] arrCal = dep.CalInfo;
                    string strRtn = AlterCommonOper.DoAlterPrjForBS(arrCal[0], arrCal[1], arrCal[2], arrCal[3], dep.Zddm, GApp.g_alterManageObj);
                    return string.Format("DoAlterPrjForBS(地籍号{0})：{1}\n{2}\n{3}", dep.Zddm, strRtn == "" ? "成功" : strRtn.Trim(), Parcels(dep.Zddm), PrjState());
                }));
                AddPanel(lstJobs, "AlterCommonOper.bs_CommitProject", c => OnDeployment(c, dep =>
                {
                    // 外部系统以宗地的不动产单元号（宗地代码加W00000000）提交；它在自己的进程中设的配置路径不留在启动程序中
                    string strBdcdyh = dep.Zddm + "W00000000";
                    // The current value is kept so the finally can restore it, which removes the
                    // variable if it was unset before.
                    string strMainConfig = Environment.GetEnvironmentVariable("MainConfigPath");
                    string strError;
                    bool bRtn;
                    try
                    {
                        bRtn = AlterCommonOper.bs_CommitProject(strBdcdyh, out strError);
                    }
                    finally
                    {
                        Environment.SetEnvironmentVariable("MainConfigPath", strMainConfig);
                    }
                    return string.Format("bs_CommitProject({0})={1}：{2}\n{3}\n{4}", strBdcdyh, bRtn, strError, Parcels(dep.Zddm), PrjState());
                }));
            }

            /// <summary>
            /// 撤销变更范围（变更:撤销变更范围）：如面板，取最后一个动作记下的第一个变更范围与其撤销动作ID（LoadCancelActId），交给
            /// AlterBoundaryCancel；授权检查未通过时返回其说明。读回撤销动作ID、表 ALTERBGFW 中记下的撤销动作与范围内的现状地类图斑
            /// </summary>
            public static object CancelLastRange()
            {
                return "撤销变更范围：" + OnLastRange((act, strUrl, lOid) =>
                {
                    // The cancel ID is read before the call, and a positive value means the range
                    // was already cancelled.
                    long lUndoBefore = Manage.LoadCancelActId(act.lActID, lOid);
                    // A copy goes by ref so the value from before the call is still available
                    // afterwards.
                    long lUndoActID = lUndoBefore;
                    try
                    {
                        Manage.AlterBoundaryCancel(act.lActID, lOid, strUrl, ref lUndoActID);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // An authorization failure is returned as the job's text instead of
                        // failing the job.
                        return ex.Message;
                    }
                    // This test comes after the call, so an already-cancelled range is still
                    // passed to AlterBoundaryCancel before the report says so.
                    if (lUndoBefore > 0)
                    {
                        return string.Format("动作{0}的变更范围{1}已撤销过（撤销动作{2}），不再撤销", act.lActID, lOid, lUndoBefore);
                    }
                    // A non-positive ID after the call means no cancel action was created, and the
                    // driver's last error is shown.
                    if (lUndoActID <= 0)
                    {
                        return string.Format("动作{0}的变更范围{1}未撤销：{2}", act.lActID, lOid, AO_Driver.m_strErrorContent);
                    }
                    List<string> lstCur = new List<string>();
                    SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                    // FROM_STATEID = 0 selects the current land-use features.
                    RecordSet rs = sfcls.Select(new QueryDef { Filter = "FROM_STATEID = 0" });
                    IGeometry geomRange = RangeGeometry(strUrl, lOid);
                    for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                    {
                        // Only polygon features are intersected with the range; features of other
                        // geometry types are left out.
                        IGeometry geomIn = rs.Geometry is GeoPolygon ? (rs.Geometry as GeoPolygon).Intersection(geomRange) : null;
                        // Only intersections that come back as GeoPolygon or GeoPolygons are
                        // listed.
                        if (geomIn is GeoPolygon || geomIn is GeoPolygons)
                        {
                            lstCur.Add(string.Format("{0}/{1}/{2}", rs.Att.GetFldToStr("标识码"), rs.Att.GetFldToStr("座落单位名称"), rs.Att.GetFldToStr("图斑面积")));
                        }
                    }
                    // LoadCancelActId is read again so the report shows what ALTERBGFW now records
                    // beside the ID from the call.
                    return string.Format("动作{0}的变更范围{1}已撤销，撤销动作{2}（ALTERBGFW记下{3}）；范围内的现状地类图斑（标识码/座落单位名称/图斑面积）：{4}",
                        act.lActID, lOid, lUndoActID, Manage.LoadCancelActId(act.lActID, lOid), string.Join(" ", lstCur));
                });
            }

            private static MG_AlterManage Manage
            {
                // The getter reads the global on every use, so it follows whichever object is
                // current.
                get { return GApp.g_alterManageObj; }
            }

            private static void AddPanel(List<StartJob> lstJobs, string strName, Func<StartContext, string> run)
            {
                // This uses the same Start gate as the outer AddPrjJob.
                lstJobs.Add(new StartJob("变更项目", strName, c => Start(c) ?? run(c)));
            }

            #region 动作与变更范围

            /// <summary>
            /// 对打开项目的最后一个动作做run；项目中没有动作时返回说明
            /// </summary>
            private static string OnLastAct(Func<AlterAct, string> run)
            {
                // Last means last in the order GetActInfoList returns, and it is null when the
                // project has no actions.
                AlterAct act = GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).LastOrDefault();
                return act == null ? string.Format("变更项目{0}中没有变更动作", GApp.g_alterManageObj.m_openPrjObj.strName) : run(act);
            }

            /// <summary>
            /// 对打开项目的最后一个动作及其记下的第一个变更范围（所在图层的地址与OID，如面板从表 ALTERBGFW 列出）做run；没有时返回说明
            /// </summary>
            private static string OnLastRange(Func<AlterAct, string, long, string> run)
            {
                return OnLastAct(act =>
                {
                    // Ordering by OID makes the first row the range with the smallest OID.
                    DataTable dt = QueryBgfw("select DsName, OID from ALTERBGFW where ActID = ? order by OID", act.lActID);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return string.Format("动作{0}（{1}）没有记下变更范围", act.lActID, act.strActName);
                    }
                    // DsName holds the URL of the layer that contains the range feature.
                    return run(act, Convert.ToString(dt.Rows[0]["DsName"]), Convert.ToInt64(dt.Rows[0]["OID"]));
                });
            }

            /// <summary>
            /// 在变更库中以pars为参数（按顺序对应?）查变更范围表 ALTERBGFW；没有该表时为null
            /// </summary>
            private static DataTable QueryBgfw(string strSql, params object[] pars)
            {
                // The method returns null when there is no OLE DB object, no connection, or no
                // ALTERBGFW table.
                DbConnection conn = Manage.m_BaseOleDb == null ? null : Manage.m_BaseOleDb.m_objConnection;
                if (conn == null || !Manage.m_BaseOleDb.IsExitTab("ALTERBGFW"))
                {
                    return null;
                }
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    // Parameters are unnamed and bind to the ? marks by position, so "ActID = ?"
                    // gets the first value, for example act.lActID.
                    foreach (object par in pars)
                    {
                        DbParameter dbPar = cmd.CreateParameter();
                        dbPar.Value = par;
                        cmd.Parameters.Add(dbPar);
                    }
                    DataTable dt = new DataTable();
                    // The reader is disposed once the table is loaded, and the command is disposed
                    // by the outer using.
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                    return dt;
                }
            }

            /// <summary>
            /// 变更范围图层strUrl中图元lOid的几何
            /// </summary>
            private static IGeometry RangeGeometry(string strUrl, long lOid)
            {
                SFeatureCls sfcls = new SFeatureCls();
                if (!sfcls.Open(strUrl))
                {
                    // If the layer does not open, the result is null.
                    return null;
                }
                IGeometry geom = sfcls.GetGeometry(lOid);
                sfcls.Close();
                return geom;
            }

            #endregion

            #region 外部系统的入口

            /// <summary>
            /// 如外部（不动产）系统在其部署上调用入口：取地图中宗地层的第一个现状宗地的宗地代码（地籍号），备好部署（BsDeployment）后做run，
            /// 之后撤去部署的登记；返回部署中的变更与run的结果。没有宗地或部署未备好时返回说明
            /// </summary>
            private static string OnDeployment(StartContext c, Func<BsDeployment, string> run)
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(BsDeployment.Layer);
                List<long> lstOid = sfcls == null ? new List<long>() : BaseClsOper.bridadorGetOidsByExp(sfcls, "FROM_STATEID = 0");
                // The code comes from the first current parcel the query returns, and a null code
                // becomes empty.
                string strZddm = lstOid.Count == 0 ? "" : sfcls.GetAtt(lstOid[0]).GetFldToStr("宗地代码") ?? "";
                // Codes shorter than six characters are treated as missing.
                if (strZddm.Length < 6)
                {
                    return "地图中没有带宗地代码的现状宗地";
                }
                // Because of the using block, Dispose undoes the deployment even when run throws.
                using (BsDeployment dep = new BsDeployment(c, strZddm))
                {
                    return dep.Ready ? dep.Registration + "\n" + run(dep) : "外部系统的部署未备好：" + dep.Registration;
                }
            }

            /// <summary>
            /// 入库层宗地与变更层宗地_alter 中宗地strZddm的各图元（读回）：OID:权利人名称(FROM_STATEID,TO_STATEID,PRJ_LOCK)
            /// </summary>
            private static string Parcels(string strZddm)
            {
                // Both the formal layer and the change layer are opened by path in the sample
                // database, not through the map.
                return string.Join("；", new[] { BsDeployment.Layer, BsDeployment.Layer + "_alter" }.Select(strCls =>
                {
                    SFeatureCls sfcls = new SFeatureCls();
                    if (!sfcls.Open(string.Format("gdbp://MapGisLocal/{0}/sfcls/{1}", SampleGdb(), strCls)))
                    {
                        return "打不开" + strCls;
                    }
                    List<string> lstFea = new List<string>();
                    // An empty QueryDef selects every feature, and the parcel code is matched in
                    // memory.
                    RecordSet rs = sfcls.Select(new QueryDef());
                    for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                    {
                        Record rcd = rs.Att;
                        if (rcd.GetFldToStr("宗地代码") == strZddm)
                        {
                            lstFea.Add(string.Format("{0}:{1}({2},{3},{4})", rs.CurrentID, rcd.GetFldToStr("权利人名称"), rcd.GetFldToStr("FROM_STATEID"), rcd.GetFldToStr("TO_STATEID"), rcd.GetFldToStr("PRJ_LOCK")));
                        }
                    }
                    sfcls.Close();
                    return string.Format("{0}中宗地{1}（OID:权利人名称(FROM_STATEID,TO_STATEID,PRJ_LOCK)）：{2}", strCls, strZddm, string.Join(" ", lstFea));
                }));
            }

            /// <summary>
            /// 变更库中各项目的状态（读回）
            /// </summary>
            private static string PrjState()
            {
                // The report shows every project with its state and the currently open project, or
                // 无 when none is open.
                return "变更项目（名称:状态）：" + string.Join("，", GApp.g_alterManageObj.GetPrjInfoList().Select(p => p.strName + ":" + p.prjState))
                    + "；打开的项目：" + (GApp.g_alterManageObj.m_openPrjObj == null ? "无" : GApp.g_alterManageObj.m_openPrjObj.strName);
            }

            #endregion

            #region 读回

            /// <summary>
            /// 地图视图：设显示条件后如面板重绘地图，读回各图层的显示条件
            /// </summary>
            private static string View(StartContext c, Action setView)
            {
                setView();
                c.App.ActiveMapControl.Refresh();
                return DispFilters();
            }

            /// <summary>
            /// 地图中各矢量图层的显示条件（相同的合为一条），与地类图斑在该条件下显示的图元
            /// </summary>
            private static string DispFilters()
            {
                List<MapLayer> lstLyr = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(), ref lstLyr);
                List<VectorLayer> lstVec = lstLyr.OfType<VectorLayer>().ToList();
                // Layers with the same filter are merged into one entry, and a null filter is
                // shown as an empty string; three layers sharing filter F appear once with a count
                // of 3.
                string strFilters = string.Join("；", lstVec.GroupBy(l => l.GetDispCondition().Filter ?? "").Select(g => string.Format("“{0}”（{1}个图层）", g.Key, g.Count())));
                VectorLayer lyrDltb = lstVec.FirstOrDefault(l => l.Name == "地类图斑");
                SFeatureCls sfcls = lyrDltb == null ? null : lyrDltb.GetData() as SFeatureCls;
                if (sfcls == null)
                {
                    return "显示条件：" + strFilters;
                }
                List<string> lstShown = new List<string>();
                // The query uses the layer's display filter, so the listed features are the ones
                // drawn, out of sfcls.Count in total.
                RecordSet rs = sfcls.Select(new QueryDef { Filter = lyrDltb.GetDispCondition().Filter });
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    lstShown.Add(string.Format("{0}:{1}({2},{3})", rs.CurrentID, rs.Att.GetFldToStr("标识码"), rs.Att.GetFldToStr("FROM_STATEID"), rs.Att.GetFldToStr("TO_STATEID")));
                }
                return string.Format("显示条件：{0}\n地类图斑显示{1}/{2}个图元（OID:标识码(FROM_STATEID,TO_STATEID)）：{3}", strFilters, lstShown.Count, sfcls.Count, string.Join(" ", lstShown));
            }

            private static string RectText(Rect rc)
            {
                // A null rectangle prints （无）, and coordinates keep at most one decimal, so 123.46
                // prints as 123.5.
                return rc == null ? "（无）" : string.Format("({0:0.#},{1:0.#})-({2:0.#},{3:0.#})", rc.XMin, rc.YMin, rc.XMax, rc.YMax);
            }

            #endregion

            #region 变更对比与定位

            /// <summary>
            /// 变更对比（按变更范围）：对比窗口由用户看后关闭；读回窗口左右两侧所示的图元（左为变更前，FROM_STATEID为动作ID；右为变更后，TO_STATEID为动作ID）
            /// </summary>
            private static string CompareRange(AlterAct act, string strUrl, long lOid)
            {
                Dictionary<string, IVectorCls> dicShown = null;
                // 窗口一显示即读下它所示的类；窗口由用户看后关闭，无人值守的试运行中读下后即关闭
                string strCaption = string.Format("变更范围({0})变更动作", lOid);
                // In unattended runs the caption is added to Program.Answering before the modal
                // call and removed after it.
                if (Program.Unattended)
                {
                    Program.Answering.Add(strCaption);
                }
                // ShowCompareAlter blocks in a modal loop until its window closes, so a 10 ms
                // timer on the UI thread is the way to inspect the window while it is open.
                Timer timer = new Timer { Interval = 10 };
                timer.Tick += (s, e) =>
                {
                    // Requiring Modal and Visible picks the compare window only once it is
                    // actually shown.
                    AlterCompareForm frm = Application.OpenForms.OfType<AlterCompareForm>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (frm != null)
                    {
                        // The timer is disposed on the first hit so the field is read only once.
                        timer.Dispose();
                        try
                        {
                            AlterProcess ctrl = frm.Controls.OfType<AlterProcess>().First();
                            // The shown classes are read from the private field m_dicVectCls by
                            // reflection; if that field is renamed, GetField returns null and this
                            // line throws.
                            dicShown = (Dictionary<string, IVectorCls>)typeof(AlterProcess).GetField("m_dicVectCls", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ctrl);
                        }
                        finally
                        {
                            // The window is closed in finally so that the modal call returns in
                            // unattended runs even if the read fails.
                            if (Program.Unattended)
                            {
                                frm.Close();
                            }
                        }
                    }
                };
                timer.Start();
                bool bShown = Manage.ShowCompareAlter(act.lActID, strUrl, lOid);
                // The timer is disposed again in case the window never appeared.
                timer.Dispose();
                Program.Answering.Remove(strCaption);
                // A null here means the window was never seen open.
                if (dicShown == null)
                {
                    return string.Format("变更范围{0}（动作{1}）：ShowCompareAlter={2}，未打开对比窗口", lOid, act.lActID, bShown);
                }
                List<string> lstSide = new List<string>();
                foreach (KeyValuePair<string, IVectorCls> kv in dicShown)
                {
                    // Each shown class is queried twice, for its before side and its after side;
                    // for action 5 the filters are FROM_STATEID = 5 and TO_STATEID = 5.
                    foreach (string[] arrSide in new[] { new[] { "变更前", "FROM_STATEID" }, new[] { "变更后", "TO_STATEID" } })
                    {
                        List<string> lstFea = new List<string>();
                        RecordSet rs = kv.Value.Select(new QueryDef { Filter = string.Format("{0} = {1}", arrSide[1], act.lActID) });
                        for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                        {
                            lstFea.Add(string.Format("{0}/{1}/{2}", rs.Att.GetFldToStr("标识码"), rs.Att.GetFldToStr("地类编码"), rs.Att.GetFldToStr("座落单位名称")));
                        }
                        lstSide.Add(string.Format("{0}{1} {2}个：{3}", kv.Key, arrSide[0], lstFea.Count, string.Join(" ", lstFea)));
                    }
                }
                return string.Format("变更范围{0}（动作{1}）对比窗口：{2}", lOid, act.lActID, string.Join("；", lstSide));
            }

            /// <summary>
            /// 定位到打开的项目并闪烁（面板中单击项目）：读回地图的显示范围与项目各动作所改图元的范围
            /// </summary>
            private static string JumpToPrj(StartContext c)
            {
                AlterPrj prj = GApp.g_alterManageObj.m_openPrjObj;
                MapControl ctrl = c.App.ActiveMapControl;
                // The display range is saved before the jump so the report can show it before and
                // after.
                Rect rcBefore = ctrl.DispRect;
                Manage.JumpToPrjAndFlash(prj, true);
                Rect rcActs = null;
                // A null result counts as no locked features.
                Dictionary<string, List<long>> dicLyrOids = AlterCommonOper.GetLockLyrAndOIDsByActs(GApp.g_alterManageObj.GetActInfoList(prj.lPrjID)) ?? new Dictionary<string, List<long>>();
                foreach (KeyValuePair<string, List<long>> kv in dicLyrOids)
                {
                    IVectorCls cls = BaseGlobalOper.bridadorMapCurGetLayer(kv.Key).GetData() as IVectorCls;
                    foreach (Rect rc in kv.Value.Select(l => cls.GetRect(l)))
                    {
                        // The running rectangle grows to cover every feature; (0,0)-(10,10) and
                        // (5,-2)-(20,8) combine to (0,-2)-(20,10).
                        rcActs = rcActs == null ? rc : new Rect(Math.Min(rcActs.XMin, rc.XMin), Math.Min(rcActs.YMin, rc.YMin), Math.Max(rcActs.XMax, rc.XMax), Math.Max(rcActs.YMax, rc.YMax));
                    }
                }
                return string.Format("项目{0}：各动作所改图元（{1}）的范围{2}；显示范围{3}→{4}；闪烁：{5}", prj.strName,
                    string.Join("，", dicLyrOids.Select(kv => kv.Key + " " + kv.Value.Count + "个")), RectText(rcActs), RectText(rcBefore), RectText(ctrl.DispRect), ctrl.IsFlashing ? "是" : "否");
            }

            #endregion
        }
    }
}
