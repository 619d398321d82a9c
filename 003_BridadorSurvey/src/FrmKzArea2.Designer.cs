namespace Bridador.Survey
{
    partial class FrmKzArea2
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.uclClassifyAreaDltb = new UcClassifyArea();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.uclClassifyAreaCjdcq = new UcClassifyArea();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtEditGjxfHdKzmj = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtEditGjxfLdKzmj = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnGjxfLdArea = new DevExpress.XtraEditors.SimpleButton();
            this.btnGjxfHdArea = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.uclClassifyAreaXzq = new UcClassifyArea();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditGjxfHdKzmj.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditGjxfLdKzmj.Properties)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelControl3);
            this.groupBox1.Controls.Add(this.uclClassifyAreaDltb);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBox1.Location = new System.Drawing.Point(6, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(605, 117);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "地类图斑";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(16, 57);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(278, 42);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "总面积：地类图斑层的图斑面积之和\r\n陆地面积：地类图斑层描述说明为00的图斑面积之和\r\n海岛面积：地类图斑层描述说明为01的图斑面积之和";
            // 
            // uclClassifyAreaDltb
            // 
            this.uclClassifyAreaDltb.Location = new System.Drawing.Point(6, 17);
            this.uclClassifyAreaDltb.Name = "uclClassifyAreaDltb";
            this.uclClassifyAreaDltb.Size = new System.Drawing.Size(593, 38);
            this.uclClassifyAreaDltb.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelControl4);
            this.groupBox3.Controls.Add(this.uclClassifyAreaCjdcq);
            this.groupBox3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBox3.Location = new System.Drawing.Point(6, 130);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(605, 117);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "村级调查区";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(16, 53);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(398, 42);
            this.labelControl4.TabIndex = 2;
            this.labelControl4.Text = "总面积：村级调查区内不同座落单位代码的调查面积之和\r\n陆地面积：村级调查区内描述说明为00的不同座落单位代码的调查面积之和\r\n海岛面积：村级调查区内描述说明为01的不同座落单位代码的调查面积之和";
            // 
            // uclClassifyAreaCjdcq
            // 
            this.uclClassifyAreaCjdcq.Location = new System.Drawing.Point(6, 15);
            this.uclClassifyAreaCjdcq.Name = "uclClassifyAreaCjdcq";
            this.uclClassifyAreaCjdcq.Size = new System.Drawing.Size(581, 38);
            this.uclClassifyAreaCjdcq.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtEditGjxfHdKzmj);
            this.groupBox4.Controls.Add(this.labelControl2);
            this.groupBox4.Controls.Add(this.txtEditGjxfLdKzmj);
            this.groupBox4.Controls.Add(this.labelControl1);
            this.groupBox4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBox4.Location = new System.Drawing.Point(6, 373);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(605, 67);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "国家下发控制面积";
            // 
            // txtEditGjxfHdKzmj
            // 
            this.txtEditGjxfHdKzmj.EditValue = "0";
            this.txtEditGjxfHdKzmj.Location = new System.Drawing.Point(346, 29);
            this.txtEditGjxfHdKzmj.Name = "txtEditGjxfHdKzmj";
            this.txtEditGjxfHdKzmj.Properties.Mask.EditMask = "\\d+(\\.{0,1}\\d{0,1}){0,1}";
            this.txtEditGjxfHdKzmj.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtEditGjxfHdKzmj.Properties.Mask.ShowPlaceHolders = false;
            this.txtEditGjxfHdKzmj.Size = new System.Drawing.Size(127, 21);
            this.txtEditGjxfHdKzmj.TabIndex = 1;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(259, 32);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(84, 14);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "海岛控制面积：";
            // 
            // txtEditGjxfLdKzmj
            // 
            this.txtEditGjxfLdKzmj.EditValue = "0";
            this.txtEditGjxfLdKzmj.Location = new System.Drawing.Point(103, 29);
            this.txtEditGjxfLdKzmj.Name = "txtEditGjxfLdKzmj";
            this.txtEditGjxfLdKzmj.Properties.Mask.EditMask = "\\d+(\\.{0,1}\\d{0,1}){0,1}";
            this.txtEditGjxfLdKzmj.Properties.Mask.IgnoreMaskBlank = false;
            this.txtEditGjxfLdKzmj.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtEditGjxfLdKzmj.Properties.Mask.ShowPlaceHolders = false;
            this.txtEditGjxfLdKzmj.Size = new System.Drawing.Size(127, 21);
            this.txtEditGjxfLdKzmj.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 32);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "陆地控制面积：";
            // 
            // btnGjxfLdArea
            // 
            this.btnGjxfLdArea.Location = new System.Drawing.Point(439, 446);
            this.btnGjxfLdArea.Name = "btnGjxfLdArea";
            this.btnGjxfLdArea.Size = new System.Drawing.Size(75, 23);
            this.btnGjxfLdArea.TabIndex = 1;
            this.btnGjxfLdArea.Text = "调平";
            this.btnGjxfLdArea.Click += new System.EventHandler(this.simpleBtnGjxfLdArea_Click);
            // 
            // btnGjxfHdArea
            // 
            this.btnGjxfHdArea.Location = new System.Drawing.Point(536, 446);
            this.btnGjxfHdArea.Name = "btnGjxfHdArea";
            this.btnGjxfHdArea.Size = new System.Drawing.Size(75, 23);
            this.btnGjxfHdArea.TabIndex = 1;
            this.btnGjxfHdArea.Text = "取消";
            this.btnGjxfHdArea.Click += new System.EventHandler(this.simpleBtnGjxfHdArea_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.uclClassifyAreaXzq);
            this.groupBox2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.groupBox2.Location = new System.Drawing.Point(6, 251);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(605, 117);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "行政区";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(16, 61);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(362, 42);
            this.labelControl5.TabIndex = 3;
            this.labelControl5.Text = "总面积：行政区内不同行政区代码的调查面积之和\r\n陆地面积：行政区内描述说明为00的不同行政区代码的调查面积之和\r\n海岛面积：行政区内描述说明为01的不同行政区代码的调查面积之和";
            // 
            // uclClassifyAreaXzq
            // 
            this.uclClassifyAreaXzq.Location = new System.Drawing.Point(6, 17);
            this.uclClassifyAreaXzq.Name = "uclClassifyAreaXzq";
            this.uclClassifyAreaXzq.Size = new System.Drawing.Size(581, 38);
            this.uclClassifyAreaXzq.TabIndex = 0;
            // 
            // FrmKzArea2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 475);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnGjxfHdArea);
            this.Controls.Add(this.btnGjxfLdArea);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmKzArea2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制面积平差";
            this.Load += new System.EventHandler(this.FrmKzArea2_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditGjxfHdKzmj.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditGjxfLdKzmj.Properties)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private UcClassifyArea uclClassifyAreaDltb;
        private System.Windows.Forms.GroupBox groupBox3;
        private UcClassifyArea uclClassifyAreaCjdcq;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.TextEdit txtEditGjxfLdKzmj;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit txtEditGjxfHdKzmj;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnGjxfLdArea;
        private DevExpress.XtraEditors.SimpleButton btnGjxfHdArea;
        private UcClassifyArea uclClassifyAreaXzq;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
    }
}
