/*
 * A fixed-size dialog that describes the basic-farmland area recalculation steps in a label and
 * closes with OK when its single button is pressed; it does no calculation itself.
 */
using System;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class Form_JBNTAreaCal : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btn_Excute;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.ComponentModel.IContainer components = null;

        public Form_JBNTAreaCal()
        {
            InitializeComponent();
        }

        private void btn_Excute_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and hands OK back to
            // the caller.
            this.DialogResult = DialogResult.OK;
        }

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
            this.btn_Excute = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            //
            // btn_Excute
            //
            this.btn_Excute.Appearance.Font = new System.Drawing.Font("宋体", 9F);
            this.btn_Excute.Appearance.Options.UseFont = true;
            this.btn_Excute.Location = new System.Drawing.Point(127, 111);
            this.btn_Excute.Name = "btn_Excute";
            this.btn_Excute.Size = new System.Drawing.Size(64, 23);
            this.btn_Excute.TabIndex = 1;
            this.btn_Excute.Text = "确定";
            this.btn_Excute.Click += new System.EventHandler(this.btn_Excute_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl1.Location = new System.Drawing.Point(1, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(301, 84);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "功能说明:对【永久基本农田保护图斑】图层进行\r\n面积重算\r\n1、重置线状地物面积和零星地物面积\r\n2、重算基本农田图斑面积\r\n3、重算扣除地类面积\r\n4、重算基本农田地类面积";
            // 
            // Form_JBNTAreaCal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 138);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btn_Excute);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_JBNTAreaCal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "基本农田面积重算";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
