namespace Bridador.Survey
{
    partial class FrmOutTable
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
            this.cmb_Layer1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmb_Layer2 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSM = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txtTolerance = new DevExpress.XtraEditors.TextEdit();
            this.cmb_unit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_Layer1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_Layer2.Properties)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTolerance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_unit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cmb_Layer1
            // 
            this.cmb_Layer1.Location = new System.Drawing.Point(87, 74);
            this.cmb_Layer1.Name = "cmb_Layer1";
            this.cmb_Layer1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_Layer1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_Layer1.Size = new System.Drawing.Size(208, 21);
            this.cmb_Layer1.TabIndex = 15;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 78);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(64, 14);
            this.labelControl1.TabIndex = 14;
            this.labelControl1.Text = "变更前图层:";
            // 
            // cmb_Layer2
            // 
            this.cmb_Layer2.Location = new System.Drawing.Point(376, 73);
            this.cmb_Layer2.Name = "cmb_Layer2";
            this.cmb_Layer2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_Layer2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_Layer2.Size = new System.Drawing.Size(208, 21);
            this.cmb_Layer2.TabIndex = 17;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(301, 77);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(64, 14);
            this.labelControl2.TabIndex = 16;
            this.labelControl2.Text = "变更后图层:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(2, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(583, 59);
            this.groupBox4.TabIndex = 36;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // txtSM
            // 
            this.txtSM.Location = new System.Drawing.Point(30, 22);
            this.txtSM.Name = "txtSM";
            this.txtSM.Size = new System.Drawing.Size(542, 28);
            this.txtSM.TabIndex = 1;
            this.txtSM.Text = "根据DLTB最新成果与国家统一下发的2015年土地利用变更成果中DLTB图层进行叠加分析，对所有图斑\r\n变更前后的地类及面积进行汇总统计。";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(421, 144);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 37;
            this.btnOK.Text = "汇总统计";
            this.btnOK.ToolTip = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(502, 145);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 38;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(301, 113);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 45;
            this.labelControl3.Text = "容差半径：";
            // 
            // txtTolerance
            // 
            this.txtTolerance.EditValue = 0.0001D;
            this.txtTolerance.Location = new System.Drawing.Point(376, 110);
            this.txtTolerance.Name = "txtTolerance";
            this.txtTolerance.Size = new System.Drawing.Size(208, 21);
            this.txtTolerance.TabIndex = 46;
            // 
            // cmb_unit
            // 
            this.cmb_unit.Location = new System.Drawing.Point(87, 110);
            this.cmb_unit.Name = "cmb_unit";
            this.cmb_unit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_unit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_unit.Size = new System.Drawing.Size(208, 21);
            this.cmb_unit.TabIndex = 48;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(12, 113);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(64, 14);
            this.labelControl4.TabIndex = 47;
            this.labelControl4.Text = "单         位:";
            // 
            // FrmOutTable
            // 
            this.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(589, 180);
            this.Controls.Add(this.cmb_unit);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.txtTolerance);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.cmb_Layer2);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.cmb_Layer1);
            this.Controls.Add(this.labelControl1);
            this.Name = "FrmOutTable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "三调出表";
            this.Load += new System.EventHandler(this.FrmOutTable_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cmb_Layer1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_Layer2.Properties)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTolerance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_unit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private DevExpress.XtraEditors.ComboBoxEdit cmb_Layer1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_Layer2;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.LabelControl txtSM;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtTolerance;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_unit;
        private DevExpress.XtraEditors.LabelControl labelControl4;
    }
}
