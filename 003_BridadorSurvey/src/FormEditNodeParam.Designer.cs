namespace Bridador.Survey
{
    partial class FormEditNodeParam
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditNodeParam));
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.grCtrlBindCommands = new DevExpress.XtraGrid.GridControl();
            this.gvBindCommands = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeListSetCheckItems = new DevExpress.XtraTreeList.TreeList();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.grCtrlCheckItemInfo = new DevExpress.XtraGrid.GridControl();
            this.gvCheckItemDetail = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.simpleBtnSave = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.treeLstImageCollection = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grCtrlBindCommands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvBindCommands)).BeginInit();
            this.xtraTabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListSetCheckItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grCtrlCheckItemInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCheckItemDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeLstImageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(2, 3);
            this.xtraTabControl1.Margin = new System.Windows.Forms.Padding(5, 10, 5, 5);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(694, 399);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2});
            this.xtraTabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.grCtrlBindCommands);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(688, 372);
            this.xtraTabPage1.Text = "绑定命令";
            // 
            // grCtrlBindCommands
            // 
            this.grCtrlBindCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grCtrlBindCommands.Location = new System.Drawing.Point(0, 0);
            this.grCtrlBindCommands.MainView = this.gvBindCommands;
            this.grCtrlBindCommands.Name = "grCtrlBindCommands";
            this.grCtrlBindCommands.Size = new System.Drawing.Size(688, 372);
            this.grCtrlBindCommands.TabIndex = 0;
            this.grCtrlBindCommands.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvBindCommands});
            // 
            // gvBindCommands
            // 
            this.gvBindCommands.GridControl = this.grCtrlBindCommands;
            this.gvBindCommands.Name = "gvBindCommands";
            this.gvBindCommands.OptionsFind.AlwaysVisible = true;
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.splitContainer1);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(688, 372);
            this.xtraTabPage2.Text = "设定检查项";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeListSetCheckItems);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupControl2);
            this.splitContainer1.Size = new System.Drawing.Size(688, 372);
            this.splitContainer1.SplitterDistance = 229;
            this.splitContainer1.TabIndex = 0;
            // 
            // treeListSetCheckItems
            // 
            this.treeListSetCheckItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListSetCheckItems.Location = new System.Drawing.Point(0, 0);
            this.treeListSetCheckItems.Name = "treeListSetCheckItems";
            this.treeListSetCheckItems.Size = new System.Drawing.Size(229, 372);
            this.treeListSetCheckItems.TabIndex = 0;
            this.treeListSetCheckItems.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListSetCheckItems_AfterCheckNode);
            this.treeListSetCheckItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeListSetCheckItems_MouseDown);
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.grCtrlCheckItemInfo);
            this.groupControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl2.Location = new System.Drawing.Point(0, 0);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(455, 372);
            this.groupControl2.TabIndex = 0;
            this.groupControl2.Text = "检查配置信息";
            // 
            // grCtrlCheckItemInfo
            // 
            this.grCtrlCheckItemInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grCtrlCheckItemInfo.Location = new System.Drawing.Point(2, 23);
            this.grCtrlCheckItemInfo.MainView = this.gvCheckItemDetail;
            this.grCtrlCheckItemInfo.Name = "grCtrlCheckItemInfo";
            this.grCtrlCheckItemInfo.Size = new System.Drawing.Size(451, 347);
            this.grCtrlCheckItemInfo.TabIndex = 0;
            this.grCtrlCheckItemInfo.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvCheckItemDetail});
            // 
            // gvCheckItemDetail
            // 
            this.gvCheckItemDetail.GridControl = this.grCtrlCheckItemInfo;
            this.gvCheckItemDetail.Name = "gvCheckItemDetail";
            // 
            // simpleBtnSave
            // 
            this.simpleBtnSave.Location = new System.Drawing.Point(496, 408);
            this.simpleBtnSave.Name = "simpleBtnSave";
            this.simpleBtnSave.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnSave.TabIndex = 1;
            this.simpleBtnSave.Text = "确定";
            this.simpleBtnSave.Click += new System.EventHandler(this.simpleBtnSave_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(610, 408);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 1;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // treeLstImageCollection
            // 
            this.treeLstImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("treeLstImageCollection.ImageStream")));
            this.treeLstImageCollection.Images.SetKeyName(0, "1.bmp");
            this.treeLstImageCollection.Images.SetKeyName(1, "2.bmp");
            this.treeLstImageCollection.Images.SetKeyName(2, "3.bmp");
            this.treeLstImageCollection.Images.SetKeyName(3, "4.bmp");
            // 
            // FormEditNodeParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 438);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnSave);
            this.Controls.Add(this.xtraTabControl1);
            this.MaximizeBox = false;
            this.Name = "FormEditNodeParam";
            this.Text = "编辑节点参数";
            this.Load += new System.EventHandler(this.FormEditNodeParam_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grCtrlBindCommands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvBindCommands)).EndInit();
            this.xtraTabPage2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListSetCheckItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grCtrlCheckItemInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCheckItemDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeLstImageCollection)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraGrid.GridControl grCtrlBindCommands;
        private DevExpress.XtraGrid.Views.Grid.GridView gvBindCommands;
        private DevExpress.XtraEditors.SimpleButton simpleBtnSave;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraTreeList.TreeList treeListSetCheckItems;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraGrid.GridControl grCtrlCheckItemInfo;
        private DevExpress.XtraGrid.Views.Grid.GridView gvCheckItemDetail;
        private DevExpress.Utils.ImageCollection treeLstImageCollection;
    }
}
