// Stand-in for DevExpress: base of the editors, a WinForms control that hosts the nearest WinForms editor.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitFixedPanel { None, Panel1, Panel2 }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }

    /// <summary>An editor: holds EditValue, its settings (Properties) and the WinForms control that shows it.</summary>
    public class BaseEdit : Control, ISupportInitialize
    {
        private object m_editValue;
        private bool m_bSyncing;
        private RepositoryItem m_props;
        /// <summary>Depth of the user's changes whose events are being raised.</summary>
        private int m_iUserChanging;

        public BaseEdit()
        {
            m_props = CreateRepositoryItem();
            m_props.PropertiesChanged += OnPropertiesChanged;
            Inner = CreateInner();
            if (Inner != null)
            {
                Inner.Dock = DockStyle.Fill;
                Controls.Add(Inner);
                Inner.TextChanged += delegate { if (!m_bSyncing) OnInnerTextChanged(); };
                Inner.Click += delegate { RaiseEditClick(); };
                Inner.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
                Inner.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
                Inner.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
                Inner.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
                Inner.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
                Inner.KeyUp += delegate (object s, KeyEventArgs e) { OnKeyUp(e); };
                Inner.Enter += delegate { OnEnter(EventArgs.Empty); };
                Inner.Leave += delegate { OnLeave(EventArgs.Empty); };
                Inner.Validating += delegate (object s, CancelEventArgs e) { OnValidating(e); };
                m_props.Appearance.Changed += delegate { m_props.Appearance.ApplyTo(Inner); };
            }
            Size = new Size(100, 20);
        }

        /// <summary>The WinForms control inside.</summary>
        protected internal Control Inner { get; private set; }
        public RepositoryItem Properties { get { return m_props; } }
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;
        /// <summary>The value is settled: a user's change once the editor's handlers (which may set the value again) have run, a change by code at once.</summary>
        internal event EventHandler ValueSettled;
        public object MenuManager { get; set; }
        public BorderStyles BorderStyle { get { return m_props.BorderStyle; } set { m_props.BorderStyle = value; } }
        public bool ReadOnly { get { return m_props.ReadOnly; } set { m_props.ReadOnly = value; } }

        /// <summary>The value of the editor; setting it shows it.</summary>
        [Bindable(true)]
        public virtual object EditValue
        {
            get { return m_editValue; }
            set
            {
                if (Equals(m_editValue, value)) return;
                m_editValue = value;
                ShowValue();
                OnEditValueChanged();
                if (m_iUserChanging == 0) RaiseValueSettled();
            }
        }

        public override string Text
        {
            get { return Inner != null ? Inner.Text : base.Text; }
            set { EditValue = value; }
        }

        /// <summary>Text shown for the value.</summary>
        public virtual string DisplayText { get { return m_props.GetDisplayText(m_editValue); } }

        public virtual void BeginInit() { }
        public virtual void EndInit() { ApplyProperties(); }
        public virtual void SelectAll() { }
        public virtual void Reset() { EditValue = null; }

        /// <summary>An editor in a cell of a tree or grid: shows with its column's settings and raises their events, in place of its own.</summary>
        internal virtual void UseProperties(RepositoryItem props)
        {
            m_props.PropertiesChanged -= OnPropertiesChanged;
            m_props = props;
            m_props.PropertiesChanged += OnPropertiesChanged;
            ApplyProperties();
        }

        private void OnPropertiesChanged(object sender, EventArgs e) { ApplyProperties(); }

        protected override void Dispose(bool disposing)
        {
            m_props.PropertiesChanged -= OnPropertiesChanged;
            base.Dispose(disposing);
        }

        protected virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItem(); }
        protected virtual Control CreateInner() { return null; }
        protected virtual void ApplyProperties() { }

        /// <summary>Shows the value in the inner control.</summary>
        protected virtual void ShowValue()
        {
            SetInnerText(DisplayText);
        }

        protected void SetInnerText(string strText)
        {
            if (Inner == null || Inner.Text == strText) return;
            m_bSyncing = true;
            try { Inner.Text = strText; }
            finally { m_bSyncing = false; }
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>The user changed the text of the inner control.</summary>
        protected virtual void OnInnerTextChanged()
        {
            ChangeValueByUser(Inner.Text);
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>A change made by the user: EditValueChanging may cancel or change it.</summary>
        protected bool ChangeValueByUser(object newValue)
        {
            if (Equals(m_editValue, newValue)) return true;
            ChangingEventArgs e = new ChangingEventArgs(m_editValue, newValue);
            m_props.RaiseEditValueChanging(this, e);
            if (EditValueChanging != null) EditValueChanging(this, e);
            if (e.Cancel)
            {
                ShowValue();
                return false;
            }
            m_editValue = e.NewValue;
            if (!Equals(newValue, e.NewValue)) ShowValue();
            m_iUserChanging++;
            try { OnEditValueChanged(); }
            finally { m_iUserChanging--; }
            if (m_iUserChanging == 0) RaiseValueSettled();
            return true;
        }

        private void RaiseValueSettled()
        {
            if (ValueSettled != null) ValueSettled(this, EventArgs.Empty);
        }

        protected virtual void OnEditValueChanged()
        {
            m_props.RaiseEditValueChanged(this, EventArgs.Empty);
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
        }

        /// <summary>A click on the editor (its text or, as the editor draws them, its buttons).</summary>
        protected void RaiseEditClick()
        {
            m_props.RaiseClick(this, EventArgs.Empty);
            OnClick(EventArgs.Empty);
        }

        protected bool Syncing { get { return m_bSyncing; } set { m_bSyncing = value; } }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Inner != null) Inner.Focus();
        }
    }
}
