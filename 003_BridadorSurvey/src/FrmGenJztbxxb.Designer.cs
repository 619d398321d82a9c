namespace Bridador.Survey
{
    partial class FrmGenJztbxxb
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmGenJztbxxb));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.txtDltb = new DevExpress.XtraEditors.TextEdit();
            this.btneSavePath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.txtMinAreaRatio = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.layerSelectCbo = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.cboJztbybhFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnGen = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDltb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btneSavePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMinAreaRatio.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboJztbybhFld.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(20, 171);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 18);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "举证图斑";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.textBox1);
            this.groupControl1.Controls.Add(this.txtDltb);
            this.groupControl1.Controls.Add(this.btneSavePath);
            this.groupControl1.Controls.Add(this.labelControl5);
            this.groupControl1.Controls.Add(this.txtMinAreaRatio);
            this.groupControl1.Controls.Add(this.labelControl4);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Controls.Add(this.layerSelectCbo);
            this.groupControl1.Controls.Add(this.cboJztbybhFld);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Location = new System.Drawing.Point(13, 13);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(472, 316);
            this.groupControl1.TabIndex = 2;
            // 
            // txtDltb
            // 
            this.txtDltb.EditValue = "地类图斑";
            this.txtDltb.Location = new System.Drawing.Point(87, 120);
            this.txtDltb.Name = "txtDltb";
            this.txtDltb.Properties.ReadOnly = true;
            this.txtDltb.Size = new System.Drawing.Size(368, 25);
            this.txtDltb.TabIndex = 32;
            // 
            // btneSavePath
            // 
            this.btneSavePath.Location = new System.Drawing.Point(86, 273);
            this.btneSavePath.Name = "btneSavePath";
            this.btneSavePath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btneSavePath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btneSavePath.Size = new System.Drawing.Size(369, 25);
            this.btneSavePath.TabIndex = 31;
            this.btneSavePath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btneSavePath_ButtonClick);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(20, 273);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(60, 18);
            this.labelControl5.TabIndex = 30;
            this.labelControl5.Text = "保存路径";
            // 
            // txtMinAreaRatio
            // 
            this.txtMinAreaRatio.EditValue = "0";
            this.txtMinAreaRatio.Location = new System.Drawing.Point(368, 221);
            this.txtMinAreaRatio.Name = "txtMinAreaRatio";
            this.txtMinAreaRatio.Properties.Mask.EditMask = "n2";
            this.txtMinAreaRatio.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.txtMinAreaRatio.Size = new System.Drawing.Size(87, 25);
            this.txtMinAreaRatio.TabIndex = 29;
            this.txtMinAreaRatio.EditValueChanged += new System.EventHandler(this.txtMinAreaRatio_EditValueChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(248, 224);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(117, 18);
            this.labelControl4.TabIndex = 28;
            this.labelControl4.Text = "面积最小占比(%)";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(20, 122);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 18);
            this.labelControl3.TabIndex = 26;
            this.labelControl3.Text = "地类图斑";
            // 
            // layerSelectCbo
            // 
            this.layerSelectCbo.CanEdit = false;
            this.layerSelectCbo.CustomLayerStyle = false;
            this.layerSelectCbo.Document = null;
            this.layerSelectCbo.EditValue = "";
            this.layerSelectCbo.Filter = "简单要素类|sfcls";
            this.layerSelectCbo.Location = new System.Drawing.Point(86, 168);
            this.layerSelectCbo.Map = null;
            this.layerSelectCbo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.layerSelectCbo.Name = "layerSelectCbo";
            this.layerSelectCbo.Properties.AutoComplete = false;
            this.layerSelectCbo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSelectCbo.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectCbo.Properties.PopupFormSize = new System.Drawing.Size(369, 0);
            this.layerSelectCbo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.layerSelectCbo.Scene = null;
            this.layerSelectCbo.ShowOpenFileButton = true;
            this.layerSelectCbo.ShowTextEditImage = false;
            this.layerSelectCbo.Size = new System.Drawing.Size(369, 25);
            this.layerSelectCbo.TabIndex = 24;
            this.layerSelectCbo.SelectedIndexChanged += new System.EventHandler(this.layerSelectCbo_SelectedIndexChanged);
            // 
            // cboJztbybhFld
            // 
            this.cboJztbybhFld.Location = new System.Drawing.Point(131, 221);
            this.cboJztbybhFld.Name = "cboJztbybhFld";
            this.cboJztbybhFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboJztbybhFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboJztbybhFld.Size = new System.Drawing.Size(104, 25);
            this.cboJztbybhFld.TabIndex = 3;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(20, 224);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(105, 18);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "举证图斑预编号";
            // 
            // btnGen
            // 
            this.btnGen.Location = new System.Drawing.Point(309, 335);
            this.btnGen.Name = "btnGen";
            this.btnGen.Size = new System.Drawing.Size(75, 26);
            this.btnGen.TabIndex = 3;
            this.btnGen.Text = "生成";
            this.btnGen.Click += new System.EventHandler(this.btnGen_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(407, 335);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "退出";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.ForeColor = System.Drawing.Color.Blue;
            this.textBox1.Location = new System.Drawing.Point(20, 31);
            this.textBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(435, 82);
            this.textBox1.TabIndex = 33;
            this.textBox1.Text = "说明：举证图斑被地类图斑分割后，分割后的举证图斑面积与原举证图斑面积之比小于面积最小占比的图斑将被过滤掉，不参与成果输出";
            // 
            // FrmGenJztbxxb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(497, 376);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnGen);
            this.Controls.Add(this.groupControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmGenJztbxxb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成举证图斑信息表";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmGenJztbxxb_FormClosing);
            this.Load += new System.EventHandler(this.FrmGenJztbxxb_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDltb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btneSavePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMinAreaRatio.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboJztbybhFld.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cboJztbybhFld;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectCbo;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtMinAreaRatio;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.ButtonEdit btneSavePath;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.SimpleButton btnGen;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.TextEdit txtDltb;
        private System.Windows.Forms.TextBox textBox1;
    }
}
