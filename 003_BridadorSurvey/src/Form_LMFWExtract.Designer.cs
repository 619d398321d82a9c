namespace Bridador.Survey
{
    partial class Form_LMFWExtract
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_LMFWExtract));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditSrcLyr = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.memoEditFilter = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.layerSelectComboBoxReg = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSrcLyr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxReg.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(39, 47);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(40, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "源图层:";
            // 
            // textEditSrcLyr
            // 
            this.textEditSrcLyr.EditValue = "地类图斑";
            this.textEditSrcLyr.Location = new System.Drawing.Point(103, 43);
            this.textEditSrcLyr.Name = "textEditSrcLyr";
            this.textEditSrcLyr.Properties.ReadOnly = true;
            this.textEditSrcLyr.Size = new System.Drawing.Size(223, 21);
            this.textEditSrcLyr.TabIndex = 1;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(39, 91);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "提取条件:";
            // 
            // memoEditFilter
            // 
            this.memoEditFilter.EditValue = "地类编码='1001' or 地类编码='1003'";
            this.memoEditFilter.Location = new System.Drawing.Point(103, 91);
            this.memoEditFilter.Name = "memoEditFilter";
            this.memoEditFilter.Properties.ReadOnly = true;
            this.memoEditFilter.Size = new System.Drawing.Size(223, 40);
            this.memoEditFilter.TabIndex = 4;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(39, 143);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 14);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "目标图层:";
            // 
            // layerSelectComboBoxReg
            // 
            this.layerSelectComboBoxReg.CanEdit = false;
            this.layerSelectComboBoxReg.CustomLayerStyle = false;
            this.layerSelectComboBoxReg.Document = null;
            this.layerSelectComboBoxReg.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxReg.Location = new System.Drawing.Point(103, 140);
            this.layerSelectComboBoxReg.Map = null;
            this.layerSelectComboBoxReg.Name = "layerSelectComboBoxReg";
            this.layerSelectComboBoxReg.Properties.AutoComplete = false;
            this.layerSelectComboBoxReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBoxReg.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectComboBoxReg.Properties.PopupFormSize = new System.Drawing.Size(223, 0);
            this.layerSelectComboBoxReg.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.layerSelectComboBoxReg.Scene = null;
            this.layerSelectComboBoxReg.ShowOpenFileButton = true;
            this.layerSelectComboBoxReg.ShowTextEditImage = false;
            this.layerSelectComboBoxReg.Size = new System.Drawing.Size(223, 22);
            this.layerSelectComboBoxReg.TabIndex = 6;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(239, 176);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 27);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "确定";
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // Form_LMFWExtract
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 217);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.layerSelectComboBoxReg);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.memoEditFilter);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textEditSrcLyr);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_LMFWExtract";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form_LMFWExtract";
            this.Load += new System.EventHandler(this.Form_LMFWExtract_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textEditSrcLyr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxReg.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textEditSrcLyr;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.MemoEdit memoEditFilter;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxReg;
        private DevExpress.XtraEditors.SimpleButton btnOk;
    }
}
