// Stand-in for DevExpress: image collection component and the small helper types of DevExpress.Utils.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Images of a list (kept in a WinForms ImageList).</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly ImageList m_il = new ImageList();
        private ImageCollectionStreamer m_stream;

        public ImageCollection() { }
        public ImageCollection(IContainer container) { if (container != null) container.Add(this); }

        public ImageList.ImageCollection Images { get { return m_il.Images; } }
        public Size ImageSize { get { return m_il.ImageSize; } set { m_il.ImageSize = value; } }
        /// <summary>Images from resources: setting it replaces the list by the streamer's images.</summary>
        public ImageCollectionStreamer ImageStream
        {
            get { return m_stream; }
            set
            {
                m_stream = value;
                m_il.Images.Clear();
                if (value == null || value.Strip == null) return;
                m_il.ImageSize = new Size(value.Strip.Height, value.Strip.Height);
                m_il.Images.AddStrip(value.Strip);
            }
        }
        internal ImageList ImageList { get { return m_il; } }

        public void AddImage(Image img) { m_il.Images.Add(img); }
        public void AddImage(Image img, string strKey) { m_il.Images.Add(strKey, img); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Serialized images of an image collection: one image strip of square images side by side (a resource of bytes).</summary>
    [Serializable]
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer(Image strip) { Strip = strip; }
        public Image Strip { get; private set; }
    }

    /// <summary>Reads an image collection streamer from the bytes of its image strip.</summary>
    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            byte[] bytes = value as byte[];
            if (bytes == null) return base.ConvertFrom(context, culture, value);
            return new ImageCollectionStreamer(Image.FromStream(new System.IO.MemoryStream(bytes)));
        }
    }

    /// <summary>Key combination of a shortcut.</summary>
    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; private set; }
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
    }

    /// <summary>Tool tip of several lines.</summary>
    public class SuperToolTip
    {
        public List<object> Items { get; } = new List<object>();
    }

    internal static class ImageListHelper
    {
        /// <summary>Images given as an ImageList or an ImageCollection.</summary>
        public static ImageList ToImageList(object images)
        {
            ImageCollection ic = images as ImageCollection;
            return ic != null ? ic.ImageList : images as ImageList;
        }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>An item of a context menu.</summary>
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string strCaption) { Caption = strCaption; }
        public string Caption { get; set; } = "";
    }
}
