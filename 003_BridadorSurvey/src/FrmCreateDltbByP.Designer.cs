namespace Bridador.Survey
{
    partial class FrmCreateDltbByP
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
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmbEditP = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnCreate = new DevExpress.XtraEditors.SimpleButton();
            this.cmbEditDltb = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.cmbEditSave = new DevExpress.XtraEditors.ButtonEdit();
            this.checkEditCaleMj = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditCS = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditDltb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCaleMj.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCS.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(96, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "批准未建设土地：";
            // 
            // cmbEditP
            // 
            this.cmbEditP.Location = new System.Drawing.Point(118, 11);
            this.cmbEditP.Name = "cmbEditP";
            this.cmbEditP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditP.Properties.Items.AddRange(new object[] {
            "批准未建设土地"});
            this.cmbEditP.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbEditP.Size = new System.Drawing.Size(304, 21);
            this.cmbEditP.TabIndex = 1;
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(347, 127);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 14;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreate.Location = new System.Drawing.Point(259, 127);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnCreate.TabIndex = 13;
            this.btnCreate.Text = "提取";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // cmbEditDltb
            // 
            this.cmbEditDltb.Location = new System.Drawing.Point(118, 40);
            this.cmbEditDltb.Name = "cmbEditDltb";
            this.cmbEditDltb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditDltb.Properties.Items.AddRange(new object[] {
            "地类图斑"});
            this.cmbEditDltb.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbEditDltb.Size = new System.Drawing.Size(304, 21);
            this.cmbEditDltb.TabIndex = 16;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 43);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 15;
            this.labelControl2.Text = "地类图斑：";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(16, 72);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 17;
            this.labelControl3.Text = "输出结果：";
            // 
            // cmbEditSave
            // 
            this.cmbEditSave.Location = new System.Drawing.Point(118, 69);
            this.cmbEditSave.Name = "cmbEditSave";
            this.cmbEditSave.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.cmbEditSave.Size = new System.Drawing.Size(304, 21);
            this.cmbEditSave.TabIndex = 18;
            this.cmbEditSave.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cmbEditSave_ButtonClick);
            // 
            // checkEditCaleMj
            // 
            this.checkEditCaleMj.EditValue = true;
            this.checkEditCaleMj.Location = new System.Drawing.Point(16, 100);
            this.checkEditCaleMj.Name = "checkEditCaleMj";
            this.checkEditCaleMj.Properties.Caption = "重算土地利用面积";
            this.checkEditCaleMj.Size = new System.Drawing.Size(127, 19);
            this.checkEditCaleMj.TabIndex = 19;
            // 
            // checkEditCS
            // 
            this.checkEditCS.EditValue = true;
            this.checkEditCS.Location = new System.Drawing.Point(151, 100);
            this.checkEditCS.Name = "checkEditCS";
            this.checkEditCS.Properties.Caption = "图例统改参数";
            this.checkEditCS.Size = new System.Drawing.Size(107, 19);
            this.checkEditCS.TabIndex = 21;
            // 
            // FrmCreateDltbByP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 162);
            this.Controls.Add(this.checkEditCS);
            this.Controls.Add(this.checkEditCaleMj);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.cmbEditDltb);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.cmbEditP);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.cmbEditSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmCreateDltbByP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成管理层图斑";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCreateDltbByP_FormClosed);
            this.Load += new System.EventHandler(this.FrmCreateDltbByP_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditDltb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCaleMj.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCS.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditP;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnCreate;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditDltb;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ButtonEdit cmbEditSave;
        private DevExpress.XtraEditors.CheckEdit checkEditCaleMj;
        private DevExpress.XtraEditors.CheckEdit checkEditCS;
    }
}
