/*
 * Registers the project-panel jobs and runs each one on the open sample alter project through the
 * alter-management object, as the panel would, then reads back the project table or the layers.
 * Start gates every job, so a member runs only when the module is up. Dialogs are answered by
 * handlers queued with SurveyOperJobs.OnForm before the call that shows them. Formal entry and
 * recall take a snapshot of each formal layer's OIDs before the call and compare it afterwards.
 * Jobs that create a project or close the document leave the open project in a known state for the
 * jobs that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace Bridador.Start
{
    /// <summary>
    /// 变更项目面板的项目功能（面板不在代码中）：启动程序如面板，在打开的样例变更项目上调用变更管理对象 MG_AlterManage 的成员
    /// （新建、修改、导入、入库、撤回、锁定、解锁、删除离线导出范围、删除变更表），再做面板之后的一步，读回项目表与图层中改了的
    /// </summary>
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// Each entry becomes a job in the "变更项目" group under the given name, and jobs are added in
        /// this order.
        /// </summary>
        static partial void AddPanelProjects(List<StartJob> lstJobs)
        {
            AddPrjJob(lstJobs, "修改项目", UpdatePrjJob);
            AddPrjJob(lstJobs, "导入项目", LeadingInJob);
            AddPrjJob(lstJobs, "入库", FormalJob);
            AddPrjJob(lstJobs, "撤回", ReCallJob);
            // Lock and unlock share LockJob; the lambdas drop the context and pass only the
            // direction.
            AddPrjJob(lstJobs, "锁定项目", (c, m) => LockJob(m, true));
            AddPrjJob(lstJobs, "解锁项目", (c, m) => LockJob(m, false));
            AddPrjJob(lstJobs, "删除离线导出范围", DelHisRangeJob);
            AddPrjJob(lstJobs, "删除变更表", DelTblJob);
        }

        /// <summary>
        /// 面板的一项功能：先如宿主启动变更模块（打开样例变更项目），再在变更管理对象上运行
        /// </summary>
        private static void AddPrjJob(List<StartJob> lstJobs, string strName, Func<StartContext, MG_AlterManage, object> run)
        {
            // The null-coalescing operator makes Start a gate: a non-null message from Start
            // becomes the job's result and run is never called, and only a null lets run act on
            // the current alter-management object.
            lstJobs.Add(new StartJob("变更项目", strName, c => Start(c) ?? run(c, GApp.g_alterManageObj)));
        }

        #region 新建与修改

        /// <summary>
        /// 面板的“新建项目”：变更管理对象的新建窗口（NewPrjDlg）确定后，如面板建项目并列入项目树（NewPrj 同时打开它）；
        /// 启动程序的其他功能仍在样例变更项目上，故随后重新打开它。试运行时如用户填项目名称“新建变更项目”后按“确定”
        /// </summary>
        private static object NewPrjJob(StartContext c)
        {
            MG_AlterManage mng = GApp.g_alterManageObj;
            // The sample project's ID is saved before anything else because NewPrj opens the new
            // project and replaces m_openPrjObj.
            long lSamplePrjID = mng.m_openPrjObj.lPrjID;
            // The handler is queued before NewPrjDlg shows its modal window, so it fills the name
            // and clicks OK when the form appears instead of waiting for a user.
            SurveyOperJobs.OnForm("新建项目", f =>
            {
                f.Controls.Find("txtPrjName", true)[0].Text = "新建变更项目";
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            AlterPrj prj = mng.NewPrjDlg();
            if (prj == null)
            {
                return "新建项目：未新建（窗口未以确定关闭）";
            }
            long lPrjID = mng.NewPrj(prj);
            // A non-positive ID counts as a failed write to the project table.
            if (lPrjID <= 0)
            {
                return "新建项目：新建失败：" + prj.strName;
            }
            GApp.g_ctrlAlter.InsPrj(prj);
            // Reopening the sample keeps later jobs working on the same project the module started
            // with.
            mng.OpenPrj(lSamplePrjID);
            return "新建项目：" + ReadPrj(mng, lPrjID) + "\n" + SamplePrjName + "仍为打开的项目";
        }

        /// <summary>
        /// 面板的“项目信息”：打开项目的修改窗口（UpdatePrjDlg），确定后如面板把改了的名称、变更类型与描述写回项目表并刷新项目树。
        /// 试运行时如用户在项目描述中键入“试运行修改”后按“确定”
        /// </summary>
        private static object UpdatePrjJob(StartContext c, MG_AlterManage mng)
        {
            long lPrjID = mng.m_openPrjObj.lPrjID;
            // Only the description is typed in, so the name and alter type that the dialog loads
            // go back to UpdatePrj unchanged.
            SurveyOperJobs.OnForm("项目信息", f =>
            {
                f.Controls.Find("txtPrjDes", true)[0].Text = "试运行修改";
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            AlterPrj prj = mng.UpdatePrjDlg(lPrjID);
            if (prj == null)
            {
                return "修改项目：未修改（窗口未以确定关闭）";
            }
            if (!mng.UpdatePrj(prj))
            {
                return "修改项目：写回项目表失败";
            }
            // The tree node is refreshed only after a successful write, so it shows what is in the
            // table.
            GApp.g_ctrlAlter.RefreshAlterPrj(lPrjID);
            return "修改项目：" + ReadPrj(mng, lPrjID);
        }

        /// <summary>
        /// 面板的“导入”：导回离线项目（LeadingInPrj：在借入项目窗口中选离线导出的矢量文件与项目库 data.mdb，离线图层的图元追加到
        /// 当前图层，与本项目锁定的图元对应），之后如面板把它们记为窗口中所填名称的变更动作并提交（变更引擎的 CommitOffLine：锁定的
        /// 旧图元结束于该动作，导入的图元由它产生）。离线导出须记下范围线（解析范围，离线导出（解析范围）所导）与锁定的图元（项目锁，
        /// 配置 AlterManage.xml 的 UsePrjLock）。试运行时如用户选样例变更的离线导出文件夹中的文件，动作名称填“外业核查”后按“确定”
        /// </summary>
        private static object LeadingInJob(StartContext c, MG_AlterManage mng)
        {
            AlterPrj prj = mng.m_openPrjObj;
            // 历史导出范围按所调阅的成果找库（同离线导出）
            SelectSampleResult();
            // The package folder is one level above the main config path, under OffLine, in a
            // folder named after the project; for a project named P the dialog gets
            // ...\OffLine\P\P.mapx and ...\OffLine\P\data.mdb.
            string strDir = System.IO.Path.Combine(BaseOper.BaseOperate.GetMainConfigPath(), "..", "OffLine", prj.strName);
            SurveyOperJobs.OnForm("借入项目", f =>
            {
                // Text boxes are picked by position among the first control's children: 0 is the
                // vector file, 1 the project database and 3 the action name, while 2 keeps what
                // the dialog fills in; a change in their order breaks these indexes.
                List<TextBox> lstTxt = f.Controls[0].Controls.OfType<TextBox>().ToList();
                lstTxt[0].Text = System.IO.Path.Combine(strDir, prj.strName + ".mapx");
                lstTxt[1].Text = System.IO.Path.Combine(strDir, "data.mdb");
                lstTxt[3].Text = "外业核查";
                // Single throws when the button panel has no OK button or more than one, so the
                // job fails instead of clicking a wrong button.
                f.Controls[0].Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            });
            string strActName;
            Dictionary<string, List<long>> dicOldOid, dicNewOid;
            // On success the out dictionaries map each layer name to the OIDs it had locked (old)
            // and the OIDs it received (new).
            if (!mng.LeadingInPrj(prj.strCalInfo, out strActName, out dicOldOid, out dicNewOid))
            {
                return "导入项目：未导入" + (mng.bUsePrjLock ? "" : "（离线导入要导出时锁定的图元：配置 Alter/AlterManage.xml 的 UsePrjLock 未开）");
            }
            // The action records every layer that received features, joined by "|"; two layers A
            // and B give "A|B".
            AlterAct act = new AlterAct { lPrjID = prj.lPrjID, strActName = strActName, strAlterType = prj.strAlterType, strUser = Environment.UserName, strLayerName = string.Join("|", dicNewOid.Keys) };
            // Short-circuit order matters: CommitOffLine runs only after NewAct succeeds, because
            // it uses the lActID that NewAct assigns.
            if (mng.NewAct(act) <= 0 || !new MG_AlterEngine().CommitOffLine(act.lActID, dicOldOid, dicNewOid))
            {
                return "导入项目：导入的图元未能记为变更动作";
            }
            GApp.g_ctrlAlter.RefreshAlterPrj(prj.lPrjID);
            List<string> lstLyr = new List<string>();
            foreach (string strLyr in dicNewOid.Keys)
            {
                // Layer names from the import are looked up in the current map, so they must match
                // map layer names.
                IVectorCls vcls = BaseGlobalOper.bridadorMapCurGetLayer(strLyr).GetData() as IVectorCls;
                // For action 7 the first list uses FROM_STATEID=7 and the second uses
                // FROM_STATEID=0 and TO_STATEID=7.
                lstLyr.Add(string.Format("{0}中结束于该动作的图元[{1}]，由它产生的图元[{2}]", strLyr, string.Join(",", BaseClsOper.bridadorGetOidsByExp(vcls, "FROM_STATEID=" + act.lActID)),
                    string.Join(",", BaseClsOper.bridadorGetOidsByExp(vcls, "FROM_STATEID=0 and TO_STATEID=" + act.lActID))));
            }
            return string.Format("导入项目：变更动作表 ALTERACT 中记下动作{0}（{1}）；{2}", act.lActID, act.strActName, string.Join("；", lstLyr));
        }

        /// <summary>
        /// 项目表中的项目：编号、名称、变更类型、描述、状态
        /// </summary>
        private static string ReadPrj(MG_AlterManage mng, long lPrjID)
        {
            AlterPrj prj = mng.GetPrjInfo(lPrjID);
            // A project that is missing from the table is reported by its ID instead of throwing.
            return prj == null ? string.Format("项目表中没有项目{0}", lPrjID)
                : string.Format("项目表 ALTERPRJ 中项目{0}：名称={1}，变更类型={2}，描述={3}，状态={4}", lPrjID, prj.strName, prj.strAlterType, prj.prjDes, prj.prjState);
        }

        #endregion

        #region 入库与撤回

        /// <summary>
        /// 面板的“入库”：把打开的项目入库（DoAlterPrj2Formal：项目各变更层 X_alter 中本项目删去的图元从入库层 X 删去，增加的加入），
        /// 成功后如面板记项目完成（状态1，提交人与时间）。项目的变更是在变更状态下提交的（变更操作 AlterCommonOper.ChangeMapByAlterState(Alter)
        /// 把地图组中的图层换为其变更层，动作按名称取到的是变更层）。读回各入库层删去与增加的图元
        /// </summary>
        private static object FormalJob(StartContext c, MG_AlterManage mng)
        {
            AlterPrj prj = mng.m_openPrjObj;
            // 如面板（同 bs_AlterToFormal 与 bs_CommitProject：状态1的项目不再提交）：已入库的项目不再入库，否则其变更又一次加入入库层
            if (mng.GetPrjInfo(prj.lPrjID).prjState == "1")
            {
                return "入库：项目已入库（状态1），不再入库；要重新入库先撤回";
            }
            // The snapshot must be taken before DoAlterPrj2Formal so that FormalChange can show
            // what the entry removed and added.
            Dictionary<string, List<long>> dicBefore = FormalOids(prj.lPrjID);
            if (!mng.DoAlterPrj2Formal(prj))
            {
                return "入库：失败（" + FormalFailure(prj.lPrjID) + "）";
            }
            // The project is marked finished only after a successful entry; that state "1" is what
            // the guard above tests on the next run.
            mng.PrjFinish(prj.lPrjID);
            GApp.g_ctrlAlter.RefreshAlterPrj(prj.lPrjID);
            return "入库：" + FormalChange(dicBefore, prj.lPrjID) + "\n" + ReadPrj(mng, prj.lPrjID);
        }

        /// <summary>
        /// 面板的“撤回”：先查项目之后有无别的项目（CheckIsAllowedReCal），再把打开的项目从入库层撤回（ReCallFormal2AlterPrj：
        /// 入库时增加的图元从入库层删去，删去的加回），撤回后项目的图元重新锁定，项目记回未提交（可再入库）。读回各入库层删去与增加的图元与项目的状态
        /// </summary>
        private static object ReCallJob(StartContext c, MG_AlterManage mng)
        {
            long lPrjID = mng.m_openPrjObj.lPrjID;
            // A non-empty string is the reason recall is refused, and null or empty lets recall go
            // on.
            string strNotAllowed = mng.CheckIsAllowedReCal(lPrjID);
            if (!string.IsNullOrEmpty(strNotAllowed))
            {
                return "撤回：" + strNotAllowed;
            }
            Dictionary<string, List<long>> dicBefore = FormalOids(lPrjID);
            if (!mng.ReCallFormal2AlterPrj(lPrjID))
            {
                return "撤回：失败（" + FormalFailure(lPrjID) + "）";
            }
            // PrjReCall runs only after a successful recall and puts the project back so it can be
            // entered again.
            mng.PrjReCall(lPrjID);
            GApp.g_ctrlAlter.RefreshAlterPrj(lPrjID);
            return "撤回：" + FormalChange(dicBefore, lPrjID) + "\n" + ReadPrj(mng, lPrjID);
        }

        /// <summary>
        /// 项目变更了的图层（项目动作所记的图层）各自入库层中的图元：键为图层名
        /// </summary>
        private static Dictionary<string, List<long>> FormalOids(long lPrjID)
        {
            Dictionary<string, List<long>> dicOids = new Dictionary<string, List<long>>();
            // A null layer list is treated as no altered layers.
            foreach (MapLayer lyr in AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID) ?? new List<MapLayer>())
            {
                SFeatureCls sfcls = new SFeatureCls();
                // Only layers whose URL ends in "_alter" count, and the formal layer is the same
                // URL without that suffix, so ".../sfcls/X_alter" opens ".../sfcls/X"; a layer
                // whose formal layer does not open is left out.
                if (lyr.URL.EndsWith("_alter") && sfcls.Open(lyr.URL.Substring(0, lyr.URL.Length - "_alter".Length)))
                {
                    // Keys are layer display names, which FormalChange matches against the earlier
                    // snapshot.
                    dicOids[lyr.Name] = BaseClsOper.bridadorGetOidsByExp(sfcls);
                    sfcls.Close();
                }
            }
            return dicOids;
        }

        /// <summary>
        /// 各入库层从dicBefore到现在删去与增加的图元
        /// </summary>
        private static string FormalChange(Dictionary<string, List<long>> dicBefore, long lPrjID)
        {
            List<string> lstLyr = new List<string>();
            // The loop goes over the current state, so a layer present only in dicBefore is not
            // reported.
            foreach (KeyValuePair<string, List<long>> kv in FormalOids(lPrjID))
            {
                // A layer missing from the snapshot counts as empty before, so all of its features
                // show as added.
                List<long> lstBefore = dicBefore.ContainsKey(kv.Key) ? dicBefore[kv.Key] : new List<long>();
                // With [1,2,3] before and [2,3,7] now, the line reads removed [1], added [7], 3
                // now.
                lstLyr.Add(string.Format("入库层{0}删去图元[{1}]，增加图元[{2}]，现有{3}个", kv.Key, string.Join(",", lstBefore.Except(kv.Value)),
                    string.Join(",", kv.Value.Except(lstBefore)), kv.Value.Count));
            }
            return lstLyr.Count == 0 ? "项目没有变更了的图层" : string.Join("；", lstLyr);
        }

        /// <summary>
        /// 入库、撤回失败时的情形：项目没有变更了的图层，或某图层不是有入库层的变更层
        /// </summary>
        private static string FormalFailure(long lPrjID)
        {
            List<MapLayer> lstLyr = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID) ?? new List<MapLayer>();
            if (lstLyr.Count == 0)
            {
                return "项目中没有变更了的图层";
            }
            // HasFormalLyrs returns null when every layer has a formal layer; the cause was then
            // reported by the failing member itself.
            string strLyr = Alter2Formal.HasFormalLyrs(lstLyr);
            return strLyr == null ? "见提示" : string.Format("图层{0}不是有入库层的变更层（变更层为同库中的“类名_alter”；变更先经变更操作 AlterCommonOper.ChangeMapByAlterState(Alter) 切到变更状态再提交）", strLyr);
        }

        #endregion

        #region 锁定与删除

        /// <summary>
        /// 面板的“锁定项目”（LockCurPrj：项目各动作产生与结束的图元记上项目锁PRJ_LOCK）与“解锁项目”（UnLockCurPrj：清去本项目的锁）。
        /// 读回各变更了的图层中锁为本项目的图元（图层没有 PRJ_LOCK 时说明之）
        /// </summary>
        private static object LockJob(MG_AlterManage mng, bool bLock)
        {
            long lPrjID = mng.m_openPrjObj.lPrjID;
            // bDone only records what the call returned; the read-back below runs either way.
            bool bDone = bLock ? mng.LockCurPrj(lPrjID) : mng.UnLockCurPrj(lPrjID);
            List<string> lstLyr = new List<string>();
            foreach (MapLayer lyr in AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID) ?? new List<MapLayer>())
            {
                IVectorCls vcls = lyr.GetData() as IVectorCls;
                // A negative field number means the layer has no PRJ_LOCK field, so filtering on
                // it would fail.
                if (BaseFldOper.bridadorGetFieldNo(vcls, "PRJ_LOCK", false) < 0)
                {
                    lstLyr.Add(lyr.Name + "没有项目锁字段 PRJ_LOCK（变更操作 AlterCommonOper.ModifyFromAndToFld 给地图中的图层加上）");
                    continue;
                }
                lstLyr.Add(string.Format("{0}中锁为本项目（PRJ_LOCK={1}）的图元[{2}]", lyr.Name, lPrjID, string.Join(",", BaseClsOper.bridadorGetOidsByExp(vcls, "PRJ_LOCK=" + lPrjID))));
            }
            return string.Format("{0}：{1}；{2}", bLock ? "锁定项目" : "解锁项目", bDone ? "完成" : "未做", lstLyr.Count == 0 ? "项目中没有变更了的图层" : string.Join("；", lstLyr));
        }

        /// <summary>
        /// 面板的“删除离线数据包”（DelHisRangeForOffLin）：删去历史导出范围中本项目的范围（离线导出时记下）。历史导出范围在所调阅成果的库中，
        /// 宿主中用户此前已调阅了成果（同离线导出）。读回其中本项目的范围
        /// </summary>
        private static object DelHisRangeJob(StartContext c, MG_AlterManage mng)
        {
            SelectSampleResult();
            // History ranges belong to a project through their 项目ID field.
            string strExp = "项目ID=" + mng.m_openPrjObj.lPrjID;
            SFeatureCls sfcls = MG_AO_OffLineDriver.GetHisRange();
            // A missing history range class counts as zero ranges.
            int nBefore = sfcls == null ? 0 : BaseClsOper.bridadorGetOidsByExp(sfcls, strExp).Count;
            bool bDone = mng.DelHisRangeForOffLin();
            // The class is fetched again after the deletion so the new count is read fresh.
            sfcls = MG_AO_OffLineDriver.GetHisRange();
            return string.Format("删除离线导出范围：{0}；{1}中本项目的范围{2}个（删除前{3}个）", bDone ? "完成" : "失败", sfcls == null ? "历史导出范围" : sfcls.ClsName,
                sfcls == null ? 0 : BaseClsOper.bridadorGetOidsByExp(sfcls, strExp).Count, nBefore);
        }

        /// <summary>
        /// 面板的“删除变更表”（DelAlterTbl）：从业务库删去变更项目表、动作表与动作关系表。之后如面板关闭项目：启动程序的下一项变更功能
        /// 重新启动变更模块（建表并新建样例变更项目）。读回业务库中还有哪几个表
        /// </summary>
        private static object DelTblJob(StartContext c, MG_AlterManage mng)
        {
            mng.DelAlterTbl();
            mng.CloseDoc();
            // Each of the three table names is checked on the business database after the document
            // is closed.
            return "删除变更表：业务库中" + string.Join("，", new[] { "ALTERPRJ", "ALTERACT", "ALTERACTREL" }.Select(s => s + (mng.m_BaseOleDb.IsExitTab(s) ? "仍在" : "已删去")));
        }

        #endregion
    }
}
