/*
 * Adds a button to FormShowErr, created on first use, that closes the dialog with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Bridador.BaseOper
{
    public partial class FormShowErr
    {
        private DevExpress.XtraEditors.SimpleButton btnGoto;

        /// <summary>
        /// 显示或隐藏“继续”按钮：它以 DialogResult.OK 关闭窗口（只有警告、可以继续时显示）
        /// </summary>
        public void SetGotoVisible(bool bVisible)
        {
            // Created only on the first call, so repeated calls just toggle visibility instead of
            // adding duplicate controls.
            if (this.btnGoto == null)
            {
                this.btnGoto = new DevExpress.XtraEditors.SimpleButton();
                // A button's DialogResult makes a click close a modally shown form with that
                // result, with no click handler needed.
                this.btnGoto.DialogResult = DialogResult.OK;
                this.btnGoto.Location = new Point(164, 343);
                this.btnGoto.Size = new Size(87, 27);
                this.btnGoto.Text = "继续";
                this.Controls.Add(this.btnGoto);
            }
            this.btnGoto.Visible = bVisible;
        }
    }
}
