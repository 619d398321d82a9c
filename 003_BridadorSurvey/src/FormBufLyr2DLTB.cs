/*
 * Modal dialog that lets the user pick one simple feature class and decide whether legend
 * parameters are changed. Callers read strURL and bModifyLegend after the dialog returns OK;
 * Cancel leaves them as they were.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FormBufLyr2DLTB : XtraForm
    {
        /// <summary>
        /// Null until OK is first clicked, then copied from the editor text on every OK click,
        /// including an empty one that is rejected.
        /// </summary>
        public string strURL = null;
        public bool bModifyLegend = true;
        public FormBufLyr2DLTB()
        {
            InitializeComponent();
        }

        private void buttonEditURL_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBOpenFileDialog dlg = new MapGIS.UI.Controls.GDBOpenFileDialog();

            dlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            dlg.Title = "请选择要与叠加处理的线状地物缓冲结果";

            dlg.Multiselect = false;

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            buttonEditURL.Text = dlg.FileName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            bModifyLegend = checkEditModifyLegend.Checked;
            strURL = buttonEditURL.Text;
            // Empty text keeps the dialog open, because DialogResult is set to OK only once a path
            // is present.
            if (strURL =="")
            {
                XtraMessageBox.Show("请选择要导入的缓冲结果!", "提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
