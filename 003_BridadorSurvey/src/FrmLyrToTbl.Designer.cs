namespace Bridador.Survey
{
    partial class FrmLyrToTbl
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gridCtrlLyr = new DevExpress.XtraGrid.GridControl();
            this.gridViewLyr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
            this.btnDirPath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnDisSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDirPath.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.gridCtrlLyr);
            this.groupBox1.Location = new System.Drawing.Point(7, 33);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(529, 283);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            // 
            // gridCtrlLyr
            // 
            this.gridCtrlLyr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlLyr.Location = new System.Drawing.Point(3, 18);
            this.gridCtrlLyr.MainView = this.gridViewLyr;
            this.gridCtrlLyr.Name = "gridCtrlLyr";
            this.gridCtrlLyr.Size = new System.Drawing.Size(523, 262);
            this.gridCtrlLyr.TabIndex = 0;
            this.gridCtrlLyr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLyr});
            // 
            // gridViewLyr
            // 
            this.gridViewLyr.GridControl = this.gridCtrlLyr;
            this.gridViewLyr.Name = "gridViewLyr";
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(462, 330);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 18;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOutPut
            // 
            this.btnOutPut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutPut.Location = new System.Drawing.Point(381, 330);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(75, 23);
            this.btnOutPut.TabIndex = 17;
            this.btnOutPut.Text = "导出";
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // btnDirPath
            // 
            this.btnDirPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDirPath.Location = new System.Drawing.Point(85, 6);
            this.btnDirPath.Name = "btnDirPath";
            this.btnDirPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnDirPath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnDirPath.Size = new System.Drawing.Size(452, 21);
            this.btnDirPath.TabIndex = 16;
            this.btnDirPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnDirPath_ButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 9);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 15;
            this.labelControl1.Text = "表格路径：";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(178, 330);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 43;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnDisSel
            // 
            this.btnDisSel.Location = new System.Drawing.Point(95, 330);
            this.btnDisSel.Name = "btnDisSel";
            this.btnDisSel.Size = new System.Drawing.Size(75, 23);
            this.btnDisSel.TabIndex = 42;
            this.btnDisSel.Text = "反选";
            this.btnDisSel.Click += new System.EventHandler(this.btnDisSel_Click);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(12, 330);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelAll.TabIndex = 41;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // FrmLyrToTbl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 359);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnDisSel);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOutPut);
            this.Controls.Add(this.btnDirPath);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmLyrToTbl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导出图层数据";
            this.Load += new System.EventHandler(this.FrmLyrToTbl_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDirPath.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnOutPut;
        private DevExpress.XtraEditors.ButtonEdit btnDirPath;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.GridControl gridCtrlLyr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLyr;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnDisSel;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
    }
}
