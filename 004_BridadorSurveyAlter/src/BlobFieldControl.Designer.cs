namespace Bridador.SurveyAlter
{
    partial class BlobFieldControl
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage_Text = new DevExpress.XtraTab.XtraTabPage();
            this.memoEdit_Binary = new DevExpress.XtraEditors.MemoEdit();
            this.xtraTabPage_Image = new DevExpress.XtraTab.XtraTabPage();
            this.pictureEdit_Binary = new DevExpress.XtraEditors.PictureEdit();
            this.xtraTabPage_Media = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_Else = new DevExpress.XtraTab.XtraTabPage();
            this.webBrowser_Binary = new System.Windows.Forms.WebBrowser();
            this.simpleButton_clear = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_load = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage_Text.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_Binary.Properties)).BeginInit();
            this.xtraTabPage_Image.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_Binary.Properties)).BeginInit();
            this.xtraTabPage_Else.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Bottom;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage_Text;
            this.xtraTabControl1.Size = new System.Drawing.Size(Form_X, Form_Y);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage_Text,
            this.xtraTabPage_Image,
            this.xtraTabPage_Media,
            this.xtraTabPage_Else});
            this.xtraTabControl1.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabControl1_SelectedPageChanging);
            // 
            // xtraTabPage_Text
            // 
            this.xtraTabPage_Text.Controls.Add(this.memoEdit_Binary);
            this.xtraTabPage_Text.Name = "xtraTabPage_Text";
            this.xtraTabPage_Text.Size = new System.Drawing.Size(298, 198);
            this.xtraTabPage_Text.Text = "文本";
            // 
            // memoEdit_Binary
            // 
            this.memoEdit_Binary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEdit_Binary.Location = new System.Drawing.Point(0, 0);
            this.memoEdit_Binary.Name = "memoEdit_Binary";
            this.memoEdit_Binary.Properties.ReadOnly = true;
            this.memoEdit_Binary.Size = new System.Drawing.Size(298, 198);
            this.memoEdit_Binary.TabIndex = 0;
            // 
            // xtraTabPage_Image
            // 
            this.xtraTabPage_Image.Controls.Add(this.pictureEdit_Binary);
            this.xtraTabPage_Image.Name = "xtraTabPage_Image";
            this.xtraTabPage_Image.Size = new System.Drawing.Size(298, 198);
            this.xtraTabPage_Image.Text = "图像";
            // 
            // pictureEdit_Binary
            // 
            this.pictureEdit_Binary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureEdit_Binary.Location = new System.Drawing.Point(0, 0);
            this.pictureEdit_Binary.Name = "pictureEdit_Binary";
            this.pictureEdit_Binary.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.pictureEdit_Binary.Size = new System.Drawing.Size(298, 198);
            this.pictureEdit_Binary.TabIndex = 0;
            // 
            // xtraTabPage_Media
            // 
            this.xtraTabPage_Media.Name = "xtraTabPage_Media";
            this.xtraTabPage_Media.Size = new System.Drawing.Size(298, 198);
            this.xtraTabPage_Media.Text = "多媒体";
            // 
            // xtraTabPage_Else
            // 
            this.xtraTabPage_Else.Controls.Add(this.webBrowser_Binary);
            this.xtraTabPage_Else.Name = "xtraTabPage_Else";
            this.xtraTabPage_Else.Size = new System.Drawing.Size(298, 198);
            this.xtraTabPage_Else.Text = "其他";
            // 
            // webBrowser_Binary
            // 
            this.webBrowser_Binary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser_Binary.Location = new System.Drawing.Point(0, 0);
            this.webBrowser_Binary.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser_Binary.Name = "webBrowser_Binary";
            this.webBrowser_Binary.Size = new System.Drawing.Size(298, 198);
            this.webBrowser_Binary.TabIndex = 0;
            // 
            // simpleButton_clear
            // 
            this.simpleButton_clear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton_clear.Location = new System.Drawing.Point(252, 200);
            this.simpleButton_clear.Name = "simpleButton_clear";
            this.simpleButton_clear.Size = new System.Drawing.Size(44, 23);
            this.simpleButton_clear.TabIndex = 4;
            this.simpleButton_clear.Text = "清除";
            this.simpleButton_clear.Click += new System.EventHandler(this.simpleButton_clear_Click);
            // 
            // simpleButton_load
            // 
            this.simpleButton_load.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton_load.Location = new System.Drawing.Point(194, 200);
            this.simpleButton_load.Name = "simpleButton_load";
            this.simpleButton_load.Size = new System.Drawing.Size(52, 23);
            this.simpleButton_load.TabIndex = 5;
            this.simpleButton_load.Text = "载入...";
            this.simpleButton_load.Click += new System.EventHandler(this.simpleButton_load_Click);
            // 
            // BlobFieldControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.simpleButton_clear);
            this.Controls.Add(this.simpleButton_load);
            this.Controls.Add(this.xtraTabControl1);
            this.Name = "BlobFieldControl";
            this.Size = new System.Drawing.Size(Form_X, Form_Y);
            this.Load += new System.EventHandler(this.BlobFieldControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage_Text.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_Binary.Properties)).EndInit();
            this.xtraTabPage_Image.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_Binary.Properties)).EndInit();
            this.xtraTabPage_Else.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Text;
        private DevExpress.XtraEditors.MemoEdit memoEdit_Binary;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Image;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_Binary;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Media;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Else;
        private System.Windows.Forms.WebBrowser webBrowser_Binary;
        private DevExpress.XtraEditors.SimpleButton simpleButton_clear;
        private DevExpress.XtraEditors.SimpleButton simpleButton_load;
    }
}
