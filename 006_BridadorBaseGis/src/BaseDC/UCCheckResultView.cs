/*
 * Shows a check-result DataTable in a DevExpress grid with a three-item context menu whose Click
 * handlers the caller attaches. The helper methods read the focused row's OID columns, remove that
 * row, or rewrite OID values. They all work on the bound DataTable, so the grid shows the changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 检查结果表控件：行的 OID 为被检图层对象号，地类图斑OID 为对应图斑；右键菜单由调用方接事件
    /// </summary>
    public class UCCheckResultView : XtraUserControl
    {
        public UCCheckResultView(DataTable dt)
        {
            // The grid is bound straight to the caller's table, so removals and OID changes below
            // alter that same table.
            MainGridControl = new GridControl() { Dock = DockStyle.Fill };
            MainDataCheckResView = new GridView(MainGridControl);
            MainGridControl.MainView = MainDataCheckResView;
            MainGridControl.DataSource = dt;
            CompareItem = new ToolStripMenuItem("对比前后");
            DeleteItem = new ToolStripMenuItem("删除");
            DeleteLsydItem = new ToolStripMenuItem("删除临时用地");
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { CompareItem, DeleteItem, DeleteLsydItem });
            MainGridControl.ContextMenuStrip = menu;
            Controls.Add(MainGridControl);
        }

        public GridControl MainGridControl { get; private set; }
        public GridView MainDataCheckResView { get; private set; }
        public ToolStripMenuItem CompareItem { get; private set; }
        public ToolStripMenuItem DeleteItem { get; private set; }
        public ToolStripMenuItem DeleteLsydItem { get; private set; }

        /// <summary>
        /// 当前行的被检对象号(无行为 -1)，lOldOid 为其地类图斑对象号
        /// </summary>
        public long GetMainOid(ref long lOldOid)
        {
            // With no focused row the method returns -1 and leaves lOldOid as the caller passed
            // it.
            DataRow row = MainDataCheckResView.GetFocusedDataRow();
            if (row == null)
            {
                return -1;
            }
            // lOldOid is -1 when the table has no 地类图斑OID column or the value is NULL.
            lOldOid = row.Table.Columns.Contains("地类图斑OID") && row["地类图斑OID"] != DBNull.Value ? Convert.ToInt64(row["地类图斑OID"]) : -1;
            // Unlike 地类图斑OID, the OID column is read without a presence check, so the table must
            // contain it.
            return row["OID"] == DBNull.Value ? -1 : Convert.ToInt64(row["OID"]);
        }

        /// <summary>
        /// 删去当前行
        /// </summary>
        public void removeCurDataRow()
        {
            DataRow row = MainDataCheckResView.GetFocusedDataRow();
            if (row != null)
            {
                // Removing the row from its table and then refreshing keeps the grid in step with
                // the data.
                row.Table.Rows.Remove(row);
                MainDataCheckResView.RefreshData();
            }
        }

        /// <summary>
        /// 被检对象改号后，表中旧号改为新号
        /// </summary>
        public void UpdateOldOidToNewOid(long lOldOid, long lNewOid)
        {
            DataTable dt = MainGridControl.DataSource as DataTable;
            // A data source that is not a DataTable changes nothing; rows with a NULL OID are
            // skipped and every row holding the old number is renumbered.
            foreach (DataRow row in dt == null ? new DataRow[0] : dt.Rows.Cast<DataRow>().Where(r => r["OID"] != DBNull.Value && Convert.ToInt64(r["OID"]) == lOldOid))
            {
                row["OID"] = lNewOid;
            }
        }
    }
}
