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
        public void ZoomParamWindowLaysOutItsControlsApart()
        {
            // 缩放工具按F5打开的参数窗口：有标题，各控件在窗口（或其分组框）之内，互不重叠
            StartContext c;
            Form frm = OpenB("调查界面:ChangeLineParamForm", out c);
            Assert.NotEqual("", frm.Text);
            foreach (Control parent in new Control[] { frm }.Concat(AlterActTests.AllControls(frm).OfType<DevExpress.XtraEditors.GroupControl>()))
            {
                List<Control> lstCtl = parent.Controls.Cast<Control>().ToList();
                Assert.NotEmpty(lstCtl);
                foreach (Control ctl in lstCtl)
                {
                    Assert.True(parent.DisplayRectangle.Contains(ctl.Bounds), ctl.Name + " " + ctl.Bounds + " 在 " + parent.Name + " " + parent.DisplayRectangle + " 之外");
                    Assert.DoesNotContain(lstCtl, o => o != ctl && o.Bounds.IntersectsWith(ctl.Bounds));
                }
            }
            frm.Close();
        }
    }
}
