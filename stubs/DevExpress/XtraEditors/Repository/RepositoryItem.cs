// Stand-in for DevExpress: repository items, the settings of an editor (also used as in-place editors of grids and trees).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor; tells the editor that owns it when a setting changes.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool m_bReadOnly;
        private BorderStyles m_borderStyle;
        private string m_strNullText = "";

        internal event EventHandler PropertiesChanged;

        public string Name { get; set; }
        public object Tag { get; set; }
        public bool ReadOnly { get { return m_bReadOnly; } set { m_bReadOnly = value; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get { return m_borderStyle; } set { m_borderStyle = value; OnPropertiesChanged(); } }
        public string NullText { get { return m_strNullText; } set { m_strNullText = value; OnPropertiesChanged(); } }
        public bool AutoHeight { get; set; } = true;
        public bool AllowFocused { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>The editor these settings belong to (null for a repository item of a grid).</summary>

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;
        public event EventHandler Click;

        public void BeginInit() { }
        public void EndInit() { OnPropertiesChanged(); }
        /// <summary>
        /// BeginUpdate does nothing in this stub, so every setter called after it still raises
        /// PropertiesChanged at once, and EndUpdate then raises it once more. In DevExpress,
        /// BeginUpdate holds back change notifications until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { OnPropertiesChanged(); }

        /// <summary>Text shown for a value.</summary>
        public virtual string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return NullText;
            return DisplayFormat.Format(value);
        }

        protected void OnPropertiesChanged() { if (PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty); }
        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) { if (EditValueChanging != null) EditValueChanging(sender, e); }
        internal void RaiseClick(object sender, EventArgs e) { if (Click != null) Click(sender, e); }
        internal void RaiseEditValueChanged(object sender, EventArgs e) { if (EditValueChanged != null) EditValueChanged(sender, e); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int m_iMaxLength;

        public MaskProperties Mask { get; } = new MaskProperties();
        public int MaxLength { get { return m_iMaxLength; } set { m_iMaxLength = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles m_textEditStyle;

        public RepositoryItemButtonEdit() { Buttons.Changed += delegate { OnPropertiesChanged(); }; }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return m_textEditStyle; } set { m_textEditStyle = value; OnPropertiesChanged(); } }

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (ButtonClick != null) ButtonClick(sender, e);
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public ShowDropDown ShowDropDown { get; set; }
        public event EventHandler Popup;
        public event EventHandler Closed;
        internal void RaisePopup(object sender) { if (Popup != null) Popup(sender, EventArgs.Empty); }
        internal void RaiseClosed(object sender) { if (Closed != null) Closed(sender, EventArgs.Empty); }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.Changed += delegate { OnPropertiesChanged(); }; }

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool HotTrackItems { get; set; } = true;
        public bool Sorted { get; set; }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        internal void RaiseSelectedIndexChanged(object sender)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty);
            if (SelectedValueChanged != null) SelectedValueChanged(sender, EventArgs.Empty);
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private ScrollBars m_scrollBars = ScrollBars.Vertical;
        private bool m_bWordWrap = true;

        public ScrollBars ScrollBars { get { return m_scrollBars; } set { m_scrollBars = value; OnPropertiesChanged(); } }
        public bool WordWrap { get { return m_bWordWrap; } set { m_bWordWrap = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private decimal m_dMin;
        private decimal m_dMax;
        private decimal m_dIncrement = 1;
        private bool m_bIsFloat = true;

        public decimal MinValue { get { return m_dMin; } set { m_dMin = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return m_dMax; } set { m_dMax = value; OnPropertiesChanged(); } }
        public decimal Increment { get { return m_dIncrement; } set { m_dIncrement = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return m_bIsFloat; } set { m_bIsFloat = value; OnPropertiesChanged(); } }

        /// <summary>The value kept inside MinValue..MaxValue (no limit when both are 0).</summary>
        internal decimal Limit(decimal d)
        {
            if (m_dMin == 0 && m_dMax == 0) return d;
            return Math.Max(m_dMin, Math.Min(m_dMax, d));
        }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string m_strCaption = "";
        private CheckStyles m_checkStyle;

        public string Caption { get { return m_strCaption; } set { m_strCaption = value; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get { return m_checkStyle; } set { m_checkStyle = value; OnPropertiesChanged(); } }
        public int RadioGroupIndex { get; set; } = -1;
        public StyleIndeterminate NullStyle { get; set; }
        public bool AutoWidth { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public object DisplayValueChecked { get; set; }
        public object DisplayValueUnchecked { get; set; }

        /// <summary>The display value set for the state, else the value itself.</summary>
        public override string GetDisplayText(object value)
        {
            object display = Equals(value, ValueChecked) ? DisplayValueChecked : Equals(value, ValueUnchecked) ? DisplayValueUnchecked : null;
            return display != null ? display.ToString() : base.GetDisplayText(value);
        }

        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        internal void RaiseCheckedChanged(object sender)
        {
            if (CheckedChanged != null) CheckedChanged(sender, EventArgs.Empty);
            if (CheckStateChanged != null) CheckStateChanged(sender, EventArgs.Empty);
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode m_sizeMode;

        public PictureSizeMode SizeMode { get { return m_sizeMode; } set { m_sizeMode = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private int m_iColumns;

        public RepositoryItemRadioGroup() { Items.Changed += delegate { OnPropertiesChanged(); }; }

        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public int Columns { get { return m_iColumns; } set { m_iColumns = value; OnPropertiesChanged(); } }

        public event EventHandler SelectedIndexChanged;
        internal void RaiseSelectedIndexChanged(object sender) { if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty); }
    }

    public partial class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        public RepositoryItemCheckedComboBoxEdit() { Items.Changed += delegate { OnPropertiesChanged(); }; }

        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public string SelectAllItemCaption { get; set; } = "";
        public bool ShowPopupCloseButton { get; set; } = true;
        public char SeparatorChar { get; set; } = ',';
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemPopupBase
    {
        public RepositoryItemGridLookUpEdit() { View = new XtraGrid.Views.Grid.GridView(); }
        public XtraGrid.Views.Grid.GridView View { get; set; }
        public XtraGrid.Views.Grid.GridView PopupView { get { return View; } set { View = value; } }
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEdit
    {
    }

    /// <summary>Repository items of a grid, tree or bar manager.</summary>
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem r in items) Add(r); }
    }

    /// <summary>Repository items shared by several controls.</summary>
    public class PersistentRepository : Component
    {
        public PersistentRepository() { }
        public PersistentRepository(IContainer container) { if (container != null) container.Add(this); }
        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }
}
