namespace Bridador.Survey
{
    partial class FormReg2Line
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.buttonEditURLReg = new DevExpress.XtraEditors.ButtonEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.buttonEditURLine = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditClip = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditAdd2Map = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditURLReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditURLine.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEditURLReg
            // 
            this.buttonEditURLReg.Location = new System.Drawing.Point(27, 32);
            this.buttonEditURLReg.Name = "buttonEditURLReg";
            this.buttonEditURLReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditURLReg.Size = new System.Drawing.Size(541, 21);
            this.buttonEditURLReg.TabIndex = 0;
            this.buttonEditURLReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditURLReg_ButtonClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(493, 144);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(412, 144);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "转换";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(27, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "来源区图层";
            // 
            // buttonEditURLine
            // 
            this.buttonEditURLine.Location = new System.Drawing.Point(27, 79);
            this.buttonEditURLine.Name = "buttonEditURLine";
            this.buttonEditURLine.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditURLine.Size = new System.Drawing.Size(542, 21);
            this.buttonEditURLine.TabIndex = 4;
            this.buttonEditURLine.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditURLine_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(27, 59);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 5;
            this.labelControl2.Text = "结果线图层";
            // 
            // checkEditClip
            // 
            this.checkEditClip.EditValue = true;
            this.checkEditClip.Location = new System.Drawing.Point(27, 107);
            this.checkEditClip.Name = "checkEditClip";
            this.checkEditClip.Properties.Caption = "相交线自动剪断";
            this.checkEditClip.Size = new System.Drawing.Size(114, 19);
            this.checkEditClip.TabIndex = 6;
            // 
            // checkEditAdd2Map
            // 
            this.checkEditAdd2Map.EditValue = true;
            this.checkEditAdd2Map.Location = new System.Drawing.Point(25, 148);
            this.checkEditAdd2Map.Name = "checkEditAdd2Map";
            this.checkEditAdd2Map.Properties.Caption = "添加结果到地图文档";
            this.checkEditAdd2Map.Size = new System.Drawing.Size(139, 19);
            this.checkEditAdd2Map.TabIndex = 7;
            // 
            // FormReg2Line
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(581, 179);
            this.Controls.Add(this.checkEditAdd2Map);
            this.Controls.Add(this.checkEditClip);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.buttonEditURLine);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.buttonEditURLReg);
            this.Name = "FormReg2Line";
            this.Text = "区边界转线";
            this.Load += new System.EventHandler(this.FormReg2Line_Load);
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditURLReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditURLine.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.ButtonEdit buttonEditURLReg;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit buttonEditURLine;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEditClip;
        private DevExpress.XtraEditors.CheckEdit checkEditAdd2Map;
    }
}
