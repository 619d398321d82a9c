namespace Bridador.Survey
{
	partial class FrmAssignUnitCode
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
			this.layerSelectCmboxLayers = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.cmboxSetFld = new DevExpress.XtraEditors.ComboBoxEdit();
			this.btnSupplyPart = new DevExpress.XtraEditors.SimpleButton();
			this.btnExit = new DevExpress.XtraEditors.SimpleButton();
			this.btnSetAll = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.layerSelectCmboxLayers.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmboxSetFld.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(22, 23);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(60, 14);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "赋值图层：";
			// 
			// layerSelectCmboxLayers
			// 
			this.layerSelectCmboxLayers.CanEdit = true;
			this.layerSelectCmboxLayers.CustomLayerStyle = false;
			this.layerSelectCmboxLayers.Document = null;
			this.layerSelectCmboxLayers.Filter = "简单要素类|sfclsr";
			this.layerSelectCmboxLayers.Location = new System.Drawing.Point(88, 20);
			this.layerSelectCmboxLayers.Map = null;
			this.layerSelectCmboxLayers.Name = "layerSelectCmboxLayers";
			this.layerSelectCmboxLayers.Properties.AutoComplete = false;
			this.layerSelectCmboxLayers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.layerSelectCmboxLayers.Properties.PopupFormSize = new System.Drawing.Size(312, 0);
			this.layerSelectCmboxLayers.Scene = null;
			this.layerSelectCmboxLayers.ShowOpenFileButton = false;
			this.layerSelectCmboxLayers.ShowTextEditImage = false;
			this.layerSelectCmboxLayers.Size = new System.Drawing.Size(312, 21);
			this.layerSelectCmboxLayers.TabIndex = 24;
			this.layerSelectCmboxLayers.TextChanged += new System.EventHandler(this.layerSelectCmboxLayers_TextChanged);
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(22, 67);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(60, 14);
			this.labelControl2.TabIndex = 25;
			this.labelControl2.Text = "赋值字段：";
			// 
			// cmboxSetFld
			// 
			this.cmboxSetFld.Location = new System.Drawing.Point(89, 67);
			this.cmboxSetFld.Name = "cmboxSetFld";
			this.cmboxSetFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cmboxSetFld.Size = new System.Drawing.Size(311, 21);
			this.cmboxSetFld.TabIndex = 26;
			this.cmboxSetFld.TextChanged += new System.EventHandler(this.cmboxSetFld_TextChanged);
			// 
			// btnSupplyPart
			// 
			this.btnSupplyPart.Location = new System.Drawing.Point(260, 111);
			this.btnSupplyPart.Name = "btnSupplyPart";
			this.btnSupplyPart.Size = new System.Drawing.Size(67, 23);
			this.btnSupplyPart.TabIndex = 27;
			this.btnSupplyPart.Text = "补赋";
			this.btnSupplyPart.Click += new System.EventHandler(this.btnSupplyPart_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(333, 111);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(67, 23);
			this.btnExit.TabIndex = 28;
			this.btnExit.Text = "退出";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnSetAll
			// 
			this.btnSetAll.Location = new System.Drawing.Point(187, 111);
			this.btnSetAll.Name = "btnSetAll";
			this.btnSetAll.Size = new System.Drawing.Size(67, 23);
			this.btnSetAll.TabIndex = 29;
			this.btnSetAll.Text = "统赋";
			this.btnSetAll.Click += new System.EventHandler(this.btnSetAll_Click);
			// 
			// FrmAssignUnitCode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(412, 147);
			this.Controls.Add(this.btnSetAll);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnSupplyPart);
			this.Controls.Add(this.cmboxSetFld);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.layerSelectCmboxLayers);
			this.Controls.Add(this.labelControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "FrmAssignUnitCode";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "统赋耕地等别单元编号";
			this.Load += new System.EventHandler(this.FrmAssignUnitCode_Load);
			((System.ComponentModel.ISupportInitialize)(this.layerSelectCmboxLayers.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmboxSetFld.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private DevExpress.XtraEditors.LabelControl labelControl1;
		private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectCmboxLayers;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.ComboBoxEdit cmboxSetFld;
		private DevExpress.XtraEditors.SimpleButton btnSupplyPart;
		private DevExpress.XtraEditors.SimpleButton btnExit;
		private DevExpress.XtraEditors.SimpleButton btnSetAll;
	}
}
