namespace Bridador.SurveyAlter
{
    partial class FormHG_XZQAtt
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
            this.XQSPopupMenu = new DevExpress.XtraBars.PopupMenu();
            this.newBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.joinBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.XtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.ZlXtraTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.zlGridControl = new DevExpress.XtraGrid.GridControl();
            this.gridViewZl = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.QsXtraTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.qsGridControl = new DevExpress.XtraGrid.GridControl();
            this.gridViewQs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.SBYes = new DevExpress.XtraEditors.SimpleButton();
            this.SBno = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            this.CmbAssociatedType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnEditRegion = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.XQSPopupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl)).BeginInit();
            this.XtraTabControl.SuspendLayout();
            this.ZlXtraTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zlGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZl)).BeginInit();
            this.QsXtraTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.qsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewQs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CmbAssociatedType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // XQSPopupMenu
            // 
            this.XQSPopupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.newBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.joinBarButtonItem)});
            this.XQSPopupMenu.Manager = this.barManager1;
            this.XQSPopupMenu.Name = "XQSPopupMenu";
            // 
            // newBarButtonItem
            // 
            this.newBarButtonItem.Caption = "新增辖区";
            this.newBarButtonItem.Id = 0;
            this.newBarButtonItem.Name = "newBarButtonItem";
            this.newBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.newBarButtonItem_ItemClick);
            // 
            // joinBarButtonItem
            // 
            this.joinBarButtonItem.Caption = "并入辖区";
            this.joinBarButtonItem.Id = 1;
            this.joinBarButtonItem.Name = "joinBarButtonItem";
            this.joinBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.joinBarButtonItem_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.newBarButtonItem,
            this.joinBarButtonItem});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlTop.Size = new System.Drawing.Size(1270, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 705);
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlBottom.Size = new System.Drawing.Size(1270, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 705);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1270, 0);
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 705);
            // 
            // XtraTabControl
            // 
            this.XtraTabControl.Location = new System.Drawing.Point(0, 0);
            this.XtraTabControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.XtraTabControl.Name = "XtraTabControl";
            this.XtraTabControl.SelectedTabPage = this.ZlXtraTabPage;
            this.XtraTabControl.Size = new System.Drawing.Size(1257, 629);
            this.XtraTabControl.TabIndex = 6;
            this.XtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.ZlXtraTabPage,
            this.QsXtraTabPage});
            // 
            // ZlXtraTabPage
            // 
            this.ZlXtraTabPage.Controls.Add(this.zlGridControl);
            this.ZlXtraTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ZlXtraTabPage.Name = "ZlXtraTabPage";
            this.ZlXtraTabPage.Size = new System.Drawing.Size(1250, 593);
            this.ZlXtraTabPage.Text = "座落单位代码";
            // 
            // zlGridControl
            // 
            this.zlGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zlGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.zlGridControl.Location = new System.Drawing.Point(0, 0);
            this.zlGridControl.MainView = this.gridViewZl;
            this.zlGridControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.zlGridControl.MenuManager = this.barManager1;
            this.zlGridControl.Name = "zlGridControl";
            this.zlGridControl.Size = new System.Drawing.Size(1250, 593);
            this.zlGridControl.TabIndex = 0;
            this.zlGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewZl});
            // 
            // gridViewZl
            // 
            this.gridViewZl.GridControl = this.zlGridControl;
            this.gridViewZl.Name = "gridViewZl";
            this.gridViewZl.OptionsView.ShowGroupPanel = false;
            this.gridViewZl.DoubleClick += new System.EventHandler(this.gridViewZl_DoubleClick);
            // 
            // QsXtraTabPage
            // 
            this.QsXtraTabPage.Controls.Add(this.qsGridControl);
            this.QsXtraTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.QsXtraTabPage.Name = "QsXtraTabPage";
            this.QsXtraTabPage.Size = new System.Drawing.Size(1250, 593);
            this.QsXtraTabPage.Text = "权属单位代码";
            // 
            // qsGridControl
            // 
            this.qsGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.qsGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.qsGridControl.Location = new System.Drawing.Point(0, 0);
            this.qsGridControl.MainView = this.gridViewQs;
            this.qsGridControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.qsGridControl.MenuManager = this.barManager1;
            this.qsGridControl.Name = "qsGridControl";
            this.qsGridControl.Size = new System.Drawing.Size(1250, 593);
            this.qsGridControl.TabIndex = 2;
            this.qsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewQs});
            // 
            // gridViewQs
            // 
            this.gridViewQs.GridControl = this.qsGridControl;
            this.gridViewQs.Name = "gridViewQs";
            this.gridViewQs.OptionsView.ShowGroupPanel = false;
            // 
            // SBYes
            // 
            this.SBYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.SBYes.Location = new System.Drawing.Point(1051, 651);
            this.SBYes.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SBYes.Name = "SBYes";
            this.SBYes.Size = new System.Drawing.Size(86, 30);
            this.SBYes.TabIndex = 11;
            this.SBYes.Text = "确定";
            this.SBYes.Click += new System.EventHandler(this.SBYes_Click);
            // 
            // SBno
            // 
            this.SBno.DialogResult = System.Windows.Forms.DialogResult.No;
            this.SBno.Location = new System.Drawing.Point(1144, 652);
            this.SBno.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SBno.Name = "SBno";
            this.SBno.Size = new System.Drawing.Size(86, 30);
            this.SBno.TabIndex = 12;
            this.SBno.Text = "取消";
            this.SBno.Click += new System.EventHandler(this.SBno_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(29, 636);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(203, 18);
            this.labelControl1.TabIndex = 13;
            this.labelControl1.Text = "注：   1、双击行更改目的区域";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(61, 662);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(187, 18);
            this.labelControl2.TabIndex = 13;
            this.labelControl2.Text = "  2、按住ctrl单击行多选统改";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(450, 652);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(86, 30);
            this.simpleButton1.TabIndex = 23;
            this.simpleButton1.Text = "统赋";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click_1);
            // 
            // simpleButton3
            // 
            this.simpleButton3.Location = new System.Drawing.Point(545, 652);
            this.simpleButton3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new System.Drawing.Size(86, 30);
            this.simpleButton3.TabIndex = 24;
            this.simpleButton3.Text = "选赋";
            this.simpleButton3.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // CmbAssociatedType
            // 
            this.CmbAssociatedType.EditValue = "座落-->权属";
            this.CmbAssociatedType.Location = new System.Drawing.Point(882, 651);
            this.CmbAssociatedType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.CmbAssociatedType.MenuManager = this.barManager1;
            this.CmbAssociatedType.Name = "CmbAssociatedType";
            this.CmbAssociatedType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.CmbAssociatedType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.CmbAssociatedType.Properties.Items.AddRange(new object[] {
            "座落-->权属",
            "权属-->座落",
            "座落<->权属",
            "无"});
            this.CmbAssociatedType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.CmbAssociatedType.Size = new System.Drawing.Size(158, 26);
            this.CmbAssociatedType.TabIndex = 29;
            this.CmbAssociatedType.SelectedIndexChanged += new System.EventHandler(this.CmbAssociatedType_SelectedIndexChanged);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(813, 656);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(75, 18);
            this.labelControl3.TabIndex = 30;
            this.labelControl3.Text = "联动方式：";
            // 
            // btnEditRegion
            // 
            this.btnEditRegion.Location = new System.Drawing.Point(337, 652);
            this.btnEditRegion.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnEditRegion.Name = "btnEditRegion";
            this.btnEditRegion.Size = new System.Drawing.Size(106, 30);
            this.btnEditRegion.TabIndex = 35;
            this.btnEditRegion.Text = "编辑行政区划";
            this.btnEditRegion.Click += new System.EventHandler(this.btnEditRegion_Click);
            // 
            // FormHG_XZQAtt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1270, 705);
            this.Controls.Add(this.btnEditRegion);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.simpleButton3);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.CmbAssociatedType);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.SBno);
            this.Controls.Add(this.SBYes);
            this.Controls.Add(this.XtraTabControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FormHG_XZQAtt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "划归选择";
            ((System.ComponentModel.ISupportInitialize)(this.XQSPopupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl)).EndInit();
            this.XtraTabControl.ResumeLayout(false);
            this.ZlXtraTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zlGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZl)).EndInit();
            this.QsXtraTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.qsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewQs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CmbAssociatedType.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.PopupMenu XQSPopupMenu;
        private DevExpress.XtraBars.BarButtonItem newBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem joinBarButtonItem;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraTab.XtraTabControl XtraTabControl;
        private DevExpress.XtraTab.XtraTabPage ZlXtraTabPage;
        private DevExpress.XtraTab.XtraTabPage QsXtraTabPage;
        private DevExpress.XtraGrid.GridControl qsGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewQs;
        private DevExpress.XtraEditors.SimpleButton SBno;
        private DevExpress.XtraEditors.SimpleButton SBYes;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.GridControl zlGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewZl;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit CmbAssociatedType;
        private DevExpress.XtraEditors.SimpleButton btnEditRegion;
    }
}
