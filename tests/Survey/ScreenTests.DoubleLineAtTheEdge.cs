/*
 * Draws with the double-line tool on a 532×390 map view and checks that the crossed parcel is
 * split. The test left-clicks west of the parcels, left-clicks the end point and then right-clicks
 * it with the context menu, and answers the overlap dialog so that the blank segment is left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GISControl;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void DoubleLineToolStartedWestOfTheParcelsSplitsTheCrossedParcel()
        {
            // 如在主窗口的地图上（约5.9米一像素）：从图斑西边约36米处（视图边缘，视图随即移到该点）起画一条东西向的线横穿图斑3，
            // 到该点现在显示之处点终点，右键结束；覆盖窗口中不勾“空白”（图斑外的一段）
            StartContext c;
            MapControl ctrl = InstallMapTool("DrawLin2RegTool", "地类图斑", out c);
            ctrl.Size = new System.Drawing.Size(532, 390);
            ctrl.Restore();
            List<string> lstRows = new List<string>();
            Answered(() =>
            {
                // Each point is x, y and a flag: 0 for a left click, 1 for a right click followed
                // by the tool's context menu. The end point appears twice, once for each button.
                foreach (double[] pt in new[] { new[] { 499964, 3300240.0, 0 }, new[] { 500300, 3300240.0, 0 }, new[] { 500300, 3300240.0, 1 } })
                {
                    double dx = 0, dy = 0;
                    ctrl.Transformation.LpToDp(pt[0], pt[1], ref dx, ref dy);
                    // Each point is converted to pixels and must lie inside the control, so every
                    // click is made where the view shows that point.
                    Assert.True(ctrl.ClientRectangle.Contains((int)dx, (int)dy), "看得见的点 " + dx + ", " + dy);
                    AlterActTests.Click(ctrl, pt[0], pt[1], pt[2] == 0 ? MouseButtons.Left : MouseButtons.Right);
                    if (pt[2] == 1)
                    {
                        ctrl.ActiveTool.OnContextMenu((int)dx, (int)dy);
                    }
                }
            }, f =>
            {
                if (f is FormSelOverlapReg)
                {
                    foreach (DataGridViewRow row in Member<DataGridView>(f, "m_grid").Rows)
                    {
                        lstRows.Add(row.Cells[1].Value.ToString());
                        row.Cells[0].Value = !"空白".Equals(row.Cells[1].Value);
                    }
                }
                return PressOk(f);
            });
            Assert.Equal(new[] { "3", "空白" }, lstRows);
            // 图斑3分为5米宽的一条（约300米长，屏幕上有像素误差）与其余部分，其他图斑不动，总面积不变
            List<KeyValuePair<string, double>> lstArea = CodeAreas("地类图斑");
            // The new strip has no code. A 5 m line across parcel 3 from x 500000 to 500300 gives
            // 5 × 300 = 1500, with ±100 allowed.
            Assert.InRange(lstArea.Single(kv => kv.Key == "").Value, 1400, 1600);
            Assert.Equal(new[] { 40000.0, 40000.0, 160000.0 }, lstArea.Where(kv => kv.Key != "" && kv.Key != "330102001000003").Select(kv => kv.Value).OrderBy(d => d));
            Assert.Equal(320000, lstArea.Sum(kv => kv.Value), 3);
        }
    }
}
