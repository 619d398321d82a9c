/*
 * Exercises map tools and small dialogs on a sample map. Tools are put on a MapControl with
 * InstallMapTool or MapHost and driven by simulated clicks and keys given in map coordinates,
 * while the dialogs they open are filled inside Answer callbacks. Results are read back as
 * geometry rectangles, per-code areas from CodeAreas, or values the dialogs hand on. Where a tool
 * draws from screen pixels, area checks use ranges instead of exact values. One test starts the
 * whole program through Program.Main and drives its windows from a timer that fires inside the
 * program's own message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensMapToolsAndDialogs = { "调查地图工具:ZoomTool", "调查界面:ChangeLineParamForm", "调查界面:FrmAppendNode",
            "调查界面:Form_TDQSQ", "调查界面:Form_GDDBTip", "调查界面:FrmBroadenRoad", "调查界面:FrmCheckDimension",
            "调查界面:FormEditNodeParam", "调查界面:FormSetLinWidth", "调查界面:FormSelOverlapReg",
            "调查界面:Form_PickTip", "调查地图工具:InputLineExtract2", "调查地图工具:InputLin2", "调查界面:CapPntForm",
            "调查地图工具:InputRegByLin", "调查界面:FormDrawLinesSet" };

        [Fact]
        public void ZoomToolScalesTheSelectionByTheEnteredFactor()
        {
            // 缩放工具点选图斑1（及其下各图层的图元），按精确输入键（F5），在参数窗口中填放大200%（等比）后确定：选择集以其中心放大为2倍
            JobList.LoadPlugins();
            StartContext c;
            MapControl ctrl = InstallMapTool("ZoomTool", "地类图斑", out c);
            AlterActTests.Click(ctrl, 500100, 3300100, MouseButtons.Left);
            // The selection's bounding rectangle is taken before scaling; its centre (dX, dY) is
            // the point that stays fixed during the zoom.
            Rect rcSel = new MapGIS.GeoMap.EditUtility.DataEditOper(ctrl.ActiveMap.GetSelectSet(), ctrl.EditHistory).GetRect(false, null);
            double dX = (rcSel.XMin + rcSel.XMax) / 2, dY = (rcSel.YMin + rcSel.YMax) / 2;
            List<Form> lstShown = new List<Form>();
            // F5 opens the parameter window; the callback records it, sets the X factor to 2 and
            // confirms.
            Answer(() => ctrl.ActiveTool.OnKeyDown(ctrl, new KeyEventArgs(Keys.F5)), f =>
            {
                lstShown.Add(f);
                Member<Control>(f, "textEdit_ZoomX").Text = "2";
                return DialogResult.OK;
            });
            Assert.IsType<ChangeLineParamForm>(lstShown.Single());
            Rect rc = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetGeometry(1).CalRect();
            // Scaling by 2 about the centre maps each coordinate v to 2v minus the centre, so
            // parcel 1's corners 500000 and 500200 become 2·500000−dX and 2·500200−dX; both sides
            // are rounded to 3 places to absorb floating-point error.
            Assert.Equal(new[] { 2 * 500000 - dX, 2 * 3300000 - dY, 2 * 500200 - dX, 2 * 3300200 - dY }.Select(d => Math.Round(d, 3)), new[] { rc.XMin, rc.YMin, rc.XMax, rc.YMax }.Select(d => Math.Round(d, 3)));
        }

        [Fact]
        public void ParcelLabelControlAddsTheChosenFieldPart()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:AnnDltbControl", out c);
            // Single fails unless the form holds exactly one label control.
            AnnDltbControl ctrl = AlterActTests.AllControls(frm).OfType<AnnDltbControl>().Single();
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(ctrl, "treeList_annText");
            // Node index 1 is the node under which the field part is added.
            tree.FocusedNode = tree.Nodes[1];
            // 在“下”下加地类名称的第1位起2个字（如用户在添加字段窗口中选字段、填起始位置与长度后确定）
            Answer(() => ctrl.GetType().GetMethod("barButtonItem_addFld_ItemClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl, new object[] { null, null }), f =>
            {
                // The handler is private, so it is called through reflection with null sender and
                // arguments; the callback fills the append dialog it opens and returns that
                // dialog's own DialogResult.
                Member<Control>(f, "comboBoxEdit_flds").Text = "地类名称";
                Member<Control>(f, "textEdit_start").Text = "1";
                Member<Control>(f, "textEdit_len").Text = "2";
                Press(f, "simpleButton1_Click");
                return f.DialogResult;
            });
            // The configuration is saved into a throwaway XML file in the temp folder that starts
            // with a single 地类图斑 item.
            string strXml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(strXml, "<root><item name=\"地类图斑\"/></root>");
            Answer(() => ctrl.SaveCfgInfo(strXml, false));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(strXml);
            // The item's second child lists its members: a member with an empty position shows by
            // name only, any other as name,start,length, so the added part reads {地类名称},1,2.
            Assert.Equal("{地类编码} | {地类名称},1,2", string.Join(" | ", doc.SelectNodes("root/item[@name='地类图斑']/*")[1].SelectNodes("member")
                .Cast<System.Xml.XmlNode>().Select(n => n["name"].InnerText + (n["position"].InnerText == "" ? "" : "," + n["position"].InnerText + "," + n["length"].InnerText))));
            // 没有选字段或只填了起始位置：提示，不交出
            FrmAppendNode frmNode = OpenScreen<FrmAppendNode>(c);
            Assert.Equal(new[] { "：信息不完整！" }, Press(frmNode, "simpleButton1_Click"));
            Member<Control>(frmNode, "comboBoxEdit_flds").Text = "地类名称";
            Member<Control>(frmNode, "textEdit_start").Text = "1";
            Assert.Equal(new[] { "：起始位置和长度信息不完整！" }, Press(frmNode, "simpleButton1_Click"));
            // Vals stays empty after both rejected presses.
            Assert.Empty(frmNode.Vals);
        }

        [Fact]
        public void LandRightZonesAreRebuiltUnlessCancelled()
        {
            // NewSample gives a sample without a screen, and the zones are generated through
            // TdqscOper directly.
            StartContext c = NewSample();
            AlterActTests.SetAtt("土地权属区", 1, new Dictionary<string, string> { { "权属区名称", "旧名" } });
            // 生成窗口中取消：不生成
            Assert.Equal(new[] { "生成土地权属区：" }, Answer(() => new TdqscOper().GenTdqscByDltb(), f => DialogResult.Cancel));
            // The cancelled run leaves renamed zone 1 unchanged.
            Assert.Equal("权属区名称=旧名 | 权属区名称=劳动路社区", Flds("土地权属区", "权属区名称"));
            // 不保留原有属性：清空后由地类图斑重新生成
            List<string> lstShown = Answer(() => new TdqscOper().GenTdqscByDltb(), f =>
            {
                if (f is Form_TDQSQ)
                {
                    // Unticking m_chkOldSave drops the existing attributes, so every zone is
                    // rebuilt from the parcels, four in all.
                    Check(Member<DevExpress.XtraEditors.CheckEdit>(f, "m_chkOldSave"), false);
                }
                return DialogResult.OK;
            });
            Assert.Equal(new[] { "生成土地权属区：", "：生成成功" }, lstShown);
            Assert.Equal("权属区代码=330102001001,权属区名称=柳翠井社区 | 权属区代码=330102001001,权属区名称=柳翠井社区 | 权属区代码=330102001002,权属区名称=劳动路社区 | 权属区代码=330102002001,权属区名称=东坡路社区",
                Flds("土地权属区", "权属区代码", "权属区名称"));
        }

        [Fact]
        public void ChoiceWindowsCloseWithTheChoice()
        {
            StartContext c;
            Form_GDDBTip frm = OpenScreen<Form_GDDBTip>(out c);
            Press(frm, "btn_Create_Click");
            // Both buttons close with OK, so the two choices can be told apart only by bOldSave.
            Assert.True(frm.bOldSave);
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            frm = OpenScreen<Form_GDDBTip>(c);
            Press(frm, "simpleButton1_Click");
            Assert.False(frm.bOldSave);
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 启动程序的多线构面先显示其设置窗口：填面数与各面宽度后按“应用”，以确定关闭，工具按所填装上；
            // 沿样例图斑外400米的东西向中线构出宽50米、80米的两个面
            MapControl ctrl = MapHost("地类图斑", out c);
            // The job is looked up by part and name and run on the map host's context; its
            // settings window is answered by filling the face count and widths and pressing 应用.
            Answer(() => JobList.GetAll().First(j => j.Part + ":" + j.Name == "调查地图工具:Lines2RegsTool").Run(c), f =>
            {
                ((FormDrawLinesSet)f).textEdit_RegCount.Text = "2";
                ((FormDrawLinesSet)f).textEdit_Widths.Text = "50;80";
                Press(f, "btn_Used_Click");
                return f.DialogResult;
            });
            Answered(() =>
            {
                AlterActTests.Click(ctrl, 501000, 3300100, MouseButtons.Left);
                AlterActTests.Click(ctrl, 501400, 3300100, MouseButtons.Left);
                AlterActTests.Click(ctrl, 501400, 3300100, MouseButtons.Right);
                double dx = 0, dy = 0;
                ctrl.Transformation.LpToDp(501400, 3300100, ref dx, ref dy);
                // OnContextMenu takes device coordinates, so the end point is converted from map
                // units with LpToDp first.
                ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
            }, PressOk);
            // 屏幕上有像素误差
            List<double> lstNew = CodeAreas("地类图斑").Where(kv => kv.Key == "").Select(kv => kv.Value).OrderBy(d => d).ToList();
            // The 400 m line from 501000 to 501400 gives 400×50 = 20000 and 400×80 = 32000 square
            // metres, each checked within 1000.
            Assert.Equal(2, lstNew.Count);
            Assert.InRange(lstNew[0], 19000, 21000);
            Assert.InRange(lstNew[1], 31000, 33000);
        }

        [Fact]
        public void BroadenRoadHandsOnTheCheckedRoadsAndRadius()
        {
            // 如启动程序交给它线状地物及其图元（样例中一条）；勾着的道路按所填的半径交出
            StartContext c;
            FrmBroadenRoad frm = OpenScreen<FrmBroadenRoad>(out c);
            // The screen opens with the 线状地物 layer already set.
            Assert.Equal("线状地物", Member<Control>(frm, "textEditLyrName").Text);
            Member<Control>(frm, "textEditBroadenRadius").Text = "5";
            Press(frm, "simpleBtnBroaden_Click");
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // lstBroadenRoadInfo holds one entry per ticked road: OID 1 with the typed radius 5.
            Assert.Equal("1:5", string.Join(" | ", frm.lstBroadenRoadInfo.Select(i => i.OID + ":" + i.BroadenRadius)));
        }

        [Fact]
        public void ThreeDimensionCheckRepairsOnlyWhatIsChosen()
        {
            StartContext c = NewSample();
            // 不选图元就修复：提示，窗口不关；全选后修复：等高线的三维图元修复为二维
            List<string> lstShown = Answer(() => CheckDimensionOper.CheckAll3Dimension("查看三维要素", "", ""), f =>
            {
                // The window may appear more than once; Tag marks the first appearance, so the
                // scripted steps run only once and later appearances get the null answer.
                if (f is FrmCheckDimension && f.Tag == null)
                {
                    f.Tag = "";
                    Press(f, "btnClear_Click");
                    // During this press the check window itself is answered with None, so the
                    // empty-selection prompt does not close it; other windows get the null answer.
                    Assert.Contains("提示：请先选择需要处理的数据！", Press(f, "btnDeal_Click", g => g == f ? DialogResult.None : (DialogResult?)null));
                    Assert.Equal(DialogResult.None, f.DialogResult);
                    Press(f, "btnSelAll_Click");
                    Press(f, "btnDeal_Click");
                    return f.DialogResult;
                }
                return null;
            });
            // After the full repair, 等高线 has no three-dimensional features left.
            Assert.Empty(CheckDimensionOper.CheckDimensionSingle(BaseGlobalOper.bridadorMapCurGetLayer("等高线")));
        }

        [Fact]
        public void ThreeDimensionWindowFromTheStartHandsOnTheThreeDimensionalLines()
        {
            // 启动程序如其调用者（CheckDimensionOper）查三维图元：全选后处理，交出等高线的三维图元
            StartContext c;
            FrmCheckDimension frm = OpenScreen<FrmCheckDimension>(out c);
            Press(frm, "btnSelAll_Click");
            Press(frm, "btnDeal_Click");
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // The window's handed-on list must match, layer by layer, the ids CheckDimensionSingle
            // finds in 等高线.
            Assert.Equal("等高线:" + string.Join(",", CheckDimensionOper.CheckDimensionSingle(BaseGlobalOper.bridadorMapCurGetLayer("等高线"))),
                string.Join(" | ", frm.lstDimensionPara.Select(p => p.MpLyr.Name + ":" + string.Join(",", p.LstOids))));
        }

        [Fact]
        public void FlowNodeIsBoundToTheCommandChosenFromTheToolBox()
        {
            // 工具箱（landtool/ToolBox.xml）的命令列入绑定列表，节点已绑定的外业成果附属属性检查已勾选；改选属性一致性检查、设定检查项后保存
            StartContext c;
            Form frm = OpenForm("调查界面:FormEditNodeParam", out c);
            DevExpress.XtraGrid.Views.Grid.GridView gv = Member<DevExpress.XtraGrid.Views.Grid.GridView>(frm, "gvBindCommands");
            // Each command row shows as 选择:工具名称:类名, and only the already bound check is ticked.
            Assert.Equal("True:外业成果附属属性检查:MapAttCheck | :属性一致性检查:MapAttCoherenceCheck", string.Join(" | ", Member<System.Data.DataTable>(frm, "m_DtBindCommandGridControlDataSource").Rows
                .Cast<System.Data.DataRow>().Select(r => r["选择"] + ":" + r["工具名称"] + ":" + r["类名"])));
            DataGridView dgv = AlterActTests.AllControls(frm).OfType<DataGridView>().First();
            // The 选择 cell of row 1 is clicked at its centre through a raised MouseDown, and the
            // tick is then also set on the grid view.
            System.Drawing.Rectangle rcCell = dgv.GetCellDisplayRectangle(dgv.Columns.Cast<DataGridViewColumn>().First(col => col.HeaderText == "选择").Index, 1, false);
            Raise(dgv, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, rcCell.X + rcCell.Width / 2, rcCell.Y + rcCell.Height / 2, 0));
            gv.SetRowCellValue(1, gv.Columns["选择"], true);
            // 设定检查项页列出检查方案（_datacheck_\专题\国土调查.xml）的各项，及各项参数配置中的图层；勾碎片检查下的地类图斑
            Member<DevExpress.XtraTab.XtraTabControl>(frm, "xtraTabControl1").SelectedTabPageIndex = 1;
            // The tree runs scheme, then category, then item, so item nodes are two levels below
            // the root's children; Single requires exactly one 碎片检查.
            TreeNode tnItem = AlterActTests.AllControls(frm).OfType<TreeView>().Single().Nodes[0].Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == "碎片检查");
            Assert.Equal("国土调查/图形检查:地类图斑", tnItem.Parent.Parent.Text + "/" + tnItem.Parent.Text + ":" + string.Join(",", tnItem.Nodes.Cast<TreeNode>().Select(n => n.Text)));
            tnItem.Nodes[0].Checked = true;
            Assert.Empty(Press(frm, "simpleBtnSave_Click"));
            // NodeAttribute is read by property name through reflection after simpleBtnSave_Click
            // stored the choice.
            NodeAttribute node = (NodeAttribute)frm.GetType().GetProperty("NodeAttribute").GetValue(frm);
            // Only 碎片检查 appears in DicCheckItem after its one layer is ticked.
            Assert.Equal("碎片检查=2001", string.Join(" | ", node.DicCheckItem.Select(kv => kv.Key + "=" + kv.Value)));
            Assert.Equal("Bridador.Survey.dll:MapAttCoherenceCheck:OnClick", node.LibName + ":" + node.ClassName + ":" + node.FunName);
            Assert.Equal(DialogResult.OK, frm.DialogResult);
        }

        [Fact]
        public void DoubleLineToolTakesTheTypedWidthAndCoversOnlyTheTickedParcels()
        {
            // 如用户以 Bridador.exe DrawLin2RegTool 打开（新的样例工作空间）：主窗口打开后在宽度窗口中键入10米，在主窗口的地图上
            // 画一条东西向的线横穿图斑1、2、4（点了起点后按→→↑，宽度加为12.1米），覆盖窗口中不勾图斑4，关闭主窗口
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_screen_" + Guid.NewGuid().ToString("N")));
            // BRIDADOR_GDB_DIR is set to a new temp folder, so Program.Main opens a fresh sample
            // workspace.
            List<string> lstRows = new List<string>();
            string strWidth = null;
            Exception exFailed = null;
            // Program.Main blocks in its message loop, so the steps run from a WinForms timer that
            // fires inside that loop half a second after it starts.
            Timer timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // The timer stops at once, so the steps run a single time.
                timer.Stop();
                Form frmMain = Application.OpenForms.OfType<MainForm>().Single();
                Form frmWidth = DrawLin2RegTool.GetSingleInstance().formSetLinWidth;
                try
                {
                    // 宽度窗口收得到输入（主窗口模态打开时 Mono 禁用其他窗口）
                    Assert.True((bool)typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsEnabled", BindingFlags.NonPublic | BindingFlags.Static)
                        .Invoke(null, new object[] { frmWidth.Handle }), "宽度窗口不收输入");
                    // XplatUI.IsEnabled, a non-public static method in the WinForms assembly, is
                    // called through reflection with the width window's handle to confirm it
                    // accepts input.
                    TextBox txtWidth = AlterActTests.AllControls(frmWidth).OfType<TextBox>().First();
                    txtWidth.SelectAll();
                    // Typing 10 over the selected text replaces the old width; the arrow keys
                    // pressed while drawing raise it to 12.1, which is read back after drawing.
                    Type(txtWidth, "10");
                    MapControl ctrl = frmMain.Controls.OfType<MapControl>().Single();
                    Answered(() =>
                    {
                        AlterActTests.Click(ctrl, 500100, 3300100, MouseButtons.Left);
                        foreach (Keys key in new[] { Keys.Right, Keys.Right, Keys.Up })
                        {
                            Key(ctrl, key);
                        }
                        AlterActTests.Click(ctrl, 500500, 3300100, MouseButtons.Left);
                        AlterActTests.Click(ctrl, 500500, 3300100, MouseButtons.Right);
                        double dx = 0, dy = 0;
                        ctrl.Transformation.LpToDp(500500, 3300100, ref dx, ref dy);
                        ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
                    }, f =>
                    {
                        if (f is FormSelOverlapReg)
                        {
                            foreach (DataGridViewRow row in Member<DataGridView>(f, "m_grid").Rows)
                            {
                                lstRows.Add(row.Cells[1].Value + ":" + row.Cells[0].Value);
                                // Each row's id and default tick are recorded first, then every
                                // row except parcel 4 stays ticked.
                                row.Cells[0].Value = !"4".Equals(row.Cells[1].Value);
                            }
                        }
                        return PressOk(f);
                    });
                    strWidth = txtWidth.Text;
                }
                catch (Exception ex)
                {
                    // Failures inside the tick are caught so both windows still close and Main can
                    // return; they are rethrown after Main.
                    exFailed = ex;
                }
                // Closing both windows ends Main's loop whether or not the steps passed.
                frmWidth.Close();
                frmMain.Close();
            };
            timer.Start();
            try
            {
                Assert.Equal(0, Program.Main(new[] { "DrawLin2RegTool" }));
                if (exFailed != null)
                {
                    // ExceptionDispatchInfo rethrows the caught failure with its original stack
                    // trace.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exFailed).Throw();
                }
                Assert.Equal("12.1", strWidth);
                // 覆盖窗口列出相交的各块（默认都覆盖）；12.1米宽的面只从图斑1、2中切出（约300米长，屏幕上有像素误差），图斑4不动
                Assert.Equal(new[] { "4:True", "2:True", "1:True" }, lstRows);
                List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
                // 12.1 m × about 300 m across parcels 1 and 2 gives about 3630, inside 3500 to
                // 3760.
                Assert.InRange(lstArea.Single(kv => kv.Key == "").Value, 3500, 3760);
                // Parcels 1 and 2 together with the new face still total 80000, so the face came
                // out of them, while parcel 4 keeps 160000.
                Assert.Equal(80000, lstArea.Where(kv => kv.Key != "330102001000003" && kv.Key != "330102002000004").Sum(kv => kv.Value), 3);
                Assert.Equal(160000, lstArea.Single(kv => kv.Key == "330102002000004").Value, 3);
            }
            finally
            {
                timer.Dispose();
                // m_dWidth is static, so it is set back to 5 for the tests that run later.
                DrawLin2RegTool.m_dWidth = 5;
            }
        }

        [Fact]
        public void RoadPickTakesTheWidthTypedInItsTip()
        {
            // 如用户：影像图层选中，地类图斑为当前编辑的区图层，开始拾取道路，画一条线段给出道路宽度（两点相距50米）
            StartContext c;
            MapControl ctrl = MapHost("地类图斑", out c);
            string strImage = Path.Combine(Path.GetDirectoryName(c.Workspace), "影像.png");
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(80, 40))
            {
                bmp.Save(strImage, System.Drawing.Imaging.ImageFormat.Png);
            }
            // A blank 80×40 PNG becomes the selected raster layer that the pick starts from.
            ctrl.ActiveMap.Append(new MapGIS.GeoMap.RasterLayer { Name = "影像", URL = strImage, State = MapGIS.GeoMap.LayerState.Selected });
            new PickRoadReal().StartPick();
            // Each point is x, y and a flag, 0 for a left click and 1 for the right click that
            // ends; (500100,3300100) to (500130,3300140) is 30 by 40, or 50 m.
            foreach (int[] pt in new[] { new[] { 500100, 3300100, 0 }, new[] { 500130, 3300140, 0 }, new[] { 500130, 3300140, 1 } })
            {
                AlterActTests.Click(ctrl, pt[0], pt[1], pt[2] == 0 ? MouseButtons.Left : MouseButtons.Right);
            }
            Assert.IsType<InputLineExtract2>(ctrl.ActiveTool);
            Assert.Equal(50.2, Convert.ToDouble(PickRoadReal.form_Pick.textEdit_Width.EditValue));
            // 在宽度提示窗口中改为20米，沿道路点出两点，右键结束：道路面按20米宽构成，切入地类图斑
            AlterActTests.AllControls(PickRoadReal.form_Pick.textEdit_Width).OfType<TextBox>().First().Text = "20";
            // The 20 m is typed into the inner TextBox of the width editor, then the road is drawn
            // from 500050 to 500350.
            foreach (int[] pt in new[] { new[] { 500050, 3300300, 0 }, new[] { 500350, 3300300, 0 }, new[] { 500350, 3300300, 1 } })
            {
                AlterActTests.Click(ctrl, pt[0], pt[1], pt[2] == 0 ? MouseButtons.Left : MouseButtons.Right);
            }
            // The end is also raised as a context menu when the control has ShowContextMenu on.
            if (ctrl.ShowContextMenu)
            {
                double dx = 0, dy = 0;
                ctrl.Transformation.LpToDp(500350, 3300300, ref dx, ref dy);
                ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
            }
            // 图斑3（80000）分为道路面（300米长，屏幕上有像素误差）与其余部分
            List<double> lstNew = CodeAreas("地类图斑").Where(kv => kv.Key == "").Select(kv => kv.Value).OrderBy(d => d).ToList();
            Assert.Equal(2, lstNew.Count);
            // 20 m × 300 m gives 6000, checked within 100, and the two parts still add up to
            // parcel 3's 80000.
            Assert.InRange(lstNew[0], 5900, 6100);
            Assert.Equal(80000, lstNew.Sum(), 3);
        }

        [Fact]
        public void LineToolEndsOnThePointTakenFromTheSnappedLine()
        {
            // 线状地物可编辑，其中有一条南北向的沟渠（500250, 3300210—3300290）；画线工具从(500150, 3300250)起画，鼠标移到沟渠旁，按F12捕捉，
            // 在取点窗口中选“长度比例”0.5（在母线上加点），确定；右键结束
            StartContext c;
            MapControl ctrl = InstallMapTool("InputLin2", "线状地物", out c);
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("线状地物");
            // Append returns the ditch's id; the line drawn next gets id lDitch + 1.
            long lDitch = sfcls.Append(GeomUtil.FromWkt("LINESTRING(500250 3300210,500250 3300290)"));
            AlterActTests.Click(ctrl, 500150, 3300250, MouseButtons.Left);
            // The cursor rests 1 to 2 m from the ditch, so F12 captures the ditch and not the
            // pixel under the mouse.
            MoveTo(ctrl, 500251, 3300288);
            List<Form> lstShown = new List<Form>();
            Answer(() => ctrl.ActiveTool.OnKeyDown(ctrl, new KeyEventArgs(Keys.F12)), f =>
            {
                lstShown.Add(f);
                // Index 4 of m_cmbMethod is 长度比例; 0.5 along the ditch from 3300210 to 3300290
                // lands at 3300250.
                Member<ComboBox>(f, "m_cmbMethod").SelectedIndex = 4;
                Member<Control>(f, "m_txtRatio").Text = "0.5";
                return DialogResult.OK;
            });
            Assert.IsType<CapPntForm>(lstShown.Single());
            Answer(() => AlterActTests.Click(ctrl, 500250, 3300250, MouseButtons.Right));
            // 新线止于沟渠的中点（按所取的点，不是屏幕上的像素），沟渠在该处加了一点
            NetTopologySuite.Geometries.Coordinate[] arrNew = GeomUtil.ToNts(sfcls.GetGeometry(lDitch + 1)).Coordinates;
            Assert.Equal(2, arrNew.Length);
            // The new line has only its start and the captured point, which is exactly
            // 500250,3300250.
            Assert.Equal("500250,3300250", arrNew[1].X + "," + arrNew[1].Y);
            // The ditch gains that point between its two ends.
            Assert.Equal("500250,3300210 | 500250,3300250 | 500250,3300290", string.Join(" | ", GeomUtil.ToNts(sfcls.GetGeometry(lDitch)).Coordinates.Select(p => p.X + "," + p.Y)));
        }

        [Fact]
        public void RegionByLineToolBuildsTheDrawnRegion()
        {
            // 湖滨街道尚无图斑（图斑4删去）；画一条线切过行政区的东北角，右键结束：角上的三角块成为新图斑，其余空白不动
            StartContext c;
            MapControl ctrl = InstallMapTool("InputRegByLin", "地类图斑", out c);
            // Deleting parcel 4 leaves three parcels, and the new triangle brings the count back
            // to four.
            Assert.True(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").Delete(4));
            Answered(() =>
            {
                // The line from (500700,3300450) to (500850,3300300) crosses the district's
                // north-east corner at x=500750 and y=3300350, cutting off a 50×50 triangle of
                // 1250 square metres.
                AlterActTests.Click(ctrl, 500700, 3300450, MouseButtons.Left);
                AlterActTests.Click(ctrl, 500850, 3300300, MouseButtons.Left);
                AlterActTests.Click(ctrl, 500850, 3300300, MouseButtons.Right);
            });
            // 三角块约 50×50/2（屏幕上有像素误差），以行政区的东北角为角
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            Assert.Equal(4, sfcls.Count);
            Assert.InRange(CodeAreas("地类图斑").Single(kv => kv.Key == "").Value, 1100, 1450);
            Rect rc = sfcls.GetGeometry(5).CalRect();
            // The new feature has id 5, and its rectangle's top-right is the corner at
            // 500800,3300400.
            Assert.Equal("500800,3300400", Math.Round(rc.XMax, 3) + "," + Math.Round(rc.YMax, 3));
        }
    }
}
