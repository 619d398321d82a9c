/*
 * Modal dialog asking how to build the cultivated-land grade layer from the land-class parcel
 * layer: clear it and regenerate, or keep its existing attribute fields. Either button sets
 * bOldSave and closes with DialogResult.OK, so the caller checks OK first and then reads bOldSave.
 */
namespace Bridador.Survey
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Form_GDDBTip : Form
    {
        private SimpleButton simpleButton1;
        private SimpleButton btn_Create;
        private ComboBoxEdit comboBoxEdit1;
        private LabelControl labelControl4;
        private MemoEdit memoEdit1;
        /// <summary>
        /// True after the keep-attributes button, false after the clear button; stays false if the
        /// window is closed without either button.
        /// </summary>
        public bool bOldSave = false;
        private IContainer components = null;

        public Form_GDDBTip()
        {
            this.InitializeComponent();
        }

        private void btn_Create_Click(object sender, EventArgs e)
        {
            this.bOldSave = true;
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.simpleButton1 = new SimpleButton();
            this.btn_Create = new SimpleButton();
            this.comboBoxEdit1 = new ComboBoxEdit();
            this.labelControl4 = new LabelControl();
            this.memoEdit1 = new MemoEdit();
            this.comboBoxEdit1.Properties.BeginInit();
            this.memoEdit1.Properties.BeginInit();
            base.SuspendLayout();
            this.simpleButton1.Location = new Point(0x146, 0x36);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new Size(0x43, 0x17);
            this.simpleButton1.TabIndex = 14;
            this.simpleButton1.Text = "清空生成";
            this.simpleButton1.Click += new EventHandler(this.simpleButton1_Click);
            this.btn_Create.Location = new Point(0x199, 0x36);
            this.btn_Create.Name = "btn_Create";
            this.btn_Create.Size = new Size(0x43, 0x17);
            this.btn_Create.TabIndex = 13;
            this.btn_Create.Text = "继承生成";
            this.btn_Create.Click += new EventHandler(this.btn_Create_Click);
            this.comboBoxEdit1.EditValue = "耕地等别";
            this.comboBoxEdit1.Location = new Point(0x4a, 0x16);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] { "耕地等别" });
            this.comboBoxEdit1.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboBoxEdit1.Size = new Size(0x192, 0x15);
            this.comboBoxEdit1.TabIndex = 12;
            this.labelControl4.Location = new Point(12, 0x19);
            this.labelControl4.Margin = new Padding(3, 2, 3, 2);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new Size(0x34, 14);
            this.labelControl4.TabIndex = 11;
            this.labelControl4.Text = "生成图层:";
            this.memoEdit1.Dock = DockStyle.Bottom;
            this.memoEdit1.EditValue = "功能说明：\r\n清空生成:清空原有图层所有属性图形信息,根据地类图斑图层重新生成\r\n继承生成:在原有耕地等别图层基础上保留标识码、要素代码、单元编号、自然等指数、自然等、利用等指数、经济等指数、经济等、备注字段属性,根据地类图斑图层生成";
            this.memoEdit1.Enabled = false;
            this.memoEdit1.Location = new Point(0, 0x56);
            this.memoEdit1.Margin = new Padding(3, 2, 3, 2);
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Size = new Size(0x1e8, 0x4e);
            this.memoEdit1.TabIndex = 15;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1e8, 0xa4);
            base.Controls.Add(this.memoEdit1);
            base.Controls.Add(this.simpleButton1);
            base.Controls.Add(this.btn_Create);
            base.Controls.Add(this.comboBoxEdit1);
            base.Controls.Add(this.labelControl4);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Form_GDDBTip";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "从地类图斑提取耕地等别";
            this.comboBoxEdit1.Properties.EndInit();
            this.memoEdit1.Properties.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Returns OK just like btn_Create, so bOldSave is the only thing that tells the two
        /// choices apart.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.bOldSave = false;
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
