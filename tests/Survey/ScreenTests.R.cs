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
            FormAlterDl.m_AlterType = Bridador.BaseSurvey.EnumAddDLTBType.Unknown;
            Form frmShown = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                frmShown = Application.OpenForms.OfType<FormAlterDl>().FirstOrDefault();
                if (frmShown != null)
                {
                    timer.Stop();
                    Click(Member<Control>(frmShown, "simpleButton1"));
                }
            };
            timer.Start();
            Click(frmMain.Controls.OfType<Button>().Single(b => b.Text == "运行"));
            timer.Dispose();
            Assert.Equal(Bridador.BaseSurvey.EnumAddDLTBType.GD, FormAlterDl.m_AlterType);
            Assert.False(frmShown.Visible);
            Assert.Empty(Application.OpenForms.OfType<FormAlterDl>());
            frmMain.Close();
        }
    }
}
