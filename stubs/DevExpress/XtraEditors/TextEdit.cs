// Stand-in for DevExpress: text, button, memo, spin and combo box editors built on TextBox and ComboBox.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Text editor (a TextBox).</summary>
    public class TextEdit : BaseEdit
    {
        private string m_strLastValid = "";

        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        public string SelectedText
        {
            get { return Inner is ComboBox ? ((ComboBox)Inner).SelectedText : TextBox.SelectedText; }
            set { if (Inner is ComboBox) ((ComboBox)Inner).SelectedText = value; else TextBox.SelectedText = value; }
        }

        public override void SelectAll() { if (Inner is ComboBox) ((ComboBox)Inner).SelectAll(); else TextBox.SelectAll(); }

        protected TextBox TextBox { get { return Inner as TextBox; } }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
        protected override Control CreateInner() { return new TextBox(); }

        protected override void ApplyProperties()
        {
            TextBox tb = TextBox;
            if (tb == null) return;
            tb.ReadOnly = Properties.ReadOnly;
            // A MaxLength of zero caps the text at 32767 characters here, the TextBox default,
            // whereas DevExpress reads a MaxLength of zero as no limit.
            tb.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            tb.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        /// <summary>Typed text passes the mask or is turned back.</summary>
        protected override void OnInnerTextChanged()
        {
            if (!Properties.Mask.IsValid(Inner.Text))
            {
                int iPos = Math.Max(0, TextBox.SelectionStart - 1);
                SetInnerText(m_strLastValid);
                TextBox.SelectionStart = Math.Min(iPos, m_strLastValid.Length);
                return;
            }
            m_strLastValid = Inner.Text;
            base.OnInnerTextChanged();
        }

        protected override void ShowValue()
        {
            base.ShowValue();
            m_strLastValid = Inner.Text;
        }
    }

    /// <summary>Text editor with buttons beside it.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly Panel m_pnlButtons = new Panel();

        public ButtonEdit()
        {
            m_pnlButtons.Dock = DockStyle.Right;
            m_pnlButtons.Width = 0;
            Controls.Add(m_pnlButtons);
            Properties.Buttons.Changed += delegate { BuildButtons(); };
        }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>Fires the button events as a click on the button does.</summary>
        public void PerformClick(EditorButton button)
        {
            ButtonPressedEventArgs e = new ButtonPressedEventArgs(button);
            Properties.RaiseButtonClick(this, e);
            if (ButtonClick != null) ButtonClick(this, e);
        }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            // Both DisableTextEditor and HideTextEditor only make the text read-only in this stub,
            // so the text stays visible; DevExpress hides the text box for HideTextEditor.
            if (TextBox != null && Properties.TextEditStyle != TextEditStyles.Standard) TextBox.ReadOnly = true;
        }

        internal override void UseProperties(RepositoryItem props)
        {
            base.UseProperties(props);
            BuildButtons();
        }

        /// <summary>Whether a button is shown by the inner control itself (the arrow of a combo box).</summary>
        protected virtual bool IsInnerButton(EditorButton button) { return false; }

        private void BuildButtons()
        {
            m_pnlButtons.Controls.Clear();
            int iWidth = 0;
            foreach (EditorButton eb in Properties.Buttons)
            {
                if (!eb.Visible || IsInnerButton(eb)) continue;
                Button btn = new SimpleButton();
                // a predefined kind draws its mark; only a Glyph button shows its caption
                btn.Text = eb.Kind == ButtonPredefines.Glyph ? eb.Caption : ButtonText(eb.Kind);
                btn.Image = eb.Image;
                btn.Enabled = eb.Enabled;
                btn.Width = eb.Width > 0 ? eb.Width : 22;
                btn.Dock = DockStyle.Left;
                EditorButton ebThis = eb;
                // a click on a button is a click on the editor too
                btn.Click += delegate { PerformClick(ebThis); RaiseEditClick(); };
                m_pnlButtons.Controls.Add(btn);
                btn.BringToFront();
                iWidth += btn.Width;
            }
            m_pnlButtons.Width = iWidth;
        }

        private static string ButtonText(ButtonPredefines kind)
        {
            switch (kind)
            {
                case ButtonPredefines.Ellipsis: return "...";
                case ButtonPredefines.Delete: return "×";
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                case ButtonPredefines.OK: return "OK";
                case ButtonPredefines.Combo:
                case ButtonPredefines.DropDown:
                case ButtonPredefines.Down: return "▼";
                case ButtonPredefines.Up: return "▲";
                default: return "";
            }
        }
    }

    /// <summary>Multi-line text editor.</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit() { TextBox.ScrollBars = ScrollBars.Vertical; Size = new Size(100, 96); }

        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
        public string[] Lines { get { return TextBox.Lines; } set { EditValue = string.Join(Environment.NewLine, value); } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoEdit(); }
        protected override Control CreateInner() { return new MemoTextBox { Multiline = true }; }

        /// <summary>Mono gives a multi-line text box the height last set on it (not by docking) when its window is made: lay it out again then.</summary>
        private class MemoTextBox : TextBox
        {
            protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); if (Parent != null) Parent.PerformLayout(); }
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            TextBox.ScrollBars = Properties.ScrollBars;
            TextBox.WordWrap = Properties.WordWrap;
        }
    }

    /// <summary>Number editor with up/down buttons: EditValue is a decimal.</summary>
    public class SpinEdit : ButtonEdit
    {
        /// <summary>Up and down buttons step the value by Increment.</summary>
        public SpinEdit()
        {
            base.EditValue = 0m;
            Panel pnl = new Panel();
            pnl.Dock = DockStyle.Right;
            pnl.Width = 18;
            Button btnUp = new Button();
            Button btnDown = new Button();
            btnUp.Text = "▲";
            btnDown.Text = "▼";
            btnUp.Dock = DockStyle.Top;
            btnDown.Dock = DockStyle.Fill;
            btnUp.Height = 10;
            btnUp.Click += delegate { Step(1); };
            btnDown.Click += delegate { Step(-1); };
            pnl.Controls.Add(btnDown);
            pnl.Controls.Add(btnUp);
            Controls.Add(pnl);
        }

        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        public decimal Value
        {
            get { return ToDecimal(EditValue); }
            set { EditValue = value; }
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value == null || value is DBNull ? value : (object)Properties.Limit(ToDecimal(value)); }
        }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }
        /// <summary>
        /// Returning true for every button keeps all of Properties.Buttons off the panel in this
        /// stub, so a button added to a spin editor never shows, unlike DevExpress, which draws
        /// added buttons beside its spin buttons.
        /// </summary>
        protected override bool IsInnerButton(EditorButton button) { return true; }

        private void Step(int iSign)
        {
            if (Properties.ReadOnly) return;
            ChangeValueByUser(Properties.Limit(Value + iSign * Properties.Increment));
            ShowValue();
        }

        protected override void OnInnerTextChanged()
        {
            decimal d;
            if (decimal.TryParse(Inner.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
            {
                if (!Properties.IsFloatValue) d = Math.Truncate(d);
                ChangeValueByUser(Properties.Limit(d));
                OnTextChanged(EventArgs.Empty);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up) Step(1);
            else if (e.KeyCode == Keys.Down) Step(-1);
        }

        private static decimal ToDecimal(object value)
        {
            if (value == null || value is DBNull) return 0m;
            decimal d;
            if (value is string) return decimal.TryParse((string)value, out d) ? d : 0m;
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Editor with a drop-down.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        /// <summary>A drop-down button opens the popup.</summary>
        public PopupBaseEdit()
        {
            ButtonClick += delegate (object s, ButtonPressedEventArgs e) { if (e.Button.Kind == ButtonPredefines.Combo || e.Button.Kind == ButtonPredefines.DropDown) ShowPopup(); };
        }

        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }
        public virtual void ShowPopup() { Properties.RaisePopup(this); }
        public virtual void ClosePopup() { Properties.RaiseClosed(this); }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupBase(); }
    }

    /// <summary>Combo box editor (a ComboBox); EditValue is the chosen item or the typed text.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        public ComboBoxEdit()
        {
            ComboBox.SelectedIndexChanged += delegate { if (!Syncing) OnComboSelected(); };
            ComboBox.DropDown += delegate { ShowPopup(); };
            ComboBox.DropDownClosed += delegate { ClosePopup(); };
            ComboBox.KeyPress += delegate (object s, KeyPressEventArgs e) { e.Handled = !TextEditable; };
            ComboBox.KeyDown += delegate (object s, KeyEventArgs e) { if (!TextEditable && (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)) e.Handled = true; };
        }

        /// <summary>Whether the user may type in the text (else only choose an item).</summary>
        private bool TextEditable { get { return Properties.TextEditStyle == TextEditStyles.Standard && !Properties.ReadOnly; } }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        public object SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : null; }
            set { EditValue = value; }
        }

        protected ComboBox ComboBox { get { return (ComboBox)Inner; } }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
        protected override Control CreateInner() { return new ComboBox(); }
        protected override bool IsInnerButton(EditorButton button) { return button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown; }

        protected override void ApplyProperties()
        {
            ComboBox cb = ComboBox;
            Syncing = true;
            try
            {
                cb.BeginUpdate();
                cb.Items.Clear();
                foreach (object o in Properties.Items) cb.Items.Add(o ?? "");
                cb.EndUpdate();
                cb.Sorted = Properties.Sorted;
                // A read-only combo box is disabled in this stub, so it greys out and cannot take
                // focus; in DevExpress a read-only editor stays enabled and only refuses changes.
                cb.Enabled = !Properties.ReadOnly;
            }
            finally { Syncing = false; }
            ShowValue();
        }

        protected override void ShowValue()
        {
            ComboBox cb = ComboBox;
            string strOldText = cb.Text;
            int i = Properties.Items.IndexOf(EditValue);
            Syncing = true;
            try
            {
                if (i >= 0 && i < cb.Items.Count) cb.SelectedIndex = i;
                else
                {
                    cb.SelectedIndex = -1;
                    cb.Text = DisplayText;
                }
            }
            finally { Syncing = false; }
            // TextChanged only when the shown text really changed
            if (cb.Text != strOldText) OnTextChanged(EventArgs.Empty);
        }

        /// <summary>EditValueChanged, then the selection events when the chosen item changed.</summary>
        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int i = SelectedIndex;
            if (i == m_iLastIndex) return;
            m_iLastIndex = i;
            // a handler that sets the value again (the attribute grid's code-only text) is told of no second choice
            if (m_bRaising) return;
            m_bRaising = true;
            try
            {
                Properties.RaiseSelectedIndexChanged(this);
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
                if (SelectedValueChanged != null) SelectedValueChanged(this, EventArgs.Empty);
            }
            finally { m_bRaising = false; }
        }

        private int m_iLastIndex = -1;
        private bool m_bRaising;

        /// <summary>Opens the list: the item that Mono's combo box selects as it opens (the one its text begins with) is no choice of the user.</summary>
        internal void DropDown()
        {
            Syncing = true;
            try { ComboBox.DroppedDown = true; }
            finally { Syncing = false; }
        }

        private void OnComboSelected()
        {
            int i = ComboBox.SelectedIndex;
            if (i >= 0 && i < Properties.Items.Count) ChangeValueByUser(Properties.Items[i]);
        }

        protected override void OnInnerTextChanged()
        {
            if (ComboBox.SelectedIndex < 0 && TextEditable)
            {
                ChangeValueByUser(ComboBox.Text);
            }
            OnTextChanged(EventArgs.Empty);
        }
    }
}
