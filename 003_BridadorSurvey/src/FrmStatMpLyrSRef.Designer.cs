namespace Bridador.Survey
{
    partial class FrmStatMpLyrSRef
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditMapName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simpleButtonReflashMap = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.gridControlMpLyrSRef = new DevExpress.XtraGrid.GridControl();
            this.gridViewMpLyrSRef = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnMpLyrName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnDataField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSRef = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMapName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlMpLyrSRef)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewMpLyrSRef)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(11, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "地图名称：";
            // 
            // comboBoxEditMapName
            // 
            this.comboBoxEditMapName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditMapName.Location = new System.Drawing.Point(75, 12);
            this.comboBoxEditMapName.Name = "comboBoxEditMapName";
            this.comboBoxEditMapName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditMapName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditMapName.Size = new System.Drawing.Size(298, 21);
            this.comboBoxEditMapName.TabIndex = 1;
            this.comboBoxEditMapName.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditMapName_SelectedIndexChanged);
            // 
            // simpleButtonReflashMap
            // 
            this.simpleButtonReflashMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonReflashMap.Location = new System.Drawing.Point(398, 11);
            this.simpleButtonReflashMap.Name = "simpleButtonReflashMap";
            this.simpleButtonReflashMap.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonReflashMap.TabIndex = 2;
            this.simpleButtonReflashMap.Text = "刷新";
            this.simpleButtonReflashMap.Click += new System.EventHandler(this.simpleButtonReflashMap_Click);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.gridControlMpLyrSRef);
            this.panelControl1.Location = new System.Drawing.Point(10, 46);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(726, 476);
            this.panelControl1.TabIndex = 3;
            // 
            // gridControlMpLyrSRef
            // 
            this.gridControlMpLyrSRef.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControlMpLyrSRef.Location = new System.Drawing.Point(2, 2);
            this.gridControlMpLyrSRef.MainView = this.gridViewMpLyrSRef;
            this.gridControlMpLyrSRef.Name = "gridControlMpLyrSRef";
            this.gridControlMpLyrSRef.Size = new System.Drawing.Size(722, 472);
            this.gridControlMpLyrSRef.TabIndex = 0;
            this.gridControlMpLyrSRef.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewMpLyrSRef});
            // 
            // gridViewMpLyrSRef
            // 
            this.gridViewMpLyrSRef.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnMpLyrName,
            this.gridColumnDataField,
            this.gridColumnSRef,
            this.gridColumnGroupName});
            this.gridViewMpLyrSRef.GridControl = this.gridControlMpLyrSRef;
            this.gridViewMpLyrSRef.Name = "gridViewMpLyrSRef";
            this.gridViewMpLyrSRef.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewMpLyrSRef.OptionsMenu.EnableColumnMenu = false;
            this.gridViewMpLyrSRef.OptionsMenu.EnableFooterMenu = false;
            this.gridViewMpLyrSRef.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewMpLyrSRef.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridViewMpLyrSRef.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnMpLyrName
            // 
            this.gridColumnMpLyrName.Caption = "图层名称";
            this.gridColumnMpLyrName.FieldName = "MpLyrName";
            this.gridColumnMpLyrName.Name = "gridColumnMpLyrName";
            this.gridColumnMpLyrName.OptionsColumn.AllowEdit = false;
            this.gridColumnMpLyrName.Visible = true;
            this.gridColumnMpLyrName.VisibleIndex = 0;
            this.gridColumnMpLyrName.Width = 115;
            // 
            // gridColumnDataField
            // 
            this.gridColumnDataField.Caption = "数据范围";
            this.gridColumnDataField.FieldName = "DataField";
            this.gridColumnDataField.Name = "gridColumnDataField";
            this.gridColumnDataField.Visible = true;
            this.gridColumnDataField.VisibleIndex = 1;
            this.gridColumnDataField.Width = 220;
            // 
            // gridColumnSRef
            // 
            this.gridColumnSRef.Caption = "参考系";
            this.gridColumnSRef.FieldName = "SRef";
            this.gridColumnSRef.Name = "gridColumnSRef";
            this.gridColumnSRef.OptionsColumn.AllowEdit = false;
            this.gridColumnSRef.Visible = true;
            this.gridColumnSRef.VisibleIndex = 2;
            this.gridColumnSRef.Width = 269;
            // 
            // gridColumnGroupName
            // 
            this.gridColumnGroupName.Caption = "所在组";
            this.gridColumnGroupName.FieldName = "GroupName";
            this.gridColumnGroupName.MaxWidth = 100;
            this.gridColumnGroupName.Name = "gridColumnGroupName";
            this.gridColumnGroupName.OptionsColumn.AllowEdit = false;
            this.gridColumnGroupName.Visible = true;
            this.gridColumnGroupName.VisibleIndex = 3;
            this.gridColumnGroupName.Width = 100;
            // 
            // labelControl2
            // 
            this.labelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl2.Location = new System.Drawing.Point(553, 15);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(180, 14);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "注意：地图名称应不重复且不为空";
            // 
            // FrmStatMpLyrSRef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 526);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.simpleButtonReflashMap);
            this.Controls.Add(this.comboBoxEditMapName);
            this.Controls.Add(this.labelControl1);
            this.MaximizeBox = false;
            this.Name = "FrmStatMpLyrSRef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "统计图层参考系";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmStatMpLyrSRef_FormClosing);
            this.Load += new System.EventHandler(this.FrmStatMpLyrSRef_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMapName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlMpLyrSRef)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewMpLyrSRef)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditMapName;
        private DevExpress.XtraEditors.SimpleButton simpleButtonReflashMap;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraGrid.GridControl gridControlMpLyrSRef;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewMpLyrSRef;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnMpLyrName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSRef;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnGroupName;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnDataField;
    }
}
