// Stand-in for DevExpress: tree list nodes (values per column, check state, children), each shown by a TreeNode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node of a tree list: its values by column, children and check state.</summary>
    public class TreeListNode
    {
        private readonly Dictionary<TreeListColumn, object> m_dicValues = new Dictionary<TreeListColumn, object>();
        private readonly List<object> m_lstPending = new List<object>();
        private CheckState m_checkState;
        private bool m_bExpanded;
        private int m_iStateImage = -1;

        internal TreeListNode(TreeList treeList, TreeListNodes owner, int id)
        {
            TreeList = treeList;
            Owner = owner;
            Id = id;
            Nodes = new TreeListNodes(treeList, this);
            TreeNode = new TreeNode();
            TreeNode.Tag = this;
        }

        public TreeList TreeList { get; private set; }
        internal TreeListNodes Owner { get; set; }
        internal TreeNode TreeNode { get; private set; }
        /// <summary>Row of the data source the node stands for (bound trees).</summary>
        internal object DataRecord { get; set; }

        public int Id { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListNode ParentNode { get { return Owner == null ? null : Owner.ParentNode; } }
        public TreeListNode RootNode { get { TreeListNode n = this; while (n.ParentNode != null) n = n.ParentNode; return n; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool HasChildren { get { return Nodes.Count > 0; } }
        public TreeListNode FirstNode { get { return Nodes.FirstNode; } }
        public object Tag { get; set; }
        /// <summary>
        /// This stub only stores the flag and never hides the node's TreeNode, unlike DevExpress,
        /// where a node set to invisible is not shown.
        /// </summary>
        public bool Visible { get; set; } = true;

        public TreeListNode NextNode
        {
            get { int i = Owner == null ? -1 : Owner.IndexOf(this); return i >= 0 && i + 1 < Owner.Count ? Owner[i + 1] : null; }
        }

        public TreeListNode PrevNode
        {
            get { int i = Owner == null ? -1 : Owner.IndexOf(this); return i > 0 ? Owner[i - 1] : null; }
        }

        public int ImageIndex { get { return TreeNode.ImageIndex; } set { TreeNode.ImageIndex = value; } }
        public int SelectImageIndex { get { return TreeNode.SelectedImageIndex; } set { TreeNode.SelectedImageIndex = value; } }
        /// <summary>State image (shown when the tree has no check boxes).</summary>
        public int StateImageIndex
        {
            get { return m_iStateImage; }
            set { m_iStateImage = value; if (TreeList == null || !TreeList.OptionsView.ShowCheckBoxes) TreeNode.StateImageIndex = value; }
        }

        public bool Expanded
        {
            get { return m_bExpanded; }
            set
            {
                m_bExpanded = value;
                if (value) TreeNode.Expand(); else TreeNode.Collapse();
            }
        }

        public bool Selected
        {
            get { return TreeList != null && (TreeList.FocusedNode == this || TreeList.Selection.Contains(this)); }
            set { if (TreeList != null) { if (value) TreeList.Selection.Add(this); else TreeList.Selection.Remove(this); } }
        }

        public bool Checked
        {
            get { return m_checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return m_checkState; }
            set
            {
                m_checkState = value;
                if (TreeList != null) TreeList.ShowCheck(this);
            }
        }

        internal void SetCheckStateQuiet(CheckState state) { m_checkState = state; }

        public object this[object columnId]
        {
            get { return GetValue(columnId); }
            set { SetValue(columnId, value); }
        }

        /// <summary>The value in a column (given as column, field name or column index).</summary>
        public object GetValue(object columnId)
        {
            TreeListColumn col = TreeList == null ? null : TreeList.Columns.Find(columnId);
            if (col == null)
            {
                int i = columnId is int ? (int)columnId : -1;
                return i >= 0 && i < m_lstPending.Count ? m_lstPending[i] : null;
            }
            object v;
            if (m_dicValues.TryGetValue(col, out v)) return v;
            if (DataRecord != null) return ReadRecord(col.FieldName);
            int iAbs = col.AbsoluteIndex;
            return iAbs >= 0 && iAbs < m_lstPending.Count ? m_lstPending[iAbs] : null;
        }

        public void SetValue(object columnId, object value)
        {
            TreeListColumn col = TreeList == null ? null : TreeList.Columns.Find(columnId);
            if (col == null)
            {
                int i = columnId is int ? (int)columnId : -1;
                if (i < 0) return;
                while (m_lstPending.Count <= i) m_lstPending.Add(null);
                m_lstPending[i] = value;
            }
            else
            {
                m_dicValues[col] = value;
                WriteRecord(col.FieldName, value);
            }
            if (TreeList != null) TreeList.ShowNode(this);
        }

        public string GetDisplayText(object columnId)
        {
            TreeListColumn col = TreeList == null ? null : TreeList.Columns.Find(columnId);
            object v = GetValue(columnId);
            // Without an editor, this stub turns the value into text with ToString and ignores the
            // column's Format, unlike DevExpress, which applies the column's display format.
            if (col != null && col.ColumnEdit != null) return col.ColumnEdit.GetDisplayText(v);
            return v == null || v is DBNull ? "" : v.ToString();
        }

        /// <summary>Values given when the node was made, in column order.</summary>
        internal void SetData(object nodeData)
        {
            m_lstPending.Clear();
            if (nodeData is DataRow)
            {
                DataRecord = nodeData;
            }
            else if (nodeData is object[])
            {
                m_lstPending.AddRange((object[])nodeData);
            }
            else if (nodeData != null)
            {
                m_lstPending.Add(nodeData);
            }
        }

        public void ExpandAll() { Expanded = true; foreach (TreeListNode n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { Expanded = false; foreach (TreeListNode n in Nodes) n.CollapseAll(); }
        public void Remove() { if (Owner != null) Owner.Remove(this); }
        internal bool HasAsParent(TreeListNode node) { for (TreeListNode p = ParentNode; p != null; p = p.ParentNode) if (p == node) return true; return false; }

        private object ReadRecord(string strField)
        {
            DataRow dr = DataRecord as DataRow;
            if (dr != null) return dr.Table.Columns.Contains(strField) ? dr[strField] : null;
            DataRowView drv = DataRecord as DataRowView;
            if (drv != null) return drv.Row.Table.Columns.Contains(strField) ? drv[strField] : null;
            // an object of a list: its property
            PropertyDescriptor pd = TypeDescriptor.GetProperties(DataRecord).Find(strField, true);
            return pd == null ? null : pd.GetValue(DataRecord);
        }

        private void WriteRecord(string strField, object value)
        {
            DataRow dr = DataRecord as DataRow ?? (DataRecord is DataRowView ? ((DataRowView)DataRecord).Row : null);
            if (dr != null && dr.Table.Columns.Contains(strField)) dr[strField] = value ?? DBNull.Value;
        }
    }

    /// <summary>Child nodes of a node (or the root nodes of a tree list).</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>, IEnumerable
    {
        private readonly List<TreeListNode> m_lst = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parent) { TreeList = treeList; ParentNode = parent; }

        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public int Count { get { return m_lst.Count; } }
        public TreeListNode this[int index] { get { return m_lst[index]; } }
        public TreeListNode FirstNode { get { return m_lst.Count > 0 ? m_lst[0] : null; } }

        internal TreeNodeCollection TreeNodes { get { return ParentNode == null ? TreeList.TreeView.Nodes : ParentNode.TreeNode.Nodes; } }

        public int IndexOf(TreeListNode node) { return m_lst.IndexOf(node); }
        public bool Contains(TreeListNode node) { return m_lst.Contains(node); }

        public TreeListNode Add(object nodeData) { return TreeList.AppendNode(nodeData, ParentNode); }

        internal void AddNode(TreeListNode node)
        {
            node.Owner = this;
            m_lst.Add(node);
            TreeNodes.Add(node.TreeNode);
        }

        internal void InsertNode(int index, TreeListNode node)
        {
            node.Owner = this;
            index = Math.Max(0, Math.Min(index, m_lst.Count));
            m_lst.Insert(index, node);
            TreeNodes.Insert(index, node.TreeNode);
        }

        public void Remove(TreeListNode node)
        {
            if (!m_lst.Remove(node)) return;
            node.TreeNode.Remove();
            node.Owner = null;
            TreeList.NodeRemoved(node);
        }

        public void RemoveAt(int index) { Remove(m_lst[index]); }

        public void Clear()
        {
            foreach (TreeListNode n in m_lst.ToArray()) Remove(n);
        }

        public IEnumerator<TreeListNode> GetEnumerator() { return m_lst.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_lst.GetEnumerator(); }
    }
}
