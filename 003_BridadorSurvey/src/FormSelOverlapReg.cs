/*
 * Dialog listing overlap blocks in a grid so the user can tick which ones the new region covers.
 * SetRegInfoLst must be called to fill the rows. On 确定 the ticks are written back into the bCover
 * fields of the same list objects, which GetRegInfoLst then returns. Row i always matches list
 * item i, because rows are added in list order and the grid allows no adding or deleting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 选择新区覆盖哪些相交块：每块一行，勾选"覆盖"的块并入新区
    /// </summary>
    public class FormSelOverlapReg : XtraForm
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the bCover updates are visible to the
        /// caller.
        /// </summary>
        private List<OverlapRegInfo> m_lstRegInfo = new List<OverlapRegInfo>();
        private DataGridView m_grid = null;

        public FormSelOverlapReg()
        {
            Text = "选择覆盖的图斑";
            Size = new Size(620, 360);
            StartPosition = FormStartPosition.CenterParent;
            m_grid = new DataGridView() { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            m_grid.Columns.Add(new DataGridViewCheckBoxColumn() { HeaderText = "覆盖", Width = 50 });
            foreach (string strCol in new string[] { "原图斑OID", "原地类编码", "原地类名称", "新地类编码", "新地类名称", "面积" })
            {
                m_grid.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = strCol, ReadOnly = true });
            }
            SimpleButton btnOk = new SimpleButton() { Text = "确定", Dock = DockStyle.Right, DialogResult = DialogResult.OK };
            SimpleButton btnCancel = new SimpleButton() { Text = "取消", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            Panel panelBtn = new Panel() { Dock = DockStyle.Bottom, Height = 30 };
            panelBtn.Controls.Add(btnOk);
            panelBtn.Controls.Add(btnCancel);
            Controls.Add(m_grid);
            Controls.Add(panelBtn);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnOk.Click += (s, e) =>
            {
                // EndEdit commits a checkbox that is still being edited; otherwise the last click
                // could be missed.
                m_grid.EndEdit();
                for (int i = 0; i < m_lstRegInfo.Count && i < m_grid.Rows.Count; i++)
                {
                    // Convert.ToBoolean turns a null cell into false.
                    m_lstRegInfo[i].bCover = Convert.ToBoolean(m_grid.Rows[i].Cells[0].Value);
                }
            };
        }

        /// <summary>
        /// 设置相交块列表(按列表顺序显示)
        /// </summary>
        public void SetRegInfoLst(List<OverlapRegInfo> lstRegInfo)
        {
            m_lstRegInfo = lstRegInfo ?? new List<OverlapRegInfo>();
            m_grid.Rows.Clear();
            foreach (OverlapRegInfo info in m_lstRegInfo)
            {
                // An lOidOrg of zero or less is shown as 空白, marking a block with no original
                // feature.
                m_grid.Rows.Add(info.bCover, info.lOidOrg > 0 ? info.lOidOrg.ToString() : "空白", info.strDLBMOrg, info.strDLMCOrg, info.strDLBMNew, info.strDLMCNew, info.dArea);
            }
        }

        /// <summary>
        /// 相交块列表，bCover 为确定时的勾选
        /// </summary>
        public List<OverlapRegInfo> GetRegInfoLst()
        {
            return m_lstRegInfo;
        }
    }
}
