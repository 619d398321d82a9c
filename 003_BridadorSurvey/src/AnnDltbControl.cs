/*
 * A settings panel that builds label text for one map layer. It has four fixed root rows, one per
 * label side, and each holds ordered option rows whose columns are name, start position, length
 * and filter. On load it gets the layer and its fields from the current map, adds the roots, then
 * fills option rows from the XML settings file. A right-click menu adds rows through a
 * field-picker or fixed-value dialog, deletes rows or moves them among siblings, and column 3
 * takes an expression from a builder dialog. GetAnnSetting turns the tree back into lists keyed by
 * side name, and SaveCfgInfo rewrites the layer's settings item from that result, in the element
 * order Load reads back.
 */
using Bridador.BaseGisOper;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
namespace Bridador.Survey
{
    public partial class AnnDltbControl : AnnBaseControl
    {
        public AnnDltbControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layer name looked up in the current map and used as the name attribute of the settings
        /// item, both when loading and when saving.
        /// </summary>
        private const string _strDltbLyr = "地类图斑";
        private const string _strDltbAnn = "地类图斑注记";


        private Map _map = null;
        /// <summary>
        /// Set in Load; stays null when there is no current map or no such layer, and then the
        /// field dialog gets no sample record.
        /// </summary>
        private SFeatureCls _sfcls_dltb = null;
        private SFeatureCls _sfcls_dltbAnn = null;
        /// <summary>
        /// Field list of the layer, passed to the field-picker dialog; stays null if the layer is
        /// not found.
        /// </summary>
        private Fields _flds = null;

        #region 窗体加载
        private void AnnDltbControl_Load(object sender, EventArgs e)
        {
            // Everything layer-related is optional: with no current map the layer and fields stay
            // null, but the tree and the saved settings are still built.
            _map = BaseGlobalOper.bridadorGetCurMap(null);
            if (_map != null)
            {
                _sfcls_dltb = BaseMapOper.bridadorMapGetsfcls(_map, _strDltbLyr, true);
                _sfcls_dltbAnn = BaseMapOper.bridadorMapGetsfcls(_map, _strDltbAnn, true);
                if (_sfcls_dltb != null)
                {
                    _flds = _sfcls_dltb.Fields;
                }
            }

            // Hooked here so the button in the column-3 editor opens the expression builder.
            repositoryItemButtonEdit1.ButtonClick += repositoryItemButtonEdit1_ButtonClick;
            // Ids of the four root rows in append order; the settings loop indexes this list by
            // the position of each option element, so the file's element order must match this
            // order.
            List<int> parentNodeIds = new List<int>();

            // 首先生成注记样式
            // 上注
            TreeListNode parentNote1 = treeList_annText.AppendNode(null, -1, 0, 0, 0);
            parentNote1.SetValue(0, "上");
            parentNodeIds.Add(parentNote1.Id);
            // 下注
            TreeListNode parentNote2 = treeList_annText.AppendNode(null, -1, 0, 0, 0);
            parentNote2.SetValue(0, "下");
            parentNodeIds.Add(parentNote2.Id);
            // 左注
            TreeListNode parentNote3 = treeList_annText.AppendNode(null, -1, 0, 0, 0);
            parentNote3.SetValue(0, "左");
            parentNodeIds.Add(parentNote3.Id);
            // 右注
            TreeListNode parentNote4 = treeList_annText.AppendNode(null, -1, 0, 0, 0);
            parentNote4.SetValue(0, "右");
            parentNodeIds.Add(parentNote4.Id);

            // 读取配置
            try
            {
                // Settings file under the main config folder; when it is missing, the roots simply
                // stay empty.
                string strPath = $"{Bridador.BaseOper.BaseOperate.GetMainConfigPath()}\\XmlConfig\\注记设置.xml";
                if (File.Exists(strPath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null resolver keeps the loader from fetching external DTDs or entities.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(strPath);
                    // 地类图斑
                    XmlNode xmlNoteItemNode = xmlDoc.SelectSingleNode($"root/item[@name='{_strDltbLyr}']");
                    if (xmlNoteItemNode != null)
                    {
                        // Counts option elements under the item; their element names are ignored,
                        // so the Nth element fills the Nth root. A fifth element would index past
                        // parentNodeIds, and the resulting exception ends loading in the catch
                        // below, keeping the rows already added.
                        int flag_option = 0;
                        foreach (XmlNode xmlOptionNode in xmlNoteItemNode.ChildNodes)
                        {
                            Dictionary<int, string> dicOption = new Dictionary<int, string>();
                            foreach (XmlNode xmlMemberNode in xmlOptionNode.ChildNodes)
                            {
                                // The dictionary is reused for each member, so it is cleared and
                                // the column counter restarts at 0. The member's children in
                                // document order become columns 0 to 3, e.g. name, position,
                                // length, filter as SaveCfgInfo writes them.
                                int flag_member = 0;
                                dicOption.Clear();
                                foreach (XmlNode xmlMemberChildNode in xmlMemberNode.ChildNodes)
                                {
                                    dicOption.Add(flag_member++, xmlMemberChildNode.InnerText);
                                }
                                // Members with no child elements add nothing.
                                if (dicOption.Count > 0)
                                {
                                    AppendOption(parentNodeIds[flag_option], dicOption);
                                }
                            }
                            flag_option++;
                        }
                    }
                }
            }
            catch (Exception Err)
            {
                // Any load or parse failure is shown as a message and not rethrown.
                XtraMessageBox.Show(Err.Message);
            }
            treeList_annText.ExpandAll();
        }
        #endregion


        #region  函数

        /// <summary>
        /// 添加设计数据
        /// </summary>
        /// <param name="node_id"></param>
        /// <param name="dicVals"></param>
        private void AppendOption(int node_id, Dictionary<int, string> dicVals)
        {
            // Column 0 is both the row's name and its match key; without it nothing is added or
            // changed.
            if (!dicVals.ContainsKey(0))
            {
                return;
            }

            TreeListNode newNode = null;
            TreeListNode parentNoteNode = treeList_annText.FindNodeByID(node_id);
            // A sibling with the same column-0 text is reused, so a duplicate name overwrites that
            // row instead of adding a second one. For example, appending name X twice under one
            // root leaves a single X row holding the later values.
            foreach (TreeListNode subNode in parentNoteNode.Nodes)
            {
                string str = subNode.GetDisplayText(0);
                if(str == dicVals[0])
                {
                    newNode = subNode;
                    break;
                }
            }
            if(newNode == null)
            {
                // New rows go last under the parent.
                newNode = treeList_annText.AppendNode(null, parentNoteNode.Id, 1, 1, 1);
            }

            // Only the keys present are written, so on a reused row any column missing from the
            // dictionary keeps its old value.
            foreach (int key in dicVals.Keys)
            {
                newNode.SetValue(key, dicVals[key]);
            }
        }
        #endregion
        #region 注记选项操作

        /// <summary>
        /// 点击弹出菜单上添加地类图斑字段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_addFld_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Sample record from the layer for the dialog; stays null when the layer is absent or
            // the query returns no records.
            Record rec = null;
            if (_sfcls_dltb != null)
            {
                RecordSet rs = _sfcls_dltb.Select(null);
                if (rs != null && rs.Count > 0)
                {
                    rs.MoveFirst();
                    rec = rs.Att;
                }
            }

            FrmAppendNode form = new FrmAppendNode(_flds, rec);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The menu offers this item only on root rows, so the focused node is the root the
                // new option goes under. If the dialog's Vals lack key 0, AppendOption adds
                // nothing.
                AppendOption(treeList_annText.FocusedNode.Id, form.Vals);
            }
            treeList_annText.ExpandAll();
        }



        /// <summary>
        /// 点击弹出菜单上添加固定值按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barCheckItem_addVal_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

            // Same path as adding a field, but the values come from a dialog that is given no
            // layer data.
            FrmAppendFixedValue form = new FrmAppendFixedValue();
            if (form.ShowDialog() == DialogResult.OK)
            {
                AppendOption(treeList_annText.FocusedNode.Id, form.Vals);
            }
            treeList_annText.ExpandAll();
        }


        /// <summary>
        /// 点击弹出菜单上删除选项按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_del_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Only offered on option rows, so the four roots that loading and GetAnnSetting depend
            // on are never removed here.
            treeList_annText.DeleteNode(treeList_annText.FocusedNode);
        }


        /// <summary>
        /// 点击弹出菜单上的上移选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_up_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            TreeListNode currentNode = treeList_annText.FocusedNode;
            TreeListNode prevNode = currentNode.PrevNode;
            // Taking the previous sibling's index moves the row one step up. The menu hides this
            // item when there is no previous sibling, so prevNode is set whenever it can be
            // clicked.
            treeList_annText.SetNodeIndex(currentNode, treeList_annText.GetNodeIndex(prevNode));
        }

        /// <summary>
        /// 弹出菜单上的下移选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_down_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            TreeListNode currentNode = treeList_annText.FocusedNode;
            TreeListNode nextNode = currentNode.NextNode;
            // Taking the next sibling's index moves the row one step down; the menu hides this
            // item when no next sibling exists.
            treeList_annText.SetNodeIndex(currentNode, treeList_annText.GetNodeIndex(nextNode));
        }

        #endregion
        #region 表达式操作
        /// <summary>
        /// 根据焦点节点设置条件列是否可编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_annText_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (treeList_annText.FocusedNode != null)
            {
                // Root rows carry no filter, so column 3 and its button are locked for them and
                // opened for option rows.
                if (treeList_annText.FocusedNode.ParentNode == null)
                {
                    treeListColumn3.OptionsColumn.AllowEdit = false;
                    treeListColumn3.OptionsColumn.ReadOnly = true;
                    repositoryItemButtonEdit1.Buttons[0].Visible = false;
                }
                else
                {
                    treeListColumn3.OptionsColumn.AllowEdit = true;
                    treeListColumn3.OptionsColumn.ReadOnly = false;
                    repositoryItemButtonEdit1.Buttons[0].Visible = true;
                }
            }
        }

        /// <summary>
        /// 打开表达式生成器设置条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repositoryItemButtonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The builder is given the layer found by name in the current map, so the expression
            // is built against that layer.
            MapLayer layer = BaseGlobalOper.bridadorMapCurGetLayer(_strDltbLyr);
            FormInPutExp form = new FormInPutExp(layer);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (treeList_annText.FocusedNode != null)
                {
                    // Column 3 is what GetAnnSetting reads back as the option's filter.
                    treeList_annText.FocusedNode.SetValue(3, form.m_strExp);
                }
            }
        }
        #endregion

        #region 右键操作，添加等
        private void treeList_annText_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point hitPoint = new Point(e.X, e.Y);
                TreeListHitInfo info = treeList_annText.CalcHitInfo(hitPoint);
                if (info != null && info.Node != null)
                {
                    // Focusing the hit node first makes every menu handler act on the row that was
                    // right-clicked.
                    treeList_annText.FocusedNode = info.Node;
                    // 大类别
                    if (info.Node.ParentNode == null)
                    {
                        // Roots can only receive new options; option rows can only be deleted or
                        // moved.
                        barButtonItem_addFld.Visibility = BarItemVisibility.Always;
                        barCheckItem_addVal.Visibility = BarItemVisibility.Always;
                        barButtonItem_del.Visibility = BarItemVisibility.Never;
                        barButtonItem_up.Visibility = BarItemVisibility.Never;
                        barButtonItem_down.Visibility = BarItemVisibility.Never;
                    }
                    else
                    {
                        barButtonItem_addFld.Visibility = BarItemVisibility.Never;
                        barCheckItem_addVal.Visibility = BarItemVisibility.Never;
                        barButtonItem_del.Visibility = BarItemVisibility.Always;
                        // Up and down are shown only when a sibling exists on that side, which the
                        // move handlers rely on.
                        if (treeList_annText.FocusedNode.PrevNode == null)
                        {
                            barButtonItem_up.Visibility = BarItemVisibility.Never;
                        }
                        else
                        {
                            barButtonItem_up.Visibility = BarItemVisibility.Always;
                        }


                        if (treeList_annText.FocusedNode.NextNode == null)
                        {
                            barButtonItem_down.Visibility = BarItemVisibility.Never;
                        }
                        else
                        {
                            barButtonItem_down.Visibility = BarItemVisibility.Always;
                        }
                    }
                    // MousePosition is in screen coordinates, which is what the popup is placed
                    // by.
                    popupMenu_oper.ShowPopup(MousePosition);
                }
            }

        }
        #endregion
        #region 保存配置

        /// <summary>
        /// 获取所有注记设置
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, List<AnnParamer>> GetAnnSetting()
        {
            Dictionary<string, List<AnnParamer>> dicNotes = new Dictionary<string, List<AnnParamer>>();
            if (treeList_annText.Nodes != null)
            {
                foreach (TreeListNode subNode in treeList_annText.Nodes)
                {
                    // Each root's Id is cast to OptionType, and the enum name becomes the key. The
                    // roots' Ids must therefore line up with the enum values in the order Load
                    // appended them.
                    OptionType eType = (OptionType)subNode.Id;
                    string strNoteItem = Enum.GetName(typeof(OptionType), eType);
                    // Guards against two roots that resolve to the same name.
                    if (!dicNotes.ContainsKey(strNoteItem))
                    {
                        dicNotes.Add(strNoteItem, new List<AnnParamer>());
                    }
                    foreach (TreeListNode child in subNode.Nodes)
                    {
                        AnnParamer ap = new AnnParamer();
                        // Display text is read, so every value comes back as a string. Column
                        // order is name, start position, length, filter.
                        ap.OptionName = child.GetDisplayText(0);
                        ap.OptionStartPos = child.GetDisplayText(1);
                        ap.OptionLength = child.GetDisplayText(2);
                        ap.OptionFilter = child.GetDisplayText(3);
                        dicNotes[strNoteItem].Add(ap);
                    }
                }
            }
            return dicNotes;
        }


        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="bMsg">是否需要显示信息</param>
        public override void SaveCfgInfo(string strPath, bool bMsg)
        {
            // Only an existing file is rewritten; a blank path or missing file returns silently,
            // even when bMsg is set.
            if (!string.IsNullOrWhiteSpace(strPath) && File.Exists(strPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(strPath);
                    XmlNode xmlNoteItemNode = xmlDoc.SelectSingleNode($"root/item[@name='{_strDltbLyr}']");
                    // The item element is never created here, only its contents replaced.
                    if (xmlNoteItemNode == null)
                    {
                        if (bMsg)
                        {
                            XtraMessageBox.Show("配置文件错误！");
                        }
                        return;
                    }
                    // 清除其下节点
                    int count = xmlNoteItemNode.ChildNodes.Count;
                    // Removes from the end because ChildNodes is live and shifts down after each
                    // removal.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        xmlNoteItemNode.RemoveChild(xmlNoteItemNode.ChildNodes[i]);
                    }

                    // 添加节点
                    Dictionary<string, List<AnnParamer>> notes = GetAnnSetting();
                    if (notes != null)
                    {
                        foreach (string strPos in notes.Keys)
                        {
                            // Option elements are named after the side key, but Load ignores these
                            // names and goes by element order.
                            XmlNode xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, strPos, null);
                            foreach (AnnParamer ap in notes[strPos])
                            {
                                // The member's children are written in the order Load maps to
                                // columns 0 to 3.
                                XmlNode xmlNoteNode = xmlDoc.CreateNode(XmlNodeType.Element, "member", null);
                                XmlNode xmlParaName = xmlDoc.CreateNode(XmlNodeType.Element, "name", null);
                                xmlParaName.InnerText = ap.OptionName;
                                xmlNoteNode.AppendChild(xmlParaName);
                                XmlNode xmlParaPos = xmlDoc.CreateNode(XmlNodeType.Element, "position", null);
                                xmlParaPos.InnerText = ap.OptionStartPos;
                                xmlNoteNode.AppendChild(xmlParaPos);
                                XmlNode xmlParaLen = xmlDoc.CreateNode(XmlNodeType.Element, "length", null);
                                xmlParaLen.InnerText = ap.OptionLength;
                                xmlNoteNode.AppendChild(xmlParaLen);
                                XmlNode xmlParaFlt = xmlDoc.CreateNode(XmlNodeType.Element, "filter", null);
                                xmlParaFlt.InnerText = ap.OptionFilter;
                                xmlNoteNode.AppendChild(xmlParaFlt);
                                xmlNode.AppendChild(xmlNoteNode);

                            }
                            xmlNoteItemNode.AppendChild(xmlNode);
                        }
                    }
                    // Until this call all changes exist only in memory, so an exception before it
                    // leaves the file untouched.
                    xmlDoc.Save(strPath);
                    if (bMsg)
                    {
                        XtraMessageBox.Show("设置成功！");
                    }
                }
                catch (Exception Err)
                {
                    // Errors are shown even when bMsg is false.
                    XtraMessageBox.Show(Err.Message);
                }
            }
        }
        #endregion

    }
}
