// Stand-in for DevExpress: the grid view (rows and columns shown by the grid control), its options and hit info.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool AllowCellMerge { get; set; }
        public bool ShowGroupedColumns { get; set; }
        public bool ShowVertLines { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowRowSizing { get; set; }
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool InvertSelection { get; set; }
    }

    public class ColumnViewOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
        public bool AlwaysVisible { get; set; }
    }

    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    /// <summary>Grid view: the rows of the data source in a table.</summary>
    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(GridControl grid) { GridControl = grid; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public int RowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int GroupRowHeight { get; set; } = -1;
        public int IndicatorWidth { get; set; } = -1;
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;

        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event RowHeightEventHandler CalcRowHeight;
        public event CellMergeEventHandler CellMerge;
        public event RowCellClickEventHandler RowCellClick;
        public event RowClickEventHandler RowClick;

        /// <summary>What lies at a point of the grid control.</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo hi = new GridHitInfo();
            if (GridControl == null) return hi;
            // The hit test is the DataGridView's under GridControl.Grid, so only cells, column
            // headers, row headers and the top-left header are told apart. Unlike DevExpress, this
            // stub never reports group rows, the group panel or the footer, and every other spot
            // counts as EmptyRow.
            DataGridView.HitTestInfo ht = GridControl.Grid.HitTest(pt.X, pt.Y);
            hi.RowHandle = ht.RowIndex >= 0 ? ht.RowIndex : GridControl.InvalidRowHandle;
            hi.Column = ht.ColumnIndex >= 0 ? ColumnOf(GridControl.Grid.Columns[ht.ColumnIndex]) : null;
            switch (ht.Type)
            {
                case DataGridViewHitTestType.Cell: hi.HitTest = GridHitTest.RowCell; break;
                case DataGridViewHitTestType.ColumnHeader: hi.HitTest = GridHitTest.Column; break;
                case DataGridViewHitTestType.RowHeader: hi.HitTest = GridHitTest.RowIndicator; break;
                case DataGridViewHitTestType.TopLeftHeader: hi.HitTest = GridHitTest.ColumnPanel; break;
                default: hi.HitTest = GridHitTest.EmptyRow; break;
            }
            return hi;
        }

        public GridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }

        /// <summary>
        /// Empty body: nothing is collapsed in this stub, unlike DevExpress, where this call
        /// collapses every group row.
        /// </summary>
        public void CollapseAllGroups() { }
        public void RefreshEditor(bool updateEditorValue) { RefreshData(); }

        internal bool HasCustomDrawCell { get { return CustomDrawCell != null; } }
        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { if (CustomDrawCell != null) CustomDrawCell(this, e); }
        internal void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e) { if (CustomDrawEmptyForeground != null) CustomDrawEmptyForeground(this, e); }
        internal void RaiseCustomDrawRowIndicator(RowIndicatorCustomDrawEventArgs e) { if (CustomDrawRowIndicator != null) CustomDrawRowIndicator(this, e); }
        internal void RaiseCustomDrawGroupRow(RowObjectCustomDrawEventArgs e) { if (CustomDrawGroupRow != null) CustomDrawGroupRow(this, e); }
        internal void RaiseCalcRowHeight(RowHeightEventArgs e) { if (CalcRowHeight != null) CalcRowHeight(this, e); }
        internal void RaiseCellMerge(CellMergeEventArgs e) { if (CellMerge != null) CellMerge(this, e); }
        internal void RaiseRowCellClick(RowCellClickEventArgs e) { if (RowCellClick != null) RowCellClick(this, e); }
        internal void RaiseRowClick(RowClickEventArgs e) { if (RowClick != null) RowClick(this, e); }
        internal bool HasCalcRowHeight { get { return CalcRowHeight != null; } }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Row, RowCell, RowIndicator, Column, ColumnPanel, EmptyRow, GroupPanel, Footer }

    /// <summary>What a group row shows.</summary>
    public class GridGroupRowInfo
    {
        public string GroupText { get; set; } = "";
    }

    /// <summary>What lies at a point of the grid.</summary>
    public class GridHitInfo
    {
        public GridHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; set; }
        public bool InRow { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.Row; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool IsValid { get { return HitTest != GridHitTest.None; } }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>View showing each row as a card.</summary>
    public class LayoutView : Base.ColumnView
    {
    }
}
