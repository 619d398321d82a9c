/*
 * Covers the vector export window and control-area balancing. The export tests run the launcher's
 * job in-process and fill in FormOutPutVector from an answer callback; the first form screen uses
 * PickV to choose grid values by keyboard. The balancing tests build a DotNetBalanceClass through
 * NewBalance on a sample workspace edited by text replacement. They then compare parcel fields
 * through Flds, or the private per-region totals in m_dicRegion_info.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 如用户点表格grid第0行第iCol列的一格，在其下拉表中用方向键移到strItem，回车
        /// </summary>
        private static void PickV(DevExpress.XtraGrid.GridControl grid, int iCol, string strItem)
        {
            // The grid's single DataGridView child receives the click, as a user's mouse would.
            DataGridView dgv = grid.Controls.OfType<DataGridView>().Single();
            // The click lands 5 pixels in from the top-left corner of row 0's cell, which opens
            // that cell's drop-down editor.
            Click(dgv, dgv.GetCellDisplayRectangle(iCol, 0, false).Location + new System.Drawing.Size(5, 5));
            // The editor appears as a child of the grid only after the click, and its inner
            // ComboBox takes the keys.
            DevExpress.XtraEditors.ComboBoxEdit ed = grid.Controls.OfType<DevExpress.XtraEditors.ComboBoxEdit>().Single();
            ComboBox cbo = AlterActTests.AllControls(ed).OfType<ComboBox>().Single();
            // The loop runs IndexOf + 1 times; for example, an item at index 2 takes three Down
            // presses. An item that is not in the list gives -1, so no key is pressed before
            // Enter.
            for (int i = 0; i <= ed.Properties.Items.IndexOf(strItem); i++)
            {
                Key(cbo, Keys.Down);
            }
            // Enter commits the highlighted item to the cell.
            Key(cbo, Keys.Enter);
        }

        [Fact]
        public void VectorOutputToMdbReadsBackTheClassesWritten()
        {
            // 从主窗口运行：用户选MDB格式，只汇交地类图斑与坡度图，按“输出”；启动程序读回写出的个人地理数据库中的要素类
            StartContext c = NewSample();
            StartJob job = JobList.GetAll().Single(j => j.Part == "调查操作" && j.Name == "SurveyToolOper.OutPutVectorOper");
            string strResult = null;
            bool bLooked = false;
            // The VCT config is kept around the run, and the callback answers each form that
            // appears while the job runs.
            KeepFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml"), () => Answer(() => strResult = Convert.ToString(job.Run(c)), f =>
            {
                FormOutPutVector frm = f as FormOutPutVector;
                // Other forms, and this window once it has closed with OK, get null.
                if (frm == null || frm.DialogResult == DialogResult.OK)
                {
                    return null;
                }
                if (!bLooked)
                {
                    // 如用户：窗口出现后先看一眼，下一刻再答（启动程序记下所显示的窗口之后）
                    bLooked = true;
                    // Returning None leaves the window open for the next call, so the launcher has
                    // recorded the shown window before the answer comes.
                    return DialogResult.None;
                }
                DevExpress.XtraEditors.RadioGroup rg = Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroupDataType");
                // The MDB option is found by its value rather than by position in the radio group.
                rg.SelectedIndex = rg.Properties.Items.GetItemIndexByValue(OutPutVecType.MDB);
                Member<System.Data.DataTable>(frm, "m_dt").Rows.Cast<System.Data.DataRow>().ToList().ForEach(r => r["选择"] = (string)r["图层名称"] == "地类图斑" || (string)r["图层名称"] == "坡度图");
                Click(Member<Control>(frm, "btnOutPut"));
                // The window's own result after the output click is returned as the answer.
                return frm.DialogResult;
            }));
            Assert.Contains(@"\I\矢量数据\LANDUSE.mdb：DLTB,PDT", strResult);
        }

        [Fact]
        public void BalanceAreaWritesTheEllipsoidAreaInTheRowsUnitBeforeBalancing()
        {
            // The screen saves its balancing settings to this file. Deleting it in finally keeps
            // later tests from starting with saved settings.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "控制面积平差设置.xml");
            try
            {
                StartContext c;
                FormBalanceArea frm = OpenScreen<FormBalanceArea>(out c);
                Member<Control>(frm, "comboBoxEditLayerName").Text = "行政区";
                Member<Control>(frm, "comboBoxEditAreaFld").Text = "调查面积";
                Member<Control>(frm, "comboBoxEditRegionFld").Text = "行政区代码";
                Member<Control>(frm, "comboBoxEditUnit").Text = "平方米";
                Member<Control>(frm, "comboBoxEditPointLen").Text = "2";
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comBoxChose").SelectedItem = "地类图斑";
                // Adding the chosen layer puts a new row at index 0 of the grid's table, which is
                // the row PickV works on.
                Press(frm, "simBtAdd_Click");
                // 如用户在新加的一行中选面积字段、行政代码字段与面积单位（公顷）
                DevExpress.XtraGrid.GridControl grid = Member<DevExpress.XtraGrid.GridControl>(frm, "gridConEdit");
                PickV(grid, 2, "图斑面积");
                PickV(grid, 3, "座落单位代码");
                PickV(grid, 4, "公顷");
                // The decimal places are set directly in the bound table rather than through the
                // grid.
                Member<System.Data.DataTable>(frm, "m_dt").Rows[0]["小数位数"] = "2";
                Press(frm, "simBtCal_Click");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // 启动程序如调用者：先在进度窗中由窗口的工作方法把图斑的椭球面积以公顷写入图斑面积，再按存下的设置（公顷）平差到行政区的调查面积
                object objResult = null;
                Assert.Equal(new[] { "：平差完毕！" }, Answer(() => objResult = SurveyJobs.AfterOk(frm, c)));
                // The parcels' 40000, 40000, 80000 and 160000 square metres become 4, 4, 8 and 16
                // hectares before balancing.
                Assert.Equal("平差后：地类图斑 图斑面积=4 | 图斑面积=4 | 图斑面积=8 | 图斑面积=16", objResult);
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// 如控制面积平差：行政区的调查面积为控制面积，比较图层为地类图斑，bWithQsq时其后还有土地权属区
        /// </summary>
        private static DotNetBalanceClass NewBalance(bool bWithQsq)
        {
            // InitBaseLayer runs before the base area field is set. Each compared layer is
            // appended to DicCompLayer in the order it is balanced.
            DotNetBalanceClass balance = new DotNetBalanceClass();
            balance.InitBaseLayer();
            balance.BaseLayerAreafield = "调查面积";
            // Both compared layers use the same region field and the same unit code.
            balance.DicCompLayer.Add(new DotNetBalanceClass.CompLyaerConfig { LayerName = "地类图斑", AreaField = "图斑面积", RegionField = "座落单位代码", BlncUnit = "P" });
            if (bWithQsq)
            {
                balance.DicCompLayer.Add(new DotNetBalanceClass.CompLyaerConfig { LayerName = "土地权属区", AreaField = "调查面积", RegionField = "座落单位代码", BlncUnit = "P" });
            }
            return balance;
        }

        [Fact]
        public void EachComparedLayerIsBalancedOnItsOwnParcels()
        {
            // 清波街道的控制面积多3；地类图斑与土地权属区（两块各80000，其OID与图斑1、2相同）都在其中平差
            NewSample(EditedSample((s, l) => l.Replace("|清波街道|00|160000|", "|清波街道|00|160003|").Replace("|01||0|", "|01|80000|0|")));
            DotNetBalanceClass balance = NewBalance(true);
            // meth returns true when balancing finished.
            Assert.True(balance.meth());
            // Qingbo's control area is 160003 against parcels summing to 160000, so the 3 extra go
            // one each to its three parcels. The fourth parcel lies in another region and stays at
            // 160000.
            Assert.Equal("图斑面积=40001 | 图斑面积=40001 | 图斑面积=80001 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
            // The two rights zones sum to 160000, so the 3 extra become 80002 and 80001, balanced
            // on their own rows rather than on the parcels sharing their OIDs.
            Assert.Equal("调查面积=80002 | 调查面积=80001", Flds("土地权属区", "调查面积"));
        }

        [Fact]
        public void ParcelsInReadOrderAreTakenDownToTheControlArea()
        {
            // 清波街道的控制面积只有30000，图斑按读入次序平差（不按面积排）：前两块减到0后，余下的由第三块减去
            NewSample(EditedSample((s, l) => l.Replace("|清波街道|00|160000|", "|清波街道|00|30000|")));
            DotNetBalanceClass balance = NewBalance(false);
            // Read order is used instead of sorting by area, which decides which parcels shrink
            // first.
            balance.bOrderByArea = false;
            // meth runs on a task with a 60 second limit, so a loop that never ends fails the test
            // instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => balance.meth()).Wait(60000));
            // 160000 must drop to 30000. The first two parcels lose 40000 each and reach 0, and
            // the remaining 50000 comes off the third: 80000 − 50000 = 30000.
            Assert.Equal("图斑面积=0 | 图斑面积=0 | 图斑面积=30000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
        }

        [Fact]
        public void AreaDifferenceOfTheLastComparedLayerHoldsOnlyItsParcels()
        {
            // 土地权属区在清波街道的两块各70000，其OID与地类图斑1、2相同：差值取最后一个图层自己的图斑
            NewSample(EditedSample((s, l) => l.Replace("|01||0|", "|01|70000|0|")));
            DotNetBalanceClass balance = NewBalance(true);
            balance.BaseLayerRegionName = "行政区名称";
            Assert.True(balance.meth_Dltb());
            // Region 330102001's entry is read from the private per-region dictionary filled by
            // meth_Dltb.
            DotNetBalanceClass.SingleRegionInfo info = Member<System.Collections.Generic.Dictionary<string, DotNetBalanceClass.SingleRegionInfo>>(balance, "m_dicRegion_info")["330102001"];
            // It holds only the two rights zones, 70000 × 2 = 140000, against 160000, leaving a
            // difference of 20000.
            Assert.Equal("2 140000 20000", info.recordList.Count + " " + info.dSumTBMJ + " " + info.dAreaDiff);
        }

        [Fact]
        public void ResultOfTheLastComparedLayerIsWrittenOnlyToThatLayer()
        {
            // 土地权属区在清波街道的两块各70000，其OID与地类图斑1、2相同：写入时只改土地权属区，地类图斑不动
            NewSample(EditedSample((s, l) => l.Replace("|01||0|", "|01|70000|0|")));
            DotNetBalanceClass balance = NewBalance(true);
            Assert.True(balance.meth_Dltb());
            System.Collections.Generic.Dictionary<string, DotNetBalanceClass.SingleRegionInfo> dic = Member<System.Collections.Generic.Dictionary<string, DotNetBalanceClass.SingleRegionInfo>>(balance, "m_dicRegion_info");
            // Only region 330102001's entry is passed to the writer, so other regions are not
            // written.
            Assert.Equal(new[] { "：写入完毕！" }, Answer(() => balance.WriteToSFCls_Dltb(dic.Where(kv => kv.Key == "330102001").ToDictionary(kv => kv.Key, kv => kv.Value))));
            // The rights zones are raised to 80000 each to meet 160000, while the parcels with the
            // same OIDs keep their values.
            Assert.Equal("调查面积=80000 | 调查面积=80000", Flds("土地权属区", "调查面积"));
            Assert.Equal("图斑面积=40000 | 图斑面积=40000 | 图斑面积=80000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
        }

        [Fact]
        public void ParcelTotalIsWrittenToTheBaseLayerInItsOwnUnit()
        {
            // 行政区的调查面积以公顷计（清波街道16公顷），地类图斑以平方米计：按图斑调平行政区时写回换成公顷的图斑面积之和
            NewSample(EditedSample((s, l) => l.Replace("|清波街道|00|160000|", "|清波街道|00|16|")));
            DotNetBalanceClass balance = NewBalance(false);
            balance.BaseLayerUnit = "G";
            // meth_Dltb fills the per-region totals from the parcels, which are in square metres.
            Assert.True(balance.meth_Dltb());
            System.Collections.Generic.Dictionary<string, DotNetBalanceClass.SingleRegionInfo> dic = Member<System.Collections.Generic.Dictionary<string, DotNetBalanceClass.SingleRegionInfo>>(balance, "m_dicRegion_info");
            Assert.Equal(new[] { "：写入完毕！" }, Answer(() => balance.WriteToSFCls_Dltb(dic.Where(kv => kv.Key == "330102001").ToDictionary(kv => kv.Key, kv => kv.Value), 1)));
            // Qingbo's parcels sum to 160000 square metres, written as 16. The other region's row
            // keeps 160000 because only key 330102001 was passed.
            Assert.Equal("调查面积=16 | 调查面积=160000", Flds("行政区", "调查面积"));
        }
    }
}
