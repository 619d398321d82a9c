namespace Bridador.Survey
{
    partial class FormCompareGJXFJHTBData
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cboEditOldYear = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cboEditNewYear = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simpleBtnOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.label3 = new System.Windows.Forms.Label();
            this.txtLDJHTB = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtHDJHTB = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkEdtBG = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditOldYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditNewYear.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtBG.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "旧年度:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(198, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 14);
            this.label2.TabIndex = 0;
            this.label2.Text = "新年度:";
            // 
            // cboEditOldYear
            // 
            this.cboEditOldYear.Location = new System.Drawing.Point(69, 73);
            this.cboEditOldYear.Name = "cboEditOldYear";
            this.cboEditOldYear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboEditOldYear.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboEditOldYear.Size = new System.Drawing.Size(121, 21);
            this.cboEditOldYear.TabIndex = 3;
            // 
            // cboEditNewYear
            // 
            this.cboEditNewYear.Location = new System.Drawing.Point(251, 73);
            this.cboEditNewYear.Name = "cboEditNewYear";
            this.cboEditNewYear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboEditNewYear.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboEditNewYear.Size = new System.Drawing.Size(126, 21);
            this.cboEditNewYear.TabIndex = 4;
            // 
            // simpleBtnOK
            // 
            this.simpleBtnOK.Location = new System.Drawing.Point(196, 179);
            this.simpleBtnOK.Name = "simpleBtnOK";
            this.simpleBtnOK.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnOK.TabIndex = 5;
            this.simpleBtnOK.Text = "对比";
            this.simpleBtnOK.Click += new System.EventHandler(this.simpleBtnOK_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(300, 179);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(77, 23);
            this.simpleBtnCancel.TabIndex = 5;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 114);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 14);
            this.label3.TabIndex = 6;
            this.label3.Text = "陆地结合图表图层名称:";
            // 
            // txtLDJHTB
            // 
            this.txtLDJHTB.Location = new System.Drawing.Point(153, 111);
            this.txtLDJHTB.Name = "txtLDJHTB";
            this.txtLDJHTB.Size = new System.Drawing.Size(224, 22);
            this.txtLDJHTB.TabIndex = 7;
            this.txtLDJHTB.Text = "国家下发陆地接合图表";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(131, 14);
            this.label4.TabIndex = 6;
            this.label4.Text = "海岛结合图表图层名称:";
            // 
            // txtHDJHTB
            // 
            this.txtHDJHTB.Location = new System.Drawing.Point(154, 143);
            this.txtHDJHTB.Name = "txtHDJHTB";
            this.txtHDJHTB.Size = new System.Drawing.Size(223, 22);
            this.txtHDJHTB.TabIndex = 7;
            this.txtHDJHTB.Text = "国家下发海岛接合图表";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(20, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(357, 54);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "说明";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(20, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(328, 33);
            this.label5.TabIndex = 0;
            this.label5.Text = "至少输入一个正确检查的图层名称。当图层名称未指定时,默认不对该类型图层做年度对比";
            // 
            // checkEdtBG
            // 
            this.checkEdtBG.EditValue = true;
            this.checkEdtBG.Location = new System.Drawing.Point(20, 179);
            this.checkEdtBG.Name = "checkEdtBG";
            this.checkEdtBG.Properties.Caption = "不显示下发的变更图幅";
            this.checkEdtBG.Size = new System.Drawing.Size(170, 19);
            this.checkEdtBG.TabIndex = 9;
            // 
            // FormCompareGJXFJHTBData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 210);
            this.Controls.Add(this.checkEdtBG);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboEditOldYear);
            this.Controls.Add(this.cboEditNewYear);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtHDJHTB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLDJHTB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnOK);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(412, 248);
            this.MinimumSize = new System.Drawing.Size(412, 248);
            this.Name = "FormCompareGJXFJHTBData";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "比较两个年度国家下发接合图表数据";
            this.Load += new System.EventHandler(this.FormCompareGJXFJHTBData_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cboEditOldYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditNewYear.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtBG.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.ComboBoxEdit cboEditOldYear;
        private DevExpress.XtraEditors.ComboBoxEdit cboEditNewYear;
        private DevExpress.XtraEditors.SimpleButton simpleBtnOK;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtLDJHTB;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtHDJHTB;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private DevExpress.XtraEditors.CheckEdit checkEdtBG;
    }
}
