// Stand-in for DevExpress: appearance settings (colours, font, text alignment) that the screens set and read.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }

    /// <summary>Which appearance values are in use.</summary>
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Text alignment and wrapping.</summary>
    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    /// <summary>Colours, font and text options of one element.</summary>
    public class AppearanceObject : IDisposable
    {
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Empty;
        private Font m_font;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        /// <summary>Raised when a colour or the font is set.</summary>
        internal event EventHandler Changed;
        public Color BackColor { get { return m_backColor; } set { m_backColor = value; Options.UseBackColor = true; OnChanged(); } }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; Options.UseForeColor = true; OnChanged(); } }
        public Font Font { get { return m_font ?? Control_DefaultFont; } set { m_font = value; Options.UseFont = true; OnChanged(); } }
        public Image Image { get; set; }
        internal static Font Control_DefaultFont { get { return System.Windows.Forms.Control.DefaultFont; } }

        public void DrawString(GraphicsCache cache, string strText, Rectangle rect)
        {
            using (Brush br = new SolidBrush(ForeColor.IsEmpty ? Color.Black : ForeColor))
            {
                DrawString(cache, strText, rect, br);
            }
        }

        /// <summary>
        /// This overload draws with the graphics' default string format, so the alignment and
        /// wrapping set in TextOptions are not applied. DevExpress builds its string format from
        /// TextOptions when it draws an appearance's text.
        /// </summary>
        public void DrawString(GraphicsCache cache, string strText, Rectangle rect, Brush brush)
        {
            if (!string.IsNullOrEmpty(strText))
            {
                cache.Graphics.DrawString(strText, Font, brush, rect);
            }
        }

        /// <summary>Puts the colours and font that are set on a control.</summary>
        internal void ApplyTo(System.Windows.Forms.Control ctrl)
        {
            if (!m_backColor.IsEmpty)
            {
                // a control that cannot show a transparent back colour keeps its own
                try { ctrl.BackColor = m_backColor; }
                catch (ArgumentException) { }
            }
            if (!m_foreColor.IsEmpty) ctrl.ForeColor = m_foreColor;
            if (m_font != null) ctrl.Font = m_font;
        }

        internal void ApplyTo(System.Windows.Forms.DataGridViewCellStyle style)
        {
            if (!m_backColor.IsEmpty) style.BackColor = m_backColor;
            if (!m_foreColor.IsEmpty) style.ForeColor = m_foreColor;
            if (m_font != null) style.Font = m_font;
        }

        private void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

        public void Dispose() { }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    /// <summary>Drawing surface handed to custom-draw events.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics g) { Graphics = g; }
        public Graphics Graphics { get; private set; }
        public void Dispose() { }
    }

    /// <summary>Format of values shown in an editor.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string Format(object value)
        {
            IFormattable f = value as IFormattable;
            if (f != null && !string.IsNullOrEmpty(FormatString))
            {
                return f.ToString(FormatString, null);
            }
            return value == null ? "" : value.ToString();
        }
    }
}
