/*
 * Shows a vector class's attributes in a read-only DataGridView bound to a DataTable. The table
 * has a long OID column plus one string column per field, and one row per record in the record
 * set. When the grid's current row changes, the OID is read back from the bound DataRowView and
 * sent in AttSelRowEventArgs through AttSelRowChanged.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 属性表选中行变化参数：oid 为该行图元的OID
    /// </summary>
    public class AttSelRowEventArgs : EventArgs
    {
        public AttSelRowEventArgs(long lOid)
        {
            oid = lOid;
        }

        /// <summary>
        /// It is 0 when the selected grid row has no bound DataRowView.
        /// </summary>
        public long oid;
    }

    /// <summary>
    /// 属性表控件：列出记录集的OID与各字段，选中行变化时发出 AttSelRowChanged
    /// </summary>
    public class AttControl : UserControl
    {
        private const string m_strOidCol = "OID";
        /// <summary>
        /// Single, full-row selection means CurrentRow is the only selected record.
        /// </summary>
        private DataGridView m_grid = new DataGridView()
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false
        };

        /// <summary>
        /// 当前选中行变化
        /// </summary>
        public event EventHandler<AttSelRowEventArgs> AttSelRowChanged;

        public AttControl()
        {
            Controls.Add(m_grid);
            m_grid.SelectionChanged += m_grid_SelectionChanged;
        }

        /// <summary>
        /// 显示类的属性表；rcdSet 为 null 时只列字段，不列记录
        /// </summary>
        public void SetXCls(IVectorCls vectCls, RecordSet rcdSet)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(m_strOidCol, typeof(long));
            Fields flds = vectCls == null ? null : vectCls.Fields;
            int nFld = flds == null ? 0 : flds.Count;
            for (int i = 0; i < nFld; i++)
            {
                string strName = flds.GetItem(i).FieldName;
                // Repeated field names share one column; the row loop writes every field, so the
                // last field of that name supplies the value.
                if (!dt.Columns.Contains(strName))
                {
                    dt.Columns.Add(strName, typeof(string));
                }
            }

            if (rcdSet != null)
            {
                // Reading starts from the first record even if the set was already walked, and the
                // cursor ends at EOF.
                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    DataRow row = dt.NewRow();
                    row[m_strOidCol] = rcdSet.CurrentID;
                    Record rcd = rcdSet.Att;
                    // When a record has no attributes, its row holds only the OID and the other
                    // cells stay empty.
                    for (int i = 0; rcd != null && i < nFld; i++)
                    {
                        string strName = flds.GetItem(i).FieldName;
                        row[strName] = rcd.GetFldToStr(strName) ?? "";
                    }
                    dt.Rows.Add(row);
                    rcdSet.MoveNext();
                }
            }
            // Replacing DataSource rebinds the whole grid and can move the current row, which
            // raises SelectionChanged.
            m_grid.DataSource = dt;
        }

        private void m_grid_SelectionChanged(object sender, EventArgs e)
        {
            DataGridViewRow row = m_grid.CurrentRow;
            // Nothing is sent when no row is current or no handler is attached.
            if (row == null || AttSelRowChanged == null)
                return;
            DataRowView rowView = row.DataBoundItem as DataRowView;
            long lOid = rowView == null ? 0 : Convert.ToInt64(rowView[m_strOidCol]);
            AttSelRowChanged(this, new AttSelRowEventArgs(lOid));
        }
    }
}
