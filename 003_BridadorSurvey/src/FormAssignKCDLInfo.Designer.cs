namespace Bridador.Survey
{
    partial class FormAssignKCDLInfo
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
            this.gridControlKCXS = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.checkEdtKCXS = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.checkEdtIgnoreBM = new DevExpress.XtraEditors.CheckEdit();
            this.txtSetValue = new DevExpress.XtraEditors.TextEdit();
            this.lblCtrlSetValue = new DevExpress.XtraEditors.LabelControl();
            this.checkEdtKCBM = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnSet = new DevExpress.XtraEditors.SimpleButton();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            this.checkEdtIgnoreXS = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlKCXS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCXS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreBM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCBM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreXS.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlKCXS
            // 
            this.gridControlKCXS.Location = new System.Drawing.Point(10, 33);
            this.gridControlKCXS.MainView = this.gridView1;
            this.gridControlKCXS.Name = "gridControlKCXS";
            this.gridControlKCXS.Size = new System.Drawing.Size(420, 99);
            this.gridControlKCXS.TabIndex = 1;
            this.gridControlKCXS.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControlKCXS;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.ReadOnly = true;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsView.ShowColumnHeaders = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.RowHeight = 30;
            // 
            // checkEdtKCXS
            // 
            this.checkEdtKCXS.EditValue = true;
            this.checkEdtKCXS.Location = new System.Drawing.Point(8, 8);
            this.checkEdtKCXS.Name = "checkEdtKCXS";
            this.checkEdtKCXS.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkEdtKCXS.Properties.Appearance.Options.UseFont = true;
            this.checkEdtKCXS.Properties.Caption = "扣除地类系数赋值";
            this.checkEdtKCXS.Size = new System.Drawing.Size(127, 19);
            this.checkEdtKCXS.TabIndex = 2;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.checkEdtIgnoreBM);
            this.panelControl2.Controls.Add(this.txtSetValue);
            this.panelControl2.Controls.Add(this.lblCtrlSetValue);
            this.panelControl2.Controls.Add(this.checkEdtKCBM);
            this.panelControl2.Location = new System.Drawing.Point(0, 163);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(430, 127);
            this.panelControl2.TabIndex = 1;
            // 
            // checkEdtIgnoreBM
            // 
            this.checkEdtIgnoreBM.EditValue = true;
            this.checkEdtIgnoreBM.Location = new System.Drawing.Point(10, 83);
            this.checkEdtIgnoreBM.Name = "checkEdtIgnoreBM";
            this.checkEdtIgnoreBM.Properties.Caption = "忽略已赋值的扣除地类编码";
            this.checkEdtIgnoreBM.Size = new System.Drawing.Size(189, 19);
            this.checkEdtIgnoreBM.TabIndex = 13;
            this.checkEdtIgnoreBM.CheckedChanged += new System.EventHandler(this.checkEdtIgnoreBM_CheckedChanged);
            // 
            // txtSetValue
            // 
            this.txtSetValue.Location = new System.Drawing.Point(90, 46);
            this.txtSetValue.Name = "txtSetValue";
            this.txtSetValue.Size = new System.Drawing.Size(118, 21);
            this.txtSetValue.TabIndex = 11;
            // 
            // lblCtrlSetValue
            // 
            this.lblCtrlSetValue.Location = new System.Drawing.Point(12, 49);
            this.lblCtrlSetValue.Name = "lblCtrlSetValue";
            this.lblCtrlSetValue.Size = new System.Drawing.Size(72, 14);
            this.lblCtrlSetValue.TabIndex = 7;
            this.lblCtrlSetValue.Text = "赋值字段值：";
            // 
            // checkEdtKCBM
            // 
            this.checkEdtKCBM.EditValue = true;
            this.checkEdtKCBM.Location = new System.Drawing.Point(10, 14);
            this.checkEdtKCBM.Name = "checkEdtKCBM";
            this.checkEdtKCBM.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkEdtKCBM.Properties.Appearance.Options.UseFont = true;
            this.checkEdtKCBM.Properties.Caption = "扣除地类编码赋值";
            this.checkEdtKCBM.Size = new System.Drawing.Size(127, 19);
            this.checkEdtKCBM.TabIndex = 3;
            this.checkEdtKCBM.CheckStateChanged += new System.EventHandler(this.checkEdtKCBM_CheckStateChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(3, 293);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(427, 84);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "说明：\r\n1、扣除地类系数赋值：需保证耕地类型和耕地坡度级别有值；耕地坡度级别为1\r\n时，耕地类型、扣除地类编码会置空，扣除地类系数会置0；系数填写真实值，不" +
    "\r\n需要乘100   \r\n2、扣除地类编码赋值：将地类为耕地且耕地坡度级别大于等于2的图斑扣除地类\r\n编码赋为此值\r\n";
            // 
            // btnSet
            // 
            this.btnSet.Location = new System.Drawing.Point(299, 390);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(60, 23);
            this.btnSet.TabIndex = 8;
            this.btnSet.Text = "赋值";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(370, 390);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(60, 23);
            this.btnExit.TabIndex = 9;
            this.btnExit.Text = "退出";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // checkEdtIgnoreXS
            // 
            this.checkEdtIgnoreXS.Location = new System.Drawing.Point(8, 138);
            this.checkEdtIgnoreXS.Name = "checkEdtIgnoreXS";
            this.checkEdtIgnoreXS.Properties.Caption = "忽略已经填写的扣除地类系数";
            this.checkEdtIgnoreXS.Size = new System.Drawing.Size(189, 19);
            this.checkEdtIgnoreXS.TabIndex = 10;
            this.checkEdtIgnoreXS.CheckedChanged += new System.EventHandler(this.checkEdtIgnoreXS_CheckedChanged);
            // 
            // FormAssignKCDLInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(437, 426);
            this.Controls.Add(this.checkEdtIgnoreXS);
            this.Controls.Add(this.gridControlKCXS);
            this.Controls.Add(this.checkEdtKCXS);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.panelControl2);
            this.Name = "FormAssignKCDLInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扣除地类信息赋值";
            this.Load += new System.EventHandler(this.FormAssignKCDLInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlKCXS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCXS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreBM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCBM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreXS.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit checkEdtKCXS;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraGrid.GridControl gridControlKCXS;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.CheckEdit checkEdtKCBM;
        private DevExpress.XtraEditors.LabelControl lblCtrlSetValue;
        private DevExpress.XtraEditors.TextEdit txtSetValue;
        private DevExpress.XtraEditors.CheckEdit checkEdtIgnoreBM;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btnSet;
        private DevExpress.XtraEditors.SimpleButton btnExit;
        private DevExpress.XtraEditors.CheckEdit checkEdtIgnoreXS;
    }
}
