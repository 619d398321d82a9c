/*
 * Shows a dialog that loads, edits and saves a fixed set of rounding and threshold options, kept
 * as attributes on one root element of an XML file under the main config folder. On load, the file
 * (if present) fills the private fields, and the fields then fill the check boxes, the text box
 * and two radio groups. Saving copies the controls back into the fields and writes every field to
 * the same file. Each radio group stands for a pair of flag fields, so two booleans map to one
 * three-way choice. The path is built only in the Load handler, so saving depends on the form
 * having loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
	public class FrmSetCalAreaPara : XtraForm
	{
		/// <summary>
		/// Full path of the settings XML. It stays empty until the Load handler builds it, and the
		/// OK handler writes to it.
		/// </summary>
		private string m_strParmPath = "";

		private bool m_bIsAddDots = false;

		/// <summary>
		/// Value shown in txtMaxLen. It stays 0.0 when the attribute is missing or fails to parse,
		/// because TryParse writes 0 on failure.
		/// </summary>
		private double m_dMaxLen = 0.0;

		private bool m_bIsSave3Gauss = false;

		/// <summary>
		/// Together with m_bIsSave8AreaEff, this encodes the radioGroupTxArea choice. The OK
		/// handler never sets both to true.
		/// </summary>
		private bool m_bIsSave8Area = false;

		private bool m_bIsSave8AreaEff = false;

		private bool m_bIsSave8Parm = false;

		private bool m_bIsSave8SingleArea = false;

		/// <summary>
		/// Together with m_bIsSave8MidEff, this encodes the radioGroupEBf choice in the same way as
		/// the area pair.
		/// </summary>
		private bool m_bIsSave8Mid = false;

		private bool m_bIsSave8MidEff = false;

		private bool m_bIsSave8BL = false;

		private bool m_bIsSave6BL = false;

		private CheckEdit checkEditIsAddDots;

		private CheckEdit checkEditIsSave3Gauss;

		private CheckEdit checkEditbIsSave6BL;

		private LabelControl labelControl1;

		private SimpleButton btnCancel;

		private SimpleButton btnOK;

		private TextEdit txtMaxLen;

		private CheckEdit checkEditbIsSave8BL;

		private CheckEdit checkEditbIsSave8Parm;

		private CheckEdit checkEditbIsSave8SingleArea;

		private GroupBox groupBox1;

		private RadioGroup radioGroupEBf;

		private GroupBox groupBox2;

		private RadioGroup radioGroupTxArea;

		private GroupBox groupBox3;

		private GroupBox groupBox4;

		private IContainer components = null;

		public FrmSetCalAreaPara()
		{
			InitializeComponent();
		}

		private void FrmSetCalAreaPara_Load(object sender, EventArgs e)
		{
			txtMaxLen.Text = "0";
			string text = $"{Bridador.BaseOper.BaseOperate.GetMainConfigPath()}\\landtool\\ToolBox";
			// The file name is fixed. When neither the file nor its folder exists, the folder is
			// created below so that the later save has somewhere to write.
			m_strParmPath = $"{text}\\椭球面积计算参数设置.xml";
			if (System.IO.File.Exists(m_strParmPath))
			{
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				xmlDocument.Load(m_strParmPath);
				// A bare name selects the root element only if the root has this name. Otherwise
				// every field keeps its default (false or 0.0).
				System.Xml.XmlNode xmlNode = xmlDocument.SelectSingleNode("CalcEllipseSettingCls");
				if (xmlNode != null && xmlNode.Attributes != null)
				{
					// Each attribute is optional, and a missing one leaves its field unchanged. A
					// value that TryParse rejects resets the field to false or 0. bool.TryParse
					// ignores case, so the lowercase "true" written on save reads back correctly.
					if (xmlNode.Attributes["bIsAddDots"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsAddDots"].Value, out m_bIsAddDots);
					}
					if (xmlNode.Attributes["dMaxLen"] != null)
					{
						double.TryParse(xmlNode.Attributes["dMaxLen"].Value, out m_dMaxLen);
					}
					if (xmlNode.Attributes["bIsSave3Gauss"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave3Gauss"].Value, out m_bIsSave3Gauss);
					}
					if (xmlNode.Attributes["bIsSave8Area"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8Area"].Value, out m_bIsSave8Area);
					}
					if (xmlNode.Attributes["bIsSave8AreaEff"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8AreaEff"].Value, out m_bIsSave8AreaEff);
					}
					if (xmlNode.Attributes["bIsSave8SingleArea"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8SingleArea"].Value, out m_bIsSave8SingleArea);
					}
					if (xmlNode.Attributes["bIsSave8Parm"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8Parm"].Value, out m_bIsSave8Parm);
					}
					if (xmlNode.Attributes["bIsSave8Mid"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8Mid"].Value, out m_bIsSave8Mid);
					}
					if (xmlNode.Attributes["bIsSave8MidEff"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8MidEff"].Value, out m_bIsSave8MidEff);
					}
					if (xmlNode.Attributes["bIsSave8BL"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave8BL"].Value, out m_bIsSave8BL);
					}
					if (xmlNode.Attributes["bIsSave6BL"] != null)
					{
						bool.TryParse(xmlNode.Attributes["bIsSave6BL"].Value, out m_bIsSave6BL);
					}
				}
			}
			else if (!System.IO.Directory.Exists(text))
			{
				System.IO.Directory.CreateDirectory(text);
			}
			// Setting Checked raises checkEditIsAddDots_CheckedChanged only when the value
			// changes. A loaded true therefore enables txtMaxLen, while false leaves it disabled
			// as the designer set it.
			checkEditIsAddDots.Checked = m_bIsAddDots;
			txtMaxLen.Text = m_dMaxLen.ToString();
			checkEditIsSave3Gauss.Checked = m_bIsSave3Gauss;
			// Maps the flag pair to a radio index, and the first true flag wins. For example, both
			// true gives index 0, and both false gives index 2.
			if (m_bIsSave8Area)
			{
				radioGroupTxArea.SelectedIndex = 0;
			}
			else if (m_bIsSave8AreaEff)
			{
				radioGroupTxArea.SelectedIndex = 1;
			}
			else
			{
				radioGroupTxArea.SelectedIndex = 2;
			}
			checkEditbIsSave8Parm.Checked = m_bIsSave8Parm;
			checkEditbIsSave8SingleArea.Checked = m_bIsSave8SingleArea;
			if (m_bIsSave8Mid)
			{
				radioGroupEBf.SelectedIndex = 0;
			}
			else if (m_bIsSave8MidEff)
			{
				radioGroupEBf.SelectedIndex = 1;
			}
			else
			{
				radioGroupEBf.SelectedIndex = 2;
			}
			checkEditbIsSave8BL.Checked = m_bIsSave8BL;
			checkEditbIsSave6BL.Checked = m_bIsSave6BL;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			m_bIsAddDots = checkEditIsAddDots.Checked;
			// A failed parse sets m_dMaxLen to 0, so an empty box saves "0". The RegEx mask limits
			// typing to digits with a dot.
			double.TryParse(txtMaxLen.Text, out m_dMaxLen);
			m_bIsSave3Gauss = checkEditIsSave3Gauss.Checked;
			// This is the inverse of the load mapping. Index 0 sets only m_bIsSave8Area, index 1
			// sets only m_bIsSave8AreaEff, and any other index clears both.
			if (radioGroupTxArea.SelectedIndex == 0)
			{
				m_bIsSave8Area = true;
				m_bIsSave8AreaEff = false;
			}
			else if (radioGroupTxArea.SelectedIndex == 1)
			{
				m_bIsSave8Area = false;
				m_bIsSave8AreaEff = true;
			}
			else
			{
				m_bIsSave8Area = false;
				m_bIsSave8AreaEff = false;
			}
			m_bIsSave8Parm = checkEditbIsSave8Parm.Checked;
			m_bIsSave8SingleArea = checkEditbIsSave8SingleArea.Checked;
			if (radioGroupEBf.SelectedIndex == 0)
			{
				m_bIsSave8Mid = true;
				m_bIsSave8MidEff = false;
			}
			else if (radioGroupEBf.SelectedIndex == 1)
			{
				m_bIsSave8Mid = false;
				m_bIsSave8MidEff = true;
			}
			else
			{
				m_bIsSave8Mid = false;
				m_bIsSave8MidEff = false;
			}
			m_bIsSave8BL = checkEditbIsSave8BL.Checked;
			m_bIsSave6BL = checkEditbIsSave6BL.Checked;
			try
			{
				// A new file gets a GB2312 XML declaration and a single root element carrying all
				// eleven attributes.
				if (!System.IO.File.Exists(m_strParmPath))
				{
					System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
					System.Xml.XmlDeclaration newChild = xmlDocument.CreateXmlDeclaration("1.0", "GB2312", null);
					xmlDocument.AppendChild(newChild);
					System.Xml.XmlElement xmlElement = xmlDocument.CreateElement("CalcEllipseSettingCls");
					xmlElement.SetAttribute("bIsAddDots", m_bIsAddDots.ToString().ToLower());
					xmlElement.SetAttribute("dMaxLen", m_dMaxLen.ToString());
					xmlElement.SetAttribute("bIsSave3Gauss", m_bIsSave3Gauss.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8Area", m_bIsSave8Area.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8AreaEff", m_bIsSave8AreaEff.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8Parm", m_bIsSave8Parm.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8SingleArea", m_bIsSave8SingleArea.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8Mid", m_bIsSave8Mid.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8MidEff", m_bIsSave8MidEff.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave8BL", m_bIsSave8BL.ToString().ToLower());
					xmlElement.SetAttribute("bIsSave6BL", m_bIsSave6BL.ToString().ToLower());
					xmlDocument.AppendChild(xmlElement);
					xmlDocument.Save(m_strParmPath);
				}
				else
				{
					System.Xml.XmlDocument xmlDocument2 = new System.Xml.XmlDocument();
					xmlDocument2.Load(m_strParmPath);
					// Updates the attributes on the existing root in place, so any other content
					// in the file is kept. If no root element matches, nothing is written.
					System.Xml.XmlNode xmlNode = xmlDocument2.SelectSingleNode("CalcEllipseSettingCls");
					System.Xml.XmlElement xmlElement2 = xmlNode as System.Xml.XmlElement;
					if (xmlElement2 != null)
					{
						xmlElement2.SetAttribute("bIsAddDots", m_bIsAddDots.ToString().ToLower());
						xmlElement2.SetAttribute("dMaxLen", m_dMaxLen.ToString());
						xmlElement2.SetAttribute("bIsSave3Gauss", m_bIsSave3Gauss.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8Area", m_bIsSave8Area.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8AreaEff", m_bIsSave8AreaEff.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8Parm", m_bIsSave8Parm.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8SingleArea", m_bIsSave8SingleArea.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8Mid", m_bIsSave8Mid.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8MidEff", m_bIsSave8MidEff.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave8BL", m_bIsSave8BL.ToString().ToLower());
						xmlElement2.SetAttribute("bIsSave6BL", m_bIsSave6BL.ToString().ToLower());
						xmlDocument2.Save(m_strParmPath);
					}
				}
			}
			catch (Exception ex)
			{
				// Any load, parse or save error is logged and reported, and the success message is
				// skipped. In both outcomes the form stays open, because this handler neither
				// closes it nor sets DialogResult.
				Bridador.BaseOper.DebugTool.yDebugStr(ex.Message);
				XtraMessageBox.Show("设置失败！");
				return;
			}
			XtraMessageBox.Show("设置成功！");
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Setting the dialog result lets a caller of ShowDialog tell Cancel apart from closing
			// the window another way.
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Keeps txtMaxLen editable only while checkEditIsAddDots is checked.
		/// </summary>
		private void checkEditIsAddDots_CheckedChanged(object sender, EventArgs e)
		{
			if (checkEditIsAddDots.Checked)
			{
				txtMaxLen.Enabled = true;
			}
			else
			{
				txtMaxLen.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the designer's component container, if one was created, before the base
			// form disposes its controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires the Load, Click and CheckedChanged handlers.
		/// It adds three items to each radio group, in the order the index mappings in the Load and
		/// OK handlers assume.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkEditIsAddDots = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditIsSave3Gauss = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditbIsSave6BL = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.txtMaxLen = new DevExpress.XtraEditors.TextEdit();
			this.checkEditbIsSave8BL = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditbIsSave8Parm = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditbIsSave8SingleArea = new DevExpress.XtraEditors.CheckEdit();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioGroupEBf = new DevExpress.XtraEditors.RadioGroup();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioGroupTxArea = new DevExpress.XtraEditors.RadioGroup();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.checkEditIsAddDots.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditIsSave3Gauss.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave6BL.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMaxLen.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8BL.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8Parm.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8SingleArea.Properties)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupEBf.Properties)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupTxArea.Properties)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkEditIsAddDots
			// 
			this.checkEditIsAddDots.Location = new System.Drawing.Point(6, 21);
			this.checkEditIsAddDots.Name = "checkEditIsAddDots";
			this.checkEditIsAddDots.Properties.Caption = "插点";
			this.checkEditIsAddDots.Size = new System.Drawing.Size(93, 19);
			this.checkEditIsAddDots.TabIndex = 0;
			this.checkEditIsAddDots.CheckedChanged += new System.EventHandler(this.checkEditIsAddDots_CheckedChanged);
			// 
			// checkEditIsSave3Gauss
			// 
			this.checkEditIsSave3Gauss.Location = new System.Drawing.Point(6, 188);
			this.checkEditIsSave3Gauss.Name = "checkEditIsSave3Gauss";
			this.checkEditIsSave3Gauss.Properties.Caption = "传入的高斯坐标保留四位";
			this.checkEditIsSave3Gauss.Size = new System.Drawing.Size(240, 19);
			this.checkEditIsSave3Gauss.TabIndex = 1;
			// 
			// checkEditbIsSave6BL
			// 
			this.checkEditbIsSave6BL.Location = new System.Drawing.Point(6, 218);
			this.checkEditbIsSave6BL.Name = "checkEditbIsSave6BL";
			this.checkEditbIsSave6BL.Properties.Caption = "反解变换的2个结果B、L 经纬度数据转化为秒并保留6位";
			this.checkEditbIsSave6BL.Size = new System.Drawing.Size(345, 19);
			this.checkEditbIsSave6BL.TabIndex = 3;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(25, 51);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(108, 14);
			this.labelControl1.TabIndex = 4;
			this.labelControl1.Text = "插点的阈值（米）：";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(584, 379);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "取消";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(503, 379);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "保存";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtMaxLen
			// 
			this.txtMaxLen.EditValue = "";
			this.txtMaxLen.Enabled = false;
			this.txtMaxLen.Location = new System.Drawing.Point(139, 48);
			this.txtMaxLen.Name = "txtMaxLen";
			this.txtMaxLen.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
			this.txtMaxLen.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtMaxLen.Size = new System.Drawing.Size(125, 21);
			this.txtMaxLen.TabIndex = 14;
			// 
			// checkEditbIsSave8BL
			// 
			this.checkEditbIsSave8BL.Location = new System.Drawing.Point(6, 21);
			this.checkEditbIsSave8BL.Name = "checkEditbIsSave8BL";
			this.checkEditbIsSave8BL.Properties.Caption = "反解变换的2个结果B、L保留8位小数";
			this.checkEditbIsSave8BL.Size = new System.Drawing.Size(316, 19);
			this.checkEditbIsSave8BL.TabIndex = 16;
			// 
			// checkEditbIsSave8Parm
			// 
			this.checkEditbIsSave8Parm.Location = new System.Drawing.Point(6, 48);
			this.checkEditbIsSave8Parm.Name = "checkEditbIsSave8Parm";
			this.checkEditbIsSave8Parm.Properties.Caption = "面积计算的参数(A、B、C、D、E)保留8位小数";
			this.checkEditbIsSave8Parm.Size = new System.Drawing.Size(303, 19);
			this.checkEditbIsSave8Parm.TabIndex = 17;
			// 
			// checkEditbIsSave8SingleArea
			// 
			this.checkEditbIsSave8SingleArea.Location = new System.Drawing.Point(6, 75);
			this.checkEditbIsSave8SingleArea.Name = "checkEditbIsSave8SingleArea";
			this.checkEditbIsSave8SingleArea.Properties.Caption = "面积计算的单圈计算结果保留8位小数";
			this.checkEditbIsSave8SingleArea.Size = new System.Drawing.Size(316, 19);
			this.checkEditbIsSave8SingleArea.TabIndex = 18;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioGroupEBf);
			this.groupBox1.Location = new System.Drawing.Point(6, 76);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 101);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "中间过程变量（E、Bf）";
			// 
			// radioGroupEBf
			// 
			this.radioGroupEBf.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radioGroupEBf.Location = new System.Drawing.Point(3, 18);
			this.radioGroupEBf.Name = "radioGroupEBf";
			this.radioGroupEBf.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
			this.radioGroupEBf.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupEBf.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "保留8位小数"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "保留小数点后8位有效数字"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "不做处理")});
			this.radioGroupEBf.Size = new System.Drawing.Size(290, 80);
			this.radioGroupEBf.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioGroupTxArea);
			this.groupBox2.Location = new System.Drawing.Point(6, 248);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(296, 101);
			this.groupBox2.TabIndex = 22;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "面积计算的多个梯形面积";
			// 
			// radioGroupTxArea
			// 
			this.radioGroupTxArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radioGroupTxArea.Location = new System.Drawing.Point(3, 18);
			this.radioGroupTxArea.Name = "radioGroupTxArea";
			this.radioGroupTxArea.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
			this.radioGroupTxArea.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupTxArea.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "保留8位小数"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "保留小数点后8位有效数字"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "不做处理")});
			this.radioGroupTxArea.Size = new System.Drawing.Size(290, 80);
			this.radioGroupTxArea.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.checkEditIsAddDots);
			this.groupBox3.Controls.Add(this.groupBox2);
			this.groupBox3.Controls.Add(this.checkEditIsSave3Gauss);
			this.groupBox3.Controls.Add(this.groupBox1);
			this.groupBox3.Controls.Add(this.checkEditbIsSave6BL);
			this.groupBox3.Controls.Add(this.labelControl1);
			this.groupBox3.Controls.Add(this.txtMaxLen);
			this.groupBox3.Location = new System.Drawing.Point(2, 3);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(355, 364);
			this.groupBox3.TabIndex = 23;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "计算中的取位及要求（国家要求）";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.checkEditbIsSave8BL);
			this.groupBox4.Controls.Add(this.checkEditbIsSave8Parm);
			this.groupBox4.Controls.Add(this.checkEditbIsSave8SingleArea);
			this.groupBox4.Location = new System.Drawing.Point(357, 3);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(309, 364);
			this.groupBox4.TabIndex = 24;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "计算中的取位及要求（辅助设置）";
			// 
			// FrmSetCalAreaPara
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(673, 409);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetCalAreaPara";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "设置椭球面积计算参数";
			this.Load += new System.EventHandler(this.FrmSetCalAreaPara_Load);
			((System.ComponentModel.ISupportInitialize)(this.checkEditIsAddDots.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditIsSave3Gauss.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave6BL.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMaxLen.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8BL.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8Parm.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditbIsSave8SingleArea.Properties)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.radioGroupEBf.Properties)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.radioGroupTxArea.Properties)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
