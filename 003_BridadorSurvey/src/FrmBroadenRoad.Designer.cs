namespace Bridador.Survey
{
    partial class FrmBroadenRoad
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
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditLyrName = new DevExpress.XtraEditors.TextEdit();
            this.textEditBroadenRadius = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.gridCtrlBroadenInfo = new DevExpress.XtraGrid.GridControl();
            this.gridViewBroadenInfo = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColSelect = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEditSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColOID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColBroadenRadius = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemSpinEditBroadenRadius = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.checkEditSelectAll = new DevExpress.XtraEditors.CheckEdit();
            this.simpleBtnBroaden = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textEditLyrName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBroadenRadius.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlBroadenInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewBroadenInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditBroadenRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "道路所属：";
            // 
            // textEditLyrName
            // 
            this.textEditLyrName.Location = new System.Drawing.Point(72, 9);
            this.textEditLyrName.Name = "textEditLyrName";
            this.textEditLyrName.Size = new System.Drawing.Size(183, 21);
            this.textEditLyrName.TabIndex = 1;
            // 
            // textEditBroadenRadius
            // 
            this.textEditBroadenRadius.EditValue = "0.01";
            this.textEditBroadenRadius.Location = new System.Drawing.Point(427, 10);
            this.textEditBroadenRadius.Name = "textEditBroadenRadius";
            this.textEditBroadenRadius.Properties.Mask.EditMask = "f2";
            this.textEditBroadenRadius.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditBroadenRadius.Size = new System.Drawing.Size(69, 21);
            this.textEditBroadenRadius.TabIndex = 3;
            this.textEditBroadenRadius.EditValueChanged += new System.EventHandler(this.textEditBroadenRadius_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(292, 12);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(132, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "拓宽半径（单位：米）：";
            // 
            // gridCtrlBroadenInfo
            // 
            this.gridCtrlBroadenInfo.Location = new System.Drawing.Point(12, 37);
            this.gridCtrlBroadenInfo.MainView = this.gridViewBroadenInfo;
            this.gridCtrlBroadenInfo.Name = "gridCtrlBroadenInfo";
            this.gridCtrlBroadenInfo.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditSelect,
            this.repositoryItemSpinEditBroadenRadius});
            this.gridCtrlBroadenInfo.Size = new System.Drawing.Size(484, 296);
            this.gridCtrlBroadenInfo.TabIndex = 4;
            this.gridCtrlBroadenInfo.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewBroadenInfo});
            // 
            // gridViewBroadenInfo
            // 
            this.gridViewBroadenInfo.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColSelect,
            this.gridColOID,
            this.gridColBroadenRadius});
            this.gridViewBroadenInfo.GridControl = this.gridCtrlBroadenInfo;
            this.gridViewBroadenInfo.Name = "gridViewBroadenInfo";
            this.gridViewBroadenInfo.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewBroadenInfo.OptionsCustomization.AllowColumnResizing = false;
            this.gridViewBroadenInfo.OptionsCustomization.AllowFilter = false;
            this.gridViewBroadenInfo.OptionsCustomization.AllowSort = false;
            this.gridViewBroadenInfo.OptionsMenu.EnableColumnMenu = false;
            this.gridViewBroadenInfo.OptionsMenu.EnableFooterMenu = false;
            this.gridViewBroadenInfo.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewBroadenInfo.OptionsView.ShowGroupPanel = false;
            this.gridViewBroadenInfo.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewBroadenInfo_FocusedRowChanged);
            this.gridViewBroadenInfo.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridViewBroadenInfo_CellValueChanged);
            // 
            // gridColSelect
            // 
            this.gridColSelect.AppearanceHeader.BackColor = System.Drawing.Color.White;
            this.gridColSelect.Caption = " ";
            this.gridColSelect.ColumnEdit = this.repositoryItemCheckEditSelect;
            this.gridColSelect.FieldName = "Select";
            this.gridColSelect.MaxWidth = 40;
            this.gridColSelect.Name = "gridColSelect";
            this.gridColSelect.Visible = true;
            this.gridColSelect.VisibleIndex = 0;
            this.gridColSelect.Width = 20;
            // 
            // repositoryItemCheckEditSelect
            // 
            this.repositoryItemCheckEditSelect.AutoHeight = false;
            this.repositoryItemCheckEditSelect.Name = "repositoryItemCheckEditSelect";
            this.repositoryItemCheckEditSelect.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Gray;
            // 
            // gridColOID
            // 
            this.gridColOID.AppearanceCell.Options.UseTextOptions = true;
            this.gridColOID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColOID.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.gridColOID.AppearanceHeader.BackColor2 = System.Drawing.Color.FromArgb(255, 128, 128);
            this.gridColOID.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColOID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColOID.Caption = "OID";
            this.gridColOID.FieldName = "OID";
            this.gridColOID.Name = "gridColOID";
            this.gridColOID.OptionsColumn.AllowEdit = false;
            this.gridColOID.Visible = true;
            this.gridColOID.VisibleIndex = 1;
            // 
            // gridColBroadenRadius
            // 
            this.gridColBroadenRadius.AppearanceCell.Options.UseTextOptions = true;
            this.gridColBroadenRadius.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColBroadenRadius.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColBroadenRadius.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColBroadenRadius.Caption = "拓宽半径（单位：米）";
            this.gridColBroadenRadius.ColumnEdit = this.repositoryItemSpinEditBroadenRadius;
            this.gridColBroadenRadius.FieldName = "BroadenRadius";
            this.gridColBroadenRadius.Name = "gridColBroadenRadius";
            this.gridColBroadenRadius.Visible = true;
            this.gridColBroadenRadius.VisibleIndex = 2;
            // 
            // repositoryItemSpinEditBroadenRadius
            // 
            this.repositoryItemSpinEditBroadenRadius.AutoHeight = false;
            this.repositoryItemSpinEditBroadenRadius.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemSpinEditBroadenRadius.DisplayFormat.FormatString = "f2";
            this.repositoryItemSpinEditBroadenRadius.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemSpinEditBroadenRadius.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.repositoryItemSpinEditBroadenRadius.MaxValue = new decimal(new int[] {
            9999,
            0,
            0,
            131072});
            this.repositoryItemSpinEditBroadenRadius.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.repositoryItemSpinEditBroadenRadius.Name = "repositoryItemSpinEditBroadenRadius";
            // 
            // checkEditSelectAll
            // 
            this.checkEditSelectAll.EditValue = true;
            this.checkEditSelectAll.Location = new System.Drawing.Point(39, 39);
            this.checkEditSelectAll.Name = "checkEditSelectAll";
            this.checkEditSelectAll.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(245, 246, 247);
            this.checkEditSelectAll.Properties.Appearance.Options.UseBackColor = true;
            this.checkEditSelectAll.Properties.Caption = "";
            this.checkEditSelectAll.Size = new System.Drawing.Size(21, 19);
            this.checkEditSelectAll.TabIndex = 5;
            this.checkEditSelectAll.CheckedChanged += new System.EventHandler(this.checkEditSelectAll_CheckedChanged);
            // 
            // simpleBtnBroaden
            // 
            this.simpleBtnBroaden.Location = new System.Drawing.Point(350, 337);
            this.simpleBtnBroaden.Name = "simpleBtnBroaden";
            this.simpleBtnBroaden.Size = new System.Drawing.Size(60, 23);
            this.simpleBtnBroaden.TabIndex = 6;
            this.simpleBtnBroaden.Text = "拓宽";
            this.simpleBtnBroaden.Click += new System.EventHandler(this.simpleBtnBroaden_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(434, 337);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(60, 23);
            this.simpleBtnCancel.TabIndex = 7;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // FrmBroadenRoad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 364);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnBroaden);
            this.Controls.Add(this.checkEditSelectAll);
            this.Controls.Add(this.gridCtrlBroadenInfo);
            this.Controls.Add(this.textEditBroadenRadius);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textEditLyrName);
            this.Controls.Add(this.labelControl1);
            this.MaximizeBox = false;
            this.Name = "FrmBroadenRoad";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "拓宽道路";
            this.Load += new System.EventHandler(this.FrmBroadenRoad_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textEditLyrName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBroadenRadius.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlBroadenInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewBroadenInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditBroadenRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textEditLyrName;
        private DevExpress.XtraEditors.TextEdit textEditBroadenRadius;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraGrid.GridControl gridCtrlBroadenInfo;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewBroadenInfo;
        private DevExpress.XtraGrid.Columns.GridColumn gridColSelect;
        private DevExpress.XtraGrid.Columns.GridColumn gridColOID;
        private DevExpress.XtraGrid.Columns.GridColumn gridColBroadenRadius;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditSelect;
        private DevExpress.XtraEditors.CheckEdit checkEditSelectAll;
        private DevExpress.XtraEditors.SimpleButton simpleBtnBroaden;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEditBroadenRadius;
    }
}
