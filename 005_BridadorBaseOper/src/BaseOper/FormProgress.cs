/*
 * Shows a dialog that starts a caller-supplied thread when first shown, then polls for progress
 * every 200 ms on the UI thread. Workers report through static setters that write shared fields
 * under a lock and raise a changed flag; each tick copies them to the label and bar only when the
 * flag is set. The ThreadStatus environment variable is a second channel for tip text. Once the
 * thread is no longer alive, the form either closes with OK or shows a finished state with a close
 * button. The progress fields are static and reset by each constructor, so they describe one
 * dialog at a time.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 进度窗口：显示时启动调用者给出的工作线程，线程结束后关闭。
    /// 工作线程用静态方法SetTipInfo、SetCurPerc、SetTotalVal、SetVal或环境变量ThreadStatus报告进度
    /// </summary>
    public class FormProgress : Form
    {
        /// <summary>
        /// Guards the static progress fields below, which are shared by all instances and by worker
        /// threads.
        /// </summary>
        private static readonly object m_lock = new object();
        private static string m_strTip = null;
        private static int m_nTotal = 100;
        private static int m_nVal = 0;
        /// <summary>
        /// Set by every setter and cleared by the timer tick after it applies the values, so
        /// unchanged state is not reapplied each tick.
        /// </summary>
        private static bool m_bChanged = false;

        private readonly Thread m_thread;
        private readonly object m_objParam;
        private readonly bool m_bAutoClose;
        /// <summary>
        /// Starts as the ThreadStatus value present at construction, so a value left over from an
        /// earlier run is not shown as new.
        /// </summary>
        private string m_strLastStatus;
        private Label m_lblTip;
        private ProgressBar m_bar;
        private Button m_btnClose;
        private System.Windows.Forms.Timer m_timer;

        public FormProgress(string strTitle, Thread thread)
            : this(strTitle, thread, null, true)
        {
        }

        /// <param name="strTitle">窗口标题</param>
        /// <param name="thread">未启动的工作线程</param>
        /// <param name="objParam">传给线程的参数（为null时无参启动）</param>
        /// <param name="bAutoClose">线程结束后是否自动关闭；否则显示完成并等待关闭</param>
        public FormProgress(string strTitle, Thread thread, object objParam, bool bAutoClose = true)
        {
            m_thread = thread;
            m_objParam = objParam;
            m_bAutoClose = bAutoClose;
            m_strLastStatus = Environment.GetEnvironmentVariable("ThreadStatus");
            // Resetting removes values left by a previous dialog. Setting m_bChanged makes the
            // first tick apply these defaults to the bar.
            lock (m_lock)
            {
                m_strTip = null;
                m_nTotal = 100;
                m_nVal = 0;
                m_bChanged = true;
            }
            Text = strTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // Without the control box the user cannot close the form while the thread runs; it is
            // enabled again only in the non-auto-close finish.
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 110);
            m_lblTip = new Label { Location = new Point(12, 12), Size = new Size(396, 36), Text = strTitle };
            m_bar = new ProgressBar { Location = new Point(12, 52), Size = new Size(396, 20), Minimum = 0, Maximum = 100 };
            m_btnClose = new Button { Location = new Point(333, 78), Size = new Size(75, 26), Text = "关闭", Visible = false };
            m_btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { m_lblTip, m_bar, m_btnClose });
            m_timer = new System.Windows.Forms.Timer { Interval = 200 };
            m_timer.Tick += OnTick;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reset before the thread starts, so a Fail left by an earlier run cannot be mistaken
            // for this one's result.
            FlowOper.SetCurFlowStatus(FlowOper.Success);
            // Only an unstarted thread is started. A thread the caller already started is just
            // watched until it ends.
            if (m_thread != null && m_thread.ThreadState == ThreadState.Unstarted)
            {
                if (m_objParam == null)
                {
                    m_thread.Start();
                }
                else
                {
                    m_thread.Start(m_objParam);
                }
            }
            m_timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            string strStatus = Environment.GetEnvironmentVariable("ThreadStatus");
            // Empty values and values equal to the last one shown are ignored, so the label is not
            // overwritten on every tick.
            if (!string.IsNullOrEmpty(strStatus) && strStatus != m_strLastStatus)
            {
                m_strLastStatus = strStatus;
                m_lblTip.Text = strStatus;
            }
            lock (m_lock)
            {
                if (m_bChanged)
                {
                    if (m_strTip != null)
                    {
                        // This runs after the environment-variable check, so in the same tick a
                        // changed tip from SetTipInfo wins over ThreadStatus.
                        m_lblTip.Text = m_strTip;
                    }
                    // Maximum is at least 1 and Value is clamped into range. For example,
                    // SetTotalVal(0) then SetVal(5) gives Maximum 1 and Value 1, and a negative
                    // value shows as 0.
                    m_bar.Maximum = Math.Max(1, m_nTotal);
                    m_bar.Value = Math.Max(0, Math.Min(m_nVal, m_bar.Maximum));
                    m_bChanged = false;
                }
            }
            // A null thread counts as finished, so the form completes on the first tick.
            if (m_thread == null || !m_thread.IsAlive)
            {
                m_timer.Stop();
                // A failure is only logged; with auto close the result is still DialogResult.OK.
                if (FlowOper.CurFlowStatus == FlowOper.Fail)
                {
                    DebugTool.yDebugStrTime(Text + "：执行失败");
                }
                if (m_bAutoClose)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    // The bar is filled and the close controls appear so the user closes the form
                    // manually.
                    m_bar.Value = m_bar.Maximum;
                    m_lblTip.Text = "完成";
                    m_btnClose.Visible = true;
                    ControlBox = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        public static void SetTipInfo(string strTip)
        {
            lock (m_lock)
            {
                m_strTip = strTip;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// 设置当前百分比（0～100）
        /// </summary>
        public static void SetCurPerc(int nPerc)
        {
            lock (m_lock)
            {
                // Setting a percentage also resets the total to 100, so later SetVal calls count
                // as percentages until SetTotalVal changes the total.
                m_nTotal = 100;
                m_nVal = nPerc;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// 设置进度总数
        /// </summary>
        public static void SetTotalVal(int nTotal)
        {
            lock (m_lock)
            {
                m_nTotal = nTotal;
                m_bChanged = true;
            }
        }

        /// <summary>
        /// 设置当前进度（相对SetTotalVal给出的总数）
        /// </summary>
        public static void SetVal(int nVal)
        {
            lock (m_lock)
            {
                m_nVal = nVal;
                m_bChanged = true;
            }
        }
    }
}
