namespace Bridador.Survey
{
    partial class FrmExportDb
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmExportDb));
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnSave = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnSelectSfcls = new DevExpress.XtraEditors.ButtonEdit();
            this.btnEditSelectSavePath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.trlSfclsShow = new DevExpress.XtraTreeList.TreeList();
            this.iCollGeomType = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectSfcls.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelectSavePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlSfclsShow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iCollGeomType)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(473, 339);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 3;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // simpleBtnSave
            // 
            this.simpleBtnSave.Location = new System.Drawing.Point(379, 339);
            this.simpleBtnSave.Name = "simpleBtnSave";
            this.simpleBtnSave.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnSave.TabIndex = 3;
            this.simpleBtnSave.Text = "保存";
            this.simpleBtnSave.Click += new System.EventHandler(this.simpleBtnSave_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(4, 12);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(88, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "选择简单要素类:";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(4, 311);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "保存路径:";
            // 
            // btnSelectSfcls
            // 
            this.btnSelectSfcls.Location = new System.Drawing.Point(98, 11);
            this.btnSelectSfcls.Name = "btnSelectSfcls";
            this.btnSelectSfcls.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSelectSfcls.Properties.ReadOnly = true;
            this.btnSelectSfcls.Size = new System.Drawing.Size(450, 21);
            this.btnSelectSfcls.TabIndex = 1;
            this.btnSelectSfcls.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnEditSelectSavePath
            // 
            this.btnEditSelectSavePath.Location = new System.Drawing.Point(62, 310);
            this.btnEditSelectSavePath.Name = "btnEditSelectSavePath";
            this.btnEditSelectSavePath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnEditSelectSavePath.Properties.ReadOnly = true;
            this.btnEditSelectSavePath.Size = new System.Drawing.Size(486, 21);
            this.btnEditSelectSavePath.TabIndex = 1;
            this.btnEditSelectSavePath.Click += new System.EventHandler(this.btnEditSelectSavePath_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl3.Location = new System.Drawing.Point(4, 343);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(117, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "当前仅仅支持区类型";
            // 
            // trlSfclsShow
            // 
            this.trlSfclsShow.Location = new System.Drawing.Point(4, 38);
            this.trlSfclsShow.Name = "trlSfclsShow";
            this.trlSfclsShow.OptionsView.ShowIndicator = false;
            this.trlSfclsShow.Size = new System.Drawing.Size(544, 266);
            this.trlSfclsShow.TabIndex = 5;
            // 
            // iCollGeomType
            // 
            this.iCollGeomType.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("iCollGeomType.ImageStream")));
            this.iCollGeomType.Images.SetKeyName(0, "点.png");
            this.iCollGeomType.Images.SetKeyName(1, "线.png");
            this.iCollGeomType.Images.SetKeyName(2, "面.png");
            // 
            // FrmExportDb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 369);
            this.Controls.Add(this.trlSfclsShow);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnSave);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnSelectSfcls);
            this.Controls.Add(this.btnEditSelectSavePath);
            this.Name = "FrmExportDb";
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectSfcls.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelectSavePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlSfclsShow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iCollGeomType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.ButtonEdit btnEditSelectSavePath;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnSelectSfcls;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton simpleBtnSave;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraTreeList.TreeList trlSfclsShow;
        private DevExpress.Utils.ImageCollection iCollGeomType;
    }
}
