/*
 * Runs two screen checks against a sample context. First, the region-by-line tool is installed
 * through the start job list, and a square drawn with simulated map clicks must become a new
 * parcel. Second, the zoom parameter window must keep every control inside its parent's display
 * area, with no two overlapping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void RegionByLineToolFromTheStartBuildsTheDrawnRegion()
        {
            // 如用户由启动程序装上按线构面工具（不先设图层可编辑），在图斑4中画一个方块，右键结束：方块成为新图斑
            StartContext c = NewSample();
            MapGIS.GISControl.MapControl ctrl = c.App.ActiveMapControl;
            // The control gets a fixed size so the map coordinates clicked below fall inside it.
            ctrl.Size = new System.Drawing.Size(800, 600);
            // The job is found by its "part:name" key, the same form Jobs produces.
            JobList.GetAll().First(j => j.Part + ":" + j.Name == "调查地图工具:InputRegByLine").Run(c);
            foreach (double[] p in new[] { new double[] { 500500, 3300100 }, new double[] { 500600, 3300100 }, new double[] { 500600, 3300200 }, new double[] { 500500, 3300200 } })
            {
                AlterActTests.Click(ctrl, p[0], p[1], MouseButtons.Left);
            }
            AlterActTests.Click(ctrl, 500550, 3300150, MouseButtons.Right);
            // The new parcel is the one with an empty code. The square is 100 by 100, so its area
            // is about 10000, and the range leaves room on either side.
            Assert.InRange(CodeAreas("地类图斑").Single(kv => kv.Key == "").Value, 9500, 10500);
        }

        [Fact]
        public void ZoomParamWindowLaysOutItsControlsApart()
        {
            // 缩放工具按F5打开的参数窗口：有标题，各控件在窗口（或其分组框）之内，互不重叠
            StartContext c;
            Form frm = OpenForm("调查界面:ChangeLineParamForm", out c);
            Assert.NotEqual("", frm.Text);
            // The form and each group control are checked as parents, each only against its direct
            // children.
            foreach (Control parent in new Control[] { frm }.Concat(AlterActTests.AllControls(frm).OfType<DevExpress.XtraEditors.GroupControl>()))
            {
                List<Control> lstCtl = parent.Controls.Cast<Control>().ToList();
                Assert.NotEmpty(lstCtl);
                foreach (Control ctl in lstCtl)
                {
                    Assert.True(parent.DisplayRectangle.Contains(ctl.Bounds), ctl.Name + " " + ctl.Bounds + " 在 " + parent.Name + " " + parent.DisplayRectangle + " 之外");
                    // Each child is compared with every other child of the same parent, so any
                    // overlapping pair fails.
                    Assert.DoesNotContain(lstCtl, o => o != ctl && o.Bounds.IntersectsWith(ctl.Bounds));
                }
            }
            frm.Close();
        }
    }
}
