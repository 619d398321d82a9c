/*
 * Read-only grid window for listing problem features from a DataTable given to SetData, centred on
 * its parent.
 */
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.GISControlClr
{
    /// <summary>
    /// 列出有问题的图元(表格)
    /// </summary>
    public class FormPickError : XtraForm
    {
        /// <summary>
        /// Turning off user-added rows keeps the empty new-row line out of the list.
        /// </summary>
        private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public FormPickError(string strTitle)
        {
            Text = strTitle;
            Width = 600;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(m_grid);
        }

        /// <summary>
        /// 显示表dt；bAutoSize时按内容调整列宽
        /// </summary>
        public void SetData(DataTable dt, bool bAutoSize)
        {
            m_grid.DataSource = dt;
            // AllCells sizes each column to its widest cell including the header; None keeps fixed
            // widths.
            m_grid.AutoSizeColumnsMode = bAutoSize ? DataGridViewAutoSizeColumnsMode.AllCells : DataGridViewAutoSizeColumnsMode.None;
        }
    }
}
