// Stand-in for DevExpress: event arguments and delegates of the grid views.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Never, Always, Auto }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    /// <summary>
    /// DevExpress's arguments also carry PrevFocusedRowHandle and take the previous handle first in
    /// their constructor. This stub keeps only the focused row handle.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int focusedRowHandle) { FocusedRowHandle = focusedRowHandle; }
        public int FocusedRowHandle { get; private set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>Custom drawing of an area: draw on Graphics and set Handled.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance)
        {
            Graphics = g; Bounds = bounds; Appearance = appearance; Cache = new GraphicsCache(g);
        }
        public Graphics Graphics { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

    /// <summary>
    /// DevExpress's arguments also give the cell's value as CellValue. This stub has no CellValue,
    /// only the row handle, the column and the display text.
    /// </summary>
    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, string strDisplayText)
            : base(g, bounds, appearance)
        {
            RowHandle = rowHandle; Column = column; DisplayText = strDisplayText;
        }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public string DisplayText { get; set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowObjectCustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance, int rowHandle) : base(g, bounds, appearance) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
        public object Info { get; set; }
    }
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }

    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle; Column = column;
        }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class RowHeightEventArgs : EventArgs
    {
        public RowHeightEventArgs(int rowHandle, int rowHeight) { RowHandle = rowHandle; RowHeight = rowHeight; }
        public int RowHandle { get; private set; }
        public int RowHeight { get; set; }
    }
    public delegate void RowHeightEventHandler(object sender, RowHeightEventArgs e);

    public class CellMergeEventArgs : EventArgs
    {
        public CellMergeEventArgs(int rowHandle1, int rowHandle2, GridColumn column)
        {
            RowHandle1 = rowHandle1; RowHandle2 = rowHandle2; Column = column;
        }
        public int RowHandle1 { get; private set; }
        public int RowHandle2 { get; private set; }
        public GridColumn Column { get; private set; }
        public bool Merge { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CellMergeEventHandler(object sender, CellMergeEventArgs e);

    /// <summary>What the row indicator shows.</summary>
    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; } = "";
        public int ImageIndex { get; set; } = -1;
        public bool IsRowIndicator { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class RowIndicatorCustomDrawEventArgs : RowObjectCustomDrawEventArgs
    {
        public RowIndicatorCustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance, int rowHandle, IndicatorObjectInfoArgs info)
            : base(g, bounds, appearance, rowHandle)
        {
            Info = info;
        }
        public new IndicatorObjectInfoArgs Info { get; private set; }
    }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);
}
