namespace Bridador.Survey
{
    partial class FormBuffOverlayXZQ
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEditBuffURL = new DevExpress.XtraEditors.ButtonEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEditResultUrl = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditAddToMap = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditBuffURL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditResultUrl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddToMap.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.textBox1.Location = new System.Drawing.Point(15, 33);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(538, 113);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "此功能用于线状地物缓冲成区后,对[线状地物缓冲结果]和[行政区]图层进行空间叠加,删除缓冲结果中超出行政区的部分.";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(477, 271);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // buttonEditBuffURL
            // 
            this.buttonEditBuffURL.Location = new System.Drawing.Point(15, 173);
            this.buttonEditBuffURL.Name = "buttonEditBuffURL";
            this.buttonEditBuffURL.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditBuffURL.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.buttonEditBuffURL.Size = new System.Drawing.Size(537, 21);
            this.buttonEditBuffURL.TabIndex = 2;
            this.buttonEditBuffURL.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditBuffURL_ButtonClick);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(396, 271);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "叠加";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // buttonEditResultUrl
            // 
            this.buttonEditResultUrl.Location = new System.Drawing.Point(15, 226);
            this.buttonEditResultUrl.Name = "buttonEditResultUrl";
            this.buttonEditResultUrl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditResultUrl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.buttonEditResultUrl.Size = new System.Drawing.Size(537, 21);
            this.buttonEditResultUrl.TabIndex = 4;
            this.buttonEditResultUrl.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditResultUrl_ButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Location = new System.Drawing.Point(15, 153);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(143, 14);
            this.labelControl1.TabIndex = 5;
            this.labelControl1.Text = "请选择线状地物缓冲结果";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl2.Location = new System.Drawing.Point(15, 201);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(143, 14);
            this.labelControl2.TabIndex = 6;
            this.labelControl2.Text = "请选择叠加结果保存路径";
            // 
            // checkEditAddToMap
            // 
            this.checkEditAddToMap.EditValue = true;
            this.checkEditAddToMap.Location = new System.Drawing.Point(13, 269);
            this.checkEditAddToMap.Name = "checkEditAddToMap";
            this.checkEditAddToMap.Properties.Caption = "将叠加结果添加到地图文档";
            this.checkEditAddToMap.Size = new System.Drawing.Size(200, 19);
            this.checkEditAddToMap.TabIndex = 7;
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl3.Location = new System.Drawing.Point(15, 12);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 14);
            this.labelControl3.TabIndex = 8;
            this.labelControl3.Text = "功能说明";
            // 
            // FormBuffOverlayXZQ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 306);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.checkEditAddToMap);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.buttonEditResultUrl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.buttonEditBuffURL);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBuffOverlayXZQ";
            this.Text = "行政区裁剪线物缓冲结果";
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditBuffURL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditResultUrl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddToMap.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBox1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.ButtonEdit buttonEditBuffURL;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.ButtonEdit buttonEditResultUrl;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEditAddToMap;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
