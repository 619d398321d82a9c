namespace Bridador.Survey
{
    partial class FrmXcRegSplit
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
            this.btnSplit = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnSrcReg = new DevExpress.XtraEditors.ButtonEdit();
            this.btnXcReg = new DevExpress.XtraEditors.ButtonEdit();
            this.btnResult = new DevExpress.XtraEditors.ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnXcReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSplit
            // 
            this.btnSplit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSplit.Location = new System.Drawing.Point(330, 385);
            this.btnSplit.Name = "btnSplit";
            this.btnSplit.Size = new System.Drawing.Size(75, 23);
            this.btnSplit.TabIndex = 9;
            this.btnSplit.Text = "分割";
            this.btnSplit.Click += new System.EventHandler(this.btnSplit_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(411, 385);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "取消";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 18);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 10;
            this.labelControl1.Text = "源区数据：";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 55);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 14);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "狭缝区数据：";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(14, 97);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "保存数据：";
            // 
            // btnSrcReg
            // 
            this.btnSrcReg.Location = new System.Drawing.Point(105, 15);
            this.btnSrcReg.Name = "btnSrcReg";
            this.btnSrcReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSrcReg.Size = new System.Drawing.Size(380, 21);
            this.btnSrcReg.TabIndex = 13;
            this.btnSrcReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSrcReg_ButtonClick);
            // 
            // btnXcReg
            // 
            this.btnXcReg.Location = new System.Drawing.Point(105, 52);
            this.btnXcReg.Name = "btnXcReg";
            this.btnXcReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnXcReg.Size = new System.Drawing.Size(379, 21);
            this.btnXcReg.TabIndex = 14;
            this.btnXcReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnXcReg_ButtonClick);
            // 
            // btnResult
            // 
            this.btnResult.Location = new System.Drawing.Point(105, 94);
            this.btnResult.Name = "btnResult";
            this.btnResult.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnResult.Size = new System.Drawing.Size(379, 21);
            this.btnResult.TabIndex = 15;
            this.btnResult.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnResult_ButtonClick);
            // 
            // FrmXcRegSplit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 420);
            this.Controls.Add(this.btnResult);
            this.Controls.Add(this.btnXcReg);
            this.Controls.Add(this.btnSrcReg);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnSplit);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmXcRegSplit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "狭缝区分割";
            this.Load += new System.EventHandler(this.FrmXcRegSplit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnXcReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton btnSplit;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ButtonEdit btnSrcReg;
        private DevExpress.XtraEditors.ButtonEdit btnXcReg;
        private DevExpress.XtraEditors.ButtonEdit btnResult;
    }
}
