namespace Bridador.Survey
{
    partial class FrmAnalysisOutTbl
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
            this.buttonEdit_Sfcls = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BtnExit = new DevExpress.XtraEditors.SimpleButton();
            this.BtnOK = new DevExpress.XtraEditors.SimpleButton();
            this.spinEdit_PointLength = new DevExpress.XtraEditors.SpinEdit();
            this.comboBox_AreaUnit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelCtrl_PointLength = new DevExpress.XtraEditors.LabelControl();
            this.labelCtrl_AreaUnit = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_Sfcls.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit_PointLength.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_AreaUnit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEdit_Sfcls
            // 
            this.buttonEdit_Sfcls.Location = new System.Drawing.Point(73, 69);
            this.buttonEdit_Sfcls.Name = "buttonEdit_Sfcls";
            this.buttonEdit_Sfcls.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEdit_Sfcls.Properties.ReadOnly = true;
            this.buttonEdit_Sfcls.Size = new System.Drawing.Size(354, 21);
            this.buttonEdit_Sfcls.TabIndex = 0;
            this.buttonEdit_Sfcls.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEdit_Sfcls_ButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(6, 72);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "裁剪图层：";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.spinEdit_PointLength);
            this.groupBox1.Controls.Add(this.labelCtrl_PointLength);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.comboBox_AreaUnit);
            this.groupBox1.Controls.Add(this.buttonEdit_Sfcls);
            this.groupBox1.Controls.Add(this.labelCtrl_AreaUnit);
            this.groupBox1.Location = new System.Drawing.Point(7, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(439, 108);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "请打开地图文档，并选择裁剪数据";
            // 
            // BtnExit
            // 
            this.BtnExit.Location = new System.Drawing.Point(371, 120);
            this.BtnExit.Name = "BtnExit";
            this.BtnExit.Size = new System.Drawing.Size(75, 23);
            this.BtnExit.TabIndex = 5;
            this.BtnExit.Text = "退出";
            this.BtnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // BtnOK
            // 
            this.BtnOK.Location = new System.Drawing.Point(279, 120);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(75, 23);
            this.BtnOK.TabIndex = 6;
            this.BtnOK.Text = "裁剪分析";
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // spinEdit_PointLength
            // 
            this.spinEdit_PointLength.Cursor = System.Windows.Forms.Cursors.Default;
            this.spinEdit_PointLength.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.spinEdit_PointLength.Location = new System.Drawing.Point(295, 29);
            this.spinEdit_PointLength.Name = "spinEdit_PointLength";
            this.spinEdit_PointLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEdit_PointLength.Properties.MaxValue = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.spinEdit_PointLength.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEdit_PointLength.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.spinEdit_PointLength.Size = new System.Drawing.Size(131, 21);
            this.spinEdit_PointLength.TabIndex = 18;
            // 
            // comboBox_AreaUnit
            // 
            this.comboBox_AreaUnit.EditValue = "";
            this.comboBox_AreaUnit.Location = new System.Drawing.Point(72, 29);
            this.comboBox_AreaUnit.Name = "comboBox_AreaUnit";
            this.comboBox_AreaUnit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBox_AreaUnit.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.comboBox_AreaUnit.Size = new System.Drawing.Size(130, 21);
            this.comboBox_AreaUnit.TabIndex = 17;
            // 
            // labelCtrl_PointLength
            // 
            this.labelCtrl_PointLength.Location = new System.Drawing.Point(229, 32);
            this.labelCtrl_PointLength.Name = "labelCtrl_PointLength";
            this.labelCtrl_PointLength.Size = new System.Drawing.Size(60, 14);
            this.labelCtrl_PointLength.TabIndex = 16;
            this.labelCtrl_PointLength.Text = "小数位数：";
            // 
            // labelCtrl_AreaUnit
            // 
            this.labelCtrl_AreaUnit.Location = new System.Drawing.Point(5, 32);
            this.labelCtrl_AreaUnit.Name = "labelCtrl_AreaUnit";
            this.labelCtrl_AreaUnit.Size = new System.Drawing.Size(60, 14);
            this.labelCtrl_AreaUnit.TabIndex = 15;
            this.labelCtrl_AreaUnit.Text = "面积单位：";
            // 
            // FrmAnalysisOutTbl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 149);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.BtnExit);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAnalysisOutTbl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "裁剪分析出表";
            this.Load += new System.EventHandler(this.FrmAnalysisOutTbl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_Sfcls.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit_PointLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_AreaUnit.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.ButtonEdit buttonEdit_Sfcls;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.SimpleButton BtnExit;
        private DevExpress.XtraEditors.SimpleButton BtnOK;
        private DevExpress.XtraEditors.SpinEdit spinEdit_PointLength;
        private DevExpress.XtraEditors.LabelControl labelCtrl_PointLength;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_AreaUnit;
        private DevExpress.XtraEditors.LabelControl labelCtrl_AreaUnit;
    }
}
