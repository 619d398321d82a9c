// Stand-in for DevExpress: the tree list, a TreeView that shows nodes with values per column, check boxes and focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>Tree list: nodes with a value per column, shown in a TreeView (the visible columns' texts side by side).</summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        /// <summary>
        /// These field names are fixed in this stub. DevExpress reads them from KeyFieldName and
        /// ParentFieldName, whose defaults are these same names.
        /// </summary>
        private const string KeyField = "ID";
        private const string ParentField = "ParentID";
        private readonly TreeView m_tv = new TreeView();
        private TreeListNode m_focused;
        private int m_iNextId;
        private int m_iLock;
        private bool m_bSyncing;
        private object m_dataSource;
        private object m_stateImages;
        private object m_selectImages;
        private BaseEdit m_edit;
        private TreeListNode m_editNode;
        private TreeListColumn m_editCol;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            m_tv.Dock = DockStyle.Fill;
            m_tv.HideSelection = false;
            Controls.Add(m_tv);
            m_tv.AfterSelect += delegate (object s, TreeViewEventArgs e) { if (!m_bSyncing) ChangeFocus(e.Node == null ? null : e.Node.Tag as TreeListNode); };
            m_tv.AfterCheck += OnAfterCheck;
            m_tv.AfterExpand += delegate (object s, TreeViewEventArgs e) { CloseEditor(); if (AfterExpand != null) AfterExpand(this, new NodeEventArgs(e.Node.Tag as TreeListNode)); };
            m_tv.AfterCollapse += delegate { CloseEditor(); };
            // Mono's TreeView collapses every node when its check boxes go off (the selection moving up to the layer node): the tree list keeps its nodes open and its focus
            m_tv.BeforeCollapse += delegate (object s, TreeViewCancelEventArgs e) { e.Cancel |= m_bSyncing; };
            m_tv.DrawNode += OnDrawNode;
            m_tv.MouseDown += delegate (object s, MouseEventArgs e)
            {
                CloseEditor();
                TreeNode tn = m_tv.GetNodeAt(e.Location);
                if (tn != null && e.Button == MouseButtons.Right) FocusedNode = tn.Tag as TreeListNode;
                OnMouseDown(e);
            };
            m_tv.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            m_tv.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(e); };
            m_tv.MouseClick += delegate (object s, MouseEventArgs e) { OnMouseClick(e); if (e.Button == MouseButtons.Left) ShowCellEditor(e.Location); };
            m_tv.MouseDoubleClick += delegate (object s, MouseEventArgs e) { OnMouseDoubleClick(e); };
            m_tv.Click += delegate (object s, EventArgs e) { OnClick(e); };
            m_tv.DoubleClick += delegate (object s, EventArgs e) { OnDoubleClick(e); };
            m_tv.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            m_tv.DragEnter += delegate (object s, DragEventArgs e) { OnDragEnter(e); };
            m_tv.DragOver += delegate (object s, DragEventArgs e) { OnDragOver(e); };
            m_tv.DragDrop += delegate (object s, DragEventArgs e) { OnDragDrop(e); };
            m_tv.ItemDrag += delegate (object s, ItemDragEventArgs e) { if (OptionsBehavior.DragNodes) m_tv.DoDragDrop(((TreeNode)e.Item).Tag, DragDropEffects.Move | DragDropEffects.Copy); };
        }

        internal TreeView TreeView { get { return m_tv; } }
        public TreeListColumnCollection Columns { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListMultiSelection Selection { get; } = new TreeListMultiSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public TreeListDragNodesMode DragNodesMode { get; set; }
        /// <summary>
        /// Never read here, because this stub draws no column header panel at all.
        /// </summary>
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int RowHeight { get; set; } = -1;
        public TreeListColumn FocusedColumn { get; set; }
        public object MenuManager { get; set; }

        public object StateImageList
        {
            get { return m_stateImages; }
            set { m_stateImages = value; if (!OptionsView.ShowCheckBoxes) m_tv.StateImageList = ImageListHelper.ToImageList(value); }
        }

        public object SelectImageList
        {
            get { return m_selectImages; }
            set { m_selectImages = value; m_tv.ImageList = ImageListHelper.ToImageList(value); }
        }

        public object DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; LoadDataSource(); }
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event NodeEventHandler AfterFocusNode;
        public event NodeEventHandler AfterCheckNode;
        public event NodeEventHandler AfterExpand;
        private CustomDrawNodeCellEventHandler m_customDraw;

        /// <summary>Owner-draws the node texts while a handler is attached.</summary>
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell
        {
            add { m_customDraw += value; m_tv.DrawMode = TreeViewDrawMode.OwnerDrawText; }
            remove { m_customDraw -= value; if (m_customDraw == null) m_tv.DrawMode = TreeViewDrawMode.Normal; }
        }
        public event GetStateImageEventHandler GetStateImage;
        public event EventHandler SelectionChanged;

        public TreeListNode FocusedNode
        {
            get { return m_focused; }
            set { SetFocusedNode(value); }
        }

        public void SetFocusedNode(TreeListNode node)
        {
            m_bSyncing = true;
            try { m_tv.SelectedNode = node == null ? null : node.TreeNode; }
            finally { m_bSyncing = false; }
            ChangeFocus(node);
        }

        public void BeginInit() { m_iLock++; }
        public void EndInit() { if (--m_iLock <= 0) { m_iLock = 0; ApplyOptions(); } }
        public void BeginUpdate() { m_tv.BeginUpdate(); }
        public void EndUpdate() { m_tv.EndUpdate(); ApplyOptions(); }
        /// <summary>
        /// Empty body: no column is resized in this stub, unlike DevExpress, which fits each
        /// column's width to its contents.
        /// </summary>
        public void BestFitColumns() { }

        /// <summary>Closes the cell's editor (its value is already in the node).</summary>
        public void CloseEditor()
        {
            BaseEdit ed = m_edit;
            if (ed == null) return;
            m_edit = null;
            m_editNode = null;
            Controls.Remove(ed);
            ed.Dispose();
        }
        public void ExpandAll() { foreach (TreeListNode n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { foreach (TreeListNode n in Nodes) n.CollapseAll(); }
        public void RefreshDataSource() { LoadDataSource(); }
        public virtual void RefreshNode(TreeListNode node) { if (node != null) ShowNode(node); }

        /// <summary>Adds a node with the given values (an array in column order, one value, or a DataRow) under a parent.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            TreeListNodes owner = parentNode == null ? Nodes : parentNode.Nodes;
            TreeListNode node = new TreeListNode(this, owner, m_iNextId++);
            node.SetData(nodeData);
            owner.AddNode(node);
            ShowNode(node);
            return node;
        }

        public TreeListNode AppendNode(object nodeData, int parentNodeId) { return AppendNode(nodeData, FindNodeByID(parentNodeId)); }

        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex)
        {
            TreeListNode node = AppendNode(nodeData, FindNodeByID(parentNodeId));
            node.ImageIndex = imageIndex;
            node.SelectImageIndex = selectImageIndex;
            node.StateImageIndex = stateImageIndex;
            ShowNode(node);
            return node;
        }

        public void DeleteNode(TreeListNode node) { if (node != null) node.Remove(); }

        /// <summary>Removes the node and its children (the flag is the data-source removal, which the stand-in's nodes do not need).</summary>
        protected void DeleteNodeCore(TreeListNode node, bool bFromDataSource) { DeleteNode(node); }

        public void ClearNodes()
        {
            CloseEditor();
            Nodes.Clear();
            m_iNextId = 0;
            if (m_selectImages == null && m_tv.ImageList != null) m_tv.ImageList.Images.Clear();
        }

        public void SetNodeIndex(TreeListNode node, int index)
        {
            TreeListNodes owner = node.Owner;
            if (owner == null) return;
            owner.Remove(node);
            owner.InsertNode(index, node);
        }

        public int GetNodeIndex(TreeListNode node) { return node == null || node.Owner == null ? -1 : node.Owner.IndexOf(node); }

        public TreeListNode FindNodeByID(int id) { return FindNode(Nodes, n => n.Id == id); }

        public TreeListNode FindNodeByFieldValue(string strFieldName, object value)
        {
            return FindNode(Nodes, n => Equals(n.GetValue(strFieldName), value) || (value != null && n.GetValue(strFieldName) != null && value.ToString() == n.GetValue(strFieldName).ToString()));
        }

        public void CheckAll() { FindNode(Nodes, n => { n.Checked = true; return false; }); }

        /// <summary>Node and column at a point of the tree list.</summary>
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            TreeListHitInfo hi = new TreeListHitInfo();
            TreeViewHitTestInfo ht = m_tv.HitTest(pt);
            hi.Node = ht.Node == null ? null : ht.Node.Tag as TreeListNode;
            // Always the first visible column, wherever the point lies across the row. DevExpress
            // gives the column under the point.
            hi.Column = FirstVisibleColumn();
            switch (ht.Location)
            {
                case TreeViewHitTestLocations.Label: hi.HitInfoType = HitInfoType.Cell; break;
                case TreeViewHitTestLocations.Image: hi.HitInfoType = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.StateImage: hi.HitInfoType = OptionsView.ShowCheckBoxes ? HitInfoType.NodeCheckBox : HitInfoType.StateImage; break;
                case TreeViewHitTestLocations.PlusMinus: hi.HitInfoType = HitInfoType.Button; break;
                default: hi.HitInfoType = hi.Node != null ? HitInfoType.Row : HitInfoType.Empty; break;
            }
            return hi;
        }

        /// <summary>Shows the node's texts, image and check box.</summary>
        internal void ShowNode(TreeListNode node)
        {
            if (m_tv.CheckBoxes != OptionsView.ShowCheckBoxes) ApplyOptions();
            TreeNode tn = node.TreeNode;
            List<TreeListColumn> lstCols = VisibleColumns();
            StringBuilder sb = new StringBuilder();
            if (lstCols.Count == 0)
            {
                sb.Append(node.GetDisplayText(0));
            }
            foreach (TreeListColumn c in lstCols)
            {
                if (ShowImage(tn, node.GetValue(c) as Image)) continue;
                // Unlike the DevExpress tree list, the columns are not separate cells here. The
                // visible columns' texts are joined with two blanks into the one TreeView label.
                // For example, texts "A" and "B" give "A  B".
                if (sb.Length > 0) sb.Append("  ");
                sb.Append(node.GetDisplayText(c));
            }
            if (tn.Text != sb.ToString()) tn.Text = sb.ToString();
            if (GetStateImage != null) GetStateImage(this, new GetStateImageEventArgs(node));
            ShowCheck(node);
            if (m_edit != null && node == m_editNode) m_edit.EditValue = node.GetValue(m_editCol);
        }

        /// <summary>An image value (a picture column's) is the node's image, not text; the image list grows to the largest image.</summary>
        private bool ShowImage(TreeNode tn, Image img)
        {
            if (img == null || m_selectImages != null) return img != null;
            if (m_tv.ImageList == null) m_tv.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = img.Size };
            m_tv.ImageList.ImageSize = new Size(Math.Max(m_tv.ImageList.ImageSize.Width, img.Width), Math.Max(m_tv.ImageList.ImageSize.Height, img.Height));
            m_tv.ItemHeight = Math.Max(m_tv.ItemHeight, m_tv.ImageList.ImageSize.Height);
            string strKey = img.GetHashCode().ToString();
            if (!m_tv.ImageList.Images.ContainsKey(strKey)) m_tv.ImageList.Images.Add(strKey, img);
            tn.ImageKey = tn.SelectedImageKey = strKey;
            return true;
        }

        internal void ShowCheck(TreeListNode node)
        {
            if (node.TreeNode.Checked == node.Checked) return;
            m_bSyncing = true;
            try { node.TreeNode.Checked = node.Checked; }
            finally { m_bSyncing = false; }
        }

        internal void RefreshTexts() { if (m_iLock == 0) FindNode(Nodes, n => { ShowNode(n); return false; }); }

        internal void NodeRemoved(TreeListNode node)
        {
            if (m_editNode != null && (m_editNode == node || m_editNode.HasAsParent(node))) CloseEditor();
            Selection.Remove(node);
            if (m_focused != null && (m_focused == node || m_focused.HasAsParent(node)))
            {
                TreeNode tn = m_tv.SelectedNode;
                ChangeFocus(tn == null ? null : tn.Tag as TreeListNode);
            }
        }

        private void ApplyOptions()
        {
            if (m_tv.CheckBoxes != OptionsView.ShowCheckBoxes)
            {
                m_bSyncing = true;
                try { m_tv.CheckBoxes = OptionsView.ShowCheckBoxes; }
                finally { m_bSyncing = false; }
                if (!OptionsView.ShowCheckBoxes) m_tv.StateImageList = ImageListHelper.ToImageList(m_stateImages);
            }
            m_tv.LabelEdit = false;
            m_tv.AllowDrop = AllowDrop || OptionsBehavior.DragNodes;
            if (RowHeight > 0) m_tv.ItemHeight = RowHeight;
            if (m_iLock == 0) FindNode(Nodes, n => { ShowCheck(n); return false; });
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); ApplyOptions(); }

        private void ChangeFocus(TreeListNode node)
        {
            if (node == m_focused) return;
            CloseEditor();
            TreeListNode old = m_focused;
            m_focused = node;
            if (!OptionsSelection.MultiSelect || !ModifierKeys.HasFlag(Keys.Control)) Selection.Set(node);
            else Selection.Add(node);
            if (FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(old, node));
            if (AfterFocusNode != null) AfterFocusNode(this, new NodeEventArgs(node));
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// A click on a cell whose column has an editor (ColumnEdit) opens that editor over the cell; its changes go to the node.
        /// The node's texts stand side by side, so the cell is the last visible column whose text begins left of the click.
        /// </summary>
        private void ShowCellEditor(Point pt)
        {
            TreeNode tn = m_tv.GetNodeAt(pt);
            if (tn == null || pt.X < tn.Bounds.X) return;
            TreeListNode node = tn.Tag as TreeListNode;
            SetFocusedNode(node);
            int iLeft = tn.Bounds.X;
            string strBefore = "";
            TreeListColumn col = null;
            foreach (TreeListColumn c in VisibleColumns())
            {
                if (node.GetValue(c) is Image) continue;
                // the width of the texts before the column (trailing blanks measured through a closing dot)
                int x = tn.Bounds.X + TextRenderer.MeasureText(strBefore + ".", m_tv.Font, Size.Empty, TextFormatFlags.NoPadding).Width
                    - TextRenderer.MeasureText(".", m_tv.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
                if (col != null && x > pt.X) break;
                col = c;
                iLeft = x;
                strBefore += node.GetDisplayText(c) + "  ";
            }
            RepositoryItem ri = col == null ? null : col.ColumnEdit;
            if (ri == null || !OptionsBehavior.Editable || !col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly) return;
            // Only combo box, button and text repository items open an editor here. Any other
            // ColumnEdit gives no editor, unlike DevExpress, which has in-place editors for its
            // other repository items too.
            BaseEdit ed = ri is RepositoryItemComboBox ? new ComboBoxEdit() : ri is RepositoryItemButtonEdit ? new ButtonEdit() : ri is RepositoryItemTextEdit ? (BaseEdit)new TextEdit() : null;
            if (ed == null) return;
            ed.UseProperties(ri);
            ed.EditValue = node.GetValue(col);
            Point ptCell = PointToClient(m_tv.PointToScreen(new Point(iLeft, tn.Bounds.Y)));
            ed.Bounds = new Rectangle(ptCell.X, ptCell.Y, Math.Max(ClientSize.Width - ptCell.X, 60), Math.Max(tn.Bounds.Height, ed.Height));
            ed.EditValueChanged += delegate { if (m_edit == ed && !Equals(node.GetValue(col), ed.EditValue)) node.SetValue(col, ed.EditValue); };
            m_edit = ed;
            m_editNode = node;
            m_editCol = col;
            Controls.Add(ed);
            ed.BringToFront();
            ed.Focus();
        }

        /// <summary>The user checked a node: its state and AfterCheckNode.</summary>
        private void OnAfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeListNode node = e.Node.Tag as TreeListNode;
            if (m_bSyncing || node == null) return;
            // Only Checked or Unchecked come from the user here, because the TreeView check box
            // has two states. DevExpress also supports an indeterminate state.
            node.SetCheckStateQuiet(e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
            if (AfterCheckNode != null) AfterCheckNode(this, new NodeEventArgs(node));
        }

        private void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            TreeListNode node = e.Node.Tag as TreeListNode;
            if (m_customDraw == null || node == null || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }
            // Raised once per node, with the first visible column and the whole joined label as
            // CellText. DevExpress raises this event once for each cell.
            CustomDrawNodeCellEventArgs a = new CustomDrawNodeCellEventArgs(e.Graphics, e.Bounds, node, FirstVisibleColumn(), e.Node.Text);
            m_customDraw(this, a);
            if (a.Handled) return;
            if (a.CellText == e.Node.Text && !a.Appearance.Options.UseForeColor && !a.Appearance.Options.UseBackColor && !a.Appearance.Options.UseFont)
            {
                e.DrawDefault = true;
                return;
            }
            bool bSel = (e.State & TreeNodeStates.Selected) != 0;
            Color back = a.Appearance.Options.UseBackColor ? a.Appearance.BackColor : bSel ? SystemColors.Highlight : m_tv.BackColor;
            Color fore = a.Appearance.Options.UseForeColor ? a.Appearance.ForeColor : bSel ? SystemColors.HighlightText : m_tv.ForeColor;
            using (Brush br = new SolidBrush(back)) e.Graphics.FillRectangle(br, e.Bounds);
            TextRenderer.DrawText(e.Graphics, a.CellText, a.Appearance.Options.UseFont ? a.Appearance.Font : m_tv.Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        /// <summary>Nodes from the data source: the fields ID and ParentID (when there) give the tree.</summary>
        private void LoadDataSource()
        {
            ClearNodes();
            IList lst = m_dataSource == null ? null : ListBindingHelper.GetList(m_dataSource) as IList;
            if (lst == null) return;
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(m_dataSource);
            if (Columns.Count == 0)
            {
                foreach (PropertyDescriptor pd in props)
                {
                    if (!OptionsBehavior.PopulateServiceColumns && (pd.Name == KeyField || pd.Name == ParentField)) continue;
                    TreeListColumn c = Columns.AddField(pd.Name);
                    c.Caption = pd.DisplayName;
                    c.VisibleIndex = Columns.Count - 1;
                }
            }
            PropertyDescriptor pdKey = props.Find(KeyField, true);
            PropertyDescriptor pdParent = props.Find(ParentField, true);
            Dictionary<string, TreeListNode> dicByKey = new Dictionary<string, TreeListNode>();
            List<KeyValuePair<TreeListNode, object>> lstPending = new List<KeyValuePair<TreeListNode, object>>();
            BeginUpdate();
            foreach (object row in lst)
            {
                TreeListNode node = new TreeListNode(this, Nodes, m_iNextId++);
                node.DataRecord = row;
                object key = pdKey == null ? null : pdKey.GetValue(row);
                if (key != null) dicByKey[key.ToString()] = node;
                lstPending.Add(new KeyValuePair<TreeListNode, object>(node, pdParent == null ? null : pdParent.GetValue(row)));
            }
            foreach (KeyValuePair<TreeListNode, object> kv in lstPending)
            {
                TreeListNode parent;
                string strParent = kv.Value == null || kv.Value is DBNull ? null : kv.Value.ToString();
                if (strParent == null || !dicByKey.TryGetValue(strParent, out parent) || parent == kv.Key) Nodes.AddNode(kv.Key);
                else parent.Nodes.AddNode(kv.Key);
                ShowNode(kv.Key);
            }
            EndUpdate();
        }

        private List<TreeListColumn> VisibleColumns()
        {
            List<TreeListColumn> lst = new List<TreeListColumn>();
            foreach (TreeListColumn c in Columns) if (c.Visible) lst.Add(c);
            lst.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            return lst;
        }

        private TreeListColumn FirstVisibleColumn()
        {
            List<TreeListColumn> lst = VisibleColumns();
            return lst.Count > 0 ? lst[0] : (Columns.Count > 0 ? Columns[0] : null);
        }

        private static TreeListNode FindNode(TreeListNodes nodes, Func<TreeListNode, bool> match)
        {
            foreach (TreeListNode n in nodes)
            {
                if (match(n)) return n;
                TreeListNode f = FindNode(n.Nodes, match);
                if (f != null) return f;
            }
            return null;
        }

    }
}
