namespace Bridador.Survey
{
    partial class FormCreatMapSheep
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
            this.wizardControl1 = new DevExpress.XtraWizard.WizardControl();
            this.wizardPageConfig = new DevExpress.XtraWizard.WizardPage();
            this.layerSelectComboBox = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.checkEdtInterset = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkSheetRect = new DevExpress.XtraEditors.CheckEdit();
            this.panelRect = new DevExpress.XtraEditors.PanelControl();
            this.textDisY = new DevExpress.XtraEditors.TextEdit();
            this.textDisX = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.radioScaleSelect = new DevExpress.XtraEditors.RadioGroup();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkSheepStand = new DevExpress.XtraEditors.CheckEdit();
            this.panelStand = new DevExpress.XtraEditors.PanelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.checkedComboBoxEditScale = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.wizardPageList = new DevExpress.XtraWizard.WizardPage();
            this.treeListMapSheet = new DevExpress.XtraTreeList.TreeList();
            this.simpleBtnNext = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.wizardControl1.SuspendLayout();
            this.wizardPageConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtInterset.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSheetRect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelRect)).BeginInit();
            this.panelRect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textDisY.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDisX.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioScaleSelect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSheepStand.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStand)).BeginInit();
            this.panelStand.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedComboBoxEditScale.Properties)).BeginInit();
            this.wizardPageList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListMapSheet)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            this.wizardControl1.AllowPagePadding = false;
            this.wizardControl1.Appearance.PageTitle.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizardControl1.Appearance.PageTitle.Options.UseFont = true;
            this.wizardControl1.Controls.Add(this.simpleBtnNext);
            this.wizardControl1.Controls.Add(this.wizardPageConfig);
            this.wizardControl1.Controls.Add(this.wizardPageList);
            this.wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl1.FinishText = "创建图幅";
            this.wizardControl1.Location = new System.Drawing.Point(0, 0);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.wizardPageConfig,
            this.wizardPageList});
            this.wizardControl1.Size = new System.Drawing.Size(584, 355);
            this.wizardControl1.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizardControl_NextClick);
            // 
            // wizardPageConfig
            // 
            this.wizardPageConfig.Controls.Add(this.layerSelectComboBox);
            this.wizardPageConfig.Controls.Add(this.checkEdtInterset);
            this.wizardPageConfig.Controls.Add(this.labelControl2);
            this.wizardPageConfig.Controls.Add(this.checkSheetRect);
            this.wizardPageConfig.Controls.Add(this.panelRect);
            this.wizardPageConfig.Controls.Add(this.checkSheepStand);
            this.wizardPageConfig.Controls.Add(this.panelStand);
            this.wizardPageConfig.DescriptionText = "选择创建标准图幅与（或）矩形图幅，并确定是否过滤不相交图幅等事项。";
            this.wizardPageConfig.Name = "wizardPageConfig";
            this.wizardPageConfig.Size = new System.Drawing.Size(584, 242);
            this.wizardPageConfig.Text = "图幅创建配置";
            // 
            // layerSelectComboBox
            // 
            this.layerSelectComboBox.CanEdit = true;
            this.layerSelectComboBox.CustomLayerStyle = false;
            this.layerSelectComboBox.Document = null;
            this.layerSelectComboBox.Filter = "简单要素类|sfcls";
            this.layerSelectComboBox.Location = new System.Drawing.Point(95, 8);
            this.layerSelectComboBox.Map = null;
            this.layerSelectComboBox.Name = "layerSelectComboBox";
            this.layerSelectComboBox.Properties.AutoComplete = false;
            this.layerSelectComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectComboBox.Properties.PopupFormSize = new System.Drawing.Size(457, 0);
            this.layerSelectComboBox.Scene = null;
            this.layerSelectComboBox.ShowOpenFileButton = false;
            this.layerSelectComboBox.ShowTextEditImage = false;
            this.layerSelectComboBox.Size = new System.Drawing.Size(457, 21);
            this.layerSelectComboBox.TabIndex = 8;
            // 
            // checkEdtInterset
            // 
            this.checkEdtInterset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkEdtInterset.EditValue = true;
            this.checkEdtInterset.Location = new System.Drawing.Point(23, 40);
            this.checkEdtInterset.Name = "checkEdtInterset";
            this.checkEdtInterset.Properties.Caption = "过滤不相交图幅";
            this.checkEdtInterset.Size = new System.Drawing.Size(109, 19);
            this.checkEdtInterset.TabIndex = 4;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(25, 11);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(64, 14);
            this.labelControl2.TabIndex = 5;
            this.labelControl2.Text = "简单要素类:";
            // 
            // checkSheetRect
            // 
            this.checkSheetRect.Location = new System.Drawing.Point(23, 143);
            this.checkSheetRect.Name = "checkSheetRect";
            this.checkSheetRect.Properties.Caption = "创建矩形图幅";
            this.checkSheetRect.Size = new System.Drawing.Size(228, 19);
            this.checkSheetRect.TabIndex = 3;
            // 
            // panelRect
            // 
            this.panelRect.Controls.Add(this.textDisY);
            this.panelRect.Controls.Add(this.textDisX);
            this.panelRect.Controls.Add(this.labelControl5);
            this.panelRect.Controls.Add(this.radioScaleSelect);
            this.panelRect.Controls.Add(this.labelControl4);
            this.panelRect.Controls.Add(this.labelControl3);
            this.panelRect.Enabled = false;
            this.panelRect.Location = new System.Drawing.Point(25, 163);
            this.panelRect.Name = "panelRect";
            this.panelRect.Size = new System.Drawing.Size(537, 74);
            this.panelRect.TabIndex = 2;
            // 
            // textDisY
            // 
            this.textDisY.EditValue = "250";
            this.textDisY.Location = new System.Drawing.Point(376, 40);
            this.textDisY.Name = "textDisY";
            this.textDisY.Properties.ReadOnly = true;
            this.textDisY.Size = new System.Drawing.Size(103, 21);
            this.textDisY.TabIndex = 6;
            // 
            // textDisX
            // 
            this.textDisX.EditValue = "250";
            this.textDisX.Location = new System.Drawing.Point(376, 11);
            this.textDisX.Name = "textDisX";
            this.textDisX.Properties.Mask.EditMask = "\\d+";
            this.textDisX.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textDisX.Size = new System.Drawing.Size(103, 21);
            this.textDisX.TabIndex = 5;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(291, 43);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(82, 14);
            this.labelControl5.TabIndex = 4;
            this.labelControl5.Text = "纵向跨度(米)：";
            // 
            // radioScaleSelect
            // 
            this.radioScaleSelect.EditValue = false;
            this.radioScaleSelect.Location = new System.Drawing.Point(104, 9);
            this.radioScaleSelect.Name = "radioScaleSelect";
            this.radioScaleSelect.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioScaleSelect.Properties.Appearance.Options.UseBackColor = true;
            this.radioScaleSelect.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioScaleSelect.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(false, "X:Y=5:5"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(true, "X:Y=5:4")});
            this.radioScaleSelect.Size = new System.Drawing.Size(128, 56);
            this.radioScaleSelect.TabIndex = 3;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(48, 14);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(52, 14);
            this.labelControl4.TabIndex = 2;
            this.labelControl4.Text = "图幅比例:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(291, 14);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(82, 14);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "横向跨度(米)：";
            // 
            // checkSheepStand
            // 
            this.checkSheepStand.EditValue = true;
            this.checkSheepStand.Location = new System.Drawing.Point(23, 68);
            this.checkSheepStand.Name = "checkSheepStand";
            this.checkSheepStand.Properties.Caption = "创建标准图幅";
            this.checkSheepStand.Size = new System.Drawing.Size(228, 19);
            this.checkSheepStand.TabIndex = 1;
            // 
            // panelStand
            // 
            this.panelStand.Controls.Add(this.labelControl1);
            this.panelStand.Controls.Add(this.checkedComboBoxEditScale);
            this.panelStand.Location = new System.Drawing.Point(25, 88);
            this.panelStand.Name = "panelStand";
            this.panelStand.Size = new System.Drawing.Size(537, 46);
            this.panelStand.TabIndex = 0;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(48, 16);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(40, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "比例尺:";
            // 
            // checkedComboBoxEditScale
            // 
            this.checkedComboBoxEditScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedComboBoxEditScale.Location = new System.Drawing.Point(94, 13);
            this.checkedComboBoxEditScale.Name = "checkedComboBoxEditScale";
            this.checkedComboBoxEditScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.checkedComboBoxEditScale.Properties.SelectAllItemCaption = "选择全部比例尺";
            this.checkedComboBoxEditScale.Properties.ShowPopupCloseButton = false;
            this.checkedComboBoxEditScale.Size = new System.Drawing.Size(395, 21);
            this.checkedComboBoxEditScale.TabIndex = 3;
            // 
            // wizardPageList
            // 
            this.wizardPageList.AllowNext = false;
            this.wizardPageList.Controls.Add(this.treeListMapSheet);
            this.wizardPageList.DescriptionText = "";
            this.wizardPageList.Name = "wizardPageList";
            this.wizardPageList.Size = new System.Drawing.Size(584, 242);
            this.wizardPageList.Text = "图幅信息";
            // 
            // treeListMapSheet
            // 
            this.treeListMapSheet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListMapSheet.Location = new System.Drawing.Point(0, 0);
            this.treeListMapSheet.Name = "treeListMapSheet";
            this.treeListMapSheet.OptionsMenu.EnableColumnMenu = false;
            this.treeListMapSheet.OptionsView.ShowIndicator = false;
            this.treeListMapSheet.Size = new System.Drawing.Size(584, 242);
            this.treeListMapSheet.TabIndex = 3;
            // 
            // simpleBtnNext
            // 
            this.simpleBtnNext.Location = new System.Drawing.Point(412, 321);
            this.simpleBtnNext.Name = "simpleBtnNext";
            this.simpleBtnNext.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnNext.TabIndex = 8;
            this.simpleBtnNext.Text = "下一步";
            this.simpleBtnNext.Click += new System.EventHandler(this.simpleBtnNext_Click);
            // 
            // FormCreatMapSheep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 355);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCreatMapSheep";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "创建图幅";
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.wizardControl1.ResumeLayout(false);
            this.wizardPageConfig.ResumeLayout(false);
            this.wizardPageConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtInterset.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSheetRect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelRect)).EndInit();
            this.panelRect.ResumeLayout(false);
            this.panelRect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textDisY.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textDisX.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioScaleSelect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSheepStand.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStand)).EndInit();
            this.panelStand.ResumeLayout(false);
            this.panelStand.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedComboBoxEditScale.Properties)).EndInit();
            this.wizardPageList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListMapSheet)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraWizard.WizardControl wizardControl1;
        private DevExpress.XtraWizard.WizardPage wizardPageConfig;
        private DevExpress.XtraEditors.CheckEdit checkSheetRect;
        private DevExpress.XtraEditors.PanelControl panelRect;
        private DevExpress.XtraEditors.CheckEdit checkSheepStand;
        private DevExpress.XtraEditors.PanelControl panelStand;
        private DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEditScale;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEdtInterset;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit textDisY;
        private DevExpress.XtraEditors.TextEdit textDisX;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.RadioGroup radioScaleSelect;
        private DevExpress.XtraWizard.WizardPage wizardPageList;
        private DevExpress.XtraTreeList.TreeList treeListMapSheet;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBox;
        private DevExpress.XtraEditors.SimpleButton simpleBtnNext;
    }
}
