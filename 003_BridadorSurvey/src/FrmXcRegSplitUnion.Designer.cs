namespace Bridador.Survey
{
    partial class FrmXcRegSplitUnion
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
            this.btnUnion = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnSrcReg = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnResult = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.comboBoxEditFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.checkEditUnion = new DevExpress.XtraEditors.CheckEdit();
            this.groupBoxUnionPara = new System.Windows.Forms.GroupBox();
            this.checkEditAtt = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.txtRj = new DevExpress.XtraEditors.TextEdit();
            this.txtR = new DevExpress.XtraEditors.TextEdit();
            this.txtBs = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditPnt = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditLen = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnion.Properties)).BeginInit();
            this.groupBoxUnionPara.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAtt.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRj.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBs.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPnt.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditLen.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUnion
            // 
            this.btnUnion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUnion.Location = new System.Drawing.Point(330, 385);
            this.btnUnion.Name = "btnUnion";
            this.btnUnion.Size = new System.Drawing.Size(75, 23);
            this.btnUnion.TabIndex = 13;
            this.btnUnion.Text = "确定";
            this.btnUnion.Click += new System.EventHandler(this.btnUnion_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(411, 385);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "取消";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSrcReg
            // 
            this.btnSrcReg.Location = new System.Drawing.Point(78, 28);
            this.btnSrcReg.Name = "btnSrcReg";
            this.btnSrcReg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSrcReg.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnSrcReg.Size = new System.Drawing.Size(399, 21);
            this.btnSrcReg.TabIndex = 21;
            this.btnSrcReg.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSrcReg_ButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 31);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 20;
            this.labelControl1.Text = "输入图斑：";
            // 
            // btnResult
            // 
            this.btnResult.Location = new System.Drawing.Point(78, 94);
            this.btnResult.Name = "btnResult";
            this.btnResult.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnResult.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnResult.Size = new System.Drawing.Size(399, 21);
            this.btnResult.TabIndex = 23;
            this.btnResult.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnResult_ButtonClick);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(11, 97);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 22;
            this.labelControl3.Text = "输出结果：";
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Controls.Add(this.comboBoxEditFld);
            this.groupControl1.Controls.Add(this.labelControl8);
            this.groupControl1.Controls.Add(this.labelControl7);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.btnResult);
            this.groupControl1.Controls.Add(this.btnSrcReg);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Location = new System.Drawing.Point(8, 4);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(482, 126);
            this.groupControl1.TabIndex = 24;
            this.groupControl1.Text = "输入输出";
            // 
            // comboBoxEditFld
            // 
            this.comboBoxEditFld.Location = new System.Drawing.Point(78, 61);
            this.comboBoxEditFld.Name = "comboBoxEditFld";
            this.comboBoxEditFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditFld.Size = new System.Drawing.Size(127, 21);
            this.comboBoxEditFld.TabIndex = 28;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(221, 64);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(264, 14);
            this.labelControl8.TabIndex = 27;
            this.labelControl8.Text = "（该字段值为空时，视为是需要分割合并的图元）";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(12, 64);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(60, 14);
            this.labelControl7.TabIndex = 24;
            this.labelControl7.Text = "图斑字段：";
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl2.Controls.Add(this.checkEditUnion);
            this.groupControl2.Controls.Add(this.groupBoxUnionPara);
            this.groupControl2.Controls.Add(this.txtR);
            this.groupControl2.Controls.Add(this.txtBs);
            this.groupControl2.Controls.Add(this.labelControl5);
            this.groupControl2.Controls.Add(this.labelControl6);
            this.groupControl2.Controls.Add(this.checkEditPnt);
            this.groupControl2.Controls.Add(this.labelControl4);
            this.groupControl2.Controls.Add(this.labelControl2);
            this.groupControl2.Controls.Add(this.checkEditLen);
            this.groupControl2.Location = new System.Drawing.Point(8, 136);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(482, 243);
            this.groupControl2.TabIndex = 25;
            this.groupControl2.Text = "参数设置";
            // 
            // checkEditUnion
            // 
            this.checkEditUnion.EditValue = true;
            this.checkEditUnion.Location = new System.Drawing.Point(10, 149);
            this.checkEditUnion.Name = "checkEditUnion";
            this.checkEditUnion.Properties.Caption = "分割后自动合并";
            this.checkEditUnion.Size = new System.Drawing.Size(116, 19);
            this.checkEditUnion.TabIndex = 36;
            this.checkEditUnion.CheckedChanged += new System.EventHandler(this.checkEditUnion_CheckedChanged);
            // 
            // groupBoxUnionPara
            // 
            this.groupBoxUnionPara.Controls.Add(this.checkEditAtt);
            this.groupBoxUnionPara.Controls.Add(this.labelControl9);
            this.groupBoxUnionPara.Controls.Add(this.labelControl10);
            this.groupBoxUnionPara.Controls.Add(this.txtRj);
            this.groupBoxUnionPara.Location = new System.Drawing.Point(169, 139);
            this.groupBoxUnionPara.Name = "groupBoxUnionPara";
            this.groupBoxUnionPara.Size = new System.Drawing.Size(308, 89);
            this.groupBoxUnionPara.TabIndex = 35;
            this.groupBoxUnionPara.TabStop = false;
            // 
            // checkEditAtt
            // 
            this.checkEditAtt.EditValue = true;
            this.checkEditAtt.Location = new System.Drawing.Point(6, 20);
            this.checkEditAtt.Name = "checkEditAtt";
            this.checkEditAtt.Properties.Caption = "合并遵循属性规则";
            this.checkEditAtt.Size = new System.Drawing.Size(130, 19);
            this.checkEditAtt.TabIndex = 34;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(8, 47);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(60, 14);
            this.labelControl9.TabIndex = 31;
            this.labelControl9.Text = "锐角度数：";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(167, 48);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(144, 14);
            this.labelControl10.TabIndex = 33;
            this.labelControl10.Text = "（小于该角度不参与合并）";
            // 
            // txtRj
            // 
            this.txtRj.EditValue = "";
            this.txtRj.Location = new System.Drawing.Point(71, 45);
            this.txtRj.Name = "txtRj";
            this.txtRj.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
            this.txtRj.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtRj.Size = new System.Drawing.Size(90, 21);
            this.txtRj.TabIndex = 32;
            // 
            // txtR
            // 
            this.txtR.EditValue = "";
            this.txtR.Location = new System.Drawing.Point(73, 112);
            this.txtR.Name = "txtR";
            this.txtR.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
            this.txtR.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtR.Size = new System.Drawing.Size(90, 21);
            this.txtR.TabIndex = 30;
            // 
            // txtBs
            // 
            this.txtBs.EditValue = "";
            this.txtBs.Location = new System.Drawing.Point(73, 55);
            this.txtBs.Name = "txtBs";
            this.txtBs.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
            this.txtBs.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtBs.Size = new System.Drawing.Size(90, 21);
            this.txtBs.TabIndex = 26;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(169, 115);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(283, 14);
            this.labelControl5.TabIndex = 29;
            this.labelControl5.Text = "（分割点将与半径范围内图斑上的点融合，不超过1）";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(31, 115);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(36, 14);
            this.labelControl6.TabIndex = 27;
            this.labelControl6.Text = "半径：";
            // 
            // checkEditPnt
            // 
            this.checkEditPnt.EditValue = true;
            this.checkEditPnt.Location = new System.Drawing.Point(10, 91);
            this.checkEditPnt.Name = "checkEditPnt";
            this.checkEditPnt.Properties.Caption = "分割点融合";
            this.checkEditPnt.Size = new System.Drawing.Size(116, 19);
            this.checkEditPnt.TabIndex = 26;
            this.checkEditPnt.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(169, 58);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(206, 14);
            this.labelControl4.TabIndex = 25;
            this.labelControl4.Text = "（填写2*面积/周长的倍数，不超过3）";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(31, 58);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(36, 14);
            this.labelControl2.TabIndex = 23;
            this.labelControl2.Text = "长度：";
            // 
            // checkEditLen
            // 
            this.checkEditLen.EditValue = true;
            this.checkEditLen.Location = new System.Drawing.Point(10, 35);
            this.checkEditLen.Name = "checkEditLen";
            this.checkEditLen.Properties.Caption = "限制分割线长度";
            this.checkEditLen.Size = new System.Drawing.Size(116, 19);
            this.checkEditLen.TabIndex = 22;
            this.checkEditLen.CheckedChanged += new System.EventHandler(this.checkEditLen_CheckedChanged);
            // 
            // FrmXcRegSplitUnion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 420);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.btnUnion);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmXcRegSplitUnion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "狭缝区分割合并";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmXcRegSplitUnion_FormClosed);
            this.Load += new System.EventHandler(this.FrmXcRegSplitUnion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnSrcReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnResult.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnion.Properties)).EndInit();
            this.groupBoxUnionPara.ResumeLayout(false);
            this.groupBoxUnionPara.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAtt.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRj.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBs.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPnt.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditLen.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnUnion;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.ButtonEdit btnSrcReg;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnResult;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.CheckEdit checkEditPnt;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEditLen;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditFld;
        private DevExpress.XtraEditors.TextEdit txtR;
        private DevExpress.XtraEditors.TextEdit txtBs;
        private DevExpress.XtraEditors.TextEdit txtRj;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.CheckEdit checkEditAtt;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.CheckEdit checkEditUnion;
        private System.Windows.Forms.GroupBox groupBoxUnionPara;

    }
}
