namespace Bridador.Survey
{
    partial class FrmExtractCoal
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmExtractCoal));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            this.labRange = new DevExpress.XtraEditors.LabelControl();
            this.labLayer = new DevExpress.XtraEditors.LabelControl();
            this.labMode = new DevExpress.XtraEditors.LabelControl();
            this.cmboxMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.smbtnConfrim = new DevExpress.XtraEditors.SimpleButton();
            this.labSave = new DevExpress.XtraEditors.LabelControl();
            this.smpBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.layerSelectComboBoxRange = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.layerSelectComboBoxLayer = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.layerSelectComboBoxSave = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.cmboxMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxRange.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSave.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labRange
            // 
            this.labRange.Location = new System.Drawing.Point(13, 28);
            this.labRange.Name = "labRange";
            this.labRange.Size = new System.Drawing.Size(52, 14);
            this.labRange.TabIndex = 0;
            this.labRange.Text = "提取范围:";
            // 
            // labLayer
            // 
            this.labLayer.Location = new System.Drawing.Point(13, 78);
            this.labLayer.Name = "labLayer";
            this.labLayer.Size = new System.Drawing.Size(52, 14);
            this.labLayer.TabIndex = 1;
            this.labLayer.Text = "提取图层:";
            // 
            // labMode
            // 
            this.labMode.Location = new System.Drawing.Point(13, 128);
            this.labMode.Name = "labMode";
            this.labMode.Size = new System.Drawing.Size(52, 14);
            this.labMode.TabIndex = 2;
            this.labMode.Text = "提取方式:";
            // 
            // cmboxMode
            // 
            this.cmboxMode.Location = new System.Drawing.Point(101, 125);
            this.cmboxMode.Name = "cmboxMode";
            this.cmboxMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmboxMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmboxMode.Size = new System.Drawing.Size(296, 21);
            this.cmboxMode.TabIndex = 5;
            // 
            // smbtnConfrim
            // 
            this.smbtnConfrim.Location = new System.Drawing.Point(225, 218);
            this.smbtnConfrim.Name = "smbtnConfrim";
            this.smbtnConfrim.Size = new System.Drawing.Size(75, 23);
            this.smbtnConfrim.TabIndex = 6;
            this.smbtnConfrim.Text = "确定";
            this.smbtnConfrim.Click += new System.EventHandler(this.smbtnConfrim_Click);
            // 
            // labSave
            // 
            this.labSave.Location = new System.Drawing.Point(13, 178);
            this.labSave.Name = "labSave";
            this.labSave.Size = new System.Drawing.Size(52, 14);
            this.labSave.TabIndex = 7;
            this.labSave.Text = "存放图层:";
            // 
            // smpBtnCancel
            // 
            this.smpBtnCancel.Location = new System.Drawing.Point(322, 218);
            this.smpBtnCancel.Name = "smpBtnCancel";
            this.smpBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.smpBtnCancel.TabIndex = 9;
            this.smpBtnCancel.Text = "取消";
            this.smpBtnCancel.Click += new System.EventHandler(this.smpBtnCancel_Click);
            // 
            // layerSelectComboBoxRange
            // 
            this.layerSelectComboBoxRange.CanEdit = false;
            this.layerSelectComboBoxRange.CustomLayerStyle = false;
            this.layerSelectComboBoxRange.Document = null;
            this.layerSelectComboBoxRange.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxRange.Location = new System.Drawing.Point(101, 25);
            this.layerSelectComboBoxRange.Map = null;
            this.layerSelectComboBoxRange.Name = "layerSelectComboBoxRange";
            this.layerSelectComboBoxRange.Properties.AutoComplete = false;
            this.layerSelectComboBoxRange.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleLeft, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBoxSrc.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectComboBoxRange.Properties.PopupFormSize = new System.Drawing.Size(296, 0);
            this.layerSelectComboBoxRange.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.layerSelectComboBoxRange.Scene = null;
            this.layerSelectComboBoxRange.ShowOpenFileButton = true;
            this.layerSelectComboBoxRange.ShowTextEditImage = false;
            this.layerSelectComboBoxRange.Size = new System.Drawing.Size(296, 22);
            this.layerSelectComboBoxRange.TabIndex = 22;
            // 
            // layerSelectComboBoxLayer
            // 
            this.layerSelectComboBoxLayer.CanEdit = false;
            this.layerSelectComboBoxLayer.CustomLayerStyle = false;
            this.layerSelectComboBoxLayer.Document = null;
            this.layerSelectComboBoxLayer.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxLayer.Location = new System.Drawing.Point(101, 75);
            this.layerSelectComboBoxLayer.Map = null;
            this.layerSelectComboBoxLayer.Name = "layerSelectComboBoxLayer";
            this.layerSelectComboBoxLayer.Properties.AutoComplete = false;
            this.layerSelectComboBoxLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleLeft, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBox1.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, false)});
            this.layerSelectComboBoxLayer.Properties.PopupFormSize = new System.Drawing.Size(296, 0);
            this.layerSelectComboBoxLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.layerSelectComboBoxLayer.Scene = null;
            this.layerSelectComboBoxLayer.ShowOpenFileButton = true;
            this.layerSelectComboBoxLayer.ShowTextEditImage = false;
            this.layerSelectComboBoxLayer.Size = new System.Drawing.Size(296, 22);
            this.layerSelectComboBoxLayer.TabIndex = 23;
            // 
            // layerSelectComboBoxSave
            // 
            this.layerSelectComboBoxSave.CanEdit = false;
            this.layerSelectComboBoxSave.CustomLayerStyle = false;
            this.layerSelectComboBoxSave.Document = null;
            this.layerSelectComboBoxSave.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxSave.Location = new System.Drawing.Point(101, 175);
            this.layerSelectComboBoxSave.Map = null;
            this.layerSelectComboBoxSave.Name = "layerSelectComboBoxSave";
            this.layerSelectComboBoxSave.Properties.AutoComplete = false;
            this.layerSelectComboBoxSave.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleLeft, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBox1.Properties.Buttons1"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, "", null, null, false)});
            this.layerSelectComboBoxSave.Properties.PopupFormSize = new System.Drawing.Size(296, 0);
            this.layerSelectComboBoxSave.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.layerSelectComboBoxSave.Scene = null;
            this.layerSelectComboBoxSave.ShowOpenFileButton = true;
            this.layerSelectComboBoxSave.ShowTextEditImage = false;
            this.layerSelectComboBoxSave.Size = new System.Drawing.Size(296, 22);
            this.layerSelectComboBoxSave.TabIndex = 24;
            // 
            // FrmExtractCoal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 253);
            this.Controls.Add(this.layerSelectComboBoxSave);
            this.Controls.Add(this.layerSelectComboBoxLayer);
            this.Controls.Add(this.layerSelectComboBoxRange);
            this.Controls.Add(this.smpBtnCancel);
            this.Controls.Add(this.labSave);
            this.Controls.Add(this.smbtnConfrim);
            this.Controls.Add(this.cmboxMode);
            this.Controls.Add(this.labMode);
            this.Controls.Add(this.labLayer);
            this.Controls.Add(this.labRange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmExtractCoal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提取采煤塌陷地";
            this.Load += new System.EventHandler(this.FrmExtractCoal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cmboxMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxRange.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSave.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labRange;
        private DevExpress.XtraEditors.LabelControl labLayer;
        private DevExpress.XtraEditors.LabelControl labMode;
        private DevExpress.XtraEditors.ComboBoxEdit cmboxMode;
        private DevExpress.XtraEditors.SimpleButton smbtnConfrim;
        private DevExpress.XtraEditors.LabelControl labSave;
        private DevExpress.XtraEditors.SimpleButton smpBtnCancel;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxRange;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxLayer;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxSave;
    }
}
