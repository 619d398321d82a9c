/*
 * Read-only grid comparing the attribute values of two features side by side. There is one row per
 * field of the first feature; fields listed in lstErrFld are shown in red. The column headers
 * carry each feature's OID.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 两个图元的属性对照窗口，值不同的字段以红色显示
    /// </summary>
    public class FormAttCompare : XtraForm
    {
        /// <summary>
        /// Filled completely in the constructor and never rebuilt, so the form shows a snapshot of
        /// the dictionaries it was given.
        /// </summary>
        private DataGridView m_grid = new DataGridView();

        /// <param name="pair1">图元1的OID与字段值</param>
        /// <param name="pair2">图元2的OID与字段值</param>
        /// <param name="lstErrFld">值不同的字段</param>
        public FormAttCompare(KeyValuePair<long, Dictionary<string, string>> pair1, KeyValuePair<long, Dictionary<string, string>> pair2, List<string> lstErrFld)
        {
            this.Text = "属性对比";
            this.Size = new Size(520, 420);
            this.StartPosition = FormStartPosition.CenterParent;
            m_grid.Dock = DockStyle.Fill;
            m_grid.ReadOnly = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_grid.Columns.Add("字段", "字段");
            m_grid.Columns.Add("值1", string.Format("图元{0}", pair1.Key));
            m_grid.Columns.Add("值2", string.Format("图元{0}", pair2.Key));
            // Rows come only from pair1's fields, so a field present only in pair2 never appears.
            foreach (KeyValuePair<string, string> kv in pair1.Value)
            {
                string strVal2 = null;
                // A field missing from pair2 leaves strVal2 null, which shows as an empty cell.
                pair2.Value.TryGetValue(kv.Key, out strVal2);
                int iRow = m_grid.Rows.Add(kv.Key, kv.Value, strVal2);
                // A null lstErrFld means no row is highlighted; matching is by exact field name.
                if (lstErrFld != null && lstErrFld.Contains(kv.Key))
                {
                    m_grid.Rows[iRow].DefaultCellStyle.ForeColor = Color.Red;
                }
            }
            this.Controls.Add(m_grid);
        }
    }
}
