// Stand-in for DevExpress: the grid control, a DataGridView that shows its DataSource through its main view.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
    }

    /// <summary>Navigator bar under the grid (its settings are held).</summary>
    public class ControlNavigator
    {
        public Padding Margin { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>Grid control: shows the rows of DataSource in a DataGridView as its main view lays them out.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;

        private readonly DataGridView m_dgv = new DataGridView();
        private BaseView m_mainView;
        private object m_dataSource;
        private int m_iLock;
        private BaseEdit m_edit;
        private int m_iEditRow;
        private GridColumn m_editCol;

        public GridControl()
        {
            m_dgv.Dock = DockStyle.Fill;
            m_dgv.AutoGenerateColumns = false;
            m_dgv.AllowUserToAddRows = false;
            m_dgv.AllowUserToDeleteRows = false;
            m_dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_dgv.MultiSelect = false;
            m_dgv.BackgroundColor = SystemColors.Window;
            Controls.Add(m_dgv);
            WireGrid();
        }

        internal DataGridView Grid { get { return m_dgv; } }
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public object MenuManager { get; set; }
        /// <summary>
        /// DevExpress gives the view currently shown, which is a detail view when one is zoomed.
        /// This stub always gives MainView.
        /// </summary>
        public BaseView DefaultView { get { return MainView; } }

        public BaseView MainView
        {
            get { return m_mainView; }
            set
            {
                m_mainView = value;
                if (value != null && value.GridControl != this) value.GridControl = this;
                BindView();
            }
        }

        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                BindView();
                if (DataSourceChanged != null) DataSourceChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler DataSourceChanged;

        /// <summary>Writes the visible columns' texts, tab separated, one row a line.</summary>
        public void ExportToText(string strPath)
        {
            System.IO.File.WriteAllLines(strPath, ExportRows().ConvertAll(r => string.Join("\t", r)).ToArray(), System.Text.Encoding.UTF8);
        }

        /// <summary>Writes the visible columns' texts to the first sheet of an Excel (xlsx) workbook.</summary>
        public void ExportToXlsx(string strPath)
        {
            XlsxWriter.Write(strPath, ExportRows());
        }

        public void BeginInit() { m_iLock++; }
        public void EndInit() { if (--m_iLock <= 0) { m_iLock = 0; BindView(); } }
        public void BeginUpdate() { m_iLock++; }
        public void EndUpdate() { EndInit(); }
        public void RefreshDataSource() { if (m_mainView != null) m_mainView.RefreshData(); }

        private ColumnView View { get { return m_mainView as ColumnView; } }
        private GridView GView { get { return m_mainView as GridView; } }

        private void BindView()
        {
            if (m_iLock > 0 || View == null) return;
            CloseCellEditor();
            View.Bind(m_dataSource);
            m_dgv.DataSource = View.Rows;
        }

        /// <summary>Makes the DataGridView's columns from the view's visible columns.</summary>
        internal void BuildColumns()
        {
            ColumnView view = View;
            if (view == null) return;
            GridView gv = GView;
            CloseCellEditor();
            m_dgv.Columns.Clear();
            GridColumn[] cols = new GridColumn[view.Columns.Count];
            view.Columns.CopyTo(cols, 0);
            Array.Sort(cols, (a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            bool bEditable = view.OptionsBehavior.Editable && !view.OptionsBehavior.ReadOnly;
            foreach (GridColumn c in cols)
            {
                if (!c.Visible) continue;
                // a bool field with no editor of its own shows check boxes, as a check editor does
                PropertyDescriptor pd = view.Rows == null ? null : view.Rows.GetItemProperties(null).Find(c.FieldName, true);
                DataGridViewColumn dc = c.ColumnEdit is RepositoryItemCheckEdit || c.ColumnEdit == null && pd != null && pd.PropertyType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                dc.DataPropertyName = c.FieldName;
                dc.Name = string.IsNullOrEmpty(c.Name) ? c.FieldName : c.Name;
                dc.HeaderText = c.GetCaption();
                dc.Width = Math.Max(c.Width, 20);
                dc.ReadOnly = !bEditable || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || (c.ColumnEdit != null && c.ColumnEdit.ReadOnly);
                dc.SortMode = gv != null && !gv.OptionsCustomization.AllowSort || c.OptionsColumn.AllowSort == DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
                dc.Resizable = c.OptionsColumn.FixedWidth ? DataGridViewTriState.False : DataGridViewTriState.True;
                // DataGridView freezes columns only from the left, so a column fixed to the right
                // scrolls with the others here. DevExpress keeps such a column at the right edge.
                dc.Frozen = c.Fixed == FixedStyle.Left;
                dc.Tag = c;
                if (c.AppearanceCell.Options.UseTextOptions) dc.DefaultCellStyle.Alignment = ToAlignment(c.AppearanceCell.TextOptions.HAlignment);
                if (c.AppearanceHeader.Options.UseTextOptions) dc.HeaderCell.Style.Alignment = ToAlignment(c.AppearanceHeader.TextOptions.HAlignment);
                if (!string.IsNullOrEmpty(c.DisplayFormat.FormatString)) dc.DefaultCellStyle.Format = c.DisplayFormat.FormatString;
                m_dgv.Columns.Add(dc);
            }
            if (gv != null)
            {
                m_dgv.RowHeadersVisible = gv.OptionsView.ShowIndicator;
                if (gv.IndicatorWidth > 0) m_dgv.RowHeadersWidth = Math.Max(gv.IndicatorWidth, 4);
                m_dgv.ColumnHeadersVisible = gv.OptionsView.ShowColumnHeaders;
                m_dgv.AutoSizeColumnsMode = gv.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                m_dgv.AllowUserToOrderColumns = gv.OptionsCustomization.AllowColumnMoving;
                m_dgv.AllowUserToResizeColumns = gv.OptionsCustomization.AllowColumnResizing;
                m_dgv.AllowUserToResizeRows = gv.OptionsCustomization.AllowRowSizing;
                m_dgv.AllowUserToDeleteRows = gv.OptionsBehavior.AllowDeleteRows == DefaultBoolean.True;
                m_dgv.MultiSelect = gv.OptionsSelection.MultiSelect;
                m_dgv.SelectionMode = gv.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                if (gv.RowHeight > 0) m_dgv.RowTemplate.Height = gv.RowHeight;
                if (gv.ColumnPanelRowHeight > 0) m_dgv.ColumnHeadersHeight = gv.ColumnPanelRowHeight;
                if (gv.Appearance.Row.Options.UseTextOptions) m_dgv.DefaultCellStyle.Alignment = ToAlignment(gv.Appearance.Row.TextOptions.HAlignment);
                if (gv.Appearance.HeaderPanel.Options.UseTextOptions) m_dgv.ColumnHeadersDefaultCellStyle.Alignment = ToAlignment(gv.Appearance.HeaderPanel.TextOptions.HAlignment);
            }
        }

        /// <summary>Shows a column's new editor in its text cells without rebuilding the columns; false when the column isn't shown or has or needs check boxes.</summary>
        internal bool ShowColumnEdit(GridColumn c)
        {
            foreach (DataGridViewColumn dc in m_dgv.Columns)
            {
                if (dc.Tag != c) continue;
                if (c.ColumnEdit is RepositoryItemCheckEdit || dc is DataGridViewCheckBoxColumn) return false;
                // the column's and view's own flags are asked when a text edit begins (CellBeginEdit)
                dc.ReadOnly = c.ColumnEdit != null && c.ColumnEdit.ReadOnly;
                m_dgv.InvalidateColumn(dc.Index);
                return true;
            }
            return false;
        }

        /// <summary>Header and rows of the visible columns as the view shows them.</summary>
        private System.Collections.Generic.List<string[]> ExportRows()
        {
            System.Collections.Generic.List<string[]> lst = new System.Collections.Generic.List<string[]>();
            ColumnView view = View;
            if (view == null) return lst;
            System.Collections.Generic.List<GridColumn> cols = new System.Collections.Generic.List<GridColumn>();
            foreach (GridColumn c in view.Columns) if (c.Visible) cols.Add(c);
            cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            lst.Add(cols.ConvertAll(c => c.GetCaption()).ToArray());
            for (int i = 0; i < view.DataRowCount; i++)
            {
                int iRow = i;
                lst.Add(cols.ConvertAll(c => view.GetRowCellDisplayText(iRow, c)).ToArray());
            }
            return lst;
        }

        private static DataGridViewContentAlignment ToAlignment(HorzAlignment h)
        {
            return h == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : h == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
        }

        private void WireGrid()
        {
            m_dgv.MouseDown += delegate (object s, MouseEventArgs e) { CloseCellEditor(); OnMouseDown(e); if (m_mainView != null) m_mainView.RaiseMouseDown(e); };
            m_dgv.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); if (m_mainView != null) m_mainView.RaiseMouseUp(e); };
            m_dgv.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(e); };
            m_dgv.Click += delegate (object s, EventArgs e) { OnClick(e); if (m_mainView != null) m_mainView.RaiseClick(e); };
            m_dgv.DoubleClick += delegate (object s, EventArgs e) { OnDoubleClick(e); if (m_mainView != null) m_mainView.RaiseDoubleClick(e); };
            m_dgv.MouseDoubleClick += delegate (object s, MouseEventArgs e) { OnMouseDoubleClick(e); };
            m_dgv.MouseClick += delegate (object s, MouseEventArgs e) { OnMouseClick(e); };
            m_dgv.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); if (m_mainView != null) m_mainView.RaiseKeyDown(e); };
            m_dgv.CellMouseClick += OnCellMouseClick;
            m_dgv.CellContentClick += delegate (object s, DataGridViewCellEventArgs e)
            {
                GridColumn col = View == null || e.ColumnIndex < 0 ? null : View.ColumnOf(m_dgv.Columns[e.ColumnIndex]);
                if (col != null && col.ColumnEdit != null && e.RowIndex >= 0) col.ColumnEdit.RaiseClick(this, EventArgs.Empty);
                // Mono's check box cell toggles its edited value on a click but tells of no change: the click commits it, as the grid ticks on a click
                if (col == null || e.RowIndex < 0 || !(m_dgv.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)) return;
                object oldValue = View.GetRowCellValue(e.RowIndex, col);
                m_dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
                // a check editor of the column tells of the tick as the grid's in-place check editor does (CheckedChanged, sender that editor)
                RepositoryItemCheckEdit ri = col.ColumnEdit as RepositoryItemCheckEdit;
                object newValue = View.GetRowCellValue(e.RowIndex, col);
                if (ri == null || Equals(oldValue, newValue)) return;
                using (CheckEdit chk = new CheckEdit())
                {
                    chk.EditValue = oldValue;
                    chk.UseProperties(ri);
                    chk.EditValue = newValue;
                }
            };
            m_dgv.CellValueChanged += delegate (object s, DataGridViewCellEventArgs e)
            {
                if (View == null || e.RowIndex < 0) return;
                View.m_bGridCommit = true;
                try
                {
                    View.RaiseCellValueChanged(new CellValueChangedEventArgs(e.RowIndex, View.ColumnOf(m_dgv.Columns[e.ColumnIndex]), View.GetRowCellValue(e.RowIndex, View.ColumnOf(m_dgv.Columns[e.ColumnIndex]))));
                }
                finally
                {
                    View.m_bGridCommit = false;
                }
            };
            m_dgv.CurrentCellDirtyStateChanged += delegate
            {
                DataGridViewCell cell = m_dgv.CurrentCell;
                if (View == null || cell == null || !m_dgv.IsCurrentCellDirty) return;
                // DataGridView reports the dirty state only when it changes, so CellValueChanging
                // comes once, when a text edit begins, and carries the edited formatted value.
                // DevExpress raises it at every change in the editor.
                View.RaiseCellValueChanging(new CellValueChangedEventArgs(cell.RowIndex, View.ColumnOf(cell.OwningColumn), cell.EditedFormattedValue));
                if (cell is DataGridViewCheckBoxCell) m_dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            m_dgv.CellBeginEdit += delegate (object s, DataGridViewCellCancelEventArgs e)
            {
                if (View == null) return;
                GridColumn col = View.ColumnOf(m_dgv.Columns[e.ColumnIndex]);
                e.Cancel = !View.OptionsBehavior.Editable || View.OptionsBehavior.ReadOnly || (col != null && (!col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly));
            };
            m_dgv.CurrentCellChanged += delegate
            {
                if (View != null) View.FocusedColumn = m_dgv.CurrentCell == null ? null : View.ColumnOf(m_dgv.CurrentCell.OwningColumn);
            };
            m_dgv.CellFormatting += OnCellFormatting;
            m_dgv.CellPainting += OnCellPainting;
            m_dgv.RowPostPaint += OnRowPostPaint;
            m_dgv.Paint += OnGridPaint;
            m_dgv.DataBindingComplete += delegate
            {
                if (GView == null || !GView.HasCalcRowHeight) return;
                foreach (DataGridViewRow r in m_dgv.Rows)
                {
                    RowHeightEventArgs e = new RowHeightEventArgs(r.Index, r.Height);
                    GView.RaiseCalcRowHeight(e);
                    if (e.RowHeight > 0) r.Height = e.RowHeight;
                }
            };
            m_dgv.DataError += delegate (object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (GView == null || e.RowIndex < 0) return;
            Rectangle rc = m_dgv.GetCellDisplayRectangle(Math.Max(e.ColumnIndex, 0), e.RowIndex, false);
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, rc.X + e.X, rc.Y + e.Y, e.Delta);
            // Row handles given to handlers here are DataGridView row indexes. The DataGridView
            // shows no group rows, so the negative group row handles that DevExpress gives never
            // occur.
            GView.RaiseRowClick(new RowClickEventArgs(me, e.RowIndex));
            if (e.ColumnIndex >= 0)
            {
                GridColumn col = GView.ColumnOf(m_dgv.Columns[e.ColumnIndex]);
                GView.RaiseRowCellClick(new RowCellClickEventArgs(me, e.RowIndex, col));
                if (e.Button == MouseButtons.Left) ShowCellEditor(e.RowIndex, e.ColumnIndex);
            }
        }

        /// <summary>
        /// A click on a cell whose column's editor is a combo box, checked combo box or button editor opens that editor over the cell
        /// (a drop-down at once); what the user chooses goes into the cell as an edit does (CellValueChanging, CellValueChanged).
        /// </summary>
        private void ShowCellEditor(int iRow, int iCol)
        {
            CloseCellEditor();
            GridColumn col = View.ColumnOf(m_dgv.Columns[iCol]);
            RepositoryItem ri = col == null ? null : col.ColumnEdit;
            if (ri == null || !View.OptionsBehavior.Editable || View.OptionsBehavior.ReadOnly || !col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly) return;
            // Only these three editor kinds open over the cell. DevExpress shows the column's
            // in-place editor for any repository item, while here any other editor leaves the cell
            // to the DataGridView's own text box or check box.
            BaseEdit ed = ri is RepositoryItemCheckedComboBoxEdit ? new CheckedComboBoxEdit() : ri is RepositoryItemComboBox ? new ComboBoxEdit() : ri.GetType() == typeof(RepositoryItemButtonEdit) ? (BaseEdit)new ButtonEdit() : null;
            if (ed == null) return;
            // the cell's value is given before the column's settings, so that their events tell only of the user's changes
            object value = View.GetRowCellValue(iRow, col);
            ed.EditValue = value;
            RepositoryItemCheckedComboBoxEdit riChecked = ri as RepositoryItemCheckedComboBoxEdit;
            if (riChecked != null)
            {
                // the ticks show the cell's values
                string[] arrValues = Convert.ToString(value).Split(riChecked.SeparatorChar);
                foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in riChecked.Items)
                {
                    item.CheckState = Array.Exists(arrValues, v => v.Trim() == Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            ed.UseProperties(ri);
            Rectangle rc = m_dgv.GetCellDisplayRectangle(iCol, iRow, false);
            ed.Bounds = new Rectangle(m_dgv.Left + rc.X, m_dgv.Top + rc.Y, rc.Width, Math.Max(rc.Height, ed.Height));
            // the cell gets the value as the editor's handlers leave it (the attribute grid's combo handler leaves the code of the chosen item)
            ed.ValueSettled += delegate
            {
                if (m_edit != ed) return;
                View.RaiseCellValueChanging(new CellValueChangedEventArgs(iRow, col, ed.EditValue));
                try
                {
                    View.SetRowCellValue(iRow, col, ed.EditValue);
                }
                catch (ArgumentException)
                {
                    // a value the field can't hold stays out of the cell
                }
            };
            m_edit = ed;
            m_iEditRow = iRow;
            m_editCol = col;
            Controls.Add(ed);
            ed.BringToFront();
            ed.Focus();
            if (ed is CheckedComboBoxEdit) ((PopupBaseEdit)ed).ShowPopup();
            else if (ed is ComboBoxEdit) ((ComboBoxEdit)ed).DropDown();
        }

        /// <summary>A cell's value set by code (a handler of its editor's button may set it): the editor over it closes once the handler returns, so the cell shows the value.</summary>
        internal void CellValueSet(int iRow, GridColumn col, object value)
        {
            BaseEdit ed = m_edit;
            if (ed == null || iRow != m_iEditRow || col != m_editCol || Equals(ed.EditValue, value) || !IsHandleCreated) return;
            BeginInvoke((Action)delegate { if (m_edit == ed) CloseCellEditor(); });
        }

        /// <summary>Closes the cell's editor (a drop-down still open hands on its choice first).</summary>
        private void CloseCellEditor()
        {
            BaseEdit ed = m_edit;
            if (ed == null) return;
            if (ed is CheckedComboBoxEdit) ((CheckedComboBoxEdit)ed).ClosePopup();
            m_edit = null;
            Controls.Remove(ed);
            ed.Dispose();
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (GView == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridColumn col = GView.ColumnOf(m_dgv.Columns[e.ColumnIndex]);
            if (col != null && col.ColumnEdit != null && !(col.ColumnEdit is RepositoryItemCheckEdit) && !(e.Value is bool))
            {
                e.Value = col.ColumnEdit.GetDisplayText(e.Value);
                e.FormattingApplied = true;
            }
        }

        /// <summary>Whether two neighbouring rows' cells of a column merge: CellMerge decides, else equal values do.</summary>
        private bool Merges(int iRow1, int iRow2, GridColumn col)
        {
            if (iRow2 < 0 || iRow2 >= m_dgv.Rows.Count || col == null) return false;
            CellMergeEventArgs a = new CellMergeEventArgs(iRow1, iRow2, col);
            GView.RaiseCellMerge(a);
            if (a.Handled) return a.Merge;
            object v1 = GView.GetRowCellValue(iRow1, col);
            return v1 != null && !(v1 is DBNull) && Equals(v1, GView.GetRowCellValue(iRow2, col));
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (GView == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridColumn col = GView.ColumnOf(m_dgv.Columns[e.ColumnIndex]);
            if (GView.OptionsView.AllowCellMerge)
            {
                if (Merges(e.RowIndex, e.RowIndex + 1, col)) e.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.None;
                // A merged cell below the first paints only its background and border, so the text
                // stays in the first row's cell. DevExpress draws one cell over the whole merged
                // run.
                if (Merges(e.RowIndex - 1, e.RowIndex, col))
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);
                    e.Handled = true;
                    return;
                }
            }
            if (!GView.HasCustomDrawCell) return;
            string strText = Convert.ToString(e.FormattedValue);
            // Handlers get a new, empty AppearanceObject here rather than the cell's current
            // appearance, as DevExpress gives. Only the back color, fore color and font they set
            // with their Use flags reach the cell style.
            AppearanceObject app = new AppearanceObject();
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(e.Graphics, e.CellBounds, app, e.RowIndex, col, strText);
            GView.RaiseCustomDrawCell(args);
            if (args.Handled)
            {
                e.Handled = true;
                return;
            }
            if (app.Options.UseBackColor) e.CellStyle.BackColor = app.BackColor;
            if (app.Options.UseForeColor) e.CellStyle.ForeColor = app.ForeColor;
            if (app.Options.UseFont) e.CellStyle.Font = app.Font;
            if (args.DisplayText != strText)
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                TextRenderer.DrawText(e.Graphics, args.DisplayText, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                e.Handled = true;
            }
        }

        private void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (GView == null || !m_dgv.RowHeadersVisible) return;
            Rectangle rc = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, m_dgv.RowHeadersWidth, e.RowBounds.Height);
            IndicatorObjectInfoArgs info = new IndicatorObjectInfoArgs();
            info.IsRowIndicator = true;
            RowIndicatorCustomDrawEventArgs args = new RowIndicatorCustomDrawEventArgs(e.Graphics, rc, info.Appearance, e.RowIndex, info);
            // The indicator's Handled, ImageIndex and Appearance are not read, because the
            // DataGridView has already painted the row header. Only a non-empty DisplayText is
            // drawn over it, right aligned. In DevExpress, Handled stops the default painting.
            GView.RaiseCustomDrawRowIndicator(args);
            if (!string.IsNullOrEmpty(info.DisplayText))
            {
                TextRenderer.DrawText(e.Graphics, info.DisplayText, m_dgv.RowHeadersDefaultCellStyle.Font, rc, m_dgv.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
            }
        }

        private void OnGridPaint(object sender, PaintEventArgs e)
        {
            if (GView == null || GView.DataRowCount > 0) return;
            Rectangle rc = m_dgv.ClientRectangle;
            if (m_dgv.ColumnHeadersVisible) rc = new Rectangle(rc.X, rc.Y + m_dgv.ColumnHeadersHeight, rc.Width, Math.Max(0, rc.Height - m_dgv.ColumnHeadersHeight));
            GView.RaiseCustomDrawEmptyForeground(new CustomDrawEventArgs(e.Graphics, rc, GView.Appearance.Empty));
        }
    }
}
