/*
 * Builds and edits a two-column legend tree (name and symbol picture) over a LandMapLegend that
 * must first be given through SetLegendObj, with InitTree adding the columns that receive each
 * node's {name, image} values. BuildTree reads the legend's sort mode, walks every legend item and
 * lets InsertRootItem open a new root whenever the grouping key changes, then appends one child
 * per item carrying its SLegItem in Tag. Group roots made for class sorting carry a RootItemTag
 * whose child count is raised or lowered by the add and delete methods so captions stay in step.
 * Symbol pictures come from LegendConvertor and are cropped through a GDI bitmap in CaptureImage.
 */
#region 命名空间引用
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Data;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Info;
using MapGIS.MapEditor.Plugin;

using Bridador.DcMainUI;
#endregion

namespace Bridador.Survey
{
    // 图例树控件
    public class LegendTreeCtrl : TreeList
    {
        #region 变量及属性

        // 节点与图例序号的键-值对
        private Dictionary<TreeListNode, int> m_mapLeg = new Dictionary<TreeListNode, int>();

        // 图例对象
        public LandMapLegend m_pLegendObj = null;

        // 显示字段的最大长度
        private int m_nMaxTxtLen;
        #endregion

        #region 树内容的处理
        /// <summary>
        /// Returns a new root only when the current item's group key differs from the one held in
        /// the ref flags, otherwise null, so grouping follows consecutive runs in the order items
        /// are read. Mode 1 groups by geometry kind, mode 2 by class string, and any other value
        /// puts everything under one unclassified root.
        /// </summary>
        private TreeListNode InsertRootItem(SLegItem LegItem, short nClsType, ref GeomType nTmpFlag, ref string strTmpFlag)
        {
            //不存在
            if (m_pLegendObj == null) return null;

            string txtRootItem = null;
            TreeListNode rootNode = null;
            if (nClsType == 1)
            {
                //点、线、注记、面
                if (LegItem.chLegType != nTmpFlag)
                {
                    // Resetting the class string keeps a later switch to class mode from matching
                    // a stale value.
                    strTmpFlag = "";
                    nTmpFlag = LegItem.chLegType;
                    if (nTmpFlag == GeomType.Pnt) txtRootItem = "点图例";
                    else if (nTmpFlag == GeomType.Lin) txtRootItem = "线图例";
                    else if (nTmpFlag == GeomType.Reg) txtRootItem = "区图例";
                    else txtRootItem = "注记图例";


                    // The caption count covers all items of this geometry kind, e.g. 5 point items
                    // give "点图例(5)".
                    int nChild = m_pLegendObj.legGetItemNum(nTmpFlag, null);
                    txtRootItem = String.Format("{0}({1})", txtRootItem, nChild);
                    rootNode = AppendNode(new object[] { txtRootItem, Properties.Resources.empty }, -1);
                }
            }
            else if (nClsType == 2)
            {
                //分类
                if (String.Compare(strTmpFlag, LegItem.szLegCls) != 0)
                {
                    // Geometry kind is reset to 0 so it cannot match the next item's kind by
                    // chance.
                    nTmpFlag = 0;
                    strTmpFlag = LegItem.szLegCls;

                    // Passing kind 0 with a class name counts the items in that class, which
                    // becomes the caption number.
                    int nChild = m_pLegendObj.legGetItemNum((GeomType)0, LegItem.szLegCls);

                    RootItemTag itemTag = new RootItemTag();
                    itemTag.iChildCount = nChild;
                    itemTag.strclsName = strTmpFlag;

                    txtRootItem = itemTag.GetDispText();
                    rootNode = AppendNode(new object[] { txtRootItem, Properties.Resources.empty }, -1);
                    // Only class roots get a RootItemTag; RenameNode, ExcuteDeleteNode and
                    // ExcuteAddNode update captions only through this tag.
                    rootNode.Tag = itemTag;
                }
            }
            else
            {
                //无排序
                if (String.Compare(strTmpFlag, "未分类") != 0)
                {
                    nTmpFlag = 0;
                    strTmpFlag = "未分类";
                    // The count comes from kind 0 and no class, the same total BuildTree loops
                    // over.
                    int nChild = m_pLegendObj.legGetItemNum((GeomType)0, null);
                    txtRootItem = string.Format("{0}({1})", "未分类", nChild);
                    rootNode = AppendNode(new object[] { txtRootItem, Properties.Resources.empty }, -1);
                }
            }

            return rootNode;
        }

        // 绘制空列表项
        private void DrawItem(int nIndex, Rectangle rect)
        {
        }

        // 查找与列表对应的图源中的树节点
        private TreeListNode FindLegTreeItem(int nIndex)
        {
            return null;
        }
        #endregion

        #region public interface
        //传入图例对象
        public void SetLegendObj(LandMapLegend pLeGendObj)
        {
            // A null argument is ignored, so detaching the legend is done through ClearTree(true)
            // instead.
            if (pLeGendObj == null) return;

            m_pLegendObj = pLeGendObj;
        }

        /// <summary>
        /// Rebuilds the whole tree from the legend; it does nothing until SetLegendObj has supplied
        /// one.
        /// </summary>
        public void BuildTree()
        {
            //检查图例对象
            if (m_pLegendObj == null) return;

            //清除树的内容
            ClearTree();

            int nMaxLen = 0;
            GeomType nTmpFlag = 0;
            string strTmpFlag = "";
            SLegItem legItm = null;
            TreeListNode rootItem = null;

            // 获取图例的组织方式
            short nTmpType = 0;
            string lpszFldName = null;
            bool isDescen = false;
            // nTmpType receives the grouping mode that InsertRootItem switches on; the field name
            // and direction are read but not used here.
            m_pLegendObj.legGetClsSort(ref nTmpType, ref lpszFldName, ref isDescen);

            // 添加叶子节点
            int nChild = m_pLegendObj.legGetItemNum((GeomType)0, null);

            for (int i = 0; i < nChild; i++)
            {
                // Items the legend cannot return (result 0 or less) are skipped, so their index i
                // gets no node.
                if (m_pLegendObj.legGetItem(i, ref legItm) <= 0) continue;

                // 插入分类节点
                TreeListNode newRoot = InsertRootItem(legItm, nTmpType, ref nTmpFlag, ref strTmpFlag);
                if (newRoot != null)
                {
                    // 非按类型、分类组织时展开节点
                    if (nTmpType != 1 && nTmpType != 2)
                    {
                        // This runs before any child exists; the ExpandAll after the loop is what
                        // opens the last root once its children are in.
                        newRoot.ExpandAll();
                    }
                    // rootItem keeps the current group root across iterations in which
                    // InsertRootItem returns null.
                    rootItem = newRoot;
                }

                // 处理图片
                var info = legItm.sFCls.GetInfo(legItm.Oid);
                // new Guid throws FormatException if ModelName is not a GUID string.
                System.Drawing.Image img = GetImageByDrawSymbol(info, new Guid(legItm.sFCls.ModelName));

                // 插入子节点
                TreeListNode childNode = AppendNode(new object[] { GetLegName(legItm.szLegName), img }, rootItem);

                // 添加两个附加属性
                legItm.info = info;
                // The SLegItem in Tag is what RefreshNode, RenameNode and ExcuteDeleteNode read
                // back.
                childNode.Tag = legItm;

                // 加入这个子节点到m_mapLeg中
                m_mapLeg.Add(childNode, i);

                // 计算显示范围
                string szTmpBuf = legItm.szLegName;
                int nBufLen = szTmpBuf.Length;
                // Tracks the longest raw legend name, markers included, for the width computed
                // below.
                if (nMaxLen < nBufLen) nMaxLen = nBufLen;
            }

            if (nMaxLen < 18) nMaxLen = 24;
            // A longest name under 18 characters is raised to 24, giving 192; a 30-character name
            // gives 240.
            m_nMaxTxtLen = nMaxLen * 8;

            if (rootItem != null && nTmpType != 1 && nTmpType != 2)
            {
                rootItem.ExpandAll();
            }
        }

        /// <summary>
        /// 更改某結點的圖片
        /// </summary>
        /// <param name="treeListNode"></param>
        public override void RefreshNode(TreeListNode treeListNode)
        {
            // 只处理代表一个要素的结点
            if (treeListNode.Level != 1)
            {
                return;
            }

            // Only level-1 nodes, the children under a root, are refreshed.
            if (treeListNode.Tag == null || treeListNode.Tag is SLegItem)
            {
                SLegItem legItem = treeListNode.Tag as SLegItem;

                // 保存失败则重新读取
                if (!legItem.Save())
                {
                    // If saving fails the item is reloaded so the node shows what is stored rather
                    // than the unsaved edit.
                    legItem.Load();
                }
                // The picture is drawn from the info attached to the item, not fetched again from
                // the feature class.
                System.Drawing.Image img = GetImageByDrawSymbol(legItem.info, new Guid(legItem.sFCls.ModelName));

                // 赋值,显示图例名称和图片
                treeListNode.SetValue(0, GetLegName(legItem.szLegName));
                treeListNode.SetValue(1, img);
            }
        }

        /// <summary>
        /// 给结点重命名
        /// </summary>
        /// <param name="treeListNode">被修改的分类结点</param>
        /// <param name="strNewName">修改后的名称</param>
        public void RenameNode(TreeListNode treeListNode, string strNewName)
        {
            // Only group roots holding a RootItemTag can be renamed.
            if (treeListNode == null || treeListNode.Tag == null ||
                !(treeListNode.Tag is RootItemTag))
            {
                return;
            }

            RootItemTag tag = treeListNode.Tag as RootItemTag;

            // 先修改图例库中的组织字段——遍历并Save()之
            if (treeListNode.HasChildren)
            {
                int iChildNum = treeListNode.Nodes.Count;
                // Each child's class string is changed and saved so the stored items follow the
                // new group name; a group with no children keeps its old name and caption.
                for (int i = iChildNum - 1; i >= 0; i--)
                {
                    TreeListNode tListChild = treeListNode.Nodes[i];

                    // 检查子节点的Tag
                    if (tListChild.Tag == null || !(tListChild.Tag is SLegItem))
                    {
                        continue;
                    }

                    SLegItem legItem = tListChild.Tag as SLegItem;
                    legItem.szLegCls = strNewName;
                    legItem.Save();
                }

                // 修改自己的Tag中的组织字段
                tag.strclsName = strNewName;
                // Same format as RootItemTag.GetDispText, e.g. "Roads(3)".
                string dispText = string.Format("{0}({1})", tag.strclsName, tag.iChildCount);

                // 保存修改后的信息
                treeListNode.Tag = tag;
                treeListNode.SetValue(0, dispText);
            }
        }

        /// <summary>
        /// A level-1 node is deleted from the legend store first and removed from the tree only if
        /// that succeeds; a level-0 node deletes its children recursively and is then removed.
        /// </summary>
        public void ExcuteDeleteNode(TreeListNode treeListNode)
        {
            // 结点的第一列的值就是名称
            if (treeListNode.Level == 1)
            {
                if (treeListNode.Tag == null || treeListNode.Tag is SLegItem)
                {
                    SLegItem legItem = treeListNode.Tag as SLegItem;
                    if (legItem.Delete())
                    {
                        // 修改“组织字段”Group层的字字符串
                        TreeListNode tListParent = treeListNode.ParentNode;//就是root项
                        if (tListParent.Tag != null && tListParent.Tag is RootItemTag)
                        {
                            RootItemTag tag = tListParent.Tag as RootItemTag;
                            // The parent's count and caption drop by one, e.g. "Roads(4)" becomes
                            // "Roads(3)".
                            tag.iChildCount--;

                            tListParent.Tag = tag;
                            tListParent.SetValue(0, tag.GetDispText());
                        }


                        DeleteNodeCore(treeListNode, false);
                    }
                }
            }
            else if (treeListNode.Level == 0)
            {
                //删除整个分级的图例
                if (treeListNode.HasChildren)
                {
                    int iChildNum = treeListNode.Nodes.Count;
                    // Walking from the last child backwards keeps the remaining indices valid
                    // while each deleted child leaves the Nodes collection.
                    for (int i = iChildNum - 1; i >= 0; i--)
                    {
                        ExcuteDeleteNode(treeListNode.Nodes[i]);
                    }
                }

                // The root is removed even if some child deletions failed.
                DeleteNodeCore(treeListNode, false);
            }
        }

        // 增加图式
        public void ExcuteAddNode(TreeListNode nodeParent, SLegItem item)
        {
            if (nodeParent == null)
            {
                return;
            }

            // The item must already carry symbol info before it is stored.
            if (item == null || item.info == null)
            {
                return;
            }

            // 插入数据库
            Int64 Oid = m_pLegendObj.AddLegPnt(item);
            // A positive Oid from AddLegPnt marks a successful insert; otherwise nothing changes
            // in the tree.
            if (Oid > 0)
            {
                // 处理图片
                item.Oid = Oid;

                // Info is read again under the new Oid so the picture and Tag reflect the stored
                // record.
                var info = item.sFCls.GetInfo(item.Oid);
                System.Drawing.Image img = GetImageByDrawSymbol(info, new Guid(item.sFCls.ModelName));

                // 插入子节点
                TreeListNode childNode = AppendNode(new object[] { GetLegName(item.szLegName), img }, nodeParent);

                // 添加两个附加属性
                item.info = info;
                childNode.Tag = item;

                // 修改“根节点”Tag
                RootItemTag tag = nodeParent.Tag as RootItemTag;
                // The count is raised through the parent's RootItemTag. Geometry-kind and
                // unsorted roots carry none, so their caption stays as it is.
                if (tag == null) return;
                ++tag.iChildCount;
                nodeParent.Tag = tag;
                nodeParent.SetValue(0, tag.GetDispText());
            }
        }

        /// <summary>
        /// Creates an empty group root whose caption starts as "name(0)"; ExcuteAddNode raises the
        /// count as items are added.
        /// </summary>
        public TreeListNode AddGrpNode(string strGrpName)
        {
            RootItemTag itemTag = new RootItemTag();
            itemTag.iChildCount = 0;
            itemTag.strclsName = strGrpName;

            string txtRootItem = itemTag.GetDispText();
            TreeListNode rootNode = AppendNode(new object[] { txtRootItem, Properties.Resources.empty }, -1);
            rootNode.Tag = itemTag;
            return rootNode;
        }
        #endregion

        #region utility函数
        // 生成控件代表的点符号和线符号的示意图
        // info是要绘制的地图目标，guid是地图目标所在的空间要素类。
        // 这个方法不应该是只属于这个控件的，所以定义为public static。
        public static System.Drawing.Image GetImageByDrawSymbol(
            GeomInfo info, Guid guid, double dScale = 1.0, bool bCut = true)
        {
            // Renders the symbol into a 48×48 square scaled by dScale, e.g. 96×96 for dScale 2.
            System.Drawing.Image imgRst = LegendConvertor.GetImageByDrawSymbol(info,
                new System.Drawing.Size((int)(48 * dScale), (int)(48.0 * dScale)), 9, guid);
            if (!bCut)
            {
                return imgRst;
            }

            System.Drawing.Image imgRet = null;
            if (imgRst != null)
            {
                // Keeps a band starting 9·dScale down, 48·dScale wide and 30·dScale high; at
                // dScale 1 that is rows 9 to 38 of the 48-pixel render. The full render is
                // disposed, and a null render yields null.
                imgRet = CaptureImage(imgRst, 0, (int)(9 * dScale), (int)(dScale * 48), (int)(dScale * 30));
                imgRst.Dispose();
            }

            return imgRet;
        }

        // 获取不含特殊字符的图例名字
        private string GetLegName(string strLegNameOrg)
        {
            if (strLegNameOrg == null)
            {
                return null;
            }

            // Strips the "#+" and "#-" markers from the displayed name, e.g. "A#+B#-" becomes
            // "AB".
            strLegNameOrg = strLegNameOrg.Replace("#+", "");
            strLegNameOrg = strLegNameOrg.Replace("#-", "");

            return strLegNameOrg;
        }

        /// <summary>
        /// GetHbitmap creates a GDI object the garbage collector does not free, so CaptureImage
        /// releases it with this call.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        //从图像中截取指针指定大小的图像
        public static System.Drawing.Image CaptureImage
        (System.Drawing.Image fromImage, int offsetX, int offsetY, int width, int height)
        {
            // Copies the requested source rectangle to the top-left of a new ARGB bitmap of the
            // same size.
            using (Bitmap map = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics gfo = Graphics.FromImage(map))
                {
                    gfo.DrawImage(fromImage, 0, 0, new Rectangle(offsetX, offsetY, width, height), GraphicsUnit.Pixel);
                }
                // Converting through an HBITMAP with a white background flattens any transparent
                // pixels onto white.
                IntPtr hBitmap = map.GetHbitmap(Color.White);
                try
                {
                    // FromHbitmap builds a separate image, so the handle can be freed in finally
                    // and the using block can dispose the bitmap.
                    return Image.FromHbitmap(hBitmap);
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        #endregion

        #region virtual interface
        /// <summary>
        /// Does nothing while no legend is set. With bFree the legend is cleared and dropped, so
        /// BuildTree does nothing until SetLegendObj is called again.
        /// </summary>
        public void ClearTree(bool bFree = false)
        {
            if (m_pLegendObj == null) return;

            //清除树的内容
            ClearNodes();
            if (m_mapLeg.Count > 0) m_mapLeg.Clear();
            if (bFree) { m_pLegendObj.legClear(true); m_pLegendObj = null; }
        }

        public short SetDefParam()
        {
            return 0;
        }

        /// <summary>
        /// Values passed to AppendNode are positional, name then image, matching the order these
        /// two columns are added.
        /// </summary>
        public void InitTree()
        {
            TreeListColumn col1 = new TreeListColumn();
            col1.Caption = "名称";
            col1.Name = "名称";
            col1.FieldName = "名称";
            col1.Width = 200;
            col1.MinWidth = 160;
            col1.Visible = true;
            col1.VisibleIndex = 0;
            col1.OptionsColumn.AllowEdit = false;
            col1.OptionsColumn.AllowMove = false;
            col1.OptionsColumn.AllowSort = false;

            TreeListColumn col2 = new TreeListColumn();
            col2.Caption = "图例";
            col2.Name = "图例";
            col2.FieldName = "图例";
            col2.Width = 90;
            col2.Visible = true;
            col2.MinWidth = 50;
            col2.VisibleIndex = 0;
            col2.OptionsColumn.FixedWidth = true;
            // The picture editor lets the Image values stored in this column display as pictures.
            RepositoryItemPictureEdit pic = new RepositoryItemPictureEdit();
            col2.ColumnEdit = pic;
            col2.OptionsColumn.AllowEdit = false;
            col2.OptionsColumn.AllowMove = false;
            col2.OptionsColumn.AllowSort = false;

            this.Columns.AddRange(new TreeListColumn[] { col1, col2 });
        }
        #endregion
    }

    // TreeListNode.Tag，这个字段的保留主要是对于主级目录有用。
    // 这样就可以根据主级向下遍历了
    public class RootItemTag
    {
        #region 变量及属性
        /// <summary>
        /// Group name shown in the root caption and written into children's class strings by
        /// RenameNode.
        /// </summary>
        public string strclsName;
        /// <summary>
        /// Kept in step by hand: ExcuteAddNode raises it and ExcuteDeleteNode lowers it.
        /// </summary>
        public int iChildCount;
        #endregion

        #region public方法
        /// <summary>
        /// Produces "name(count)", e.g. "Roads" with 3 children gives "Roads(3)".
        /// </summary>
        public string GetDispText()
        {
            return string.Format("{0}({1})", strclsName, iChildCount);
        }
        #endregion
    }
}
