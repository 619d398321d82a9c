namespace Bridador.Survey
{
    partial class FormMain
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnSelectStandardSfcls = new DevExpress.XtraEditors.ButtonEdit();
            this.btnSelectSfclses = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectStandardSfcls.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 13);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(88, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "标准简单要素类:";
            // 
            // btnSelectStandardSfcls
            // 
            this.btnSelectStandardSfcls.Location = new System.Drawing.Point(107, 10);
            this.btnSelectStandardSfcls.Name = "btnSelectStandardSfcls";
            this.btnSelectStandardSfcls.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSelectStandardSfcls.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnSelectStandardSfcls.Size = new System.Drawing.Size(351, 21);
            this.btnSelectStandardSfcls.TabIndex = 1;
            this.btnSelectStandardSfcls.Click += new System.EventHandler(this.btnSelectStandardSfcls_Click);
            // 
            // btnSelectSfclses
            // 
            this.btnSelectSfclses.Location = new System.Drawing.Point(194, 41);
            this.btnSelectSfclses.Name = "btnSelectSfclses";
            this.btnSelectSfclses.Size = new System.Drawing.Size(118, 23);
            this.btnSelectSfclses.TabIndex = 2;
            this.btnSelectSfclses.Text = "待查简单要素类";
            this.btnSelectSfclses.Click += new System.EventHandler(this.btnSelectSfclses_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(337, 41);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(118, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 76);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelectSfclses);
            this.Controls.Add(this.btnSelectStandardSfcls);
            this.Controls.Add(this.labelControl1);
            this.Name = "FormMain";
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectStandardSfcls.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnSelectStandardSfcls;
        private DevExpress.XtraEditors.SimpleButton btnSelectSfclses;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
