namespace Bridador.Survey
{
    partial class FrmDltbArea
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Execute;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.MemoEdit memoEdit_Explain;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Quit;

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
            this.simpleButton_Execute = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.memoEdit_Explain = new DevExpress.XtraEditors.MemoEdit();
            this.simpleButton_Quit = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_Explain.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleButton_Execute
            // 
            this.simpleButton_Execute.Location = new System.Drawing.Point(175, 147);
            this.simpleButton_Execute.Name = "simpleButton_Execute";
            this.simpleButton_Execute.Size = new System.Drawing.Size(75, 23);
            this.simpleButton_Execute.TabIndex = 7;
            this.simpleButton_Execute.Text = "计算";
            this.simpleButton_Execute.Click += new System.EventHandler(this.simpleButton_Execute_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.memoEdit_Explain);
            this.groupControl1.Location = new System.Drawing.Point(0, 2);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(340, 136);
            this.groupControl1.TabIndex = 6;
            this.groupControl1.Text = "功能说明";
            // 
            // memoEdit_Explain
            // 
            this.memoEdit_Explain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEdit_Explain.EditValue = "对所有的地类图斑的【扣除地类面积（TKMJ）】和【图斑地类面积（TBDLMJ）】进行计算。";
            this.memoEdit_Explain.Location = new System.Drawing.Point(2, 23);
            this.memoEdit_Explain.Name = "memoEdit_Explain";
            this.memoEdit_Explain.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(245, 245, 247);
            this.memoEdit_Explain.Properties.Appearance.Options.UseBackColor = true;
            this.memoEdit_Explain.Properties.ReadOnly = true;
            this.memoEdit_Explain.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.memoEdit_Explain.Size = new System.Drawing.Size(336, 111);
            this.memoEdit_Explain.TabIndex = 0;
            // 
            // simpleButton_Quit
            // 
            this.simpleButton_Quit.Location = new System.Drawing.Point(256, 147);
            this.simpleButton_Quit.Name = "simpleButton_Quit";
            this.simpleButton_Quit.Size = new System.Drawing.Size(75, 23);
            this.simpleButton_Quit.TabIndex = 8;
            this.simpleButton_Quit.Text = "退出";
            this.simpleButton_Quit.Click += new System.EventHandler(this.simpleButton_Quit_Click);
            // 
            // FrmDltbArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 177);
            this.Controls.Add(this.simpleButton_Execute);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.simpleButton_Quit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmDltbArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "土地利用面积重算";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_Explain.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
