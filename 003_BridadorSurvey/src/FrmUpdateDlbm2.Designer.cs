namespace Bridador.Survey
{
    partial class FrmUpdateDlbm2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnUpdate = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.simpleBtnReverseSelect = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnSelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnDeleteRow = new DevExpress.XtraEditors.SimpleButton();
            this.gridCtrlLyr = new DevExpress.XtraGrid.GridControl();
            this.gridViewLyr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.simpleBtnAddRow = new DevExpress.XtraEditors.SimpleButton();
            this.lblView = new DevExpress.XtraEditors.LabelControl();
            this.checkLegModify = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Location = new System.Drawing.Point(501, 449);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "赋值";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(583, 449);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(31, 21);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(469, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "按照三调标准地类编码对原始数据进行地类编码、地类名称升级，例如011升级成0101，";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(8, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(650, 65);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(9, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(624, 14);
            this.labelControl1.TabIndex = 12;
            this.labelControl1.Text = "同时处理地类图斑的扣除地类编码和城镇村属性码。设置规则：同一图层不能重复设置；地类编码和地类名称字段互斥";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.simpleBtnReverseSelect);
            this.groupBox2.Controls.Add(this.simpleBtnSelectAll);
            this.groupBox2.Controls.Add(this.simpleBtnDeleteRow);
            this.groupBox2.Controls.Add(this.gridCtrlLyr);
            this.groupBox2.Controls.Add(this.simpleBtnAddRow);
            this.groupBox2.Location = new System.Drawing.Point(8, 78);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(650, 360);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "图层列表";
            // 
            // simpleBtnReverseSelect
            // 
            this.simpleBtnReverseSelect.Location = new System.Drawing.Point(104, 329);
            this.simpleBtnReverseSelect.Name = "simpleBtnReverseSelect";
            this.simpleBtnReverseSelect.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnReverseSelect.TabIndex = 13;
            this.simpleBtnReverseSelect.Text = "反选";
            this.simpleBtnReverseSelect.Click += new System.EventHandler(this.simpleBtnReverseSelect_Click);
            // 
            // simpleBtnSelectAll
            // 
            this.simpleBtnSelectAll.Location = new System.Drawing.Point(7, 329);
            this.simpleBtnSelectAll.Name = "simpleBtnSelectAll";
            this.simpleBtnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnSelectAll.TabIndex = 13;
            this.simpleBtnSelectAll.Text = "全选";
            this.simpleBtnSelectAll.Click += new System.EventHandler(this.simpleBtnSelectAll_Click);
            // 
            // simpleBtnDeleteRow
            // 
            this.simpleBtnDeleteRow.Location = new System.Drawing.Point(305, 329);
            this.simpleBtnDeleteRow.Name = "simpleBtnDeleteRow";
            this.simpleBtnDeleteRow.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnDeleteRow.TabIndex = 12;
            this.simpleBtnDeleteRow.Text = "删除";
            this.simpleBtnDeleteRow.Click += new System.EventHandler(this.simpleBtnDeleteRow_Click);
            // 
            // gridCtrlLyr
            // 
            this.gridCtrlLyr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCtrlLyr.Location = new System.Drawing.Point(6, 21);
            this.gridCtrlLyr.MainView = this.gridViewLyr;
            this.gridCtrlLyr.Name = "gridCtrlLyr";
            this.gridCtrlLyr.Size = new System.Drawing.Size(638, 295);
            this.gridCtrlLyr.TabIndex = 9;
            this.gridCtrlLyr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLyr});
            this.gridCtrlLyr.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridCtrlLyr_MouseDown);
            // 
            // gridViewLyr
            // 
            this.gridViewLyr.GridControl = this.gridCtrlLyr;
            this.gridViewLyr.Name = "gridViewLyr";
            this.gridViewLyr.OptionsView.ShowGroupPanel = false;
            this.gridViewLyr.OptionsView.ShowIndicator = false;
            // 
            // simpleBtnAddRow
            // 
            this.simpleBtnAddRow.Location = new System.Drawing.Point(207, 329);
            this.simpleBtnAddRow.Name = "simpleBtnAddRow";
            this.simpleBtnAddRow.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnAddRow.TabIndex = 12;
            this.simpleBtnAddRow.Text = "添加";
            this.simpleBtnAddRow.Click += new System.EventHandler(this.simpleBtnAddRow_Click);
            // 
            // lblView
            // 
            this.lblView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblView.Location = new System.Drawing.Point(12, 452);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(108, 14);
            this.lblView.TabIndex = 8;
            this.lblView.Text = "预览地类编码对照表";
            this.lblView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblView_MouseDown);
            this.lblView.MouseEnter += new System.EventHandler(this.lblView_MouseEnter);
            this.lblView.MouseLeave += new System.EventHandler(this.lblView_MouseLeave);
            // 
            // checkLegModify
            // 
            this.checkLegModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkLegModify.EditValue = true;
            this.checkLegModify.Location = new System.Drawing.Point(135, 450);
            this.checkLegModify.Name = "checkLegModify";
            this.checkLegModify.Properties.Caption = "图例统改";
            this.checkLegModify.Size = new System.Drawing.Size(108, 19);
            this.checkLegModify.TabIndex = 11;
            // 
            // FrmUpdateDlbm2
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 479);
            this.Controls.Add(this.checkLegModify);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnUpdate);
            this.MinimizeBox = false;
            this.Name = "FrmUpdateDlbm2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类编码自定义升级";
            this.Load += new System.EventHandler(this.FrmUpdateDlbm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnUpdate;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridCtrlLyr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLyr;
        private DevExpress.XtraEditors.LabelControl lblView;
        private DevExpress.XtraEditors.CheckEdit checkLegModify;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleBtnAddRow;
        private DevExpress.XtraEditors.SimpleButton simpleBtnDeleteRow;
        private DevExpress.XtraEditors.SimpleButton simpleBtnReverseSelect;
        private DevExpress.XtraEditors.SimpleButton simpleBtnSelectAll;
    }
}
