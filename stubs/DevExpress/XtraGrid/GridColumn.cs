// Stand-in for DevExpress: grid columns (field, caption, visible position, editor and options).
using System;
using System.Collections.ObjectModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left, Right }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public DefaultBoolean AllowMerge { get; set; }
    }

    /// <summary>A column of a grid view: which field it shows and how.</summary>
    public class GridColumn
    {
        private string m_strFieldName = "";
        private string m_strCaption = "";
        private bool m_bVisible;
        private int m_iVisibleIndex = -1;
        private int m_iWidth = 75;
        private RepositoryItem m_edit;
        private int m_iGroupIndex = -1;

        public GridColumn() { }

        public string Name { get; set; } = "";
        public string FieldName { get { return m_strFieldName; } set { m_strFieldName = value ?? ""; Changed(); } }
        public string Caption { get { return m_strCaption; } set { m_strCaption = value ?? ""; Changed(); } }
        public string ToolTip { get; set; } = "";
        public object Tag { get; set; }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int Width { get { return m_iWidth; } set { m_iWidth = value; Changed(); } }
        public RepositoryItem ColumnEdit { get { return m_edit; } set { m_edit = value; if (View != null) View.ColumnEditChanged(this); } }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public Columns.FixedStyle Fixed { get; set; }
        public global::DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public global::DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public ColumnView View { get; internal set; }
        public int AbsoluteIndex { get { return View == null ? -1 : View.Columns.IndexOf(this); } }
        /// <summary>Position of the column in its view's Columns.</summary>
        public int ColumnHandle { get { return AbsoluteIndex; } }

        /// <summary>Grouping level (-1: not grouped); the rows are kept sorted by the grouped columns.</summary>
        public int GroupIndex { get { return m_iGroupIndex; } set { m_iGroupIndex = value < 0 ? -1 : value; Changed(); } }

        public void Group() { GroupIndex = View == null ? 0 : View.GroupedColumnCount(); }
        public string GetCaption() { return string.IsNullOrEmpty(m_strCaption) ? m_strFieldName : m_strCaption; }

        /// <summary>Shown or hidden; a hidden column has VisibleIndex -1.</summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                if (m_bVisible == value) return;
                if (!value) m_iVisibleIndex = -1;
                else if (m_iVisibleIndex < 0) m_iVisibleIndex = View == null ? 0 : View.VisibleColumnCount();
                m_bVisible = value;
                Changed();
            }
        }

        public int VisibleIndex
        {
            get { return m_iVisibleIndex; }
            set { m_iVisibleIndex = value < 0 ? -1 : value; m_bVisible = value >= 0; Changed(); }
        }

        /// <summary>
        /// DevExpress fits only this column to its content. This stub asks the view to fit all its
        /// columns through BestFitColumns.
        /// </summary>
        public void BestFit() { if (View != null) View.BestFitColumns(); }

        private void Changed() { if (View != null) View.LayoutChanged(); }

        public override string ToString() { return GetCaption(); }
    }

    /// <summary>Columns of a view; a column found by its field name.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView m_view;

        public GridColumnCollection(ColumnView view) { m_view = view; }

        public GridColumn this[string strFieldName] { get { return ColumnByFieldName(strFieldName); } }

        public GridColumn ColumnByFieldName(string strFieldName)
        {
            foreach (GridColumn c in this)
            {
                if (string.Equals(c.FieldName, strFieldName, StringComparison.OrdinalIgnoreCase)) return c;
            }
            return null;
        }

        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }

        /// <summary>Adds a new column without a field.</summary>
        public GridColumn Add() { return AddField(null); }

        /// <summary>
        /// AddField and AddVisible are internal in this stub but public in DevExpress, so code
        /// outside this assembly can add columns here only through Add() or the collection's own
        /// Add(GridColumn).
        /// </summary>
        internal GridColumn AddField(string strFieldName)
        {
            GridColumn c = new GridColumn();
            c.FieldName = strFieldName;
            Add(c);
            return c;
        }

        internal GridColumn AddVisible(string strFieldName, string strCaption)
        {
            GridColumn c = AddField(strFieldName);
            c.Caption = strCaption;
            c.Visible = true;
            return c;
        }

        protected override void InsertItem(int index, GridColumn item) { item.View = m_view; base.InsertItem(index, item); m_view.ColumnsChanged(); m_view.LayoutChanged(); }
        protected override void RemoveItem(int index) { this[index].View = null; base.RemoveItem(index); m_view.LayoutChanged(); }
        protected override void ClearItems() { foreach (GridColumn c in this) c.View = null; base.ClearItems(); m_view.LayoutChanged(); }
    }
}
