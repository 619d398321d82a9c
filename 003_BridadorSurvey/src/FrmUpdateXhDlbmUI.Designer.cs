namespace Bridador.Survey
{
    partial class FrmUpdateXhDlbm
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
            this.lblView = new DevExpress.XtraEditors.LabelControl();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpdate = new DevExpress.XtraEditors.SimpleButton();
            this.gridCtrlLyr = new DevExpress.XtraGrid.GridControl();
            this.gridViewLyr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkLegModify = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblView
            // 
            this.lblView.Location = new System.Drawing.Point(15, 335);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(132, 14);
            this.lblView.TabIndex = 13;
            this.lblView.Text = "预览细化地类编码对照表";
            this.lblView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblView_MouseDown);
            this.lblView.MouseEnter += new System.EventHandler(this.lblView_MouseEnter);
            this.lblView.MouseLeave += new System.EventHandler(this.lblView_MouseLeave);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(445, 329);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 12;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(357, 329);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 11;
            this.btnUpdate.Text = "赋值";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // gridCtrlLyr
            // 
            this.gridCtrlLyr.Location = new System.Drawing.Point(6, 20);
            this.gridCtrlLyr.MainView = this.gridViewLyr;
            this.gridCtrlLyr.Name = "gridCtrlLyr";
            this.gridCtrlLyr.Size = new System.Drawing.Size(504, 227);
            this.gridCtrlLyr.TabIndex = 9;
            this.gridCtrlLyr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLyr});
            // 
            // gridViewLyr
            // 
            this.gridViewLyr.GridControl = this.gridCtrlLyr;
            this.gridViewLyr.Name = "gridViewLyr";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrlLyr);
            this.groupBox2.Location = new System.Drawing.Point(9, 67);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(516, 254);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "图层列表";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(9, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(516, 60);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(6, 39);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(414, 14);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "011升级成0101。个别地类可结合城市用地分类编码(CSZLBM)来进一步细化。";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(22, 20);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(492, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "通过细化地类编码表，按照三调标准地类编码对原始数据进行地类编码、地类名称升级，例如";
            // 
            // checkLegModify
            // 
            this.checkLegModify.EditValue = true;
            this.checkLegModify.Location = new System.Drawing.Point(176, 333);
            this.checkLegModify.Name = "checkLegModify";
            this.checkLegModify.Properties.Caption = "图例统改";
            this.checkLegModify.Size = new System.Drawing.Size(108, 19);
            this.checkLegModify.TabIndex = 16;
            // 
            // FrmUpdateXhDlbm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 359);
            this.Controls.Add(this.checkLegModify);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MinimizeBox = false;
            this.Name = "FrmUpdateXhDlbm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "细化地类编码升级";
            this.Load += new System.EventHandler(this.FrmUpdateXhDlbm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblView;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnUpdate;
        private DevExpress.XtraGrid.GridControl gridCtrlLyr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLyr;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit checkLegModify;
    }
}
