/*
 * Shows administrative regions from the region index table as a DevExpress tree and lets the user
 * pick them. UserControlRegionTree loads the regions of one year and filters them by the wanted
 * codes and the root. It links each region to the region with the longest ParentPrefix that starts
 * its code, and it stores the BaseRegionObject in the 名称 column. Setting CurYear is what reloads
 * it. BaseRegionTreeForm wraps it in an OK/Cancel dialog, PopupRegionTree in a drop-down that
 * reports one padded code, and BasePublicUIOper finds and focuses a node by code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseDC;
using Bridador.BaseDC.XzDw;
using Bridador.BaseGisOper;

namespace Bridador.BaseOneMap
{
    /// <summary>
    /// 年度改变
    /// </summary>
    public delegate void SelectYearChangedHandler(string strYear);

    /// <summary>
    /// 行政区划树：数据中心行政区索引表中某年度的区划，按代码前缀成树；"名称"列的值为BaseRegionObject
    /// </summary>
    public class UserControlRegionTree : UserControl
    {
        /// <summary>
        /// SetFocusedRegionNode looks the column up by this same name.
        /// </summary>
        public const string strColName = "名称";

        private readonly string m_strRoot;
        private readonly int m_iDepth;
        private readonly bool m_bMulSel;
        private readonly List<string> m_lstCode;
        private readonly ComboBox m_cmbYear;
        private readonly TreeListColumn m_col;
        /// <summary>
        /// Year of the loaded tree; null when the table holds no years.
        /// </summary>
        private string m_strYear;

        /// <param name="strRoot">根区划代码，空为全部</param>
        /// <param name="iDepth">显示的级数</param>
        /// <param name="bMulSel">是否多选(勾选)</param>
        /// <param name="bHasYear">是否可选年度</param>
        /// <param name="lstCode">只显示这些代码及其上级，空为不限</param>
        public UserControlRegionTree(string strRoot, int iDepth, bool bMulSel, bool bHasYear, List<string> lstCode = null)
        {
            m_strRoot = strRoot;
            m_iDepth = iDepth;
            m_bMulSel = bMulSel;
            m_lstCode = lstCode;
            Tree = new TreeList { Dock = DockStyle.Fill };
            Tree.OptionsView.ShowCheckBoxes = bMulSel;
            m_col = new TreeListColumn { FieldName = strColName, Caption = strColName, Visible = true };
            Tree.Columns.Add(m_col);
            Controls.Add(Tree);
            if (bHasYear)
            {
                m_cmbYear = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
                m_cmbYear.Items.AddRange(GetYears().Cast<object>().ToArray());
                // Picking a year in the box goes through CurYear, which reloads the tree.
                m_cmbYear.SelectedIndexChanged += (s, e) => CurYear = m_cmbYear.SelectedItem as string;
                // The tree is added before the year box, so the later box docks at the top first
                // and the tree fills the space that is left.
                Controls.Add(m_cmbYear);
            }
            // Setting null loads the latest year; CurRegionLst is still null here, so the tree is
            // always built once, even when there are no years.
            CurYear = null;
        }

        public TreeList Tree { get; private set; }

        /// <summary>树中的全部区划</summary>
        public List<BaseRegionObject> CurRegionLst { get; private set; }

        public event SelectYearChangedHandler SelectYearChanged;

        /// <summary>当前年度；设为空时取最新年度，改变时重建树</summary>
        public string CurYear
        {
            get { return m_strYear; }
            set
            {
                // Years are sorted ascending as text, so the last one is the latest for four-digit
                // years.
                string strYear = string.IsNullOrEmpty(value) ? GetYears().LastOrDefault() : value;
                // This guard also ends the round trip when setting SelectedItem below fires
                // SelectedIndexChanged and sets the same year again.
                if (CurRegionLst != null && strYear == m_strYear)
                {
                    return;
                }
                m_strYear = strYear;
                LoadTree();
                if (m_cmbYear != null && !Equals(m_cmbYear.SelectedItem, strYear))
                {
                    m_cmbYear.SelectedItem = strYear;
                }
                // Handlers run after every reload; during the constructor none can be attached
                // yet.
                if (SelectYearChanged != null)
                {
                    SelectYearChanged(m_strYear);
                }
            }
        }

        /// <summary>
        /// 多选时为勾选的区划，单选时为焦点区划
        /// </summary>
        public BaseRegionObjects GetCurrentSelect()
        {
            BaseRegionObjects objs = new BaseRegionObjects();
            // In single-select mode the focused node may be null; such a node is skipped below,
            // giving an empty list.
            IEnumerable<TreeListNode> nodes = m_bMulSel ? AllNodes(Tree.Nodes).Where(n => n.Checked) : new[] { Tree.FocusedNode };
            foreach (TreeListNode node in nodes)
            {
                BaseRegionObject obj = node == null ? null : node.GetValue(m_col) as BaseRegionObject;
                if (obj != null)
                {
                    objs.Add(obj);
                }
            }
            return objs;
        }

        /// <summary>
        /// Depth-first walk that yields each node before its children.
        /// </summary>
        private static IEnumerable<TreeListNode> AllNodes(TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                yield return node;
                foreach (TreeListNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private static List<string> GetYears()
        {
            // Reads the whole index table on every call and drops empty years.
            return new CRegionIndex().GetDataRow("", false).Select(r => r[XzqIndexTable.strYear].ToString())
                .Where(s => s.Length > 0).Distinct().OrderBy(s => s).ToList();
        }

        private void LoadTree()
        {
            // An empty year loads every row; quotes in the year are doubled for the SQL literal.
            string strWhere = string.IsNullOrEmpty(m_strYear) ? "" : string.Format("[{0}]='{1}'", XzqIndexTable.strYear, m_strYear.Replace("'", "''"));
            List<BaseRegionObject> lstObj = new CRegionIndex().GetDataRow(strWhere, true)
                .Select(r => new BaseRegionObject(r[FN_COMM_MG.strXzqdm].ToString(), r[FN_COMM_MG.strXzqmc].ToString(), m_strYear)).ToList();
            if (m_lstCode != null)
            {
                // A region stays if any wanted code starts with its ParentPrefix. For example,
                // wanted code 110101 keeps 110000, 110100 and 110101 itself, but not 110102.
                lstObj = lstObj.Where(o => m_lstCode.Any(c => c.StartsWith(o.ParentPrefix))).ToList();
            }
            if (!string.IsNullOrEmpty(m_strRoot))
            {
                BaseRegionObject root = lstObj.FirstOrDefault(o => o.RegionCode == m_strRoot);
                // An unknown root code gives an empty tree; otherwise the root and every code
                // starting with its prefix stay, e.g. root 110000 keeps all codes starting with
                // 11.
                lstObj = root == null ? new List<BaseRegionObject>() : lstObj.Where(o => o.RegionCode.StartsWith(root.ParentPrefix)).ToList();
            }
            CurRegionLst = lstObj;
            Tree.BeginUpdate();
            Tree.ClearNodes();
            Dictionary<BaseRegionObject, TreeListNode> dicNode = new Dictionary<BaseRegionObject, TreeListNode>();
            // Shorter codes go first, so a parent already has its node before any child looks for
            // it.
            foreach (BaseRegionObject obj in lstObj.OrderBy(o => o.RegionCode.Length).ThenBy(o => o.RegionCode))
            {
                // The parent is the shorter code whose ParentPrefix starts this code, with the
                // longest such prefix winning. For 110101, both 110000 (prefix 11) and 110100
                // (prefix 1101) fit, and 110100 is chosen.
                BaseRegionObject parent = lstObj.Where(p => p != obj && p.RegionCode.Length < obj.RegionCode.Length && obj.RegionCode.StartsWith(p.ParentPrefix))
                    .OrderByDescending(p => p.ParentPrefix.Length).FirstOrDefault();
                TreeListNode parentNode = parent == null ? null : (dicNode.ContainsKey(parent) ? dicNode[parent] : null);
                // Root nodes are level 0, so with m_iDepth 2 a child of a level-1 node is skipped;
                // a value of 0 or less means no limit.
                if (parentNode != null && m_iDepth > 0 && parentNode.Level + 1 >= m_iDepth)
                {
                    continue;
                }
                if (parent != null && parentNode == null)
                {
                    // A region whose parent was skipped is skipped too, so a depth cut removes
                    // whole subtrees instead of moving them to the root.
                    continue;
                }
                // The object is both the node data and the column value that GetCurrentSelect and
                // Find read back.
                TreeListNode node = Tree.AppendNode(new object[] { obj }, parentNode);
                node.SetValue(m_col, obj);
                dicNode[obj] = node;
            }
            Tree.EndUpdate();
        }
    }

    /// <summary>
    /// 选择行政区划的窗体：区划树加确定、取消
    /// </summary>
    public class BaseRegionTreeForm : XtraForm
    {
        private readonly bool m_bMulSel;

        /// <param name="strRoot">根区划代码</param>
        /// <param name="iDepth">显示的级数</param>
        /// <param name="bMulSel">是否多选</param>
        /// <param name="strYear">初始年度，空为最新年度</param>
        /// <param name="invoker">打开窗体的调用方</param>
        /// <param name="bHasYear">是否可选年度</param>
        public BaseRegionTreeForm(string strRoot, int iDepth, bool bMulSel, string strYear, object invoker, bool bHasYear)
        {
            m_bMulSel = bMulSel;
            Invoker = invoker;
            Width = 360;
            Height = 520;
            StartPosition = FormStartPosition.CenterParent;
            // The year is set only when one is given; otherwise the control has already loaded the
            // latest year.
            RegionTreeControl = new UserControlRegionTree(strRoot, iDepth, bMulSel, bHasYear) { Dock = DockStyle.Fill };
            if (!string.IsNullOrEmpty(strYear))
            {
                RegionTreeControl.CurYear = strYear;
            }
            // With right-to-left flow, Cancel, which is added first, sits at the right edge and OK
            // sits to its left.
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            SimpleButton btnCancel = new SimpleButton { Text = "取消", DialogResult = DialogResult.Cancel };
            SimpleButton btnOK = new SimpleButton { Text = "确定" };
            btnOK.Click += (s, e) =>
            {
                ArrCheckedNode = RegionTreeControl.GetCurrentSelect();
                DialogResult = DialogResult.OK;
            };
            panel.Controls.Add(btnCancel);
            panel.Controls.Add(btnOK);
            // The Fill control is added before the bottom panel, so the panel docks first and the
            // tree takes the rest.
            Controls.Add(RegionTreeControl);
            Controls.Add(panel);
            CancelButton = btnCancel;
        }

        public object Invoker { get; private set; }

        public UserControlRegionTree RegionTreeControl { get; private set; }

        public TreeList CurRegionTree
        {
            get { return RegionTreeControl.Tree; }
        }

        /// <summary>确定时选中的区划</summary>
        public List<BaseRegionObject> ArrCheckedNode { get; private set; }
    }

    /// <summary>
    /// 下拉的行政区划树：双击区划或确定后strCode为其代码(按iRegionLen补位)，触发AfterOnOK
    /// </summary>
    public class PopupRegionTree : PopupContainerControl
    {
        private readonly UserControlRegionTree m_tree;
        private readonly int m_iRegionLen;

        public PopupRegionTree(int iRegionLevel, EnumCodeOrName cmbType, int iRegionLen)
        {
            m_iRegionLen = iRegionLen;
            CmbType = cmbType;
            strCode = "";
            Width = 300;
            Height = 360;
            // No root, single selection and no year box, so this tree always shows every region of
            // the latest year.
            m_tree = new UserControlRegionTree(null, iRegionLevel, false, false) { Dock = DockStyle.Fill };
            m_tree.Tree.DoubleClick += (s, e) => OnOK();
            SimpleButton btnOK = new SimpleButton { Text = "确定", Dock = DockStyle.Bottom };
            btnOK.Click += (s, e) => OnOK();
            Controls.Add(m_tree);
            Controls.Add(btnOK);
        }

        /// <summary>值取代码还是名称</summary>
        public EnumCodeOrName CmbType { get; private set; }

        /// <summary>选中区划的代码，未选为空串</summary>
        public string strCode { get; private set; }

        public event EventHandler AfterOnOK;

        public TreeList GetTree()
        {
            return m_tree.Tree;
        }

        private void OnOK()
        {
            BaseRegionObject obj = m_tree.GetCurrentSelect().FirstOrDefault();
            // With m_iRegionLen 6, region 1101 gives 110100; a value of 0 or less keeps the code
            // as stored, and no selection gives an empty string.
            strCode = obj == null ? "" : (m_iRegionLen > 0 ? BaseRegionTool.AdjustCode(obj.RegionCode, m_iRegionLen) : obj.RegionCode);
            if (AfterOnOK != null)
            {
                // AfterOnOK also fires when nothing is selected, with strCode empty.
                AfterOnOK(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// 界面公用操作
    /// </summary>
    public static class BasePublicUIOper
    {
        /// <summary>
        /// 焦点移到代码为strCode的区划节点(展开其上级)；代码比节点长时按补0后比较
        /// </summary>
        public static void SetFocusedRegionNode(this TreeList tree, string strCode)
        {
            if (tree == null || string.IsNullOrEmpty(strCode))
            {
                return;
            }
            // The column is found by the shared name; nodes whose value there is not a
            // BaseRegionObject never match.
            TreeListColumn col = tree.Columns[UserControlRegionTree.strColName];
            TreeListNode found = Find(tree.Nodes, col, strCode);
            if (found == null)
            {
                return;
            }
            // Every ancestor is expanded so that the focused node is visible.
            for (TreeListNode parent = found.ParentNode; parent != null; parent = parent.ParentNode)
            {
                parent.Expanded = true;
            }
            tree.SetFocusedNode(found);
        }

        private static TreeListNode Find(TreeListNodes nodes, TreeListColumn col, string strCode)
        {
            foreach (TreeListNode node in nodes)
            {
                BaseRegionObject obj = node.GetValue(col) as BaseRegionObject;
                // A node 1101 matches 110100, since padding it to six digits gives the same text;
                // the first match in depth-first order wins.
                if (obj != null && (obj.RegionCode == strCode || BaseRegionTool.AdjustCode(obj.RegionCode, strCode.Length) == strCode))
                {
                    return node;
                }
                TreeListNode child = Find(node.Nodes, col, strCode);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
