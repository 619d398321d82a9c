/*
 * Shows a summary result table read from a database path, exports it to an .xls file beside that
 * database, or opens a folder two levels up from it. The load handler fills the shared table that
 * the export thread reads later. The export path is set on that thread and checked once the
 * progress dialog returns.
 */
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 汇总结果查看窗口
    /// </summary>
    public partial class FrmStatResult : DevExpress.XtraEditors.XtraForm
    {
        string m_strDbPath = "";
        DataTable m_dt = null;
        string m_strExcelPath = "";

        public FrmStatResult(string strDbPath)
        {
            m_strDbPath = strDbPath;
            InitializeComponent();
        }

        private void FrmStatResult_Load(object sender, EventArgs e)
        {
            m_dt = new DataTable();
            UserDefinedStatOper UDS = new UserDefinedStatOper();
            // This result replaces the empty table made just above. A null or empty result leaves
            // the grid unbound, so a later export shows its own empty-table message.
            m_dt = UDS.GetResultTab(m_strDbPath);
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("汇总结果为空，请检查!");
                return;
            }
            gridControl_ResultTbl.DataSource = m_dt;
            for (int i = 0; i < gridView_ResultTbl.Columns.Count; i++)
            {
                gridView_ResultTbl.Columns[i].MinWidth = 5;
            }
        }

        //完成
        private void Btn_OK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        private void Btn_OutPutExcel_Click(object sender, EventArgs e)
        {
            Thread pThread = new Thread(new ParameterizedThreadStart(ThreadOutPutExcel));
            // The progress dialog receives the unstarted thread, and ShowDialog blocks until it
            // closes. That is why the file check below runs after ThreadOutPutExcel.
            FormProgress pProgress = new FormProgress("导出Excel表格", pThread, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在导出表格...");
            pProgress.ShowDialog();
            // Success is judged only by a file existing at the path the thread computed.
            if (System.IO.File.Exists(m_strExcelPath))
            {
                if (DevExpress.XtraEditors.XtraMessageBox.Show("导出成功，是否打开?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start(m_strExcelPath);
                }
            }
        }

        //线程导出Execel
        private void ThreadOutPutExcel(object para)
        {
            // For example, "C:\r\s\t.db" gives "C:\r\s\汇总表格.xls". A path without a backslash makes
            // LastIndexOf return -1, and Substring then throws.
            m_strExcelPath = m_strDbPath.Substring(0, m_strDbPath.LastIndexOf("\\")) + "\\汇总表格.xls";
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("表格为空，请检查！");
                return;
            }
            BaseOperate.ExportToExcel(m_dt, "汇总数据", m_strExcelPath);
        }

        /// <summary>
        /// 打开成果目录
        /// </summary>
        private void Btn_OpenResultPath_Click(object sender, EventArgs e)
        {
            // Each step drops one trailing segment: "C:\r\s\t.db" becomes "C:\r\s" and then
            // "C:\r".
            string strDirPath = m_strDbPath.Substring(0, m_strDbPath.LastIndexOf("\\"));   //去除汇总
            strDirPath = strDirPath.Substring(0, strDirPath.LastIndexOf("\\")); //去除Database
            if (!Directory.Exists(strDirPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("成果目录不存在！");
                return;
            }
            System.Diagnostics.Process.Start("explorer.exe", strDirPath);
        }
    }
}
