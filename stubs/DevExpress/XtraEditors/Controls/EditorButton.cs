// Stand-in for DevExpress: editor buttons, item collections, event arguments and enums of DevExpress.XtraEditors.Controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Down, Up, Left, Right, SpinUp, SpinDown, SpinLeft, SpinRight, Combo, DropDown, Close, Glyph, Clear, Search, Separator }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum CheckStyles { Standard, Radio, UserDefined }
    public enum StyleIndeterminate { Inactive, Grayed, Unchecked, Gray = Grayed }
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
    public enum ShowDropDown { SingleClick, DoubleClick, Never }

    /// <summary>A button of a button editor.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Enabled = true; Visible = true; Width = -1; Caption = ""; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, SuperToolTip superTip, bool enableImageTransparency)
        {
            // This constructor keeps only kind, caption, width, enabled, visible, image location,
            // image, tool tip and tag. It ignores isLeft, shortcut, appearance, superTip and
            // enableImageTransparency, which the DevExpress button stores and applies.
            Kind = kind; Caption = caption; Width = width; Enabled = enabled; Visible = visible;
            ImageLocation = imageLocation; Image = image; ToolTip = toolTip; Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>Position of the button in its collection.</summary>
        public int Index { get { return Collection == null ? -1 : Collection.IndexOf(this); } }
        internal EditorButtonCollection Collection { get; set; }
    }

    /// <summary>Buttons of a button editor; tells its owner when it changes.</summary>
    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) Add(b); }

        protected override void InsertItem(int index, EditorButton item) { item.Collection = this; base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        protected override void SetItem(int index, EditorButton item) { item.Collection = this; base.SetItem(index, item); OnChanged(); }
        private void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    /// <summary>A list of items that tells its owner when it changes.</summary>
    public class ItemCollectionBase<T> : Collection<T>
    {
        private int m_iUpdate;
        internal event EventHandler Changed;

        public void AddRange(T[] items) { BeginUpdate(); foreach (T o in items) Add(o); EndUpdate(); }
        public void AddRange(ICollection items) { BeginUpdate(); foreach (T o in items) Add(o); EndUpdate(); }
        public void BeginUpdate() { m_iUpdate++; }
        public void EndUpdate() { if (--m_iUpdate <= 0) { m_iUpdate = 0; OnChanged(); } }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); OnChanged(); }
        internal void OnChanged() { if (m_iUpdate == 0 && Changed != null) Changed(this, EventArgs.Empty); }
    }

    /// <summary>Items of a combo box editor.</summary>
    public class ComboBoxItemCollection : ItemCollectionBase<object>
    {
    }

    /// <summary>Items of a list box control.</summary>
    public class ListBoxItemCollection : ItemCollectionBase<object>
    {
    }

    /// <summary>An item of a radio group: value and its text.</summary>
    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
        public override string ToString() { return Description; }
    }

    public class RadioGroupItemCollection : ItemCollectionBase<RadioGroupItem>
    {
        public int GetItemIndexByValue(object value)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Equals(this[i].Value, value)) return i;
            }
            return -1;
        }
    }

    /// <summary>An item of a checked list: value, text and check state.</summary>
    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, string description, CheckState state) { Value = value; Description = description; CheckState = state; }
        public object Value { get; set; }
        public string Description { get; set; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public override string ToString() { return Description ?? (Value == null ? "" : Value.ToString()); }
    }

    public class CheckedListBoxItemCollection : ItemCollectionBase<CheckedListBoxItem>
    {
        public void Add(object value) { base.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }
        public void Add(object value, bool isChecked) { base.Add(new CheckedListBoxItem(value, isChecked)); }
        public void Add(object value, string description) { base.Add(new CheckedListBoxItem(value, description)); }
    }
}
