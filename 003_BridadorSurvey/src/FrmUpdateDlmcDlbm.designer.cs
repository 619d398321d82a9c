namespace Bridador.Survey
{
    partial class FrmUpdateDlmcDlbm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblView = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEdit1 = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditUpdateDLMC = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditUpdateDLBM = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUpdateDLMC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUpdateDLBM.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblView
            // 
            this.lblView.Location = new System.Drawing.Point(12, 383);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(108, 14);
            this.lblView.TabIndex = 14;
            this.lblView.Text = "预览地类编码对照表";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.labelControl1 );
            this.groupBox1.Controls.Add( this.labelControl2 );
            this.groupBox1.Location = new System.Drawing.Point( 5, 5 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 596, 72 );
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(26, 48);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(419, 14);
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "2.已填写地类名称，未填写地类编码字段，根据地类名称对地类编码进行赋值。";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(26, 24);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(419, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "1.已填写地类编码，未填写地类名称字段，根据地类编码对地类名称进行赋值。";
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(513, 122);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(87, 27);
            this.btnCancle.TabIndex = 13;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // buttonEdit1
            // 
            this.buttonEdit1.Location = new System.Drawing.Point(159, 91);
            this.buttonEdit1.Name = "buttonEdit1";
            this.buttonEdit1.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.buttonEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.buttonEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEdit1.Properties.ReadOnly = true;
            this.buttonEdit1.Size = new System.Drawing.Size( 440, 21 );
            this.buttonEdit1.TabIndex = 33;
            this.buttonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler( this.buttonEdit1_ButtonClick );
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 94);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(120, 14);
            this.labelControl3.TabIndex = 32;
            this.labelControl3.Text = "请选择需要赋值图层：";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(394, 122);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 34;
            this.btnOK.Text = "赋值";
            this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
            // 
            // checkEditUpdateDLMC
            // 
            this.checkEditUpdateDLMC.Location = new System.Drawing.Point(9, 120);
            this.checkEditUpdateDLMC.Name = "checkEditUpdateDLMC";
            this.checkEditUpdateDLMC.Properties.Caption = "对地类名称赋值";
            this.checkEditUpdateDLMC.Size = new System.Drawing.Size(126, 19);
            this.checkEditUpdateDLMC.TabIndex = 35;
            this.checkEditUpdateDLMC.Click += new System.EventHandler(this.checkEditUpdateDLMC_Click);
            // 
            // checkEditUpdateDLBM
            // 
            this.checkEditUpdateDLBM.Location = new System.Drawing.Point(156, 120);
            this.checkEditUpdateDLBM.Name = "checkEditUpdateDLBM";
            this.checkEditUpdateDLBM.Properties.Caption = "对地类编码赋值";
            this.checkEditUpdateDLBM.Size = new System.Drawing.Size(126, 19);
            this.checkEditUpdateDLBM.TabIndex = 36;
            this.checkEditUpdateDLBM.Click += new System.EventHandler(this.checkEditUpdateDLBM_Click);
            // 
            // FrmUpdateDlmcDlbm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 622, 166 );
            this.Controls.Add(this.checkEditUpdateDLBM);
            this.Controls.Add(this.checkEditUpdateDLMC);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.buttonEdit1);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.lblView);
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add(this.btnCancle);
            this.Name = "FrmUpdateDlmcDlbm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类名称编码赋值";
            this.Load += new System.EventHandler(this.FrmUpdateDlmcDlbm_Load);
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUpdateDLMC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUpdateDLBM.Properties)).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblView;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit buttonEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.CheckEdit checkEditUpdateDLMC;
        private DevExpress.XtraEditors.CheckEdit checkEditUpdateDLBM;
    }
}
