/*
 * Edits the step (vertical range) used to number the 永久基本农田图斑 layer. The disabled, pre-checked box
 * only displays that numbering follows the protection blocks and is never read. Load copies the
 * stored step from 编号设置.xml into textEdit_y, and SaveCfgInfo passes it to the base Save under the
 * same sfcls key.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Bridador.BaseOper;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
	public class JbntbhtbSortControl : BaseSortNumberControl
	{
		private GroupBox groupBox2;

		private PictureEdit pictureEdit1;

		private GroupBox groupBox1;

		private LabelControl labelControl2;

		private TextEdit textEdit_y;

		private Label label1;

		private CheckBox checkBox1;

		private GroupControl groupControl1;

		private System.ComponentModel.IContainer components = null;

		public JbntbhtbSortControl()
		{
			InitializeComponent();
			base.LayerName = "永久基本农田图斑";
		}

		public override void SaveCfgInfo(string strPath, bool bMsg)
		{
			// Empty position and length strings still produce empty position and length elements
			// in the saved item, because Save always writes all three.
			Save(strPath, "永久基本农田图斑", "", "", this.textEdit_y.Text, bMsg);
		}

		private void JbntbhtbSortControl_Load(object sender, global::System.EventArgs e)
		{
			try
			{
				string str = string.Format("{0}\\XmlConfig\\编号设置.xml", BaseOperate.GetFrameConfigPath());
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(str);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(string.Format("root/item[@sfcls='{0}']/step", "永久基本农田图斑"));
				if (xmlNode != null && !string.IsNullOrWhiteSpace(xmlNode.InnerText) && !string.IsNullOrWhiteSpace(xmlNode.InnerText))
				{
					this.textEdit_y.Text = xmlNode.InnerText;
				}
			}
			catch (global::System.Exception ex)
			{
				// Any load failure is only logged, and textEdit_y keeps its designer default
				// "100".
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
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(JbntbhtbSortControl));
			this.groupControl1 = new GroupControl();
			this.groupBox1 = new GroupBox();
			this.labelControl2 = new LabelControl();
			this.textEdit_y = new TextEdit();
			this.label1 = new Label();
			this.checkBox1 = new CheckBox();
			this.groupBox2 = new GroupBox();
			this.pictureEdit1 = new PictureEdit();
			((global::System.ComponentModel.ISupportInitialize)this.groupControl1).BeginInit();
			this.groupControl1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.textEdit_y.Properties).BeginInit();
			this.groupBox2.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.pictureEdit1.Properties).BeginInit();
			this.SuspendLayout();
			this.groupControl1.Controls.Add(this.groupBox1);
			this.groupControl1.Controls.Add(this.groupBox2);
			this.groupControl1.Dock = DockStyle.Fill;
			this.groupControl1.Location = new global::System.Drawing.Point(0, 0);
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new global::System.Drawing.Size(427, 307);
			this.groupControl1.TabIndex = 4;
			this.groupControl1.Text = "基本农田保护图斑";
			this.groupBox1.Controls.Add(this.labelControl2);
			this.groupBox1.Controls.Add(this.textEdit_y);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Dock = DockStyle.Top;
			this.groupBox1.Location = new global::System.Drawing.Point(2, 23);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new global::System.Drawing.Size(423, 114);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.labelControl2.Appearance.ForeColor = global::System.Drawing.Color.Blue;
			this.labelControl2.Location = new global::System.Drawing.Point(46, 80);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new global::System.Drawing.Size(348, 28);
			this.labelControl2.TabIndex = 3;
			this.labelControl2.Text = "注：基本农田保护图斑根据基本农田保护片块统一顺序编码，编码\r\n      方式从上到下，从左到右。";
			this.textEdit_y.EditValue = "100";
			this.textEdit_y.Location = new global::System.Drawing.Point(116, 18);
			this.textEdit_y.Name = "textEdit_y";
			this.textEdit_y.Size = new global::System.Drawing.Size(213, 21);
			this.textEdit_y.TabIndex = 2;
			this.label1.AutoSize = true;
			this.label1.Location = new global::System.Drawing.Point(43, 21);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(67, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "纵向范围：";
			this.checkBox1.AutoSize = true;
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = CheckState.Checked;
			this.checkBox1.Enabled = false;
			this.checkBox1.Location = new global::System.Drawing.Point(116, 48);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new global::System.Drawing.Size(194, 18);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "根据基本农田保护片块生成编号";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.groupBox2.Controls.Add(this.pictureEdit1);
			this.groupBox2.Dock = DockStyle.Bottom;
			this.groupBox2.Location = new global::System.Drawing.Point(2, 143);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new global::System.Drawing.Size(423, 162);
			this.groupBox2.TabIndex = 2;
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
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(7f, 14f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupControl1);
			this.Name = "JbntbhtbSortControl";
			base.Size = new global::System.Drawing.Size(427, 307);
			this.Load += new global::System.EventHandler(this.JbntbhtbSortControl_Load);
			((global::System.ComponentModel.ISupportInitialize)this.groupControl1).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)this.textEdit_y.Properties).EndInit();
			this.groupBox2.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)this.pictureEdit1.Properties).EndInit();
			this.ResumeLayout(false);
		}
	}
}
