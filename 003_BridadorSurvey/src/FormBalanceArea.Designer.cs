namespace Bridador.Survey
{
    partial class FormBalanceArea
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
            this.grContrPicAndChar = new DevExpress.XtraEditors.GroupControl();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.comBoxChose = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gridConEdit = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.simBtDe = new DevExpress.XtraEditors.SimpleButton();
            this.simBtAd = new DevExpress.XtraEditors.SimpleButton();
            this.comBoxChoose = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simBtExit = new DevExpress.XtraEditors.SimpleButton();
            this.simBtCal = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditPointLen = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditUnit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditRegionFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditAreaFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditLayerName = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).BeginInit();
            this.grContrPicAndChar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChose.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditPointLen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditUnit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditRegionFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAreaFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLayerName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // grContrPicAndChar
            // 
            this.grContrPicAndChar.Controls.Add(this.btnClear);
            this.grContrPicAndChar.Controls.Add(this.btnSelAll);
            this.grContrPicAndChar.Controls.Add(this.comBoxChose);
            this.grContrPicAndChar.Controls.Add(this.gridConEdit);
            this.grContrPicAndChar.Controls.Add(this.simBtDe);
            this.grContrPicAndChar.Controls.Add(this.simBtAd);
            this.grContrPicAndChar.Location = new System.Drawing.Point(12, 84);
            this.grContrPicAndChar.Name = "grContrPicAndChar";
            this.grContrPicAndChar.Size = new System.Drawing.Size(813, 289);
            this.grContrPicAndChar.TabIndex = 0;
            this.grContrPicAndChar.Text = "平差图层与字段设置";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(723, 203);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 25;
            this.btnClear.Text = "清空";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(723, 173);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelAll.TabIndex = 24;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // comBoxChose
            // 
            this.comBoxChose.Location = new System.Drawing.Point(679, 26);
            this.comBoxChose.Name = "comBoxChose";
            this.comBoxChose.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comBoxChose.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comBoxChose.Size = new System.Drawing.Size(126, 21);
            this.comBoxChose.TabIndex = 23;
            // 
            // gridConEdit
            // 
            this.gridConEdit.Location = new System.Drawing.Point(2, 23);
            this.gridConEdit.MainView = this.gridView1;
            this.gridConEdit.Name = "gridConEdit";
            this.gridConEdit.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox3});
            this.gridConEdit.Size = new System.Drawing.Size(671, 259);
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
            this.repositoryItemComboBox1.SelectedValueChanged += new System.EventHandler(this.repositoryItemComboBox1_SelectedValueChanged);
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
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Mask.EditMask = "[0-6]";
            this.repositoryItemTextEdit1.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemComboBox3
            // 
            this.repositoryItemComboBox3.AutoHeight = false;
            this.repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            this.repositoryItemComboBox3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // simBtDe
            // 
            this.simBtDe.Location = new System.Drawing.Point(723, 84);
            this.simBtDe.Name = "simBtDe";
            this.simBtDe.Size = new System.Drawing.Size(75, 25);
            this.simBtDe.TabIndex = 5;
            this.simBtDe.Text = "删除";
            this.simBtDe.Click += new System.EventHandler(this.simBtDel_Click);
            // 
            // simBtAd
            // 
            this.simBtAd.Location = new System.Drawing.Point(723, 53);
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
            this.simBtExit.Location = new System.Drawing.Point(735, 379);
            this.simBtExit.Name = "simBtExit";
            this.simBtExit.Size = new System.Drawing.Size(75, 27);
            this.simBtExit.TabIndex = 3;
            this.simBtExit.Text = "退出";
            this.simBtExit.Click += new System.EventHandler(this.simBtExit_Click);
            // 
            // simBtCal
            // 
            this.simBtCal.Location = new System.Drawing.Point(654, 379);
            this.simBtCal.Name = "simBtCal";
            this.simBtCal.Size = new System.Drawing.Size(75, 27);
            this.simBtCal.TabIndex = 2;
            this.simBtCal.Text = "平差";
            this.simBtCal.Click += new System.EventHandler(this.simBtCal_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelControl5);
            this.groupControl1.Controls.Add(this.labelControl4);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.comboBoxEditPointLen);
            this.groupControl1.Controls.Add(this.comboBoxEditUnit);
            this.groupControl1.Controls.Add(this.comboBoxEditRegionFld);
            this.groupControl1.Controls.Add(this.comboBoxEditAreaFld);
            this.groupControl1.Controls.Add(this.comboBoxEditLayerName);
            this.groupControl1.Location = new System.Drawing.Point(12, 1);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(813, 84);
            this.groupControl1.TabIndex = 27;
            this.groupControl1.Text = "行政区图层与字段设置";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(269, 59);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(48, 14);
            this.labelControl5.TabIndex = 9;
            this.labelControl5.Text = "小数位数";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(39, 59);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(48, 14);
            this.labelControl4.TabIndex = 8;
            this.labelControl4.Text = "面积单位";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(474, 32);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(72, 14);
            this.labelControl3.TabIndex = 7;
            this.labelControl3.Text = "控制面积字段";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(245, 32);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 14);
            this.labelControl2.TabIndex = 6;
            this.labelControl2.Text = "行政代码字段";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(27, 32);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 5;
            this.labelControl1.Text = "行政区图层";
            // 
            // comboBoxEditPointLen
            // 
            this.comboBoxEditPointLen.Location = new System.Drawing.Point(345, 56);
            this.comboBoxEditPointLen.Name = "comboBoxEditPointLen";
            this.comboBoxEditPointLen.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditPointLen.Properties.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.comboBoxEditPointLen.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditPointLen.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditPointLen.TabIndex = 4;
            // 
            // comboBoxEditUnit
            // 
            this.comboBoxEditUnit.EditValue = "";
            this.comboBoxEditUnit.Location = new System.Drawing.Point(95, 56);
            this.comboBoxEditUnit.Name = "comboBoxEditUnit";
            this.comboBoxEditUnit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditUnit.Properties.Items.AddRange(new object[] {
            "平方米",
            "亩",
            "公顷"});
            this.comboBoxEditUnit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditUnit.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditUnit.TabIndex = 3;
            // 
            // comboBoxEditRegionFld
            // 
            this.comboBoxEditRegionFld.Location = new System.Drawing.Point(345, 29);
            this.comboBoxEditRegionFld.Name = "comboBoxEditRegionFld";
            this.comboBoxEditRegionFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditRegionFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditRegionFld.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditRegionFld.TabIndex = 2;
            // 
            // comboBoxEditAreaFld
            // 
            this.comboBoxEditAreaFld.Location = new System.Drawing.Point(573, 29);
            this.comboBoxEditAreaFld.Name = "comboBoxEditAreaFld";
            this.comboBoxEditAreaFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditAreaFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditAreaFld.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditAreaFld.TabIndex = 1;
            // 
            // comboBoxEditLayerName
            // 
            this.comboBoxEditLayerName.Location = new System.Drawing.Point(95, 29);
            this.comboBoxEditLayerName.Name = "comboBoxEditLayerName";
            this.comboBoxEditLayerName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditLayerName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditLayerName.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEditLayerName.TabIndex = 0;
            this.comboBoxEditLayerName.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditLayerName_SelectedIndexChanged);
            // 
            // FormBalanceArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(833, 418);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.grContrPicAndChar);
            this.Controls.Add(this.simBtExit);
            this.Controls.Add(this.simBtCal);
            this.MinimizeBox = false;
            this.Name = "FormBalanceArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制面积平差";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDisGlobalCal_FormClosed);
            this.Load += new System.EventHandler(this.FormDisGlobalCal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).EndInit();
            this.grContrPicAndChar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChose.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditPointLen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditUnit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditRegionFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAreaFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLayerName.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditPointLen;
        private DevExpress.XtraEditors.GroupControl grContrPicAndChar;
        private DevExpress.XtraEditors.ComboBoxEdit comBoxChoose;
        private DevExpress.XtraEditors.SimpleButton simBtCal;
        private DevExpress.XtraEditors.SimpleButton simBtExit;
        private DevExpress.XtraEditors.SimpleButton simBtAd;
        private DevExpress.XtraEditors.SimpleButton simBtDe;
        private DevExpress.XtraEditors.ComboBoxEdit comBoxChose;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraGrid.GridControl gridConEdit;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox3;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditPointLen;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditUnit;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditRegionFld;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditAreaFld;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditLayerName;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
    }
}
