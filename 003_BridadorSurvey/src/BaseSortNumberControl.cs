/*
 * Base user control for one map layer's numbering settings. Subclasses override SaveCfgInfo and
 * pass their values to Save. Save finds root/item whose sfcls attribute equals the node name,
 * replaces all of that item's children with position, length and step elements in that order, and
 * writes the file back. Failures are always logged, and are shown in a message box only when bMsg
 * is true.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
	public class BaseSortNumberControl : XtraUserControl
	{
		/// <summary>
		/// Null in the base; each subclass in this document sets it in its constructor.
		/// </summary>
		public string LayerName = null;

		private IContainer components = null;

		public BaseSortNumberControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base version does nothing, so a control that does not override it saves nothing.
		/// </summary>
		public virtual void SaveCfgInfo(string strPath, bool bMsg)
		{
		}

		protected void Save(string strPath, string strNodeName, string strStartPos, string strLength, string strStep, bool bMsg)
		{
			// A blank path or a missing file makes Save return silently, even when bMsg is true.
			if (!string.IsNullOrWhiteSpace(strPath) && System.IO.File.Exists(strPath))
			{
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.Load(strPath);
					XmlNode xmlNode = xmlDocument.SelectSingleNode(string.Format("root/item[@sfcls='{0}']", strNodeName));
					if (xmlNode == null)
					{
						if (bMsg)
						{
							XtraMessageBox.Show("配置文件错误！");
						}
					}
					else
					{
						int num = xmlNode.ChildNodes.Count;
						// Removing from the last index down keeps the remaining indices valid
						// while the collection shrinks.
						for (int num2 = num - 1; num2 >= 0; num2--)
						{
							xmlNode.RemoveChild(xmlNode.ChildNodes[num2]);
						}
						XmlNode xmlNode2 = xmlDocument.CreateNode(XmlNodeType.Element, "position", null);
						xmlNode2.InnerText = strStartPos;
						xmlNode.AppendChild(xmlNode2);
						XmlNode xmlNode3 = xmlDocument.CreateNode(XmlNodeType.Element, "length", null);
						xmlNode3.InnerText = strLength;
						xmlNode.AppendChild(xmlNode3);
						XmlNode xmlNode4 = xmlDocument.CreateNode(XmlNodeType.Element, "step", null);
						xmlNode4.InnerText = strStep;
						xmlNode.AppendChild(xmlNode4);
						xmlDocument.Save(strPath);
						if (bMsg)
						{
							XtraMessageBox.Show("设置成功！");
						}
					}
				}
				catch (Exception ex)
				{
					if (bMsg)
					{
						XtraMessageBox.Show(ex.Message);
					}
					DebugTool.yDebugStr(ex.Message);
				}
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
			components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
