namespace Bridador.Survey
{
    partial class FrmBgbTbl2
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
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmBgbTbl2));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dropInput = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barBtnItem_VetorCls = new DevExpress.XtraBars.BarButtonItem();
            this.barBtnItem_Mdb = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.bntEjfl = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.treeListUplaodData = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnLayerName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnSrcDataPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.treeListColumnDes = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemPictureEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.bntXzfl = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.btnDltb = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bntEjfl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListUplaodData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bntXzfl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDltb.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dropInput);
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.bntEjfl);
            this.groupBox2.Controls.Add(this.labelControl2);
            this.groupBox2.Controls.Add(this.treeListUplaodData);
            this.groupBox2.Location = new System.Drawing.Point(7, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(523, 216);
            this.groupBox2.TabIndex = 35;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "二调数据";
            // 
            // dropInput
            // 
            this.dropInput.DropDownControl = this.popupMenu1;
            this.dropInput.Location = new System.Drawing.Point(9, 40);
            this.dropInput.Name = "dropInput";
            this.dropInput.Size = new System.Drawing.Size(120, 23);
            this.dropInput.TabIndex = 49;
            this.dropInput.Text = "导入数据";
            this.dropInput.Click += new System.EventHandler(this.dropInput_Click);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barBtnItem_VetorCls),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBtnItem_Mdb)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barBtnItem_VetorCls
            // 
            this.barBtnItem_VetorCls.Caption = "简单要素类";
            this.barBtnItem_VetorCls.Id = 0;
            this.barBtnItem_VetorCls.Name = "barBtnItem_VetorCls";
            this.barBtnItem_VetorCls.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBtnItem_VetorCls_ItemClick);
            // 
            // barBtnItem_Mdb
            // 
            this.barBtnItem_Mdb.Caption = "mdb文件(*.mdb)";
            this.barBtnItem_Mdb.Id = 1;
            this.barBtnItem_Mdb.Name = "barBtnItem_Mdb";
            this.barBtnItem_Mdb.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBtnItem_Mdb_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barBtnItem_VetorCls,
            this.barBtnItem_Mdb});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(535, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 367);
            this.barDockControlBottom.Size = new System.Drawing.Size(535, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 367);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(535, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 367);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl3.Location = new System.Drawing.Point(355, 45);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(156, 14);
            this.labelControl3.TabIndex = 48;
            this.labelControl3.Text = "查看二级分类面积汇总表模板";
            this.labelControl3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelControl3_MouseDown);
            this.labelControl3.MouseEnter += new System.EventHandler(this.labelControl3_MouseEnter);
            this.labelControl3.MouseLeave += new System.EventHandler(this.labelControl3_MouseLeave);
            // 
            // bntEjfl
            // 
            this.bntEjfl.Location = new System.Drawing.Point(131, 18);
            this.bntEjfl.Name = "bntEjfl";
            this.bntEjfl.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.bntEjfl.Properties.Appearance.Options.UseBackColor = true;
            this.bntEjfl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.bntEjfl.Properties.ReadOnly = true;
            this.bntEjfl.Size = new System.Drawing.Size(385, 21);
            this.bntEjfl.TabIndex = 47;
            this.bntEjfl.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.bntEjfl_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl2.Location = new System.Drawing.Point(9, 21);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(120, 14);
            this.labelControl2.TabIndex = 46;
            this.labelControl2.Text = "二级分类面积汇总表：";
            // 
            // treeListUplaodData
            // 
            this.treeListUplaodData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeListUplaodData.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnLayerName,
            this.treeListColumnSrcDataPath,
            this.treeListColumnDes});
            this.treeListUplaodData.Location = new System.Drawing.Point(9, 68);
            this.treeListUplaodData.Name = "treeListUplaodData";
            this.treeListUplaodData.OptionsSelection.InvertSelection = true;
            this.treeListUplaodData.OptionsSelection.MultiSelect = true;
            this.treeListUplaodData.OptionsView.ShowIndicator = false;
            this.treeListUplaodData.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox,
            this.repositoryItemPictureEdit});
            this.treeListUplaodData.Size = new System.Drawing.Size(507, 142);
            this.treeListUplaodData.StateImageList = this.imageCollection;
            this.treeListUplaodData.TabIndex = 45;
            this.treeListUplaodData.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.treeListUplaodData_GetStateImage);
            this.treeListUplaodData.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListUplaodData_FocusedNodeChanged);
            this.treeListUplaodData.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeListUplaodData_CustomDrawNodeCell);
            // 
            // treeListColumnLayerName
            // 
            this.treeListColumnLayerName.Caption = "名称";
            this.treeListColumnLayerName.FieldName = "名称";
            this.treeListColumnLayerName.MinWidth = 125;
            this.treeListColumnLayerName.Name = "treeListColumnLayerName";
            this.treeListColumnLayerName.OptionsColumn.AllowEdit = false;
            this.treeListColumnLayerName.OptionsColumn.AllowSort = false;
            this.treeListColumnLayerName.OptionsColumn.FixedWidth = true;
            this.treeListColumnLayerName.Visible = true;
            this.treeListColumnLayerName.VisibleIndex = 0;
            this.treeListColumnLayerName.Width = 125;
            // 
            // treeListColumnSrcDataPath
            // 
            this.treeListColumnSrcDataPath.Caption = "数据";
            this.treeListColumnSrcDataPath.ColumnEdit = this.repositoryItemComboBox;
            this.treeListColumnSrcDataPath.FieldName = "数据";
            this.treeListColumnSrcDataPath.Name = "treeListColumnSrcDataPath";
            this.treeListColumnSrcDataPath.OptionsColumn.AllowSort = false;
            this.treeListColumnSrcDataPath.Visible = true;
            this.treeListColumnSrcDataPath.VisibleIndex = 1;
            this.treeListColumnSrcDataPath.Width = 71;
            // 
            // repositoryItemComboBox
            // 
            this.repositoryItemComboBox.AutoHeight = false;
            this.repositoryItemComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "file", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete, "delete", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("repositoryItemComboBox.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, "", null, null, true)});
            this.repositoryItemComboBox.HotTrackItems = false;
            this.repositoryItemComboBox.Name = "repositoryItemComboBox";
            this.repositoryItemComboBox.ReadOnly = true;
            this.repositoryItemComboBox.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this.repositoryItemComboBox.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemComboBox_ButtonClick);
            // 
            // treeListColumnDes
            // 
            this.treeListColumnDes.Caption = "目的数据名称";
            this.treeListColumnDes.FieldName = "目的数据名称";
            this.treeListColumnDes.Name = "treeListColumnDes";
            this.treeListColumnDes.OptionsColumn.AllowSort = false;
            this.treeListColumnDes.Visible = true;
            this.treeListColumnDes.VisibleIndex = 2;
            this.treeListColumnDes.Width = 309;
            // 
            // repositoryItemPictureEdit
            // 
            this.repositoryItemPictureEdit.Name = "repositoryItemPictureEdit";
            this.repositoryItemPictureEdit.NullText = " ";
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.Images.SetKeyName(0, "点.png");
            this.imageCollection.Images.SetKeyName(1, "线.png");
            this.imageCollection.Images.SetKeyName(2, "面.png");
            this.imageCollection.Images.SetKeyName(3, "组图层.png");
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.Location = new System.Drawing.Point(454, 332);
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.Btn_Cancel.TabIndex = 33;
            this.Btn_Cancel.Text = "取消";
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // Btn_OK
            // 
            this.Btn_OK.Location = new System.Drawing.Point(373, 332);
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Size = new System.Drawing.Size(75, 23);
            this.Btn_OK.TabIndex = 32;
            this.Btn_OK.Text = "计算出表";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelControl5);
            this.groupBox1.Controls.Add(this.bntXzfl);
            this.groupBox1.Controls.Add(this.labelControl4);
            this.groupBox1.Controls.Add(this.btnDltb);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Location = new System.Drawing.Point(7, 219);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(523, 107);
            this.groupBox1.TabIndex = 36;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "三调数据";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl5.Location = new System.Drawing.Point(355, 52);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(156, 14);
            this.labelControl5.TabIndex = 50;
            this.labelControl5.Text = "查看现状分类面积汇总表模板";
            this.labelControl5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelControl5_MouseDown);
            this.labelControl5.MouseEnter += new System.EventHandler(this.labelControl5_MouseEnter);
            this.labelControl5.MouseLeave += new System.EventHandler(this.labelControl5_MouseLeave);
            // 
            // bntXzfl
            // 
            this.bntXzfl.Location = new System.Drawing.Point(130, 23);
            this.bntXzfl.Name = "bntXzfl";
            this.bntXzfl.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.bntXzfl.Properties.Appearance.Options.UseBackColor = true;
            this.bntXzfl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.bntXzfl.Properties.ReadOnly = true;
            this.bntXzfl.Size = new System.Drawing.Size(385, 21);
            this.bntXzfl.TabIndex = 49;
            this.bntXzfl.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.bntXzfl_ButtonClick);
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl4.Location = new System.Drawing.Point(8, 26);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(120, 14);
            this.labelControl4.TabIndex = 48;
            this.labelControl4.Text = "现状分类面积汇总表：";
            // 
            // btnDltb
            // 
            this.btnDltb.Location = new System.Drawing.Point(131, 72);
            this.btnDltb.Name = "btnDltb";
            this.btnDltb.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.btnDltb.Properties.Appearance.Options.UseBackColor = true;
            this.btnDltb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnDltb.Properties.ReadOnly = true;
            this.btnDltb.Size = new System.Drawing.Size(385, 21);
            this.btnDltb.TabIndex = 1;
            this.btnDltb.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnDltb_ButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl1.Location = new System.Drawing.Point(68, 75);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "地类图斑：";
            // 
            // FrmBgbTbl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 367);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_OK);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.MinimizeBox = false;
            this.Name = "FrmBgbTbl2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "二三调流量分析表";
            this.Load += new System.EventHandler(this.FrmBgbTbl_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bntEjfl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListUplaodData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bntXzfl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDltb.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.ButtonEdit btnDltb;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraTreeList.TreeList treeListUplaodData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnLayerName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnSrcDataPath;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit;
        private DevExpress.Utils.ImageCollection imageCollection;
        private DevExpress.XtraEditors.ButtonEdit bntEjfl;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.DropDownButton dropInput;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barBtnItem_VetorCls;
        private DevExpress.XtraBars.BarButtonItem barBtnItem_Mdb;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDes;
        private DevExpress.XtraEditors.ButtonEdit bntXzfl;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
    }
}
