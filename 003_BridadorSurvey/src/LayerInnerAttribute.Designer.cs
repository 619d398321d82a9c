namespace Bridador.Survey
{
    partial class LayerInnerAttribute
    {
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.ListBoxControl listCtrl_Flds;
        private DevExpress.XtraEditors.TextEdit textEdit_Fld;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_SelLyr;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_SelMode;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_UnionWay;
        private DevExpress.XtraEditors.SimpleButton simpleButton4;
        private DevExpress.XtraEditors.ComboBoxEdit cmb_UnionFld;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraEditors.TextEdit textEdit_Suffix;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.TextEdit textEdit_Prefix;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton btn_OK;
        private DevExpress.XtraEditors.SimpleButton simpleButton6;
        private DevExpress.XtraEditors.SimpleButton btn_SelLyr;
        private DevExpress.XtraEditors.TextEdit textEdit_Condition;
        private DevExpress.XtraEditors.SimpleButton Btn_Condition;
        private DevExpress.XtraEditors.SimpleButton simpleButton5;
        private DevExpress.XtraEditors.GroupControl groupControl_Setting;
        private DevExpress.XtraEditors.CheckEdit check_Fld_1_left;
        private DevExpress.XtraEditors.TextEdit text_Fld_1_left;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.TextEdit text_Fld_1_MidLen;
        private DevExpress.XtraEditors.CheckEdit check_Fld_1_Mid;
        private DevExpress.XtraEditors.TextEdit text_Fld_1_Mid;
        private DevExpress.XtraEditors.CheckEdit check_Fld_1_Right;
        private DevExpress.XtraEditors.TextEdit text_Fld_1_Right;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;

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
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.listCtrl_Flds = new DevExpress.XtraEditors.ListBoxControl();
            this.textEdit_Fld = new DevExpress.XtraEditors.TextEdit();
            this.groupControl_Setting = new DevExpress.XtraEditors.GroupControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.check_Fld_1_Right = new DevExpress.XtraEditors.CheckEdit();
            this.text_Fld_1_Right = new DevExpress.XtraEditors.TextEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.text_Fld_1_MidLen = new DevExpress.XtraEditors.TextEdit();
            this.check_Fld_1_Mid = new DevExpress.XtraEditors.CheckEdit();
            this.text_Fld_1_Mid = new DevExpress.XtraEditors.TextEdit();
            this.check_Fld_1_left = new DevExpress.XtraEditors.CheckEdit();
            this.text_Fld_1_left = new DevExpress.XtraEditors.TextEdit();
            this.cmb_SelLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_Condition = new DevExpress.XtraEditors.TextEdit();
            this.Btn_Condition = new DevExpress.XtraEditors.SimpleButton();
            this.btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.cmb_UnionWay = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simpleButton6 = new DevExpress.XtraEditors.SimpleButton();
            this.btn_SelLyr = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton4 = new DevExpress.XtraEditors.SimpleButton();
            this.cmb_SelMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmb_UnionFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            this.textEdit_Suffix = new DevExpress.XtraEditors.TextEdit();
            this.simpleButton5 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.textEdit_Prefix = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listCtrl_Flds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Fld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Setting)).BeginInit();
            this.groupControl_Setting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_Right.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_Right.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_MidLen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_Mid.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_Mid.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_left.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_left.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_SelLyr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Condition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_UnionWay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_SelMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_UnionFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Suffix.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Prefix.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.listCtrl_Flds);
            this.groupControl1.Controls.Add(this.textEdit_Fld);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(279, 548);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "选择被处理字段";
            // 
            // listCtrl_Flds
            // 
            this.listCtrl_Flds.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listCtrl_Flds.Location = new System.Drawing.Point(2, 42);
            this.listCtrl_Flds.Name = "listCtrl_Flds";
            this.listCtrl_Flds.Size = new System.Drawing.Size(275, 504);
            this.listCtrl_Flds.TabIndex = 2;
            this.listCtrl_Flds.SelectedIndexChanged += new System.EventHandler(this.listCtrl_Flds_SelectedIndexChanged);
            // 
            // textEdit_Fld
            // 
            this.textEdit_Fld.Dock = System.Windows.Forms.DockStyle.Top;
            this.textEdit_Fld.Location = new System.Drawing.Point(2, 23);
            this.textEdit_Fld.Name = "textEdit_Fld";
            this.textEdit_Fld.Properties.ReadOnly = true;
            this.textEdit_Fld.Size = new System.Drawing.Size(275, 21);
            this.textEdit_Fld.TabIndex = 1;
            // 
            // groupControl_Setting
            // 
            this.groupControl_Setting.Controls.Add(this.labelControl2);
            this.groupControl_Setting.Controls.Add(this.labelControl3);
            this.groupControl_Setting.Controls.Add(this.labelControl4);
            this.groupControl_Setting.Controls.Add(this.labelControl1);
            this.groupControl_Setting.Controls.Add(this.check_Fld_1_Right);
            this.groupControl_Setting.Controls.Add(this.text_Fld_1_Right);
            this.groupControl_Setting.Controls.Add(this.labelControl9);
            this.groupControl_Setting.Controls.Add(this.text_Fld_1_MidLen);
            this.groupControl_Setting.Controls.Add(this.check_Fld_1_Mid);
            this.groupControl_Setting.Controls.Add(this.text_Fld_1_Mid);
            this.groupControl_Setting.Controls.Add(this.check_Fld_1_left);
            this.groupControl_Setting.Controls.Add(this.text_Fld_1_left);
            this.groupControl_Setting.Location = new System.Drawing.Point(23, 259);
            this.groupControl_Setting.Name = "groupControl_Setting";
            this.groupControl_Setting.Size = new System.Drawing.Size(422, 147);
            this.groupControl_Setting.TabIndex = 10;
            this.groupControl_Setting.Text = "截位赋值设置";
            this.groupControl_Setting.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(74, 73);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(24, 14);
            this.labelControl2.TabIndex = 41;
            this.labelControl2.Text = "自第";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(74, 116);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(24, 14);
            this.labelControl3.TabIndex = 40;
            this.labelControl3.Text = "位数";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(189, 74);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(12, 14);
            this.labelControl4.TabIndex = 40;
            this.labelControl4.Text = "位";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(74, 34);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(24, 14);
            this.labelControl1.TabIndex = 40;
            this.labelControl1.Text = "位数";
            // 
            // check_Fld_1_Right
            // 
            this.check_Fld_1_Right.Location = new System.Drawing.Point(23, 113);
            this.check_Fld_1_Right.Name = "check_Fld_1_Right";
            this.check_Fld_1_Right.Properties.Caption = "右";
            this.check_Fld_1_Right.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.check_Fld_1_Right.Properties.RadioGroupIndex = 3;
            this.check_Fld_1_Right.Size = new System.Drawing.Size(36, 19);
            this.check_Fld_1_Right.TabIndex = 37;
            this.check_Fld_1_Right.TabStop = false;
            this.check_Fld_1_Right.CheckedChanged += new System.EventHandler(this.check_Fld_1_Right_CheckedChanged);
            // 
            // text_Fld_1_Right
            // 
            this.text_Fld_1_Right.Location = new System.Drawing.Point(104, 112);
            this.text_Fld_1_Right.Name = "text_Fld_1_Right";
            this.text_Fld_1_Right.Properties.Mask.EditMask = "\\d+";
            this.text_Fld_1_Right.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.text_Fld_1_Right.Properties.ReadOnly = true;
            this.text_Fld_1_Right.Size = new System.Drawing.Size(100, 21);
            this.text_Fld_1_Right.TabIndex = 38;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(231, 74);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(24, 14);
            this.labelControl9.TabIndex = 36;
            this.labelControl9.Text = "位数";
            // 
            // text_Fld_1_MidLen
            // 
            this.text_Fld_1_MidLen.Location = new System.Drawing.Point(270, 72);
            this.text_Fld_1_MidLen.Name = "text_Fld_1_MidLen";
            this.text_Fld_1_MidLen.Properties.Mask.EditMask = "\\d+";
            this.text_Fld_1_MidLen.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.text_Fld_1_MidLen.Properties.ReadOnly = true;
            this.text_Fld_1_MidLen.Size = new System.Drawing.Size(79, 21);
            this.text_Fld_1_MidLen.TabIndex = 35;
            // 
            // check_Fld_1_Mid
            // 
            this.check_Fld_1_Mid.Location = new System.Drawing.Point(21, 72);
            this.check_Fld_1_Mid.Name = "check_Fld_1_Mid";
            this.check_Fld_1_Mid.Properties.Caption = "中";
            this.check_Fld_1_Mid.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.check_Fld_1_Mid.Properties.RadioGroupIndex = 3;
            this.check_Fld_1_Mid.Size = new System.Drawing.Size(48, 19);
            this.check_Fld_1_Mid.TabIndex = 33;
            this.check_Fld_1_Mid.TabStop = false;
            this.check_Fld_1_Mid.CheckedChanged += new System.EventHandler(this.check_Fld_1_Mid_CheckedChanged);
            // 
            // text_Fld_1_Mid
            // 
            this.text_Fld_1_Mid.Location = new System.Drawing.Point(104, 70);
            this.text_Fld_1_Mid.Name = "text_Fld_1_Mid";
            this.text_Fld_1_Mid.Properties.Mask.EditMask = "\\d+";
            this.text_Fld_1_Mid.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.text_Fld_1_Mid.Properties.ReadOnly = true;
            this.text_Fld_1_Mid.Size = new System.Drawing.Size(79, 21);
            this.text_Fld_1_Mid.TabIndex = 34;
            // 
            // check_Fld_1_left
            // 
            this.check_Fld_1_left.Location = new System.Drawing.Point(21, 31);
            this.check_Fld_1_left.Name = "check_Fld_1_left";
            this.check_Fld_1_left.Properties.Caption = "左";
            this.check_Fld_1_left.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.check_Fld_1_left.Properties.RadioGroupIndex = 3;
            this.check_Fld_1_left.Size = new System.Drawing.Size(36, 19);
            this.check_Fld_1_left.TabIndex = 10;
            this.check_Fld_1_left.TabStop = false;
            this.check_Fld_1_left.CheckedChanged += new System.EventHandler(this.check_Fld_1_left_CheckedChanged);
            // 
            // text_Fld_1_left
            // 
            this.text_Fld_1_left.Location = new System.Drawing.Point(104, 31);
            this.text_Fld_1_left.Name = "text_Fld_1_left";
            this.text_Fld_1_left.Properties.Mask.EditMask = "\\d+";
            this.text_Fld_1_left.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.text_Fld_1_left.Properties.ReadOnly = true;
            this.text_Fld_1_left.Size = new System.Drawing.Size(79, 21);
            this.text_Fld_1_left.TabIndex = 11;
            // 
            // cmb_SelLyr
            // 
            this.cmb_SelLyr.Location = new System.Drawing.Point(165, 23);
            this.cmb_SelLyr.Name = "cmb_SelLyr";
            this.cmb_SelLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_SelLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_SelLyr.Size = new System.Drawing.Size(280, 21);
            this.cmb_SelLyr.TabIndex = 1;
            this.cmb_SelLyr.SelectedIndexChanged += new System.EventHandler(this.cmb_SelLyr_SelectedIndexChanged);
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.groupControl_Setting);
            this.groupControl2.Controls.Add(this.textEdit_Condition);
            this.groupControl2.Controls.Add(this.Btn_Condition);
            this.groupControl2.Controls.Add(this.btn_OK);
            this.groupControl2.Controls.Add(this.cmb_UnionWay);
            this.groupControl2.Controls.Add(this.simpleButton6);
            this.groupControl2.Controls.Add(this.btn_SelLyr);
            this.groupControl2.Controls.Add(this.simpleButton4);
            this.groupControl2.Controls.Add(this.cmb_SelMode);
            this.groupControl2.Controls.Add(this.cmb_UnionFld);
            this.groupControl2.Controls.Add(this.simpleButton3);
            this.groupControl2.Controls.Add(this.cmb_SelLyr);
            this.groupControl2.Controls.Add(this.textEdit_Suffix);
            this.groupControl2.Controls.Add(this.simpleButton5);
            this.groupControl2.Controls.Add(this.simpleButton1);
            this.groupControl2.Controls.Add(this.simpleButton2);
            this.groupControl2.Controls.Add(this.textEdit_Prefix);
            this.groupControl2.Dock = System.Windows.Forms.DockStyle.Right;
            this.groupControl2.Location = new System.Drawing.Point(276, 0);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.ShowCaption = false;
            this.groupControl2.Size = new System.Drawing.Size(472, 548);
            this.groupControl2.TabIndex = 3;
            // 
            // textEdit_Condition
            // 
            this.textEdit_Condition.Location = new System.Drawing.Point(165, 70);
            this.textEdit_Condition.Name = "textEdit_Condition";
            this.textEdit_Condition.Size = new System.Drawing.Size(280, 21);
            this.textEdit_Condition.TabIndex = 9;
            // 
            // Btn_Condition
            // 
            this.Btn_Condition.Location = new System.Drawing.Point(23, 67);
            this.Btn_Condition.Name = "Btn_Condition";
            this.Btn_Condition.Size = new System.Drawing.Size(123, 23);
            this.Btn_Condition.TabIndex = 8;
            this.Btn_Condition.Text = "赋值筛选条件";
            this.Btn_Condition.Click += new System.EventHandler(this.Btn_Condition_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(304, 513);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 5;
            this.btn_OK.Text = "确定";
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // cmb_UnionWay
            // 
            this.cmb_UnionWay.Location = new System.Drawing.Point(165, 211);
            this.cmb_UnionWay.Name = "cmb_UnionWay";
            this.cmb_UnionWay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_UnionWay.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_UnionWay.Size = new System.Drawing.Size(280, 21);
            this.cmb_UnionWay.TabIndex = 7;
            // 
            // simpleButton6
            // 
            this.simpleButton6.Location = new System.Drawing.Point(385, 513);
            this.simpleButton6.Name = "simpleButton6";
            this.simpleButton6.Size = new System.Drawing.Size(75, 23);
            this.simpleButton6.TabIndex = 6;
            this.simpleButton6.Text = "退出";
            this.simpleButton6.Click += new System.EventHandler(this.simpleButton6_Click);
            // 
            // btn_SelLyr
            // 
            this.btn_SelLyr.Location = new System.Drawing.Point(23, 20);
            this.btn_SelLyr.Name = "btn_SelLyr";
            this.btn_SelLyr.Size = new System.Drawing.Size(123, 23);
            this.btn_SelLyr.TabIndex = 5;
            this.btn_SelLyr.Text = "请选择图层...";
            this.btn_SelLyr.Click += new System.EventHandler(this.btn_SelLyr_Click);
            // 
            // simpleButton4
            // 
            this.simpleButton4.Location = new System.Drawing.Point(23, 208);
            this.simpleButton4.Name = "simpleButton4";
            this.simpleButton4.Size = new System.Drawing.Size(123, 23);
            this.simpleButton4.TabIndex = 6;
            this.simpleButton4.Text = "选择合并方式";
            // 
            // cmb_SelMode
            // 
            this.cmb_SelMode.Location = new System.Drawing.Point(165, 117);
            this.cmb_SelMode.Name = "cmb_SelMode";
            this.cmb_SelMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_SelMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_SelMode.Size = new System.Drawing.Size(280, 21);
            this.cmb_SelMode.TabIndex = 4;
            this.cmb_SelMode.SelectedIndexChanged += new System.EventHandler(this.cmb_SelMode_SelectedIndexChanged);
            // 
            // cmb_UnionFld
            // 
            this.cmb_UnionFld.Location = new System.Drawing.Point(165, 164);
            this.cmb_UnionFld.Name = "cmb_UnionFld";
            this.cmb_UnionFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmb_UnionFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmb_UnionFld.Size = new System.Drawing.Size(280, 21);
            this.cmb_UnionFld.TabIndex = 5;
            // 
            // simpleButton3
            // 
            this.simpleButton3.Location = new System.Drawing.Point(23, 159);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new System.Drawing.Size(123, 23);
            this.simpleButton3.TabIndex = 4;
            this.simpleButton3.Text = "选择合并字段";
            // 
            // textEdit_Suffix
            // 
            this.textEdit_Suffix.Location = new System.Drawing.Point(165, 210);
            this.textEdit_Suffix.Name = "textEdit_Suffix";
            this.textEdit_Suffix.Size = new System.Drawing.Size(280, 21);
            this.textEdit_Suffix.TabIndex = 3;
            // 
            // simpleButton5
            // 
            this.simpleButton5.Location = new System.Drawing.Point(23, 114);
            this.simpleButton5.Name = "simpleButton5";
            this.simpleButton5.Size = new System.Drawing.Size(123, 23);
            this.simpleButton5.TabIndex = 0;
            this.simpleButton5.Text = "选择处理方式";
            this.simpleButton5.Click += new System.EventHandler(this.simpleButton1_Click_1);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(23, 160);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(123, 23);
            this.simpleButton1.TabIndex = 0;
            this.simpleButton1.Text = "输入前缀";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click_1);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(23, 207);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(123, 23);
            this.simpleButton2.TabIndex = 2;
            this.simpleButton2.Text = "输入后缀";
            // 
            // textEdit_Prefix
            // 
            this.textEdit_Prefix.Location = new System.Drawing.Point(165, 163);
            this.textEdit_Prefix.Name = "textEdit_Prefix";
            this.textEdit_Prefix.Size = new System.Drawing.Size(280, 21);
            this.textEdit_Prefix.TabIndex = 1;
            // 
            // LayerInnerAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 548);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "LayerInnerAttribute";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层内属性修改";
            this.Load += new System.EventHandler(this.LayerInnerAttribute_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listCtrl_Flds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Fld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Setting)).EndInit();
            this.groupControl_Setting.ResumeLayout(false);
            this.groupControl_Setting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_Right.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_Right.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_MidLen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_Mid.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_Mid.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Fld_1_left.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.text_Fld_1_left.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_SelLyr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Condition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_UnionWay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_SelMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmb_UnionFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Suffix.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Prefix.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
