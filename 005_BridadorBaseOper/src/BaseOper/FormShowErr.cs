/*
 * Shows a modal prompt that lists property-check errors in a read-only memo and asks whether to
 * edit those properties again. The caller sets the text with SetErrText after construction and
 * before showing the form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 属性错误提示窗口
    /// </summary>
    public partial class FormShowErr : DevExpress.XtraEditors.XtraForm
    {
        public FormShowErr()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 设置错误提示文本
        /// </summary>
        /// <param name="strErrText"></param>
        public void SetErrText(string strErrText)
        {
            // The text box is read-only, so this is the only way the error list gets filled.
            this.memoEdit1.Text = strErrText;
        }

        protected override void Dispose(bool disposing)
        {
            // components starts as null and InitializeComponent never assigns it, so here only the
            // base class disposal does any work; the child controls are released through the
            // form's Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.ComponentModel.IContainer components = null;
        #region Designer generated code

        /// <summary>
        /// 是 closes the dialog with DialogResult.Yes, meaning re-edit, and 否 returns
        /// DialogResult.No. Callers should read the result of ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // memoEdit1
            // 
            this.memoEdit1.Location = new System.Drawing.Point(14, 14);
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Properties.ReadOnly = true;
            this.memoEdit1.Size = new System.Drawing.Size(426, 322);
            this.memoEdit1.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(14, 343);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(126, 14);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "是否重新编辑这些属性?";
            // 
            // simpleButton1
            // 
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.simpleButton1.Location = new System.Drawing.Point(258, 343);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(87, 27);
            this.simpleButton1.TabIndex = 0;
            this.simpleButton1.Text = "是";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnCancel.Location = new System.Drawing.Point(352, 343);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "否";
            // 
            // FormShowErr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 386);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.memoEdit1);
            this.Name = "FormShowErr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "属性检查提示";
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
