/*
 * Read-only grid window that shows a caller-given table under a caller-given title. The DataTable
 * is bound directly as the grid's data source, so later changes the caller makes to it show in the
 * grid. Editing in the grid is turned off.
 */
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Bridador.Survey
{
    /// <summary>
    /// 地类编码对照表查看窗口：标题和表由调用者给出，只读显示
    /// </summary>
    public class FrmDlbmView : DevExpress.XtraEditors.XtraForm
    {
        private GridControl m_gridControl = null;
        private GridView m_gridView = null;

        public FrmDlbmView(string strTitle, DataTable dtDlbm)
        {
            this.Text = strTitle;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Size = new System.Drawing.Size(640, 480);
            m_gridView = new GridView();
            m_gridView.OptionsBehavior.Editable = false;
            m_gridControl = new GridControl();
            m_gridControl.Dock = DockStyle.Fill;
            m_gridControl.MainView = m_gridView;
            m_gridControl.DataSource = dtDlbm;
            this.Controls.Add(m_gridControl);
        }
    }
}
