namespace Bridador.Survey
{
    partial class FrmTinyTBInspected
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
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditSelectedMpLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.checkEditSelectAll = new DevExpress.XtraEditors.CheckEdit();
            this.gridControlInspectedContents = new DevExpress.XtraGrid.GridControl();
            this.gridViewInspectedContents = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSelect = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEditSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnItem = new DevExpress.XtraGrid.Columns.GridColumn();
            this.simpleButtonInspect = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSelectedMpLyr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlInspectedContents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInspectedContents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditSelect)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "查询图层：";
            // 
            // comboBoxEditSelectedMpLyr
            // 
            this.comboBoxEditSelectedMpLyr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditSelectedMpLyr.Location = new System.Drawing.Point(81, 12);
            this.comboBoxEditSelectedMpLyr.Name = "comboBoxEditSelectedMpLyr";
            this.comboBoxEditSelectedMpLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditSelectedMpLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditSelectedMpLyr.Size = new System.Drawing.Size(283, 21);
            this.comboBoxEditSelectedMpLyr.TabIndex = 1;
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Controls.Add(this.checkEditSelectAll);
            this.groupControl1.Controls.Add(this.gridControlInspectedContents);
            this.groupControl1.Location = new System.Drawing.Point(15, 39);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(349, 178);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "查询内容";
            // 
            // checkEditSelectAll
            // 
            this.checkEditSelectAll.EditValue = true;
            this.checkEditSelectAll.Location = new System.Drawing.Point(24, 25);
            this.checkEditSelectAll.Name = "checkEditSelectAll";
            this.checkEditSelectAll.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(246)))), ((int)(((byte)(247)))));
            this.checkEditSelectAll.Properties.Appearance.Options.UseBackColor = true;
            this.checkEditSelectAll.Properties.Caption = "";
            this.checkEditSelectAll.Size = new System.Drawing.Size(21, 19);
            this.checkEditSelectAll.TabIndex = 1;
            this.checkEditSelectAll.CheckedChanged += new System.EventHandler(this.checkEditSelectAll_CheckedChanged);
            // 
            // gridControlInspectedContents
            // 
            this.gridControlInspectedContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlInspectedContents.Location = new System.Drawing.Point(2, 23);
            this.gridControlInspectedContents.MainView = this.gridViewInspectedContents;
            this.gridControlInspectedContents.Name = "gridControlInspectedContents";
            this.gridControlInspectedContents.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditSelect});
            this.gridControlInspectedContents.Size = new System.Drawing.Size(345, 153);
            this.gridControlInspectedContents.TabIndex = 0;
            this.gridControlInspectedContents.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewInspectedContents});
            // 
            // gridViewInspectedContents
            // 
            this.gridViewInspectedContents.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnSelect,
            this.gridColumnItem});
            this.gridViewInspectedContents.GridControl = this.gridControlInspectedContents;
            this.gridViewInspectedContents.Name = "gridViewInspectedContents";
            this.gridViewInspectedContents.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewInspectedContents.OptionsCustomization.AllowColumnResizing = false;
            this.gridViewInspectedContents.OptionsCustomization.AllowFilter = false;
            this.gridViewInspectedContents.OptionsCustomization.AllowGroup = false;
            this.gridViewInspectedContents.OptionsCustomization.AllowSort = false;
            this.gridViewInspectedContents.OptionsMenu.EnableColumnMenu = false;
            this.gridViewInspectedContents.OptionsMenu.EnableFooterMenu = false;
            this.gridViewInspectedContents.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewInspectedContents.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnSelect
            // 
            this.gridColumnSelect.Caption = " ";
            this.gridColumnSelect.ColumnEdit = this.repositoryItemCheckEditSelect;
            this.gridColumnSelect.FieldName = "Select";
            this.gridColumnSelect.Name = "gridColumnSelect";
            this.gridColumnSelect.Visible = true;
            this.gridColumnSelect.VisibleIndex = 0;
            this.gridColumnSelect.Width = 30;
            // 
            // repositoryItemCheckEditSelect
            // 
            this.repositoryItemCheckEditSelect.AutoHeight = false;
            this.repositoryItemCheckEditSelect.Name = "repositoryItemCheckEditSelect";
            this.repositoryItemCheckEditSelect.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;
            this.repositoryItemCheckEditSelect.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEditSelect_CheckedChanged);
            this.repositoryItemCheckEditSelect.Click += new System.EventHandler(this.repositoryItemCheckEditSelect_Click);
            // 
            // gridColumnItem
            // 
            this.gridColumnItem.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnItem.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnItem.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnItem.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnItem.Caption = "检查图斑选项";
            this.gridColumnItem.FieldName = "Item";
            this.gridColumnItem.Name = "gridColumnItem";
            this.gridColumnItem.OptionsColumn.AllowEdit = false;
            this.gridColumnItem.Visible = true;
            this.gridColumnItem.VisibleIndex = 1;
            this.gridColumnItem.Width = 297;
            // 
            // simpleButtonInspect
            // 
            this.simpleButtonInspect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonInspect.Location = new System.Drawing.Point(225, 227);
            this.simpleButtonInspect.Name = "simpleButtonInspect";
            this.simpleButtonInspect.Size = new System.Drawing.Size(60, 23);
            this.simpleButtonInspect.TabIndex = 3;
            this.simpleButtonInspect.Text = "检查";
            this.simpleButtonInspect.Click += new System.EventHandler(this.simpleButtonInspect_Click);
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonCancel.Location = new System.Drawing.Point(302, 227);
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Size = new System.Drawing.Size(60, 23);
            this.simpleButtonCancel.TabIndex = 4;
            this.simpleButtonCancel.Text = "取消";
            this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
            // 
            // FrmTinyTBInspected
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 262);
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonInspect);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.comboBoxEditSelectedMpLyr);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmTinyTBInspected";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "碎小图斑检查";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmTinyTBInspected_FormClosing);
            this.Load += new System.EventHandler(this.FrmTinyTBInspected_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSelectedMpLyr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlInspectedContents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInspectedContents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditSelect)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditSelectedMpLyr;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraGrid.GridControl gridControlInspectedContents;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewInspectedContents;
        private DevExpress.XtraEditors.CheckEdit checkEditSelectAll;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSelect;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditSelect;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnItem;
        private DevExpress.XtraEditors.SimpleButton simpleButtonInspect;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
    }
}
