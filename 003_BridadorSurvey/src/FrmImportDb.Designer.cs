using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace Bridador.Survey
{
    partial class FrmImportDb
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmImportDb));
            this.trlTblShow = new DevExpress.XtraTreeList.TreeList();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnImport = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnSelectSfcls = new DevExpress.XtraEditors.ButtonEdit();
            this.btnEditSelectSaveHdfPath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.btnSelectDbPath = new DevExpress.XtraEditors.ButtonEdit();
            this.iCollTbl = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.trlTblShow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectSfcls.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelectSaveHdfPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectDbPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iCollTbl)).BeginInit();
            this.SuspendLayout();
            // 
            // trlTblShow
            // 
            this.trlTblShow.Location = new System.Drawing.Point(3, 38);
            this.trlTblShow.Name = "trlTblShow";
            this.trlTblShow.OptionsView.ShowIndicator = false;
            this.trlTblShow.Size = new System.Drawing.Size(544, 266);
            this.trlTblShow.TabIndex = 13;
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl3.Location = new System.Drawing.Point(3, 343);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(117, 14);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "当前仅仅支持区类型";
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(472, 339);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 10;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // simpleBtnImport
            // 
            this.simpleBtnImport.Location = new System.Drawing.Point(378, 339);
            this.simpleBtnImport.Name = "simpleBtnImport";
            this.simpleBtnImport.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnImport.TabIndex = 11;
            this.simpleBtnImport.Text = "导入";
            this.simpleBtnImport.Click += new System.EventHandler(this.simpleBtnImport_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(3, -23);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(88, 14);
            this.labelControl2.TabIndex = 8;
            this.labelControl2.Text = "选择简单要素类:";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(3, 311);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(81, 14);
            this.labelControl1.TabIndex = 9;
            this.labelControl1.Text = "MapGIS数据库:";
            // 
            // btnSelectSfcls
            // 
            this.btnSelectSfcls.Location = new System.Drawing.Point(97, -24);
            this.btnSelectSfcls.Name = "btnSelectSfcls";
            this.btnSelectSfcls.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSelectSfcls.Properties.ReadOnly = true;
            this.btnSelectSfcls.Size = new System.Drawing.Size(450, 21);
            this.btnSelectSfcls.TabIndex = 6;
            // 
            // btnEditSelectSaveHdfPath
            // 
            this.btnEditSelectSaveHdfPath.Location = new System.Drawing.Point(90, 310);
            this.btnEditSelectSaveHdfPath.Name = "btnEditSelectSaveHdfPath";
            this.btnEditSelectSaveHdfPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnEditSelectSaveHdfPath.Properties.ReadOnly = true;
            this.btnEditSelectSaveHdfPath.Size = new System.Drawing.Size(457, 21);
            this.btnEditSelectSaveHdfPath.TabIndex = 7;
            this.btnEditSelectSaveHdfPath.Click += new System.EventHandler(this.btnEditSelectSaveHdfPath_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(3, 12);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(67, 14);
            this.labelControl4.TabIndex = 15;
            this.labelControl4.Text = "Db文件路径:";
            // 
            // btnSelectDbPath
            // 
            this.btnSelectDbPath.Location = new System.Drawing.Point(76, 11);
            this.btnSelectDbPath.Name = "btnSelectDbPath";
            this.btnSelectDbPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSelectDbPath.Properties.ReadOnly = true;
            this.btnSelectDbPath.Size = new System.Drawing.Size(471, 21);
            this.btnSelectDbPath.TabIndex = 14;
            this.btnSelectDbPath.Click += new System.EventHandler(this.btnSelectDbPath_Click);
            // 
            // iCollTbl
            // 
            this.iCollTbl.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("iCollTbl.ImageStream")));
            this.iCollTbl.Images.SetKeyName(0, "table.png");
            // 
            // FrmImportDb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 368);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.btnSelectDbPath);
            this.Controls.Add(this.trlTblShow);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnImport);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnSelectSfcls);
            this.Controls.Add(this.btnEditSelectSaveHdfPath);
            this.Name = "FrmImportDb";
            ((System.ComponentModel.ISupportInitialize)(this.trlTblShow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectSfcls.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEditSelectSaveHdfPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectDbPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iCollTbl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private TreeList trlTblShow;
        private LabelControl labelControl3;
        private SimpleButton simpleBtnCancel;
        private SimpleButton simpleBtnImport;
        private LabelControl labelControl2;
        private LabelControl labelControl1;
        private ButtonEdit btnSelectSfcls;
        private ButtonEdit btnEditSelectSaveHdfPath;
        private LabelControl labelControl4;
        private ButtonEdit btnSelectDbPath;
        private DevExpress.Utils.ImageCollection iCollTbl;
    }
}
