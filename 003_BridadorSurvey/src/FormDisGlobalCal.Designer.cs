namespace Bridador.Survey
{
    partial class FormDisGlobalCal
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
            this.grContrPicAndChar = new DevExpress.XtraEditors.GroupControl();
            this.gridConEdit = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.comBoxChose = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simBtDe = new DevExpress.XtraEditors.SimpleButton();
            this.simBtAd = new DevExpress.XtraEditors.SimpleButton();
            this.comBoxChoose = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simBtExit = new DevExpress.XtraEditors.SimpleButton();
            this.simBtCal = new DevExpress.XtraEditors.SimpleButton();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).BeginInit();
            this.grContrPicAndChar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChose.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // grContrPicAndChar
            // 
            this.grContrPicAndChar.Controls.Add(this.gridConEdit);
            this.grContrPicAndChar.Location = new System.Drawing.Point(0, 29);
            this.grContrPicAndChar.Name = "grContrPicAndChar";
            this.grContrPicAndChar.Size = new System.Drawing.Size(513, 258);
            this.grContrPicAndChar.TabIndex = 0;
            this.grContrPicAndChar.Text = "图层与字段设置";
            // 
            // gridConEdit
            // 
            this.gridConEdit.Location = new System.Drawing.Point(2, 23);
            this.gridConEdit.MainView = this.gridView1;
            this.gridConEdit.Name = "gridConEdit";
            this.gridConEdit.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2,
            this.repositoryItemCheckedComboBoxEdit1});
            this.gridConEdit.Size = new System.Drawing.Size(511, 230);
            this.gridConEdit.TabIndex = 0;
            this.gridConEdit.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridConEdit.Load += new System.EventHandler(this.gridConEdit_Load);
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridConEdit;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemComboBox2
            // 
            this.repositoryItemComboBox2.AutoHeight = false;
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            this.repositoryItemComboBox2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox2.SelectedValueChanged += new System.EventHandler(this.repositoryItemComboBox2_SelectedValueChanged);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(93, 293);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 27);
            this.btnClear.TabIndex = 25;
            this.btnClear.Text = "清空";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(12, 293);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(75, 27);
            this.btnSelAll.TabIndex = 24;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // comBoxChose
            // 
            this.comBoxChose.Location = new System.Drawing.Point(2, 4);
            this.comBoxChose.Name = "comBoxChose";
            this.comBoxChose.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comBoxChose.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comBoxChose.Size = new System.Drawing.Size(126, 21);
            this.comBoxChose.TabIndex = 23;
            // 
            // simBtDe
            // 
            this.simBtDe.Location = new System.Drawing.Point(215, 2);
            this.simBtDe.Name = "simBtDe";
            this.simBtDe.Size = new System.Drawing.Size(75, 25);
            this.simBtDe.TabIndex = 5;
            this.simBtDe.Text = "删除";
            this.simBtDe.Click += new System.EventHandler(this.simBtDel_Click);
            // 
            // simBtAd
            // 
            this.simBtAd.Location = new System.Drawing.Point(134, 2);
            this.simBtAd.Name = "simBtAd";
            this.simBtAd.Size = new System.Drawing.Size(75, 25);
            this.simBtAd.TabIndex = 4;
            this.simBtAd.Text = "添加";
            this.simBtAd.Click += new System.EventHandler(this.simBtAdd_Click);
            // 
            // comBoxChoose
            // 
            this.comBoxChoose.Location = new System.Drawing.Point(0, 0);
            this.comBoxChoose.Name = "comBoxChoose";
            this.comBoxChoose.Size = new System.Drawing.Size(100, 21);
            this.comBoxChoose.TabIndex = 0;
            // 
            // simBtExit
            // 
            this.simBtExit.Location = new System.Drawing.Point(426, 293);
            this.simBtExit.Name = "simBtExit";
            this.simBtExit.Size = new System.Drawing.Size(75, 27);
            this.simBtExit.TabIndex = 3;
            this.simBtExit.Text = "退出";
            this.simBtExit.Click += new System.EventHandler(this.simBtExit_Click);
            // 
            // simBtCal
            // 
            this.simBtCal.Location = new System.Drawing.Point(345, 293);
            this.simBtCal.Name = "simBtCal";
            this.simBtCal.Size = new System.Drawing.Size(75, 27);
            this.simBtCal.TabIndex = 2;
            this.simBtCal.Text = "计算";
            this.simBtCal.Click += new System.EventHandler(this.simBtCal_Click);
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            // 
            // FormDisGlobalCal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 324);
            this.Controls.Add(this.comBoxChose);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.simBtDe);
            this.Controls.Add(this.grContrPicAndChar);
            this.Controls.Add(this.simBtAd);
            this.Controls.Add(this.simBtExit);
            this.Controls.Add(this.simBtCal);
            this.MinimizeBox = false;
            this.Name = "FormDisGlobalCal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "椭球面积计算";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDisGlobalCal_FormClosed);
            this.Load += new System.EventHandler(this.FormDisGlobalCal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).EndInit();
            this.grContrPicAndChar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChose.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemComboBox3;
        private DevExpress.XtraEditors.GroupControl grContrPicAndChar;
        private DevExpress.XtraGrid.GridControl gridConEdit;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.ComboBoxEdit comBoxChoose;
        private DevExpress.XtraEditors.SimpleButton simBtCal;
        private DevExpress.XtraEditors.SimpleButton simBtExit;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraEditors.SimpleButton simBtAd;
        private DevExpress.XtraEditors.SimpleButton simBtDe;
        private DevExpress.XtraEditors.ComboBoxEdit comBoxChose;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
    }
}
