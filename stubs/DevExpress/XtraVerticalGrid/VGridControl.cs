// Stand-in for DevExpress: vertical grid (one row per field: caption and value), a two-column DataGridView.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Rows
{
    /// <summary>Caption, field, value and editor of a row.</summary>
    public class RowProperties
    {
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public object Value { get; set; }
        public RepositoryItem RowEdit { get; set; }
        public bool ReadOnly { get; set; }
        public FormatInfo Format { get; } = new FormatInfo();
    }

    public class BaseRow
    {
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// Height is only stored and never read, so every row keeps the DataGridView's own height,
        /// while in DevExpress it sets the height of that row.
        /// </summary>
        public int Height { get; set; } = -1;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public RowProperties Properties { get; } = new RowProperties();
    }

    public class EditorRow : BaseRow
    {
        public EditorRow() { }
        public EditorRow(string strFieldName) { Properties.FieldName = strFieldName; Properties.Caption = strFieldName; }
    }

    public class VGridRows : Collection<BaseRow>
    {
        internal event EventHandler Changed;
        public void AddRange(BaseRow[] rows) { foreach (BaseRow r in rows) Add(r); }
        protected override void InsertItem(int index, BaseRow item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        private void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, int recordIndex, int cellIndex, object value) { Row = row; RecordIndex = recordIndex; CellIndex = cellIndex; Value = value; }
        public BaseRow Row { get; private set; }
        public int RecordIndex { get; private set; }
        public int CellIndex { get; private set; }
        public object Value { get; private set; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraVerticalGrid
{
    public class VGridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ResizeRowHeaders { get; set; } = true;
    }

    public class VGridAppearanceCollection
    {
        /// <summary>
        /// RecordValue is never read, so value cells keep the DataGridView's styling instead of
        /// taking this appearance as they do in DevExpress.
        /// </summary>
        public AppearanceObject RecordValue { get; } = new AppearanceObject();
    }

    /// <summary>Vertical grid: each row shows its caption and its value, which the user may edit.</summary>
    public class VGridControl : UserControl, ISupportInitialize
    {
        private readonly DataGridView m_dgv = new DataGridView();
        private int m_iUpdate;

        /// <summary>The grid is being filled from the rows: the values it gets are no edits (CellValueChanged is the user's edit).</summary>
        private bool m_bBuilding;

        public VGridControl()
        {
            m_dgv.Dock = DockStyle.Fill;
            m_dgv.AllowUserToAddRows = false;
            m_dgv.AllowUserToDeleteRows = false;
            m_dgv.RowHeadersVisible = false;
            m_dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_dgv.Columns.Add("Caption", "");
            m_dgv.Columns.Add("Value", "");
            m_dgv.Columns[0].ReadOnly = true;
            m_dgv.ColumnHeadersVisible = false;
            m_dgv.DataError += delegate (object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            m_dgv.CellValidating += OnCellValidating;
            m_dgv.CellValueChanged += OnCellValueChanged;
            Controls.Add(m_dgv);
            Rows.Changed += delegate { if (m_iUpdate == 0) BuildRows(); };
        }

        public VGridRows Rows { get; } = new VGridRows();
        public VGridOptionsBehavior OptionsBehavior { get; } = new VGridOptionsBehavior();
        public VGridAppearanceCollection Appearance { get; } = new VGridAppearanceCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public event CellValueChangedEventHandler CellValueChanged;

        public BaseRow FocusedRow
        {
            get { return m_dgv.CurrentRow == null ? null : m_dgv.CurrentRow.Tag as BaseRow; }
            set
            {
                foreach (DataGridViewRow r in m_dgv.Rows)
                {
                    if (r.Tag == value) { m_dgv.CurrentCell = r.Cells[1]; return; }
                }
            }
        }

        public BaseRow GetRowByFieldName(string strFieldName)
        {
            foreach (BaseRow r in Rows) if (r.Properties.FieldName == strFieldName) return r;
            return null;
        }

        public void BeginInit() { }
        public void EndInit() { BuildRows(); }
        public void BeginUpdate() { m_iUpdate++; }
        public void EndUpdate() { if (--m_iUpdate <= 0) { m_iUpdate = 0; BuildRows(); } }
        public void CloseEditor() { if (m_dgv.IsCurrentCellInEditMode) m_dgv.EndEdit(); }
        public void RefreshDataSource() { BuildRows(); }

        /// <summary>Puts the rows and their values in the grid; a combo box row edits with a combo box cell.</summary>
        private void BuildRows()
        {
            m_bBuilding = true;
            try
            {
                FillRows();
            }
            finally
            {
                m_bBuilding = false;
            }
        }

        private void FillRows()
        {
            m_dgv.Rows.Clear();
            foreach (BaseRow row in Rows)
            {
                if (!row.Visible) continue;
                int i = m_dgv.Rows.Add();
                DataGridViewRow dr = m_dgv.Rows[i];
                dr.Tag = row;
                dr.Cells[0].Value = row.Properties.Caption;
                // Only a combo box editor gets its own kind of cell; a row with any other
                // RepositoryItem edits in a plain text cell, where DevExpress would show that
                // editor.
                RepositoryItemComboBox cb = row.Properties.RowEdit as RepositoryItemComboBox;
                if (cb != null)
                {
                    DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
                    foreach (object o in cb.Items) cell.Items.Add(o);
                    if (row.Properties.Value != null && !cell.Items.Contains(row.Properties.Value)) cell.Items.Add(row.Properties.Value);
                    dr.Cells[1] = cell;
                }
                dr.Cells[1].Value = row.Properties.Value;
                dr.Cells[1].ReadOnly = !OptionsBehavior.Editable || row.Properties.ReadOnly || (row.Properties.RowEdit != null && row.Properties.RowEdit.ReadOnly);
                row.Appearance.ApplyTo(dr.DefaultCellStyle);
            }
        }

        /// <summary>The row's editor settings may refuse the new value (EditValueChanging).</summary>
        private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            BaseRow row = m_dgv.Rows[e.RowIndex].Tag as BaseRow;
            if (row == null || e.ColumnIndex != 1 || row.Properties.RowEdit == null || !m_dgv.IsCurrentCellDirty) return;
            ChangingEventArgs a = new ChangingEventArgs(row.Properties.Value, e.FormattedValue);
            row.Properties.RowEdit.RaiseEditValueChanging(this, a);
            if (a.Cancel) m_dgv.CancelEdit();
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bBuilding || e.RowIndex < 0 || e.ColumnIndex != 1) return;
            BaseRow row = m_dgv.Rows[e.RowIndex].Tag as BaseRow;
            if (row == null) return;
            row.Properties.Value = m_dgv.Rows[e.RowIndex].Cells[1].Value;
            // RecordIndex is always 0 and CellIndex carries the row's position among the visible
            // rows, while in DevExpress CellIndex is the cell within a multi-editor row.
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(row, 0, e.RowIndex, row.Properties.Value));
        }
    }
}
