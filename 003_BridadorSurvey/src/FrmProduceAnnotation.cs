/*
 * A dialog that lists annotation types as image buttons on a left toolbar, shows a matching editor
 * control in the content panel, and keeps per-type text parameters in one XML configuration file.
 * Load reads the root/item entries, records each name's control type name in _dicCtrl, and appends
 * a button for each one whose icon file exists. Clicking a button sets _strCurType, and
 * RefreshView saves the outgoing control's settings before it creates the new control by
 * reflection. The parameter button loads the root/textInfo element for _strCurType into an
 * AnnParamerInfo, shows FrmParaSetting, and writes the result back by replacing that element.
 * Apply asks the current control to save; Cancel only sets DialogResult.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    public class FrmProduceAnnotation : Bridador.BaseOper.HelpBaseForm
    {
        private System.Windows.Forms.ImageList imageList_option;
        private System.Windows.Forms.ToolStripContainer toolStripContainer_body;
        private System.Windows.Forms.ToolStrip toolStrip_left;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton btn_annParamer;

        /// <summary>
        /// Control shown in the content panel. The constructor sets it to an AnnDltbControl, and
        /// RefreshView replaces it with whatever it creates by reflection, which can be null if
        /// creation fails or the object is not an AnnBaseControl.
        /// </summary>
        private AnnBaseControl _annControl = null;
        /// <summary>
        /// Name of the selected entry. It is empty until Load appends the first button, and it
        /// supplies both the "{name}注记" textInfo attribute and the parameter button caption.
        /// </summary>
        private string _strCurType = "";
        /// <summary>
        /// Set in the constructor even when the file is missing; in that case Load's doc.Load
        /// throws and its message box shows the error.
        /// </summary>
        private string _strXmlConfigPath = null;

        /// <summary>
        /// Maps each item's name attribute to its control attribute, the type name given to
        /// CreateInstance. When names repeat, the first entry wins.
        /// </summary>
        private Dictionary<string, string> _dicCtrl = new Dictionary<string, string>();

        private System.ComponentModel.IContainer components = null;

        public FrmProduceAnnotation()
        {
            InitializeComponent();
            // Pinning both limits to the designer size stops the user from resizing the form.
            this.MaximumSize = this.MinimumSize = this.Size;
            _strXmlConfigPath = string.Format("{0}\\XmlConfig\\注记设置.xml", Bridador.BaseOper.BaseOperate.GetMainConfigPath());
            if (!System.IO.File.Exists(_strXmlConfigPath))
            {
                XtraMessageBox.Show("缺失配置：注记设置.xml");
            }

            // The initial control does not come from _dicCtrl, and Load later highlights the first
            // button without calling RefreshView, so this control stays in view until the user
            // clicks a button.
            _annControl = new AnnDltbControl();
            this.toolStripContainer_body.ContentPanel.Controls.Add(_annControl);
        }

        #region formMethod
        /// <summary>
        /// The panel is cleared before the name is checked, so an unknown name leaves the panel
        /// empty while _annControl still points to the previous control. The outgoing control must
        /// save before the field is overwritten, or its edits are lost.
        /// </summary>
        private void RefreshView(string strName)
        {
            this.toolStripContainer_body.ContentPanel.Controls.Clear();
            if (!_dicCtrl.ContainsKey(strName))
            {
                return;
            }
            try
            {
                // The type is looked up in the executing assembly, ignoring case. Exceptions from
                // resolving or constructing it are caught below and only written to the debug log.
                object obj = Assembly.GetExecutingAssembly().CreateInstance(_dicCtrl[strName], true);
                if (obj == null)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr("创建动态类型失败");
                }
                //WriteCurCfgInfo
                if (_annControl != null && !string.IsNullOrWhiteSpace(_strCurType))
                {
                    // Saves with false, unlike Apply, which passes true.
                    _annControl.SaveCfgInfo(_strXmlConfigPath, false);
                }
                _annControl = obj as AnnBaseControl;
                this.toolStripContainer_body.ContentPanel.Controls.Add(_annControl);
            }
            catch (Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("创建动态转换类型失败: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds a 127x85 button with the image above the text. When bSel is true it highlights
        /// the button and makes it the current type, but it does not swap the control.
        /// </summary>
        private void AppendImageOption(string strImageFile, string strName,bool bSel)
        {
            if(!System.IO.File.Exists(strImageFile))
            {
                return;
            }
            // The stream stays open while the image is in use (Image.FromFile under Mono hands the
            // backslash path to libgdiplus unmapped).
            System.Drawing.Image image = System.Drawing.Image.FromStream(System.IO.File.OpenRead(strImageFile));
            if (image == null)
            {
                return;
            }
            ToolStripButton btn = new ToolStripButton();
            btn.Image = image;
            btn.Margin = new Padding(0);
            btn.Size = new System.Drawing.Size(127, 85);
            btn.Text = string.Format("{0}", strName);
            if (bSel)
            {
                btn.BackColor = System.Drawing.SystemColors.ActiveCaption;
                _strCurType = strName;
                this.btn_annParamer.Text = string.Format("{0}注记参数", _strCurType);
            }
            else
            {
                btn.BackColor = System.Drawing.SystemColors.Control;
            }
            btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            btn.TextDirection = ToolStripTextDirection.Horizontal;
            btn.TextImageRelation = TextImageRelation.ImageAboveText;
            btn.Click += this.toolStripBtn_Click;
            toolStrip_left.Items.Add(btn);
        }
        #endregion

        #region event
        /// <summary>
        /// Highlights every toolbar item whose text equals the clicked one and resets all the
        /// others. _strCurType already holds the new name when RefreshView runs, so RefreshView's
        /// non-blank check tests the new name while the save still goes to the outgoing control.
        /// </summary>
        private void toolStripBtn_Click(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null)
            {
                return;
            }
            foreach (ToolStripButton itm in toolStrip_left.Items)
            {
                if (itm.Text == btn.Text)
                {
                    itm.BackColor = System.Drawing.SystemColors.ActiveCaption;
                }
                else
                {
                    itm.BackColor = System.Drawing.SystemColors.Control;
                }
            }
            _strCurType = btn.Text.Trim(new char[] { ' ' });
            this.RefreshView(_strCurType);
            this.btn_annParamer.Text = string.Format("{0}注记参数", _strCurType);
        }

        /// <summary>
        /// If any item lacks a name, ico or control attribute, reading it throws. The catch then
        /// shows the message and returns before any button is added.
        /// </summary>
        private void FrmProduceAnnotation_Load(object sender, EventArgs e)
        {
            //处理参数配置文件
            if (!string.IsNullOrWhiteSpace(_strXmlConfigPath))
            {
                bool bFirstLoad = true;
                Dictionary<string, string> dicImg = new Dictionary<string, string>();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver, DTDs and external entities referenced by the file are
                    // not fetched.
                    doc.XmlResolver = null;
                    doc.Load(_strXmlConfigPath);
                    XmlNodeList list = doc.SelectNodes("root/item");
                    if (list != null)
                    {
                        foreach (XmlNode item in list)
                        {
                            string strKey = item.Attributes["name"].Value;
                            string strFile = item.Attributes["ico"].Value;
                            string strCtrl = item.Attributes["control"].Value;
                            if (!dicImg.ContainsKey(strKey))
                            {
                                dicImg.Add(strKey, strFile);
                            }
                            if (!_dicCtrl.ContainsKey(strKey))
                            {
                                _dicCtrl.Add(strKey, strCtrl);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message);
                    return;
                }
                // Only the first appended button is selected. For example, with items A (icon
                // missing), B and C, buttons B and C are added and B is selected, because
                // bFirstLoad turns false only after a button is appended.
                string strImagePath = string.Format("{0}\\XmlConfig\\Image", Bridador.BaseOper.BaseOperate.GetMainConfigPath());
                if (System.IO.Directory.Exists(strImagePath))
                {
                    foreach (KeyValuePair<string, string> kvp in dicImg)
                    {
                        string strFile = string.Format("{0}\\{1}", strImagePath, kvp.Value);
                        if (System.IO.File.Exists(strFile))
                        {
                            this.AppendImageOption(strFile, kvp.Key, bFirstLoad);
                            bFirstLoad = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pre-fills the dialog only when a stored entry exists. On OK, each public property of the
        /// result becomes a name/value pair, and a null value formats as an empty string. The
        /// property names become the child element names that getTextInfoFromCfg matches back.
        /// </summary>
        private void simpleButton3_Click(object sender, EventArgs e)
        {
            FrmParaSetting fm = new FrmParaSetting();
            Bridador.ToolOper.AnnParamerInfo tmp = getTextInfoFromCfg(_strCurType);
            if (tmp != null)
            {
                fm.setAnnParamerInfo(tmp);
            }
            if (fm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AnnParamerInfo info = fm._info;
                Dictionary<string, string> dicInfo = new Dictionary<string, string>();
                PropertyInfo[] pInfo = info.GetType().GetProperties();
                foreach (PropertyInfo item in pInfo)
                {
                    string strValue = string.Format("{0}", item.GetValue(info, null));
                    dicInfo.Add(item.Name, strValue);
                }
                this.setTextInfoToCfg(_strCurType, dicInfo);
            }
        }

        /// <summary>
        /// Replaces the whole textInfo element for the current type. The old element is removed and
        /// a new one is appended to the same parent, so it moves to the end. A null dicInfo just
        /// deletes the entry. If the file is missing, nothing happens.
        /// </summary>
        private void setTextInfoToCfg(string strName,Dictionary<string,string> dicInfo)
        {
            if (_annControl == null)
            {
                XtraMessageBox.Show("界面未初始化！");
            }
            else if (!string.IsNullOrWhiteSpace(_strXmlConfigPath) && System.IO.File.Exists(_strXmlConfigPath))
            {
                try
                {
                    XmlNode toAppend = null;
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(_strXmlConfigPath);
                    // For example, if _strCurType is "X", this selects root/textInfo[@name='X注记'],
                    // and only the first match is replaced.
                    XmlNode el = doc.SelectSingleNode(string.Format("root/textInfo[@name='{0}注记']", _strCurType));
                    if (el != null)//节点存在，移除，以便后面添加
                    {
                        toAppend = el.ParentNode;
                        toAppend.RemoveChild(el);
                    }
                    else//节点不存在，置父节点为根
                    {
                        toAppend = doc.DocumentElement;
                    }
                    if (dicInfo != null)
                    {
                        XmlNode parentNode = doc.CreateNode(XmlNodeType.Element, "textInfo", null);
                        XmlAttribute xa = doc.CreateAttribute("name");
                        xa.Value = string.Format("{0}注记", _strCurType);
                        parentNode.Attributes.Append(xa);
                        foreach (KeyValuePair<string, string> kvp in dicInfo)
                        {
                            XmlNode node = doc.CreateNode(XmlNodeType.Element, kvp.Key, null);
                            node.InnerText = kvp.Value;
                            parentNode.AppendChild(node);
                        }
                        toAppend.AppendChild(parentNode);
                    }
                    doc.Save(_strXmlConfigPath);
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing, no matching element exists, the element has no
        /// children, or parsing fails. Duplicate child names keep the first value.
        /// </summary>
        private AnnParamerInfo getTextInfoFromCfg(string strName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(_strXmlConfigPath) && System.IO.File.Exists(_strXmlConfigPath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(_strXmlConfigPath);
                    XmlNode el = doc.SelectSingleNode(string.Format("root/textInfo[@name='{0}注记']", _strCurType));
                    if (el == null)
                    {
                        return null;
                    }
                    var itms = el.ChildNodes;
                    foreach (XmlNode item in itms)
                    {
                        if (!dic.ContainsKey(item.Name))
                        {
                            dic.Add(item.Name, item.InnerText);
                        }
                    }
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message);
                    return null;
                }
            }
            // Float and int properties are parsed, and a failed parse leaves the value set by
            // AnnParamerInfo's constructor. Every other matched property gets the raw string.
            // Properties with no matching child are left untouched.
            if (dic.Count > 0)
            {
                AnnParamerInfo info = new AnnParamerInfo();
                PropertyInfo[] pInfo = info.GetType().GetProperties();
                foreach (var item in pInfo)
                {
                    if (dic.ContainsKey(item.Name))
                    {
                        if (item.PropertyType == typeof(float))
                        {
                            float fValue = 0;
                            // float.TryParse uses the current culture. For example, "12.5" sets
                            // 12.5f and "abc" leaves the default.
                            if (float.TryParse(dic[item.Name], out fValue))
                            {
                                item.SetValue(info, fValue, null);
                            }
                        }
                        else if(item.PropertyType == typeof(int))
                        {
                            int iX = 0;
                            if (int.TryParse(dic[item.Name], out iX))
                            {
                                item.SetValue(info, iX, null);
                            }
                        }
                        else
                        {
                            item.SetValue(info, dic[item.Name], null);
                        }
                    }
                }
                return info;
            }
            return null;
        }
        /// <summary>
        /// Apply saves with true and keeps the dialog open. It does nothing if the current control
        /// is null.
        /// </summary>
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            if (_annControl != null)
            {
                _annControl.SaveCfgInfo(_strXmlConfigPath, true);
            }
        }

        /// <summary>
        /// When the form is shown modally, setting DialogResult closes it.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The parameter button is wired to simpleButton3_Click here, and Load is hooked here, so
        /// Load runs after the constructor has already added the initial control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmProduceAnnotation));
            this.imageList_option = new System.Windows.Forms.ImageList(this.components);
            this.toolStripContainer_body = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip_left = new System.Windows.Forms.ToolStrip();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.btn_annParamer = new DevExpress.XtraEditors.SimpleButton();
            this.toolStripContainer_body.LeftToolStripPanel.SuspendLayout();
            this.toolStripContainer_body.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList_option
            // 
            this.imageList_option.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_option.ImageStream")));
            this.imageList_option.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_option.Images.SetKeyName(0, "公交车.PNG");
            // 
            // toolStripContainer_body
            // 
            this.toolStripContainer_body.ContentPanel.Size = new System.Drawing.Size(541, 283);
            this.toolStripContainer_body.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStripContainer_body.LeftToolStripPanel.Controls.Add(this.toolStrip_left);
            this.toolStripContainer_body.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer_body.Name = "toolStripContainer_body";
            this.toolStripContainer_body.Size = new System.Drawing.Size(566, 308);
            this.toolStripContainer_body.TabIndex = 1;
            this.toolStripContainer_body.Text = "toolStripContainer1";
            // 
            // toolStrip_left
            // 
            this.toolStrip_left.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip_left.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip_left.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip_left.ImageScalingSize = new System.Drawing.Size(64, 64);
            this.toolStrip_left.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_left.Name = "toolStrip_left";
            this.toolStrip_left.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip_left.Size = new System.Drawing.Size(25, 283);
            this.toolStrip_left.Stretch = true;
            this.toolStrip_left.TabIndex = 0;
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(435, 316);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(119, 23);
            this.simpleButton1.TabIndex = 2;
            this.simpleButton1.Text = "取消";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(310, 316);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(119, 23);
            this.simpleButton2.TabIndex = 3;
            this.simpleButton2.Text = "应用";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // btn_annParamer
            // 
            this.btn_annParamer.Location = new System.Drawing.Point(185, 316);
            this.btn_annParamer.Name = "btn_annParamer";
            this.btn_annParamer.Size = new System.Drawing.Size(119, 23);
            this.btn_annParamer.TabIndex = 4;
            this.btn_annParamer.Text = "注记符号参数设置";
            this.btn_annParamer.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // FrmProduceAnnotation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 349);
            this.Controls.Add(this.btn_annParamer);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.toolStripContainer_body);
            this.MinimizeBox = false;
            this.Name = "FrmProduceAnnotation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "注记生成";
            this.Load += new System.EventHandler(this.FrmProduceAnnotation_Load);
            this.toolStripContainer_body.LeftToolStripPanel.ResumeLayout(false);
            this.toolStripContainer_body.LeftToolStripPanel.PerformLayout();
            this.toolStripContainer_body.ResumeLayout(false);
            this.toolStripContainer_body.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
