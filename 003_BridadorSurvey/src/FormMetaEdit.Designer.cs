namespace Bridador.Survey
{
    partial class FormMetaEdit
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">是否释放托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnEditMetaXmlPath = new DevExpress.XtraEditors.ButtonEdit();
            this.treeListMetaInfo = new DevExpress.XtraTreeList.TreeList();
            this.simpleBtnSave = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.contextMenuStripEditNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddNrmsNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeleteNrmsNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddFldNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeleteFldNode = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditMetaXmlPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListMetaInfo)).BeginInit();
            this.contextMenuStripEditNode.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Location = new System.Drawing.Point(5, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(78, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "元数据路径：";
            // 
            // btnEditMetaXmlPath
            // 
            this.btnEditMetaXmlPath.Location = new System.Drawing.Point(79, 11);
            this.btnEditMetaXmlPath.Name = "btnEditMetaXmlPath";
            this.btnEditMetaXmlPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnEditMetaXmlPath.Size = new System.Drawing.Size(494, 21);
            this.btnEditMetaXmlPath.TabIndex = 1;
            this.btnEditMetaXmlPath.Click += new System.EventHandler(this.btnEditMetaXmlPath_Click);
            // 
            // treeListMetaInfo
            // 
            this.treeListMetaInfo.Location = new System.Drawing.Point(5, 36);
            this.treeListMetaInfo.Name = "treeListMetaInfo";
            this.treeListMetaInfo.OptionsView.ShowIndicator = false;
            this.treeListMetaInfo.Size = new System.Drawing.Size(568, 299);
            this.treeListMetaInfo.TabIndex = 2;
            this.treeListMetaInfo.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListMetaInfo_FocusedNodeChanged);
            this.treeListMetaInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeListMetaInfo_MouseDown);
            // 
            // simpleBtnSave
            // 
            this.simpleBtnSave.Location = new System.Drawing.Point(401, 346);
            this.simpleBtnSave.Name = "simpleBtnSave";
            this.simpleBtnSave.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnSave.TabIndex = 3;
            this.simpleBtnSave.Text = "确定";
            this.simpleBtnSave.Click += new System.EventHandler(this.simpleBtnSave_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(498, 346);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 3;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // contextMenuStripEditNode
            // 
            this.contextMenuStripEditNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddNrmsNode,
            this.toolStripMenuItemDeleteNrmsNode,
            this.toolStripMenuItemAddFldNode,
            this.toolStripMenuItemDeleteFldNode});
            this.contextMenuStripEditNode.Name = "contextMenuStripEditNode";
            this.contextMenuStripEditNode.Size = new System.Drawing.Size(173, 92);
            // 
            // toolStripMenuItemAddNrmsNode
            // 
            this.toolStripMenuItemAddNrmsNode.Name = "toolStripMenuItemAddNrmsNode";
            this.toolStripMenuItemAddNrmsNode.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemAddNrmsNode.Text = "添加内容描述节点";
            this.toolStripMenuItemAddNrmsNode.Click += new System.EventHandler(this.toolStripMenuItemAddNrmsNode_Click);
            // 
            // toolStripMenuItemDeleteNrmsNode
            // 
            this.toolStripMenuItemDeleteNrmsNode.Name = "toolStripMenuItemDeleteNrmsNode";
            this.toolStripMenuItemDeleteNrmsNode.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemDeleteNrmsNode.Text = "删除内容描述节点";
            // 
            // toolStripMenuItemAddFldNode
            // 
            this.toolStripMenuItemAddFldNode.Name = "toolStripMenuItemAddFldNode";
            this.toolStripMenuItemAddFldNode.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemAddFldNode.Text = "添加字段节点";
            // 
            // toolStripMenuItemDeleteFldNode
            // 
            this.toolStripMenuItemDeleteFldNode.Name = "toolStripMenuItemDeleteFldNode";
            this.toolStripMenuItemDeleteFldNode.Size = new System.Drawing.Size(172, 22);
            this.toolStripMenuItemDeleteFldNode.Text = "删除字段节点";
            // 
            // FormMetaEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(576, 375);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnSave);
            this.Controls.Add(this.treeListMetaInfo);
            this.Controls.Add(this.btnEditMetaXmlPath);
            this.Controls.Add(this.labelControl1);
            this.Name = "FormMetaEdit";
            this.Load += new System.EventHandler(this.FormMetaEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnEditMetaXmlPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListMetaInfo)).EndInit();
            this.contextMenuStripEditNode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnEditMetaXmlPath;
        private DevExpress.XtraTreeList.TreeList treeListMetaInfo;
        private DevExpress.XtraEditors.SimpleButton simpleBtnSave;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripEditNode;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddNrmsNode;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeleteNrmsNode;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddFldNode;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeleteFldNode;
    }
}
