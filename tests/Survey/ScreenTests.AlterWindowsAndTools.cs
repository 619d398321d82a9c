/*
 * Drives the alteration windows, survey controls, survey forms and map tools the way a user would,
 * and checks what each one writes back to the sample workspace. Most tests call OpenForm, which
 * builds a fresh sample host with NewSample, finds the start job by its "Part:Name" key, runs it
 * and shows the resulting form. Buttons, menus and grids are then worked through reflection
 * (Member), synthetic clicks and window messages. Every modal prompt raised on the way goes
 * through Answered or Answer, which either answer it or press OK and hand back the prompt text for
 * assertions. Static state such as FrmIfExist.bCover, GApp and shared config files is shared
 * across tests, so tests that change it restore it themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.SurveyAlter;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensAlterWindowsAndTools =
        {
            "变更窗口:FrmIfExist", "变更窗口:FormAlterDl", "变更窗口:FormHG_TypeChoose", "变更窗口:AttForm_DLTB", "变更窗口:AttForm_CZCDYD",
            "变更窗口:AttForm_ZD", "变更窗口:FormRegionTreeHG", "变更窗口:FormVillTownSetting", "变更窗口:FormModifyXZQName", "变更窗口:FormHG_XZQAtt",
            "变更窗口:FormGeoUnitFilter", "变更窗口:FormDLTBAttOperation", "变更窗口:FormRecordAlterHis", "变更窗口:FormCheckAlter",
            "变更窗口:SubjectLayerSelForm", "变更窗口:Form_OtherAltCheck",
            "调查控件:DltbSortControl", "调查控件:JbntbhpkSortControl", "调查控件:JbntbhtbSortControl", "调查控件:UcPropertyEdit", "调查控件:EntityProUserCtrl",
            "调查控件:UCAttCtrl_DLTB", "调查控件:TopoErrorResults", "调查控件:AnnDltbControl",
            "调查地图工具:MoveItemTool", "调查地图工具:InputRegByGap", "调查地图工具:InputRegByLine", "调查地图工具:FormatBrushTool", "调查地图工具:AdjustArcByDrawLineEx",
            "调查地图工具:Lines2RegsTool", "调查地图工具:DrawLin2RegTool", "调查地图工具:InputLines" /* 多线构面所画的线由它输入 */,
            "调查界面:FrmZDHC", "调查界面:FrmCreateTbbh", "调查界面:FrmCreateTbdm", "调查界面:FrmDltbArea", "调查界面:FrmSetSlitWidth",
            "调查界面:FrmUpdateDlmcDlbm", "调查界面:FrmResolveMutliPoly", "调查界面:FrmSingleDltbArea", "调查界面:LayerInnerAttribute", "调查界面:RegUnion",
            "调查界面:FrmStatMpLyrSRef", "调查界面:FrmSetCalAreaPara",
        };

        #region 帮助方法

        /// <summary>
        /// 在新建的样例工作空间上，如启动程序打开功能strJob（“部分:名称”），返回它打开的窗口；c为所用的宿主
        /// </summary>
        private static Form OpenForm(string strJob, out StartContext c)
        {
            // Each call builds a new sample host. The host comes back through the out parameter so
            // the caller can open further windows on the same workspace with the two-argument
            // overload.
            c = NewSample();
            return OpenForm(strJob, c);
        }

        /// <summary>
        /// 最近打开的窗口在加载时弹出的提示
        /// </summary>
        private static List<string> m_lstOpenShown = new List<string>();

        /// <summary>
        /// 在宿主c中如启动程序打开功能strJob，返回它打开的窗口
        /// </summary>
        private static Form OpenForm(string strJob, StartContext c)
        {
            // The job key is Part and Name joined by ":", so "变更窗口:FrmIfExist" matches Part "变更窗口"
            // and Name "FrmIfExist". First throws InvalidOperationException when no job has that
            // key, and the test fails there.
            StartJob job = JobList.GetAll().First(j => j.Part + ":" + j.Name == strJob);
            object obj = job.Run(c);
            // The failure message adds whatever the job returned, so a job that answered with a
            // string or null instead of a window shows that value.
            Assert.True(obj is Form, strJob + "：" + obj);
            Form frm = (Form)obj;
            // 窗口加载时弹出的提示框也按“确定”
            m_lstOpenShown = Answered(frm.Show);
            return frm;
        }

        /// <summary>
        /// 做press（如按窗口的按钮），其间弹出的模态窗口由answer回答（返回false或answer为null时按“确定”）；返回弹出的提示文字
        /// </summary>
        private static List<string> Answered(Action press, Func<Form, bool> answer = null)
        {
            // 由A的Answer回答；其“标题：内容”中，提示框取内容，其他窗口取标题
            return Answer(() => { press(); Application.DoEvents(); }, f => answer != null && answer(f) ? f.DialogResult : (DialogResult?)null)
                .Select(s => s.EndsWith("：") ? s.Substring(0, s.Length - 1) : s.Substring(s.IndexOf('：') + 1)).ToList();
        }

        /// <summary>
        /// 如用户按下控件：引发控件的事件（如 Click、MouseDown），由窗口自己的处理方法处理
        /// </summary>
        private static void Raise(Control ctl, string strEvent, EventArgs e)
        {
            // The protected Control.On<Event> method is looked up with the exact runtime type of e
            // as its single parameter. Passing a MouseEventArgs with "MouseDown" therefore finds
            // OnMouseDown(MouseEventArgs). When no such overload exists, GetMethod yields null and
            // Invoke throws NullReferenceException.
            typeof(Control).GetMethod("On" + strEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(ctl, new object[] { e });
        }

        #endregion

        #region 变更中的选择窗口

        /// <summary>
        /// FrmIfExist keeps its answer in the static bCover, so the second open must flip it back
        /// to false for the assertion to mean anything.
        /// </summary>
        [Fact]
        public void AlterChoiceWindowsKeepThePick()
        {
            // 覆盖提示：按“是”记下覆盖，按“否”记下不覆盖
            StartContext c;
            // Yes must set both the static flag and the form's DialogResult, because callers read
            // either of them.
            Form frm = OpenForm("变更窗口:FrmIfExist", out c);
            Member<Button>(frm, "btYES").PerformClick();
            Assert.True(FrmIfExist.bCover);
            Assert.Equal(DialogResult.Yes, frm.DialogResult);
            // The first click closed the window, so the form is opened again before pressing No.
            frm = OpenForm("变更窗口:FrmIfExist", out c);
            Member<Button>(frm, "btNO").PerformClick();
            Assert.False(FrmIfExist.bCover);
            // 新增图斑的地类选择：按“建设用地”
            frm = OpenForm("变更窗口:FormAlterDl", out c);
            // In this window simpleButton2 is the button that the assertion below ties to
            // EnumAddDLTBType.JSYD.
            Member<Button>(frm, "simpleButton2").PerformClick();
            Assert.Equal(Bridador.BaseSurvey.EnumAddDLTBType.JSYD, FormAlterDl.m_AlterType);
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 划归类型：点在第二组（村划归方式）的第二项“村—》村”上；点在项外不选
            frm = OpenForm("变更窗口:FormHG_TypeChoose", out c);
            Control gallery = Member<Control>(frm, "galleryTypeChoose");
            // The static is cleared first so the miss-click check below cannot pass on a value
            // left over from an earlier test.
            FormHG_TypeChoose.m_ChooseGHTyp = null;
            // (500, 5) is a point on the gallery that hits no item, and the choice must stay null.
            ClickAt(gallery, new System.Drawing.Point(500, 5));
            Assert.Null(FormHG_TypeChoose.m_ChooseGHTyp);
            // (160, 200) lands on the second item of the second group, which maps to the key
            // "Village2Village" with display name "村—》村".
            ClickAt(gallery, new System.Drawing.Point(160, 200));
            Assert.Equal("Village2Village", FormHG_TypeChoose.m_ChooseGHTyp);
            Assert.Equal("村—》村", FormHG_TypeChoose.m_ChooseTypeName);
        }

        #endregion

        #region 属性窗口

        /// <summary>
        /// Each row names the attribute window, the layer it edits and a field the test changes in
        /// it. The value is then read back from feature 1 of that layer.
        /// </summary>
        [Theory]
        [InlineData("AttForm_DLTB", "地类图斑", "描述说明")]
        [InlineData("AttForm_CZCDYD", "城镇村等用地", "城镇村代码")]
        [InlineData("AttForm_ZD", "宗地", "权利人名称")]
        public void AttWindowSavesTheEditedValue(string strForm, string strLyr, string strFld)
        {
            StartContext c;
            Form frm = OpenForm("变更窗口:" + strForm, out c);
            // The window's first EntityProUserCtrl holds the editable attribute grid that EditAtt
            // fills.
            Bridador.SurveyAlter.EntityProUserCtrl ctrl = AlterActTests.AllControls(frm).OfType<Bridador.SurveyAlter.EntityProUserCtrl>().First();
            // Only the land-parcel window has the slope-grade button. The expected grade 2 comes
            // from the sample slope map, where parcel 1 lies in a grade-2 zone and a grade-4 zone
            // outside the parcel is ignored.
            if (strForm == "AttForm_DLTB")
            {
                // 按“坡度级计算”：图斑1（水田）在坡度图的2级区内，取2级，不计图斑外的4级区
                Answered(() => Member<Button>(frm, "btnEvaPD").PerformClick());
                Assert.Equal("2", Member<Control>(frm, "textEditPDJ").Text);
            }
            // 如用户：改第一个图元的字段值，按“确定”保存并关闭
            AlterActTests.EditAtt(ctrl, strFld, "窗口中改");
            // Save may raise prompts. They are collected so that a failure to reach
            // DialogResult.OK shows them in the assertion message.
            List<string> lstShown = Answered(() => Member<Button>(frm, "btnSave").PerformClick());
            Assert.True(DialogResult.OK == frm.DialogResult, string.Join(" | ", lstShown));
            // The layer is fetched by name from the current map, and the value must have reached
            // the stored feature 1 and not only the grid.
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strLyr);
            Assert.Equal("窗口中改", sfcls.GetAtt(1).GetFldToStr(strFld));
        }

        /// <summary>
        /// The settlement code is derived from the located region code 330102001: its first 6
        /// digits "330102" are padded with 13 zeros to 19 digits, giving 3301020000000000000 for
        /// the county type 201.
        /// </summary>
        [Fact]
        public void SettlementTypeChangedInTheWindowGivesTheCodeOfTheNewType()
        {
            // 如用户：在城镇村等用地类型的值格中把203改为201（县）。表格在编辑中（值未写入行）发出CellValueChanging（Mono的表格不报编辑中的格，由表格的视图发出）；
            // 城镇村代码按新类型取所在行政区代码（330102001）前6位补零
            StartContext c;
            Form frm = OpenForm("变更窗口:AttForm_CZCDYD", out c);
            Bridador.SurveyAlter.EntityProUserCtrl ctrl = AlterActTests.AllControls(frm).OfType<Bridador.SurveyAlter.EntityProUserCtrl>().First();
            // The grid's DataTable has one row per attribute, keyed by the column "属性字段名". The row
            // index n found here is also used as the grid row handle.
            System.Data.DataTable dt = (System.Data.DataTable)ctrl.entityProGridCtrl.DataSource;
            int n = dt.Rows.Cast<System.Data.DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == "城镇村等用地类型");
            // The row is focused first, as a user click would do, so the change event concerns the
            // row being edited.
            ClickRow(ctrl.entityProGridCtrl, n);
            DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e = new DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs(n, ctrl.entityProGridView.Columns["属性值"], "201");
            // RaiseCellValueChanging is non-public on ColumnView and is invoked by reflection. The
            // handler thus sees "201" while it is still an edit in progress and not yet in the
            // row.
            List<string> lstShown = Answered(() => typeof(DevExpress.XtraGrid.Views.Base.ColumnView).GetMethod("RaiseCellValueChanging", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl.entityProGridView, new object[] { e }));
            // The prompt texts are appended to the actual value, so an unexpected prompt makes the
            // failure message show it beside the code.
            Assert.Equal("3301020000000000000", dt.Rows.Cast<System.Data.DataRow>().Single(r => r["属性字段名"].ToString() == "城镇村代码")["属性值"] + string.Join(" | ", lstShown));
        }

        /// <summary>
        /// Answer is used directly here, not Answered, so each shown string keeps its
        /// "title：content" form. The owner window's title with empty content is what the assertion
        /// on lstShown checks.
        /// </summary>
        [Fact]
        public void ParcelWindowEditsTheOwnersOfTheParcel()
        {
            // 如显示宗地属性：宗地窗口有权利人扩展表；按“权利人扩展表”打开宗地1的权利人，改权利人名称，按“确定”
            StartContext c;
            Form frm = OpenForm("变更窗口:AttForm_ZD", out c);
            // The answer callback works the owner window itself: it edits the owner name, presses
            // OK and returns that window's DialogResult.
            List<string> lstShown = Answer(() => Click(Member<Control>(frm, "btnQLR")), f =>
            {
                Bridador.SurveyAlter.EntityProUserCtrl ctrl = AlterActTests.AllControls(f).OfType<Bridador.SurveyAlter.EntityProUserCtrl>().First();
                AlterActTests.EditAtt(ctrl, "权利人名称", "李四");
                Click(AlterActTests.AllControls(f).Single(k => k.Text == "确定"));
                return f.DialogResult;
            });
            Assert.Equal("宗地330102001001JA00001的权利人：", string.Join(" | ", lstShown));
            // Owner record 1 must now carry the new name and still be linked to its parcel through
            // 宗地标识码.
            MapGIS.GeoDataBase.ObjectCls ocls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
            Assert.Equal("330102001000100001:李四", ocls.GetAtt(1).GetFldToStr("宗地标识码") + ":" + ocls.GetAtt(1).GetFldToStr("权利人名称"));
        }

        /// <summary>
        /// The check only fires when slope grade &gt; 1. The record below has grade 2 and
        /// coefficient 1.5, which lies outside [0,1) and yields exactly one message.
        /// </summary>
        [Fact]
        public void DeductionCoefficientOutOfRangeIsAnErrorWithTheCoefficientTableLoaded()
        {
            // 属性窗口的检查：扣除地类系数随耕地坡度级别配置（坡度级别大于1时查）；数据中心的田坎系数表有一行（330102的2级梯田0.08），
            // 图斑的扣除地类系数1.5不在[0,1)内
            NewSample();
            // The same DELETE runs before the INSERT and again in finally, so the
            // coefficient-table row is present only for this test and reruns do not duplicate it.
            const string strTkxs = "DELETE FROM DC_TKXS WHERE 行政区代码='330102' AND 坡度级别='2' AND 耕地类型='TT'";
            AlterActTests.DcExec(strTkxs, "INSERT INTO DC_TKXS VALUES ('330102', '2', 'TT', 0.08)");
            // A GUID file name keeps parallel or repeated runs from sharing the controller XML,
            // and finally deletes it.
            string strXml = Path.Combine(Path.GetTempPath(), "bridador_att_" + Guid.NewGuid().ToString("N") + ".xml");
            // In the XML, &gt; is the escaped ">" of the where condition "耕地坡度级别>1". relateFld
            // ties the coefficient check to slope grade and cultivated-land type.
            File.WriteAllText(strXml, "<AttAlterController><Layer name=\"地类图斑\" key=\"地类编码\" type=\"\"><CodeItem values=\"0103\">"
                + "<FldName name=\"扣除地类系数\" editable=\"true\" relateFld=\"耕地坡度级别|耕地类型\"><where name=\"耕地坡度级别&gt;1\" /></FldName>"
                + "</CodeItem></Layer></AttAlterController>");
            try
            {
                // CheckAttSingle groups messages by check type. All groups are flattened and
                // joined, so any extra message of any type makes the equality fail.
                Dictionary<Bridador.BaseOper.ATTCHECKTYPE, List<string>> dicRes = new AttAlterController("地类图斑", strXml).CheckAttSingle(new Dictionary<string, object>
                    { { "地类编码", "0103" }, { "耕地坡度级别", "2" }, { "耕地类型", "TT" }, { "扣除地类系数", "1.5" }, { "座落单位代码", "330102001001" } });
                Assert.Equal("当前扣除地类系数为1.5,不在范围[0,1)内", string.Join(" | ", dicRes.SelectMany(kv => kv.Value)));
            }
            finally
            {
                File.Delete(strXml);
                AlterActTests.DcExec(strTkxs);
            }
        }

        #endregion

        #region 行政区划选择窗口

        /// <summary>
        /// 区划树窗口中各节点的区划
        /// </summary>
        private static List<DevExpress.XtraTreeList.Nodes.TreeListNode> RegionNodes(Bridador.BaseOneMap.BaseRegionTreeForm frm)
        {
            // Walks the tree depth-first in pre-order: each node, then its subtree. The result
            // holds every node at every level, not just the roots.
            List<DevExpress.XtraTreeList.Nodes.TreeListNode> lst = new List<DevExpress.XtraTreeList.Nodes.TreeListNode>();
            // The delegate is declared null before assignment so the lambda can call itself for
            // the child collections.
            Action<DevExpress.XtraTreeList.Nodes.TreeListNodes> add = null;
            add = nodes =>
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
                {
                    lst.Add(node);
                    add(node.Nodes);
                }
            };
            add(frm.CurRegionTree.Nodes);
            return lst;
        }

        private static string RegionCode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // Each node stores a BaseRegionObject in the column named by
            // UserControlRegionTree.strColName. The cast throws if a node holds anything else.
            return ((Bridador.BaseOneMap.BaseRegionObject)node.GetValue(Bridador.BaseOneMap.UserControlRegionTree.strColName)).RegionCode;
        }

        /// <summary>
        /// Both region windows share BaseRegionTreeForm. The test reads ticked regions through
        /// ArrCheckedNode, which should return exactly the nodes ticked, without their children.
        /// </summary>
        [Theory]
        [InlineData("FormRegionTreeHG")]
        [InlineData("FormVillTownSetting")]
        public void RegionTreeWindowReturnsTheTickedRegions(string strForm)
        {
            StartContext c;
            Bridador.BaseOneMap.BaseRegionTreeForm frm = (Bridador.BaseOneMap.BaseRegionTreeForm)OpenForm("变更窗口:" + strForm, out c);
            // 县（根）下两个街道，各街道下的社区
            List<DevExpress.XtraTreeList.Nodes.TreeListNode> lstNode = RegionNodes(frm);
            // The codes are sorted before comparing because the tree order of nodes is not part of
            // the check. There are six nodes: the 6-digit county, two 9-digit towns and three
            // 12-digit communities.
            Assert.Equal(new[] { "330102", "330102001", "330102001001", "330102001002", "330102002", "330102002001" }, lstNode.Select(RegionCode).OrderBy(s => s));
            // 如用户勾选劳动路社区与湖滨街道，按“确定”
            lstNode.First(n => RegionCode(n) == "330102001002").Checked = true;
            lstNode.First(n => RegionCode(n) == "330102002").Checked = true;
            AlterActTests.AllControls(frm).OfType<Button>().First(b => b.Text == "确定").PerformClick();
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(new[] { "330102001002", "330102002" }, frm.ArrCheckedNode.Select(r => r.RegionCode).OrderBy(s => s));
        }

        /// <summary>
        /// 回答区划选择窗口：如用户点选（多选时勾选）代码为strCode的区划，按“确定”；不是区划选择窗口时返回false
        /// </summary>
        internal static Func<Form, bool> PickRegion(string strCode)
        {
            // The returned callback is passed to Answered. Returning false for any non-region
            // window makes Answered press OK there instead.
            return frm =>
            {
                Bridador.BaseOneMap.BaseRegionTreeForm frmTree = frm as Bridador.BaseOneMap.BaseRegionTreeForm;
                if (frmTree == null)
                {
                    return false;
                }
                // First throws when no node has strCode, so a mistyped code fails inside the
                // answering step.
                DevExpress.XtraTreeList.Nodes.TreeListNode node = RegionNodes(frmTree).First(n => RegionCode(n) == strCode);
                // Focus serves windows that pick a single region, and the tick serves windows that
                // pick several. Setting both lets one helper answer either kind.
                frmTree.CurRegionTree.FocusedNode = node;
                node.Checked = true;
                AlterActTests.AllControls(frmTree).OfType<Button>().First(b => b.Text == "确定").PerformClick();
                return true;
            };
        }

        [Fact]
        public void RegionRenameWindowTakesThePickedTownAndTheNewCode()
        {
            StartContext c;
            FormModifyXZQName frm = (FormModifyXZQName)OpenForm("变更窗口:FormModifyXZQName", out c);
            DevExpress.XtraEditors.ButtonEdit editOld = Member<DevExpress.XtraEditors.ButtonEdit>(frm, "textEditOldOid");
            // 选县级区划：只能用于乡镇和村，提示且不取
            List<string> lstShown = Answered(() => editOld.PerformClick(null), PickRegion("330102"));
            Assert.Contains("行政区名称变更只能用于乡镇和村!", lstShown);
            Assert.Equal("", editOld.Text);
            // 选清波街道，改为新代码与名称，按“确定”
            Answered(() => editOld.PerformClick(null), PickRegion("330102001"));
            // Picking a town fills the old code and copies it into the new code box as a starting
            // value.
            Assert.Equal("330102001", editOld.Text);
            Assert.Equal("330102001", frm.textEditNewOid.Text);
            frm.textEditNewOid.Text = "330102003";
            frm.textEditDesName.Text = "望江街道";
            Member<Button>(frm, "simpleButton1").PerformClick();
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal("清波街道", frm.stuOriCode2Name.strName);
            Assert.Equal("330102001", frm.stuOriCode2Name.strCode);
            // The new code 330102003 is stored padded to 19 digits with ten zeros, while the
            // original code keeps its 9-digit form as picked.
            Assert.Equal("3301020030000000000", frm.stuDesCode2Name.strCode);
            Assert.Equal("望江街道", frm.stuDesCode2Name.strName);
        }

        [Fact]
        public void RegionReassignWindowMapsEveryUnitToThePickedTown()
        {
            StartContext c;
            FormHG_XZQAtt frm = (FormHG_XZQAtt)OpenForm("变更窗口:FormHG_XZQAtt", out c);
            // 统赋：座落单位全部并入湖滨街道（代码补足19位）；确定后记下新旧代码并把新区划写入行政区划索引
            Answered(() => Member<Button>(frm, "simpleButton1").PerformClick(), PickRegion("330102002"));
            Member<Button>(frm, "SBYes").PerformClick();
            // Every located unit of the sample maps to the picked town. The keys are sorted
            // because the dictionary order is not checked.
            Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, frm.m_old2NewZlInfo.Keys.Select(k => k.strCode).OrderBy(s => s));
            Assert.All(frm.m_old2NewZlInfo.Values, v => Assert.Equal("3301020020000000000|湖滨街道", v.strCode + "|" + v.strName));
            // Confirming writes the new region into the region index with the current year in its
            // third column.
            Assert.Contains(new Bridador.BaseDC.CRegionIndex().GetDataRow("", false), r => r[0].ToString() == "3301020020000000000" && r[2].ToString() == DateTime.Today.Year.ToString());
            // 撤去写入的新区划：索引表空时数据中心重新登记样例的区划
            SurveyOperJobs.ExecDic(false, "DELETE FROM XZQ_INDEX");
        }

        [Fact]
        public void RegionReassignRowMenuJoinsTheRowIntoThePickedTown()
        {
            StartContext c;
            FormHG_XZQAtt frm = (FormHG_XZQAtt)OpenForm("变更窗口:FormHG_XZQAtt", out c);
            // 用户在第2行（劳动路社区）上点右键（由表格自己的鼠标处理），在弹出菜单中点“并入辖区”，选湖滨街道，确定：只这一行记下新代码
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(frm, "zlGridControl").Controls.OfType<DataGridView>().Single();
            // The point is 5 pixels inside the first cell of display row 1, so it hits that row
            // and not a border.
            System.Drawing.Point pt = dgv.GetCellDisplayRectangle(0, 1, false).Location + new System.Drawing.Size(5, 5);
            // The screen cursor is moved over the same point that the messages carry, so the
            // cursor position and the message coordinates agree.
            Cursor.Position = dgv.PointToScreen(pt);
            // The lParam packs the client y into the high 16 bits and x into the low 16 bits, so
            // (5, 30) becomes (30 << 16) | 5. wParam 2 is the Win32 MK_RBUTTON flag for the
            // pressed right button.
            Send(dgv, WM_RBUTTONDOWN, (IntPtr)2, (IntPtr)((pt.Y << 16) | pt.X));
            Send(dgv, WM_RBUTTONUP, IntPtr.Zero, (IntPtr)((pt.Y << 16) | pt.X));
            DevExpress.XtraBars.BarItem itemJoin = Member<DevExpress.XtraBars.BarItem>(frm, "joinBarButtonItem");
            // The menu entry is found by its BarItem. Clicking it opens the region picker, which
            // PickRegion answers with the second town.
            Answered(() => Click(Member<DevExpress.XtraBars.PopupMenu>(frm, "XQSPopupMenu").ItemLinks.Single(l => l.Item == itemJoin)), PickRegion("330102002"));
            Member<Button>(frm, "SBYes").PerformClick();
            // Only the right-clicked row may be reassigned: a single pair, old community code to
            // the padded town code.
            Assert.Equal("330102001002|3301020020000000000", string.Join(",", frm.m_old2NewZlInfo.Select(p => p.Key.strCode + "|" + p.Value.strCode)));
            SurveyOperJobs.ExecDic(false, "DELETE FROM XZQ_INDEX");
            // 按原始座落单位代码降序排过表格后，在第1行（东坡路社区）上这样做：记下的是这一行
            frm = (FormHG_XZQAtt)OpenForm("变更窗口:FormHG_XZQAtt", out c);
            dgv = Member<DevExpress.XtraGrid.GridControl>(frm, "zlGridControl").Controls.OfType<DataGridView>().Single();
            // After the descending sort on the original-code column, display row 0 holds the last
            // community, 330102002001. The test thus checks that the menu acts on the displayed
            // row and not on the row's position in the data.
            dgv.Sort(dgv.Columns.Cast<DataGridViewColumn>().First(col => col.DataPropertyName == HG_FN_DEF.strOldCode), System.ComponentModel.ListSortDirection.Descending);
            pt = dgv.GetCellDisplayRectangle(0, 0, false).Location + new System.Drawing.Size(5, 5);
            Cursor.Position = dgv.PointToScreen(pt);
            Send(dgv, WM_RBUTTONDOWN, (IntPtr)2, (IntPtr)((pt.Y << 16) | pt.X));
            Send(dgv, WM_RBUTTONUP, IntPtr.Zero, (IntPtr)((pt.Y << 16) | pt.X));
            itemJoin = Member<DevExpress.XtraBars.BarItem>(frm, "joinBarButtonItem");
            Answered(() => Click(Member<DevExpress.XtraBars.PopupMenu>(frm, "XQSPopupMenu").ItemLinks.Single(l => l.Item == itemJoin)), PickRegion("330102002"));
            Member<Button>(frm, "SBYes").PerformClick();
            Assert.Equal("330102002001|3301020020000000000", string.Join(",", frm.m_old2NewZlInfo.Select(p => p.Key.strCode + "|" + p.Value.strCode)));
            SurveyOperJobs.ExecDic(false, "DELETE FROM XZQ_INDEX");
        }

        #endregion

        #region 变更项目与动作的窗口

        [Fact]
        public void ParcelPickWindowTicksTheRowsForTheMerge()
        {
            StartContext c;
            FormGeoUnitFilter frm = (FormGeoUnitFilter)OpenForm("变更窗口:FormGeoUnitFilter", out c);
            // The grid is bound to the caller's table, so the "选择" ticks stay readable after the
            // window closes.
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(frm, "gridctrlUnit").DataSource;
            // 全选后反选、再全选，按“合并”：勾选留在调用者给的图层参数的表中
            Member<Button>(frm, "btnSelAll").PerformClick();
            Member<Button>(frm, "btnRevSel").PerformClick();
            Assert.All(dt.Rows.Cast<System.Data.DataRow>(), r => Assert.False((bool)r["选择"]));
            Member<Button>(frm, "btnSelAll").PerformClick();
            Member<Button>(frm, "btnOK").PerformClick();
            // OK hides the window instead of leaving it open. The four ticks remain in the bound
            // table.
            Assert.False(frm.Visible);
            Assert.Equal(4, dt.Rows.Cast<System.Data.DataRow>().Count(r => (bool)r["选择"]));
        }

        [Fact]
        public void ParcelMaintenanceWindowStopsAtTheLicenceCheck()
        {
            StartContext c;
            Form frm = OpenForm("变更窗口:FormDLTBAttOperation", out c);
            // 一项也没选：提示先选择，不执行
            Member<Button>(frm, "btnCl").PerformClick();
            Assert.Contains("请先选择要执行的操作", Answered(() => Member<Button>(frm, "simpleButton4").PerformClick()));
            // 选了0601属性维护：答过“是否自动更新”后经变更驱动执行，驱动先查授权，授权检查不通过（其后各步见变更动作的测试）
            Member<Button>(frm, "btnSelAll").PerformClick();
            UnauthorizedAccessException ex = null;
            // Assert.Throws runs inside Answered, so the "auto update?" question is answered Yes
            // before the driver's licence check throws. The exception is kept in ex for the
            // message check.
            Answered(() => ex = Assert.Throws<UnauthorizedAccessException>(() => Member<Button>(frm, "simpleButton4").PerformClick()), f =>
            {
                f.DialogResult = DialogResult.Yes;
                return true;
            });
            Assert.Contains("变更数据管理未授权", ex.Message);
            // The Yes answer is recorded in the global GApp.bIsAutoUpdate before the licence check
            // stops the run.
            Assert.True(GApp.bIsAutoUpdate);
        }

        [Fact]
        public void HistoryWindowRollsBackToTheYearStart()
        {
            // 样例变更项目中已有一个变更动作（赋要素代码，授权检查之后执行）
            string strMsg;
            StartContext c;
            // RunBehindCheck runs the "赋要素代码" action after the licence check, leaving one recorded
            // action that set code 2001010100 on one parcel with FROM_STATEID 0.
            Assert.True(AlterActTests.RunBehindCheck("赋要素代码", out strMsg, out c) != null, strMsg);
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            Assert.Equal(1, Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, "要素代码='2001010100' and FROM_STATEID=0").Count);
            // 历史窗口列出年初状态与该动作；选年初状态，按“选择还原”：动作删去，图斑回到变更前
            FormRecordAlterHis frm = (FormRecordAlterHis)OpenForm("变更窗口:FormRecordAlterHis", c);
            DevExpress.XtraEditors.ListBoxControl lst = Member<DevExpress.XtraEditors.ListBoxControl>(frm, "listBoxAct");
            // The history list holds two entries: the year-start state at index 0 and the recorded
            // action.
            Assert.Equal(2, lst.ItemCount);
            lst.SelectedIndex = 0;
            // Rolling back to index 0 must remove the action from the project and restore the
            // parcels. Afterwards no parcel has the assigned code, and all four have FROM_STATEID
            // 0 again.
            Member<Button>(frm, "simpleButton2").PerformClick();
            Assert.False(frm.Visible);
            Assert.Empty(GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID));
            Assert.Empty(Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, "要素代码='2001010100'"));
            Assert.Equal(4, Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, "FROM_STATEID=0").Count);
        }

        [Fact]
        public void AfterAlterCheckWindowComparesTheRangeWithTheChangedParcels()
        {
            // 样例变更项目中已有一个变更动作：地类图斑1赋了要素代码
            string strMsg;
            StartContext c;
            // The same recorded action as in the rollback test gives the check a changed parcel to
            // compare against the field range.
            Assert.True(AlterActTests.RunBehindCheck("赋要素代码", out strMsg, out c) != null, strMsg);
            Form frm = OpenForm("变更窗口:FormCheckAlter", c);
            // 没有选变更范围：提示先选择
            Assert.Contains("请先选择要检查的变更范围", Answered(() => Member<Button>(frm, "btnOK").PerformClick()));
            // 在下拉框中选外业变更范围（0601 工业用地，盖着图斑1的一部分），按“确定”
            ComboBox cmb = AlterActTests.AllControls(frm).OfType<MapGIS.Desktop.UI.Controls.LayerSelectComboBox>().First();
            // The layer combo is matched by the item's display text. Choosing the field range
            // fills the grid with one row for that range.
            cmb.SelectedIndex = cmb.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "外业变更范围");
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(frm, "gridControl1").DataSource;
            Assert.Equal("外业变更范围", dt.Rows.Cast<System.Data.DataRow>().Single()["变更范围名称"]);
            Assert.Contains("请在[变更后检查结果]停靠窗中查看结果", Answered(() => Member<Button>(frm, "btnOK").PerformClick()));
            // 变更后的图斑1与范围属性不同（只改了要素代码），范围伸到图斑1以外的部分没有变更的图斑
            List<string> lstRes = Member<System.Data.DataTable>(frm, "m_checkResDt").Rows.Cast<System.Data.DataRow>().Select(r => r["地类图斑标识码"] + ":" + r["检查结果"]).ToList();
            Assert.Equal(2, lstRes.Count);
            Assert.Contains(":该变更范围图斑未变更!", lstRes);
            Assert.Contains("330102001000001:[外业变更范围]变更范围图元与地类图斑层存在以下属性不同:地类编码,地类名称,描述说明", lstRes);
        }

        [Fact]
        public void CheckResultExportWithoutAPathReportsFailure()
        {
            // 检查结果导出Excel不给文件路径（缺省的空路径）：没有文件写出，不报成功
            System.Data.DataSet ds = new System.Data.DataSet();
            ds.Tables.Add("检查结果").Columns.Add("检查结果");
            ds.Tables[0].Rows.Add("该变更范围图斑未变更!");
            // No output path is set on the helper, so it must report false. Reporting success
            // without writing a file would fail this test.
            Assert.False(new ExcelHelper().GetExcelByDataSet(ds));
        }

        [Fact]
        public void SubjectLayerWindowTurnsOnTheChosenSubjectLayer()
        {
            // 启动程序的地图如宿主载入了权属专题：权属专题组中有区图层宗地
            StartContext c;
            try
            {
                // The opened window shows the subject layers loaded by the host map: one group
                // under the root, holding the parcel layer.
                Form frm = OpenForm("变更窗口:SubjectLayerSelForm", out c);
                TreeView tv = AlterActTests.AllControls(frm).OfType<TreeView>().Single();
                TreeNode tnGroup = tv.Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal("权属专题:宗地", tnGroup.Text + ":" + string.Join(",", tnGroup.Nodes.Cast<TreeNode>().Select(n => n.Text)));
                // 点的是图层组，按“确定”：提示未选择图层
                Click(tv, new System.Drawing.Point(tnGroup.Bounds.X + 5, tnGroup.Bounds.Y + tnGroup.Bounds.Height / 2));
                // Confirming with a group selected raises the "no layer selected" prompt and keeps
                // the window open.
                Assert.Contains("未选择相关图层图层 !", Answered(() => Click(Member<Control>(frm, "simpleButton2"))));
                // 点组中的宗地，按“确定”：多专题变更开启，记下专题与图层
                TreeNode tnLayer = tnGroup.Nodes[0];
                Click(tv, new System.Drawing.Point(tnLayer.Bounds.X + 5, tnLayer.Bounds.Y + tnLayer.Bounds.Height / 2));
                Click(Member<Control>(frm, "simpleButton2"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                string strSubject, strLayer, strState;
                // The chosen subject, layer and on/off state are stored in a shared config. They
                // are read back here and reset to empty and off in finally, so later tests start
                // with multi-subject alteration off.
                AlterCommonOper.getInfoToConfig(out strSubject, out strLayer, out strState);
                Assert.Equal("权属专题|宗地|开", strSubject + "|" + strLayer + "|" + strState);
            }
            finally
            {
                AlterCommonOper.writeInfoToConfig("", "", "关");
            }
        }

        [Fact]
        public void OtherFeatureCheckWindowMapShowsOnlyTheListedFeatures()
        {
            // 临时用地有两块现状图元，检查结果只列出临时用地1：窗口地图中的临时用地图层只显示临时用地1
            StartContext c = NewSample();
            // SurveyAlterJobs.Start returns null when the alteration environment starts without
            // error.
            Assert.Null(Bridador.Start.SurveyAlterJobs.Start(c));
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("临时用地");
            // The new record gets FROM_STATEID 0 so it counts as a current feature, giving the
            // layer two current features of which only OID 1 is listed.
            MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record { Fields = sfcls.Fields };
            rcd.SetFldValByName("FROM_STATEID", 0);
            sfcls.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500050 3300050,500150 3300050,500150 3300150,500050 3300150,500050 3300050))"), rcd, null);
            Form_OtherAltCheck frm = new Form_OtherAltCheck();
            frm.Init("临时用地", new System.Data.DataTable(), new Dictionary<string, List<long>> { { "临时用地", new List<long> { 1 } } });
            // The window's map control keeps its layers in the private m_dicMpLyr, which Member
            // reads by reflection.
            Dictionary<string, MapGIS.GeoMap.MapLayer> dicLyr = Member<Dictionary<string, MapGIS.GeoMap.MapLayer>>(Member<UCMapContrl>(frm, "m_UCMapControl"), "m_dicMpLyr");
            string strFilter = ((MapGIS.GeoMap.VectorLayer)dicLyr["临时用地"]).GetDispCondition().Filter;
            // The layer's display filter, run as a query, must return OID 1 only. The appended
            // feature has to be filtered out.
            Assert.Equal(new List<long> { 1 }, Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, strFilter));
        }

        [Fact]
        public void OtherFeatureCheckWindowFiltersAndHandsTheFeatureToTheDelete()
        {
            // 其他要素检查的结果：临时用地1盖着图斑3（未归属）与图斑4（已归属）
            StartContext c = NewSample();
            Assert.Null(Bridador.Start.SurveyAlterJobs.Start(c));
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("OID", typeof(long));
            dt.Columns.Add("地类图斑OID", typeof(long));
            dt.Columns.Add("图斑归属");
            // Two result rows for the same temporary feature: one over an unassigned parcel and
            // one over an assigned parcel.
            dt.Rows.Add(1L, 3L, "");
            dt.Rows.Add(1L, 4L, "已归属");
            Form_OtherAltCheck frm = new Form_OtherAltCheck();
            frm.Init("临时用地", dt, new Dictionary<string, List<long>>());
            frm.Show();
            Application.DoEvents();
            // 只看未归属的（该复选框在窗口中隐藏，用户点不到，由代码勾选）
            Bridador.BaseDC.UCCheckResultView view = AlterActTests.AllControls(frm).OfType<Bridador.BaseDC.UCCheckResultView>().Single();
            // The checkbox is hidden in the window. Setting Checked here fires the same filter,
            // which must leave one row.
            Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEdit1").Checked = true;
            Assert.Equal(1, ((System.Data.DataTable)view.MainGridControl.DataSource).Rows.Count);
            // 删除临时用地：窗口打开（没有时新建）临时用地变更项目，把临时用地1交给删除动作，经变更驱动执行，授权检查不通过（其后各步见变更动作的测试）
            view.MainDataCheckResView.FocusedRowHandle = 0;
            // Deleting goes through the alteration driver, whose licence check throws. The feature
            // id and the opened project are already set before that point.
            UnauthorizedAccessException ex = Assert.Throws<UnauthorizedAccessException>(() => view.DeleteLsydItem.PerformClick());
            Assert.Contains("变更数据管理未授权", ex.Message);
            Assert.Equal(1, Bridador.BaseAlter.OtherFeaAlterInfo.lCurOid);
            Assert.Equal("临时用地变更", GApp.g_alterManageObj.m_openPrjObj.strName);
            // 授权检查打断了窗口在执行后的还原，这里还原
            Bridador.BaseAlter.OtherFeaAlterInfo.bShowBGResult = true;
            Bridador.BaseAlter.OtherFeaAlterInfo.lCurOid = -1;
        }

        [Fact]
        public void OtherFeatureCheckComparesWithAPredecessorReachingBeyondTheParcel()
        {
            // 图斑1（TO_STATEID 7）由动作7替换的原图斑（FROM_STATEID 7）一半在图斑1中、一半伸出其外：“对比前后”打开对比窗口
            StartContext c = NewSample();
            Assert.Null(Bridador.Start.SurveyAlterJobs.Start(c));
            // TO_STATEID 7 marks parcel 1 as the result of action 7. The appended parcel with
            // FROM_STATEID 7 is its predecessor.
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "TO_STATEID", "7" } });
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record { Fields = sfcls.Fields };
            rcd.SetFldValByName("地类编码", "0103");
            rcd.SetFldValByName("FROM_STATEID", 7);
            // The predecessor spans x 500100–500300. With parcel 1 ending at x 500200, half of it
            // lies outside parcel 1, the case this test covers.
            sfcls.Append(MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500100 3300000,500300 3300000,500300 3300200,500100 3300200,500100 3300000))"), rcd, null);
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("OID", typeof(long));
            dt.Columns.Add("地类图斑OID", typeof(long));
            dt.Columns.Add("图斑归属");
            dt.Rows.Add(1L, 1L, "");
            Form_OtherAltCheck frm = new Form_OtherAltCheck();
            frm.Init("临时用地", dt, new Dictionary<string, List<long>>());
            frm.Show();
            Application.DoEvents();
            Bridador.BaseDC.UCCheckResultView view = AlterActTests.AllControls(frm).OfType<Bridador.BaseDC.UCCheckResultView>().Single();
            view.MainDataCheckResView.FocusedRowHandle = 0;
            // Answer returns raw "title：content" strings, so a compare window titled "地类图斑变更" with
            // no content text shows up as "地类图斑变更：".
            Assert.Equal(new List<string> { "地类图斑变更：" }, Answer(() => view.CompareItem.PerformClick()));
            frm.Close();
        }

        [Fact]
        public void ChangeViewAttributeTablesAreBuiltWhenTwoLayersShareAName()
        {
            // 地图中地类图斑再加一个同名图层：变更视图的属性表各名称一页（取第一个同名图层），不因重名而建不成
            NewSample();
            MapGIS.GeoMap.Map map = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            MapGIS.GeoMap.MapLayer lyr = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
            // The duplicate layer reuses the parcel layer's URL, so both names resolve to the same
            // data.
            map.Append(new MapGIS.GeoMap.VectorLayer(MapGIS.GeoMap.VectorLayerType.SFeature) { Name = "地类图斑", URL = lyr.URL });
            UCAttDisplay ctrl = new UCAttDisplay(map);
            DevExpress.XtraTab.XtraTabControl tab = ctrl.Controls.OfType<DevExpress.XtraTab.XtraTabControl>().Single();
            // Exactly one tab page per layer name must be built. A second page, or a failure to
            // build, would break the count.
            Assert.Equal(1, tab.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Count(p => p.Name == "地类图斑"));
        }

        #endregion

        #region 调查控件

        /// <summary>
        /// The third column is the saved "position|length|step". Only the parcel control sets
        /// position 0 and length 19; the other two leave position and length empty.
        /// </summary>
        [Theory]
        [InlineData("DltbSortControl", "地类图斑", "0|19|10")]
        [InlineData("JbntbhpkSortControl", "基本农田保护片块", "||10")]
        [InlineData("JbntbhtbSortControl", "永久基本农田图斑", "||10")]
        public void SortControlSavesTheNumberingSettings(string strCtrl, string strLayer, string strSaved)
        {
            StartContext c;
            Form frm = OpenForm("调查控件:" + strCtrl, out c);
            Bridador.Survey.BaseSortNumberControl ctrl = AlterActTests.AllControls(frm).OfType<Bridador.Survey.BaseSortNumberControl>().Single();
            // 如编号窗口按“应用”：把控件中填的步长（地类图斑还有编号位数19位）存入编号设置
            Member<Control>(ctrl, "textEdit_y").Text = "10";
            if (strCtrl == "DltbSortControl")
            {
                // Index 1 of the level combo is the choice that leads to the 19-digit length seen
                // in the expected value.
                Member<DevExpress.XtraEditors.ComboBoxEdit>(ctrl, "cbe_lv").SelectedIndex = 1;
            }
            string strXml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            // 编号设置中没有该图层的项：提示配置文件错误
            File.WriteAllText(strXml, "<root><item sfcls=\"其他\"/></root>");
            // A config with no item for this layer must be rejected with a prompt and not written.
            Assert.Contains("配置文件错误！", Answered(() => ctrl.SaveCfgInfo(strXml, true)));
            File.WriteAllText(strXml, "<root><item sfcls=\"" + strLayer + "\"><step>100</step></item></root>");
            Assert.Contains("设置成功！", Answered(() => ctrl.SaveCfgInfo(strXml, true)));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(strXml);
            // The item is looked up by its sfcls attribute. position, length and step are child
            // elements of that item.
            System.Xml.XmlNode item = doc.SelectSingleNode("root/item[@sfcls='" + strLayer + "']");
            Assert.Equal(strSaved, item["position"].InnerText + "|" + item["length"].InnerText + "|" + item["step"].InnerText);
        }

        [Fact]
        public void ParcelLabelControlSavesTheAddedFixedText()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:AnnDltbControl", out c);
            Bridador.Survey.AnnDltbControl ctrl = AlterActTests.AllControls(frm).OfType<Bridador.Survey.AnnDltbControl>().Single();
            // 在“上”下加一个固定值“县”（如用户在输入固定值窗口中填写后按“确定”）
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(ctrl, "treeList_annText");
            // Node 0 of the label tree is the first label position. The fixed value is added at
            // the end of that position.
            tree.FocusedNode = tree.Nodes[0];
            // The add-value handler is private and is invoked by reflection with null sender and
            // args. The callback answers only the fixed-value window and lets any other prompt
            // default to OK.
            Answered(() => ctrl.GetType().GetMethod("barCheckItem_addVal_CheckedChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl, new object[] { null, null }), f =>
            {
                if (!(f is Bridador.GisOper.FrmAppendFixedValue))
                {
                    return false;
                }
                AlterActTests.AllControls(f).OfType<TextBox>().First().Text = "县";
                AlterActTests.AllControls(f).OfType<Button>().First(b => b.Text == "确定").PerformClick();
                return true;
            });
            // 如注记窗口保存设置：地类图斑项下按位置写出各注记成员
            string strXml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(strXml, "<root><item name=\"地类图斑\"/></root>");
            Assert.Contains("设置成功！", Answered(() => ctrl.SaveCfgInfo(strXml, true)));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(strXml);
            // Each child of the parcel item is one label position, and the sample settings have
            // four.
            System.Xml.XmlNodeList lstPos = doc.SelectNodes("root/item[@name='地类图斑']/*");
            Assert.Equal(4, lstPos.Count);
            // 注记设置.xml 中上为{图斑编号}、下为{地类编码}：固定值加在上的末尾
            Assert.Equal("{图斑编号} 县", string.Join(" ", lstPos[0].SelectNodes("member/name").Cast<System.Xml.XmlNode>().Select(n => n.InnerText)));
            Assert.Equal("{地类编码}", lstPos[1].SelectSingleNode("member/name").InnerText);
        }

        [Fact]
        public void PropertyPanelSavesTheEditedField()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:UcPropertyEdit", out c);
            Bridador.Survey.UcPropertyEdit ctrl = AlterActTests.AllControls(frm).OfType<Bridador.Survey.UcPropertyEdit>().Single();
            // 在一起显示的判绘查询中选水田：它把地类图斑1交给属性面板
            Member<DevExpress.XtraEditors.ComboBoxEdit>(AlterActTests.AllControls(frm).OfType<Bridador.Survey.OidUserControl>().Single(), "cboEditDl").SelectedItem = "水田";
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            Button btnSave = Member<Button>(ctrl, "simpleBtnSave");
            // 改描述说明（配置中可编辑）与地类名称（不可编辑），按“保存”：只写描述说明
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridCtrlProperty").DataSource;
            // The grid rows are keyed by "属性". Both values are changed, but only the field that
            // the config marks as editable may be written.
            dt.Rows.Cast<System.Data.DataRow>().Single(r => r["属性"].ToString() == "描述说明")["值"] = "面板中改";
            dt.Rows.Cast<System.Data.DataRow>().Single(r => r["属性"].ToString() == "地类名称")["值"] = "旱地";
            // An empty prompt list means the save went through silently. The class name must keep
            // its stored value because that field is not editable.
            Assert.Empty(Answered(() => Click(btnSave)));
            Assert.Equal("面板中改", sfcls.GetAtt(1).GetFldToStr("描述说明"));
            Assert.Equal("水田", sfcls.GetAtt(1).GetFldToStr("地类名称"));
            // 再按“保存”：没有改值，提示不需要保存
            Assert.Contains("当前数据未做修改，不需要保存!", Answered(() => Click(btnSave)));
        }

        [Theory]
        [InlineData("EntityProUserCtrl")]
        [InlineData("UCAttCtrl_DLTB")]
        public void AttControlWritesTheEditedValue(string strCtrl)
        {
            StartContext c;
            Form frm = OpenForm("调查控件:" + strCtrl, out c);
            // Both controls are hosted as the first control of their window, so Controls[0] is the
            // control under test.
            UserControl ctrl = (UserControl)frm.Controls[0];
            // 点选图斑2（旱地，扣除地类系数0.08），点地类编码的值，在下拉表中按↑选“0102|水浇地”，回车：仍是耕地，扣除地类系数等照旧
            TreeView tv = AlterActTests.AllControls(ctrl).OfType<TreeView>().Single();
            // The second child of the first tree node is parcel 2. The click point is 5 pixels
            // inside its bounds.
            Click(tv, tv.Nodes[0].Nodes[1].Bounds.Location + new System.Drawing.Size(5, 5));
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl").DataSource;
            int n = dt.Rows.Cast<System.Data.DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == "地类编码");
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl").Controls.OfType<DataGridView>().Single();
            // Clicking the value cell of the land-code row opens a ComboBox editor in the grid. Up
            // then Enter moves to the previous entry, 0102, and commits it.
            Click(dgv, dgv.GetCellDisplayRectangle(dgv.Columns["属性值"].Index, n, false).Location + new System.Drawing.Size(5, 5));
            ComboBox cbo = AlterActTests.AllControls(ctrl).OfType<ComboBox>().Single();
            Key(cbo, Keys.Up);
            Key(cbo, Keys.Enter);
            // 再改其描述说明（行由鼠标点选：换行时控件为“属性值”列换编辑器）
            DevExpress.XtraGrid.Views.Grid.GridView view = Member<DevExpress.XtraGrid.Views.Grid.GridView>(ctrl, "entityProGridView");
            n = dt.Rows.Cast<System.Data.DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == "描述说明");
            // ClickRow focuses the row by mouse, so the control switches the editor of the value
            // column for the new row.
            ClickRow(Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl"), n);
            Assert.Equal(n, view.FocusedRowHandle);
            view.SetRowCellValue(n, "属性值", "控件中改");
            // Moving focus back to row 0 leaves the edited row, so the description edit is taken
            // in before OK.
            ClickRow(Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl"), 0);
            // 宿主窗口的“确定”：写入并关闭
            Click(frm.Controls.OfType<Button>().Single(b => b.Text == "确定"));
            Assert.False(frm.Visible);
            MapGIS.GeoObjects.Att.Record att = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(2);
            // The expected values keep parcel 2 a cultivated class. Coefficient 0.08 on an area of
            // 40000 gives a deducted area of 3200 and a remaining area of 36800; slope grade stays
            // 2.
            Assert.Equal("0102,0.08,3200,36800,2,控件中改", string.Join(",", new[] { "地类编码", "扣除地类系数", "扣除地类面积", "图斑地类面积", "耕地坡度级别", "描述说明" }.Select(f => att.GetFldToStr(f))));
        }

        [Fact]
        public void TopoErrorPanelMergesTheOverlapIntoTheFirstParcel()
        {
            // 图斑1伸进图斑2五十米（重叠）；启动程序把地类图斑本层面不重叠检查的结果交给面板
            StartContext c = NewSample();
            // Parcel 1 widens from 200×200 to 250×200, or 50000. It now overlaps parcel 2, which
            // starts at x 500200, by 50×200 = 10000.
            Assert.True(Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").UpdateGeometry(1, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500000 3300000,500250 3300000,500250 3300200,500000 3300200,500000 3300000))")));
            Form frm = OpenForm("调查控件:TopoErrorResults", c);
            Bridador.Survey.TopoErrorResults ctrl = (Bridador.Survey.TopoErrorResults)frm.Controls[0];
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").DataSource;
            // The host opens the panel with the parcel layer's self-overlap check already run, so
            // the single overlap is listed.
            Assert.Equal(1, dt.Rows.Count);
            // 在这个错误上点右键（由表格自己的鼠标处理），在弹出菜单中点“合并到要素1”：重叠部分留给图斑1，从图斑2去掉；错误从列表中移除
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").Controls.OfType<DataGridView>().Single();
            System.Drawing.Point pt = dgv.GetCellDisplayRectangle(0, 0, false).Location + new System.Drawing.Size(5, 5);
            Send(dgv, WM_RBUTTONDOWN, (IntPtr)2, (IntPtr)((pt.Y << 16) | pt.X));
            Send(dgv, WM_RBUTTONUP, IntPtr.Zero, (IntPtr)((pt.Y << 16) | pt.X));
            // Merging into feature 1 keeps the 10000 overlap in parcel 1 (50000) and removes it
            // from parcel 2: 40000 − 10000 = 30000. The error row must leave the table.
            Answered(() => Click(Member<DevExpress.XtraBars.PopupMenu>(ctrl, "popupMenu1").ItemLinks.Single(l => l.Caption == "合并到要素1")));
            Assert.Empty(dt.Rows);
            Dictionary<string, double> dicArea = CodeAreas("地类图斑").ToDictionary(kv => kv.Key, kv => kv.Value);
            Assert.Equal(50000, dicArea["330102001000001"], 3);
            Assert.Equal(30000, dicArea["330102001000002"], 3);
        }

        [Fact]
        public void TopoErrorPanelSubtractsTheOverlapFromTheFirstParcel()
        {
            // 图斑1伸进图斑2五十米（重叠）；面板列出地类图斑本层面裁剪规则的检查结果
            StartContext c = NewSample();
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            Assert.True(sfcls.UpdateGeometry(1, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500000 3300000,500250 3300000,500250 3300200,500000 3300200,500000 3300000))")));
            Form frm = OpenForm("调查控件:TopoErrorResults", c);
            Bridador.Survey.TopoErrorResults ctrl = (Bridador.Survey.TopoErrorResults)frm.Controls[0];
            // Unlike the merge test, the panel is filled here by calling ListTopoErrors with a
            // check on the parcel layer, using the given rule type and a 0.0001 tolerance.
            ctrl.ListTopoErrors(Bridador.ToolOper.MapGisTopoChecker.GetTopoError(new MapGIS.Analysis.SpatialAnalysis.SPTopologyChecker(), new MapGIS.Analysis.SpatialAnalysis.SPTopologyCheckParameter { Tolerance = 0.0001 },
                (MapGIS.Analysis.SpatialAnalysis.SPTopologyRuleType)42, sfcls, null), Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer("地类图斑"));
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").DataSource;
            Assert.Equal(1, dt.Rows.Count);
            // 在这个错误上点右键，在弹出菜单中点“减去重叠”：重叠部分从图斑1去掉；错误从列表中移除
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").Controls.OfType<DataGridView>().Single();
            System.Drawing.Point pt = dgv.GetCellDisplayRectangle(0, 0, false).Location + new System.Drawing.Size(5, 5);
            Send(dgv, WM_RBUTTONDOWN, (IntPtr)2, (IntPtr)((pt.Y << 16) | pt.X));
            Send(dgv, WM_RBUTTONUP, IntPtr.Zero, (IntPtr)((pt.Y << 16) | pt.X));
            // Subtracting removes the 10000 overlap from parcel 1, which drops from 50000 back to
            // 40000. Parcel 2 keeps its full 40000.
            Answered(() => Click(Member<DevExpress.XtraBars.PopupMenu>(ctrl, "popupMenu1").ItemLinks.Single(l => l.Caption == "减去重叠")));
            Assert.Empty(dt.Rows);
            Dictionary<string, double> dicArea = CodeAreas("地类图斑").ToDictionary(kv => kv.Key, kv => kv.Value);
            Assert.Equal(40000, dicArea["330102001000001"], 3);
            Assert.Equal(40000, dicArea["330102001000002"], 3);
        }

        [Fact]
        public void TopoErrorPanelRechecksByItsToolbarRefresh()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:TopoErrorResults", out c);
            Bridador.Survey.TopoErrorResults ctrl = (Bridador.Survey.TopoErrorResults)frm.Controls[0];
            // 面板先列出地类图斑没有错误的检查结果；之后图斑1伸进图斑2
            Assert.Equal("0个错误", Member<DevExpress.XtraBars.BarItem>(ctrl, "barStaticItem_ErrorCount").Caption);
            // 在空表上点右键，在弹出菜单中点“合并到要素1”：没有要合并的，什么也不做
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").Controls.OfType<DataGridView>().Single();
            // The right-click goes 10 pixels from the left at half the grid height, with no row
            // under it. The merge entry must then do nothing and leave the count at zero.
            Send(dgv, WM_RBUTTONDOWN, (IntPtr)2, (IntPtr)((dgv.Height / 2 << 16) | 10));
            Send(dgv, WM_RBUTTONUP, IntPtr.Zero, (IntPtr)((dgv.Height / 2 << 16) | 10));
            Answered(() => Click(Member<DevExpress.XtraBars.PopupMenu>(ctrl, "popupMenu1").ItemLinks.Single(l => l.Caption == "合并到要素1")));
            Assert.Equal("0个错误", Member<DevExpress.XtraBars.BarItem>(ctrl, "barStaticItem_ErrorCount").Caption);
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            // The overlap is made only after the panel listed its results, so the count can change
            // only through the refresh below.
            Assert.True(sfcls.UpdateGeometry(1, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500000 3300000,500250 3300000,500250 3300200,500000 3300200,500000 3300000))")));
            // 用户在工具条上点“刷新”（由工具条自己的鼠标处理）：重新检查，列出这个重叠
            DevExpress.XtraBars.BarItem itemRefresh = Member<DevExpress.XtraBars.BarItem>(ctrl, "barButtonItem_Refresh");
            // The refresh entry is clicked through its link on bar1, so the bar's own mouse
            // handling runs the recheck.
            Click(Member<DevExpress.XtraBars.Bar>(ctrl, "bar1").ItemLinks.Single(l => l.Item == itemRefresh));
            Assert.Equal(1, ((System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").DataSource).Rows.Count);
            Assert.Equal("1个错误", Member<DevExpress.XtraBars.BarItem>(ctrl, "barStaticItem_ErrorCount").Caption);
        }

        #endregion

        #region 调查界面

        [Fact]
        public void KeyParcelWindowCopiesTheTickedLandClasses()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmZDHC", out c);
            // 没有选路径：提示选择路径
            Assert.Contains("请选择路径", Answered(() => Member<Button>(frm, "btnCreate").PerformClick()));
            // 源为地类图斑，结果存到样例库中的新类；默认勾选的“耕地”类（水田、水浇地、旱地），按“生成”
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            Member<Control>(frm, "buttonEdit1").Text = sfcls.URL;
            // The result URL is the source URL with its last segment replaced. ".../地类图斑" becomes
            // ".../重点核查图斑", in the same database.
            string strUrl = sfcls.URL.Substring(0, sfcls.URL.LastIndexOf('/') + 1) + "重点核查图斑";
            // 存放路径由其按钮的保存对话框选：点选列表中的地类图斑，再把框中的名称改为新类名
            DevExpress.XtraEditors.ButtonEdit btnEdit = Member<DevExpress.XtraEditors.ButtonEdit>(frm, "buttonEdit2");
            // The callback picks the parcel class in the save dialog's list, types the new class
            // name and returns false. Answered then presses OK as the default answer.
            Answered(() => Click(AlterActTests.AllControls(btnEdit).OfType<Button>().Single(), new System.Drawing.Point(5, 5)), f =>
            {
                ListBox list = f.Controls.OfType<ListBox>().Single();
                int i = list.Items.Cast<string>().ToList().FindIndex(x => x.EndsWith("/地类图斑"));
                Click(list, list.GetItemRectangle(i).Location + new System.Drawing.Size(5, 5));
                TextBox txt = f.Controls.OfType<TextBox>().Single();
                txt.SelectAll();
                Type(txt, "重点核查图斑");
                return false;
            });
            // The third argument makes the comparison ignore case, because the dialog may change
            // the case of the URL.
            Assert.Equal(strUrl, btnEdit.Text, true);
            Assert.Contains("生成完成", Answered(() => Member<Button>(frm, "btnCreate").PerformClick()));
            MapGIS.GeoDataBase.SFeatureCls sfclsResult = new MapGIS.GeoDataBase.SFeatureCls();
            Assert.True(sfclsResult.Open(strUrl));
            MapGIS.GeoDataBase.RecordSet rs = sfclsResult.Select(new MapGIS.GeoDataBase.QueryDef());
            List<string> lst = new List<string>();
            // The class is opened independently of the map and read with an unconditioned query.
            // Only the cultivated classes ticked by default may have been copied.
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lst.Add(rs.Att.GetFldToStr("地类编码"));
            }
            // 样例四个图斑中的水田与旱地
            Assert.Equal(new[] { "0101", "0103" }, lst.OrderBy(x => x));
        }
        [Fact]
        public void ParcelNumberWindowRenumbersWithinEachLocatedUnit()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmCreateTbbh", out c);
            // 图斑编号乱了（2号改成9）；按“生成”：按座落单位代码分组重编，各组从1起
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "图斑编号", "9" } });
            Answered(() => AlterActTests.AllControls(frm).OfType<Button>().First(b => b.Text == "生成").PerformClick());
            List<string> lst = FieldPairs("地类图斑", "座落单位代码", "图斑编号");
            // Two parcels share unit 330102001001 and get 1 and 2. The other two units have one
            // parcel each, numbered 1.
            Assert.Equal(new[] { "330102001001:1", "330102001001:2", "330102001002:1", "330102002001:1" }, lst.OrderBy(x => x));
        }

        [Fact]
        public void PlaceNameWindowWritesTheNameOfThePointInsideEachParcel()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmCreateTbdm", out c);
            Button btn = AlterActTests.AllControls(frm).OfType<Button>().First(b => b.Text == "生成");
            // 以界址点的界址点号为地名写入描述说明：界址点J1在图斑2、4的角上，J2在图斑3、4的角上，图斑1上没有界址点
            List<TextBox> lstTxt = AlterActTests.AllControls(frm).OfType<TextBox>().ToList();
            // The text boxes are taken by position. Indexes 1 to 3 are the target field, the point
            // layer and the point-name field.
            lstTxt[1].Text = "描述说明";
            lstTxt[2].Text = "界址点";
            lstTxt[3].Text = "界址点号";
            Assert.Contains("已写入3个图斑的地名", Answered(btn.PerformClick));
            Dictionary<string, string> dic = FieldPairs("地类图斑", "图斑编号", "描述说明").ToDictionary(x => x.Split(':')[0], x => x.Split(':')[1]);
            Assert.Equal("", dic["1"]);
            Assert.Equal("J1", dic["2"]);
            Assert.Equal("J2", dic["3"]);
            // Parcel 4 touches both points, so only a non-empty name is required and not which one
            // is chosen.
            Assert.NotEqual("", dic["4"]);
        }

        [Fact]
        public void ParcelAreaWindowRecomputesTheDeductedArea()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmDltbArea", out c);
            // 图斑2的扣除地类系数为8（百分数）、图斑3为0.05；按“执行”：扣除地类面积=图斑面积×系数，图斑地类面积为其余
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "扣除地类系数", "8" } });
            AlterActTests.SetAtt("地类图斑", 3, new Dictionary<string, string> { { "扣除地类系数", "0.05" } });
            Assert.Contains("土地利用面积重算完毕!", Answered(() => Member<Button>(frm, "simpleButton_Execute").PerformClick()));
            Assert.Equal(new[] { "1:0:40000", "2:3200:36800", "3:4000:76000", "4:0:160000" },
                AlterActTests.Records("地类图斑", "").Select(r => r.GetFldToStr("图斑编号") + ":" + r.GetFldToStr("扣除地类面积") + ":" + r.GetFldToStr("图斑地类面积")).OrderBy(x => x));
        }

        [Fact]
        public void SingleParcelAreaWindowRecomputesOnlyThePickedParcel()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmSingleDltbArea", out c);
            MapGIS.GISControl.MapControl ctrl = c.App.ActiveMapControl;
            // A fixed 800×600 size with Restore showing the full extent gives a stable
            // map-to-pixel mapping for the click below.
            ctrl.Size = new System.Drawing.Size(800, 600);
            ctrl.Restore();
            // 图斑2、3都有扣除地类系数；按“执行”后在地图上点选图斑2：只重算图斑2
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "扣除地类系数", "8" } });
            AlterActTests.SetAtt("地类图斑", 3, new Dictionary<string, string> { { "扣除地类系数", "0.05" } });
            // Execute does not compute yet. It installs the SelectDataEx picking tool on the map
            // control, which the next assertion checks.
            Member<Button>(frm, "simpleButton_Execute").PerformClick();
            Assert.IsType<Bridador.JxEdit.SelectDataEx>(ctrl.ActiveTool);
            // The point (500300, 3300100) lies inside parcel 2. Parcel 3 keeps 0 deducted and its
            // full 80000 despite its 0.05 coefficient, because only the picked parcel is
            // recomputed.
            Assert.Contains("所选图斑相关字段值更新完毕!", Answered(() => AlterActTests.Click(ctrl, 500300, 3300100, MouseButtons.Left)));
            Assert.Equal(new[] { "1:0:40000", "2:3200:36800", "3:0:80000", "4:0:160000" },
                AlterActTests.Records("地类图斑", "").Select(r => r.GetFldToStr("图斑编号") + ":" + r.GetFldToStr("扣除地类面积") + ":" + r.GetFldToStr("图斑地类面积")).OrderBy(x => x));
        }

        [Fact]
        public void LayerAttributeWindowAddsPrefixAndSuffix()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:LayerInnerAttribute", out c);
            // 地类图斑的权属单位名称，“属性值增加前后缀”
            DevExpress.XtraEditors.ComboBoxEdit cmbLyr = Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "cmb_SelLyr");
            cmbLyr.SelectedIndex = cmbLyr.Properties.Items.IndexOf("地类图斑");
            // Mode index 2 of the mode combo is the prefix-and-suffix operation the test
            // exercises.
            Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "cmb_SelMode").SelectedIndex = 2;
            Member<Control>(frm, "textEdit_Fld").Text = "权属单位名称";
            Button btnOk = Member<Button>(frm, "btn_OK");
            // 前后缀都没填：提示先设置
            Assert.Contains("先设置待增加的前缀或后缀的值!", Answered(btnOk.PerformClick));
            Member<Control>(frm, "textEdit_Prefix").Text = "杭州市";
            Member<Control>(frm, "textEdit_Suffix").Text = "居委";
            Assert.Contains("属性值增加前后缀完毕!", Answered(btnOk.PerformClick));
            // Each parcel's unit name gets the prefix and suffix once, including the two parcels
            // that share a unit name.
            Assert.Equal(new[] { "1:杭州市柳翠井社区居委", "2:杭州市柳翠井社区居委", "3:杭州市劳动路社区居委", "4:杭州市东坡路社区居委" }, FieldPairs("地类图斑", "图斑编号", "权属单位名称").OrderBy(x => x));
        }

        [Fact]
        public void RegionUnionWindowMergesNeighboursWithEqualFields()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:RegUnion", out c);
            Button btnUnion = Member<Button>(frm, "sBt_Union");
            // 没有选数据：提示
            Assert.Contains("请选择需要合并的数据", Answered(btnUnion.PerformClick));
            // 在数据选择窗口中选地类图斑，以座落单位代码为相等条件，结果存到样例库中的新类，按“合并”
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            // PickGdb answers the data-selection window by typing the parcel class URL and
            // pressing OK.
            Answered(() => Member<Button>(frm, "btonSelectLayer").PerformClick(), PickGdb(sfcls.URL));
            System.Data.DataTable dt = (System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(frm, "gridControl1").DataSource;
            // Marking 座落单位代码 as the equality field lets only neighbours with the same unit code
            // merge.
            dt.Rows.Cast<System.Data.DataRow>().Single(r => r["字段名称"].ToString() == "座落单位代码")["设置为相等条件"] = true;
            string strUrl = sfcls.URL.Substring(0, sfcls.URL.LastIndexOf('/') + 1) + "座落单位合并";
            Member<Control>(frm, "textEdit_SaveSaPath").Text = strUrl;
            List<string> lst = Answered(btnUnion.PerformClick);
            MapGIS.GeoDataBase.SFeatureCls sfclsResult = new MapGIS.GeoDataBase.SFeatureCls();
            // The prompts are put into the failure message, so a result class that could not be
            // opened shows why.
            Assert.True(sfclsResult.Open(strUrl), string.Join("|", lst));
            Assert.Contains("合并成功", lst);
            // 图斑1、2同属柳翠井社区且相邻，合为一块
            MapGIS.GeoDataBase.RecordSet rs = sfclsResult.Select(new MapGIS.GeoDataBase.QueryDef());
            List<string> lstReg = new List<string>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstReg.Add(rs.Att.GetFldToStr("座落单位代码") + ":" + Math.Round(((MapGIS.GeoObjects.Geometry.GeomBase)rs.Geometry).CalArea()));
            }
            // Parcels 1 and 2 (40000 each) share a unit and are adjacent, so they merge into
            // 80000. Parcel 3 (80000) and parcel 4 (160000) stay on their own.
            Assert.Equal(new[] { "330102001001:80000", "330102001002:80000", "330102002001:160000" }, lstReg.OrderBy(x => x));
        }

        [Fact]
        public void LayerReferenceWindowListsEachLayersReference()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmStatMpLyrSRef", out c);
            // 按“刷新”：当前地图各图层一行，列出数据范围与空间参考
            Answered(() => Member<Button>(frm, "simpleButtonReflashMap").PerformClick());
            // Each row's values are joined with ";": layer name, extent, reference and a trailing
            // empty column.
            List<string> lst = ((System.Data.DataTable)Member<DevExpress.XtraGrid.GridControl>(frm, "gridControlMpLyrSRef").DataSource).Rows.Cast<System.Data.DataRow>().Select(r => string.Join(";", r.ItemArray)).ToList();
            // There must be one row per layer of the active map, no more and no fewer.
            Assert.Equal(c.App.ActiveMapControl.ActiveMap.LayerCount, lst.Count);
            Assert.Contains("地类图斑;500000,3300000,500800,3300400;CGCS2000 3度带 120E;", lst);
        }
        [Fact]
        public void EllipsoidAreaSettingsWindowSavesTheSettings()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmSetCalAreaPara", out c);
            // The settings file lies under the program's Config folder, which every test shares.
            // KeepFile restores it after the block.
            string strXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "椭球面积计算参数设置.xml");
            // 配置文件夹为各测试共用：之后还原
            KeepFile(strXml, () =>
            {
                // 加密点、最大边长50米，按“确定”：写入椭球面积计算参数设置
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditIsAddDots"), true);
                Member<Control>(frm, "txtMaxLen").Text = "50";
                Assert.Contains("设置成功！", Answered(() => Member<Button>(frm, "btnOK").PerformClick()));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strXml);
                // The two settings are written as attributes on the document's root element.
                Assert.Equal("true", doc.DocumentElement.GetAttribute("bIsAddDots"));
                Assert.Equal("50", doc.DocumentElement.GetAttribute("dMaxLen"));
            });
        }
        [Fact]
        public void SlitWidthWindowSetsTheSnapWidth()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmSetSlitWidth", out c);
            Control txt = Member<Control>(frm, "textEdit1");
            Button btnOk = Member<Button>(frm, "btnOK");
            // 空的与不大于0的宽度：提示，不改
            double dOld = Bridador.Survey.FHDMOper.dSlitWidth;
            txt.Text = "";
            Assert.Contains("请填写吸附宽度！", Answered(btnOk.PerformClick));
            txt.Text = "-1";
            Assert.Contains("请设置正确吸附宽度！", Answered(btnOk.PerformClick));
            // Neither the empty nor the negative entry may have changed the static width.
            Assert.Equal(dOld, Bridador.Survey.FHDMOper.dSlitWidth);
            // 填0.5，按“确定”：复合地物的吸附宽度为0.5，窗口关闭
            txt.Text = "0.5";
            btnOk.PerformClick();
            Assert.Equal(0.5, Bridador.Survey.FHDMOper.dSlitWidth);
            Assert.False(frm.Visible);
            Bridador.Survey.FHDMOper.dSlitWidth = dOld;
        }

        [Fact]
        public void LandNameWindowFillsNamesFromCodes()
        {
            StartContext c;
            Form frm = OpenForm("调查界面:FrmUpdateDlmcDlbm", out c);
            // Opening this window must not raise any prompt.
            Assert.Empty(m_lstOpenShown);
            Button btnOk = Member<Button>(frm, "btnOK");
            // 没有选要赋值的字段：提示
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditUpdateDLBM"), false);
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditUpdateDLMC"), false);
            Assert.Contains("请选择需要赋值的字段！", Answered(btnOk.PerformClick));
            // 图斑1的地类名称丢了；选“按编码赋名称”，在数据选择窗口中选地类图斑，按“确定”：名称按数据字典由编码补上
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "地类名称", "" } });
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditUpdateDLMC"), true);
            Answered(() => Member<DevExpress.XtraEditors.ButtonEdit>(frm, "buttonEdit1").PerformClick(null), PickGdb(Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL));
            Assert.Contains("赋值完成！", Answered(btnOk.PerformClick));
            // Parcel 1's empty name is filled from its code through the data dictionary. The other
            // parcels keep their matching names.
            Assert.Equal(new[] { "0101:水田", "0103:旱地", "0301:乔木林地", "0702:农村宅基地" }, FieldPairs("地类图斑", "地类编码", "地类名称").OrderBy(x => x));
        }

        [Fact]
        public void MultiPolygonWindowSplitsTheParcelIntoItsParts()
        {
            // 图斑4由两块组成；启动程序如用户先把地类图斑设为可编辑；按“分解”：两块各成一个图斑，属性同原图斑
            StartContext c = NewSample();
            // Parcel 4 becomes two 400×100 parts, 40000 each, with a 200-metre gap between them.
            Assert.True(Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").UpdateGeometry(4, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt(
                "MULTIPOLYGON(((500400 3300000,500800 3300000,500800 3300100,500400 3300100,500400 3300000)),((500400 3300300,500800 3300300,500800 3300400,500400 3300400,500400 3300300)))")));
            Form frm = OpenForm("调查界面:FrmResolveMutliPoly", c);
            Assert.Contains("分解完成！", Answered(() => Member<Button>(frm, "btnResolve").PerformClick()));
            List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
            // Splitting leaves five features. Both parts keep parcel 4's code and 40000 each.
            Assert.Equal(5, lstArea.Count);
            Assert.Equal(new[] { 40000.0, 40000.0 }, lstArea.Where(kv => kv.Key == "330102002000004").Select(kv => Math.Round(kv.Value, 3)));
        }

        /// <summary>
        /// 回答窗口：如用户按窗口的“确定”按钮（没有时按默认回答）
        /// </summary>
        private static bool PressOk(Form frm)
        {
            // Only a button with the exact text "确定" counts. Windows without one get the default
            // answer through the false return.
            Button btn = AlterActTests.AllControls(frm).OfType<Button>().FirstOrDefault(b => b.Text == "确定");
            if (btn == null)
            {
                return false;
            }
            btn.PerformClick();
            return true;
        }

        /// <summary>
        /// 回答数据选择窗口（地理数据库中的类）：如用户填入strUrl，按“确定”；不是数据选择窗口时返回false
        /// </summary>
        private static Func<Form, bool> PickGdb(string strUrl)
        {
            return frm =>
            {
                List<Control> lstCtl = AlterActTests.AllControls(frm).ToList();
                // A ListBox marks the data-selection window. Any other window is left to the
                // default answer.
                if (!lstCtl.OfType<ListBox>().Any())
                {
                    return false;
                }
                // The first TextBox of the window takes the class URL.
                lstCtl.OfType<TextBox>().First().Text = strUrl;
                lstCtl.OfType<Button>().First(b => b.Text == "确定").PerformClick();
                return true;
            };
        }

        /// <summary>
        /// 图层各图元两个字段的值（“值1:值2”）
        /// </summary>
        private static List<string> FieldPairs(string strLyr, string strFld1, string strFld2)
        {
            // Values are joined as "value1:value2", so callers can split on ":" as long as neither
            // value contains one.
            return AlterActTests.Records(strLyr, "").Select(r => r.GetFldToStr(strFld1) + ":" + r.GetFldToStr(strFld2)).ToList();
        }

        #endregion

        #region 地图工具

        /// <summary>
        /// 在新建的样例工作空间上（图层strEditLayer可编辑）如启动程序把地图工具strTool装到地图控件上（控件800×600，显示全图），返回地图控件
        /// </summary>
        private static MapGIS.GISControl.MapControl InstallMapTool(string strTool, string strEditLayer, out StartContext c)
        {
            // MapHost builds the sample and makes strEditLayer editable before the tool is
            // installed.
            MapGIS.GISControl.MapControl ctrl = MapHost(strEditLayer, out c);
            // 工具先显示的设置窗口（多线构面）按默认的确定
            StartContext cHost = c;
            // The job runs inside Answer, so any settings window the tool shows first is confirmed
            // by default.
            Answer(() => JobList.GetAll().First(j => j.Part + ":" + j.Name == "调查地图工具:" + strTool).Run(cHost));
            // A non-null active tool proves the job really installed a map tool.
            Assert.NotNull(ctrl.ActiveTool);
            return ctrl;
        }

        /// <summary>
        /// 在新建的样例工作空间上，图层strEditLayer可编辑（如用户先设好），地图控件800×600、显示全图，返回地图控件
        /// </summary>
        private static MapGIS.GISControl.MapControl MapHost(string strEditLayer, out StartContext c)
        {
            c = NewSample();
            // The layer is set editable directly, in place of the user choosing it.
            Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer(strEditLayer).State = MapGIS.GeoMap.LayerState.Editable;
            MapGIS.GISControl.MapControl ctrl = c.App.ActiveMapControl;
            ctrl.Size = new System.Drawing.Size(800, 600);
            // Restore shows the full extent in the fixed 800×600 view, so the map-to-pixel
            // conversion in clicks is repeatable.
            ctrl.Restore();
            return ctrl;
        }

        /// <summary>
        /// 如用户把鼠标移到地图坐标(dX, dY)处（按着键btn）
        /// </summary>
        private static void MoveTo(MapGIS.GISControl.MapControl ctrl, double dX, double dY, MouseButtons btn = MouseButtons.None)
        {
            double dx = 0, dy = 0;
            // LpToDp converts map coordinates to device pixels. The result is rounded for the
            // integer mouse arguments.
            ctrl.Transformation.LpToDp(dX, dY, ref dx, ref dy);
            // The event goes straight to the active tool's OnMouseMove, which skips the control's
            // own message handling.
            ctrl.ActiveTool.OnMouseMove(ctrl, new MouseEventArgs(btn, 0, (int)Math.Round(dx), (int)Math.Round(dy), 0));
        }

        [Fact]
        public void MoveItemToolMovesThePickedParcel()
        {
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = InstallMapTool("MoveItemTool", "地类图斑", out c);
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            MapGIS.GeoObjects.Geometry.Rect rc = sfcls.GetGeometry(1).CalRect();
            double dArea = ((MapGIS.GeoObjects.Geometry.GeomBase)sfcls.GetGeometry(1)).CalArea();
            // 点选图斑1，鼠标移开40、20米（屏幕上不到一个像素的误差），左键放下
            double dX = (rc.XMin + rc.XMax) / 2, dY = (rc.YMin + rc.YMax) / 2;
            AlterActTests.Click(ctrl, dX, dY, MouseButtons.Left);
            MoveTo(ctrl, dX + 40, dY + 20);
            // The second left click at the moved position drops the parcel there.
            AlterActTests.Click(ctrl, dX + 40, dY + 20, MouseButtons.Left);
            MapGIS.GeoObjects.Geometry.Rect rcNew = sfcls.GetGeometry(1).CalRect();
            // The ±5 m window around the 40 m and 20 m shifts allows for rounding to whole pixels,
            // while the area must stay the same.
            Assert.InRange(rcNew.XMin - rc.XMin, 35, 45);
            Assert.InRange(rcNew.YMin - rc.YMin, 15, 25);
            Assert.Equal(dArea, ((MapGIS.GeoObjects.Geometry.GeomBase)sfcls.GetGeometry(1)).CalArea(), 3);
            // 其他图斑不动
            Assert.Equal(500200, sfcls.GetGeometry(2).CalRect().XMin, 3);
        }

        [Fact]
        public void GapToolFillsTheHoleBetweenParcels()
        {
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = InstallMapTool("InputRegByGap", "地类图斑", out c);
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            // 图斑4中间留一块空隙（如相邻图斑间未录入的地方）
            Assert.True(sfcls.UpdateGeometry(4, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt("POLYGON((500400 3300000,500800 3300000,500800 3300400,500400 3300400,500400 3300000),(500500 3300100,500500 3300200,500600 3300200,500600 3300100,500500 3300100))")));
            // 点在空隙中：按空隙的边界新建一个图斑
            Answered(() => AlterActTests.Click(ctrl, 500550, 3300150, MouseButtons.Left));
            Assert.Equal(5, sfcls.Count);
            MapGIS.GeoObjects.Geometry.GeomBase geoNew = (MapGIS.GeoObjects.Geometry.GeomBase)sfcls.GetGeometry(5);
            Assert.Equal(10000, geoNew.CalArea(), 3);
            Assert.Equal(500500, geoNew.CalRect().XMin, 3);
            Assert.Equal(3300200, geoNew.CalRect().YMax, 3);
            // 点在图层范围以外：不新建
            Answered(() => AlterActTests.Click(ctrl, 499950, 3300150, MouseButtons.Left));
            Assert.Equal(5, sfcls.Count);
        }

        [Fact]
        public void RegionByLineToolCutsTheDrawnRegionOutOfTheParcels()
        {
            // 手动加线成面（EditRegArcOper.ExcuteAddInReg 装上按折线录入的工具），在图斑4中画一个方块，右键结束
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = MapHost("地类图斑", out c);
            // ExcuteAddInReg installs InputRegByLine, whose InputEnded event reports the OID of
            // the feature it creates.
            new Bridador.Survey.EditRegArcOper().ExcuteAddInReg(ctrl);
            Assert.IsType<Bridador.Survey.InputRegByLine>(ctrl.ActiveTool);
            long lEndedOid = 0;
            ((Bridador.Survey.InputRegByLine)ctrl.ActiveTool).InputEnded += (s, e) => lEndedOid = e.Oid;
            // Four left clicks trace a 100×100 square inside parcel 4, and the right click ends
            // the input.
            AlterActTests.Click(ctrl, 500500, 3300100, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500600, 3300100, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500600, 3300200, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500500, 3300200, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500550, 3300150, MouseButtons.Right);
            // 方块成为新图斑（屏幕上不到一个像素的误差），图斑4留下其余部分、属性不变
            List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
            Assert.Equal(5, lstArea.Count);
            // The new feature is the only one without a code. Its area is about 10000, with ±500
            // allowed for pixel rounding of the clicked vertices.
            double dNew = lstArea.Single(kv => kv.Key == "").Value;
            Assert.InRange(dNew, 9500, 10500);
            // Parcel 4 keeps exactly what the new square did not take: 160000 minus the new area.
            Assert.Equal(160000 - dNew, lstArea.Single(kv => kv.Key == "330102002000004").Value, 3);
            // 录入结束事件交出新图斑的ID
            Assert.Equal(dNew, ((MapGIS.GeoObjects.Geometry.GeomBase)Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetGeometry(lEndedOid)).CalArea(), 3);
        }

        [Fact]
        public void FormatBrushCopiesThePickedParcelsLookToTheBrushedParcel()
        {
            // 图斑1填了红色，如用户先选中图斑1再拿起格式刷
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = MapHost("地类图斑", out c);
            MapGIS.GeoMap.MapLayer lyr = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
            MapGIS.GeoDataBase.SFeatureCls sfcls = (MapGIS.GeoDataBase.SFeatureCls)lyr.GetData();
            // Fill colour 6 is set on parcel 1 only, so a copy to parcel 2 can be told apart from
            // parcel 3.
            Assert.True(sfcls.UpdateInfo(1, new MapGIS.GeoObjects.Info.RegInfo { FillClr = 6 }));
            // Parcel 1 is put in the selection set before the tool starts, because the brush
            // copies from the selected feature.
            ctrl.ActiveMap.GetSelectSet().Append(lyr, 1);
            JobList.GetAll().First(j => j.Part + ":" + j.Name == "调查地图工具:FormatBrushTool").Run(c);
            // 在图斑2中拖一下：图斑2的图形参数同图斑1，选择集回到图斑1
            AlterActTests.Drag(ctrl, 500250, 3300050, 500350, 3300150);
            Assert.Equal(6, ((MapGIS.GeoObjects.Info.RegInfo)sfcls.GetInfo(2)).FillClr);
            Assert.NotEqual(6, ((MapGIS.GeoObjects.Info.RegInfo)sfcls.GetInfo(3)).FillClr);
            // After brushing, the selection set must again hold parcel 1 alone, so the brush can
            // be applied again.
            Assert.Equal(new long[] { 1 }, ctrl.ActiveMap.GetSelectSet().Get().Single().IDList);
            // 右键放下格式刷
            AlterActTests.Click(ctrl, 500300, 3300100, MouseButtons.Right);
            // The right click drops the brush and leaves no active tool on the map.
            Assert.Null(ctrl.ActiveTool);
        }

        [Fact]
        public void ArcAdjustToolReshapesTheSharedBoundaryAlongTheDrawnLine()
        {
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = InstallMapTool("AdjustArcByDrawLineEx", "地类图斑", out c);
            // 从图斑1画进图斑2再回到图斑1，右键结束：两图斑的公共边改走所画的线（图斑2中的三角约1786平方米划给图斑1，屏幕上有像素误差）
            AlterActTests.Click(ctrl, 500180, 3300050, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500250, 3300100, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500180, 3300150, MouseButtons.Left);
            AlterActTests.Click(ctrl, 500180, 3300150, MouseButtons.Right);
            Dictionary<string, double> dicArea = CodeAreas("地类图斑").ToDictionary(kv => kv.Key, kv => kv.Value);
            Assert.Equal(4, dicArea.Count);
            // Parcel 1 grows by about 1786, and the 1700–1900 window allows for pixel rounding.
            // The two parcels together keep exactly 80000, and parcel 3 is untouched.
            Assert.InRange(dicArea["330102001000001"] - 40000, 1700, 1900);
            Assert.Equal(80000, dicArea["330102001000001"] + dicArea["330102001000002"], 3);
            Assert.Equal(80000, dicArea["330102001000003"], 3);
        }

        [Theory]
        [InlineData("Lines2RegsTool")]
        [InlineData("DrawLin2RegTool")]
        public void LineToRegionToolsBuildRegionsAlongTheDrawnLine(string strTool)
        {
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = InstallMapTool(strTool, "地类图斑", out c);
            // 画一条400米长的东西向中线（多线构面在样例图斑以外，双线构面横穿图斑），右键结束（地图控件随右键弹出菜单）；
            // 多线构面在同一次使用中再画一条（北面900米）
            List<string> lst = Answered(() =>
            {
                // Lines2RegsTool draws at x 501000–501400, east of all sample parcels.
                // DrawLin2RegTool draws at x 500100–500500 through parcels 1, 2 and 4.
                double dX0 = strTool == "DrawLin2RegTool" ? 500100 : 501000, dX1 = dX0 + 400;
                // Lines2RegsTool draws a second line at y 3301000 in the same session, which
                // checks that the tool accepts a new line after one has ended.
                foreach (double dY in strTool == "Lines2RegsTool" ? new[] { 3300100, 3301000 } : new[] { 3300100 })
                {
                    AlterActTests.Click(ctrl, dX0, dY, MouseButtons.Left);
                    AlterActTests.Click(ctrl, dX1, dY, MouseButtons.Left);
                    AlterActTests.Click(ctrl, dX1, dY, MouseButtons.Right);
                    double dx = 0, dy = 0;
                    ctrl.Transformation.LpToDp(dX1, dY, ref dx, ref dy);
                    // After the right click, the active tool's OnContextMenu is called at the
                    // pixel of the last point, as the map control does when its menu opens.
                    ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
                }
            }, PressOk);
            List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
            List<double> lstNew = lstArea.Where(kv => kv.Key == "").Select(kv => kv.Value).ToList();
            if (strTool == "Lines2RegsTool")
            {
                // 每条400米的中线各有三个面（各宽200米）沿着它，原有图斑不动（屏幕上有像素误差）
                Assert.Equal(6, lstNew.Count);
                // Each 400 m line gets three regions of 200 m width, about 400 × 200 = 80000. The
                // 78000–82000 window allows for pixel rounding, and the original parcels still
                // total 320000.
                Assert.All(lstNew, d => Assert.InRange(d, 78000, 82000));
                Assert.Equal(320000, lstArea.Where(kv => kv.Key != "").Sum(kv => kv.Value), 3);
                MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                // Range(5, 6) yields OIDs 5 to 10, the six regions added after the four sample
                // parcels.
                List<MapGIS.GeoObjects.Geometry.Rect> lstRc = Enumerable.Range(5, 6).Select(i => sfcls.GetGeometry(i).CalRect()).ToList();
                Assert.All(lstRc, rc => Assert.True(rc.XMin > 500990 && rc.XMax < 501410, rc.XMin + "—" + rc.XMax));
                // Each line must have exactly three regions lying within 310 m of its y.
                Assert.All(new[] { 3300100, 3301000 }, dY => Assert.Equal(3, lstRc.Count(rc => rc.YMin > dY - 310 && rc.YMax < dY + 310)));
            }
            else
            {
                // 宽5米的双线面横穿图斑1、2、4（按“确定”覆盖所列各块）：从图斑中切出，图斑2被切成南北两块，总面积不变
                Assert.Contains("选择覆盖的图斑", lst);
                // A 5 m wide band along the 400 m line covers about 400 × 5 = 2000, taken from
                // parcels 1, 2 and 4.
                Assert.InRange(lstNew.Sum(), 1900, 2100);
                // Parcel 2 is cut into a northern and a southern part that share its code. Parcel
                // 3, north of the line, keeps 80000, and the layer total stays 320000.
                Assert.Equal(2, lstArea.Count(kv => kv.Key == "330102001000002"));
                Assert.Equal(80000, lstArea.Single(kv => kv.Key == "330102001000003").Value, 3);
                Assert.Equal(320000, lstArea.Sum(kv => kv.Value), 3);
            }
        }

        [Fact]
        public void DoubleLineToolAcrossTheDistrictBoundaryLeavesNoSliver()
        {
            StartContext c;
            MapGIS.GISControl.MapControl ctrl = InstallMapTool("DrawLin2RegTool", "地类图斑", out c);
            // 斜线从图斑2画过行政区界（x=500400）到图斑4，右键结束，按“确定”覆盖所列各块
            Answered(() =>
            {
                // The line (500300,3300050)–(500500,3300150) is about 223.6 m long. At 5 m width
                // it covers about 1118, split near x 500400 into two pieces of about 560 each.
                AlterActTests.Click(ctrl, 500300, 3300050, MouseButtons.Left);
                AlterActTests.Click(ctrl, 500500, 3300150, MouseButtons.Left);
                AlterActTests.Click(ctrl, 500500, 3300150, MouseButtons.Right);
                double dx = 0, dy = 0;
                ctrl.Transformation.LpToDp(500500, 3300150, ref dx, ref dy);
                ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
            }, PressOk);
            // 双线面从图斑2、4中各切出一块；两块以外没有空白区（斜边上叠置的浮点误差曾留下面积为0的一块）
            List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
            List<double> lstNew = lstArea.Where(kv => kv.Key == "").Select(kv => kv.Value).ToList();
            // Only two new pieces may appear. An extra near-zero piece from the diagonal overlay
            // would raise the count and fail here.
            Assert.Equal(2, lstNew.Count);
            Assert.All(lstNew, d => Assert.InRange(d, 400, 700));
            // The total of 320000 shows that the band left no gap or overlap in the layer.
            Assert.Equal(320000, lstArea.Sum(kv => kv.Value), 3);
        }

        /// <summary>
        /// 图层各图元的标识码与面积
        /// </summary>
        private static List<KeyValuePair<string, double>> CodeAreas(string strLyr)
        {
            // An unconditioned QueryDef reads every record of the layer with its geometry.
            MapGIS.GeoDataBase.RecordSet rs = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strLyr).Select(new MapGIS.GeoDataBase.QueryDef());
            // A list is used instead of a dictionary because codes can repeat, as with the two
            // halves of a split parcel or several new features without a code. Callers convert to
            // a dictionary only when codes are unique.
            List<KeyValuePair<string, double>> lst = new List<KeyValuePair<string, double>>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lst.Add(new KeyValuePair<string, double>(rs.Att.GetFldToStr("标识码"), ((MapGIS.GeoObjects.Geometry.GeomBase)rs.Geometry).CalArea()));
            }
            return lst;
        }

        #endregion
    }
}
