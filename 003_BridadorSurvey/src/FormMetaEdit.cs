/*
 * Loads a metadata XML file, shows it as a two-column tree of element names and values, lets the
 * user edit leaf values in place, and writes the edited document back to the same path. On load
 * the form picks a default file, adds the two columns, then FillTreeList validates the file, keeps
 * the parsed document in m_XmlDocument and mirrors every element into a tree node whose Tag points
 * at that XmlNode. Editors attached on mouse clicks write straight into the XmlNode's InnerText;
 * the tree cell is refreshed from the XML when focus moves away. Saving just serializes
 * m_XmlDocument, so the tree and the document must stay paired node for node.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
    /// <summary>
    /// 元数据编辑
    /// </summary>
    public partial class FormMetaEdit : FormBase
    {
        /// <summary>
        /// Parsed document whose nodes are referenced by every tree node's Tag and written to disk
        /// on save; null until a file loads, and replaced only when a new file passes validation.
        /// </summary>
        private XmlDocument m_XmlDocument = null;
        /// <summary>
        /// Each name must exist as a direct child element of the root for IsXmlLegal to accept a
        /// file; a file lacking any one of them is rejected.
        /// </summary>
        private readonly string[] m_ArrayXmlNecessaryNodeName =
        {
            "标识信息",
            "数据质量信息",
            "空间参照系统信息",
            "内容信息",
            "分发信息",
            "MD_元数据"
        };
        /// <summary>
        /// Both captions also serve as column field names and are compared against the hit column
        /// in the mouse handler, so changing one changes how clicks are recognized.
        /// </summary>
        private readonly string m_StrTreeListFirColumnCaption = "元数据项";
        private readonly string m_StrTreeListSecColumnCaption = "值";
        /// <summary>
        /// Name of the editing template under the main config folder's template subfolder, read by
        /// GetComboBoxListDic for drop-down choices.
        /// </summary>
        private readonly string m_StrMetaEditXmlFileName = "第三次土地调查成果元数据编辑.xml";

        /// <summary>
        /// Node that had focus before the current one, kept so its value cell can be refreshed from
        /// its XML when focus leaves it.
        /// </summary>
        private TreeListNode m_FocusedNode = null;
        /// <summary>
        /// Substrings of node names whose value cells, and the value cells of all their
        /// descendants, are locked by GetEditableInfo.
        /// </summary>
        private List<string> strUnEditLst = new List<string>() { "地理范围", "地图范围", "空间参照系", "参考系" };
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strFrmTitle">窗体标题</param>
        /// <param name="obj">窗体配置参数</param>
        public FormMetaEdit(string strFrmTitle, object obj = null) : base(strFrmTitle, obj)
        {
            // Builds the controls and hooks the load, click, focus and mouse events that drive the
            // rest of the form.
            InitializeComponent();
        }

        #region 辅助函数

        /// <summary>
        /// 获取质检成果的元数据文件的绝对路径
        /// </summary>
        /// <returns>元数据文件的绝对路径</returns>
        private string GetDefaultMetaFilePath()
        {
            // step1:判断行政区是否存在
            SFeatureCls sfCls = BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            // Without any value for the region-code field the default lookup stops and the path
            // box stays empty.
            object obj2 = OutPutDirManager.GetFirstValueNotNull(sfCls, "行政区代码");
            if (obj2 == null)
            {
                // Every failure in this method yields an empty string, which FillTreeList treats
                // as a missing file, so the form opens with an empty tree rather than an error.
                return "";
            }
            // step2:获取元数据METADATA.xml文件的绝对路径
            var strMetaFilePath = OutPutDirManager.GetFilePathbyFileName("METADATA.xml", null, "I", null, "");
            if (string.IsNullOrEmpty(strMetaFilePath))
            {
                return "";
            }

            // step3:获取元数据METADATA.xml文件所在文件夹路径
            string strDirPath = System.IO.Path.GetDirectoryName(strMetaFilePath);
            if (!System.IO.Directory.Exists(strDirPath))
            {
                return "";
            }

            // step4:获取元数据METADATA.xml文件所在文件夹下的xml文件
            string[] strXmlFiles = System.IO.Directory.GetFiles(strDirPath, "*.xml");
            if (strXmlFiles == null || strXmlFiles.Length == 0)
            {
                return "";
            }

            // step5:判断找到xml文件是否是符合语法的元数据文件
            string strFilePath = strXmlFiles[0];
            if (!this.IsXmlLegal(strFilePath))
            {
                return "";
            }
            return strFilePath;
        }

        /// <summary>
        /// 判断指定路径文件是否是符合元数据语法的xml文件
        /// </summary>
        /// <param name="strFilePath">指定文件的绝对路径</param>
        /// <returns>是否是符合元数据语法的xml文件</returns>
        private bool IsXmlLegal(string strFilePath)
        {
            // The file counts as legal only if it exists, parses, has a root element, and contains
            // every required child name.
            bool bIsLegal = true;
            if (!System.IO.File.Exists(strFilePath))
            {
                return false;
            }

            // step1:判断是否可以加载Xml
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(strFilePath);
            }
            catch
            {
                // Parse failures are logged rather than shown; callers decide whether to display a
                // message.
                DebugTool.yDebugStrTime(string.Format("当前Xml文件【{0}】不符合Xml语法", strFilePath));
                return false;
            }

            // step2:判断Xml文档是是否存在
            XmlElement xmlElement = xmlDoc.DocumentElement;
            if (xmlElement == null)
            {
                return false;
            }

            List<string> strNotExistNodeNames = new List<string>();
            foreach (var strNodeName in m_ArrayXmlNecessaryNodeName)
            {
                // A bare name in SelectSingleNode matches direct children of the root only, so a
                // required element nested deeper counts as missing.
                XmlNode tempNode = xmlElement.SelectSingleNode(strNodeName);
                if (tempNode == null)
                {
                    strNotExistNodeNames.Add(strNodeName);
                }
            }
            // Missing names are collected first so all of them go into one log line, joined with
            // semicolons.
            if (strNotExistNodeNames.Count > 0)
            {
                bIsLegal = false;
                DebugTool.yDebugStrTime(string.Format("当前Xml中缺少节点【{0}】", string.Join(";", strNotExistNodeNames)));
            }
            return bIsLegal;
        }

        #endregion

        #region 事件

        /// <summary>
        /// 窗体加载完成事件
        /// 绑定调查资料结构文件路径
        /// 初始化树状列表
        /// 加载元数据文件
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void FormMetaEdit_Load(object sender, EventArgs e)
        {
            // Order matters: the columns must exist before FillTreeList appends node values,
            // because each node's value array maps to the column indexes.
            this.btnEditMetaXmlPath.Text = this.GetDefaultMetaFilePath();
            this.InitTreeList();
            // Called without showing messages, so a missing or invalid default file just leaves
            // the tree empty.
            this.FillTreeList(this.btnEditMetaXmlPath.Text);
        }

        /// <summary>
        /// 初始化树状列表
        /// </summary>
        private void InitTreeList()
        {
            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn1.Caption = m_StrTreeListFirColumnCaption;
            // Field names equal the captions; node values passed to AppendNode as arrays go to
            // these columns by position, index 0 for the name and 1 for the value.
            treeListColumn1.FieldName = m_StrTreeListFirColumnCaption;
            treeListColumn1.Name = "firstColumn";
            treeListColumn1.Visible = true;
            treeListColumn1.VisibleIndex = 1;
            treeListColumn1.Width = 280;

            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn2.Caption = m_StrTreeListSecColumnCaption;
            treeListColumn2.FieldName = m_StrTreeListSecColumnCaption;
            treeListColumn2.Name = "secondColumn";
            treeListColumn2.Visible = true;
            treeListColumn2.VisibleIndex = 1;
            treeListColumn2.Width = 280;

            this.treeListMetaInfo.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1, treeListColumn2 });
            // Element names in column 0 are never editable; only column 1 is toggled by the focus
            // and mouse handlers.
            this.treeListMetaInfo.Columns[0].OptionsColumn.AllowEdit = false;
        }

        /// <summary>
        /// [...]按钮点击事件
        /// 获取元数据Xml文件地址
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void btnEditMetaXmlPath_Click(object sender, EventArgs e)
        {
            // step1:显示打开文件对话框
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "*.xml文件|*.xml";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string strFilePath = openFileDialog.FileName;
                // Validation runs before the path box is updated, so a rejected file leaves the
                // previous path, tree and document untouched.
                if (!this.IsXmlLegal(strFilePath))
                {
                    XtraMessageBox.Show(string.Format("当前Xml文件【{0}】不符合元数据的语法要求!", strFilePath));
                    return;
                }
                this.btnEditMetaXmlPath.Text = strFilePath;
                // Passing true makes load errors visible here, unlike the silent load at startup.
                this.FillTreeList(strFilePath, true);
            }
        }

        /// <summary>
        /// 用Xml文件节点填充树状列表
        /// </summary>
        /// <param name="strXmlFilePath">Xml文件绝对路径</param>
        /// <param name="bIsShowMsg">是否显示出错提示信息</param>
        private void FillTreeList(string strXmlFilePath, bool bIsShowMsg = false)
        {
            // step1:判断Xml文件本身是否存在
            string strErrMsg = "";
            // An empty path, as left by GetDefaultMetaFilePath on failure, lands here.
            if (string.IsNullOrEmpty(strXmlFilePath) || !System.IO.File.Exists(strXmlFilePath))
            {
                strErrMsg = "当前元数据Xml文件不存在!";
                DebugTool.yDebugStrTime(strErrMsg);
                if (bIsShowMsg)
                {
                    XtraMessageBox.Show(strErrMsg);
                }
                return;
            }

            // step2:判断文件是否可以加载xml文件
            if (!this.IsXmlLegal(strXmlFilePath))
            {
                strErrMsg = string.Format("当前元数据Xml文件【{0}】不符合元数据的语法要求!", strXmlFilePath);
                DebugTool.yDebugStrTime(strErrMsg);
                if (bIsShowMsg)
                {
                    XtraMessageBox.Show(strErrMsg);
                }
                return;
            }

            // step3:用xml文档填充树状图
            this.treeListMetaInfo.Nodes.Clear();
            // 实例化XmlDocument对象
            this.m_XmlDocument = new XmlDocument();
            // 从XML文件中直接加载
            this.m_XmlDocument.Load(strXmlFilePath);
            XmlElement xmlElement = this.m_XmlDocument.DocumentElement;
            // The root element becomes the single top-level tree node because its parent is null;
            // all other elements hang beneath it.
            this.RecursiveXmlNode(xmlElement, null);
            // Expands every level so all leaf values are visible at once.
            treeListMetaInfo.ExpandAll();
        }

        /// <summary>
        /// 根据选择的右键节点【内容描述】或MD_NMRS【字段名称】
        /// 处理右击可选的菜单项
        /// </summary>
        /// <param name="str">选择的右键节点名称</param>
        private void DealWithContextMenu(string str)
        {            
            // 菜单项中包含了所有情况
            if (this.contextMenuStripEditNode.Items.Count != 4)
            {
                // Items are addressed by fixed indexes 0 to 3, matching the designer order add
                // description, delete description, add field, delete field, so any other count
                // skips the adjustment.
                return;
            }

            // step1:选择[编辑节点]项展示所有的菜单
            foreach (ToolStripItem item in this.contextMenuStripEditNode.Items)
            {
                // All items are shown first so that an empty or unknown name leaves every item
                // visible.
                item.Visible = true;
            }

            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            // step2:根据选择的右键节点类型显示对应的菜单项
            switch (str)
            {
                // On this node only item 0, adding a content description, stays visible; each case
                // below likewise leaves exactly one item shown.
                case "内容信息":
                    this.contextMenuStripEditNode.Items[1].Visible = false;
                    this.contextMenuStripEditNode.Items[2].Visible = false;
                    this.contextMenuStripEditNode.Items[3].Visible = false;
                    break;
                // A content description node can only be deleted here, item 1.
                case "MD_内容描述":
                    this.contextMenuStripEditNode.Items[0].Visible = false;
                    this.contextMenuStripEditNode.Items[2].Visible = false;
                    this.contextMenuStripEditNode.Items[3].Visible = false;
                    break;
                // An attribute list offers only item 2, adding a field node.
                case "属性列表":
                    this.contextMenuStripEditNode.Items[0].Visible = false;
                    this.contextMenuStripEditNode.Items[1].Visible = false;
                    this.contextMenuStripEditNode.Items[3].Visible = false;
                    break;
                // A field name node offers only item 3, deleting it.
                case "字段名称":
                    this.contextMenuStripEditNode.Items[0].Visible = false;
                    this.contextMenuStripEditNode.Items[1].Visible = false;
                    this.contextMenuStripEditNode.Items[2].Visible = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据选择的节点元数据类型标识名称读取配置文件中的固定枚举好的值
        /// 并生成对应类型的字典
        /// </summary>
        /// <param name="strType">字典的类型标识名称</param>
        /// <returns>获取的字典集合</returns>
        private Dictionary<string, string> GetComboBoxListDic(string strType)
        {
            if (string.IsNullOrEmpty(strType))
            {
                return null;
            }
            // step1:获取配置文件路径
            string strMetaEditXmlPath = $"{BaseOperate.GetMainConfigPath()}\\template\\{this.m_StrMetaEditXmlFileName}";
            if (!System.IO.File.Exists(strMetaEditXmlPath))
            {
                return null;
            }
            // step2:加载元数据编辑配置文件
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(strMetaEditXmlPath);
            }
            catch
            {
                DebugTool.yDebugStrTime($"【{this.m_StrMetaEditXmlFileName}】文件加载失败!");
                return null;
            }
            // step3:获取下拉列表的配置内容
            XmlElement xmlElement = xmlDoc.DocumentElement;
            if (xmlElement == null)
            {
                return null;
            }
            // The element name is used directly as an XPath step, so choices come from Item
            // children of a root child named after the clicked element; for an element X, each
            // X/Item with key and value attributes becomes one entry.
            XmlNodeList childNodes = xmlElement.SelectNodes($"{strType}/{"Item"}");

            // With no matching Item elements an empty dictionary is returned, which GetComboBox
            // treats like null, so the cell falls back to a text editor.
            Dictionary<string, string> dicKeyValues = new Dictionary<string, string>();
            if (childNodes != null)
            {
                foreach (XmlNode subNode in childNodes)
                {
                    string strKey = GetXmlNodeAttValue(subNode, "key");
                    string strValue = GetXmlNodeAttValue(subNode, "value");
                    // Items missing either attribute are skipped, and for a repeated key the first
                    // one wins.
                    if (!string.IsNullOrEmpty(strKey) && !string.IsNullOrEmpty(strValue) && !dicKeyValues.ContainsKey(strKey))
                    {
                        dicKeyValues.Add(strKey, strValue);
                    }
                }
            }
            return dicKeyValues;
        }

        /// <summary>
        /// 根据提供的字典集合创建ComboBox对象
        /// </summary>
        /// <param name="dic">字典集合</param>
        /// <returns>创建完毕ComboBox控件</returns>
        private RepositoryItemComboBox GetComboBox(Dictionary<string, string> dic)
        {
            // Null or empty means no predefined choices, signalling DealEndNode to use a plain
            // text editor.
            if (dic == null || dic.Count == 0)
            {
                return null;
            }
            RepositoryItemComboBox ComboBoxEdit1 = new RepositoryItemComboBox();
            foreach (var key in dic.Keys)
            {
                // Only keys are listed; the matching values are what DealEndNode writes into the
                // XML.
                ComboBoxEdit1.Items.Add(key);
            }
            // Hiding the text editor restricts input to picking a listed key, so free text cannot
            // enter such a field.
            ComboBoxEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            return ComboBoxEdit1;
        }

        /// <summary>
        /// 根据传入节点和属性名称获取Xml节点的属性值
        /// </summary>
        /// <param name="xmlNode">要操作的节点</param>
        /// <param name="strAttName">属性名称</param>
        /// <returns>指定属性值</returns>
        private string GetXmlNodeAttValue(XmlNode xmlNode, string strAttName)
        {
            if (xmlNode == null || string.IsNullOrEmpty(strAttName))
            {
                return null;
            }
            // A missing attribute yields null, which the caller's empty check then rejects.
            if (xmlNode.Attributes[strAttName] != null)
            {
                return xmlNode.Attributes[strAttName].Value;
            }
            return null;
        }

        /// <summary>
        ///  递归遍历Xml节点查找
        /// </summary>
        /// <param name="xmlNode">当前遍历的节点</param>
        /// <param name="treeLstParentNode">树列表节点</param>
        private void RecursiveXmlNode(XmlNode xmlNode, TreeListNode treeLstParentNode)
        {
            if (xmlNode == null)
            {
                return;
            }

            // step1:获取当前节点的值
            string strNodeName = xmlNode.Name;

            // Elements with no children keep an empty value and stay editable, because bIsEndNode
            // starts true.
            string strNodeVal = "";
            bool bIsEndNode = true;
            if (xmlNode.HasChildNodes)
            {
                // Only the first child decides the kind: a leading text child makes the element a
                // leaf, and its whole InnerText, trimmed, becomes the shown value.
                if (xmlNode.ChildNodes[0].NodeType == XmlNodeType.Text) //当前节点是叶子节点
                {
                    bIsEndNode = true;
                    // 取结点的InnerText作为值
                    strNodeVal = xmlNode.InnerText;
                    if (!string.IsNullOrEmpty(strNodeVal))
                    {
                        strNodeVal = strNodeVal.Trim();
                    }
                }
                else if (xmlNode.ChildNodes[0].NodeType == XmlNodeType.Element) //当前节点子节点是节点
                {
                    // Elements whose first child is an element are containers and are marked not
                    // editable.
                    bIsEndNode = false;
                }
                else if (xmlNode.ChildNodes[0].ChildNodes.Count == 0) //处理<属性> <属性>hello world</属性> </属性>
                {
                    // A first child that is neither text nor element and has no children of its
                    // own, such as a comment, still leaves the element treated as a leaf.
                    bIsEndNode = true;
                }
                else  //处理 <属性> <MD_NAMs xmlns="MDS"> <属性>hello world</属性> </MD_NMRS> </属性>
                {
                    bIsEndNode = false;
                }
            }

            // step2:获取子节点列表
            XmlNodeList childList = xmlNode.ChildNodes;

            // step3:为树列表设置子节点
            // step3.1:为添加的子节点设置附加信息
            TreeListNode defaultNewSubTreeNode = this.treeListMetaInfo.AppendNode(new object[] { strNodeName, strNodeVal }, treeLstParentNode);
            // The tag links the tree node to the very XmlNode in m_XmlDocument, so editors change
            // the document directly instead of a copy.
            TreeListNodeTagInfo tag = new TreeListNodeTagInfo()
            {
                XmlNode = xmlNode,
                IsEditable = bIsEndNode,
            };
            defaultNewSubTreeNode.Tag = tag;
            // step3.2:递归设置Xml节点的所有子节点
            foreach (XmlNode tempItem in childList)
            {
                // 排除了值节点(该节点是属性节点的子节点)
                if (tempItem.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                RecursiveXmlNode(tempItem, defaultNewSubTreeNode);
            }
        }

        /// <summary>
        /// 保存编辑完成的元数据文件
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void simpleBtnSave_Click(object sender, EventArgs e)
        {
            // step1:判断当前提供的元数据文件是否存在
            string strFilePath = this.btnEditMetaXmlPath.Text;
            // Saves to whatever path the box holds, which after a successful load is the file that
            // was loaded.
            if (string.IsNullOrEmpty(strFilePath))
            {
                XtraMessageBox.Show("未选择元数据Xml文件!");
                return;
            }
            if (!System.IO.File.Exists(strFilePath))
            {
                XtraMessageBox.Show("选择元数据Xml文件不存在!");
                return;
            }

            // step2:保存xml数据到文件之中
            if (this.m_XmlDocument == null)
            {
                // With no document loaded there is nothing to write, and the click returns
                // silently.
                return;
            }
            // 保存文件到磁盘
            try
            {
                // Edits were already written into m_XmlDocument by the editor events, so saving
                // only serializes it, overwriting the file.
                this.m_XmlDocument.Save(strFilePath);
            }
            catch
            {
                XtraMessageBox.Show("当前Xml保存失败!");
                return;
            }
            XtraMessageBox.Show("完成元数据编辑!");
        }

        /// <summary>
        /// 鼠标按下事件
        /// 处理右击时的菜单，并和选择节点联动
        /// 处理鼠标点击编辑的时候出现的按键
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void treeListMetaInfo_MouseDown(object sender, MouseEventArgs e)
        {
            // step1:判断控件是否具有所有的列
            if (this.treeListMetaInfo.Columns.Count < 2)
            {
                return;
            }

            // Middle and other buttons are ignored.
            if (e.Button != MouseButtons.Right && e.Button != MouseButtons.Left)
            {
                return;
            }

            // step2:根据事件参数获取点击的树状列表单元格
            var info = this.treeListMetaInfo.CalcHitInfo(new Point() { X = e.X, Y = e.Y });
            // The value column's editor is cleared on every click so that an editor built for a
            // previous node is not reused on a different cell.
            this.treeListMetaInfo.Columns[1].ColumnEdit = null;

            // step3:判断点击方式
            if (e.Button == MouseButtons.Right && info.Column != null && info.Column.Caption == this.m_StrTreeListFirColumnCaption)
            {
                // 当右击的是第一列,焦点设置为右击的节点
                this.treeListMetaInfo.FocusedNode = info.Node;
                object obj = info.Node == null ? null : info.Node.GetValue(0);
            }
            else if (info.Column != null && info.Column.Caption == this.m_StrTreeListSecColumnCaption)
            {
                // 当点击的是第二列
                TreeListNode tempTreeNode = info.Node;
                if (tempTreeNode != null)
                {
                    TreeListNodeTagInfo tag = tempTreeNode.Tag as TreeListNodeTagInfo;
                    // Only leaf elements get an editor; container nodes and nodes without a tag
                    // stay read-only.
                    if (tag != null && tag.XmlNode != null && tag.IsEditable)
                    {
                        DealEndNode(tag.XmlNode);
                        // DealEndNode has just enabled editing, and this may disable it again when
                        // the node or an ancestor has a locked name.
                        bool temp = this.GetEditableInfo(tempTreeNode);
                        this.treeListMetaInfo.Columns[1].OptionsColumn.AllowEdit = temp;
                    }
                    else
                    {
                        this.treeListMetaInfo.Columns[1].OptionsColumn.AllowEdit = false;
                    }
                }
            }
        }

        /// <summary>
        /// 处理选择的叶子节点的值设置控件
        /// </summary>
        /// <param name="xmlNode"></param>
        private void DealEndNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return;
            }
            // Editing is enabled here before the editor is chosen; the caller may revoke it
            // afterwards.
            this.treeListMetaInfo.Columns[1].OptionsColumn.AllowEdit = true;

            // step1:获取下拉框的枚举值
            Dictionary<string, string> dic = this.GetComboBoxListDic(xmlNode.Name);

            // step2:创建出下拉框，用于选择
            RepositoryItemComboBox box = this.GetComboBox(dic);
            if (box != null)
            {
                // The handler captures this xmlNode and dic, so it always writes to the node that
                // was clicked when the editor was built.
                box.SelectedIndexChanged += (object sender2, EventArgs e2) =>
                {
                    ComboBoxEdit boxEdit = sender2 as ComboBoxEdit;
                    if (boxEdit != null && boxEdit.EditValue != null)
                    {
                        if (dic.ContainsKey(boxEdit.EditValue.ToString()))
                        {
                            // The chosen key is shown in the cell, but the mapped value goes into
                            // the XML; with key a mapped to value 1, picking a writes 1 into
                            // InnerText.
                            string strInnerText = dic[boxEdit.EditValue.ToString()];
                            xmlNode.InnerText = strInnerText;
                        }
                    }
                };
                this.treeListMetaInfo.Columns[1].ColumnEdit = box;
            }
            else
            {
                // step3:创建出文本框，用于输入
                RepositoryItemTextEdit box2 = new RepositoryItemTextEdit();
                // Every change to the text writes through to InnerText immediately, not only when
                // editing ends.
                box2.EditValueChanged += (object sender2, EventArgs e2) =>
                {
                    TextEdit textEdit = sender2 as TextEdit;
                    if (textEdit != null)
                    {
                        // The text box replaces the element's entire InnerText, including any
                        // child content.
                        xmlNode.InnerText = textEdit.Text;
                    }
                };
                this.treeListMetaInfo.Columns[1].ColumnEdit = box2;
            }
        }

        /// <summary>
        /// 焦点行改变事件
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void treeListMetaInfo_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            bool bIsAllowEdit;
            if (this.m_FocusedNode != null)
            {
                TreeListNodeTagInfo oldVal = m_FocusedNode.Tag as TreeListNodeTagInfo;
                // When focus leaves a leaf, its cell is reset from the XML, so after picking a
                // combo key the cell shows the stored value rather than the key.
                if (oldVal != null && oldVal.XmlNode != null && oldVal.IsEditable && this.treeListMetaInfo.Columns.Count >= 2)
                {
                    this.m_FocusedNode.SetValue(1, oldVal.XmlNode.InnerText);
                    this.treeListMetaInfo.RefreshNode(this.m_FocusedNode);
                }
            }
            this.m_FocusedNode = this.treeListMetaInfo.FocusedNode;
            // Editing the new node's value is allowed only when it is a leaf with an XmlNode and
            // neither it nor any ancestor is locked by name.
            bIsAllowEdit = true;
            TreeListNodeTagInfo info = this.m_FocusedNode == null ? null : this.m_FocusedNode.Tag as TreeListNodeTagInfo;
            if (info != null && info.XmlNode != null && info.IsEditable)
            {
                bIsAllowEdit = this.GetEditableInfo(this.treeListMetaInfo.FocusedNode);
            }
            else
            {
                bIsAllowEdit = false;
            }

            this.treeListMetaInfo.Columns[1].OptionsColumn.AllowEdit = bIsAllowEdit;
        }

        /// <summary>
        /// 获取节点控制信息
        /// </summary>
        /// <param name="node">树状列表节点</param>
        /// <returns>节点是否可编辑</returns>
        private bool GetEditableInfo(TreeListNode node)
        {
            // 未提供节点采用默认可编辑行为
            if (node == null)
            {
                // A null node ends the upward walk past the root, so the result is decided only by
                // names along the path.
                return true;
            }

            // 判断当前节点是否可编辑
            bool bEditable = true;
            if (this.strUnEditLst != null && this.strUnEditLst.Count >= 0)
            {
                object obj = node.GetValue(0);
                foreach (string item in this.strUnEditLst)
                {
                    // Matching is by substring of the name cell, so a locked word anywhere in a
                    // node's name locks it.
                    if (obj != null && obj.ToString().Contains(item))
                    {
                        bEditable = false;
                        break;
                    }
                }
            }

            // 判断当前节点父级可编辑性
            if (bEditable)
            {
                // Recursing to the parent locks every descendant of a locked node; a leaf under an
                // element named 地理范围 is therefore read-only.
                bEditable = this.GetEditableInfo(node.ParentNode);
            }
            return bEditable;
        }

        /// <summary>
        /// 添加内容描述节点
        /// </summary>
        /// <param name="currentFocusedNrxxTreeListNode">处理的【内容信息】节点</param>
        /// <returns>生成的Xml元素节点</returns>
        private TreeListNode CreateNrmsTreeListNode(TreeListNode currentFocusedNrxxTreeListNode)
        {
            // step1:判断当前操作的是否为【内容信息】节点
            if (currentFocusedNrxxTreeListNode == null ||
                currentFocusedNrxxTreeListNode.GetDisplayText(0) != "内容信息" ||
                this.m_XmlDocument == null)
            {
                return null;
            }

            // step2:根据默认树节点和xml节点构建节点的附加信息
            string strNodeName = "MD_内容描述";
            TreeListNodeTagInfo oldVal = currentFocusedNrxxTreeListNode.Tag as TreeListNodeTagInfo;
            // An editable tag would mark a leaf, so only the container form of the
            // content-information node accepts a new child.
            if (oldVal == null || oldVal.XmlNode == null || oldVal.IsEditable)
            {
                return null;
            }

            // step3:添加树列表子节点
            TreeListNode defaultNewSubTreeNode = this.treeListMetaInfo.AppendNode(new object[] { strNodeName, null }, currentFocusedNrxxTreeListNode);
            TreeListNodeTagInfo newTag = new TreeListNodeTagInfo();
            newTag.IsEditable = false;
            // The element is created from m_XmlDocument so it can be inserted into that document.
            XmlNode newXmlNode = this.m_XmlDocument.CreateElement(strNodeName);
            newTag.XmlNode = newXmlNode;

            // step4:添加Xml子节点
            XmlNode oldXmlNode = oldVal.XmlNode;

            // 处理Xml在MD_NMRS前插入新节点，而不是追加在末尾
            XmlNode firstChildElement = null;
            foreach (XmlNode item in oldXmlNode.ChildNodes)
            {
                if (item.NodeType == XmlNodeType.Element)
                {
                    firstChildElement = item;
                    break;
                }
            }
            // With no child element, the new element is appended after any text or other nodes.
            if (firstChildElement == null)
            {
                oldXmlNode.AppendChild(newXmlNode);
            }
            else
            {
                oldXmlNode.InsertBefore(newXmlNode, firstChildElement);
            }

            // step5:构建树Xml映射节点
            defaultNewSubTreeNode.Tag = newTag;
            return defaultNewSubTreeNode;
        }

        /// <summary>
        /// 创建内容描述节点下的默认子节点
        /// </summary>
        /// <param name="currentNrmsTreeListNode">内容描述节点</param>
        /// <returns>生成是否正确</returns>
        private bool CreateNrmsSubTreeListNodes(TreeListNode currentNrmsTreeListNode)
        {
            // step1:判断当前操作的是否为【内容描述】节点
            if (currentNrmsTreeListNode == null ||
                currentNrmsTreeListNode.GetDisplayText(0) != "MD_内容描述" ||
                this.m_XmlDocument == null)
            {
                return false;
            }

            // step2:根据默认树节点和xml节点构建节点的附加信息
            TreeListNodeTagInfo nrmsTag = currentNrmsTreeListNode.Tag as TreeListNodeTagInfo;
            if (nrmsTag == null || nrmsTag.XmlNode == null || nrmsTag.IsEditable)
            {
                return false;
            }

            // step3:处理添加[图层名称]
            string strNodeName1 = "图层名称";
            // Each default child is appended to the tree and to the XML in the same order, so tree
            // and document stay aligned.
            var defaultNewSubTreeNode1 = this.treeListMetaInfo.AppendNode(new object[] { strNodeName1, null }, currentNrmsTreeListNode);
            TreeListNodeTagInfo newTag1 = new TreeListNodeTagInfo();
            // Layer name and feature-type name start as empty editable leaves.
            newTag1.IsEditable = true;
            var newXmlNode1 = this.m_XmlDocument.CreateElement(strNodeName1);
            newTag1.XmlNode = newXmlNode1;
            nrmsTag.XmlNode.AppendChild(newXmlNode1);
            defaultNewSubTreeNode1.Tag = newTag1;

            // step4:处理添加[要素类型名称]
            string strNodeName2 = "要素类型名称";
            var defaultNewSubTreeNode2 = this.treeListMetaInfo.AppendNode(new object[] { strNodeName2, null }, currentNrmsTreeListNode);
            TreeListNodeTagInfo newTag2 = new TreeListNodeTagInfo();
            newTag2.IsEditable = true;
            var newXmlNode2 = this.m_XmlDocument.CreateElement(strNodeName2);
            newTag2.XmlNode = newXmlNode2;
            nrmsTag.XmlNode.AppendChild(newXmlNode2);
            defaultNewSubTreeNode2.Tag = newTag2;

            // step5:处理添加[属性列表]
            string strNodeName3 = "属性列表";
            var defaultNewSubTreeNode3 = this.treeListMetaInfo.AppendNode(new object[] { strNodeName3, null }, currentNrmsTreeListNode);
            TreeListNodeTagInfo newTag3 = new TreeListNodeTagInfo();
            // The attribute list is a container, so it gets no editor, but holds one field-name
            // leaf.
            newTag3.IsEditable = false;
            var newXmlNode3 = this.m_XmlDocument.CreateElement(strNodeName3);
            newTag3.XmlNode = newXmlNode3;
            nrmsTag.XmlNode.AppendChild(newXmlNode3);
            defaultNewSubTreeNode3.Tag = newTag3;

            // step6:处理添加[字段名称]
            string strNodeName4 = "字段名称";
            // The field-name node is parented to the new attribute list, not to the content
            // description.
            var defaultNewSubTreeNode4 = this.treeListMetaInfo.AppendNode(new object[] { strNodeName4, null }, defaultNewSubTreeNode3);
            TreeListNodeTagInfo newTag4 = new TreeListNodeTagInfo();
            newTag4.IsEditable = true;
            var newXmlNode4 = this.m_XmlDocument.CreateElement(strNodeName4);
            newTag4.XmlNode = newXmlNode4;
            newXmlNode3.AppendChild(newXmlNode4);
            defaultNewSubTreeNode4.Tag = newTag4;
            return true;
        }

        /// <summary>
        /// 添加内容描述节点
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void toolStripMenuItemAddNrmsNode_Click(object sender, EventArgs e)
        {
            var resNode1 = this.CreateNrmsTreeListNode(this.treeListMetaInfo.FocusedNode);
            // The child step also runs when the first step failed; it then returns false because
            // it rejects a null node.
            var resNode2 = this.CreateNrmsSubTreeListNodes(resNode1);
            if (resNode1 == null || resNode2 == false)
            {
                XtraMessageBox.Show("[添加内容描述节点]失败!");
                return;
            }
            else
            {
                TreeListNode parentNode = resNode1.ParentNode;
                if (parentNode == null)
                {
                    return;
                }
                // Children are copied out first because the collection is cleared before they are
                // re-added.
                List<TreeListNode> childNodes = new List<TreeListNode>();
                foreach (TreeListNode item in parentNode.Nodes)
                {
                    childNodes.Add(item);
                }
                parentNode.Nodes.Clear();
                // Re-adding in reverse order makes the description just appended last come first,
                // matching its XML position; with three or more children the remaining siblings
                // also end up reversed.
                for (int i = childNodes.Count - 1; i >= 0; i--)
                {
                    parentNode.Nodes.Add(childNodes[i]);
                }
                XtraMessageBox.Show("[添加内容描述节点]成功!");
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally, without saving.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// GUI逻辑判断
        /// </summary>
        /// <returns>是否通过检查</returns>
        protected override bool CheckGUILogicLegal()
        {
            // The base class's logic check is overridden to always pass on this form.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// 树状列表附加参数类型
    /// </summary>
    public class TreeListNodeTagInfo
    {
        /// <summary>
        /// The element this tree node displays; editors write into it and FocusedNodeChanged reads
        /// it back.
        /// </summary>
        public XmlNode XmlNode { get; set; }
        /// <summary>
        /// True for leaf elements whose value may be edited; containers are false, and
        /// GetEditableInfo can still lock editable leaves by name.
        /// </summary>
        public bool IsEditable { get; set; }
    }
}
