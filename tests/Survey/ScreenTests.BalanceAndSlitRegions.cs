/*
 * Runs the survey screens that balance region areas against control areas, and the screens that
 * split, merge and check slit regions. Each test opens a screen on sample data and fills its
 * controls by member name. It then calls the screen's handlers through Press and reads back the
 * fields that the screen wrote. A StartContext from the first screen can be passed to a later
 * OpenScreen, so the second screen works on the data the first one changed. The array names the
 * screens whose main action these tests run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensBalanceAndSlitRegions = { "调查界面:FrmXzqToDltb", "调查界面:FrmXzqKzArea", "调查界面:FormVillTownSelect", "调查界面:FormBuffOverlayXZQ",
            "调查界面:FrmXcRegSplit", "调查界面:FrmXcRegUnion", "调查界面:FrmXcRegSplitUnion", "调查界面:FrmXcRegCheck" };

        [Fact]
        public void RegionAreasAreBalancedIntoParcelsAndToTheControlArea()
        {
            // 行政区为村级，柳翠井社区的调查面积比其图斑多200
            StartContext c;
            // VillageRegionSample("80200") gives one village a survey area of 80200, so the
            // control label shows 320200 against 320000 of parcels. That gap of 200 is over the
            // 100 limit, so OK asks before it balances.
            FrmXzqToDltb frm = OpenScreen<FrmXzqToDltb>(out c, VillageRegionSample("80200"));
            Assert.Equal("320200 320000", Member<Control>(frm, "lblKzmj").Text + " " + Member<Control>(frm, "lblTbmj").Text);
            // 相差超过100：不平差则不改
            Assert.Equal(new[] { "提示：控制面积相差过大(超过100平米),是否进行平差?" }, Press(frm, "btnOK_Click", f => DialogResult.No));
            // Answering No leaves the four parcels as they were: 40000 + 40000 + 80000 + 160000 =
            // 320000.
            Assert.Equal("图斑面积=40000 | 图斑面积=40000 | 图斑面积=80000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
            Assert.Equal(new[] { "提示：控制面积相差过大(超过100平米),是否进行平差?", "：调平完成！" }, Press(frm, "btnOK_Click", f => DialogResult.Yes));
            // 差额分到该村的图斑
            Assert.Equal("图斑面积=40100 | 图斑面积=40100 | 图斑面积=80000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
            // After balancing, the parcel total matches the control total: 320000 + 2 × 100 =
            // 320200.
            Assert.Equal("320200", Member<Control>(frm, "lblTbmj").Text);
            // 再按一次：已平，图斑面积不再改
            Assert.Equal(new[] { "：调平完成！" }, Press(frm, "btnOK_Click"));
            Assert.Equal("图斑面积=40100 | 图斑面积=40100 | 图斑面积=80000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
            frm.Close();

            // 行政区的调查面积按国家下发的控制面积调平：差额50按0.01步长均分到各行政区
            FrmXzqKzArea frmKz = OpenScreen<FrmXzqKzArea>(c);
            // With the national control box as the screen opened it, OK refuses and only shows the
            // possible-error prompt.
            Assert.Equal(new[] { "提示：您输入的国家下发控制面积可能存在错误！" }, Press(frmKz, "btnOK_Click"));
            Member<Control>(frmKz, "txtGjKzmj").Text = "320250";
            Assert.Equal(new[] { "：调平完成！" }, Press(frmKz, "btnOK_Click"));
            // The difference of 320250 − 320200 = 50 is spread over the three regions in 0.01
            // steps: 16.67 + 16.66 + 16.67 = 50. The region that already held the extra 200 ends
            // at 80216.67.
            Assert.Equal("调查面积=80216.67 | 调查面积=80016.66 | 调查面积=160016.67", Flds("行政区", "调查面积"));
            Assert.Equal("320250", Member<Control>(frmKz, "lblKzmj").Text);
        }

        [Fact]
        public void ChoiceDialogsHandOnTheirPicks()
        {
            StartContext c;
            FormImportKcxsMultiXzq frm = OpenScreen<FormImportKcxsMultiXzq>(out c);
            // 修改区域代码：区划树（县下两级）先勾上行中的区域（上城区），用户再勾清波街道，按“确定”；这一对行都取所选区域
            List<string> lstTree = null;
            // The callback sees each dialog that Press opens. When that dialog is the region tree,
            // it records each node's code, with a plus sign for nodes checked on opening. For any
            // other dialog, lstTree keeps its earlier value. The dialog's own result is returned
            // only when PickRegion acts on it; otherwise null is returned.
            Press(frm, "simpleButton1_Click", f =>
            {
                Bridador.BaseOneMap.BaseRegionTreeForm frmTree = f as Bridador.BaseOneMap.BaseRegionTreeForm;
                lstTree = frmTree == null ? lstTree : RegionNodes(frmTree).Select(n => RegionCode(n) + (n.Checked ? "+" : "")).ToList();
                return PickRegion("330102001")(f) ? f.DialogResult : (DialogResult?)null;
            });
            // Only the district node is checked on opening, and the tree lists the two levels
            // below it.
            Assert.Equal(new[] { "330102+", "330102001", "330102001001", "330102001002", "330102002", "330102002001" }, lstTree.OrderBy(s => s));
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "_dtSource");
            // Both rows of _dtSource take the names and codes of the district and the picked
            // street.
            Assert.Equal("上城区,清波街道:330102,330102001 | 上城区,清波街道:330102,330102001", string.Join(" | ", dt.Rows.Cast<System.Data.DataRow>().Select(r => r["区域名称"] + ":" + r["区域代码"])));
            frm.Close();

            // 行政区裁剪线物缓冲结果的输入：两个路径都要填，交出路径与是否加入地图（以跨两个街道的水域为缓冲结果）
            FormBuffOverlayXZQ frmBuff = OpenScreen<FormBuffOverlayXZQ>(c);
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("水域").URL;
            // The buffer path is checked before the result path, so an empty form reports the
            // buffer path first.
            Assert.Equal(new[] { "：请选择线转地物缓冲结果" }, Press(frmBuff, "btnOK_Click"));
            Member<Control>(frmBuff, "buttonEditBuffURL").Text = strUrl;
            Assert.Equal(new[] { "：请选择叠加结果保存路径" }, Press(frmBuff, "btnOK_Click"));
            // A refused OK leaves strBuffUrl unset.
            Assert.Null(frmBuff.strBuffUrl);
            Member<Control>(frmBuff, "buttonEditResultUrl").Text = strUrl + "_行政区";
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frmBuff, "checkEditAddToMap"), false);
            Assert.Empty(Press(frmBuff, "btnOK_Click"));
            Assert.Equal(DialogResult.OK, frmBuff.DialogResult);
            // With both paths filled and the add-to-map box cleared, the form hands on both paths
            // and False.
            Assert.Equal(strUrl + " " + strUrl + "_行政区 False", frmBuff.strBuffUrl + " " + frmBuff.strSaveUrl + " " + frmBuff.bAdd2Map);
            // 启动程序把缓冲结果与行政区叠加，存到所填的新类：水域在两个街道中各一块
            Answer(() => SurveyJobs.AfterOk(frmBuff, c));
            Assert.Equal("地类编码=1101,mpArea=40000 | 地类编码=1101,mpArea=80000", ClsFlds(strUrl + "_行政区", "地类编码", "mpArea"));
        }

        /// <summary>
        /// 类strUrl各图元的字段值（启动程序读回结果的写法）
        /// </summary>
        private static string ClsFlds(string strUrl, params string[] arrFlds)
        {
            // The cast expects the URL to name a simple feature class.
            return SurveyOperJobs.ReadFlds((MapGIS.GeoDataBase.SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl), arrFlds);
        }

        [Fact]
        public void SlitRegionPiecesKeepTheSplitParcelsAttributes()
        {
            // 如启动程序的狭缝区分割：狭长图斑（1006）分成的两块都留其地类编码
            NewSample();
            MapGIS.GeoDataBase.SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("狭缝区图斑");
            // Splits the first feature whose land class is 1006 and passes that feature's layer.
            // The class then holds its two neighbours plus the two pieces.
            XcRegSplitUnitOper.XcRegSplit(sfcls, BaseClsOper.bridadorGetOidsByExp(sfcls, "地类编码='1006'").First(), BaseGlobalOper.bridadorMapCurGetLayer("狭缝区图斑"));
            Assert.Equal("地类编码=0101 | 地类编码=0103 | 地类编码=1006 | 地类编码=1006", ClsFlds(sfcls.URL, "地类编码"));
        }

        [Fact]
        public void SlitRegionIsSplitAtTheForkThenMergedIntoItsNeighbours()
        {
            // 狭缝区图斑只留狭长图斑，其两侧的两个图斑另为一类
            string strDir = EditedSample((s, l) => s.StartsWith("类|狭缝区图斑|") && l.EndsWith("|1006") ? l + "\n类|狭缝区两侧|Reg|地类编码:Str" : l);
            StartContext c;
            FrmXcRegSplit frm = OpenScreen<FrmXcRegSplit>(out c, strDir);
            string strXc = BaseGlobalOper.bridadorMapCurGetSfcls("狭缝区图斑").URL;
            string strSrc = BaseGlobalOper.bridadorMapCurGetSfcls("狭缝区两侧").URL;
            // 没有填保存路径：不做
            Assert.Empty(Press(frm, "btnSplit_Click"));
            Member<Control>(frm, "btnSrcReg").Text = strSrc;
            Member<Control>(frm, "btnXcReg").Text = strXc;
            Member<Control>(frm, "btnResult").Text = strXc + "分割";
            // 狭长图斑在两侧图斑的相接点（三叉点）处切开
            Assert.Equal(new[] { "：完成" }, Press(frm, "btnSplit_Click"));
            // Each of the two pieces cut at the fork measures 400.
            Assert.Equal("mpArea=400 | mpArea=400", ClsFlds(strXc + "分割", "mpArea"));

            // 切开的两块各并入与之相接的图斑
            FrmXcRegUnion frmUnion = OpenScreen<FrmXcRegUnion>(c);
            Member<Control>(frmUnion, "btnSrcReg").Text = strSrc;
            Member<Control>(frmUnion, "btnXcReg").Text = strXc + "分割";
            Member<Control>(frmUnion, "btnResult").Text = strXc + "合并";
            Assert.Empty(Press(frmUnion, "btnUnion_Click"));
            // Each neighbour absorbs one piece, and each merged parcel measures 20000.
            Assert.Equal("地类编码=0101,mpArea=20000 | 地类编码=0103,mpArea=20000", ClsFlds(strXc + "合并", "地类编码", "mpArea"));
        }

        [Fact]
        public void SlitRegionsOfOneLayerAreSplitAndMergedByTheLandClassRule()
        {
            StartContext c = NewSample();
            // 狭长图斑的地类编码为空（视为狭缝区）；两侧为水田与乔木林地
            AlterActTests.SetAtt("狭缝区图斑", 1, new Dictionary<string, string> { { "地类编码", "" } });
            AlterActTests.SetAtt("狭缝区图斑", 3, new Dictionary<string, string> { { "地类编码", "0301" } });
            FrmXcRegSplitUnion frm = OpenScreen<FrmXcRegSplitUnion>(c);
            Assert.Equal(new[] { "：请选择输入图斑！" }, Press(frm, "btnUnion_Click"));
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("狭缝区图斑").URL;
            DevExpress.XtraEditors.ButtonEdit btn = Member<DevExpress.XtraEditors.ButtonEdit>(frm, "btnSrcReg");
            // Clicks the first button of the source box while ChooseData answers the chooser
            // dialog with the class URL.
            Answer(() => btn.PerformClick(btn.Properties.Buttons[0]), ChooseData(strUrl));
            Member<Control>(frm, "comboBoxEditFld").Text = "地类编码";
            Member<Control>(frm, "btnResult").Text = strUrl + "分割合并";
            Assert.Equal(new[] { "：合并完成！" }, Press(frm, "btnUnion_Click"));
            // 按属性规则（默认）：切开的两块中，水田旁的一块不并入，乔木林地旁的一块并入乔木林地
            Assert.Equal("地类编码=0101,mpArea=19600 | 地类编码=,mpArea=400 | 地类编码=0301,mpArea=20000", ClsFlds(strUrl + "分割合并", "地类编码", "mpArea"));
        }

        [Fact]
        public void SlitRegionCheckTakesAFilledRegionLayer()
        {
            StartContext c;
            FrmXcRegCheck frm = OpenScreen<FrmXcRegCheck>(out c);
            DevExpress.XtraEditors.ComboBoxEdit cbo = Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comboBoxEditLyr");
            // Pressing check before any layer is picked only prompts for one.
            Assert.Equal(new[] { "：请选择检查图层！" }, Press(frm, "btnXcRegCheck_Click"));
            // 只列有图元的区图层
            Assert.Contains("狭缝区图斑", cbo.Properties.Items.Cast<object>());
            Assert.DoesNotContain("道路缓冲面", cbo.Properties.Items.Cast<object>());
            Assert.DoesNotContain("线状地物", cbo.Properties.Items.Cast<object>());
            // 检查方案中的狭缝区检查项由检查框架执行（其写入错误库的记录由Q中的测试读回），图层的显示条件复原，窗口关闭
            cbo.Text = "狭缝区图斑";
            Assert.Empty(Press(frm, "btnXcRegCheck_Click"));
            // A null filter counts as empty, so the assert passes whether the condition was
            // cleared or never set.
            Assert.Equal("", ((MapGIS.GeoMap.VectorLayer)BaseGlobalOper.bridadorMapCurGetLayer("狭缝区图斑")).GetDispCondition().Filter ?? "");
            // After a successful check the form is hidden.
            Assert.False(frm.Visible);
        }
    }
}
