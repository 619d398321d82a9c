// Stand-in for DevExpress: base views of a grid; rows are the items of the grid's data source, a row handle is their position.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A view of a grid control.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl m_grid;
        protected int m_iLock;

        public string Name { get; set; } = "";
        public object Tag { get; set; }

        public GridControl GridControl
        {
            get { return m_grid; }
            set { m_grid = value; LayoutChanged(); }
        }

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event KeyEventHandler KeyDown;

        public virtual void BeginInit() { m_iLock++; }
        public virtual void EndInit() { if (--m_iLock <= 0) { m_iLock = 0; LayoutChanged(); } }
        public void BeginUpdate() { BeginInit(); }
        public void EndUpdate() { EndInit(); }
        public virtual void LayoutChanged() { }
        public virtual void RefreshData() { }
        public void Invalidate() { if (m_grid != null) m_grid.Grid.Invalidate(); }

        internal void RaiseClick(EventArgs e) { if (Click != null) Click(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { if (DoubleClick != null) DoubleClick(this, e); }
        internal void RaiseMouseDown(MouseEventArgs e) { if (MouseDown != null) MouseDown(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { if (MouseUp != null) MouseUp(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { if (KeyDown != null) KeyDown(this, e); }
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool AutoExpandAllGroups { get; set; }
        public bool AllowIndeterminateCheckState { get; set; }
    }

    /// <summary>A view with columns over the rows of the data source.</summary>
    public class ColumnView : BaseView
    {
        private BindingSource m_bs;
        private int m_iPrevFocused = GridControl.InvalidRowHandle;
        private bool m_bAutoColumns;
        private bool m_bPopulating;
        /// <summary>
        /// 表格控件正在提交用户编辑的单元格（其 CellValueChanged 中）
        /// </summary>
        internal bool m_bGridCommit;

        public ColumnView() { Columns = new GridColumnCollection(this); }

        public GridColumnCollection Columns { get; private set; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public GridColumn FocusedColumn { get; set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;

        /// <summary>The rows: the grid's data source (and data member).</summary>
        internal BindingSource Rows { get { return m_bs; } }
        /// <summary>The list the view shows: a table's view (DataView) for a DataTable, else the grid's data source.</summary>
        public object DataSource { get { object src = GridControl == null ? null : GridControl.DataSource; return src is IListSource ? ((IListSource)src).GetList() : src; } }
        public int DataRowCount { get { return m_bs == null ? 0 : m_bs.Count; } }
        /// <summary>
        /// RowCount always equals DataRowCount in this stub; in DevExpress RowCount also counts
        /// group rows.
        /// </summary>
        public int RowCount { get { return DataRowCount; } }

        internal void Bind(object dataSource)
        {
            if (m_bs != null) m_bs.PositionChanged -= OnPositionChanged;
            m_bs = dataSource == null ? null : new BindingSource(dataSource, "");
            if (m_bs != null)
            {
                m_bs.PositionChanged += OnPositionChanged;
                if ((Columns.Count == 0 || m_bAutoColumns) )
                {
                    PopulateColumns();
                    m_bAutoColumns = true;
                }
            }
            LayoutChanged();
            OnPositionChanged(this, EventArgs.Empty);
        }

        internal bool IsValidRowHandle(int rowHandle) { return m_bs != null && rowHandle >= 0 && rowHandle < m_bs.Count; }
        /// <summary>
        /// No row is ever a group row in this stub, since a handle is only a position in the
        /// BindingSource; DevExpress gives group rows negative handles and returns true for them
        /// here.
        /// </summary>
        public virtual bool IsGroupRow(int rowHandle) { return false; }
        /// <summary>
        /// Handle and data-source index are the same number in this stub, only checked to be in
        /// range; DevExpress maps between the two when the view is sorted or grouped.
        /// </summary>
        public int GetDataSourceRowIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }
        public int GetRowHandle(int dataSourceIndex) { return IsValidRowHandle(dataSourceIndex) ? dataSourceIndex : GridControl.InvalidRowHandle; }
        public int GetFocusedDataSourceRowIndex() { return GetDataSourceRowIndex(FocusedRowHandle); }

        public int FocusedRowHandle
        {
            get { return m_bs == null || m_bs.Count == 0 ? GridControl.InvalidRowHandle : m_bs.Position; }
            set { if (IsValidRowHandle(value)) m_bs.Position = value; }
        }

        internal object GetRow(int rowHandle) { return IsValidRowHandle(rowHandle) ? m_bs[rowHandle] : null; }

        public DataRow GetDataRow(int rowHandle)
        {
            DataRowView drv = GetRow(rowHandle) as DataRowView;
            return drv == null ? null : drv.Row;
        }

        public DataRow GetFocusedDataRow() { return GetDataRow(FocusedRowHandle); }

        public object GetRowCellValue(int rowHandle, GridColumn column) { return column == null ? null : GetRowCellValue(rowHandle, column.FieldName); }

        public object GetRowCellValue(int rowHandle, string strFieldName)
        {
            object row = GetRow(rowHandle);
            if (row == null) return null;
            PropertyDescriptor pd = FindProperty(row, strFieldName);
            return pd == null ? null : pd.GetValue(row);
        }

        public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(FocusedRowHandle, column); }
        public object GetFocusedRowCellValue(string strFieldName) { return GetRowCellValue(FocusedRowHandle, strFieldName); }
        public object GetFocusedValue() { return GetFocusedRowCellValue(FocusedColumn); }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object v = GetRowCellValue(rowHandle, column);
            if (column == null) return "";
            if (column.ColumnEdit != null) return column.ColumnEdit.GetDisplayText(v);
            return v == null || v is DBNull ? "" : column.DisplayFormat.Format(v);
        }

        public string GetRowCellDisplayText(int rowHandle, string strFieldName) { return GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(strFieldName) ?? new GridColumn { FieldName = strFieldName }); }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column != null) SetRowCellValue(rowHandle, column.FieldName, value, column);
        }

        public void SetRowCellValue(int rowHandle, string strFieldName, object value)
        {
            SetRowCellValue(rowHandle, strFieldName, value, Columns.ColumnByFieldName(strFieldName));
        }


        private void SetRowCellValue(int rowHandle, string strFieldName, object value, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (row == null) return;
            PropertyDescriptor pd = FindProperty(row, strFieldName);
            if (pd == null || pd.IsReadOnly) return;
            if (value == null && row is DataRowView) value = DBNull.Value;
            pd.SetValue(row, value);
            IEditableObject eo = row as IEditableObject;
            if (eo != null) eo.EndEdit();
            if (GridControl != null) GridControl.Grid.InvalidateRow(rowHandle);
            if (GridControl != null) GridControl.CellValueSet(rowHandle, column, value);
            RaiseCellValueChanged(new CellValueChangedEventArgs(rowHandle, column, value));
        }

        public virtual void PopulateColumns()
        {
            BeginInit();
            m_bPopulating = true;
            Columns.Clear();
            if (m_bs != null)
            {
                foreach (PropertyDescriptor pd in m_bs.GetItemProperties(null))
                {
                    GridColumn c = Columns.AddVisible(pd.Name, pd.DisplayName);
                }
            }
            m_bPopulating = false;
            m_bAutoColumns = false;
            EndInit();
        }

        /// <summary>
        /// The argument is ignored, and columns always come from the grid's bound source, whereas
        /// DevExpress builds the columns from the data source it is given.
        /// </summary>
        public void PopulateColumns(object dataSource) { PopulateColumns(); }

        public override void RefreshData()
        {
            // 提交编辑中途重读数据源会使表格控件再次提交并错乱其行：这时行中的值已是数据源的，只重画
            if (m_bs != null && !m_bGridCommit) m_bs.ResetBindings(false);
            Invalidate();
        }

        public void RefreshRow(int rowHandle) { if (IsValidRowHandle(rowHandle)) m_bs.ResetItem(rowHandle); }
        public void CloseEditor() { if (GridControl != null && GridControl.Grid.IsCurrentCellInEditMode) GridControl.Grid.EndEdit(); }
        /// <summary>
        /// This stub always returns true because no row validation runs; DevExpress returns false
        /// when the row fails validation.
        /// </summary>
        public bool UpdateCurrentRow() { CloseEditor(); if (m_bs != null) m_bs.EndEdit(); return true; }
        public void MoveFirst() { if (m_bs != null) m_bs.MoveFirst(); }
        public void MoveLast() { if (m_bs != null) m_bs.MoveLast(); }
        public void MoveNext() { if (m_bs != null) m_bs.MoveNext(); }

        /// <summary>
        /// EndEdit commits the new row at once in this stub; DevExpress keeps a new row open for
        /// editing until it is updated or left.
        /// </summary>
        public void AddNewRow() { if (m_bs != null) { m_bs.AddNew(); m_bs.EndEdit(); } }

        /// <summary>Selected rows: those selected in the grid, else the focused row.</summary>
        public int[] GetSelectedRows()
        {
            List<int> lst = new List<int>();
            if (GridControl != null)
            {
                foreach (DataGridViewCell c in GridControl.Grid.SelectedCells)
                {
                    if (!lst.Contains(c.RowIndex) && IsValidRowHandle(c.RowIndex)) lst.Add(c.RowIndex);
                }
                foreach (DataGridViewRow r in GridControl.Grid.SelectedRows)
                {
                    if (!lst.Contains(r.Index) && IsValidRowHandle(r.Index)) lst.Add(r.Index);
                }
            }
            if (lst.Count == 0 && IsValidRowHandle(FocusedRowHandle)) lst.Add(FocusedRowHandle);
            lst.Sort();
            return lst.ToArray();
        }

        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }

        public void SelectRow(int rowHandle)
        {
            if (GridControl != null && rowHandle >= 0 && rowHandle < GridControl.Grid.Rows.Count) GridControl.Grid.Rows[rowHandle].Selected = true;
        }

        public void SelectAll() { if (GridControl != null) GridControl.Grid.SelectAll(); }
        public void ClearSelection() { if (GridControl != null) GridControl.Grid.ClearSelection(); }

        public virtual void BestFitColumns() { if (GridControl != null) GridControl.Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); }

        public override void LayoutChanged()
        {
            if (m_iLock != 0) return;
            SortByGroups();
            if (GridControl != null && GridControl.MainView == this) GridControl.BuildColumns();
        }

        /// <summary>A column's editor changed: its cells show it in place (a handler may set it while the grid is moving to a row), else the grid is laid out again.</summary>
        internal void ColumnEditChanged(GridColumn column)
        {
            if (m_iLock != 0) return;
            if (GridControl != null && GridControl.MainView == this && GridControl.ShowColumnEdit(column)) return;
            LayoutChanged();
        }

        /// <summary>Columns added by the caller are kept when the data source changes.</summary>
        internal void ColumnsChanged() { if (!m_bPopulating) m_bAutoColumns = false; }

        internal int GroupedColumnCount()
        {
            int n = 0;
            foreach (GridColumn c in Columns) if (c.GroupIndex >= 0) n++;
            return n;
        }

        /// <summary>Sorts the rows by the grouped columns so each group's rows stand together.</summary>
        private void SortByGroups()
        {
            if (m_bs == null || !m_bs.SupportsSorting) return;
            List<GridColumn> lst = new List<GridColumn>();
            foreach (GridColumn c in Columns) if (c.GroupIndex >= 0 && !string.IsNullOrEmpty(c.FieldName)) lst.Add(c);
            if (lst.Count == 0) return;
            lst.Sort((a, b) => a.GroupIndex.CompareTo(b.GroupIndex));
            List<string> lstSort = new List<string>();
            // Mono 的 BindingSource 按原名找列，不认方括号
            foreach (GridColumn c in lst) lstSort.Add(c.FieldName);
            string strSort = string.Join(",", lstSort.ToArray());
            if (m_bs.Sort != strSort) m_bs.Sort = strSort;
        }

        internal int VisibleColumnCount()
        {
            int n = 0;
            foreach (GridColumn c in Columns) if (c.Visible) n++;
            return n;
        }

        internal GridColumn ColumnOf(DataGridViewColumn col) { return col == null ? null : col.Tag as GridColumn; }

        internal void RaiseCellValueChanged(CellValueChangedEventArgs e) { if (CellValueChanged != null) CellValueChanged(this, e); }
        internal void RaiseCellValueChanging(CellValueChangedEventArgs e) { if (CellValueChanging != null) CellValueChanging(this, e); }

        private void OnPositionChanged(object sender, EventArgs e)
        {
            int iNow = FocusedRowHandle;
            if (iNow == m_iPrevFocused) return;
            m_iPrevFocused = iNow;
            if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(iNow));
        }

        private static PropertyDescriptor FindProperty(object row, string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName)) return null;
            return TypeDescriptor.GetProperties(row).Find(strFieldName, true);
        }
    }
}
