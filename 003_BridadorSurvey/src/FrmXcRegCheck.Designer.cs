namespace Bridador.Survey
{
    partial class FrmXcRegCheck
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
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnXcRegCheck = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridCtrlCheckItem = new DevExpress.XtraGrid.GridControl();
            this.gridViewCheckItem = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlCheckItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCheckItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(467, 336);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 16;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnXcRegCheck
            // 
            this.btnXcRegCheck.Location = new System.Drawing.Point(386, 336);
            this.btnXcRegCheck.Name = "btnXcRegCheck";
            this.btnXcRegCheck.Size = new System.Drawing.Size(75, 23);
            this.btnXcRegCheck.TabIndex = 15;
            this.btnXcRegCheck.Text = "查询";
            this.btnXcRegCheck.Click += new System.EventHandler(this.btnXcRegCheck_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrlCheckItem);
            this.groupBox2.Location = new System.Drawing.Point(10, 41);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(541, 287);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "查询设置";
            // 
            // gridCtrlCheckItem
            // 
            this.gridCtrlCheckItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlCheckItem.Location = new System.Drawing.Point(3, 18);
            this.gridCtrlCheckItem.MainView = this.gridViewCheckItem;
            this.gridCtrlCheckItem.Name = "gridCtrlCheckItem";
            this.gridCtrlCheckItem.Size = new System.Drawing.Size(535, 266);
            this.gridCtrlCheckItem.TabIndex = 0;
            this.gridCtrlCheckItem.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewCheckItem});
            // 
            // gridViewCheckItem
            // 
            this.gridViewCheckItem.GridControl = this.gridCtrlCheckItem;
            this.gridViewCheckItem.Name = "gridViewCheckItem";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 19;
            this.labelControl1.Text = "查询图层：";
            // 
            // comboBoxEditLyr
            // 
            this.comboBoxEditLyr.Location = new System.Drawing.Point(80, 11);
            this.comboBoxEditLyr.Name = "comboBoxEditLyr";
            this.comboBoxEditLyr.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.comboBoxEditLyr.Properties.Appearance.Options.UseBackColor = true;
            this.comboBoxEditLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditLyr.Size = new System.Drawing.Size(179, 21);
            this.comboBoxEditLyr.TabIndex = 29;
            // 
            // radioGroup1
            // 
            this.radioGroup1.Location = new System.Drawing.Point(344, 8);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.radioGroup1.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup1.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("缝隙区空间查询", "狭长区查询"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("缝隙区属性筛选", "属性查询")});
            this.radioGroup1.Size = new System.Drawing.Size(204, 27);
            this.radioGroup1.TabIndex = 30;
            this.radioGroup1.SelectedIndexChanged += new System.EventHandler(this.radioGroup1_SelectedIndexChanged);
            // 
            // FrmXcRegCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 369);
            this.Controls.Add(this.radioGroup1);
            this.Controls.Add(this.comboBoxEditLyr);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnXcRegCheck);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmXcRegCheck";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "缝隙区查询";
            this.Load += new System.EventHandler(this.FrmXcRegCheck_Load);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlCheckItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCheckItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnXcRegCheck;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridCtrlCheckItem;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewCheckItem;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditLyr;
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
    }
}
