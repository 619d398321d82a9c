/*
 * Option dialog for generating land-ownership regions: one check for keeping existing region
 * attributes, plus OK and Cancel. When the form closes, its DialogResult is copied to m_dlg, so
 * the caller can read the choice either from m_dlg or from the return value of ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 生成土地权属区的选项：是否保留原有权属区的属性
    /// </summary>
    public class Form_TDQSQ : XtraForm
    {
        /// <summary>关闭方式，取消时不生成</summary>
        public DialogResult m_dlg = DialogResult.Cancel;

        private CheckEdit m_chkOldSave = null;

        public Form_TDQSQ()
        {
            Text = "生成土地权属区";
            Size = new Size(280, 130);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_chkOldSave = new CheckEdit() { Text = "保留原有土地权属区属性", Checked = true, Dock = DockStyle.Top };
            SimpleButton btnOk = new SimpleButton() { Text = "确定", Dock = DockStyle.Right, DialogResult = DialogResult.OK };
            SimpleButton btnCancel = new SimpleButton() { Text = "取消", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            Panel panelBtn = new Panel() { Dock = DockStyle.Bottom, Height = 30 };
            panelBtn.Controls.Add(btnOk);
            panelBtn.Controls.Add(btnCancel);
            Controls.Add(m_chkOldSave);
            Controls.Add(panelBtn);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Closing through the window's close box leaves DialogResult as Cancel, so m_dlg
            // becomes OK only through the OK button or Enter.
            FormClosed += (s, e) => m_dlg = DialogResult;
        }

        /// <summary>是否保留原有属性</summary>
        public bool bOldSave
        {
            // Defaults to true because the check starts ticked.
            get { return m_chkOldSave.Checked; }
        }
    }
}
