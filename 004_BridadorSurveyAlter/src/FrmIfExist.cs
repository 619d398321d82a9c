/*
 * Shows a message in a Yes/No dialog with an apply-to-all checkbox that callers can read. The
 * answer is stored both in DialogResult and in the static bCover, which all instances share.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    public partial class FrmIfExist : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Static, so it keeps the last answer across dialogs until another button click changes
        /// it.
        /// </summary>
        public static bool bCover = false;
        public FrmIfExist(string strMessage, bool bApplyToAll)
        {
            InitializeComponent();
            this.checkEditApplyToAll.CheckState = bApplyToAll? CheckState.Checked : CheckState.Unchecked;
            this.lblText.Text = strMessage;
        }

        private void btYES_Click(object sender, EventArgs e)
        {
            bCover = true;
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void btNO_Click(object sender, EventArgs e)
        {
            bCover = false;
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void FrmIfExist_Load(object sender, EventArgs e)
        {

        }
    }
}
