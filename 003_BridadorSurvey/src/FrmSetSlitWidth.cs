/*
 * Edits the shared static FHDMOper.dSlitWidth. Loading the form shows the current value, and Save
 * writes a new value only if it is a positive number.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 设置吸附宽度窗口。
    /// </summary>
    public partial class FrmSetSlitWidth : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public FrmSetSlitWidth()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 保存吸附宽度。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string sWidth = textEdit1.Text;
            if (string.IsNullOrWhiteSpace(sWidth))
            {
                XtraMessageBox.Show("请填写吸附宽度！");
                return;
            }

            double dWidth = 0;
            // If parsing fails, dWidth stays 0, so text such as "abc" is rejected by the
            // positive-value check below.
            double.TryParse(sWidth, out dWidth);
            if (dWidth <= 0)
            {
                XtraMessageBox.Show("请设置正确吸附宽度！");
                return;
            }
            // The form closes only after a valid value is stored; with invalid input it stays
            // open.
            FHDMOper.dSlitWidth = dWidth;
            this.Close();
        }

        /// <summary>
        /// 设置上一次设定的宽度。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void FrmSetSlitWidth_Load(object sender, EventArgs e)
        {
            // The value shown is the current static value, so it persists across openings of the
            // form within the process.
            textEdit1.Text = FHDMOper.dSlitWidth.ToString();
        }
    }
}
