namespace Bridador.Survey
{
    partial class UcXFSJCompareResult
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
            this.gridCtrlCompareResult = new DevExpress.XtraGrid.GridControl();
            this.gvCompareResult = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnExportExcel = new DevExpress.XtraEditors.SimpleButton();
            this.lblOldYear = new DevExpress.XtraEditors.LabelControl();
            this.lblNewYear = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlCompareResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCompareResult)).BeginInit();
            this.SuspendLayout();
            // 
            // gridCtrlCompareResult
            // 
            this.gridCtrlCompareResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCtrlCompareResult.Location = new System.Drawing.Point(3, 32);
            this.gridCtrlCompareResult.MainView = this.gvCompareResult;
            this.gridCtrlCompareResult.Name = "gridCtrlCompareResult";
            this.gridCtrlCompareResult.Size = new System.Drawing.Size(661, 301);
            this.gridCtrlCompareResult.TabIndex = 0;
            this.gridCtrlCompareResult.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvCompareResult});
            this.gridCtrlCompareResult.DoubleClick += new System.EventHandler(this.gridCompareResult_DoubleClick);
            // 
            // gvCompareResult
            // 
            this.gvCompareResult.GridControl = this.gridCtrlCompareResult;
            this.gvCompareResult.Name = "gvCompareResult";
            this.gvCompareResult.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvCompareResult.OptionsBehavior.Editable = false;
            this.gvCompareResult.OptionsBehavior.ReadOnly = true;
            this.gvCompareResult.OptionsFind.AllowFindPanel = false;
            this.gvCompareResult.OptionsMenu.EnableColumnMenu = false;
            this.gvCompareResult.OptionsView.ShowGroupedColumns = true;
            this.gvCompareResult.OptionsView.ShowGroupPanel = false;
            // 
            // btnExportExcel
            // 
            this.btnExportExcel.Location = new System.Drawing.Point(16, 3);
            this.btnExportExcel.Name = "btnExportExcel";
            this.btnExportExcel.Size = new System.Drawing.Size(75, 23);
            this.btnExportExcel.TabIndex = 1;
            this.btnExportExcel.Text = "导出excel";
            this.btnExportExcel.Click += new System.EventHandler(this.btnExportExcel_Click);
            // 
            // lblOldYear
            // 
            this.lblOldYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOldYear.Location = new System.Drawing.Point(491, 12);
            this.lblOldYear.Name = "lblOldYear";
            this.lblOldYear.Size = new System.Drawing.Size(36, 14);
            this.lblOldYear.TabIndex = 2;
            this.lblOldYear.Text = "旧年度";
            // 
            // lblNewYear
            // 
            this.lblNewYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNewYear.Location = new System.Drawing.Point(569, 12);
            this.lblNewYear.Name = "lblNewYear";
            this.lblNewYear.Size = new System.Drawing.Size(36, 14);
            this.lblNewYear.TabIndex = 3;
            this.lblNewYear.Text = "新年度";
            // 
            // labelControl3
            // 
            this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl3.Location = new System.Drawing.Point(550, 12);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(13, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "->";
            // 
            // UcXFSJCompareResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.lblNewYear);
            this.Controls.Add(this.lblOldYear);
            this.Controls.Add(this.btnExportExcel);
            this.Controls.Add(this.gridCtrlCompareResult);
            this.Name = "UcXFSJCompareResult";
            this.Size = new System.Drawing.Size(667, 336);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlCompareResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCompareResult)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraGrid.GridControl gridCtrlCompareResult;
        private DevExpress.XtraGrid.Views.Grid.GridView gvCompareResult;
        private DevExpress.XtraEditors.SimpleButton btnExportExcel;
        private DevExpress.XtraEditors.LabelControl lblOldYear;
        private DevExpress.XtraEditors.LabelControl lblNewYear;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
