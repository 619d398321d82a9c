namespace Bridador.Survey
{
    partial class Form_QSJXLT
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_lyer = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btEdit_Exp = new DevExpress.XtraEditors.ButtonEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.Cmb_InputMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_GetCoord = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Locat = new DevExpress.XtraEditors.SimpleButton();
            this.txtZXZB = new DevExpress.XtraEditors.TextEdit();
            this.labelZXZB = new DevExpress.XtraEditors.LabelControl();
            this.txtHXZB = new DevExpress.XtraEditors.TextEdit();
            this.labelHXZB = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btn_littleMove = new DevExpress.XtraEditors.SimpleButton();
            this.btnMove = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_lyer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btEdit_Exp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Cmb_InputMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtZXZB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHXZB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.textEdit_lyer);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.btnOK);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.btEdit_Exp);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(295, 134);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "第一步:筛选图元";
            // 
            // textEdit_lyer
            // 
            this.textEdit_lyer.Enabled = false;
            this.textEdit_lyer.Location = new System.Drawing.Point(94, 32);
            this.textEdit_lyer.Name = "textEdit_lyer";
            this.textEdit_lyer.Size = new System.Drawing.Size(164, 21);
            this.textEdit_lyer.TabIndex = 12;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(39, 35);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "当前图层:";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(208, 98);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(50, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(39, 69);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 14);
            this.labelControl1.TabIndex = 9;
            this.labelControl1.Text = "筛选条件:";
            // 
            // btEdit_Exp
            // 
            this.btEdit_Exp.Location = new System.Drawing.Point(94, 66);
            this.btEdit_Exp.Name = "btEdit_Exp";
            this.btEdit_Exp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btEdit_Exp.Size = new System.Drawing.Size(164, 21);
            this.btEdit_Exp.TabIndex = 8;
            this.btEdit_Exp.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btEdit_Exp_ButtonClick);
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.Cmb_InputMode);
            this.groupControl2.Controls.Add(this.label2);
            this.groupControl2.Controls.Add(this.btn_GetCoord);
            this.groupControl2.Controls.Add(this.btn_Locat);
            this.groupControl2.Controls.Add(this.txtZXZB);
            this.groupControl2.Controls.Add(this.labelZXZB);
            this.groupControl2.Controls.Add(this.txtHXZB);
            this.groupControl2.Controls.Add(this.labelHXZB);
            this.groupControl2.Controls.Add(this.comboBoxEdit1);
            this.groupControl2.Controls.Add(this.label1);
            this.groupControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl2.Location = new System.Drawing.Point(0, 134);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(295, 188);
            this.groupControl2.TabIndex = 1;
            this.groupControl2.Text = "第二步:通过坐标定位";
            // 
            // Cmb_InputMode
            // 
            this.Cmb_InputMode.Location = new System.Drawing.Point(94, 40);
            this.Cmb_InputMode.Name = "Cmb_InputMode";
            this.Cmb_InputMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.Cmb_InputMode.Properties.Items.AddRange(new object[] {
            "一次输入(以;隔开)",
            "分开输入"});
            this.Cmb_InputMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.Cmb_InputMode.Size = new System.Drawing.Size(164, 21);
            this.Cmb_InputMode.TabIndex = 19;
            this.Cmb_InputMode.SelectedIndexChanged += new System.EventHandler(this.Cmb_InputMode_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(33, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 14);
            this.label2.TabIndex = 18;
            this.label2.Text = "输入模式:";
            // 
            // btn_GetCoord
            // 
            this.btn_GetCoord.Location = new System.Drawing.Point(36, 144);
            this.btn_GetCoord.Name = "btn_GetCoord";
            this.btn_GetCoord.Size = new System.Drawing.Size(143, 27);
            this.btn_GetCoord.TabIndex = 17;
            this.btn_GetCoord.Text = "读取坐标";
            this.btn_GetCoord.Click += new System.EventHandler(this.btn_GetCoord_Click);
            // 
            // btn_Locat
            // 
            this.btn_Locat.Location = new System.Drawing.Point(208, 144);
            this.btn_Locat.Name = "btn_Locat";
            this.btn_Locat.Size = new System.Drawing.Size(50, 27);
            this.btn_Locat.TabIndex = 16;
            this.btn_Locat.Text = "定位";
            this.btn_Locat.Click += new System.EventHandler(this.btn_Locat_Click);
            // 
            // txtZXZB
            // 
            this.txtZXZB.Location = new System.Drawing.Point(94, 110);
            this.txtZXZB.Name = "txtZXZB";
            this.txtZXZB.Size = new System.Drawing.Size(164, 21);
            this.txtZXZB.TabIndex = 14;
            // 
            // labelZXZB
            // 
            this.labelZXZB.Location = new System.Drawing.Point(36, 115);
            this.labelZXZB.Name = "labelZXZB";
            this.labelZXZB.Size = new System.Drawing.Size(52, 14);
            this.labelZXZB.TabIndex = 13;
            this.labelZXZB.Text = "纵向坐标:";
            // 
            // txtHXZB
            // 
            this.txtHXZB.Location = new System.Drawing.Point(94, 78);
            this.txtHXZB.Name = "txtHXZB";
            this.txtHXZB.Size = new System.Drawing.Size(164, 21);
            this.txtHXZB.TabIndex = 12;
            // 
            // labelHXZB
            // 
            this.labelHXZB.Location = new System.Drawing.Point(36, 82);
            this.labelHXZB.Name = "labelHXZB";
            this.labelHXZB.Size = new System.Drawing.Size(52, 14);
            this.labelHXZB.TabIndex = 11;
            this.labelHXZB.Text = "横向坐标:";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Location = new System.Drawing.Point(128, -29);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "一次输入(以;隔开)",
            "分开输入"});
            this.comboBoxEdit1.Size = new System.Drawing.Size(156, 21);
            this.comboBoxEdit1.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(67, -23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 14);
            this.label1.TabIndex = 9;
            this.label1.Text = "输入模式:";
            // 
            // groupControl3
            // 
            this.groupControl3.Controls.Add(this.btn_littleMove);
            this.groupControl3.Controls.Add(this.btnMove);
            this.groupControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl3.Location = new System.Drawing.Point(0, 322);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new System.Drawing.Size(295, 73);
            this.groupControl3.TabIndex = 2;
            this.groupControl3.Text = "第三步:将筛选的图元移动到定位的坐标并细微调整";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.BackColor = System.Drawing.Color.White;
            this.labelControl3.Location = new System.Drawing.Point(10, 19);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(278, 70);
            this.labelControl3.TabIndex = 17;
            this.labelControl3.Text = "移动图元到当前位置:可移动筛选出的图元到定位的\r\n位置\r\n微调:点击按钮后鼠标左键选择需要调整的图元进行\r\n拖动(或按键盘上的上下左右)修改图元位置,再次按下\r\n左键确认,右键结束" +
    "";
            // 
            // btn_littleMove
            // 
            this.btn_littleMove.Location = new System.Drawing.Point(208, 34);
            this.btn_littleMove.Name = "btn_littleMove";
            this.btn_littleMove.Size = new System.Drawing.Size(50, 27);
            this.btn_littleMove.TabIndex = 16;
            this.btn_littleMove.Text = "微调";
            this.btn_littleMove.Click += new System.EventHandler(this.btn_littleMove_Click);
            // 
            // btnMove
            // 
            this.btnMove.Location = new System.Drawing.Point(36, 33);
            this.btnMove.Name = "btnMove";
            this.btnMove.Size = new System.Drawing.Size(143, 27);
            this.btnMove.TabIndex = 16;
            this.btnMove.Text = "移动图元到当前位置";
            this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // groupControl4
            // 
            this.groupControl4.Controls.Add(this.labelControl3);
            this.groupControl4.Location = new System.Drawing.Point(0, 393);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Size = new System.Drawing.Size(295, 89);
            this.groupControl4.TabIndex = 3;
            this.groupControl4.Text = "说明";
            // 
            // Form_QSJXLT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 484);
            this.Controls.Add(this.groupControl4);
            this.Controls.Add(this.groupControl3);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_QSJXLT";
            this.Text = "权属界线落图";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_QSJXLT_FormClosed);
            this.Load += new System.EventHandler(this.Form_QSJXLT_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_lyer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btEdit_Exp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Cmb_InputMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtZXZB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHXZB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.TextEdit textEdit_lyer;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btEdit_Exp;
        private DevExpress.XtraEditors.SimpleButton btn_GetCoord;
        private DevExpress.XtraEditors.SimpleButton btn_Locat;
        private DevExpress.XtraEditors.TextEdit txtZXZB;
        private DevExpress.XtraEditors.LabelControl labelZXZB;
        private DevExpress.XtraEditors.TextEdit txtHXZB;
        private DevExpress.XtraEditors.LabelControl labelHXZB;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.SimpleButton btnMove;
        private DevExpress.XtraEditors.SimpleButton btn_littleMove;
        private DevExpress.XtraEditors.ComboBoxEdit Cmb_InputMode;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.GroupControl groupControl4;
        
        
    }
}
