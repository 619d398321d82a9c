// Stand-in for DevExpress: bar manager, bars, bar items and popup menus, shown as WinForms tool strips and context menus.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags]
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    [Flags]
    public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8, KeyTip = 16 }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A command of a bar or menu.</summary>
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> m_lstShown = new List<ToolStripItem>();
        private string m_strCaption = "";
        private Image m_glyph;
        private bool m_bEnabled = true;
        private BarItemVisibility m_visibility;

        public BarItem() { }
        public string Name { get; set; } = "";
        public int Id { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public string Caption { get { return m_strCaption; } set { m_strCaption = value ?? ""; foreach (ToolStripItem ti in m_lstShown) ti.Text = m_strCaption; } }
        public Image Glyph { get { return m_glyph; } set { m_glyph = value; foreach (ToolStripItem ti in m_lstShown) ti.Image = value; } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; foreach (ToolStripItem ti in m_lstShown) ti.Enabled = value; } }

        public BarItemVisibility Visibility
        {
            get { return m_visibility; }
            // Only Never hides the shown tool strip items; OnlyInCustomizing still shows them at
            // run time. In DevExpress such an item appears only while the bars are being
            // customized.
            set { m_visibility = value; foreach (ToolStripItem ti in m_lstShown) ti.Visible = value != BarItemVisibility.Never; }
        }
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarManager Manager { get; set; }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Fires ItemClick (and the manager's ItemClick) as a click on the item does.</summary>
        public virtual void PerformClick()
        {
            ItemClickEventArgs e = new ItemClickEventArgs(this, null);
            if (ItemClick != null) ItemClick(this, e);
            if (Manager != null) Manager.RaiseItemClick(e);
        }

        /// <summary>Keeps a shown WinForms item in step with this one.</summary>
        internal ToolStripItem Shown(ToolStripItem ti)
        {
            m_lstShown.Add(ti);
            ti.Disposed += delegate { m_lstShown.Remove(ti); };
            return ti;
        }

        /// <summary>A WinForms item that shows this one.</summary>
        internal virtual ToolStripItem CreateStripItem(bool bInMenu)
        {
            ToolStripItem ti = bInMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            ti.Text = Caption;
            ti.Image = Glyph;
            ti.Enabled = Enabled;
            ti.Visible = Visibility != BarItemVisibility.Never;
            ti.Click += delegate { PerformClick(); };
            return Shown(ti);
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string strCaption) { Manager = manager; Caption = strCaption; if (manager != null) manager.Items.Add(this); }
        public PopupMenu DropDownControl { get; set; }
    }

    public class BarCheckItem : BarItem
    {
        private bool m_bChecked;

        public bool Checked
        {
            get { return m_bChecked; }
            // The shown ToolStripButton or menu item is never checked or unchecked along with this
            // value. DevExpress draws the check item's checked state on the bar or menu.
            set { if (m_bChecked == value) return; m_bChecked = value; if (CheckedChanged != null) CheckedChanged(this, new ItemClickEventArgs(this, null)); }
        }

        public event ItemClickEventHandler CheckedChanged;

        public override void PerformClick() { Checked = !Checked; base.PerformClick(); }
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }
        public bool AutoSize { get; set; } = true;

        internal override ToolStripItem CreateStripItem(bool bInMenu)
        {
            ToolStripLabel lbl = new ToolStripLabel(Caption);
            lbl.Visible = Visibility != BarItemVisibility.Never;
            return Shown(lbl);
        }
    }

    public class BarEditItem : BarItem
    {
        private object m_editValue;
        private readonly List<ToolStripItem> m_lstEditors = new List<ToolStripItem>();

        public RepositoryItem Edit { get; set; }
        public object EditValue { get { return m_editValue; } set { m_editValue = value; foreach (ToolStripItem ti in m_lstEditors) ti.Text = Convert.ToString(value); } }
        public int Width { get; set; }

        /// <summary>The item's editor (a combo box for a combo box repository item) showing EditValue.</summary>
        internal override ToolStripItem CreateStripItem(bool bInMenu)
        {
            RepositoryItemComboBox combo = Edit as RepositoryItemComboBox;
            ToolStripControlHost ti = combo != null ? (ToolStripControlHost)new ToolStripComboBox() : new ToolStripTextBox();
            if (combo != null) foreach (object o in combo.Items) ((ToolStripComboBox)ti).Items.Add(o);
            if (Width > 0) ti.Width = Width;
            ti.Text = Convert.ToString(EditValue);
            ti.Enabled = Enabled;
            // Typing stores the editor's plain text, so EditValue becomes a string whatever object
            // was set or picked. DevExpress keeps the value the repository editor gives, such as
            // the chosen item of a combo box.
            ti.TextChanged += delegate { m_editValue = ti.Text; };
            m_lstEditors.Add(ti);
            ti.Disposed += delegate { m_lstEditors.Remove(ti); };
            return ti;
        }
    }

    /// <summary>
    /// No CreateStripItem override here, so the base one shows a sub item as a plain button or menu
    /// item, and its LinksPersistInfo never appears. DevExpress opens those links as a submenu.
    /// </summary>
    public class BarSubItem : BarItem
    {
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
    }

    /// <summary>A link of an item on a bar or menu.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) { Item = item; PaintStyle = paintStyle; }
        /// <summary>
        /// The user-define flags, key tip and most-recently-used arguments are dropped here, while
        /// DevExpress keeps them on the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string strKeyTip, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, Image glyph, BarItemPaintStyle paintStyle)
        {
            Item = item; BeginGroup = beginGroup; Visible = visible; Width = width; Glyph = glyph; PaintStyle = paintStyle;
        }

        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; }
        public Image Glyph { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        /// <summary>The link shown on the bar or menu.</summary>
        public BarItemLink Link { get { if (m_link == null) { m_link = new BarItemLink(Item); m_link.Visible = Visible; m_link.BeginGroup = BeginGroup; } return m_link; } }
        private BarItemLink m_link;
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] links) { foreach (LinkPersistInfo l in links) Add(l); }

        /// <summary>The links, in order.</summary>
        public List<BarItemLink> Links
        {
            get { List<BarItemLink> lst = new List<BarItemLink>(); foreach (LinkPersistInfo l in this) lst.Add(l.Link); return lst; }
        }

        /// <summary>WinForms items for the links.</summary>
        internal void FillStrip(ToolStripItemCollection items, bool bInMenu)
        {
            foreach (LinkPersistInfo l in this)
            {
                if (l.Item == null) continue;
                if (l.Link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                ToolStripItem ti = l.Item.CreateStripItem(bInMenu);
                l.Link.StripItem = ti;
                // an item's Visible reads false under Mono until its strip is shown: the item's own setting is asked
                ti.Visible = l.Item.Visibility != BarItemVisibility.Never && l.Link.Visible;
                items.Add(ti);
            }
        }
    }

    /// <summary>An item as placed on one bar or menu; Visible shows or hides it there.</summary>
    public class BarItemLink
    {
        private bool m_bVisible = true;

        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
        public string Caption { get { return Item == null ? "" : Item.Caption; } }
        internal ToolStripItem StripItem { get; set; }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; if (StripItem != null) StripItem.Visible = value && Item.Visibility != BarItemVisibility.Never; }
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    /// <summary>A tool bar, main menu or status bar of a bar manager.</summary>
    public class Bar
    {
        public Bar() { }
        public Bar(BarManager manager) { Manager = manager; }
        public Bar(BarManager manager, string strName) { Manager = manager; BarName = strName; Text = strName; }

        public string BarName { get; set; } = "";
        public string Text { get; set; } = "";
        public BarManager Manager { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public bool Visible { get; set; } = true;
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public BarOptions OptionsBar { get; } = new BarOptions();

        public List<BarItemLink> ItemLinks { get { return LinksPersistInfo.Links; } }

        public void AddItem(BarItem item) { LinksPersistInfo.Add(new LinkPersistInfo(item)); }
    }

    public class BarsCollection : Collection<Bar>
    {
        public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
        public Bar this[string strName]
        {
            get { foreach (Bar b in this) if (b.BarName == strName) return b; return null; }
        }
    }

    public class BarItems : Collection<BarItem>
    {
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
    }

    /// <summary>Area of the form where bars dock.</summary>
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    /// <summary>Holds the bars and items of a form; at EndInit puts each bar as a tool strip on the form.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private readonly List<ToolStrip> m_lstStrips = new List<ToolStrip>();

        public BarManager() { }
        public BarManager(IContainer container) { if (container != null) container.Add(this); }

        public Control Form { get; set; }
        public BarsCollection Bars { get; } = new BarsCollection();
        public BarItems Items { get; } = new BarItems();
        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public object Images { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;

        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(ItemClickEventArgs e) { if (ItemClick != null) ItemClick(this, e); }

        public void BeginInit() { }

        public void EndInit()
        {
            foreach (BarItem item in Items)
            {
                if (item.Manager == null) item.Manager = this;
                if (item.Glyph == null && item.ImageIndex >= 0)
                {
                    ImageList il = ImageListHelper.ToImageList(Images);
                    if (il != null && item.ImageIndex < il.Images.Count) item.Glyph = il.Images[item.ImageIndex];
                }
            }
            BuildStrips();
        }

        private void BuildStrips()
        {
            if (Form == null) return;
            foreach (ToolStrip ts in m_lstStrips) ts.Parent?.Controls.Remove(ts);
            m_lstStrips.Clear();
            foreach (Bar bar in Bars)
            {
                if (!bar.Visible) continue;
                ToolStrip ts = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip() : new ToolStrip();
                bar.LinksPersistInfo.FillStrip(ts.Items, false);
                // None and Standalone bars both dock at the top here, and DockRow, DockCol and
                // CanDockStyle play no part in placing them. DevExpress floats a bar whose dock
                // style is None in its own window.
                DockStyle dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                ts.Dock = dock;
                m_lstStrips.Add(ts);
                BarDockControl dc = null;
                foreach (BarDockControl d in DockControls) if (d.Dock == dock) dc = d;
                (dc != null ? (Control)dc : Form).Controls.Add(ts);
                if (dc != null && (dock == DockStyle.Top || dock == DockStyle.Bottom)) dc.Height = dc.Controls.Count * ts.Height;
            }
        }
    }

    /// <summary>Context menu of bar items (a ContextMenuStrip).</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public PopupMenu() { }
        public PopupMenu(IContainer container) { if (container != null) container.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }

        public BarManager Manager { get; set; }
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public string Name { get; set; } = "";
        public event EventHandler Popup;

        public void AddItem(BarItem item) { LinksPersistInfo.Add(new LinkPersistInfo(item)); }

        public void ShowPopup(Point ptScreen)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            LinksPersistInfo.FillStrip(cms.Items, true);
            if (Popup != null) Popup(this, EventArgs.Empty);
            cms.Show(ptScreen);
        }

        public void ShowPopup(BarManager manager, Point ptScreen) { Manager = manager; ShowPopup(ptScreen); }
        public List<BarItemLink> ItemLinks { get { return LinksPersistInfo.Links; } }

        /// <summary>Shows the menu at a point of a control.</summary>
        public void Show(BarManager manager, Control control, Point pt) { Manager = manager; ShowPopup(control == null ? pt : control.PointToScreen(pt)); }
    }
}
