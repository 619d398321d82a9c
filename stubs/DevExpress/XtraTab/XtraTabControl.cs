// Stand-in for DevExpress: tab control and tab pages (a TabControl and TabPages).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public enum TabHeaderLocation { Top, Bottom, Left, Right }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; private set; }
        public XtraTabPage Page { get; private set; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

    /// <summary>Pages of a tab control.</summary>
    public class XtraTabPageCollection : IEnumerable
    {
        private readonly XtraTabControl m_owner;
        private readonly TabControl.TabPageCollection m_pages;

        internal XtraTabPageCollection(XtraTabControl owner, TabControl.TabPageCollection pages) { m_owner = owner; m_pages = pages; }

        /// <summary>
        /// Count and the indexes cover only shown pages. A page with PageVisible false is taken off
        /// the collection here, while DevExpress keeps hidden pages in TabPages.
        /// </summary>
        public int Count { get { return m_pages.Count; } }
        public XtraTabPage this[int index] { get { return (XtraTabPage)m_pages[index]; } }
        public XtraTabPage Add(string strText) { XtraTabPage p = new XtraTabPage(strText); Add(p); return p; }
        public void AddRange(XtraTabPage[] pages) { foreach (XtraTabPage p in pages) Add(p); }

        /// <summary>Adds a page; a page whose PageVisible is false waits off the control.</summary>
        public void Add(XtraTabPage page) { if (page.Attach(m_owner, m_pages.Count)) m_pages.Add(page); }
        public void Insert(int index, XtraTabPage page) { if (page.Attach(m_owner, index)) m_pages.Insert(index, page); }
        public void Remove(XtraTabPage page) { m_pages.Remove(page); }
        public void RemoveAt(int index) { m_pages.RemoveAt(index); }
        public void Clear() { m_pages.Clear(); }
        public bool Contains(XtraTabPage page) { return m_pages.Contains(page); }
        public int IndexOf(XtraTabPage page) { return m_pages.IndexOf(page); }
        public IEnumerator GetEnumerator() { return m_pages.GetEnumerator(); }
    }

    /// <summary>Tab control; SelectedPageChanging may cancel a change of page.</summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private TabHeaderLocation m_headerLocation;
        private XtraTabPage m_prevPage;

        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;

        public XtraTabControl() { TabPages = new XtraTabPageCollection(this, base.TabPages); }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new XtraTabPageCollection TabPages { get; private set; }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public TabHeaderLocation HeaderLocation
        {
            get { return m_headerLocation; }
            set
            {
                m_headerLocation = value;
                Alignment = value == TabHeaderLocation.Bottom ? TabAlignment.Bottom : value == TabHeaderLocation.Left ? TabAlignment.Left : value == TabHeaderLocation.Right ? TabAlignment.Right : TabAlignment.Top;
            }
        }

        public void BeginInit() { }
        public void EndInit() { m_prevPage = SelectedTabPage; }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (SelectedPageChanging == null || e.Cancel) return;
            // PrevPage is the page last noted by EndInit or by a change of selection, so it can be
            // null before either has run even while a page is shown. DevExpress passes the page
            // that is currently selected.
            TabPageChangingEventArgs a = new TabPageChangingEventArgs(m_prevPage, e.TabPage as XtraTabPage);
            SelectedPageChanging(this, a);
            e.Cancel = a.Cancel;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage prev = m_prevPage;
            m_prevPage = SelectedTabPage;
            if (prev != m_prevPage && SelectedPageChanged != null) SelectedPageChanged(this, new TabPageChangedEventArgs(prev, m_prevPage));
        }
    }

    /// <summary>A tab page; PageVisible takes it off its tab control and puts it back.</summary>
    public class XtraTabPage : TabPage
    {
        private bool m_bPageVisible = true;
        private XtraTabControl m_owner;
        private int m_iIndex;

        public XtraTabPage() { }
        public XtraTabPage(string strText) : base(strText) { }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Image Image { get; set; }

        public bool PageVisible
        {
            get { return m_bPageVisible; }
            set
            {
                if (m_bPageVisible == value) return;
                m_bPageVisible = value;
                if (!value)
                {
                    XtraTabControl owner = Parent as XtraTabControl;
                    if (owner == null) return;
                    m_owner = owner;
                    m_iIndex = m_owner.TabPages.IndexOf(this);
                    m_owner.TabPages.Remove(this);
                }
                else if (m_owner != null)
                {
                    m_owner.TabPages.Insert(Math.Min(m_iIndex, m_owner.TabPages.Count), this);
                }
            }
        }

        /// <summary>Notes the tab control of the page; true when the page is to be shown on it now.</summary>
        internal bool Attach(XtraTabControl owner, int index)
        {
            m_owner = owner;
            m_iIndex = index;
            return m_bPageVisible;
        }
    }
}
