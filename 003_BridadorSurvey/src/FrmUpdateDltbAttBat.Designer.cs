namespace Bridador.Survey
{
    partial class FrmUpdateDltbAttBat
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
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmbDltb = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.cmbTdqsq = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.cmbCzc = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.cmbGddb = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.cmbPdt = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.cmbXzq = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupCtrlFld = new DevExpress.XtraEditors.GroupControl();
            this.gridCtrlFld = new DevExpress.XtraGrid.GridControl();
            this.gridViewFld = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.txtSjnf = new DevExpress.XtraEditors.TextEdit();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnDisSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDltb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTdqsq.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCzc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGddb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPdt.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbXzq.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupCtrlFld)).BeginInit();
            this.groupCtrlFld.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlFld)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFld)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSjnf.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "地类图斑图层：";
            // 
            // cmbDltb
            // 
            this.cmbDltb.Location = new System.Drawing.Point(105, 11);
            this.cmbDltb.Name = "cmbDltb";
            this.cmbDltb.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbDltb.Properties.Appearance.Options.UseBackColor = true;
            this.cmbDltb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbDltb.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbDltb.Size = new System.Drawing.Size(106, 21);
            this.cmbDltb.TabIndex = 1;
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Controls.Add(this.cmbTdqsq);
            this.groupControl1.Controls.Add(this.labelControl7);
            this.groupControl1.Controls.Add(this.cmbCzc);
            this.groupControl1.Controls.Add(this.labelControl5);
            this.groupControl1.Controls.Add(this.cmbGddb);
            this.groupControl1.Controls.Add(this.labelControl4);
            this.groupControl1.Controls.Add(this.cmbPdt);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Controls.Add(this.cmbXzq);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Location = new System.Drawing.Point(10, 37);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(385, 157);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "参考图层";
            // 
            // cmbTdqsq
            // 
            this.cmbTdqsq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTdqsq.Location = new System.Drawing.Point(128, 131);
            this.cmbTdqsq.Name = "cmbTdqsq";
            this.cmbTdqsq.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbTdqsq.Properties.Appearance.Options.UseBackColor = true;
            this.cmbTdqsq.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbTdqsq.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbTdqsq.Size = new System.Drawing.Size(250, 21);
            this.cmbTdqsq.TabIndex = 11;
            this.cmbTdqsq.Visible = false;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(15, 132);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(96, 14);
            this.labelControl7.TabIndex = 10;
            this.labelControl7.Text = "土地权属区图层：";
            this.labelControl7.Visible = false;
            // 
            // cmbCzc
            // 
            this.cmbCzc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbCzc.Location = new System.Drawing.Point(128, 104);
            this.cmbCzc.Name = "cmbCzc";
            this.cmbCzc.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbCzc.Properties.Appearance.Options.UseBackColor = true;
            this.cmbCzc.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbCzc.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbCzc.Size = new System.Drawing.Size(250, 21);
            this.cmbCzc.TabIndex = 9;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(15, 107);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(108, 14);
            this.labelControl5.TabIndex = 8;
            this.labelControl5.Text = "城镇村等用地图层：";
            // 
            // cmbGddb
            // 
            this.cmbGddb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbGddb.Location = new System.Drawing.Point(128, 77);
            this.cmbGddb.Name = "cmbGddb";
            this.cmbGddb.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbGddb.Properties.Appearance.Options.UseBackColor = true;
            this.cmbGddb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbGddb.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbGddb.Size = new System.Drawing.Size(250, 21);
            this.cmbGddb.TabIndex = 7;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(15, 80);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(84, 14);
            this.labelControl4.TabIndex = 6;
            this.labelControl4.Text = "耕地等别图层：";
            // 
            // cmbPdt
            // 
            this.cmbPdt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPdt.Location = new System.Drawing.Point(128, 52);
            this.cmbPdt.Name = "cmbPdt";
            this.cmbPdt.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbPdt.Properties.Appearance.Options.UseBackColor = true;
            this.cmbPdt.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbPdt.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbPdt.Size = new System.Drawing.Size(250, 21);
            this.cmbPdt.TabIndex = 5;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(15, 55);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(72, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "坡度图图层：";
            // 
            // cmbXzq
            // 
            this.cmbXzq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbXzq.Location = new System.Drawing.Point(128, 28);
            this.cmbXzq.Name = "cmbXzq";
            this.cmbXzq.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.cmbXzq.Properties.Appearance.Options.UseBackColor = true;
            this.cmbXzq.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbXzq.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbXzq.Size = new System.Drawing.Size(250, 21);
            this.cmbXzq.TabIndex = 3;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(15, 31);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "行政区图层：";
            // 
            // groupCtrlFld
            // 
            this.groupCtrlFld.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupCtrlFld.Controls.Add(this.gridCtrlFld);
            this.groupCtrlFld.Location = new System.Drawing.Point(10, 200);
            this.groupCtrlFld.Name = "groupCtrlFld";
            this.groupCtrlFld.Size = new System.Drawing.Size(384, 248);
            this.groupCtrlFld.TabIndex = 3;
            this.groupCtrlFld.Text = "赋值字段";
            // 
            // gridCtrlFld
            // 
            this.gridCtrlFld.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrlFld.Location = new System.Drawing.Point(2, 23);
            this.gridCtrlFld.MainView = this.gridViewFld;
            this.gridCtrlFld.Name = "gridCtrlFld";
            this.gridCtrlFld.Size = new System.Drawing.Size(380, 223);
            this.gridCtrlFld.TabIndex = 5;
            this.gridCtrlFld.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewFld});
            // 
            // gridViewFld
            // 
            this.gridViewFld.GridControl = this.gridCtrlFld;
            this.gridViewFld.Name = "gridViewFld";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(223, 14);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(60, 14);
            this.labelControl6.TabIndex = 4;
            this.labelControl6.Text = "数据年份：";
            // 
            // txtSjnf
            // 
            this.txtSjnf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSjnf.Location = new System.Drawing.Point(289, 11);
            this.txtSjnf.Name = "txtSjnf";
            this.txtSjnf.Properties.Mask.EditMask = "d";
            this.txtSjnf.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.txtSjnf.Size = new System.Drawing.Size(106, 21);
            this.txtSjnf.TabIndex = 5;
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(319, 454);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 37;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(232, 454);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 36;
            this.btnOk.Text = "赋值";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(11, 454);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(60, 23);
            this.btnSelAll.TabIndex = 38;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // btnDisSel
            // 
            this.btnDisSel.Location = new System.Drawing.Point(77, 454);
            this.btnDisSel.Name = "btnDisSel";
            this.btnDisSel.Size = new System.Drawing.Size(60, 23);
            this.btnDisSel.TabIndex = 39;
            this.btnDisSel.Text = "反选";
            this.btnDisSel.Click += new System.EventHandler(this.btnDisSel_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(143, 454);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(60, 23);
            this.btnClear.TabIndex = 40;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // FrmUpdateDltbAttBat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 483);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnDisSel);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtSjnf);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.groupCtrlFld);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.cmbDltb);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmUpdateDltbAttBat";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类图斑多属性赋值";
            this.Load += new System.EventHandler(this.FrmUpdateDltbAttBat_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cmbDltb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTdqsq.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCzc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGddb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPdt.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbXzq.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupCtrlFld)).EndInit();
            this.groupCtrlFld.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlFld)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFld)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSjnf.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cmbDltb;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCzc;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.ComboBoxEdit cmbGddb;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.ComboBoxEdit cmbPdt;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit cmbXzq;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.GroupControl groupCtrlFld;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit txtSjnf;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraGrid.GridControl gridCtrlFld;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewFld;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.SimpleButton btnDisSel;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.ComboBoxEdit cmbTdqsq;
        private DevExpress.XtraEditors.LabelControl labelControl7;
    }
}
