namespace Bridador.Survey
{
    partial class FormRegionCompareSelYear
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
            this.comboBoxEditOldYear = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditNewYear = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditOldYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditNewYear.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxEditOldYear
            // 
            this.comboBoxEditOldYear.Location = new System.Drawing.Point(176, 14);
            this.comboBoxEditOldYear.Name = "comboBoxEditOldYear";
            this.comboBoxEditOldYear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditOldYear.Size = new System.Drawing.Size(117, 21);
            this.comboBoxEditOldYear.TabIndex = 0;
            // 
            // comboBoxEditNewYear
            // 
            this.comboBoxEditNewYear.Location = new System.Drawing.Point(176, 48);
            this.comboBoxEditNewYear.Name = "comboBoxEditNewYear";
            this.comboBoxEditNewYear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditNewYear.Size = new System.Drawing.Size(117, 21);
            this.comboBoxEditNewYear.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(113, 17);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(36, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "旧年度";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(113, 51);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(36, 14);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "新年度";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(300, 79);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(205, 79);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormRegionCompareSelYear
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 120);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboBoxEditNewYear);
            this.Controls.Add(this.comboBoxEditOldYear);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegionCompareSelYear";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "相邻两次下发数据检测";
            this.Load += new System.EventHandler(this.FormRegionCompareSelYear_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditOldYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditNewYear.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditOldYear;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditNewYear;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        public int iOldYear = 0;
        public int iNewYear = 0;
        public Bridador.BaseDC.PrjInfo prjInfoOld = null;
        public Bridador.BaseDC.PrjInfo prjInfoNew = null;

    }
}
