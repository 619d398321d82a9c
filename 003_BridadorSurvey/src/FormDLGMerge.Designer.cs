namespace Bridador.Survey
{
    partial class FormDLGMerge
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
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.layerSelectComboBoxXZQ = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.layerSelectComboBoxDLTB = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.persistentRepository1 = new DevExpress.XtraEditors.Repository.PersistentRepository(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxXZQ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxDLTB.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(576, 356);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(482, 356);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(24, 17);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "结果图层";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(24, 53);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(36, 14);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "行政区";
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(12, 77);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(651, 273);
            this.gridControl1.TabIndex = 6;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // layerSelectComboBoxXZQ
            // 
            this.layerSelectComboBoxXZQ.CanEdit = true;
            this.layerSelectComboBoxXZQ.CustomLayerStyle = false;
            this.layerSelectComboBoxXZQ.Document = null;
            this.layerSelectComboBoxXZQ.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxXZQ.Location = new System.Drawing.Point(99, 50);
            this.layerSelectComboBoxXZQ.Map = null;
            this.layerSelectComboBoxXZQ.Name = "layerSelectComboBoxXZQ";
            this.layerSelectComboBoxXZQ.Properties.AutoComplete = false;
            this.layerSelectComboBoxXZQ.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectComboBoxXZQ.Properties.PopupFormSize = new System.Drawing.Size(565, 0);
            this.layerSelectComboBoxXZQ.Scene = null;
            this.layerSelectComboBoxXZQ.ShowOpenFileButton = false;
            this.layerSelectComboBoxXZQ.ShowTextEditImage = false;
            this.layerSelectComboBoxXZQ.Size = new System.Drawing.Size(565, 21);
            this.layerSelectComboBoxXZQ.TabIndex = 5;
            // 
            // layerSelectComboBoxDLTB
            // 
            this.layerSelectComboBoxDLTB.CanEdit = true;
            this.layerSelectComboBoxDLTB.CustomLayerStyle = false;
            this.layerSelectComboBoxDLTB.Document = null;
            this.layerSelectComboBoxDLTB.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxDLTB.Location = new System.Drawing.Point(99, 14);
            this.layerSelectComboBoxDLTB.Map = null;
            this.layerSelectComboBoxDLTB.Name = "layerSelectComboBoxDLTB";
            this.layerSelectComboBoxDLTB.Properties.AutoComplete = false;
            this.layerSelectComboBoxDLTB.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectComboBoxDLTB.Properties.PopupFormSize = new System.Drawing.Size(565, 0);
            this.layerSelectComboBoxDLTB.Scene = null;
            this.layerSelectComboBoxDLTB.ShowOpenFileButton = false;
            this.layerSelectComboBoxDLTB.ShowTextEditImage = false;
            this.layerSelectComboBoxDLTB.Size = new System.Drawing.Size(565, 21);
            this.layerSelectComboBoxDLTB.TabIndex = 2;
            // 
            // FormDLGMerge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(678, 397);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.layerSelectComboBoxXZQ);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.layerSelectComboBoxDLTB);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "FormDLGMerge";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数字线划图融合";
            this.Load += new System.EventHandler(this.FormDLGMerge_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxXZQ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxDLTB.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxXZQ;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxDLTB;
        private DevExpress.XtraEditors.Repository.PersistentRepository persistentRepository1;
    }
}
