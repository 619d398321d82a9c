/*
 * Checks that running a job from the main window shows FormAlterDl modally, and that a button
 * which only sets DialogResult closes it so the run returns to the main window. The dialog blocks
 * the click on "运行", so a timer is started first; its ticks run inside the dialog's message loop,
 * find the modal form and click its button. ClickAt sends a left-button press and release to the
 * innermost visible control under a point.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.SurveyAlter;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void StartOpensAScreenModalSoItsDialogButtonClosesIt()
        {
            // 主窗口中选“变更窗口 FormAlterDl”，点“运行”；打开的窗口中点“耕地”（按钮只设DialogResult）：窗口关闭，主窗口继续
            StartContext c = NewSample();
            MainForm frmMain = new MainForm(c);
            frmMain.Show();
            ListBox lstJobs = Member<ListBox>(frmMain, "m_lstJobs");
            lstJobs.SelectedItem = lstJobs.Items.Cast<StartJob>().First(j => j.Part == "变更窗口" && j.Name == "FormAlterDl");
            // The static type is reset first, so GD at the end can only come from the button's
            // click.
            FormAlterDl.m_AlterType = Bridador.BaseSurvey.EnumAddDLTBType.Unknown;
            Form frmShown = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                frmShown = Application.OpenForms.OfType<FormAlterDl>().FirstOrDefault(f => f.Modal);
                if (frmShown != null)
                {
                    // Stopped before clicking so that a later tick cannot click a second time.
                    timer.Stop();
                    Click(Member<Control>(frmShown, "simpleButton1"));
                }
            };
            timer.Start();
            // Returns only after the modal dialog has closed, because the timer clicks its button
            // from within the dialog's loop.
            Click(frmMain.Controls.OfType<Button>().Single(b => b.Text == "运行"));
            timer.Dispose();
            Assert.Equal(Bridador.BaseSurvey.EnumAddDLTBType.GD, FormAlterDl.m_AlterType);
            Assert.False(frmShown.Visible);
            frmMain.Close();
        }

        /// <summary>
        /// 如用户以鼠标左键点击ctrl上的点pt：按下与抬起的窗口消息交给该处最里层的可见控件自己的鼠标处理
        /// </summary>
        internal static void ClickAt(Control ctrl, Point pt)
        {
            // Each step makes pt relative to the child below it, e.g. (30,20) over a child at
            // (10,5) becomes (20,15), until no visible child is left.
            for (Control k = ctrl.GetChildAtPoint(pt, GetChildAtPointSkip.Invisible); k != null; ctrl = k, k = ctrl.GetChildAtPoint(pt, GetChildAtPointSkip.Invisible))
            {
                pt.Offset(-k.Left, -k.Top);
            }
            // Y goes in the high word and X in the low word; wParam 1 marks the left button as
            // down.
            IntPtr lParam = (IntPtr)((pt.Y << 16) | pt.X);
            Send(ctrl, WM_LBUTTONDOWN, (IntPtr)1, lParam);
            // 按下时关闭了窗口的，抬起不再送到
            if (!ctrl.IsDisposed)
            {
                Send(ctrl, WM_LBUTTONUP, IntPtr.Zero, lParam);
            }
        }
    }
}
