// Stand-in for DevExpress: tree list columns, options, appearances, hit info and event arguments.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
    }

    /// <summary>A column of a tree list.</summary>
    public class TreeListColumn
    {
        private string m_strCaption = "";
        private bool m_bVisible;
        private int m_iVisibleIndex = -1;

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get { return m_strCaption; } set { m_strCaption = value ?? ""; Changed(); } }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public object Tag { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo Format { get; } = new FormatInfo();
        public global::DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public global::DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public TreeList TreeList { get; internal set; }
        public int AbsoluteIndex { get { return TreeList == null ? -1 : TreeList.Columns.IndexOf(this); } }
        public string GetCaption() { return string.IsNullOrEmpty(m_strCaption) ? FieldName : m_strCaption; }

        public bool Visible
        {
            get { return m_bVisible; }
            // Showing a column that has no visible index puts it at index 0 in this stub, not
            // after the other visible columns as in DevExpress.
            set { m_bVisible = value; if (!value) m_iVisibleIndex = -1; else if (m_iVisibleIndex < 0) m_iVisibleIndex = 0; Changed(); }
        }

        public int VisibleIndex
        {
            get { return m_iVisibleIndex; }
            // No other column's visible index shifts in this stub, so two columns can end up with
            // the same index. DevExpress keeps the visible columns in one unbroken order.
            set { m_iVisibleIndex = value < 0 ? -1 : value; m_bVisible = value >= 0; Changed(); }
        }

        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, where BestFit resizes the column so its
        /// contents fit.
        /// </summary>
        public void BestFit() { }
        private void Changed() { if (TreeList != null) TreeList.RefreshTexts(); }
        public override string ToString() { return GetCaption(); }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList m_tree;

        public TreeListColumnCollection(TreeList tree) { m_tree = tree; }

        public TreeListColumn this[string strFieldName] { get { return ColumnByFieldName(strFieldName); } }

        public TreeListColumn ColumnByFieldName(string strFieldName)
        {
            foreach (TreeListColumn c in this) if (string.Equals(c.FieldName, strFieldName, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) Add(c); }

        /// <summary>Adds a new column without a field.</summary>
        public TreeListColumn Add() { return AddField(null); }

        internal TreeListColumn AddField(string strFieldName)
        {
            TreeListColumn c = new TreeListColumn();
            c.FieldName = strFieldName;
            Add(c);
            return c;
        }

        /// <summary>A column given as column, field name or index.</summary>
        internal TreeListColumn Find(object columnId)
        {
            if (columnId is TreeListColumn) return (TreeListColumn)columnId;
            if (columnId is string) return ColumnByFieldName((string)columnId);
            if (columnId is int) { int i = (int)columnId; return i >= 0 && i < Count ? this[i] : null; }
            return null;
        }

        protected override void InsertItem(int index, TreeListColumn item) { item.TreeList = m_tree; base.InsertItem(index, item); m_tree.RefreshTexts(); }
        protected override void RemoveItem(int index) { this[index].TreeList = null; base.RemoveItem(index); m_tree.RefreshTexts(); }
        protected override void ClearItems() { foreach (TreeListColumn c in this) c.TreeList = null; base.ClearItems(); m_tree.RefreshTexts(); }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum TreeListDragNodesMode { Standard, Advanced }
    public enum HitInfoType { None, Cell, Button, StateImage, SelectImage, Column, ColumnPanel, Empty, RowIndicator, Row, NodeCheckBox }

    public class TreeListOptionsView
    {
        public bool ShowCheckBoxes { get; set; }
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool DragNodes { get; set; }
        public bool AutoChangeParent { get; set; } = true;
        public bool ExpandNodeOnDrag { get; set; } = true;
        public bool PopulateServiceColumns { get; set; }
        public bool AllowIndeterminateCheckState { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool InvertSelection { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class TreeListOptionsFind
    {
        public bool AllowFindPanel { get; set; }
        public bool AlwaysVisible { get; set; }
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    /// <summary>Selected nodes of a tree list.</summary>
    public class TreeListMultiSelection : Collection<TreeListNode>
    {
        public void Set(TreeListNode node) { Clear(); if (node != null) Add(node); }
        public new void Add(TreeListNode node) { if (node != null && !Contains(node)) base.Add(node); }
    }

    /// <summary>What lies at a point of a tree list.</summary>
    public class TreeListHitInfo
    {
        public TreeListNode Node { get; set; }
        public TreeListColumn Column { get; set; }
        public HitInfoType HitInfoType { get; set; }
        public bool InRow { get { return Node != null; } }
        public bool InRowCell { get { return Node != null && HitInfoType == HitInfoType.Cell; } }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; private set; }
    }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
        public TreeListNode OldNode { get; private set; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class CustomDrawNodeCellEventArgs : NodeEventArgs
    {
        public CustomDrawNodeCellEventArgs(Graphics g, Rectangle bounds, TreeListNode node, TreeListColumn column, string strText)
            : base(node)
        {
            Graphics = g; Bounds = bounds; Column = column; CellText = strText; Cache = new GraphicsCache(g);
        }
        public Graphics Graphics { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public Rectangle Bounds { get; private set; }
        public TreeListColumn Column { get; private set; }
        public string CellText { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class GetStateImageEventArgs : NodeEventArgs
    {
        public GetStateImageEventArgs(TreeListNode node) : base(node) { }
    }
    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);
}

namespace DevExpress.XtraTreeList.Data
{
    public enum TreeListUnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
