namespace Bridador.Survey
{
    partial class FormExportIntersectRegionByXZQ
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
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.cboLayer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.cboXZQNameField = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.btnEditExportDir = new DevExpress.XtraEditors.ButtonEdit();
            this.simpleBtnOk = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.cboXZQCodeField = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboXZQNameField.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditExportDir.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboXZQCodeField.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelControl6);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Location = new System.Drawing.Point(2, 5);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(407, 64);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "功能说明";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(37, 25);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(340, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "指定一个图层，将图层中与行政区图层相交的各个部分提取出来;";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(54, 75);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "提取图层：";
            // 
            // cboLayer
            // 
            this.cboLayer.Location = new System.Drawing.Point(116, 75);
            this.cboLayer.Name = "cboLayer";
            this.cboLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboLayer.Properties.NullText = "请选择提取的图层……";
            this.cboLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboLayer.Size = new System.Drawing.Size(216, 21);
            this.cboLayer.TabIndex = 2;
            this.cboLayer.SelectedIndexChanged += new System.EventHandler(this.cboLayer_SelectedIndexChanged);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(6, 112);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(108, 14);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "座落单位代码字段：";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(6, 149);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(108, 14);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "座落单位名称字段：";
            // 
            // cboXZQNameField
            // 
            this.cboXZQNameField.Location = new System.Drawing.Point(116, 146);
            this.cboXZQNameField.Name = "cboXZQNameField";
            this.cboXZQNameField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboXZQNameField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboXZQNameField.Size = new System.Drawing.Size(216, 21);
            this.cboXZQNameField.TabIndex = 3;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(54, 184);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(60, 14);
            this.labelControl5.TabIndex = 1;
            this.labelControl5.Text = "导出路径：";
            // 
            // btnEditExportDir
            // 
            this.btnEditExportDir.Location = new System.Drawing.Point(116, 181);
            this.btnEditExportDir.Name = "btnEditExportDir";
            this.btnEditExportDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnEditExportDir.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnEditExportDir.Size = new System.Drawing.Size(292, 21);
            this.btnEditExportDir.TabIndex = 4;
            this.btnEditExportDir.Click += new System.EventHandler(this.btnEditExportDir_Click);
            // 
            // simpleBtnOk
            // 
            this.simpleBtnOk.Location = new System.Drawing.Point(228, 212);
            this.simpleBtnOk.Name = "simpleBtnOk";
            this.simpleBtnOk.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnOk.TabIndex = 5;
            this.simpleBtnOk.Text = "确定";
            this.simpleBtnOk.Click += new System.EventHandler(this.simpleBtnOk_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(333, 212);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 5;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // cboXZQCodeField
            // 
            this.cboXZQCodeField.Location = new System.Drawing.Point(116, 109);
            this.cboXZQCodeField.Name = "cboXZQCodeField";
            this.cboXZQCodeField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboXZQCodeField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboXZQCodeField.Size = new System.Drawing.Size(216, 21);
            this.cboXZQCodeField.TabIndex = 6;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(13, 43);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(276, 14);
            this.labelControl6.TabIndex = 1;
            this.labelControl6.Text = "当前行政区代码和名称填充到各个部分的对应字段中";
            // 
            // FormExportIntersectRegionByXZQ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 241);
            this.Controls.Add(this.cboXZQCodeField);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnOk);
            this.Controls.Add(this.btnEditExportDir);
            this.Controls.Add(this.cboXZQNameField);
            this.Controls.Add(this.cboLayer);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.groupControl1);
            this.MaximizeBox = false;
            this.Name = "FormExportIntersectRegionByXZQ";
            this.Text = "导出图层中与行政区相交的各部分";
            this.Load += new System.EventHandler(this.FormExportIntersectRegionByXZQ_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboXZQNameField.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditExportDir.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboXZQCodeField.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cboLayer;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.ComboBoxEdit cboXZQNameField;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.ButtonEdit btnEditExportDir;
        private DevExpress.XtraEditors.SimpleButton simpleBtnOk;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private DevExpress.XtraEditors.ComboBoxEdit cboXZQCodeField;
        private DevExpress.XtraEditors.LabelControl labelControl6;
    }
}
