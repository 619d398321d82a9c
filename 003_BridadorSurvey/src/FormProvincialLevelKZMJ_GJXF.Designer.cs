namespace Bridador.Survey
{
    partial class FormProvincialLevelKZMJ_GJXF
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
            this.panelbtns = new DevExpress.XtraEditors.PanelControl();
            this.panelbtns1 = new System.Windows.Forms.Panel();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.panelbtns2 = new System.Windows.Forms.Panel();
            this.btnConcel = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirm = new DevExpress.XtraEditors.SimpleButton();
            this.gridDataGJXF = new DevExpress.XtraGrid.GridControl();
            this.gvDataGJXF = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.panelbtns)).BeginInit();
            this.panelbtns.SuspendLayout();
            this.panelbtns1.SuspendLayout();
            this.panelbtns2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridDataGJXF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDataGJXF)).BeginInit();
            this.SuspendLayout();
            // 
            // panelbtns
            // 
            this.panelbtns.Controls.Add(this.panelbtns1);
            this.panelbtns.Controls.Add(this.panelbtns2);
            this.panelbtns.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelbtns.Location = new System.Drawing.Point(0, 294);
            this.panelbtns.Name = "panelbtns";
            this.panelbtns.Size = new System.Drawing.Size(602, 52);
            this.panelbtns.TabIndex = 1;
            // 
            // panelbtns1
            // 
            this.panelbtns1.Controls.Add(this.btnDelete);
            this.panelbtns1.Controls.Add(this.btnAdd);
            this.panelbtns1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelbtns1.Location = new System.Drawing.Point(2, 2);
            this.panelbtns1.Name = "panelbtns1";
            this.panelbtns1.Size = new System.Drawing.Size(200, 48);
            this.panelbtns1.TabIndex = 5;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(108, 11);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(27, 11);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // panelbtns2
            // 
            this.panelbtns2.Controls.Add(this.btnConcel);
            this.panelbtns2.Controls.Add(this.btnConfirm);
            this.panelbtns2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelbtns2.Location = new System.Drawing.Point(393, 2);
            this.panelbtns2.Name = "panelbtns2";
            this.panelbtns2.Size = new System.Drawing.Size(207, 48);
            this.panelbtns2.TabIndex = 4;
            // 
            // btnConcel
            // 
            this.btnConcel.Location = new System.Drawing.Point(104, 11);
            this.btnConcel.Name = "btnConcel";
            this.btnConcel.Size = new System.Drawing.Size(75, 23);
            this.btnConcel.TabIndex = 3;
            this.btnConcel.Text = "取消";
            this.btnConcel.Click += new System.EventHandler(this.btnConcel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(23, 11);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 2;
            this.btnConfirm.Text = "确认";
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // gridDataGJXF
            // 
            this.gridDataGJXF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridDataGJXF.Location = new System.Drawing.Point(0, 0);
            this.gridDataGJXF.MainView = this.gvDataGJXF;
            this.gridDataGJXF.Name = "gridDataGJXF";
            this.gridDataGJXF.Size = new System.Drawing.Size(602, 294);
            this.gridDataGJXF.TabIndex = 2;
            this.gridDataGJXF.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDataGJXF});
            // 
            // gvDataGJXF
            // 
            this.gvDataGJXF.GridControl = this.gridDataGJXF;
            this.gvDataGJXF.Name = "gvDataGJXF";
            this.gvDataGJXF.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvDataGJXF_CellValueChanged);
            // 
            // FormProvincialLevelKZMJ_GJXF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 346);
            this.Controls.Add(this.gridDataGJXF);
            this.Controls.Add(this.panelbtns);
            this.Name = "FormProvincialLevelKZMJ_GJXF";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "国家下发省级控制面积";
            this.Load += new System.EventHandler(this.FormProvincialLevelKZMJ_GJXF_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelbtns)).EndInit();
            this.panelbtns.ResumeLayout(false);
            this.panelbtns1.ResumeLayout(false);
            this.panelbtns2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridDataGJXF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDataGJXF)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl panelbtns;
        private DevExpress.XtraGrid.GridControl gridDataGJXF;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDataGJXF;
        private DevExpress.XtraEditors.SimpleButton btnConcel;
        private DevExpress.XtraEditors.SimpleButton btnConfirm;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private System.Windows.Forms.Panel panelbtns1;
        private System.Windows.Forms.Panel panelbtns2;
    }
}
