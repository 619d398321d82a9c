/*
 * Collects the inputs needed to bring an offline project back in: import type, vector file,
 * project database, target database address and activity name. OK and Cancel set DialogResult, and
 * the caller then reads the trimmed values through the properties. AddRow builds each input row
 * and adds a browse button, which fills the text box from an OpenFileDialog, whenever a file
 * filter is given.
 */
using System;
using System.Windows.Forms;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 借入（导回）离线项目：选择矢量文件、离线项目库、入库地址、变更动作名与导入类型
    /// </summary>
    public class FrmLendingInPrj : Form
    {
        private TextBox m_txtFile = new TextBox();
        private TextBox m_txtMdb = new TextBox();
        private TextBox m_txtDBUrl = new TextBox();
        private TextBox m_txtActName = new TextBox();
        private ComboBox m_cmbType = new ComboBox();

        public FrmLendingInPrj()
        {
            Text = "借入项目";
            Width = 520;
            Height = 260;
            StartPosition = FormStartPosition.CenterParent;
            // The layout has three columns: a 100-pixel label column, a stretching input column
            // and a 40-pixel column for browse buttons. Rows 0 to 4 hold the inputs and row 5
            // holds the buttons.
            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 6 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            m_cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The enum values themselves are the items, so SelectedItem can be cast straight back
            // to enumImportPrjType in EImportPrjType.
            m_cmbType.Items.AddRange(new object[] { enumImportPrjType.GTSD_DB, enumImportPrjType.EN_IMPTPRJ_CAD });
            // DropDownList rules out free text, and index 0 preselects the first type, so
            // SelectedItem already has a value before the user touches the combo.
            m_cmbType.SelectedIndex = 0;
            AddRow(panel, 0, "导入类型", m_cmbType, null);
            AddRow(panel, 1, "矢量文件", m_txtFile, "所有文件|*.*");
            AddRow(panel, 2, "项目库", m_txtMdb, "项目库|*.mdb;*.accdb|所有文件|*.*");
            AddRow(panel, 3, "入库地址", m_txtDBUrl, null);
            AddRow(panel, 4, "变更动作", m_txtActName, null);
            // The DialogResult on each button closes a form shown with ShowDialog and reports
            // which button was pressed; AcceptButton and CancelButton tie Enter and Esc to them.
            Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            // Right-to-left flow puts the first added button, Cancel, at the far right, with OK to
            // its left.
            FlowLayoutPanel btns = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            btns.Controls.Add(btnCancel);
            btns.Controls.Add(btnOk);
            panel.Controls.Add(btns, 0, 5);
            panel.SetColumnSpan(btns, 3);
            Controls.Add(panel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void AddRow(TableLayoutPanel panel, int iRow, string strLabel, Control ctrl, string strFilter)
        {
            ctrl.Dock = DockStyle.Fill;
            panel.Controls.Add(new Label { Text = strLabel, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft }, 0, iRow);
            panel.Controls.Add(ctrl, 1, iRow);
            // Rows with a null filter (import type, address and activity name) get no browse
            // button, so column 2 stays empty there.
            if (strFilter != null)
            {
                Button btn = new Button { Text = "...", Dock = DockStyle.Fill };
                // The lambda captures this row's ctrl and strFilter, so each button fills its own
                // text box with its own filter.
                btn.Click += (s, e) =>
                {
                    using (OpenFileDialog dlg = new OpenFileDialog { Filter = strFilter })
                    {
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            // Only an OK result changes the text; cancelling the file dialog keeps
                            // whatever was typed.
                            ctrl.Text = dlg.FileName;
                        }
                    }
                };
                panel.Controls.Add(btn, 2, iRow);
            }
        }

        /// <summary>
        /// 矢量文件
        /// </summary>
        public string StrFilePath { get { return m_txtFile.Text.Trim(); } }
        /// <summary>
        /// 离线项目库
        /// </summary>
        public string StrMdbPath { get { return m_txtMdb.Text.Trim(); } }
        /// <summary>
        /// 入库地址（CAD转换的目标库）
        /// </summary>
        public string StrDBUrl { get { return m_txtDBUrl.Text.Trim(); } }
        /// <summary>
        /// 变更动作名
        /// </summary>
        public string StrActName { get { return m_txtActName.Text.Trim(); } }
        /// <summary>
        /// 导入类型
        /// </summary>
        public enumImportPrjType EImportPrjType { get { return (enumImportPrjType)m_cmbType.SelectedItem; } }
    }
}
