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
            Controls.Add(context.App.ActiveMapControl);
            Controls.Add(m_txtResult);
            Controls.Add(m_lstJobs);
            Controls.Add(btnRun);
        }

        private void RunSelected()
        {
            StartJob job = m_lstJobs.SelectedItem as StartJob;
            if (job == null)
            {
                return;
            }
            try
            {
                object objResult = job.Run(m_context);
                Form frm = objResult as Form;
                if (frm != null)
                {
                    frm.ShowDialog(this);
                }
                else
                {
                    m_txtResult.Text = Convert.ToString(objResult);
                }
            }
            catch (Exception ex)
            {
                m_txtResult.Text = ex.ToString();
            }
        }
    }
}
