/*
 * Modal dialog that asks how to take a point on a snapped line: a method, a distance, a ratio, and
 * whether to add the point to that line. It has only an OK button, and the caller reads the
 * properties after ShowDialog. The text fields are parsed only when read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 在捕捉到的线上取点的方式：1 垂足，2 线段中点，3 线上最近点，4 距起点的距离，5 按长度比例
    /// </summary>
    public class CapPntForm : XtraForm
    {
        private ComboBox m_cmbMethod = null;
        private TextEdit m_txtDistance = null;
        private TextEdit m_txtRatio = null;
        private CheckEdit m_chkAddPnt = null;

        public CapPntForm()
        {
            Text = "捕捉点";
            Size = new Size(300, 200);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            m_cmbMethod = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            m_cmbMethod.Items.AddRange(new object[] { "垂足", "线段中点", "线上最近点", "距起点距离", "长度比例" });
            // Preselects the first method, so SnapMethod is 1 by default.
            m_cmbMethod.SelectedIndex = 0;
            m_txtDistance = new TextEdit() { Dock = DockStyle.Fill, EditValue = "0" };
            m_txtRatio = new TextEdit() { Dock = DockStyle.Fill, EditValue = "0.5" };
            m_chkAddPnt = new CheckEdit() { Text = "在母线上加点", Checked = true };
            panel.Controls.Add(new Label() { Text = "取点方式", AutoSize = true }, 0, 0);
            panel.Controls.Add(m_cmbMethod, 1, 0);
            panel.Controls.Add(new Label() { Text = "距离", AutoSize = true }, 0, 1);
            panel.Controls.Add(m_txtDistance, 1, 1);
            panel.Controls.Add(new Label() { Text = "比例(0~1)", AutoSize = true }, 0, 2);
            panel.Controls.Add(m_txtRatio, 1, 2);
            panel.Controls.Add(m_chkAddPnt, 1, 3);
            // The button closes the dialog with OK, and AcceptButton lets Enter do the same.
            SimpleButton btnOk = new SimpleButton() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(panel);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }

        /// <summary>取点方式(1~5)</summary>
        public int SnapMethod
        {
            // Maps list positions 0 to 4 onto methods 1 to 5; for example, 线上最近点 at position 2
            // gives 3.
            get { return m_cmbMethod.SelectedIndex + 1; }
        }

        /// <summary>距线起点的距离</summary>
        public double Distance
        {
            get { return ParseDouble(m_txtDistance.Text); }
        }

        /// <summary>占线长的比例</summary>
        public double Ratio
        {
            // Not range checked: "1.5" returns 1.5.
            get { return ParseDouble(m_txtRatio.Text); }
        }

        /// <summary>是否同时在被捕捉的线上加点</summary>
        public bool AddPntOnGeneratrix
        {
            get { return m_chkAddPnt.Checked; }
        }

        private static double ParseDouble(string strVal)
        {
            double dVal = 0;
            // TryParse leaves 0 on failure, so empty or invalid text reads as 0, and parsing uses
            // the current culture.
            double.TryParse(strVal, out dVal);
            return dVal;
        }
    }
}
