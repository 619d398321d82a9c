namespace Bridador.Survey
{
    partial class ChangeLineParamForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeLineParamForm));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkEdit_ConstrainProportion = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl_ConstrainProportion = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_ZoomY = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_ZoomX = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEdit_ZoomMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_CenterY = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_CenterX = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_ConstrainProportion.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ZoomY.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ZoomX.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ZoomMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_CenterY.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_CenterX.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // checkEdit_ConstrainProportion
            // 
            resources.ApplyResources(this.checkEdit_ConstrainProportion, "checkEdit_ConstrainProportion");
            this.checkEdit_ConstrainProportion.Name = "checkEdit_ConstrainProportion";
            this.checkEdit_ConstrainProportion.Properties.AutoWidth = true;
            this.checkEdit_ConstrainProportion.Properties.Caption = resources.GetString("checkEdit_ConstrainProportion.Properties.Caption");
            this.checkEdit_ConstrainProportion.CheckedChanged += new System.EventHandler(this.checkEdit_ConstrainProportion_CheckedChanged);
            // 
            // groupControl1
            // 
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Controls.Add(this.labelControl_ConstrainProportion);
            this.groupControl1.Controls.Add(this.textEdit_ZoomY);
            this.groupControl1.Controls.Add(this.textEdit_ZoomX);
            this.groupControl1.Controls.Add(this.comboBoxEdit_ZoomMode);
            this.groupControl1.Controls.Add(this.labelControl7);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.checkEdit_ConstrainProportion);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Name = "groupControl1";
            // 
            // labelControl_ConstrainProportion
            // 
            resources.ApplyResources(this.labelControl_ConstrainProportion, "labelControl_ConstrainProportion");
            this.labelControl_ConstrainProportion.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.RightCenter;
            this.labelControl_ConstrainProportion.Name = "labelControl_ConstrainProportion";
            // 
            // textEdit_ZoomY
            // 
            resources.ApplyResources(this.textEdit_ZoomY, "textEdit_ZoomY");
            this.textEdit_ZoomY.Name = "textEdit_ZoomY";
            this.textEdit_ZoomY.Properties.Appearance.Options.UseTextOptions = true;
            this.textEdit_ZoomY.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.textEdit_ZoomY.EditValueChanged += new System.EventHandler(this.textEdit_ZoomY_EditValueChanged);
            // 
            // textEdit_ZoomX
            // 
            resources.ApplyResources(this.textEdit_ZoomX, "textEdit_ZoomX");
            this.textEdit_ZoomX.Name = "textEdit_ZoomX";
            this.textEdit_ZoomX.Properties.Appearance.Options.UseTextOptions = true;
            this.textEdit_ZoomX.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.textEdit_ZoomX.EditValueChanged += new System.EventHandler(this.textEdit_ZoomX_EditValueChanged);
            // 
            // comboBoxEdit_ZoomMode
            // 
            resources.ApplyResources(this.comboBoxEdit_ZoomMode, "comboBoxEdit_ZoomMode");
            this.comboBoxEdit_ZoomMode.EditValue = "";
            this.comboBoxEdit_ZoomMode.Name = "comboBoxEdit_ZoomMode";
            this.comboBoxEdit_ZoomMode.Properties.Appearance.Options.UseTextOptions = true;
            this.comboBoxEdit_ZoomMode.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.comboBoxEdit_ZoomMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_ZoomMode.Properties.Buttons"))))});
            this.comboBoxEdit_ZoomMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit_ZoomMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit_ZoomMode_SelectedIndexChanged);
            // 
            // labelControl7
            // 
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // groupControl2
            // 
            resources.ApplyResources(this.groupControl2, "groupControl2");
            this.groupControl2.Controls.Add(this.textEdit_CenterY);
            this.groupControl2.Controls.Add(this.textEdit_CenterX);
            this.groupControl2.Controls.Add(this.labelControl6);
            this.groupControl2.Controls.Add(this.labelControl5);
            this.groupControl2.Name = "groupControl2";
            // 
            // textEdit_CenterY
            // 
            resources.ApplyResources(this.textEdit_CenterY, "textEdit_CenterY");
            this.textEdit_CenterY.Name = "textEdit_CenterY";
            this.textEdit_CenterY.Properties.Appearance.Options.UseTextOptions = true;
            this.textEdit_CenterY.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.textEdit_CenterY.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_CenterY.Properties.Mask.MaskType")));
            // 
            // textEdit_CenterX
            // 
            resources.ApplyResources(this.textEdit_CenterX, "textEdit_CenterX");
            this.textEdit_CenterX.Name = "textEdit_CenterX";
            this.textEdit_CenterX.Properties.Appearance.Options.UseTextOptions = true;
            this.textEdit_CenterX.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.textEdit_CenterX.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_CenterX.Properties.Mask.MaskType")));
            // 
            // labelControl6
            // 
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // SimpleButton_OK
            // 
            resources.ApplyResources(this.SimpleButton_OK, "SimpleButton_OK");
            this.SimpleButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SimpleButton_OK.Name = "SimpleButton_OK";
            // 
            // SimpleButton_Cancel
            // 
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // ChangeLineParamForm
            // 
            this.AcceptButton = this.SimpleButton_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.Controls.Add(this.SimpleButton_Cancel);
            this.Controls.Add(this.SimpleButton_OK);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeLineParamForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_ConstrainProportion.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ZoomY.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ZoomX.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ZoomMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_CenterY.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_CenterX.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEdit_ConstrainProportion;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.TextEdit textEdit_CenterY;
        private DevExpress.XtraEditors.TextEdit textEdit_CenterX;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_OK;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.TextEdit textEdit_ZoomY;
        private DevExpress.XtraEditors.TextEdit textEdit_ZoomX;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_ZoomMode;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl_ConstrainProportion;
    }
}
