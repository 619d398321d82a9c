namespace Bridador.Survey
{
    public class FormDrawLinesSet : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_RegCount = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_Widths = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btn_Used = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_RegCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Widths.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(20, 34);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(65, 18);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "构面个数:";
            // 
            // textEdit_RegCount
            // 
            this.textEdit_RegCount.Location = new System.Drawing.Point(91, 26);
            this.textEdit_RegCount.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEdit_RegCount.Name = "textEdit_RegCount";
            this.textEdit_RegCount.Size = new System.Drawing.Size(133, 25);
            this.textEdit_RegCount.TabIndex = 1;
            this.textEdit_RegCount.TextChanged += new System.EventHandler(this.textEdit_RegCount_TextChanged);
            // 
            // textEdit_Widths
            // 
            this.textEdit_Widths.Location = new System.Drawing.Point(91, 76);
            this.textEdit_Widths.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEdit_Widths.Name = "textEdit_Widths";
            this.textEdit_Widths.Size = new System.Drawing.Size(133, 25);
            this.textEdit_Widths.TabIndex = 3;
            this.textEdit_Widths.TextChanged += new System.EventHandler(this.textEdit_Widths_TextChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(35, 79);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(50, 18);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "面宽度:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(230, 79);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(77, 18);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "(使用;隔开)";
            // 
            // btn_Used
            // 
            this.btn_Used.Location = new System.Drawing.Point(149, 121);
            this.btn_Used.Name = "btn_Used";
            this.btn_Used.Size = new System.Drawing.Size(75, 28);
            this.btn_Used.TabIndex = 5;
            this.btn_Used.Text = "应用";
            this.btn_Used.Click += new System.EventHandler(this.btn_Used_Click);
            // 
            // FormDrawLinesSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 161);
            this.Controls.Add(this.btn_Used);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.textEdit_Widths);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textEdit_RegCount);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FormDrawLinesSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "多线构面";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_RegCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Widths.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public FormDrawLinesSet()
        {
            this.InitializeComponent();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        public DevExpress.XtraEditors.TextEdit textEdit_RegCount;
        public DevExpress.XtraEditors.TextEdit textEdit_Widths;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btn_Used;

        private void textEdit_RegCount_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void textEdit_Widths_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void textEdit_DLBM_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void btn_Used_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }

}
