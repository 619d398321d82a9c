namespace Bridador.SurveyAlter
{
    partial class FrmIfExist
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new DevExpress.XtraEditors.LabelControl();
            this.checkEditApplyToAll = new DevExpress.XtraEditors.CheckEdit();
            this.btNO = new DevExpress.XtraEditors.SimpleButton();
            this.btYES = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditApplyToAll.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(14, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(37, 14);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "lblText";
            // 
            // checkEditApplyToAll
            // 
            this.checkEditApplyToAll.Location = new System.Drawing.Point(12, 88);
            this.checkEditApplyToAll.Name = "checkEditApplyToAll";
            this.checkEditApplyToAll.Properties.Caption = "应用到所有项";
            this.checkEditApplyToAll.Size = new System.Drawing.Size(113, 19);
            this.checkEditApplyToAll.TabIndex = 1;
            // 
            // btNO
            // 
            this.btNO.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btNO.Location = new System.Drawing.Point(306, 84);
            this.btNO.Name = "btNO";
            this.btNO.Size = new System.Drawing.Size(75, 23);
            this.btNO.TabIndex = 2;
            this.btNO.Text = "否";
            this.btNO.Click += new System.EventHandler(this.btNO_Click);
            // 
            // btYES
            // 
            this.btYES.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btYES.Location = new System.Drawing.Point(225, 84);
            this.btYES.Name = "btYES";
            this.btYES.Size = new System.Drawing.Size(75, 23);
            this.btYES.TabIndex = 3;
            this.btYES.Text = "是";
            this.btYES.Click += new System.EventHandler(this.btYES_Click);
            // 
            // FrmIfExist
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 119);
            this.Controls.Add(this.btYES);
            this.Controls.Add(this.btNO);
            this.Controls.Add(this.checkEditApplyToAll);
            this.Controls.Add(this.lblText);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmIfExist";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmIfExist_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditApplyToAll.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblText;
        private DevExpress.XtraEditors.SimpleButton btNO;
        private DevExpress.XtraEditors.SimpleButton btYES;
        public DevExpress.XtraEditors.CheckEdit checkEditApplyToAll;
    }
}
