/*
 * Describes a batch of work items and shows a window that runs them one after another. Each
 * ProcessItemInfo carries a delegate, its argument and a log list. The delegate receives the item
 * itself, so it can set EnumProgressStatus and append log entries, which the window shows once the
 * delegate returns. Execution happens on the UI thread as soon as the window is first shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 进度项状态
    /// </summary>
    public enum EnumProgressStatus
    {
        Default = 0,
        WaitExecute,
        Success,
        Fail,
        ExecuteSucceeded,
        ExecuteWarning,
        ExecuteError,
    }

    /// <summary>
    /// 进度日志类别
    /// </summary>
    public enum EnumProgressLogType
    {
        Info = 0,
        Fail,
        Exception,
    }

    /// <summary>
    /// 一条进度日志
    /// </summary>
    public class ProgressLogInfo
    {
        public EnumProgressLogType EnumLogType { get; set; }
        public string StrLog { get; set; }
    }

    /// <summary>
    /// 一个进度项：由 FuncDelegate(ObjectValue, 本项) 执行
    /// </summary>
    public class ProcessItemInfo
    {
        /// <summary>
        /// Created with the item and never replaced, so LstLogInfo always returns the same list;
        /// AppendLogInfo ignores null entries.
        /// </summary>
        private List<ProgressLogInfo> m_lstLog = new List<ProgressLogInfo>();

        public string StrItemName { get; set; }
        public string StrExecutingDescription { get; set; }
        public object ObjectValue { get; set; }
        public EnumProgressStatus EnumProgressStatus { get; set; }
        public Func<object, ProcessItemInfo, bool> FuncDelegate { get; set; }

        public List<ProgressLogInfo> LstLogInfo
        {
            get { return m_lstLog; }
        }

        public void AppendLogInfo(ProgressLogInfo logInfo)
        {
            if (logInfo != null)
            {
                m_lstLog.Add(logInfo);
            }
        }
    }

    /// <summary>
    /// 进度窗：显示后依次执行各项，列出状态与日志
    /// </summary>
    public class ProgressControler : Form
    {
        private List<ProcessItemInfo> m_lstItem;
        private bool m_bCloseWhenDone;
        private ListView m_listView = new ListView();

        /// <param name="bCloseWhenDone">全部成功后自动关闭</param>
        public ProgressControler(string strTitle, List<ProcessItemInfo> lstItem, bool bCloseWhenDone)
        {
            Text = strTitle;
            // A null list is treated as empty, which shows an empty window.
            m_lstItem = lstItem ?? new List<ProcessItemInfo>();
            m_bCloseWhenDone = bCloseWhenDone;
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            m_listView.Dock = DockStyle.Fill;
            m_listView.View = View.Details;
            m_listView.Columns.Add("项", 180);
            m_listView.Columns.Add("状态", 120);
            m_listView.Columns.Add("日志", 320);
            Controls.Add(m_listView);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            bool bAllOk = true;
            foreach (ProcessItemInfo item in m_lstItem)
            {
                ListViewItem lvi = m_listView.Items.Add(item.StrItemName);
                // The status column first shows the executing description, which is replaced by
                // the status name once the item finishes.
                lvi.SubItems.Add(item.StrExecutingDescription);
                lvi.SubItems.Add("");
                // Lets the new row paint before the delegate blocks the UI thread.
                Application.DoEvents();
                // An item without a delegate counts as failed; the delegate's return value, not
                // its status, decides success.
                bool bOk = item.FuncDelegate != null && item.FuncDelegate(item.ObjectValue, item);
                bAllOk &= bOk;
                // Shows the enum name the delegate left, or Default if it set none.
                lvi.SubItems[1].Text = item.EnumProgressStatus.ToString();
                lvi.SubItems[2].Text = string.Join("; ", item.LstLogInfo.ConvertAll(l => l.StrLog));
                if (!bOk)
                {
                    lvi.ForeColor = Color.Red;
                }
            }
            // The window closes by itself only if every item succeeded and auto-close was
            // requested; otherwise it stays open with failed rows in red.
            if (bAllOk && m_bCloseWhenDone)
            {
                Close();
            }
        }
    }
}
