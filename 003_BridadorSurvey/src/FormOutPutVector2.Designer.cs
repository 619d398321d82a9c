namespace Bridador.Survey
{
	partial class FormOutPutVector2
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
			this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.BtnSave = new DevExpress.XtraEditors.SimpleButton();
			this.textEditSave = new DevExpress.XtraEditors.TextEdit();
			this.comboBoxEditCategorys = new DevExpress.XtraEditors.ComboBoxEdit();
			this.groupControl5 = new DevExpress.XtraEditors.GroupControl();
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.simpleButtonSelectAll = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButtonSelectOpposite = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButtonSelectNull = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.textEditMapSheet = new DevExpress.XtraEditors.TextEdit();
			this.comboBoxEditScale = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.checkEditAddDh = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.textEditYear = new DevExpress.XtraEditors.TextEdit();
			this.textEditXzqCode = new DevExpress.XtraEditors.TextEdit();
			this.buttonEditSavePath = new DevExpress.XtraEditors.TextEdit();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
			this.txtEditStandardTypeSavePath = new DevExpress.XtraEditors.TextEdit();
			this.txtDataExportPath = new DevExpress.XtraEditors.TextEdit();
			this.panelControlGroup = new DevExpress.XtraEditors.PanelControl();
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.chkVCT3 = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.radioGroupOtherDataTypes = new DevExpress.XtraEditors.RadioGroup();
			this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
			this.chkEditMetadata = new DevExpress.XtraEditors.CheckEdit();
			this.chkEditQsdwdmb = new DevExpress.XtraEditors.CheckEdit();
			this.chkBztjbb = new DevExpress.XtraEditors.CheckEdit();
			this.checkOutPdt = new DevExpress.XtraEditors.CheckEdit();
			this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
			this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCategorys.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl5)).BeginInit();
			this.groupControl5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
			this.groupControl3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textEditMapSheet.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonEditSavePath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtEditStandardTypeSavePath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDataExportPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).BeginInit();
			this.panelControlGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkVCT3.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupOtherDataTypes.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEditMetadata.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEditQsdwdmb.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkBztjbb.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkOutPdt.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOutPut
			// 
			this.btnOutPut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOutPut.Location = new System.Drawing.Point(569, 559);
			this.btnOutPut.Name = "btnOutPut";
			this.btnOutPut.Size = new System.Drawing.Size(75, 23);
			this.btnOutPut.TabIndex = 28;
			this.btnOutPut.Text = "输出";
			this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(650, 559);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Text = "取消";
			// 
			// BtnSave
			// 
			this.BtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnSave.Location = new System.Drawing.Point(351, 13);
			this.BtnSave.Name = "BtnSave";
			this.BtnSave.Size = new System.Drawing.Size(75, 23);
			this.BtnSave.TabIndex = 2;
			this.BtnSave.Text = "自定义保存";
			this.BtnSave.Visible = false;
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 
			// textEditSave
			// 
			this.textEditSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textEditSave.Location = new System.Drawing.Point(243, 14);
			this.textEditSave.Name = "textEditSave";
			this.textEditSave.Size = new System.Drawing.Size(86, 20);
			this.textEditSave.TabIndex = 1;
			// 
			// comboBoxEditCategorys
			// 
			this.comboBoxEditCategorys.AllowDrop = true;
			this.comboBoxEditCategorys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxEditCategorys.Location = new System.Drawing.Point(120, 14);
			this.comboBoxEditCategorys.Name = "comboBoxEditCategorys";
			this.comboBoxEditCategorys.Properties.AllowFocused = false;
			this.comboBoxEditCategorys.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboBoxEditCategorys.Size = new System.Drawing.Size(107, 20);
			this.comboBoxEditCategorys.TabIndex = 0;
			this.comboBoxEditCategorys.TextChanged += new System.EventHandler(this.comboBoxEditCategorys_TextChanged);
			// 
			// groupControl5
			// 
			this.groupControl5.Controls.Add(this.gridControl1);
			this.groupControl5.Controls.Add(this.labelControl1);
			this.groupControl5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupControl5.Location = new System.Drawing.Point(2, 32);
			this.groupControl5.Name = "groupControl5";
			this.groupControl5.ShowCaption = false;
			this.groupControl5.Size = new System.Drawing.Size(726, 266);
			this.groupControl5.TabIndex = 33;
			this.groupControl5.Text = "groupControl5";
			// 
			// gridControl1
			// 
			this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl1.Location = new System.Drawing.Point(2, 2);
			this.gridControl1.MainView = this.gridView1;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.Size = new System.Drawing.Size(722, 262);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridView1});
			// 
			// gridView1
			// 
			this.gridView1.GridControl = this.gridControl1;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsMenu.EnableColumnMenu = false;
			this.gridView1.OptionsView.ShowGroupPanel = false;
			this.gridView1.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView1_CellValueChanging);
			this.gridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseDown);
			// 
			// labelControl1
			// 
			this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelControl1.Location = new System.Drawing.Point(46, 38);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(108, 14);
			this.labelControl1.TabIndex = 41;
			this.labelControl1.Text = "原格式数据输出路径";
			this.labelControl1.Visible = false;
			// 
			// simpleButtonSelectAll
			// 
			this.simpleButtonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simpleButtonSelectAll.Location = new System.Drawing.Point(9, 559);
			this.simpleButtonSelectAll.Name = "simpleButtonSelectAll";
			this.simpleButtonSelectAll.Size = new System.Drawing.Size(75, 23);
			this.simpleButtonSelectAll.TabIndex = 34;
			this.simpleButtonSelectAll.Text = "全选";
			this.simpleButtonSelectAll.Click += new System.EventHandler(this.simpleButtonSelectAll_Click);
			// 
			// simpleButtonSelectOpposite
			// 
			this.simpleButtonSelectOpposite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simpleButtonSelectOpposite.Location = new System.Drawing.Point(90, 559);
			this.simpleButtonSelectOpposite.Name = "simpleButtonSelectOpposite";
			this.simpleButtonSelectOpposite.Size = new System.Drawing.Size(75, 23);
			this.simpleButtonSelectOpposite.TabIndex = 35;
			this.simpleButtonSelectOpposite.Text = "反选";
			this.simpleButtonSelectOpposite.Click += new System.EventHandler(this.simpleButtonSelectOpposite_Click);
			// 
			// simpleButtonSelectNull
			// 
			this.simpleButtonSelectNull.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simpleButtonSelectNull.Location = new System.Drawing.Point(171, 559);
			this.simpleButtonSelectNull.Name = "simpleButtonSelectNull";
			this.simpleButtonSelectNull.Size = new System.Drawing.Size(75, 23);
			this.simpleButtonSelectNull.TabIndex = 36;
			this.simpleButtonSelectNull.Text = "清除";
			this.simpleButtonSelectNull.Click += new System.EventHandler(this.simpleButtonSelectNull_Click);
			// 
			// labelControl5
			// 
			this.labelControl5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelControl5.Location = new System.Drawing.Point(5, -23);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(120, 14);
			this.labelControl5.TabIndex = 41;
			this.labelControl5.Text = "标准格式数据输出路径";
			this.labelControl5.Visible = false;
			// 
			// groupControl3
			// 
			this.groupControl3.Controls.Add(this.labelControl6);
			this.groupControl3.Controls.Add(this.textEditMapSheet);
			this.groupControl3.Controls.Add(this.comboBoxEditScale);
			this.groupControl3.Controls.Add(this.labelControl4);
			this.groupControl3.Controls.Add(this.labelControl3);
			this.groupControl3.Controls.Add(this.checkEditAddDh);
			this.groupControl3.Controls.Add(this.labelControl2);
			this.groupControl3.Controls.Add(this.textEditYear);
			this.groupControl3.Controls.Add(this.textEditXzqCode);
			this.groupControl3.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupControl3.Location = new System.Drawing.Point(2, 2);
			this.groupControl3.LookAndFeel.UseDefaultLookAndFeel = false;
			this.groupControl3.Name = "groupControl3";
			this.groupControl3.Size = new System.Drawing.Size(730, 68);
			this.groupControl3.TabIndex = 39;
			this.groupControl3.Text = "请填写矢量成果数据相关信息:";
			// 
			// labelControl6
			// 
			this.labelControl6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl6.Location = new System.Drawing.Point(505, 36);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(40, 14);
			this.labelControl6.TabIndex = 44;
			this.labelControl6.Text = "图幅号:";
			// 
			// textEditMapSheet
			// 
			this.textEditMapSheet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.textEditMapSheet.Location = new System.Drawing.Point(551, 34);
			this.textEditMapSheet.Name = "textEditMapSheet";
			this.textEditMapSheet.Properties.ReadOnly = true;
			this.textEditMapSheet.Size = new System.Drawing.Size(91, 20);
			this.textEditMapSheet.TabIndex = 43;
			// 
			// comboBoxEditScale
			// 
			this.comboBoxEditScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboBoxEditScale.EditValue = "I,1:2000";
			this.comboBoxEditScale.Location = new System.Drawing.Point(396, 34);
			this.comboBoxEditScale.Name = "comboBoxEditScale";
			this.comboBoxEditScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboBoxEditScale.Properties.Items.AddRange(new object[] {
			"A,1:1000000",
			"B,1:500000",
			"C,1:250000",
			"D,1:100000",
			"E,1:50000",
			"F,1:25000",
			"G,1:10000",
			"H,1:5000",
			"I,1:2000",
			"J,1:1000",
			"K,1:500"});
			this.comboBoxEditScale.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboBoxEditScale.Size = new System.Drawing.Size(100, 20);
			this.comboBoxEditScale.TabIndex = 38;
			// 
			// labelControl4
			// 
			this.labelControl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl4.Location = new System.Drawing.Point(349, 37);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(40, 14);
			this.labelControl4.TabIndex = 36;
			this.labelControl4.Text = "比例尺:";
			// 
			// labelControl3
			// 
			this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl3.Location = new System.Drawing.Point(3, 36);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(64, 14);
			this.labelControl3.TabIndex = 34;
			this.labelControl3.Text = "行政区代码:";
			// 
			// checkEditAddDh
			// 
			this.checkEditAddDh.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.checkEditAddDh.EditValue = true;
			this.checkEditAddDh.Location = new System.Drawing.Point(649, 35);
			this.checkEditAddDh.Name = "checkEditAddDh";
			this.checkEditAddDh.Properties.Caption = "添加带号";
			this.checkEditAddDh.Size = new System.Drawing.Size(77, 19);
			this.checkEditAddDh.TabIndex = 33;
			this.checkEditAddDh.Visible = false;
			// 
			// labelControl2
			// 
			this.labelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl2.Location = new System.Drawing.Point(178, 38);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(52, 14);
			this.labelControl2.TabIndex = 32;
			this.labelControl2.Text = "成果年份:";
			// 
			// textEditYear
			// 
			this.textEditYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.textEditYear.Location = new System.Drawing.Point(238, 35);
			this.textEditYear.Name = "textEditYear";
			this.textEditYear.Size = new System.Drawing.Size(95, 20);
			this.textEditYear.TabIndex = 31;
			this.textEditYear.TextChanged += new System.EventHandler(this.textEditYear_TextChanged);
			// 
			// textEditXzqCode
			// 
			this.textEditXzqCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.textEditXzqCode.Location = new System.Drawing.Point(72, 35);
			this.textEditXzqCode.Name = "textEditXzqCode";
			this.textEditXzqCode.Size = new System.Drawing.Size(95, 20);
			this.textEditXzqCode.TabIndex = 28;
			// 
			// buttonEditSavePath
			// 
			this.buttonEditSavePath.Location = new System.Drawing.Point(131, 2);
			this.buttonEditSavePath.Name = "buttonEditSavePath";
			this.buttonEditSavePath.Properties.ReadOnly = true;
			this.buttonEditSavePath.Size = new System.Drawing.Size(590, 20);
			this.buttonEditSavePath.TabIndex = 42;
			this.buttonEditSavePath.Visible = false;
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.labelControl11);
			this.panelControl1.Controls.Add(this.labelControl5);
			this.panelControl1.Controls.Add(this.txtEditStandardTypeSavePath);
			this.panelControl1.Controls.Add(this.txtDataExportPath);
			this.panelControl1.Controls.Add(this.buttonEditSavePath);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControl1.Location = new System.Drawing.Point(2, 2);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(726, 30);
			this.panelControl1.TabIndex = 43;
			// 
			// labelControl11
			// 
			this.labelControl11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelControl11.Location = new System.Drawing.Point(7, 7);
			this.labelControl11.Name = "labelControl11";
			this.labelControl11.Size = new System.Drawing.Size(72, 14);
			this.labelControl11.TabIndex = 41;
			this.labelControl11.Text = "数据输出路径";
			// 
			// txtEditStandardTypeSavePath
			// 
			this.txtEditStandardTypeSavePath.Location = new System.Drawing.Point(131, 30);
			this.txtEditStandardTypeSavePath.Name = "txtEditStandardTypeSavePath";
			this.txtEditStandardTypeSavePath.Properties.ReadOnly = true;
			this.txtEditStandardTypeSavePath.Size = new System.Drawing.Size(590, 20);
			this.txtEditStandardTypeSavePath.TabIndex = 42;
			this.txtEditStandardTypeSavePath.Visible = false;
			// 
			// txtDataExportPath
			// 
			this.txtDataExportPath.Location = new System.Drawing.Point(85, 5);
			this.txtDataExportPath.Name = "txtDataExportPath";
			this.txtDataExportPath.Properties.ReadOnly = true;
			this.txtDataExportPath.Size = new System.Drawing.Size(636, 20);
			this.txtDataExportPath.TabIndex = 42;
			// 
			// panelControlGroup
			// 
			this.panelControlGroup.Controls.Add(this.panelControl2);
			this.panelControlGroup.Controls.Add(this.groupControl3);
			this.panelControlGroup.Location = new System.Drawing.Point(7, 175);
			this.panelControlGroup.Name = "panelControlGroup";
			this.panelControlGroup.Size = new System.Drawing.Size(734, 372);
			this.panelControlGroup.TabIndex = 44;
			// 
			// panelControl2
			// 
			this.panelControl2.Controls.Add(this.groupControl5);
			this.panelControl2.Controls.Add(this.panelControl1);
			this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl2.Location = new System.Drawing.Point(2, 70);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new System.Drawing.Size(730, 300);
			this.panelControl2.TabIndex = 0;
			// 
			// labelControl7
			// 
			this.labelControl7.Appearance.Font = new System.Drawing.Font("宋体", 9F);
			this.labelControl7.Appearance.Options.UseFont = true;
			this.labelControl7.Appearance.Options.UseTextOptions = true;
			this.labelControl7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl7.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl7.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl7.Location = new System.Drawing.Point(7, 13);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(100, 24);
			this.labelControl7.TabIndex = 45;
			this.labelControl7.Text = "汇交成果方案:";
			// 
			// labelControl8
			// 
			this.labelControl8.Appearance.Font = new System.Drawing.Font("宋体", 9F);
			this.labelControl8.Appearance.Options.UseFont = true;
			this.labelControl8.Appearance.Options.UseTextOptions = true;
			this.labelControl8.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl8.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl8.Location = new System.Drawing.Point(7, 45);
			this.labelControl8.Name = "labelControl8";
			this.labelControl8.Size = new System.Drawing.Size(100, 24);
			this.labelControl8.TabIndex = 45;
			this.labelControl8.Text = "标准格式数据:";
			// 
			// chkVCT3
			// 
			this.chkVCT3.EditValue = true;
			this.chkVCT3.Location = new System.Drawing.Point(118, 48);
			this.chkVCT3.Name = "chkVCT3";
			this.chkVCT3.Properties.Caption = "VCT3.0";
			this.chkVCT3.Size = new System.Drawing.Size(75, 19);
			this.chkVCT3.TabIndex = 46;
			this.chkVCT3.CheckedChanged += new System.EventHandler(this.chkVCT3_CheckedChanged);
			// 
			// labelControl9
			// 
			this.labelControl9.Appearance.Font = new System.Drawing.Font("宋体", 9F);
			this.labelControl9.Appearance.Options.UseFont = true;
			this.labelControl9.Appearance.Options.UseTextOptions = true;
			this.labelControl9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl9.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl9.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl9.Location = new System.Drawing.Point(7, 77);
			this.labelControl9.Name = "labelControl9";
			this.labelControl9.Size = new System.Drawing.Size(100, 24);
			this.labelControl9.TabIndex = 45;
			this.labelControl9.Text = "原格式数据:";
			// 
			// radioGroupOtherDataTypes
			// 
			this.radioGroupOtherDataTypes.EditValue = 1;
			this.radioGroupOtherDataTypes.Location = new System.Drawing.Point(114, 71);
			this.radioGroupOtherDataTypes.Name = "radioGroupOtherDataTypes";
			this.radioGroupOtherDataTypes.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroupOtherDataTypes.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(5, "MapGIS6x     "),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "Shp"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "MDB"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "GDB"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(10, "None")});
			this.radioGroupOtherDataTypes.Size = new System.Drawing.Size(423, 29);
			this.radioGroupOtherDataTypes.TabIndex = 47;
			this.radioGroupOtherDataTypes.SelectedIndexChanged += new System.EventHandler(this.radioGroupOtherDataTypes_SelectedIndexChanged);
			// 
			// labelControl10
			// 
			this.labelControl10.Appearance.Font = new System.Drawing.Font("宋体", 9F);
			this.labelControl10.Appearance.Options.UseFont = true;
			this.labelControl10.Appearance.Options.UseTextOptions = true;
			this.labelControl10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl10.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl10.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl10.Location = new System.Drawing.Point(7, 138);
			this.labelControl10.Name = "labelControl10";
			this.labelControl10.Size = new System.Drawing.Size(100, 24);
			this.labelControl10.TabIndex = 45;
			this.labelControl10.Text = "其他数据:";
			// 
			// chkEditMetadata
			// 
			this.chkEditMetadata.EditValue = true;
			this.chkEditMetadata.Location = new System.Drawing.Point(118, 143);
			this.chkEditMetadata.Name = "chkEditMetadata";
			this.chkEditMetadata.Properties.Caption = "元数据";
			this.chkEditMetadata.Size = new System.Drawing.Size(75, 19);
			this.chkEditMetadata.TabIndex = 46;
			// 
			// chkEditQsdwdmb
			// 
			this.chkEditQsdwdmb.EditValue = true;
			this.chkEditQsdwdmb.Location = new System.Drawing.Point(214, 143);
			this.chkEditQsdwdmb.Name = "chkEditQsdwdmb";
			this.chkEditQsdwdmb.Properties.Caption = "权属单位代码表";
			this.chkEditQsdwdmb.Size = new System.Drawing.Size(108, 19);
			this.chkEditQsdwdmb.TabIndex = 46;
			// 
			// chkBztjbb
			// 
			this.chkBztjbb.EditValue = true;
			this.chkBztjbb.Location = new System.Drawing.Point(348, 143);
			this.chkBztjbb.Name = "chkBztjbb";
			this.chkBztjbb.Properties.Caption = "标准汇总表格";
			this.chkBztjbb.Size = new System.Drawing.Size(102, 19);
			this.chkBztjbb.TabIndex = 46;
			// 
			// checkOutPdt
			// 
			this.checkOutPdt.Location = new System.Drawing.Point(199, 48);
			this.checkOutPdt.Name = "checkOutPdt";
			this.checkOutPdt.Properties.Caption = "在VCT中导出坡度图数据";
			this.checkOutPdt.Size = new System.Drawing.Size(177, 19);
			this.checkOutPdt.TabIndex = 48;
			this.checkOutPdt.Visible = false;
			// 
			// radioGroup1
			// 
			this.radioGroup1.EditValue = 3;
			this.radioGroup1.Location = new System.Drawing.Point(114, 105);
			this.radioGroup1.Name = "radioGroup1";
			this.radioGroup1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroup1.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(5, "MapGIS6x     "),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "Shp"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "MDB"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "GDB"),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(10, "None")});
			this.radioGroup1.Size = new System.Drawing.Size(423, 29);
			this.radioGroup1.TabIndex = 50;
			// 
			// labelControl12
			// 
			this.labelControl12.Appearance.Font = new System.Drawing.Font("宋体", 9F);
			this.labelControl12.Appearance.Options.UseFont = true;
			this.labelControl12.Appearance.Options.UseTextOptions = true;
			this.labelControl12.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl12.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl12.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl12.Location = new System.Drawing.Point(7, 107);
			this.labelControl12.Name = "labelControl12";
			this.labelControl12.Size = new System.Drawing.Size(100, 24);
			this.labelControl12.TabIndex = 49;
			this.labelControl12.Text = "坡度图数据:";
			// 
			// FormOutPutVector2
			// 
			this.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 594);
			this.Controls.Add(this.radioGroup1);
			this.Controls.Add(this.labelControl12);
			this.Controls.Add(this.checkOutPdt);
			this.Controls.Add(this.radioGroupOtherDataTypes);
			this.Controls.Add(this.chkBztjbb);
			this.Controls.Add(this.chkEditQsdwdmb);
			this.Controls.Add(this.chkEditMetadata);
			this.Controls.Add(this.chkVCT3);
			this.Controls.Add(this.BtnSave);
			this.Controls.Add(this.labelControl10);
			this.Controls.Add(this.labelControl9);
			this.Controls.Add(this.labelControl8);
			this.Controls.Add(this.labelControl7);
			this.Controls.Add(this.textEditSave);
			this.Controls.Add(this.panelControlGroup);
			this.Controls.Add(this.comboBoxEditCategorys);
			this.Controls.Add(this.simpleButtonSelectNull);
			this.Controls.Add(this.simpleButtonSelectOpposite);
			this.Controls.Add(this.simpleButtonSelectAll);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOutPut);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormOutPutVector2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FormOutPutVector_Load);
			((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCategorys.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl5)).EndInit();
			this.groupControl5.ResumeLayout(false);
			this.groupControl5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
			this.groupControl3.ResumeLayout(false);
			this.groupControl3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textEditMapSheet.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonEditSavePath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtEditStandardTypeSavePath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDataExportPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).EndInit();
			this.panelControlGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.chkVCT3.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupOtherDataTypes.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEditMetadata.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEditQsdwdmb.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkBztjbb.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkOutPdt.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private DevExpress.XtraEditors.SimpleButton btnOutPut;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditCategorys;
		private DevExpress.XtraEditors.GroupControl groupControl5;
		private DevExpress.XtraGrid.GridControl gridControl1;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private DevExpress.XtraEditors.SimpleButton simpleButtonSelectAll;
		private DevExpress.XtraEditors.SimpleButton simpleButtonSelectOpposite;
		private DevExpress.XtraEditors.SimpleButton simpleButtonSelectNull;
		private DevExpress.XtraEditors.SimpleButton BtnSave;
		private DevExpress.XtraEditors.TextEdit textEditSave;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.GroupControl groupControl3;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.TextEdit textEditMapSheet;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditScale;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.CheckEdit checkEditAddDh;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.TextEdit textEditYear;
		private DevExpress.XtraEditors.TextEdit textEditXzqCode;
		private DevExpress.XtraEditors.TextEdit buttonEditSavePath;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.PanelControl panelControlGroup;
		private DevExpress.XtraEditors.PanelControl panelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.CheckEdit chkVCT3;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.RadioGroup radioGroupOtherDataTypes;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.CheckEdit chkEditMetadata;
		private DevExpress.XtraEditors.CheckEdit chkEditQsdwdmb;
		private DevExpress.XtraEditors.CheckEdit chkBztjbb;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit txtEditStandardTypeSavePath;
		private DevExpress.XtraEditors.LabelControl labelControl11;
		private DevExpress.XtraEditors.TextEdit txtDataExportPath;
		private DevExpress.XtraEditors.CheckEdit checkOutPdt;
		private DevExpress.XtraEditors.RadioGroup radioGroup1;
		private DevExpress.XtraEditors.LabelControl labelControl12;
	}
}
