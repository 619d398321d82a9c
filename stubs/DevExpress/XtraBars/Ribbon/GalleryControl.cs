// Stand-in for DevExpress: gallery control (groups of items with image and caption) that draws its items and finds the item at a point.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace DevExpress.XtraBars.Ribbon
{
    public class GalleryItem
    {
        public string Caption { get; set; } = "";
        public string Description { get; set; } = "";
        public Image Image { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Setting Checked, Caption or Image does not repaint the control, and Checked is never
        /// drawn. The DevExpress gallery repaints on such changes and highlights a checked item.
        /// </summary>
        public bool Checked { get; set; }
        /// <summary>The gallery the item is shown in.</summary>
        public GalleryControlGallery Gallery { get { return Group == null ? null : Group.Gallery; } }
        internal GalleryItemGroup Group { get; set; }
    }

    public class GalleryItemCollection : Collection<GalleryItem>
    {
        private readonly GalleryItemGroup m_group;
        internal GalleryItemCollection(GalleryItemGroup group) { m_group = group; }
        protected override void InsertItem(int index, GalleryItem item) { item.Group = m_group; base.InsertItem(index, item); m_group.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); m_group.Changed(); }
        protected override void ClearItems() { base.ClearItems(); m_group.Changed(); }
    }

    public class GalleryItemGroup
    {
        public GalleryItemGroup() { Items = new GalleryItemCollection(this); }
        public string Caption { get; set; } = "";
        public GalleryItemCollection Items { get; private set; }
        public bool Visible { get; set; } = true;
        internal GalleryControlGallery Gallery { get; set; }
        internal void Changed() { if (Gallery != null) Gallery.Changed(); }
    }

    public class GalleryItemGroupCollection : Collection<GalleryItemGroup>
    {
        private readonly GalleryControlGallery m_gallery;
        internal GalleryItemGroupCollection(GalleryControlGallery gallery) { m_gallery = gallery; }
        protected override void InsertItem(int index, GalleryItemGroup item) { item.Gallery = m_gallery; base.InsertItem(index, item); m_gallery.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); m_gallery.Changed(); }
        protected override void ClearItems() { base.ClearItems(); m_gallery.Changed(); }
    }

    /// <summary>Client area of a gallery control: the gallery draws its items and takes the clicks itself, so the client stays hidden over it.</summary>
    public class GalleryControlClient : Control
    {
        public GalleryControlClient() { Visible = false; }
        public GalleryControl GalleryControl { get; set; }
    }

    /// <summary>Gallery control: draws the groups' items in rows and tells which item lies at a point.</summary>
    public class GalleryControl : Control, ISupportInitialize
    {
        private const int GroupCaptionHeight = 22;
        private const int TextHeight = 18;
        private const int Gap = 6;

        public GalleryControl()
        {
            Gallery = new GalleryControlGallery(this);
            DoubleBuffered = true;
        }

        public GalleryControlGallery Gallery { get; private set; }
        public int DesignGalleryGroupIndex { get; set; }
        public int DesignGalleryItemIndex { get; set; }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        public RibbonHitInfo CalcHitInfo(Point pt)
        {
            RibbonHitInfo hi = new RibbonHitInfo();
            foreach (KeyValuePair<GalleryItem, Rectangle> kv in Layout())
            {
                if (kv.Value.Contains(pt)) { hi.GalleryItem = kv.Key; hi.GalleryItemGroup = kv.Key.Group; }
            }
            return hi;
        }

        /// <summary>
        /// Painting starts at the top with no scroll offset, so rows lower than the control's
        /// height are cut off and cannot be reached. The DevExpress gallery scrolls them into view.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = 0;
            foreach (GalleryItemGroup g in Gallery.Groups)
            {
                if (!g.Visible) continue;
                e.Graphics.DrawString(g.Caption, Font, SystemBrushes.ControlText, 4, y + 4);
                y = LayoutGroup(g, y, null);
            }
            foreach (KeyValuePair<GalleryItem, Rectangle> kv in Layout())
            {
                Rectangle rc = kv.Value;
                Size sz = Gallery.ImageSize;
                if (kv.Key.Image != null) e.Graphics.DrawImage(kv.Key.Image, new Rectangle(rc.X, rc.Y, sz.Width, sz.Height));
                if (Gallery.ShowItemText) TextRenderer.DrawText(e.Graphics, kv.Key.Caption, Font, new Rectangle(rc.X, rc.Bottom - TextHeight, rc.Width, TextHeight), ForeColor);
            }
        }

        internal new List<KeyValuePair<GalleryItem, Rectangle>> Layout()
        {
            List<KeyValuePair<GalleryItem, Rectangle>> lst = new List<KeyValuePair<GalleryItem, Rectangle>>();
            int y = 0;
            foreach (GalleryItemGroup g in Gallery.Groups)
            {
                if (g.Visible) y = LayoutGroup(g, y, lst);
            }
            return lst;
        }

        /// <summary>Places a group's items from y on; returns the y below the group.</summary>
        private int LayoutGroup(GalleryItemGroup g, int y, List<KeyValuePair<GalleryItem, Rectangle>> lst)
        {
            Size sz = Gallery.ImageSize;
            int w = sz.Width + Gap, h = sz.Height + (Gallery.ShowItemText ? TextHeight : 0) + Gap;
            int iPerRow = Math.Max(1, (Width - Gap) / w);
            y += GroupCaptionHeight;
            for (int i = 0; i < g.Items.Count; i++)
            {
                Rectangle rc = new Rectangle(Gap + (i % iPerRow) * w, y + (i / iPerRow) * h, sz.Width, h - Gap);
                if (lst != null) lst.Add(new KeyValuePair<GalleryItem, Rectangle>(g.Items[i], rc));
            }
            return y + (g.Items.Count + iPerRow - 1) / iPerRow * h;
        }
    }
}

namespace DevExpress.XtraBars.Ribbon.Gallery
{
    /// <summary>The gallery of a gallery control: groups, image size and options.</summary>
    public class GalleryControlGallery
    {
        private readonly GalleryControl m_owner;
        private Size m_imageSize = new Size(32, 32);
        private bool m_bShowItemText;

        internal GalleryControlGallery(GalleryControl owner) { m_owner = owner; Groups = new GalleryItemGroupCollection(this); }

        public GalleryItemGroupCollection Groups { get; private set; }
        public bool AllowFilter { get; set; } = true;
        public bool AutoFitColumns { get; set; } = true;
        public Size ImageSize { get { return m_imageSize; } set { m_imageSize = value; Changed(); } }
        public bool ShowItemText { get { return m_bShowItemText; } set { m_bShowItemText = value; Changed(); } }

        internal void Changed() { m_owner.Invalidate(); }
    }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    /// <summary>Gallery item and group at a point.</summary>
    public class RibbonHitInfo
    {
        public GalleryItem GalleryItem { get; set; }
        public GalleryItemGroup GalleryItemGroup { get; set; }
    }
}
