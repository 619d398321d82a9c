namespace Bridador.Survey
{
    partial class FrmGetZDByDltb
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
            this.btnSave = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gridCtrlFld = new DevExpress.XtraGrid.GridControl();
            this.gridViewFld = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnDisSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
            this.combLyrName = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlFld)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFld)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.combLyrName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 17;
            this.labelControl1.Text = "选择图层：";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(90, 42);
            this.btnSave.Name = "btnSave";
            this.btnSave.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSave.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnSave.Size = new System.Drawing.Size(444, 21);
            this.btnSave.TabIndex = 20;
            this.btnSave.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSave_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 45);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 19;
            this.labelControl2.Text = "保存路径：";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.gridCtrlFld);
            this.groupBox1.Location = new System.Drawing.Point(8, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(529, 240);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "相等条件设置";
            // 
            // gridCtrlFld
            // 
            this.gridCtrlFld.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlFld.Location = new System.Drawing.Point(3, 18);
            this.gridCtrlFld.MainView = this.gridViewFld;
            this.gridCtrlFld.Name = "gridCtrlFld";
            this.gridCtrlFld.Size = new System.Drawing.Size(523, 219);
            this.gridCtrlFld.TabIndex = 0;
            this.gridCtrlFld.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewFld});
            // 
            // gridViewFld
            // 
            this.gridViewFld.GridControl = this.gridCtrlFld;
            this.gridViewFld.Name = "gridViewFld";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(173, 324);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 48;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnDisSel
            // 
            this.btnDisSel.Location = new System.Drawing.Point(90, 324);
            this.btnDisSel.Name = "btnDisSel";
            this.btnDisSel.Size = new System.Drawing.Size(75, 23);
            this.btnDisSel.TabIndex = 47;
            this.btnDisSel.Text = "反选";
            this.btnDisSel.Click += new System.EventHandler(this.btnDisSel_Click);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(7, 324);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelAll.TabIndex = 46;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(457, 324);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 45;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOutPut
            // 
            this.btnOutPut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutPut.Location = new System.Drawing.Point(376, 324);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(75, 23);
            this.btnOutPut.TabIndex = 44;
            this.btnOutPut.Text = "提取";
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // combLyrName
            // 
            this.combLyrName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.combLyrName.Location = new System.Drawing.Point(90, 9);
            this.combLyrName.Name = "combLyrName";
            this.combLyrName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.combLyrName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.combLyrName.Size = new System.Drawing.Size(444, 21);
            this.combLyrName.TabIndex = 18;
            this.combLyrName.SelectedValueChanged += new System.EventHandler(this.combLyrName_SelectedValueChanged);
            // 
            // FrmGetZDByDltb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 359);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnDisSel);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOutPut);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.combLyrName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmGetZDByDltb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提取宗地";
            this.Load += new System.EventHandler(this.FrmGetZDByDltb_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnSave.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlFld)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFld)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.combLyrName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnSave;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraGrid.GridControl gridCtrlFld;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewFld;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnDisSel;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnOutPut;
        private DevExpress.XtraEditors.ComboBoxEdit combLyrName;

    }
}
