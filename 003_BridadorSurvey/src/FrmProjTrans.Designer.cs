namespace Bridador.Survey
{
    partial class FrmProjTrans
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmProjTrans));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.srcLayerSelectCbo = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.desLayerSelectCbo = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txtDesName = new DevExpress.XtraEditors.TextEdit();
            this.btnDesSres = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.btnProjTrans = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.srcLayerSelectCbo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.desLayerSelectCbo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDesName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDesSres.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // srcLayerSelectCbo
            // 
            this.srcLayerSelectCbo.CanEdit = false;
            this.srcLayerSelectCbo.CustomLayerStyle = false;
            this.srcLayerSelectCbo.Document = null;
            this.srcLayerSelectCbo.EditValue = "";
            this.srcLayerSelectCbo.Filter = "简单要素类|sfcls";
            this.srcLayerSelectCbo.Location = new System.Drawing.Point(111, 42);
            this.srcLayerSelectCbo.Map = null;
            this.srcLayerSelectCbo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.srcLayerSelectCbo.Name = "srcLayerSelectCbo";
            this.srcLayerSelectCbo.Properties.AutoComplete = false;
            this.srcLayerSelectCbo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("srcLayerSelectCbo.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.srcLayerSelectCbo.Properties.PopupFormSize = new System.Drawing.Size(384, 0);
            this.srcLayerSelectCbo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.srcLayerSelectCbo.Scene = null;
            this.srcLayerSelectCbo.ShowOpenFileButton = true;
            this.srcLayerSelectCbo.ShowTextEditImage = false;
            this.srcLayerSelectCbo.Size = new System.Drawing.Size(384, 25);
            this.srcLayerSelectCbo.TabIndex = 25;
            this.srcLayerSelectCbo.SelectedIndexChanged += new System.EventHandler(this.srcLayerSelectCbo_SelectedIndexChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 45);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(45, 18);
            this.labelControl1.TabIndex = 26;
            this.labelControl1.Text = "源数据";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(13, 100);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(90, 18);
            this.labelControl2.TabIndex = 28;
            this.labelControl2.Text = "目的数据目录";
            // 
            // desLayerSelectCbo
            // 
            this.desLayerSelectCbo.CanEdit = false;
            this.desLayerSelectCbo.CustomLayerStyle = false;
            this.desLayerSelectCbo.Document = null;
            this.desLayerSelectCbo.EditValue = "";
            this.desLayerSelectCbo.Filter = "地理数据库;要素数据集|gdb;ds;";
            this.desLayerSelectCbo.Location = new System.Drawing.Point(111, 97);
            this.desLayerSelectCbo.Map = null;
            this.desLayerSelectCbo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.desLayerSelectCbo.Name = "desLayerSelectCbo";
            this.desLayerSelectCbo.Properties.AutoComplete = false;
            this.desLayerSelectCbo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("desLayerSelectCbo.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, false)});
            this.desLayerSelectCbo.Properties.PopupFormSize = new System.Drawing.Size(384, 0);
            this.desLayerSelectCbo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.desLayerSelectCbo.Scene = null;
            this.desLayerSelectCbo.ShowOpenFileButton = true;
            this.desLayerSelectCbo.ShowTextEditImage = false;
            this.desLayerSelectCbo.Size = new System.Drawing.Size(384, 25);
            this.desLayerSelectCbo.TabIndex = 27;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(13, 157);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(90, 18);
            this.labelControl3.TabIndex = 30;
            this.labelControl3.Text = "目的数据名称";
            // 
            // txtDesName
            // 
            this.txtDesName.Location = new System.Drawing.Point(111, 154);
            this.txtDesName.Name = "txtDesName";
            this.txtDesName.Size = new System.Drawing.Size(384, 25);
            this.txtDesName.TabIndex = 31;
            // 
            // btnDesSres
            // 
            this.btnDesSres.Location = new System.Drawing.Point(111, 218);
            this.btnDesSres.Name = "btnDesSres";
            this.btnDesSres.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnDesSres.Size = new System.Drawing.Size(384, 25);
            this.btnDesSres.TabIndex = 32;
            this.btnDesSres.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnDesSres_ButtonClick);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(13, 221);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(75, 18);
            this.labelControl4.TabIndex = 33;
            this.labelControl4.Text = "目的参考系";
            // 
            // btnProjTrans
            // 
            this.btnProjTrans.Location = new System.Drawing.Point(308, 262);
            this.btnProjTrans.Name = "btnProjTrans";
            this.btnProjTrans.Size = new System.Drawing.Size(75, 26);
            this.btnProjTrans.TabIndex = 34;
            this.btnProjTrans.Text = "转化";
            this.btnProjTrans.Click += new System.EventHandler(this.btnProjTrans_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(420, 262);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.TabIndex = 35;
            this.btnClose.Text = "取消";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmProjTrans
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(509, 310);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnProjTrans);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.btnDesSres);
            this.Controls.Add(this.txtDesName);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.desLayerSelectCbo);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.srcLayerSelectCbo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.MinimizeBox = false;
            this.Name = "FrmProjTrans";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "投影转换2000";
            this.Load += new System.EventHandler(this.FrmProjTrans_Load);
            ((System.ComponentModel.ISupportInitialize)(this.srcLayerSelectCbo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.desLayerSelectCbo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDesName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDesSres.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox srcLayerSelectCbo;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox desLayerSelectCbo;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtDesName;
        private DevExpress.XtraEditors.ButtonEdit btnDesSres;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SimpleButton btnProjTrans;
        private DevExpress.XtraEditors.SimpleButton btnClose;
    }
}
