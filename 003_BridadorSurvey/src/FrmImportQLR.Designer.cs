namespace Bridador.Survey
{
    partial class FrmImportQLR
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
            this.simpleButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnEditSelFile = new DevExpress.XtraEditors.ButtonEdit();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditClear = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_removeBlank = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_removeBlank.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleButtonOK
            // 
            this.simpleButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonOK.Location = new System.Drawing.Point(366, 46);
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonOK.TabIndex = 5;
            this.simpleButtonOK.Text = "导入";
            this.simpleButtonOK.Click += new System.EventHandler(this.simpleButtonOK_Click);
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonCancel.Location = new System.Drawing.Point(447, 46);
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonCancel.TabIndex = 4;
            this.simpleButtonCancel.Text = "取消";
            this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(64, 14);
            this.labelControl1.TabIndex = 6;
            this.labelControl1.Text = "Excel文件：";
            // 
            // btnEditSelFile
            // 
            this.btnEditSelFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditSelFile.Location = new System.Drawing.Point(82, 12);
            this.btnEditSelFile.Name = "btnEditSelFile";
            this.btnEditSelFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnEditSelFile.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnEditSelFile.Size = new System.Drawing.Size(443, 21);
            this.btnEditSelFile.TabIndex = 7;
            this.btnEditSelFile.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnEditSelFile_ButtonClick);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.Location = new System.Drawing.Point(12, 46);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 23);
            this.simpleButton1.TabIndex = 8;
            this.simpleButton1.Text = "查看模板";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // checkEditClear
            // 
            this.checkEditClear.Location = new System.Drawing.Point(93, 48);
            this.checkEditClear.Name = "checkEditClear";
            this.checkEditClear.Properties.Caption = "清空原始数据";
            this.checkEditClear.Size = new System.Drawing.Size(120, 19);
            this.checkEditClear.TabIndex = 9;
            // 
            // checkEdit_removeBlank
            // 
            this.checkEdit_removeBlank.Location = new System.Drawing.Point(201, 48);
            this.checkEdit_removeBlank.Name = "checkEdit_removeBlank";
            this.checkEdit_removeBlank.Properties.Caption = "是否去空格";
            this.checkEdit_removeBlank.Size = new System.Drawing.Size(88, 19);
            this.checkEdit_removeBlank.TabIndex = 10;
            // 
            // FrmImportQLR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 81);
            this.Controls.Add(this.checkEdit_removeBlank);
            this.Controls.Add(this.checkEditClear);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnEditSelFile);
            this.Controls.Add(this.simpleButtonOK);
            this.Controls.Add(this.simpleButtonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmImportQLR";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导入权利人扩展";
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_removeBlank.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton simpleButtonOK;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnEditSelFile;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.CheckEdit checkEditClear;
        private DevExpress.XtraEditors.CheckEdit checkEdit_removeBlank;
    }
}
