namespace Bridador.SurveyAlter
{
    partial class FormModifyXZQName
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
            this.textEditNewOid = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.textEditDesName = new DevExpress.XtraEditors.TextEdit();
            this.LCDestinationName = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnEditRegion = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.textEditSrcName = new DevExpress.XtraEditors.ButtonEdit();
            this.textEditOldOid = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textEditNewOid.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDesName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSrcName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOldOid.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textEditNewOid
            // 
            this.textEditNewOid.Location = new System.Drawing.Point(19, 59);
            this.textEditNewOid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditNewOid.Name = "textEditNewOid";
            this.textEditNewOid.Properties.ReadOnly = true;
            this.textEditNewOid.Size = new System.Drawing.Size(297, 24);
            this.textEditNewOid.TabIndex = 3;
            this.textEditNewOid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textEditName_MouseDown);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(19, 33);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(80, 18);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "行政区代码:";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.textEditDesName);
            this.groupControl2.Controls.Add(this.LCDestinationName);
            this.groupControl2.Controls.Add(this.labelControl1);
            this.groupControl2.Controls.Add(this.labelControl2);
            this.groupControl2.Controls.Add(this.textEditNewOid);
            this.groupControl2.Location = new System.Drawing.Point(347, 10);
            this.groupControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(325, 168);
            this.groupControl2.TabIndex = 8;
            this.groupControl2.Text = "目的行政区";
            // 
            // textEditDesName
            // 
            this.textEditDesName.Location = new System.Drawing.Point(19, 118);
            this.textEditDesName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditDesName.Name = "textEditDesName";
            this.textEditDesName.Size = new System.Drawing.Size(297, 24);
            this.textEditDesName.TabIndex = 9;
            // 
            // LCDestinationName
            // 
            this.LCDestinationName.Appearance.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Italic);
            this.LCDestinationName.Appearance.Options.UseFont = true;
            this.LCDestinationName.Location = new System.Drawing.Point(145, 114);
            this.LCDestinationName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.LCDestinationName.Name = "LCDestinationName";
            this.LCDestinationName.Size = new System.Drawing.Size(0, 30);
            this.LCDestinationName.TabIndex = 8;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(19, 94);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(80, 18);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "行政区名称:";
            // 
            // btnEditRegion
            // 
            this.btnEditRegion.Location = new System.Drawing.Point(35, 186);
            this.btnEditRegion.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnEditRegion.Name = "btnEditRegion";
            this.btnEditRegion.Size = new System.Drawing.Size(118, 35);
            this.btnEditRegion.TabIndex = 10;
            this.btnEditRegion.Text = "编辑行政区划";
            this.btnEditRegion.Click += new System.EventHandler(this.btnEditRegion_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.textEditSrcName);
            this.groupControl1.Controls.Add(this.textEditOldOid);
            this.groupControl1.Controls.Add(this.labelControl6);
            this.groupControl1.Controls.Add(this.labelControl7);
            this.groupControl1.Controls.Add(this.labelControl8);
            this.groupControl1.Location = new System.Drawing.Point(16, 10);
            this.groupControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(325, 168);
            this.groupControl1.TabIndex = 11;
            this.groupControl1.Text = "原行政区";
            // 
            // textEditSrcName
            // 
            this.textEditSrcName.Location = new System.Drawing.Point(19, 118);
            this.textEditSrcName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditSrcName.Name = "textEditSrcName";
            this.textEditSrcName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.textEditSrcName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.textEditSrcName.Size = new System.Drawing.Size(283, 24);
            this.textEditSrcName.TabIndex = 10;
            this.textEditSrcName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.textEditOldOid_ButtonClick);
            // 
            // textEditOldOid
            // 
            this.textEditOldOid.Location = new System.Drawing.Point(19, 59);
            this.textEditOldOid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditOldOid.Name = "textEditOldOid";
            this.textEditOldOid.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.textEditOldOid.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.textEditOldOid.Size = new System.Drawing.Size(283, 24);
            this.textEditOldOid.TabIndex = 9;
            this.textEditOldOid.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.textEditOldOid_ButtonClick);
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Italic);
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Location = new System.Drawing.Point(145, 114);
            this.labelControl6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(0, 30);
            this.labelControl6.TabIndex = 8;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(19, 94);
            this.labelControl7.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(80, 18);
            this.labelControl7.TabIndex = 7;
            this.labelControl7.Text = "行政区名称:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(19, 33);
            this.labelControl8.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(80, 18);
            this.labelControl8.TabIndex = 2;
            this.labelControl8.Text = "行政区代码:";
            // 
            // simpleButton1
            // 
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.simpleButton1.Location = new System.Drawing.Point(458, 188);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(99, 35);
            this.simpleButton1.TabIndex = 4;
            this.simpleButton1.Text = "变更";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.simpleButton2.Location = new System.Drawing.Point(565, 188);
            this.simpleButton2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(99, 35);
            this.simpleButton2.TabIndex = 5;
            this.simpleButton2.Text = "取消";
            // 
            // FormModifyXZQName
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(683, 235);
            this.Controls.Add(this.btnEditRegion);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.simpleButton2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormModifyXZQName";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "行政区名称变更";
            ((System.ComponentModel.ISupportInitialize)(this.textEditNewOid.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDesName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSrcName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOldOid.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public DevExpress.XtraEditors.TextEdit textEditNewOid;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.LabelControl LCDestinationName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        public DevExpress.XtraEditors.TextEdit textEditDesName;
        private DevExpress.XtraEditors.SimpleButton btnEditRegion;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.ButtonEdit textEditSrcName;
        private DevExpress.XtraEditors.ButtonEdit textEditOldOid;
    }
}
