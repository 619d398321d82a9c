/*
 * Lets the user edit one workflow step through two tabs: binding one command and choosing check
 * items. On Load, commands from the toolbox XML and from the program's own .exe.Config ribbon
 * items fill one grouped grid, and the row matching the step's saved library and class is
 * pre-checked. The check-item tree is built once, on the first visit to the second tab, from a
 * summary XML plus one XML per check type; this fills per-level DataTables that the right grid
 * shows for the clicked node. Tree boxes and grid boxes are kept in step, and Save writes the
 * command and checked codes back into the node attribute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

using Bridador.BaseOper;                      // BaseOperate;
using Bridador.Subject;

// 编辑流程节点的参数

namespace Bridador.Survey
{
    partial class FormEditNodeParam:XtraForm
    {
        /// <summary>
        /// The order matters. InitializeComponent creates the controls the Init methods configure,
        /// and the gvBindCommands columns exist only once the table is bound inside
        /// InitBindCommandGridViewStructure. The node attribute is read last, still before Load,
        /// where the command parsers compare against it.
        /// </summary>
        public FormEditNodeParam(NodeAttribute nodeAttribute)
        {
            InitializeComponent();
            m_CurrentSelectCommandRowIndex = -1;
            this.m_CurrentFlowNodeAttribute = nodeAttribute;
            this.StartPosition = FormStartPosition.CenterScreen;
            InitBindCommandGridViewProperty();
            InitBindCommandGridViewStructure();
            InitCheckItemDetailGridCtrl();
            //检查项信息xml文件所在目录
            // 获取主配置文件夹下的projects 文件夹的物理路径
            string frameConfigPath = BaseOperate.GetFrameConfigPath();
            // 获取当前子系统名称
            string ztmc = BridadorSysSubject.GetCurZtmc();
            // Per-type files are looked up in this folder by type name. For a subject X and a
            // check type T, the file is the frame config path + \_datacheck_\专题\X\T.xml, and the
            // summary file is \_datacheck_\专题\X.xml beside the folder.
            m_CheckItemDetailInfoXmlDir = frameConfigPath + "\\_datacheck_\\专题\\" + ztmc + "\\";
            string entireCheckItemXmlFile = frameConfigPath + "\\_datacheck_\\专题\\" + ztmc + ".xml";
            m_CheckItemEntireInfoXmlPath = entireCheckItemXmlFile;

            // Copies the saved check codes, library name and class name into fields. Both command
            // parsers on Load and the per-type parser on the first tab switch read these fields,
            // so this call must come before either.
            AnalysisCurrentFlowNodeAttribute();
        }

        /// <summary>
        /// With a null attribute the three fields keep their empty defaults, so no command row is
        /// pre-selected and no check item starts checked.
        /// </summary>
        private void AnalysisCurrentFlowNodeAttribute()
        {
            if (this.m_CurrentFlowNodeAttribute == null)
            {
                return;
            }
            // The dictionary is taken by reference and only read by this form. It maps a
            // check-type caption to its codes joined by commas, for example "拓扑" to "T01,T02".
            this.m_CurrentFlowNodeCheckItemDic = this.m_CurrentFlowNodeAttribute.DicCheckItem;
            this.m_CurrentFlowNodeLinkLibName = this.m_CurrentFlowNodeAttribute.LibName;
            this.m_CurrentFlowNodeLinkClassName = m_CurrentFlowNodeAttribute.ClassName;
        }

        /// <summary>
        /// Hides the group panel so the fixed two-level grouping stays, trims group captions, and
        /// tracks which row's selection cell is pressed for the single-selection logic.
        /// </summary>
        private void InitBindCommandGridViewProperty()
        {
            this.gvBindCommands.OptionsView.ShowGroupPanel = false;
            this.gvBindCommands.CustomDrawGroupRow += gvBindCommands_CustomDrawGroupRow;
            this.gvBindCommands.MouseDown += gvBindCommands_MouseDown;
        }
        
        /// <summary>
        /// 在绑定命令列表中按下鼠标时触发,在选择列上按下时记录行索引
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gvBindCommands_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a press on a data cell of the 选择 column moves the indexes. When a different row
            // is hit, the old current index becomes the previous one so
            // checkEdit_EditValueChanging can clear it. Pressing the row that is already current
            // leaves both indexes as they are. The editor handler relies on these indexes being
            // updated before the check value changes.
            GridHitInfo hitInfo = gvBindCommands.CalcHitInfo(e.X, e.Y);
            if (hitInfo.InRowCell)
            {
                string displayText = hitInfo.Column.GetCaption();
                if (displayText == "选择")
                {
                    int rowHandle = hitInfo.RowHandle;
                    if (rowHandle != m_CurrentSelectCommandRowIndex)
                    {
                        m_PreviousSelectCommandRowIndex = m_CurrentSelectCommandRowIndex;
                        m_CurrentSelectCommandRowIndex = rowHandle;
                    }
                }
            }
        }

        private void gvBindCommands_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            // Keeps only the text after the last colon of the group caption, dropping the column
            // name. For example, "工具集:0测量" is drawn as "0测量". With no colon, LastIndexOf gives -1
            // and the whole text is kept.
            GridGroupRowInfo groupRowInfo = e.Info as GridGroupRowInfo;
            string groupText = groupRowInfo.GroupText;
            groupRowInfo.GroupText = groupText.Substring(groupText.LastIndexOf(":") + 1);
        }

        /// <summary>
        /// 初始化绑定命令窗口的dataTable
        /// </summary>
        private void InitBindCommandGridViewStructure()
        {
            // Both command parsers add rows by these exact column names. 选择 is typed bool so the
            // grid shows it as a check column; the other named columns default to string.
            m_DtBindCommandGridControlDataSource = new DataTable();
            DataColumn ckColumnSelect = new DataColumn();
            ckColumnSelect.DataType = typeof (bool);
            ckColumnSelect.Caption = "选择";
            ckColumnSelect.ColumnName = "选择";
            m_DtBindCommandGridControlDataSource.Columns.Add(ckColumnSelect);
            m_DtBindCommandGridControlDataSource.Columns.Add("来源");
            m_DtBindCommandGridControlDataSource.Columns.Add("工具集");
            m_DtBindCommandGridControlDataSource.Columns.Add("工具名称");
            m_DtBindCommandGridControlDataSource.Columns.Add("动态库名称");
            m_DtBindCommandGridControlDataSource.Columns.Add("类名");
            DataColumn serialNumCol = new DataColumn();
            serialNumCol.DataType = typeof(bool);
            serialNumCol.Caption = "序号";
            serialNumCol.ColumnName = "序号";
            m_DtBindCommandGridControlDataSource.Columns.Add(serialNumCol);
            // Binding makes the grid create its columns from the table, so every Columns["..."]
            // lookup below depends on this assignment having run first.
            this.grCtrlBindCommands.DataSource = m_DtBindCommandGridControlDataSource;

            // One editor instance serves every row of the selection column. Its EditValueChanging
            // handler unchecks the previously chosen row, so choosing a new command drops the old
            // one.
            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ckEdit =
                new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ckEdit.EditValueChanging += checkEdit_EditValueChanging;
            ckEdit.DisplayValueChecked = "aa";
            ckEdit.CheckStyle = (CheckStyles)(-1);
            this.gvBindCommands.Columns["选择"].ColumnEdit = ckEdit;
            this.gvBindCommands.Columns["选择"].Width = 30;
            this.gvBindCommands.Columns["选择"].OptionsColumn.AllowEdit = true;

            //从上到下不能编辑的有["来源"] ["工具集"] ["工具名称"]  ["动态库名称"]  ["类名"]
            this.gvBindCommands.Columns["来源"].OptionsColumn.AllowEdit = false;
            this.gvBindCommands.Columns["工具集"].OptionsColumn.AllowEdit = false;
            this.gvBindCommands.Columns["工具名称"].OptionsColumn.AllowEdit = false;
            this.gvBindCommands.Columns["动态库名称"].OptionsColumn.AllowEdit = false;
            this.gvBindCommands.Columns["类名"].OptionsColumn.AllowEdit = false;
            // 序号 holds the running number that the parsers assign and stays hidden. The
            // selected-row indexes are tracked separately in fields.
            this.gvBindCommands.Columns["序号"].Visible = false;

            // The parsers prefix 工具集 values with the tool set's first-seen index, for example "0"
            // plus the first set's name and "1" plus the second. The group caption drawing strips
            // only the column name, not this prefix.
            this.gvBindCommands.Columns["工具集"].SortMode = ColumnSortMode.Custom;
            //分组
            this.gvBindCommands.Columns["来源"].Group();
            this.gvBindCommands.Columns["工具集"].Group();
            this.gvBindCommands.Columns["来源"].GroupIndex = 0;
            this.gvBindCommands.Columns["工具集"].GroupIndex = 1;
            this.gvBindCommands.OptionsBehavior.AutoExpandAllGroups = false;
            this.gvBindCommands.Appearance.HeaderPanel.TextOptions.HAlignment = HorzAlignment.Center;
        }

        void checkEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Runs while the clicked cell is about to change and unchecks the row recorded as
            // previous. For example, with row 2 pre-selected, a press on row 5 sets previous=2 and
            // current=5, so row 2 is cleared while row 5 becomes checked. When both indexes are
            // equal, as on the pre-selected row or a repeated press, only the clicked row toggles.
            object newV = e.NewValue;
            object oldV = e.OldValue;
            if (m_CurrentSelectCommandRowIndex != m_PreviousSelectCommandRowIndex)
            {
                this.gvBindCommands.SetRowCellValue(m_PreviousSelectCommandRowIndex, this.gvBindCommands.Columns["选择"], false);
            }
        }

        /// <summary>
        /// 分析工具箱的配置文件
        /// </summary>
        private void AnalysisToolBoxInfoXml()
        {
            //当前工程下的工具箱目录+"\\landtool\\ToolBox.xml"
            string configDir = BaseOperate.GetMainConfigPath();
            // The toolbox file sits under the main config path at landtool\ToolBox.xml. If it is
            // missing, the table gets only the menu commands.
            configDir = configDir + "\\landtool\\ToolBox.xml";
            if (!File.Exists(configDir))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(configDir);
            // Every COM element anywhere in the document is read. Its text is expected as
            // "library.Class". Its parent gives the tool name, its grandparent the tool set, and a
            // great-grandparent marks the row as coming from the toolbox.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("//COM");
            if (xmlNodeList != null)
            {
                DataRow dr = null;
                string innerText = string.Empty;
                XmlNode ckNode = null;
                XmlNode fatherNode = null;
                XmlNode grandpaNode = null;
                //序号
                int rowIndex = 0;
                //工具集名称
                List<string> toolBoxList = new List<string>();
                foreach (XmlNode node in xmlNodeList)
                {
                    dr = this.m_DtBindCommandGridControlDataSource.NewRow();
                    innerText = node.InnerText;
                    //工具箱的节点
                    if (!string.IsNullOrEmpty(innerText) && innerText.Contains("."))
                    {
                        // Splitting at the last dot lets library names contain dots: "A.B.Tool"
                        // gives library "A.B" and class "Tool". The bounds test skips text that
                        // starts or ends with that dot, such as "A.", so no row is added for it.
                        int indexPoint = innerText.LastIndexOf('.');
                        if (indexPoint > 0 && indexPoint < innerText.Length - 1)
                        {
                            //类名为动态库.类名中"."的后面的内容
                            string className = innerText.Substring(indexPoint + 1);
                            // 动态库名称是"."前面的内容
                            string libName = innerText.Substring(0, indexPoint);
                            dr["类名"] = className;
                            dr["动态库名称"] = libName;
                            ckNode = node.ParentNode;
                            if (ckNode != null)
                            {
                                // The parent and grandparent elements are expected to carry a name
                                // attribute, because .Value is read from them directly.
                                dr["工具名称"] = ckNode.Attributes["name"].Value;
                                fatherNode = ckNode.ParentNode;
                                if (fatherNode != null)
                                {
                                    string temp = fatherNode.Attributes["name"].Value;
                                    if (!toolBoxList.Contains(temp))
                                    {
                                        toolBoxList.Add(temp);
                                    }
                                    // An int plus a string concatenates, so the first tool set
                                    // "绘图" becomes "0绘图" and the next new set gets the prefix "1".
                                    // A set seen again reuses its first index, so its rows share
                                    // one group.
                                    dr["工具集"] = toolBoxList.IndexOf(temp) + temp;
                                    grandpaNode = fatherNode.ParentNode;
                                    if (grandpaNode != null)
                                    {
                                        dr["来源"] = "工具箱";
                                    }
                                }
                            }
                            //此处判断当前的循环命令名称是否与当前节点已绑定命令的内部名称值一致
                            if ((libName + ".dll").Equals(this.m_CurrentFlowNodeLinkLibName, StringComparison.CurrentCultureIgnoreCase) &&
                                className.Equals(this.m_CurrentFlowNodeLinkClassName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                dr["选择"] = true;
                                m_PreviousSelectCommandRowIndex = rowIndex;
                                m_CurrentSelectCommandRowIndex = rowIndex;
                            }
                            // Row indexes here start at zero and the menu parser continues after
                            // the toolbox rows, so the indexes follow the table rows.
                            dr["序号"] = ++rowIndex;
                            this.m_DtBindCommandGridControlDataSource.Rows.Add(dr);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 初始化设定检查项的treeList
        /// </summary>
        private void InitSetCheckItemTreeListProperty()
        {
            this.treeListSetCheckItems.OptionsView.ShowIndicator = false;
            this.treeListSetCheckItems.OptionsView.ShowCheckBoxes = true;
            // Column 0 holds the node caption and column 1 the hidden level number from 1 to 4.
            // Every handler reads them with GetValue(0) and GetValue(1), so this column order must
            // stay.
            TreeListColumn tempColumn = this.treeListSetCheckItems.Columns.Add();
            tempColumn.Caption = "临时列名";
            tempColumn.Visible = true;
            TreeListColumn nodeLeverCol = this.treeListSetCheckItems.Columns.Add();
            nodeLeverCol.Caption = "节点级别";
            nodeLeverCol.Visible = false;
            // Image indexes 0 to 3 of this collection are given to tree levels 1 to 4 as the nodes
            // are appended.
            this.treeListSetCheckItems.SelectImageList = this.treeLstImageCollection;
            //设置树节点不可编辑
            treeListSetCheckItems.OptionsBehavior.Editable = false;

            //设置节点图标
            this.treeListSetCheckItems.SelectImageList = this.treeLstImageCollection;
            //设置树节点不可编辑
            treeListSetCheckItems.OptionsBehavior.Editable = false;
            //不显示焦点框
            treeListSetCheckItems.OptionsView.ShowFocusedFrame = false;
            //设置选中行的焦点cell的背景颜色
            treeListSetCheckItems.Appearance.FocusedCell.BackColor = Color.AliceBlue;
            //设置后才能显示选中的颜色
            treeListSetCheckItems.Appearance.FocusedCell.Options.UseBackColor = true;
        }

        /// <summary>
        /// 初始化右侧存储检查项详细信息的gridControl
        /// </summary>
        private void InitCheckItemDetailGridCtrl()
        {
            this.gvCheckItemDetail.OptionsView.ShowGroupPanel = false;
            // The shared check editor is attached to the 选择 column only when a third- or
            // fourth-level table is bound. Its handler copies grid clicks into the tree and into
            // the other level's table.
            this.m_GvCheckItemSelectColumnEdit.EditValueChanged += m_GvCheckItemSelectColumnEdit_EditValueChanged;
        }

        /// <summary>
        /// 检查项列表中的进行选择后的响应函数，目前只有该函数是检查项的选择，不能够直接将datatable中的列绑定为checkbox列显示，故只能通过添加RepositoryItemCheckEdit编辑框方式实现
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_GvCheckItemSelectColumnEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The sender is the in-place CheckEdit, so Checked is the new value. The focused grid
            // row identifies the check item by code and layer, and the focused tree node's level
            // decides which tables and nodes to update.
            bool isCheck = (sender as CheckEdit).Checked;

            DataTable dt = this.grCtrlCheckItemInfo.DataSource as DataTable;
            DataRow dr = this.gvCheckItemDetail.GetFocusedDataRow();
            // Column names are "attribute:caption", as built by CreateDtSubNodeInfoOfTrdLevelNode.
            // These lookups therefore need the per-type XML root to declare tcode="检查代码" and
            // tname="图层名称".
            string tCode = dr["tcode:检查代码"].ToString();
            string tName = dr["tname:图层名称"].ToString();

            TreeListNode currentNode = this.treeListSetCheckItems.FocusedNode;
            int nodeLevel = (int)currentNode.GetValue(1);
            string nodeLevelText = currentNode.GetValue(0).ToString();
            switch (nodeLevel)
            {
                // On a type node the grid shows the type's own table. The new value is copied into
                // the fourth-level copy keyed "type:layer", for example "拓扑:道路线", and the layer
                // node's box is updated to match.
                case 3:

                    string nodeKeyForthNode = string.Format("{0}:{1}", nodeLevelText, tName);

                    // The key exists for every layer of a type whose table was built, because a
                    // fourth-level table is created for each distinct layer in the per-type file.
                    DataTable dtForthNode = this.m_ForthTreeListNodeDic[nodeKeyForthNode];
                    //选择状态同步到第四级节点中m_ForthTreeListNodeDic
                    foreach (DataRow row in dtForthNode.Rows)
                    {
                        if (row["tcode:检查代码"].ToString() == tCode)
                        {
                            row["选择"] = isCheck;
                        }
                    }
                    //选择状态应该同步到该检查项所在的树(如拓扑，和拓扑有关的检查项就会显示在树上)
                    //因为增量更新的数据有两个条件，如果复选框被选中的时候的情况和当复选框未被选中的时候
                    TreeListNode changedNode = null;
                    // Finds the layer node whose caption equals the row's layer. Each distinct
                    // layer got one child node under the type, so a match is expected.
                    foreach (TreeListNode tempNode in currentNode.Nodes)
                    {
                        if (tempNode.GetValue(0).ToString() == tName)
                        {
                            changedNode = tempNode;
                            break;
                        }
                    }
                    if (isCheck)
                    {
                        changedNode.Checked = true;
                    }
                    else
                    {
                        // When unchecking, the layer node stays checked if any other code of the
                        // same layer in the bound table is still selected. For example, if layer L
                        // has codes A and B both checked, unchecking A finds B still true and L
                        // stays checked.
                        bool isContinue = true;
                        foreach (DataRow row in dt.Rows)
                        {
                            if (row["tcode:检查代码"].ToString() != tCode && row["tname:图层名称"].ToString() == tName)
                            {
                                if (isCheck != (bool)row["选择"])
                                {
                                    isContinue = false;
                                }
                            }
                        }
                        if (isContinue)
                        {
                            changedNode.Checked = false;
                        }
                        else
                        {
                            changedNode.Checked = true;
                        }
                    }
                    // Recomputes the type, category and root boxes from the layer node's new
                    // state.
                    DealWithParentNodes(changedNode);
                    break;
                // On a layer node the grid shows the fourth-level copy. The same code is therefore
                // set in the parent type's third-level table, which is the table Save reads.
                case 4:
                    TreeListNode nodeThird = currentNode.ParentNode;
                    string nodeKeyThird = nodeThird.GetValue(0).ToString();
                    if (this.m_TrdTreeListNodeDic.ContainsKey(nodeKeyThird))
                    {
                        DataTable dtTrdNode = this.m_TrdTreeListNodeDic[nodeKeyThird];
                        foreach (DataRow row in dtTrdNode.Rows)
                        {
                            if (row["tcode:检查代码"].ToString() == tCode)
                            {
                                row["选择"] = isCheck;
                            }
                        }
                    }

                    // The layer node itself is checked, or kept checked while another code of its
                    // layer remains selected, using the same rule as on a type node.
                    if (isCheck)
                    {
                        currentNode.Checked = true;
                    }
                    else
                    {
                        bool isContinue = true;
                        foreach (DataRow row in dt.Rows)
                        {
                            if (row["tcode:检查代码"].ToString() != tCode && row["tname:图层名称"].ToString() == tName)
                            {
                                if (isCheck != (bool)row["选择"])
                                {
                                    isContinue = false;
                                }
                            }
                        }
                        if (isContinue)
                        {
                            currentNode.Checked = false;
                        }
                        else
                        {
                            currentNode.Checked = true;
                        }
                    }
                    DealWithParentNodes(currentNode);
                    break;

            }
        }

        private void FormEditNodeParam_Load(object sender, EventArgs e)
        {
            //分析工具箱配置文件，初始化绑定命令的dataTable
            this.AnalysisToolBoxInfoXml();
            //分析解决方案配置文件，初始化绑定命令的dataTable
            this.AnalysisSolutionInfoXml();
            // Collapses the groups after both parsers have filled the table, so the list opens
            // showing only the source groups.
            gvBindCommands.CollapseAllGroups();
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // The check tree is built once, on the first switch to the check tab. The flag also
            // tells Save to replace the step's saved check items with the ones built from the
            // tables.
            if (this.xtraTabControl1.SelectedTabPageIndex == 0)
            {
                return;
            }
            if (m_SetCheckItemFlag)
            {
                return;
            }
            m_SetCheckItemFlag = true;
            this.InitSetCheckItemTreeListProperty();         
            this.AnalysisCheckItemeEntireInfoXml();
        }


        /// <summary>
        /// 分析存储检查项的xml文件(summary.xml)
        /// </summary>
        private void AnalysisCheckItemeEntireInfoXml()
        {
            if (!File.Exists(this.m_CheckItemEntireInfoXmlPath))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(this.m_CheckItemEntireInfoXmlPath);
            XmlElement xmlRootElement = xmlDoc.DocumentElement;

            // The root's tName becomes the caption and name of tree column 0. The root element
            // itself gets no tree node.
            string rootName = xmlRootElement.Attributes["tName"].Value;
            this.treeListSetCheckItems.Columns[0].Caption = rootName;
            this.treeListSetCheckItems.Columns[0].Name = rootName;
            DataTable rootSubNodeinfoDt = CreateDtSubNodeOfRootNode();
            if (!xmlRootElement.HasChildNodes)
            {
                return;
            }
            //第一层级的节点，往下的分析
            XmlNode xmlSubNode = xmlRootElement.ChildNodes[0];
            string xmlSubNodeName = xmlSubNode.Attributes["tName"].Value;
            // Each node stores its caption and level. The level drives the switch statements in
            // the check, rebind and selection handlers.
            TreeListNode firstChildNode = treeListSetCheckItems.AppendNode(new object[] { xmlSubNodeName, 1 }, null);
            firstChildNode.SelectImageIndex = 0;
            firstChildNode.ImageIndex = 0;
            //序号
            int serialNum = 0;
            if (xmlSubNode.HasChildNodes)
            {
                // Each element child is a check category and becomes a level-2 node. It also adds
                // a row numbered 1, 2, 3… to the level-1 table that the grid shows for the root
                // category.
                foreach (XmlNode child in xmlSubNode.ChildNodes)
                {
                    if (child.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    string seSubNodeName = child.Attributes["tName"].Value;
                    DataRow subDr = rootSubNodeinfoDt.NewRow();
                    subDr["序号"] = ++serialNum;
                    subDr["检查类别"] = seSubNodeName;
                    rootSubNodeinfoDt.Rows.Add(subDr);
                    TreeListNode secondChildNode = treeListSetCheckItems.AppendNode(new object[] { seSubNodeName, 2 }, firstChildNode);
                    secondChildNode.SelectImageIndex = 1;
                    secondChildNode.ImageIndex = 1;

                    // dtTemp stays null when a category with the same caption was seen before. A
                    // duplicate still gets its tree nodes, but the first category's table is kept.
                    DataTable dtTemp = null;
                    if (!m_SecTreeListNodeDic.ContainsKey(seSubNodeName))
                    {
                        dtTemp = CreateDtSubNodeInfoOfSecLevelNode();
                    }
                    if (child.HasChildNodes)
                    {
                        foreach (XmlNode eChild in child.ChildNodes)
                        {
                            if (eChild.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }
                            string thirdName = eChild.Attributes["tName"].Value;

                            if (dtTemp != null)
                            {
                                DataRow tempdr = dtTemp.NewRow();
                                tempdr["检查类别"] = seSubNodeName;
                                // Each check-type element needs tcode and errLevel attributes
                                // besides tName, because .Value is read from them directly.
                                tempdr["检查项编码"] = eChild.Attributes["tcode"].Value;
                                tempdr["检查项名称"] = thirdName;
                                tempdr["缺陷级别"] = eChild.Attributes["errLevel"].Value;
                                dtTemp.Rows.Add(tempdr);
                            }

                            TreeListNode thirdChildNode = treeListSetCheckItems.AppendNode(new object[] { thirdName, 3 }, secondChildNode);
                            thirdChildNode.SelectImageIndex = 2;
                            thirdChildNode.ImageIndex = 2;

                            //分析具体检查项类型下的检查项信息xml
                            this.AnalysisCheckItemDetailInfoXml(thirdName, thirdChildNode);
                            thirdChildNode.Expanded = false;
                        }
                        if (dtTemp != null)
                        {
                            m_SecTreeListNodeDic.Add(seSubNodeName, dtTemp);
                        }
                    }
                    else
                    {
                        if (dtTemp != null)
                        {
                            m_SecTreeListNodeDic.Add(seSubNodeName, dtTemp);
                        }
                    }
                    secondChildNode.Expanded = true;
                }
            }
            // The level-1 table is both kept in the field and registered under the category
            // caption, so clicking the level-1 node finds it again.
            m_DtGvCheckItemDataSource = rootSubNodeinfoDt;
            m_FirTreeListNodeDic.Add(xmlSubNodeName, rootSubNodeinfoDt);

            // The grid starts on the category list while m_CurrentTreeListNodeName is still empty.
            // The first click on the level-1 node therefore rebinds the same table and applies the
            // column edit settings.
            this.grCtrlCheckItemInfo.DataSource = rootSubNodeinfoDt;
            firstChildNode.Expanded = true;
            //end第一级节点往下的分析

        }

        /// <summary>
        /// 分析解决方案的配置文件
        /// </summary>
        private void AnalysisSolutionInfoXml()
        {
            Process curProcess = Process.GetCurrentProcess();
            //进程名
            string curProcessName = curProcess.ProcessName;
            // The menu commands come from the running program's own config file. For a process
            // named app, this is the base directory plus "app.exe.Config".
            string curSolutionConfigDir = this.m_CurrentSystemExeDir + curProcessName + ".exe.Config";
            if (!File.Exists(curSolutionConfigDir))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(curSolutionConfigDir);
            // Picks item elements of type command whose name does not contain "MapGIS". Each name
            // is split at its last dot into library and class. Without the toolbox parser's bounds
            // test, "A." gives an empty class name and ".X" an empty library name.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("//item[@type='command' and not (contains(@name,'MapGIS'))]");
            //序号
            int rowIndex = m_DtBindCommandGridControlDataSource.Rows.Count;
            //工具集名称
            List<string> toolBoxList = new List<string>();
            foreach (XmlNode node in xmlNodeList)
            {
                string nameAttValue = node.Attributes["name"].Value;
                if (!nameAttValue.Contains("."))
                {
                    continue;
                }
                int lastPoitxtWin = nameAttValue.LastIndexOf('.');
                //动态库名称
                string libName = nameAttValue.Substring(0, lastPoitxtWin);
                //内部的类名
                string className = nameAttValue.Substring(lastPoitxtWin + 1);
                string btnCaption = "";
                //所属选项卡的名称
                string tabCaption = "";
                XmlNode parentNode = node.ParentNode;
                XmlNode grandpaNode = null;
                XmlNode greatGrandpaNode = null;
                // A command inside a subitem menu gets a caption built as group-subitem-command,
                // for example "编辑-线-打断". A command directly in a ribbon page group uses its own
                // caption. Both take the ribbon page text as their tool set.
                if (parentNode != null && parentNode.Name == "item" && parentNode.Attributes["type"].Value == "subitem")
                {
                    grandpaNode = parentNode.ParentNode;
                    btnCaption = parentNode.Attributes["caption"].Value + "-" + node.Attributes["caption"].Value;
                    if (grandpaNode != null && grandpaNode.Name == "ribbonpagegroup")
                    {
                        btnCaption = grandpaNode.Attributes["text"].Value + "-" + btnCaption;
                        greatGrandpaNode = grandpaNode.ParentNode;
                        //选项卡
                        if (greatGrandpaNode != null && greatGrandpaNode.Name == "ribbonpage")
                        {
                            tabCaption = greatGrandpaNode.Attributes["text"].Value;
                            if (!toolBoxList.Contains(tabCaption))
                            {
                                toolBoxList.Add(tabCaption);
                            }
                        }
                    }
                }
                else if (parentNode != null && parentNode.Name == "ribbonpagegroup")
                {
                    btnCaption = node.Attributes["caption"].Value;
                    grandpaNode = parentNode.ParentNode;
                    if (grandpaNode != null && grandpaNode.Name == "ribbonpage")
                    {
                        tabCaption = grandpaNode.Attributes["text"].Value;
                        if (!toolBoxList.Contains(tabCaption))
                        {
                            toolBoxList.Add(tabCaption);
                        }
                    }
                }
                else if (parentNode != null && parentNode.Name == "ribbonapplicationmenu")
                {
                    // 左上角的索引的不做处理
                    continue;
                }
                // Any other parent leaves both captions empty. The row is still added, with tool
                // name "" and tool set "-1", because IndexOf returns -1 for a caption that is not
                // in the list.
                DataRow dr = m_DtBindCommandGridControlDataSource.NewRow();
                dr["来源"] = "菜单";
                // Tab indexes are counted in this method's own list, so the prefix "0" can open
                // both a toolbox set and a menu tab. They stay in separate groups because 来源 is
                // grouped first.
                dr["工具集"] = toolBoxList.IndexOf(tabCaption) + tabCaption;
                dr["工具名称"] = btnCaption;
                dr["动态库名称"] = libName;
                dr["类名"] = className;

                // Uses the same case-insensitive match as the toolbox parser, with ".dll" added to
                // the parsed library name.
                if ((libName + ".dll").Equals(m_CurrentFlowNodeLinkLibName, StringComparison.CurrentCultureIgnoreCase) &&
                    className.Equals(m_CurrentFlowNodeLinkClassName, StringComparison.CurrentCultureIgnoreCase))
                {
                    dr["选择"] = true;
                    // This counter continues after the toolbox rows, so a matched menu command
                    // records its own row's index.
                    m_PreviousSelectCommandRowIndex = rowIndex;
                    m_CurrentSelectCommandRowIndex = rowIndex;
                }
                // The running number continues after the toolbox rows, so 序号 counts up across both
                // sources in one sequence.
                dr["序号"] = ++rowIndex;
                m_DtBindCommandGridControlDataSource.Rows.Add(dr);

            }


        }

        /// <summary>
        /// 构建根节点的子节点的属性信息
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDtSubNodeOfRootNode()
        {
            // Level-1 table: one row per check category with a 1-based number. Both columns are
            // plain strings.
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("检查类别");
            return dt;
        }

        /// <summary>
        /// 构建根节点的子节点的判断项详细信息
        /// 当点击树上子节点的时候,在右边显示的检查项的详细信息对应的DataTable
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDtSubNodeInfoOfSecLevelNode()
        {
            // Level-2 table: one row per check type inside a category, with its code, name and
            // defect level taken from the summary XML.
            DataTable dt = new DataTable();
            dt.Columns.Add("检查类别");
            dt.Columns.Add("检查项编码");
            dt.Columns.Add("检查项名称");
            dt.Columns.Add("缺陷级别");
            return dt;
        }

        /// <summary>
        /// 分析具体检查项类型下的检查项xml数据
        /// </summary>
        /// <param name="name">具体检查类型名称，如"拓扑","标准"</param>
        /// <param name="parentNode">相应的树节点</param>
        private void AnalysisCheckItemDetailInfoXml(string name, TreeListNode parentNode)
        {
            // Reads the per-type file from the subject folder. A missing or childless file leaves
            // the type node without layer children and without a third-level table.
            string filePath = this.m_CheckItemDetailInfoXmlDir + name + ".xml";
            if (!File.Exists(filePath))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);
            XmlElement xmlRootElement = xmlDoc.DocumentElement;
            if (!xmlRootElement.HasChildNodes)
            {
                return;
            }
            //1.当前节点选择状态
            //保存的是工程对比中指定的检查项编码
            List<string> checkItemCodeList = new List<string>();
            DataTable dtThirdLevelNode = null;
            // The third-level table is built only for the first type of this name. A repeated type
            // still gets its layer nodes and checks, but its rows and fourth-level tables are not
            // rebuilt.
            if (!m_TrdTreeListNodeDic.ContainsKey(name))
            {
                dtThirdLevelNode = CreateDtSubNodeInfoOfTrdLevelNode(xmlRootElement);
            }
            //当前主节点下的所有子节点的名字(规划层名)
            List<string> forthNodeCaptionList = new List<string>();
            // 存储要选择的节点的名称
            List<string> forthNodeCheckedList = new List<string>();
            // Saved codes are looked up by the type node's caption. For example, an entry "拓扑"
            // mapped to "T01,T02" gives [T01, T02]. These codes set each row's 选择 value and decide
            // which layer nodes start checked.
            string nodeText = parentNode.GetValue(0).ToString();
            if (this.m_CurrentFlowNodeCheckItemDic.ContainsKey(nodeText))
            {
                checkItemCodeList = this.m_CurrentFlowNodeCheckItemDic[nodeText].Split(new char[] { ',' }).ToList();
            }
            //2.遍历当前检查项类型(如拓扑)下的xml分析
            foreach (XmlNode xmlnode in xmlRootElement.ChildNodes)
            {
                if (xmlnode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                //图层名称，如辅助设施线层
                string tName = xmlnode.Attributes["tname"].Value;
                //检查项编码
                string tCode = xmlnode.Attributes["tcode"].Value;
                //该检查项是否存储在作业流程的检查项类型中有保存
                bool isChoice = false;
                if (checkItemCodeList.Contains(tCode))
                {
                    isChoice = true;
                    if (!forthNodeCheckedList.Contains(tName))
                    {
                        forthNodeCheckedList.Add(tName);
                    }
                }

                // 整理右侧datatable中需要显示的数据
                try
                {
                    if (dtThirdLevelNode != null)
                    {
                        // Column 0 is 选择. Each later column is named "attribute:caption", so the
                        // text before its last colon names the XML attribute to copy; for example,
                        // column "tcode:检查代码" reads attribute tcode. If an item lacks one of these
                        // attributes, .Value throws, the empty catch drops that row, and the layer
                        // node below is still added.
                        int cols = dtThirdLevelNode.Columns.Count;
                        DataRow dataRow = dtThirdLevelNode.NewRow();
                        for (int i = 1; i < cols; i++)
                        {
                            string colName = dtThirdLevelNode.Columns[i].ColumnName;
                            string expectKey = colName.Substring(0, colName.LastIndexOf(":"));
                            string value = xmlnode.Attributes[expectKey].Value;
                            dataRow[i] = value;
                        }
                        dataRow[0] = isChoice;
                        dtThirdLevelNode.Rows.Add(dataRow);
                    }

                }
                catch
                {

                }
                // Layer names are deduplicated per type, so several check items on one layer share
                // a single level-4 node.
                if (!forthNodeCaptionList.Contains(tName))
                {
                    forthNodeCaptionList.Add(tName);
                    TreeListNode forthLevelNode = this.treeListSetCheckItems.AppendNode(new object[] { tName, 4 }, parentNode);
                    forthLevelNode.SelectImageIndex = 3;
                    forthLevelNode.ImageIndex = 3;
                }
            }
            if (dtThirdLevelNode != null)
            {
                m_TrdTreeListNodeDic.Add(name, dtThirdLevelNode);
                // Each layer gets a fourth-level table keyed "type:layer", filtered from the type
                // table. The type table must be added first, because
                // CreateDtSubNodeInfoOfForthLevelNode looks it up by type name.
                foreach (string title in forthNodeCaptionList)
                {
                    m_ForthTreeListNodeDic.Add(name + ":" + title, CreateDtSubNodeInfoOfForthLevelNode(title, name));
                }
            }
            // Checking a layer here does not update its ancestors by itself, so
            // DealWithParentNodes is called for the first checked layer only. A checked child sets
            // every ancestor to Checked, so further calls would change nothing.
            bool isFirstCheck = true;
            foreach (TreeListNode childNode in parentNode.Nodes)
            {
                string nodeFourText = childNode.GetValue(0).ToString();
                if (forthNodeCheckedList.Contains(nodeFourText))
                {
                    childNode.Checked = true;
                    if (isFirstCheck)
                    {
                        this.DealWithParentNodes(childNode);
                        isFirstCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// 构建配置好检查项的根节点的子节点的判断项详细信息
        /// </summary>
        /// <param name="xmlRootElement">检查项类型对应的xml文档的根节点</param>
        /// <returns>返回构建好的DataTable</returns>
        private DataTable CreateDtSubNodeInfoOfTrdLevelNode(XmlElement xmlRootElement)
        {
            // Builds the columns from the per-type XML root's attributes. 选择 comes first as a bool
            // defaulting to false, then one column per non-empty attribute named "name:value" and
            // captioned with the value. For example, tcode="检查代码" gives column "tcode:检查代码"
            // captioned 检查代码.
            DataTable dt = new DataTable();
            XmlAttributeCollection colCollection = xmlRootElement.Attributes;
            if (colCollection == null)
            {
                return null;
            }
            DataColumn ckCol = new DataColumn();
            ckCol.ColumnName = "选择";
            ckCol.Caption = "选择";
            ckCol.DataType = typeof(bool);
            ckCol.DefaultValue = false;
            dt.Columns.Add(ckCol);
            foreach (XmlAttribute attr in colCollection)
            {
                string attrName = attr.Name;
                string attrValue = attr.Value;
                DataColumn col = new DataColumn();
                col.ColumnName = attrName + ":" + attrValue;
                col.Caption = attrValue;
                // Attributes with an empty value get no column, so the row-filling loop never
                // reads those attributes from the items.
                if (!string.IsNullOrEmpty(attrValue))
                {
                    dt.Columns.Add(col);
                }
            }
            return dt;
        }

        /// <summary>
        /// 构建具体检查项下列图层的第四级节点的DataTable
        /// </summary>
        /// <param name="forthNodeCaption">该节点的名称</param>
        /// <param name="belongingTrdNodeCaption">该节点所属的第三级树节点名称</param>
        /// <param name="isCheck">是否选中</param>
        /// <returns>返回构建好的DataTable</returns>
        private DataTable CreateDtSubNodeInfoOfForthLevelNode(string forthNodeCaption, string belongingTrdNodeCaption, bool isCheck = false)
        {
            // Returns null when the type has no table. AnalysisCheckItemDetailInfoXml calls this
            // only after adding that table.
            if (!m_TrdTreeListNodeDic.ContainsKey(belongingTrdNodeCaption))
            {
                return null;
            }
            DataTable dtOld = m_TrdTreeListNodeDic[belongingTrdNodeCaption];
            // Clone copies only the columns, not the rows, so the result is a separate table.
            // Edits to it do not reach the type table, which is why both selection paths copy
            // changes across by code.
            DataTable dt = dtOld.Clone();
            int rowCounts = dtOld.Rows.Count;
            int colCounts = dtOld.Columns.Count;
            for (int i = 0; i < rowCounts; i++)
            {
                DataRow row = dtOld.Rows[i];
                // Layer names are matched without case. The copied rows keep the type table's
                // current 选择 values.
                if (row["tname:图层名称"].ToString().Equals(forthNodeCaption, StringComparison.CurrentCultureIgnoreCase))
                {
                    DataRow tempDr = dt.NewRow();
                    tempDr[0] = row["选择"];
                    for (int j = 1; j < colCounts; j++)
                    {
                        tempDr[j] = row[j];
                    }
                    dt.Rows.Add(tempDr);
                }
            }
            return dt;
        }

        /// <summary>
        /// 节点勾选状态改变后，同步处理其子节点和父节点的选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListSetCheckItems_AfterCheckNode(object sender, NodeEventArgs e)
        {
            TreeListNode currentNode = e.Node;
            // The level is read from the hidden column 1. Level 4 marks a layer node.
            bool isPseudoForthNode = ((int)currentNode.GetValue(1) == 4);
            this.DealWithSubNodes(currentNode, isPseudoForthNode);
            this.DealWithParentNodes(currentNode);
        }

        /// <summary>
        /// 对当前节点的所有子节点进行check/unCheck状态处理
        /// </summary>
        /// <param name="currentNode"></param>
        private void DealWithSubNodes(TreeListNode currentNode, bool isClickForthNode = false)
        {
            if (currentNode == null)
            {
                return;
            }
            // Levels 1 and 2 have no selectable table, so only the recursion below applies to
            // them. A category check therefore reaches every type and layer beneath it.
            int level = (int)currentNode.GetValue(1);
            string caption = currentNode.GetValue(0).ToString();
            switch (level)
            {
                // A type toggle sets 选择 on every row of the type's table, which is the table Save
                // reads.
                case 3:
                    if (m_TrdTreeListNodeDic.ContainsKey(caption))
                    {
                        DataTable dtToChange = m_TrdTreeListNodeDic[caption];
                        foreach (DataRow dr in dtToChange.Rows)
                        {
                            dr["选择"] = currentNode.Checked;
                        }
                    }
                    break;
                // A layer toggle updates its own copy and collects its codes, then sets those
                // codes in the parent type's table. That table is looked up with the indexer, so
                // it must exist.
                case 4:
                    TreeListNode parentNode = currentNode.ParentNode;
                    string pCaption = parentNode.GetValue(0).ToString();
                    string tempkey = string.Format("{0}:{1}",pCaption, caption);
                    List<string> tempTrdLevelSelList = new List<string>();
                    if (m_ForthTreeListNodeDic.ContainsKey(tempkey))
                    {
                        DataTable dtForthLevelNode = m_ForthTreeListNodeDic[tempkey];
                        foreach (DataRow dr in dtForthLevelNode.Rows)
                        {
                            dr["选择"] = currentNode.Checked;
                            tempTrdLevelSelList.Add(dr["tcode:检查代码"].ToString());
                        }
                    }
                    
                    //伪第四级树节点被选中，这时候应该同步更新到第三级树节点对应的datatable中
                    DataTable dtOftrdLevel = m_TrdTreeListNodeDic[pCaption];
                    foreach (DataRow dr in dtOftrdLevel.Rows)
                    {
                        if (tempTrdLevelSelList.Contains(dr["tcode:检查代码"].ToString()))
                        {
                            dr["选择"] = currentNode.Checked;
                        }
                    }
                    break;
            }

            // Each child takes the current node's CheckState and recurses. For example, checking
            // type 拓扑 with layers L1 and L2 marks every row of 拓扑, then every row of 拓扑:L1 and
            // 拓扑:L2.
            foreach (TreeListNode childNode in currentNode.Nodes)
            {
                childNode.CheckState = currentNode.CheckState;
                DealWithSubNodes(childNode);
            }
        }

        /// <summary>
        /// 对当前节点的所有父节点进行check/unCheck状态处理
        /// </summary>
        /// <param name="currentNode"></param>
        private void DealWithParentNodes(TreeListNode currentNode)
        {
            if (currentNode == null)
            {
                return;
            }
            TreeListNode parentNode = currentNode.ParentNode;
            // 表示currentNode 是根节点
            if (parentNode == null)
            {
                return;
            }
            // A checked child checks its parent. An unchecked child leaves the parent checked if
            // any sibling is checked, or unchecks it otherwise. Only Checked and Unchecked are
            // set, and the walk continues to the root; for example, unchecking a type's last
            // checked layer unchecks the type, then its category if no other type there is
            // checked.
            if (currentNode.Checked)
            {
                parentNode.CheckState = currentNode.CheckState;
            }
            else
            {
                bool isCheck = false;
                foreach (TreeListNode childNode in parentNode.Nodes)
                {
                    if (childNode.Checked)
                    {
                        isCheck = true;
                        break;
                    }
                }

                if (isCheck)
                {
                    parentNode.CheckState = CheckState.Checked;
                }
                else
                {
                    parentNode.CheckState = CheckState.Unchecked;
                }
            }
            DealWithParentNodes(parentNode);
        }

        /// <summary>
        /// 在树节点上按下鼠标时，聚焦该节点并刷新右侧的检查项信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListSetCheckItems_MouseDown(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = treeListSetCheckItems.CalcHitInfo(new Point(e.X, e.Y));
            TreeListNode currentNode = hitInfo.Node;
            if (currentNode == null)
            {
                return;
            }
            // Presses on a check box are left to AfterCheckNode, so toggling a box does not also
            // switch the grid. Presses on empty space are ignored by the null test above.
            if (hitInfo.HitInfoType == HitInfoType.NodeCheckBox)
            {
                return;
            }
            m_CurrentFocusTreeListNode = currentNode;
            this.treeListSetCheckItems.SetFocusedNode(currentNode);
            this.GvCheckItemDetailRebind(currentNode);
        }

        /// <summary>
        /// 用于刷新右侧的检查项数据
        /// </summary>
        /// <param name="treeListNode"></param>
        private void GvCheckItemDetailRebind(TreeListNode treeListNode)
        {
            if (treeListNode == null)
            {
                return;
            }
            this.treeListSetCheckItems.SetFocusedNode(treeListNode);
            //节点层级
            int nodeLevel = (int)treeListNode.GetValue(1);
            //节点显示的字段
            string treeCurrentCaption = treeListNode.GetValue(0).ToString();
            TreeListNode parentNode = treeListNode.ParentNode;
            //父节点显示的字段
            string treeParentCaption = parentNode == null ? "" : parentNode.GetValue(0).ToString();
            Dictionary<string, DataTable> dicDataTable = new Dictionary<string, DataTable>();
            string resKey = treeCurrentCaption;
            // Each level reads its own dictionary. Levels 1 to 3 use the caption as the key, and
            // level 4 uses the parent caption and its own caption, such as "拓扑:道路线".
            switch (nodeLevel)
            {
                case 1:
                    dicDataTable = m_FirTreeListNodeDic;
                    break;
                case 2:
                    dicDataTable = m_SecTreeListNodeDic;
                    break;
                case 3:
                    dicDataTable = m_TrdTreeListNodeDic;
                    break;
                case 4:
                    resKey = string.Format("{0}:{1}", treeParentCaption, treeCurrentCaption);
                    dicDataTable = m_ForthTreeListNodeDic;
                    break;
            }
            // Clicking the node whose table is already shown does nothing, so the grid keeps its
            // columns and focused row.
            if (resKey.Equals(this.m_CurrentTreeListNodeName, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }
            // 该判断必须要进行，因为第一个点击弹出还未初始化，应该给其默认值
            if (dicDataTable.ContainsKey(resKey))
            {
                m_CurrentTreeListNodeName = resKey;
                // Columns are cleared so the grid rebuilds them from the new table's schema,
                // because each level's table has different columns.
                this.gvCheckItemDetail.Columns.Clear();
                this.grCtrlCheckItemInfo.DataSource = dicDataTable[resKey];
                // Only third- and fourth-level tables have a 选择 column, and only those get the
                // shared check editor whose handler syncs the tree.
                GridColumn needEditCol = this.gvCheckItemDetail.Columns["选择"];
                if (nodeLevel == 3 || nodeLevel == 4 && needEditCol != null)
                {
                    needEditCol.ColumnEdit = this.m_GvCheckItemSelectColumnEdit;
                }
                //只允许检查项信息表的第一列(选择列)编辑
                SetGridViewColumnEditable(this.gvCheckItemDetail, 0);
            }
        }

        /// <summary>
        /// 针对点击第一层级节点和第二层级节点界面右侧的gridControl中的数据不能修改
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="editableColumnIndex"></param>
        private void SetGridViewColumnEditable(GridView gridView, int editableColumnIndex)
        {
            // A null view or a negative index leaves the grid unchanged. Otherwise every column
            // except the given one is made read-only.
            if (gridView == null || editableColumnIndex < 0)
            {
                return;
            }
            int columnCounts = gridView.Columns.Count;
            for (int i = 0; i < columnCounts; i++)
            {
                gridView.Columns[i].OptionsColumn.AllowEdit = (i == editableColumnIndex ? true : false);
            }
        }

        private void simpleBtnSave_Click(object sender, EventArgs e)
        {
            bool hasSettedBindCommandInfo = false;
            bool hasSettedCheckItems = false;
            // The old values are kept so they can be restored if the confirmation is refused,
            // because the changes below are written straight into the shared attribute.
            var oldLibName = m_CurrentFlowNodeAttribute.LibName;
            var oldClassName = m_CurrentFlowNodeAttribute.ClassName;
            var oldFunName = m_CurrentFlowNodeAttribute.FunName;
            var oldDicCheckItem = m_CurrentFlowNodeAttribute.DicCheckItem;
            // If no row was ever selected (index -1), the command binding stays as it was. A
            // selected index whose row is now unchecked clears the library, class and function
            // names.
            if (m_CurrentSelectCommandRowIndex != -1)
            {
                // true.Equals counts only a cell holding true as selected, so a DBNull or false
                // cell falls into the clearing branch.
                bool selectInfo =
                    true.Equals(
                        this.gvBindCommands.GetRowCellValue(m_CurrentSelectCommandRowIndex,
                            "选择"));
                if (selectInfo)
                {
                    // ".dll" is added back, matching the form the parsers compared against. Every
                    // bound command gets the function name OnClick.
                    string libname = this.gvBindCommands.GetRowCellValue(m_CurrentSelectCommandRowIndex,
                        "动态库名称").ToString() + ".dll";
                    string internalClassName = this.gvBindCommands.GetRowCellValue(m_CurrentSelectCommandRowIndex,
                        "类名").ToString();
                    string funName = "OnClick";
                    m_CurrentFlowNodeAttribute.LibName = libname;
                    m_CurrentFlowNodeAttribute.ClassName = internalClassName;
                    m_CurrentFlowNodeAttribute.FunName = funName;
                    hasSettedBindCommandInfo = selectInfo;
                }
                else
                {
                    m_CurrentFlowNodeAttribute.LibName = "";
                    m_CurrentFlowNodeAttribute.ClassName = "";
                    m_CurrentFlowNodeAttribute.FunName = "";
                }
            }




            //从第三级节点的字典中取出需要检查的项
            Dictionary<string, DataTable> dicOfCheckItems = m_TrdTreeListNodeDic;
            // 检查项类型（电、拓扑、标准等） 对应的检查项编码字符串。编码之间以“，”分隔
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            // When the check tab was never opened, the step keeps its saved check items.
            if (dicOfCheckItems.Count > 0)
            {
                hasSettedCheckItems = true;
                // Each type table contributes its checked codes joined by commas; for example,
                // rows T01 and T03 checked give "T01,T03". Types with nothing checked are left out
                // of the dictionary.
                foreach (string key in dicOfCheckItems.Keys)
                {
                    DataTable dtSecondNode = dicOfCheckItems[key];
                    string tCodes = "";
                    foreach (DataRow dr in dtSecondNode.Rows)
                    {
                        if ((bool)dr["选择"])
                        {
                            tCodes = tCodes + dr["tcode:检查代码"] + ",";
                        }
                    }
                    if (!string.IsNullOrEmpty(tCodes))
                    {
                        tCodes = tCodes.Substring(0, tCodes.Length - 1);
                        tempDic.Add(key, tCodes);
                    }
                }
            }
            // Only after the check tab has been opened do the tables reflect the user's choices,
            // so only then is the rebuilt dictionary written.
            if (m_SetCheckItemFlag)
            {
                this.m_CurrentFlowNodeAttribute.DicCheckItem = tempDic;
            }

            string msgInfo = string.Empty;
            // With both a command and check items set, no question is asked and the dialog closes
            // with OK at once.
            if (!hasSettedBindCommandInfo && !hasSettedCheckItems)
            {
                msgInfo = "当前既未设置绑定的命令，未设置检查项，是否保存?";
            }
            else if (hasSettedBindCommandInfo && !hasSettedCheckItems)
            {
                msgInfo = "当前只设置了绑定的命令，未设置检查项，是否保存?";
            }
            else if ((!hasSettedBindCommandInfo) && hasSettedCheckItems)
            {
                msgInfo = "当前只设置了检查项，未设置绑定的命令，是否保存?";
            }
            // The dialog closes with OK unless Cancel is pressed in the question box.
            if (string.IsNullOrEmpty(msgInfo) || XtraMessageBox.Show(msgInfo, "询问", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // Restores the values read at the start of this click. DialogResult.None keeps the
                // form open so the user can change the settings and press Save again.
                m_CurrentFlowNodeAttribute.LibName = oldLibName;
                m_CurrentFlowNodeAttribute.ClassName = oldClassName;
                m_CurrentFlowNodeAttribute.FunName = oldFunName;
                m_CurrentFlowNodeAttribute.DicCheckItem = oldDicCheckItem;
                this.DialogResult = DialogResult.None;
            }
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            // The attribute is changed only inside the Save handler and is restored there when its
            // question is refused, so cancelling returns it as it was.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
