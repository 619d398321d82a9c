namespace Bridador.Survey
{
    partial class FormXzdw2Dltb_Beta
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

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditMinArea = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.buttonEditSaveURL = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditTopoRebuild = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textEditSorbEndAngle = new DevExpress.XtraEditors.TextEdit();
            this.checkEditSorbEndAngle = new DevExpress.XtraEditors.CheckEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkEditUnionReg = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkEditEvaXXTBKD = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.radioOverlapAttType = new DevExpress.XtraEditors.RadioGroup();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.checkEditAddToMap = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.textEditShortLineTole = new DevExpress.XtraEditors.TextEdit();
            this.checkEditDelShortLine = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.checkEditSorbBetweenXZDW = new DevExpress.XtraEditors.CheckEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkEditTwoSideBufAll = new DevExpress.XtraEditors.CheckEdit();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.textEditOverlapRegArea = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditOutputOverlapReg = new DevExpress.XtraEditors.CheckEdit();
            this.textEditSmallRegArea = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditUninSmallReg = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditWriteLog = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditClsInfoModify = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditSaveAsSfcls = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditDetailDebug = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.textEditOverLayXZQAreaTolo = new DevExpress.XtraEditors.TextEdit();
            this.checkEditOverlayXZQ = new DevExpress.XtraEditors.CheckEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.textEditMinWidth = new DevExpress.XtraEditors.TextEdit();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.buttonEditFilter = new DevExpress.XtraEditors.ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMinArea.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditSaveURL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTopoRebuild.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSorbEndAngle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSorbEndAngle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnionReg.Properties)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditEvaXXTBKD.Properties)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioOverlapAttType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddToMap.Properties)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditShortLineTole.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDelShortLine.Properties)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSorbBetweenXZDW.Properties)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTwoSideBufAll.Properties)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOverlapRegArea.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOutputOverlapReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSmallRegArea.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUninSmallReg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClsInfoModify.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSaveAsSfcls.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDetailDebug.Properties)).BeginInit();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOverLayXZQAreaTolo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOverlayXZQ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMinWidth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditFilter.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(55, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "最小面积:";
            this.labelControl1.Visible = false;
            // 
            // textEditMinArea
            // 
            this.textEditMinArea.EditValue = "0";
            this.textEditMinArea.Location = new System.Drawing.Point(131, 9);
            this.textEditMinArea.Name = "textEditMinArea";
            this.textEditMinArea.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditMinArea.Size = new System.Drawing.Size(173, 21);
            this.textEditMinArea.TabIndex = 7;
            this.textEditMinArea.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(377, 12);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(64, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "最小线宽度:";
            this.labelControl2.Visible = false;
            // 
            // buttonEditSaveURL
            // 
            this.buttonEditSaveURL.Location = new System.Drawing.Point(110, 503);
            this.buttonEditSaveURL.Name = "buttonEditSaveURL";
            this.buttonEditSaveURL.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditSaveURL.Size = new System.Drawing.Size(505, 21);
            this.buttonEditSaveURL.TabIndex = 4;
            this.buttonEditSaveURL.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditSaveURL_ButtonClick);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(34, 506);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 14);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "保存位置:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(540, 530);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(459, 530);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "转换";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // checkEditTopoRebuild
            // 
            this.checkEditTopoRebuild.EditValue = true;
            this.checkEditTopoRebuild.Location = new System.Drawing.Point(19, 21);
            this.checkEditTopoRebuild.Name = "checkEditTopoRebuild";
            this.checkEditTopoRebuild.Properties.Caption = "拓扑重建";
            this.checkEditTopoRebuild.Size = new System.Drawing.Size(72, 19);
            this.checkEditTopoRebuild.TabIndex = 8;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textEditSorbEndAngle);
            this.groupBox1.Controls.Add(this.checkEditSorbEndAngle);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(34, 119);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(581, 45);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // textEditSorbEndAngle
            // 
            this.textEditSorbEndAngle.EditValue = "50";
            this.textEditSorbEndAngle.Location = new System.Drawing.Point(423, 19);
            this.textEditSorbEndAngle.Name = "textEditSorbEndAngle";
            this.textEditSorbEndAngle.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditSorbEndAngle.Size = new System.Drawing.Size(100, 21);
            this.textEditSorbEndAngle.TabIndex = 6;
            // 
            // checkEditSorbEndAngle
            // 
            this.checkEditSorbEndAngle.EditValue = true;
            this.checkEditSorbEndAngle.Location = new System.Drawing.Point(19, 19);
            this.checkEditSorbEndAngle.Name = "checkEditSorbEndAngle";
            this.checkEditSorbEndAngle.Properties.Caption = "线物两端截面吸附到图斑边界";
            this.checkEditSorbEndAngle.Size = new System.Drawing.Size(218, 19);
            this.checkEditSorbEndAngle.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(537, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(19, 14);
            this.label3.TabIndex = 4;
            this.label3.Text = "度";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(584, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 14);
            this.label2.TabIndex = 3;
            this.label2.Text = "度";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(340, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "吸附夹角容差";
            // 
            // checkEditUnionReg
            // 
            this.checkEditUnionReg.EditValue = true;
            this.checkEditUnionReg.Location = new System.Drawing.Point(19, 15);
            this.checkEditUnionReg.Name = "checkEditUnionReg";
            this.checkEditUnionReg.Properties.Caption = "区条件合并";
            this.checkEditUnionReg.Size = new System.Drawing.Size(109, 19);
            this.checkEditUnionReg.TabIndex = 10;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkEditEvaXXTBKD);
            this.groupBox2.Controls.Add(this.checkEditUnionReg);
            this.groupBox2.Location = new System.Drawing.Point(34, 395);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(581, 44);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            // 
            // checkEditEvaXXTBKD
            // 
            this.checkEditEvaXXTBKD.EditValue = true;
            this.checkEditEvaXXTBKD.Location = new System.Drawing.Point(162, 15);
            this.checkEditEvaXXTBKD.Name = "checkEditEvaXXTBKD";
            this.checkEditEvaXXTBKD.Properties.Caption = "宽度不相等的线缓冲图元不合并(维护线性图斑宽度)";
            this.checkEditEvaXXTBKD.Size = new System.Drawing.Size(410, 19);
            this.checkEditEvaXXTBKD.TabIndex = 11;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.textBox2);
            this.groupBox3.Controls.Add(this.textBox1);
            this.groupBox3.Controls.Add(this.radioOverlapAttType);
            this.groupBox3.Location = new System.Drawing.Point(91, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(484, 114);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "属性继承规则";
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.Color.White;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.Location = new System.Drawing.Point(51, 75);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(387, 15);
            this.textBox2.TabIndex = 11;
            this.textBox2.Text = "优先继承宽度较大的图元属性";
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(51, 26);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(387, 43);
            this.textBox1.TabIndex = 10;
            this.textBox1.Text = "优先继承地类优先级高的图元属性,地类优先级:[铁路用地]>[轨道交通用地]>[公路用地]>[水工建筑用地]>[农村道路]>[沟渠]>[乔木林地]>[盐碱地]>[田坎]";
            // 
            // radioOverlapAttType
            // 
            this.radioOverlapAttType.Location = new System.Drawing.Point(16, 21);
            this.radioOverlapAttType.Name = "radioOverlapAttType";
            this.radioOverlapAttType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(),
            new DevExpress.XtraEditors.Controls.RadioGroupItem()});
            this.radioOverlapAttType.Size = new System.Drawing.Size(443, 89);
            this.radioOverlapAttType.TabIndex = 9;
            // 
            // checkEditAddToMap
            // 
            this.checkEditAddToMap.EditValue = true;
            this.checkEditAddToMap.Location = new System.Drawing.Point(32, 534);
            this.checkEditAddToMap.Name = "checkEditAddToMap";
            this.checkEditAddToMap.Properties.Caption = "添加结果到当前地图文档";
            this.checkEditAddToMap.Size = new System.Drawing.Size(158, 19);
            this.checkEditAddToMap.TabIndex = 13;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.labelControl5);
            this.groupBox4.Controls.Add(this.labelControl4);
            this.groupBox4.Controls.Add(this.textEditShortLineTole);
            this.groupBox4.Controls.Add(this.checkEditDelShortLine);
            this.groupBox4.Location = new System.Drawing.Point(34, 36);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(581, 42);
            this.groupBox4.TabIndex = 14;
            this.groupBox4.TabStop = false;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(540, 19);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(12, 14);
            this.labelControl5.TabIndex = 7;
            this.labelControl5.Text = "米";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(343, 19);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(60, 14);
            this.labelControl4.TabIndex = 9;
            this.labelControl4.Text = "微短线容差";
            // 
            // textEditShortLineTole
            // 
            this.textEditShortLineTole.EditValue = "0.5";
            this.textEditShortLineTole.Location = new System.Drawing.Point(423, 14);
            this.textEditShortLineTole.Name = "textEditShortLineTole";
            this.textEditShortLineTole.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditShortLineTole.Size = new System.Drawing.Size(98, 21);
            this.textEditShortLineTole.TabIndex = 8;
            // 
            // checkEditDelShortLine
            // 
            this.checkEditDelShortLine.EditValue = true;
            this.checkEditDelShortLine.Location = new System.Drawing.Point(19, 15);
            this.checkEditDelShortLine.Name = "checkEditDelShortLine";
            this.checkEditDelShortLine.Properties.Caption = "线物清除两端微短线";
            this.checkEditDelShortLine.Size = new System.Drawing.Size(179, 19);
            this.checkEditDelShortLine.TabIndex = 7;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.textEdit1);
            this.groupBox5.Controls.Add(this.checkEditSorbBetweenXZDW);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Location = new System.Drawing.Point(34, 163);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(581, 45);
            this.groupBox5.TabIndex = 10;
            this.groupBox5.TabStop = false;
            // 
            // textEdit1
            // 
            this.textEdit1.EditValue = "50";
            this.textEdit1.Location = new System.Drawing.Point(423, 19);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEdit1.Size = new System.Drawing.Size(100, 21);
            this.textEdit1.TabIndex = 6;
            this.textEdit1.Visible = false;
            // 
            // checkEditSorbBetweenXZDW
            // 
            this.checkEditSorbBetweenXZDW.EditValue = true;
            this.checkEditSorbBetweenXZDW.Location = new System.Drawing.Point(19, 19);
            this.checkEditSorbBetweenXZDW.Name = "checkEditSorbBetweenXZDW";
            this.checkEditSorbBetweenXZDW.Properties.Caption = "线物两端截面相互吸附";
            this.checkEditSorbBetweenXZDW.Size = new System.Drawing.Size(218, 19);
            this.checkEditSorbBetweenXZDW.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(537, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(19, 14);
            this.label4.TabIndex = 4;
            this.label4.Text = "度";
            this.label4.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(584, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 14);
            this.label5.TabIndex = 3;
            this.label5.Text = "度";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(340, 22);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 14);
            this.label6.TabIndex = 1;
            this.label6.Text = "吸附夹角容差";
            this.label6.Visible = false;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.checkEditTwoSideBufAll);
            this.groupBox6.Controls.Add(this.label8);
            this.groupBox6.Location = new System.Drawing.Point(34, 77);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(581, 45);
            this.groupBox6.TabIndex = 15;
            this.groupBox6.TabStop = false;
            // 
            // checkEditTwoSideBufAll
            // 
            this.checkEditTwoSideBufAll.Location = new System.Drawing.Point(19, 19);
            this.checkEditTwoSideBufAll.Name = "checkEditTwoSideBufAll";
            this.checkEditTwoSideBufAll.Properties.Caption = "所有线物采用双边等距离缓冲";
            this.checkEditTwoSideBufAll.Size = new System.Drawing.Size(218, 19);
            this.checkEditTwoSideBufAll.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(584, 18);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(19, 14);
            this.label8.TabIndex = 3;
            this.label8.Text = "度";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.labelControl9);
            this.groupBox7.Controls.Add(this.textEditOverlapRegArea);
            this.groupBox7.Controls.Add(this.labelControl8);
            this.groupBox7.Controls.Add(this.checkEditOutputOverlapReg);
            this.groupBox7.Controls.Add(this.textEditSmallRegArea);
            this.groupBox7.Controls.Add(this.labelControl6);
            this.groupBox7.Controls.Add(this.checkEditUninSmallReg);
            this.groupBox7.Controls.Add(this.checkEditTopoRebuild);
            this.groupBox7.Controls.Add(this.labelControl7);
            this.groupBox7.Controls.Add(this.groupBox3);
            this.groupBox7.Location = new System.Drawing.Point(34, 207);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(581, 182);
            this.groupBox7.TabIndex = 16;
            this.groupBox7.TabStop = false;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(536, 159);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(36, 14);
            this.labelControl9.TabIndex = 19;
            this.labelControl9.Text = "平方米";
            this.labelControl9.Visible = false;
            // 
            // textEditOverlapRegArea
            // 
            this.textEditOverlapRegArea.EditValue = "30";
            this.textEditOverlapRegArea.Location = new System.Drawing.Point(421, 157);
            this.textEditOverlapRegArea.Name = "textEditOverlapRegArea";
            this.textEditOverlapRegArea.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditOverlapRegArea.Size = new System.Drawing.Size(100, 21);
            this.textEditOverlapRegArea.TabIndex = 18;
            this.textEditOverlapRegArea.Visible = false;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(331, 160);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(84, 14);
            this.labelControl8.TabIndex = 17;
            this.labelControl8.Text = "重叠区面积容差";
            this.labelControl8.Visible = false;
            // 
            // checkEditOutputOverlapReg
            // 
            this.checkEditOutputOverlapReg.Location = new System.Drawing.Point(108, 157);
            this.checkEditOutputOverlapReg.Name = "checkEditOutputOverlapReg";
            this.checkEditOutputOverlapReg.Properties.Caption = "记录重叠区";
            this.checkEditOutputOverlapReg.Size = new System.Drawing.Size(143, 19);
            this.checkEditOutputOverlapReg.TabIndex = 16;
            this.checkEditOutputOverlapReg.Visible = false;
            // 
            // textEditSmallRegArea
            // 
            this.textEditSmallRegArea.EditValue = "30";
            this.textEditSmallRegArea.Location = new System.Drawing.Point(421, 132);
            this.textEditSmallRegArea.Name = "textEditSmallRegArea";
            this.textEditSmallRegArea.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditSmallRegArea.Size = new System.Drawing.Size(100, 21);
            this.textEditSmallRegArea.TabIndex = 15;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(343, 135);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(72, 14);
            this.labelControl6.TabIndex = 14;
            this.labelControl6.Text = "合并碎区容差";
            // 
            // checkEditUninSmallReg
            // 
            this.checkEditUninSmallReg.EditValue = true;
            this.checkEditUninSmallReg.Location = new System.Drawing.Point(108, 132);
            this.checkEditUninSmallReg.Name = "checkEditUninSmallReg";
            this.checkEditUninSmallReg.Properties.Caption = "合并缓冲结果中间碎区";
            this.checkEditUninSmallReg.Size = new System.Drawing.Size(162, 19);
            this.checkEditUninSmallReg.TabIndex = 13;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(536, 135);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(36, 14);
            this.labelControl7.TabIndex = 15;
            this.labelControl7.Text = "平方米";
            // 
            // checkEditWriteLog
            // 
            this.checkEditWriteLog.EditValue = true;
            this.checkEditWriteLog.Location = new System.Drawing.Point(379, 534);
            this.checkEditWriteLog.Name = "checkEditWriteLog";
            this.checkEditWriteLog.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.checkEditWriteLog.Properties.Appearance.Options.UseBackColor = true;
            this.checkEditWriteLog.Properties.Caption = "输出日志";
            this.checkEditWriteLog.Size = new System.Drawing.Size(74, 19);
            this.checkEditWriteLog.TabIndex = 17;
            // 
            // checkEditClsInfoModify
            // 
            this.checkEditClsInfoModify.EditValue = true;
            this.checkEditClsInfoModify.Location = new System.Drawing.Point(196, 534);
            this.checkEditClsInfoModify.Name = "checkEditClsInfoModify";
            this.checkEditClsInfoModify.Properties.Caption = "图例统改参数";
            this.checkEditClsInfoModify.Size = new System.Drawing.Size(108, 19);
            this.checkEditClsInfoModify.TabIndex = 18;
            // 
            // checkEditSaveAsSfcls
            // 
            this.checkEditSaveAsSfcls.Location = new System.Drawing.Point(32, 552);
            this.checkEditSaveAsSfcls.Name = "checkEditSaveAsSfcls";
            this.checkEditSaveAsSfcls.Properties.Caption = "另存中间要素";
            this.checkEditSaveAsSfcls.Size = new System.Drawing.Size(103, 19);
            this.checkEditSaveAsSfcls.TabIndex = 19;
            // 
            // checkEditDetailDebug
            // 
            this.checkEditDetailDebug.Location = new System.Drawing.Point(196, 552);
            this.checkEditDetailDebug.Name = "checkEditDetailDebug";
            this.checkEditDetailDebug.Properties.Caption = "输出详细信息";
            this.checkEditDetailDebug.Size = new System.Drawing.Size(108, 19);
            this.checkEditDetailDebug.TabIndex = 20;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.textEditOverLayXZQAreaTolo);
            this.groupBox8.Controls.Add(this.checkEditOverlayXZQ);
            this.groupBox8.Controls.Add(this.label7);
            this.groupBox8.Controls.Add(this.label9);
            this.groupBox8.Controls.Add(this.label10);
            this.groupBox8.Location = new System.Drawing.Point(34, 445);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(581, 45);
            this.groupBox8.TabIndex = 10;
            this.groupBox8.TabStop = false;
            // 
            // textEditOverLayXZQAreaTolo
            // 
            this.textEditOverLayXZQAreaTolo.EditValue = "30";
            this.textEditOverLayXZQAreaTolo.Location = new System.Drawing.Point(423, 19);
            this.textEditOverLayXZQAreaTolo.Name = "textEditOverLayXZQAreaTolo";
            this.textEditOverLayXZQAreaTolo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditOverLayXZQAreaTolo.Size = new System.Drawing.Size(100, 21);
            this.textEditOverLayXZQAreaTolo.TabIndex = 6;
            // 
            // checkEditOverlayXZQ
            // 
            this.checkEditOverlayXZQ.EditValue = true;
            this.checkEditOverlayXZQ.Location = new System.Drawing.Point(19, 19);
            this.checkEditOverlayXZQ.Name = "checkEditOverlayXZQ";
            this.checkEditOverlayXZQ.Properties.Caption = "叠加行政区并合并碎区";
            this.checkEditOverlayXZQ.Size = new System.Drawing.Size(218, 19);
            this.checkEditOverlayXZQ.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(533, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 14);
            this.label7.TabIndex = 4;
            this.label7.Text = "平方米";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(584, 18);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(19, 14);
            this.label9.TabIndex = 3;
            this.label9.Text = "度";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(338, 22);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(79, 14);
            this.label10.TabIndex = 1;
            this.label10.Text = "合并碎区容差";
            // 
            // textEditMinWidth
            // 
            this.textEditMinWidth.EditValue = "0";
            this.textEditMinWidth.Location = new System.Drawing.Point(457, 9);
            this.textEditMinWidth.Name = "textEditMinWidth";
            this.textEditMinWidth.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditMinWidth.Size = new System.Drawing.Size(158, 21);
            this.textEditMinWidth.TabIndex = 3;
            this.textEditMinWidth.Visible = false;
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(48, 12);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(48, 14);
            this.labelControl10.TabIndex = 22;
            this.labelControl10.Text = "过滤条件";
            // 
            // buttonEditFilter
            // 
            this.buttonEditFilter.Location = new System.Drawing.Point(113, 9);
            this.buttonEditFilter.Name = "buttonEditFilter";
            this.buttonEditFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditFilter.Size = new System.Drawing.Size(493, 21);
            this.buttonEditFilter.TabIndex = 23;
            this.buttonEditFilter.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditFilter_ButtonClick);
            // 
            // FormXzdw2Dltb_Beta
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(633, 581);
            this.Controls.Add(this.buttonEditFilter);
            this.Controls.Add(this.labelControl10);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.checkEditDetailDebug);
            this.Controls.Add(this.checkEditSaveAsSfcls);
            this.Controls.Add(this.checkEditClsInfoModify);
            this.Controls.Add(this.checkEditWriteLog);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.checkEditAddToMap);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.buttonEditSaveURL);
            this.Controls.Add(this.textEditMinWidth);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textEditMinArea);
            this.Controls.Add(this.labelControl1);
            this.MinimizeBox = false;
            this.Name = "FormXzdw2Dltb_Beta";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "线状地物转地类图斑(内测)";
            this.Load += new System.EventHandler(this.FormXzdw2Dltb_Beta_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textEditMinArea.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditSaveURL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTopoRebuild.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSorbEndAngle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSorbEndAngle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnionReg.Properties)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditEvaXXTBKD.Properties)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioOverlapAttType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddToMap.Properties)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditShortLineTole.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDelShortLine.Properties)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSorbBetweenXZDW.Properties)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTwoSideBufAll.Properties)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOverlapRegArea.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOutputOverlapReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSmallRegArea.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUninSmallReg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClsInfoModify.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSaveAsSfcls.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDetailDebug.Properties)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditOverLayXZQAreaTolo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOverlayXZQ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMinWidth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditFilter.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textEditMinArea;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ButtonEdit buttonEditSaveURL;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.CheckEdit checkEditTopoRebuild;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.CheckEdit checkEditSorbEndAngle;
        private DevExpress.XtraEditors.CheckEdit checkEditUnionReg;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.RadioGroup radioOverlapAttType;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.TextBox textBox2;
        private DevExpress.XtraEditors.TextEdit textEditSorbEndAngle;
        private DevExpress.XtraEditors.CheckEdit checkEditAddToMap;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.CheckEdit checkEditDelShortLine;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit textEditShortLineTole;
        private System.Windows.Forms.GroupBox groupBox5;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.CheckEdit checkEditSorbBetweenXZDW;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox6;
        private DevExpress.XtraEditors.CheckEdit checkEditTwoSideBufAll;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox7;
        private DevExpress.XtraEditors.TextEdit textEditSmallRegArea;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.CheckEdit checkEditUninSmallReg;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.CheckEdit checkEditWriteLog;
        private DevExpress.XtraEditors.CheckEdit checkEditClsInfoModify;
        private DevExpress.XtraEditors.CheckEdit checkEditSaveAsSfcls;
        private DevExpress.XtraEditors.CheckEdit checkEditDetailDebug;
        private System.Windows.Forms.GroupBox groupBox8;
        private DevExpress.XtraEditors.TextEdit textEditOverLayXZQAreaTolo;
        private DevExpress.XtraEditors.CheckEdit checkEditOverlayXZQ;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private DevExpress.XtraEditors.CheckEdit checkEditOutputOverlapReg;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.TextEdit textEditOverlapRegArea;
        private DevExpress.XtraEditors.CheckEdit checkEditEvaXXTBKD;
        private DevExpress.XtraEditors.TextEdit textEditMinWidth;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.ButtonEdit buttonEditFilter;
    }
}
