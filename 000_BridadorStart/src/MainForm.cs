/*
 * Builds the interactive start window: every job from JobList in a list on the left, the host's
 * map control filling the rest, and a read-only result box and a run button along the bottom. A
 * double-click or the button runs the selected job with the shared StartContext. A form result is
 * shown modally and chained through SurveyJobs.AfterOk, any other result is written as text, and
 * exceptions are printed into the result box rather than ending the program.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.Start
{
    /// <summary>
    /// 主窗口：列出各部分的功能，打开或运行选中的一项
    /// </summary>
    public class MainForm : Form
    {
        private readonly StartContext m_context;
        private readonly ListBox m_lstJobs = new ListBox();
        private readonly TextBox m_txtResult = new TextBox();

        public MainForm(StartContext context, string strResult = "")
        {
            m_context = context;
            Text = "Bridador";
            Size = new Size(900, 600);
            m_lstJobs.Dock = DockStyle.Left;
            m_lstJobs.Width = 360;
            m_lstJobs.Items.AddRange(JobList.GetAll().ToArray());
            m_lstJobs.DoubleClick += (s, e) => RunSelected();
            Button btnRun = new Button { Text = "运行", Dock = DockStyle.Bottom };
            btnRun.Click += (s, e) => RunSelected();
            m_txtResult.Multiline = true;
            m_txtResult.ReadOnly = true;
            m_txtResult.ScrollBars = ScrollBars.Both;
            m_txtResult.Dock = DockStyle.Bottom;
            m_txtResult.Height = 160;
            m_txtResult.Text = strResult;
            // The map control is added first so that it is docked last: it takes only the space
            // left by the bottom-docked and left-docked controls added after it.
            Controls.Add(context.App.ActiveMapControl);
            Controls.Add(m_txtResult);
            Controls.Add(m_lstJobs);
            Controls.Add(btnRun);
        }

        private void RunSelected()
        {
            // The list holds only StartJob items, so the cast gives null only when nothing is
            // selected, and the click then does nothing.
            StartJob job = m_lstJobs.SelectedItem as StartJob;
            if (job == null)
            {
                return;
            }
            try
            {
                Present(job.Run(m_context));
            }
            catch (Exception ex)
            {
                m_txtResult.Text = ex.ToString();
            }
        }

        /// <summary>
        /// 显示功能的结果：窗体模态打开，以确定关闭后做其调用者的下一步，再显示其结果；文字写在结果框中
        /// </summary>
        private void Present(object objResult)
        {
            Form frm = objResult as Form;
            if (frm == null)
            {
                m_txtResult.Text = Convert.ToString(objResult);
                return;
            }
            frm.ShowDialog(this);
            // Present calls itself for each result AfterOk returns, so a chain of forms runs one
            // after another until AfterOk gives null or a non-form result, which ends up as text.
            object objNext = SurveyJobs.AfterOk(frm, m_context);
            if (objNext != null)
            {
                Present(objNext);
            }
        }
    }
}
