namespace Bridador.Survey
{
    partial class FrmCreateJHTB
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCreateJHTB));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.sbtCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.stbOK = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.layerSelectComboBoxFirstLayer = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.layerSelectComboBoxDesLayer = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit2 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.txt_x1 = new DevExpress.XtraEditors.TextEdit();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textEdit2 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_y2 = new DevExpress.XtraEditors.TextEdit();
            this.txt_x2 = new DevExpress.XtraEditors.TextEdit();
            this.txt_y1 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.treeListScale = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnScale = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnLayer = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemButtonEditSelLayer = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.checkEditMul = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditAddPoint = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditNoUnion = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxFirstLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxDesLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_x1.Properties)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_y2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_x2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_y1.Properties)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSelLayer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMul.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddPoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNoUnion.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // sbtCancel
            // 
            this.sbtCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbtCancel.Location = new System.Drawing.Point(412, 479);
            this.sbtCancel.Name = "sbtCancel";
            this.sbtCancel.Size = new System.Drawing.Size(75, 23);
            this.sbtCancel.TabIndex = 9;
            this.sbtCancel.Text = "取消";
            this.sbtCancel.Click += new System.EventHandler(this.sbtCancel_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(272, 109);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "比例尺:   ";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Location = new System.Drawing.Point(338, 106);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(245, 245, 247);
            this.comboBoxEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Size = new System.Drawing.Size(128, 21);
            this.comboBoxEdit1.TabIndex = 5;
            this.comboBoxEdit1.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit1_SelectedIndexChanged);
            // 
            // stbOK
            // 
            this.stbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.stbOK.Location = new System.Drawing.Point(331, 479);
            this.stbOK.Name = "stbOK";
            this.stbOK.Size = new System.Drawing.Size(75, 23);
            this.stbOK.TabIndex = 8;
            this.stbOK.Text = "生成";
            this.stbOK.Click += new System.EventHandler(this.stbOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.layerSelectComboBoxFirstLayer);
            this.groupBox1.Controls.Add(this.layerSelectComboBoxDesLayer);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(475, 91);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "选项";
            // 
            // layerSelectComboBoxFirstLayer
            // 
            this.layerSelectComboBoxFirstLayer.CanEdit = true;
            this.layerSelectComboBoxFirstLayer.CustomLayerStyle = true;
            this.layerSelectComboBoxFirstLayer.Document = null;
            this.layerSelectComboBoxFirstLayer.Filter = "简单要素类|sfcls";
            this.layerSelectComboBoxFirstLayer.Location = new System.Drawing.Point(77, 20);
            this.layerSelectComboBoxFirstLayer.Map = null;
            this.layerSelectComboBoxFirstLayer.Name = "layerSelectComboBoxFirstLayer";
            this.layerSelectComboBoxFirstLayer.Properties.AutoComplete = false;
            this.layerSelectComboBoxFirstLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBoxFirstLayer.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectComboBoxFirstLayer.Properties.PopupFormSize = new System.Drawing.Size(389, 0);
            this.layerSelectComboBoxFirstLayer.Scene = null;
            this.layerSelectComboBoxFirstLayer.ShowOpenFileButton = true;
            this.layerSelectComboBoxFirstLayer.ShowTextEditImage = false;
            this.layerSelectComboBoxFirstLayer.Size = new System.Drawing.Size(389, 21);
            this.layerSelectComboBoxFirstLayer.TabIndex = 5;
            this.layerSelectComboBoxFirstLayer.EditValueChanged += new System.EventHandler(this.layerSelectComboBoxFirstLayer_EditValueChanged);
            // 
            // layerSelectComboBoxDesLayer
            // 
            this.layerSelectComboBoxDesLayer.CanEdit = true;
            this.layerSelectComboBoxDesLayer.CustomLayerStyle = false;
            this.layerSelectComboBoxDesLayer.Document = null;
            this.layerSelectComboBoxDesLayer.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxDesLayer.Location = new System.Drawing.Point(77, 57);
            this.layerSelectComboBoxDesLayer.Map = null;
            this.layerSelectComboBoxDesLayer.Name = "layerSelectComboBoxDesLayer";
            this.layerSelectComboBoxDesLayer.Properties.AutoComplete = false;
            this.layerSelectComboBoxDesLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "save", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, true)});
            this.layerSelectComboBoxDesLayer.Properties.PopupFormSize = new System.Drawing.Size(389, 0);
            this.layerSelectComboBoxDesLayer.Scene = null;
            this.layerSelectComboBoxDesLayer.ShowOpenFileButton = false;
            this.layerSelectComboBoxDesLayer.ShowTextEditImage = false;
            this.layerSelectComboBoxDesLayer.Size = new System.Drawing.Size(389, 21);
            this.layerSelectComboBoxDesLayer.TabIndex = 4;
            this.layerSelectComboBoxDesLayer.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.layerSelectComboBoxDesLayer_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(7, 60);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(64, 14);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "存储位置： ";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 23);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(64, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "空间数据： ";
            // 
            // comboBoxEdit2
            // 
            this.comboBoxEdit2.Location = new System.Drawing.Point(338, 75);
            this.comboBoxEdit2.Name = "comboBoxEdit2";
            this.comboBoxEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit2.Properties.ReadOnly = true;
            this.comboBoxEdit2.Size = new System.Drawing.Size(128, 21);
            this.comboBoxEdit2.TabIndex = 59;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(271, 78);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(60, 14);
            this.labelControl9.TabIndex = 58;
            this.labelControl9.Text = "坐标系：   ";
            // 
            // textEdit1
            // 
            this.textEdit1.EditValue = "";
            this.textEdit1.Location = new System.Drawing.Point(338, 44);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Properties.ReadOnly = true;
            this.textEdit1.Size = new System.Drawing.Size(128, 21);
            this.textEdit1.TabIndex = 56;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(266, 47);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(64, 14);
            this.labelControl4.TabIndex = 55;
            this.labelControl4.Text = "中央经度:   ";
            // 
            // txt_x1
            // 
            this.txt_x1.EditValue = "";
            this.txt_x1.Location = new System.Drawing.Point(35, 58);
            this.txt_x1.Name = "txt_x1";
            this.txt_x1.Properties.ReadOnly = true;
            this.txt_x1.Size = new System.Drawing.Size(105, 21);
            this.txt_x1.TabIndex = 47;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxEdit2);
            this.groupBox2.Controls.Add(this.textEdit2);
            this.groupBox2.Controls.Add(this.labelControl10);
            this.groupBox2.Controls.Add(this.labelControl9);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.comboBoxEdit1);
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.txt_x1);
            this.groupBox2.Controls.Add(this.textEdit1);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.labelControl4);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txt_y2);
            this.groupBox2.Controls.Add(this.txt_x2);
            this.groupBox2.Controls.Add(this.txt_y1);
            this.groupBox2.Controls.Add(this.labelControl8);
            this.groupBox2.Controls.Add(this.labelControl7);
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.labelControl6);
            this.groupBox2.Location = new System.Drawing.Point(12, 109);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(475, 139);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "属性";
            // 
            // textEdit2
            // 
            this.textEdit2.EditValue = "";
            this.textEdit2.Location = new System.Drawing.Point(338, 13);
            this.textEdit2.Name = "textEdit2";
            this.textEdit2.Properties.ReadOnly = true;
            this.textEdit2.Size = new System.Drawing.Size(128, 21);
            this.textEdit2.TabIndex = 60;
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(266, 16);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(64, 14);
            this.labelControl10.TabIndex = 58;
            this.labelControl10.Text = "投影分带:   ";
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Location = new System.Drawing.Point(259, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(3, 116);
            this.label4.TabIndex = 57;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(142, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(3, 116);
            this.label3.TabIndex = 54;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(151, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 3);
            this.label2.TabIndex = 53;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(32, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 3);
            this.label1.TabIndex = 52;
            // 
            // txt_y2
            // 
            this.txt_y2.EditValue = "";
            this.txt_y2.Location = new System.Drawing.Point(152, 102);
            this.txt_y2.Name = "txt_y2";
            this.txt_y2.Properties.ReadOnly = true;
            this.txt_y2.Size = new System.Drawing.Size(105, 21);
            this.txt_y2.TabIndex = 51;
            // 
            // txt_x2
            // 
            this.txt_x2.EditValue = "";
            this.txt_x2.Location = new System.Drawing.Point(151, 58);
            this.txt_x2.Name = "txt_x2";
            this.txt_x2.Properties.ReadOnly = true;
            this.txt_x2.Size = new System.Drawing.Size(105, 21);
            this.txt_x2.TabIndex = 50;
            // 
            // txt_y1
            // 
            this.txt_y1.EditValue = "";
            this.txt_y1.Location = new System.Drawing.Point(35, 102);
            this.txt_y1.Name = "txt_y1";
            this.txt_y1.Properties.ReadOnly = true;
            this.txt_y1.Size = new System.Drawing.Size(105, 21);
            this.txt_y1.TabIndex = 49;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(2, 105);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(28, 14);
            this.labelControl8.TabIndex = 48;
            this.labelControl8.Text = "Y纬: ";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(3, 61);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(27, 14);
            this.labelControl7.TabIndex = 10;
            this.labelControl7.Text = "X经: ";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(162, 17);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(60, 14);
            this.labelControl5.TabIndex = 3;
            this.labelControl5.Text = "右下角坐标";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(49, 17);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(60, 14);
            this.labelControl6.TabIndex = 2;
            this.labelControl6.Text = "左下角坐标";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.treeListScale);
            this.groupBox3.Enabled = false;
            this.groupBox3.Location = new System.Drawing.Point(12, 254);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(475, 216);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "其他比例尺";
            // 
            // treeListScale
            // 
            this.treeListScale.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnScale,
            this.treeListColumnLayer});
            this.treeListScale.Location = new System.Drawing.Point(11, 20);
            this.treeListScale.Name = "treeListScale";
            this.treeListScale.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEditSelLayer});
            this.treeListScale.Size = new System.Drawing.Size(455, 190);
            this.treeListScale.TabIndex = 0;
            // 
            // treeListColumnScale
            // 
            this.treeListColumnScale.Caption = "比例尺";
            this.treeListColumnScale.FieldName = "比例尺";
            this.treeListColumnScale.Name = "treeListColumnScale";
            this.treeListColumnScale.OptionsColumn.AllowEdit = false;
            this.treeListColumnScale.Visible = true;
            this.treeListColumnScale.VisibleIndex = 0;
            this.treeListColumnScale.Width = 119;
            // 
            // treeListColumnLayer
            // 
            this.treeListColumnLayer.Caption = "图层";
            this.treeListColumnLayer.ColumnEdit = this.repositoryItemButtonEditSelLayer;
            this.treeListColumnLayer.FieldName = "图层";
            this.treeListColumnLayer.Name = "treeListColumnLayer";
            this.treeListColumnLayer.Visible = true;
            this.treeListColumnLayer.VisibleIndex = 1;
            this.treeListColumnLayer.Width = 318;
            // 
            // repositoryItemButtonEditSelLayer
            // 
            this.repositoryItemButtonEditSelLayer.AutoHeight = false;
            this.repositoryItemButtonEditSelLayer.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditSelLayer.Name = "repositoryItemButtonEditSelLayer";
            this.repositoryItemButtonEditSelLayer.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEditSelLayer_ButtonClick);
            // 
            // checkEditMul
            // 
            this.checkEditMul.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkEditMul.Location = new System.Drawing.Point(12, 481);
            this.checkEditMul.Name = "checkEditMul";
            this.checkEditMul.Properties.Caption = "生成混合接合图表";
            this.checkEditMul.Size = new System.Drawing.Size(121, 19);
            this.checkEditMul.TabIndex = 12;
            this.checkEditMul.CheckedChanged += new System.EventHandler(this.checkEditMul_CheckedChanged);
            // 
            // checkEditAddPoint
            // 
            this.checkEditAddPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkEditAddPoint.EditValue = true;
            this.checkEditAddPoint.Location = new System.Drawing.Point(133, 481);
            this.checkEditAddPoint.Name = "checkEditAddPoint";
            this.checkEditAddPoint.Properties.Caption = "整秒处打点";
            this.checkEditAddPoint.Size = new System.Drawing.Size(83, 19);
            this.checkEditAddPoint.TabIndex = 13;
            // 
            // checkEditNoUnion
            // 
            this.checkEditNoUnion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkEditNoUnion.EditValue = true;
            this.checkEditNoUnion.Location = new System.Drawing.Point(219, 481);
            this.checkEditNoUnion.Name = "checkEditNoUnion";
            this.checkEditNoUnion.Properties.Caption = "过滤不相交图幅";
            this.checkEditNoUnion.Size = new System.Drawing.Size(108, 19);
            this.checkEditNoUnion.TabIndex = 14;
            // 
            // FrmCreateJHTB
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(499, 509);
            this.Controls.Add(this.checkEditNoUnion);
            this.Controls.Add(this.checkEditMul);
            this.Controls.Add(this.sbtCancel);
            this.Controls.Add(this.stbOK);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkEditAddPoint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmCreateJHTB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成接合图表";
            this.Load += new System.EventHandler(this.FrmCreateJHTB_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxFirstLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxDesLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_x1.Properties)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_y2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_x2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_y1.Properties)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSelLayer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMul.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddPoint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNoUnion.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.SimpleButton sbtCancel;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.SimpleButton stbOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit txt_y1;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.TextEdit txt_x1;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.TextEdit txt_y2;
        private DevExpress.XtraEditors.TextEdit txt_x2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit2;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.TextEdit textEdit2;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.CheckEdit checkEditMul;
        private DevExpress.XtraTreeList.TreeList treeListScale;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnScale;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnLayer;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditSelLayer;
        private DevExpress.XtraEditors.CheckEdit checkEditAddPoint;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxDesLayer;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxFirstLayer;
        private DevExpress.XtraEditors.CheckEdit checkEditNoUnion;
    }
}
