namespace Bridador.Survey
{
    partial class FrmStatResult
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
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridControl_ResultTbl = new DevExpress.XtraGrid.GridControl();
            this.gridView_ResultTbl = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.Btn_OutPutExcel = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_OpenResultPath = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_ResultTbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_ResultTbl)).BeginInit();
            this.SuspendLayout();
            // 
            // Btn_OK
            // 
            this.Btn_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn_OK.Location = new System.Drawing.Point(633, 386);
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Size = new System.Drawing.Size(87, 27);
            this.Btn_OK.TabIndex = 0;
            this.Btn_OK.Text = "完成";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.gridControl_ResultTbl);
            this.groupBox2.Location = new System.Drawing.Point(3, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(728, 380);
            this.groupBox2.TabIndex = 41;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "结果表格";
            // 
            // gridControl_ResultTbl
            // 
            this.gridControl_ResultTbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl_ResultTbl.Location = new System.Drawing.Point(3, 18);
            this.gridControl_ResultTbl.MainView = this.gridView_ResultTbl;
            this.gridControl_ResultTbl.Name = "gridControl_ResultTbl";
            this.gridControl_ResultTbl.Size = new System.Drawing.Size(722, 359);
            this.gridControl_ResultTbl.TabIndex = 0;
            this.gridControl_ResultTbl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView_ResultTbl});
            // 
            // gridView_ResultTbl
            // 
            this.gridView_ResultTbl.GridControl = this.gridControl_ResultTbl;
            this.gridView_ResultTbl.Name = "gridView_ResultTbl";
            // 
            // Btn_OutPutExcel
            // 
            this.Btn_OutPutExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn_OutPutExcel.Location = new System.Drawing.Point(521, 386);
            this.Btn_OutPutExcel.Name = "Btn_OutPutExcel";
            this.Btn_OutPutExcel.Size = new System.Drawing.Size(87, 27);
            this.Btn_OutPutExcel.TabIndex = 42;
            this.Btn_OutPutExcel.Text = "导出Excel";
            this.Btn_OutPutExcel.Click += new System.EventHandler(this.Btn_OutPutExcel_Click);
            // 
            // Btn_OpenResultPath
            // 
            this.Btn_OpenResultPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn_OpenResultPath.Location = new System.Drawing.Point(6, 386);
            this.Btn_OpenResultPath.Name = "Btn_OpenResultPath";
            this.Btn_OpenResultPath.Size = new System.Drawing.Size(87, 27);
            this.Btn_OpenResultPath.TabIndex = 43;
            this.Btn_OpenResultPath.Text = "浏览成果目录";
            this.Btn_OpenResultPath.Click += new System.EventHandler(this.Btn_OpenResultPath_Click);
            // 
            // FrmStatResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 425);
            this.Controls.Add(this.Btn_OpenResultPath);
            this.Controls.Add(this.Btn_OutPutExcel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Btn_OK);
            this.Name = "FrmStatResult";
            this.Text = "汇总结果查看";
            this.Load += new System.EventHandler(this.FrmStatResult_Load);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_ResultTbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_ResultTbl)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridControl_ResultTbl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView_ResultTbl;
        private DevExpress.XtraEditors.SimpleButton Btn_OutPutExcel;
        private DevExpress.XtraEditors.SimpleButton Btn_OpenResultPath;
    }
}
