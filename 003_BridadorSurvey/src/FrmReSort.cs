/*
 * Shows a fixed-size dialog with a column of icon buttons built from an XML config file under
 * XmlConfig, and swaps the editing control in the content panel when a button is clicked. The load
 * handler reads each item's name, icon file and control type name, keeping name-to-type pairs in
 * _dicCtrl. A click highlights that button and calls RefreshView, which saves the current
 * control's settings and creates the mapped type by reflection. Apply saves the current control
 * with the second argument true, and Cancel sets DialogResult.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Bridador.BaseOper;
using System.Drawing;
using System.Reflection;

namespace Bridador.Survey
{
    public partial class FrmReSort : HelpBaseForm
    {
        private BaseSortNumberControl _sortControl = null; //编号设置
        /// <summary>
        /// Name of the highlighted option, set by the first button added and by each click.
        /// </summary>
        private string _strCurType = "";
        private string _strXmlConfigPath = null;
        /// <summary>
        /// Display name to type name, from the control attribute; the first entry for a name wins.
        /// </summary>
        private Dictionary<string, string> _dicCtrl = new Dictionary<string, string>();

        public FrmReSort()
        {
            InitializeComponent();
            // Setting both limits to the designer size stops the user resizing the dialog.
            MaximumSize = MinimumSize = Size;

            // A missing file only shows a message; the form still opens, and the load handler's
            // XmlDocument.Load will throw and be reported there.
            _strXmlConfigPath = string.Format("{0}\\XmlConfig\\编号设置.xml", BaseOperate.GetMainConfigPath());
            if (!File.Exists(_strXmlConfigPath))
            {
                XtraMessageBox.Show("缺失配置：编号设置.xml");
            }

            // Shown before any option is clicked; the selected option at load never replaces it,
            // since RefreshView is only called from a click.
            _sortControl = new JbntbhpkSortControl();
            toolStripContainer_body.ContentPanel.Controls.Add(_sortControl);
        }

        private void RefreshView(string strName)
        {
            // Cleared before the lookup, so an unmapped name leaves the panel empty and
            // _sortControl unchanged.
            toolStripContainer_body.ContentPanel.Controls.Clear();

            if (!_dicCtrl.ContainsKey(strName)) return;

            try
            {
                // Looks up the configured full type name in this assembly, ignoring case, using
                // its parameterless constructor.
                object objNew = Assembly.GetExecutingAssembly().CreateInstance(_dicCtrl[strName], true, System.Reflection.BindingFlags.Default, null, null, null, null);
                if (objNew == null) DebugTool.yDebugStr("创建动态类型失败");

                if (_sortControl != null)
                {
                    // The outgoing control saves with the second argument false before it is
                    // replaced; Apply passes true.
                    _sortControl.SaveCfgInfo(_strXmlConfigPath, false);
                }

                _sortControl = objNew as BaseSortNumberControl;
                toolStripContainer_body.ContentPanel.Controls.Add(_sortControl);
            }
            catch (Exception ex)
            {
                // If creation throws, the panel stays empty while _sortControl still holds the
                // earlier control.
                DebugTool.yDebugStr(string.Format("创建动态转换类型失败: {0}", ex.Message));
            }
        }

        private void AppendImageOption(string strImageFile, string strName, bool bSel)
        {
            if (!File.Exists(strImageFile)) return;

            // Read through a stream: under Mono Image.FromFile hands the backslash path to libgdiplus unmapped.
            System.Drawing.Image imgIco = Image.FromStream(File.OpenRead(strImageFile));
            if (imgIco == null) return;

            ToolStripButton btnItem = new System.Windows.Forms.ToolStripButton();
            btnItem.Image = imgIco;
            btnItem.Margin = new System.Windows.Forms.Padding(0);
            // Fixed button size, matching no designer value; the strip's 64x64 image scaling still
            // applies to the icon.
            btnItem.Size = new System.Drawing.Size(127, 85);
            btnItem.Text = string.Format("{0}", strName);
            if (bSel)
            {
                // Only the first button added passes bSel true, so it starts highlighted and sets
                // _strCurType.
                btnItem.BackColor = System.Drawing.SystemColors.ActiveCaption;
                _strCurType = strName;
            }
            else
            {
                btnItem.BackColor = System.Drawing.SystemColors.Control;
            }
            btnItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            btnItem.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            btnItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            btnItem.Click += new System.EventHandler(this.toolStripBtn_Click);
            toolStrip_left.Items.Add(btnItem);
        }

        private void toolStripBtn_Click(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null) return;

            // Every item is cast to ToolStripButton, so the strip must only hold buttons made by
            // AppendImageOption.
            foreach (ToolStripButton btnItem in toolStrip_left.Items)
            {
                // Buttons are matched by text, so two options with the same name would both
                // highlight.
                if (btnItem.Text == btn.Text)
                {
                    btnItem.BackColor = System.Drawing.SystemColors.ActiveCaption;
                }
                else
                {
                    btnItem.BackColor = System.Drawing.SystemColors.Control;
                }
            }

            // Spaces are trimmed so the name matches the keys in _dicCtrl.
            _strCurType = btn.Text.Trim(' ');
            RefreshView(_strCurType);
        }

        private void FrmProduceAnnotation_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_strXmlConfigPath))
            {
                bool bSel = true;
                Dictionary<string, string> dicItem = new Dictionary<string, string>();
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.Load(_strXmlConfigPath);
                    XmlNodeList list = doc.SelectNodes("root/item");
                    if (list != null)
                    {
                        foreach (XmlNode node in list)
                        {
                            // A missing attribute throws here; the catch reports it and returns,
                            // so no buttons are added.
                            string strName = node.Attributes["name"].Value;
                            string strIcoFile = node.Attributes["ico"].Value;
                            string strCtrlName = node.Attributes["control"].Value;
                            if (!dicItem.ContainsKey(strName))
                            {
                                dicItem.Add(strName, strIcoFile);
                            }

                            if (!_dicCtrl.ContainsKey(strName))
                            {
                                _dicCtrl.Add(strName, strCtrlName);
                            }
                        }
                    }
                }                              
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message);
                    return;
                }

                // Icon names are relative to this folder; if it is absent no buttons appear.
                string strDir = string.Format("{0}\\XmlConfig\\Image", BaseOperate.GetMainConfigPath());
                if (Directory.Exists(strDir))
                {
                    foreach (KeyValuePair<string,string> file in dicItem)
                    {
                        string strFile = string.Format("{0}\\{1}", strDir, file.Value);
                        // Items whose icon file is missing get no button, and bSel passes to the
                        // next item that has one.
                        if (File.Exists(strFile))
                        {
                            this.AppendImageOption(strFile, file.Key, bSel);
                            bSel = false;
                        }
                    }
                }
            }
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            //保存修改
            if (_sortControl != null)
            {
                // Only the visible control saves; settings of controls already swapped out were
                // saved during the swap.
                _sortControl.SaveCfgInfo(_strXmlConfigPath, true);
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
