namespace Bridador.Survey
{
    partial class FrmReSort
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmReSort));
            this.imageList_option = new System.Windows.Forms.ImageList(this.components);
            this.toolStripContainer_body = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip_left = new System.Windows.Forms.ToolStrip();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.toolStripContainer_body.LeftToolStripPanel.SuspendLayout();
            this.toolStripContainer_body.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList_option
            // 
            this.imageList_option.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_option.ImageStream")));
            this.imageList_option.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_option.Images.SetKeyName(0, "公交车.PNG");
            // 
            // toolStripContainer_body
            // 
            this.toolStripContainer_body.ContentPanel.Size = new System.Drawing.Size(541, 283);
            this.toolStripContainer_body.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStripContainer_body.LeftToolStripPanel.Controls.Add(this.toolStrip_left);
            this.toolStripContainer_body.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer_body.Name = "toolStripContainer_body";
            this.toolStripContainer_body.Size = new System.Drawing.Size(566, 308);
            this.toolStripContainer_body.TabIndex = 1;
            this.toolStripContainer_body.Text = "toolStripContainer1";
            // 
            // toolStrip_left
            // 
            this.toolStrip_left.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip_left.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip_left.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip_left.ImageScalingSize = new System.Drawing.Size(64, 64);
            this.toolStrip_left.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_left.Name = "toolStrip_left";
            this.toolStrip_left.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip_left.Size = new System.Drawing.Size(25, 283);
            this.toolStrip_left.Stretch = true;
            this.toolStrip_left.TabIndex = 0;
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(435, 316);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(119, 23);
            this.simpleButton1.TabIndex = 2;
            this.simpleButton1.Text = "取消";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(310, 316);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(119, 23);
            this.simpleButton2.TabIndex = 3;
            this.simpleButton2.Text = "应用";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // FrmReSort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 349);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.toolStripContainer_body);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmReSort";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成编号";
            this.Load += new System.EventHandler(this.FrmProduceAnnotation_Load);
            this.toolStripContainer_body.LeftToolStripPanel.ResumeLayout(false);
            this.toolStripContainer_body.LeftToolStripPanel.PerformLayout();
            this.toolStripContainer_body.ResumeLayout(false);
            this.toolStripContainer_body.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ImageList imageList_option;
        private System.Windows.Forms.ToolStripContainer toolStripContainer_body;
        private System.Windows.Forms.ToolStrip toolStrip_left;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
    }
}
