/*
 * Shows a DataTable of errors in a read-only grid above an "输出图形" button. The caller fills the
 * grid through SetData and handles the button's Click itself through ButtonOutGeom.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 错误信息列表窗：表格列出错误，"输出图形"按钮由调用方接事件
    /// </summary>
    public class FormMultiError : XtraForm
    {
        private DataGridView m_grid = new DataGridView() { Dock = DockStyle.Fill, ReadOnly = true };

        public FormMultiError(string strTitle)
        {
            Text = strTitle;
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            ButtonOutGeom = new Button() { Text = "输出图形", Dock = DockStyle.Bottom };
            Controls.Add(m_grid);
            Controls.Add(ButtonOutGeom);
        }

        /// <summary>
        /// Exposed so the caller can attach its own Click handler; the form never handles the
        /// click.
        /// </summary>
        public Button ButtonOutGeom { get; private set; }

        /// <summary>
        /// 显示错误表；bDisButton 为真时停用输出图形按钮
        /// </summary>
        public void SetData(DataTable dt, bool bDisButton)
        {
            m_grid.DataSource = dt;
            // Passing true leaves the table visible but stops the button from being clicked.
            ButtonOutGeom.Enabled = !bDisButton;
        }
    }
}
