/*
 * Edits the 地类图斑 numbering settings: a vertical range in textEdit_y and an administrative level in
 * cbe_lv. On Load it reads that item's step and length from 编号设置.xml under the frame config path
 * and fills the controls. SaveCfgInfo sends the values back through the base Save to the path its
 * caller supplies.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Bridador.BaseOper;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
	public class DltbSortControl : BaseSortNumberControl
	{
		private GroupControl groupControl1;

		private GroupBox groupBox2;

		private GroupBox groupBox1;

		private PictureEdit pictureEdit1;

		private LabelControl labelControl2;

		private ComboBoxEdit cbe_lv;

		private LabelControl labelControl1;

		private TextEdit textEdit_y;

		private LabelControl labelControl3;

		private System.ComponentModel.IContainer components = null;

		public DltbSortControl()
		{
			InitializeComponent();
			// This is the sfcls key used in both the load and save paths below.
			base.LayerName = "地类图斑";
		}

		public override void SaveCfgInfo(string strPath, bool bMsg)
		{
			// The level is stored as a length. Index 0 (村级) gives "12" and any other index gives
			// "19", while position is always "0".
			Save(strPath, "地类图斑", "0", (this.cbe_lv.SelectedIndex == 0) ? "12" : "19", this.textEdit_y.Text, bMsg);
		}

		private void DltbSortControl_Load(object sender, global::System.EventArgs e)
		{
			try
			{
				string str = string.Format("{0}\\XmlConfig\\编号设置.xml", BaseOperate.GetFrameConfigPath());
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(str);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(string.Format("root/item[@sfcls='{0}']/step", "地类图斑"));
				if (xmlNode != null && !string.IsNullOrWhiteSpace(xmlNode.InnerText) && !string.IsNullOrWhiteSpace(xmlNode.InnerText))
				{
					this.textEdit_y.Text = xmlNode.InnerText;
				}
				XmlNode xmlNode2 = xmlDocument.SelectSingleNode(string.Format("root/item[@sfcls='{0}']/length", "地类图斑"));
				if (xmlNode2 != null && !string.IsNullOrWhiteSpace(xmlNode2.InnerText))
				{
					int num = 0;
					// Only a stored length of exactly 19 selects index 1 (小组级). A length of 12, or
					// any unparsable or other value, leaves the designer default 村级, which mirrors
					// the mapping in SaveCfgInfo.
					if (int.TryParse(xmlNode2.InnerText, out num) && num == 19)
					{
						this.cbe_lv.SelectedIndex = 1;
					}
				}
			}
			catch (global::System.Exception ex)
			{
				// A missing or malformed file is only logged, so the controls keep their designer
				// defaults, such as "100" for the range.
				DebugTool.yDebugStr(ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(DltbSortControl));
			this.groupControl1 = new GroupControl();
			this.groupBox2 = new GroupBox();
			this.pictureEdit1 = new PictureEdit();
			this.groupBox1 = new GroupBox();
			this.textEdit_y = new TextEdit();
			this.labelControl3 = new LabelControl();
			this.labelControl2 = new LabelControl();
			this.cbe_lv = new ComboBoxEdit();
			this.labelControl1 = new LabelControl();
			((global::System.ComponentModel.ISupportInitialize)this.groupControl1).BeginInit();
			this.groupControl1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.pictureEdit1.Properties).BeginInit();
			this.groupBox1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.textEdit_y.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.cbe_lv.Properties).BeginInit();
			this.SuspendLayout();
			this.groupControl1.Controls.Add(this.groupBox2);
			this.groupControl1.Controls.Add(this.groupBox1);
			this.groupControl1.Dock = DockStyle.Fill;
			this.groupControl1.Location = new global::System.Drawing.Point(0, 0);
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new global::System.Drawing.Size(427, 307);
			this.groupControl1.TabIndex = 0;
			this.groupControl1.Text = "地类图斑";
			this.groupBox2.Controls.Add(this.pictureEdit1);
			this.groupBox2.Dock = DockStyle.Bottom;
			this.groupBox2.Location = new global::System.Drawing.Point(2, 143);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new global::System.Drawing.Size(423, 162);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "示例";
			this.pictureEdit1.Dock = DockStyle.Fill;
			this.pictureEdit1.EditValue = componentResourceManager.GetObject("pictureEdit1.EditValue");
			this.pictureEdit1.Location = new global::System.Drawing.Point(3, 18);
			this.pictureEdit1.Name = "pictureEdit1";
			this.pictureEdit1.Properties.Appearance.BackColor = global::System.Drawing.Color.Transparent;
			this.pictureEdit1.Properties.Appearance.Options.UseBackColor = true;
			this.pictureEdit1.Properties.BorderStyle = BorderStyles.NoBorder;
			this.pictureEdit1.Size = new global::System.Drawing.Size(417, 141);
			this.pictureEdit1.TabIndex = 0;
			this.groupBox1.Controls.Add(this.textEdit_y);
			this.groupBox1.Controls.Add(this.labelControl3);
			this.groupBox1.Controls.Add(this.labelControl2);
			this.groupBox1.Controls.Add(this.cbe_lv);
			this.groupBox1.Controls.Add(this.labelControl1);
			this.groupBox1.Dock = DockStyle.Top;
			this.groupBox1.Location = new global::System.Drawing.Point(2, 23);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new global::System.Drawing.Size(423, 114);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.textEdit_y.EditValue = "100";
			this.textEdit_y.Location = new global::System.Drawing.Point(137, 19);
			this.textEdit_y.Name = "textEdit_y";
			this.textEdit_y.Size = new global::System.Drawing.Size(225, 21);
			this.textEdit_y.TabIndex = 4;
			this.labelControl3.Location = new global::System.Drawing.Point(47, 50);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new global::System.Drawing.Size(84, 14);
			this.labelControl3.TabIndex = 3;
			this.labelControl3.Text = "编号行政级别：";
			this.labelControl2.Appearance.ForeColor = global::System.Drawing.Color.Blue;
			this.labelControl2.Location = new global::System.Drawing.Point(47, 74);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new global::System.Drawing.Size(336, 28);
			this.labelControl2.TabIndex = 2;
			this.labelControl2.Text = "注：图斑以当前选择行政级别为单位统一顺序编码，编码方式从\r\n      上到下，从左到右。";
			this.cbe_lv.EditValue = "村级";
			this.cbe_lv.Location = new global::System.Drawing.Point(137, 47);
			this.cbe_lv.Name = "cbe_lv";
			this.cbe_lv.Properties.Buttons.AddRange(new EditorButton[]
			{
				new EditorButton(ButtonPredefines.Combo)
			});
			this.cbe_lv.Properties.Items.AddRange(new object[]
			{
				"村级",
				"小组级"
			});
			this.cbe_lv.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.cbe_lv.Size = new global::System.Drawing.Size(225, 21);
			this.cbe_lv.TabIndex = 1;
			this.labelControl1.Location = new global::System.Drawing.Point(47, 22);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new global::System.Drawing.Size(84, 14);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "纵  向  范  围：";
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(7f, 14f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupControl1);
			this.Name = "DltbSortControl";
			base.Size = new global::System.Drawing.Size(427, 307);
			this.Load += new global::System.EventHandler(this.DltbSortControl_Load);
			((global::System.ComponentModel.ISupportInitialize)this.groupControl1).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)this.pictureEdit1.Properties).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)this.textEdit_y.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.cbe_lv.Properties).EndInit();
			this.ResumeLayout(false);
		}
	}
}
