// Stand-in for DevExpress: label, buttons, panels, forms, split container and list boxes built on their WinForms counterparts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Label (a Label) whose Appearance sets colours, font and alignment.</summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode m_autoSizeMode = LabelAutoSizeMode.Default;
        private BorderStyles m_borderStyle;

        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += delegate { ApplyAppearance(); };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ImageAlignToText ImageAlignToText { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return m_autoSizeMode; }
            set { m_autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; }
        }

        public new BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder || value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); ApplyAppearance(); }

        private void ApplyAppearance()
        {
            Appearance.ApplyTo(this);
            HorzAlignment h = Appearance.TextOptions.HAlignment;
            TextAlign = h == HorzAlignment.Center ? ContentAlignment.MiddleCenter : h == HorzAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
        }
    }

    /// <summary>Push button (a Button).</summary>
    public class SimpleButton : Button
    {
        private string m_strToolTip = "";
        private ToolTip m_tip;
        private bool m_bPainting;

        public SimpleButton() { Appearance.Changed += delegate { Appearance.ApplyTo(this); }; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles ButtonStyle { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AllowFocus { get; set; } = true;

        public string ToolTip
        {
            get { return m_strToolTip; }
            set
            {
                m_strToolTip = value ?? "";
                if (m_tip == null) m_tip = new ToolTip();
                m_tip.SetToolTip(this, m_strToolTip);
            }
        }

        public override string Text { get { return m_bPainting ? "" : base.Text; } set { base.Text = value; } }

        /// <summary>
        /// Mono's button draws no caption when it is lower than about 22 pixels (a form scaled down from its design, an editor's
        /// button): the caption of a button without an image is drawn here, in the button's text alignment.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            m_bPainting = Image == null;
            try { base.OnPaint(e); }
            finally { m_bPainting = false; }
            if (Image != null) return;
            int a = (int)TextAlign;
            TextFormatFlags flags = TextFormatFlags.SingleLine
                | ((a & 0x444) != 0 ? TextFormatFlags.Right : (a & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left)
                | ((a & 0x700) != 0 ? TextFormatFlags.Bottom : (a & 0x70) != 0 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Top);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }

    /// <summary>Button with a drop-down control or menu.</summary>
    public class DropDownButton : SimpleButton
    {
        public XtraBars.PopupMenu DropDownControl { get; set; }
    }

    /// <summary>Panel (a Panel).</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private BorderStyles m_borderStyle;

        public PanelControl() { Appearance.Changed += delegate { Appearance.ApplyTo(this); }; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public new BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
    }

    /// <summary>Panel with a caption along its top.</summary>
    public class GroupControl : PanelControl
    {
        private bool m_bShowCaption = true;

        public GroupControl() { Padding = new Padding(2, 20, 2, 2); }

        public bool ShowCaption
        {
            get { return m_bShowCaption; }
            set { m_bShowCaption = value; Padding = new Padding(2, value ? 20 : 2, 2, 2); Invalidate(); }
        }

        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!m_bShowCaption) return;
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(4, 3), ForeColor);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 19, Width, 19);
        }
    }

    /// <summary>Form (a Form).</summary>
    public class XtraForm : Form
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>User control (a UserControl).</summary>
    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>Scrollable panel.</summary>
    public class XtraScrollableControl : ScrollableControl
    {
    }

    /// <summary>Message box (the WinForms MessageBox).</summary>
    public static class XtraMessageBox
    {

        /// <summary>
        /// The Show overloads bring up the plain WinForms MessageBox and hand on their arguments
        /// unchanged, unlike DevExpress, whose XtraMessageBox draws its own skinned dialog that
        /// follows the application's look and feel.
        /// </summary>
        public static DialogResult Show(string strText) { return OnWindowThread(null, () => MessageBox.Show(strText)); }
        public static DialogResult Show(string strText, string strCaption) { return OnWindowThread(null, () => MessageBox.Show(strText, strCaption)); }
        public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons) { return OnWindowThread(null, () => MessageBox.Show(strText, strCaption, buttons)); }
        public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon) { return OnWindowThread(null, () => MessageBox.Show(strText, strCaption, buttons, icon)); }
        public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton) { return OnWindowThread(null, () => MessageBox.Show(strText, strCaption, buttons, icon, defButton)); }
        public static DialogResult Show(IWin32Window owner, string strText) { return OnWindowThread(owner, () => MessageBox.Show(owner, strText)); }
        public static DialogResult Show(IWin32Window owner, string strText, string strCaption) { return OnWindowThread(owner, () => MessageBox.Show(owner, strText, strCaption)); }
        public static DialogResult Show(IWin32Window owner, string strText, string strCaption, MessageBoxButtons buttons) { return OnWindowThread(owner, () => MessageBox.Show(owner, strText, strCaption, buttons)); }
        public static DialogResult Show(IWin32Window owner, string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon) { return OnWindowThread(owner, () => MessageBox.Show(owner, strText, strCaption, buttons, icon)); }
        public static DialogResult Show(IWin32Window owner, string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton) { return OnWindowThread(owner, () => MessageBox.Show(owner, strText, strCaption, buttons, icon, defButton)); }

        /// <summary>
        /// Under Mono, libgdiplus lays out text on one thread at a time (two threads drawing text corrupt its heap):
        /// a box asked for by a worker thread is shown on the thread of its owner, or of the modal window (a progress
        /// window) that waits for the worker; otherwise on the calling thread.
        /// </summary>
        private static DialogResult OnWindowThread(IWin32Window owner, Func<DialogResult> show)
        {
            Control ctrl = owner as Control;
            if (ctrl == null)
            {
                try
                {
                    ctrl = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.IsHandleCreated);
                }
                catch (InvalidOperationException)
                {
                    // the window list changed while it was read: show on this thread
                }
            }
            return ctrl != null && ctrl.IsHandleCreated && ctrl.InvokeRequired ? (DialogResult)ctrl.Invoke(show) : show();
        }
    }

    /// <summary>Two panels with a splitter (a SplitContainer); Horizontal puts the panels side by side.</summary>
    public class SplitContainerControl : SplitContainer
    {
        private SplitFixedPanel m_fixedPanel = SplitFixedPanel.Panel1;
        private SplitPanelVisibility m_visibility;
        private int m_iPosition = 100;

        public SplitContainerControl() { Orientation = Orientation.Vertical; }

        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        }

        public int SplitterPosition
        {
            get { return IsHandleCreated ? SplitterDistance : m_iPosition; }
            set { m_iPosition = value; ApplyPosition(); }
        }

        public new SplitFixedPanel FixedPanel
        {
            get { return m_fixedPanel; }
            set { m_fixedPanel = value; base.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None; }
        }

        public SplitPanelVisibility PanelVisibility
        {
            get { return m_visibility; }
            set { m_visibility = value; Panel1Collapsed = value == SplitPanelVisibility.Panel2; Panel2Collapsed = value == SplitPanelVisibility.Panel1; }
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); ApplyPosition(); }

        /// <summary>Position counted from the fixed panel's side, kept inside the control.</summary>
        private void ApplyPosition()
        {
            int iSize = Horizontal ? Width : Height;
            int iDist = m_fixedPanel == SplitFixedPanel.Panel2 ? iSize - m_iPosition - SplitterWidth : m_iPosition;
            if (iDist > Panel1MinSize && iDist < iSize - Panel2MinSize - SplitterWidth)
            {
                SplitterDistance = iDist;
            }
        }
    }

    /// <summary>Splitter bar (a Splitter).</summary>
    public class SplitterControl : Splitter
    {
    }

    /// <summary>List box (a ListBox).</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public ListBoxControl()
        {
            Items.Changed += delegate
            {
                base.Items.Clear();
                foreach (object o in Items) base.Items.Add(o);
            };
        }

        public new ListBoxItemCollection Items { get; } = new ListBoxItemCollection();
        public int ItemCount { get { return Items.Count; } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// BorderStyle is only stored here and never reaches the ListBox's own border, so setting
        /// NoBorder leaves the standard border in place, unlike DevExpress, where this property
        /// changes the border the list box draws.
        /// </summary>
        public new BorderStyles BorderStyle { get; set; }
    }

    /// <summary>List of check boxes (a CheckedListBox).</summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private BorderStyles m_borderStyle;

        public CheckedListBoxControl() { Appearance.Changed += delegate { Appearance.ApplyTo(this); }; }

        public int ItemCount { get { return Items.Count; } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void CheckAll() { for (int i = 0; i < Items.Count; i++) SetItemChecked(i, true); }
        public void UnCheckAll() { for (int i = 0; i < Items.Count; i++) SetItemChecked(i, false); }

        /// <summary>Checked items, each as a CheckedListBoxItem (value and check state), as callers enumerate them.</summary>
        public new List<CheckedListBoxItem> CheckedItems
        {
            get
            {
                List<CheckedListBoxItem> lst = new List<CheckedListBoxItem>();
                foreach (object obj in base.CheckedItems)
                {
                    CheckedListBoxItem item = obj as CheckedListBoxItem ?? new CheckedListBoxItem(obj);
                    item.CheckState = CheckState.Checked;
                    lst.Add(item);
                }
                return lst;
            }
        }
    }

    /// <summary>Control shown in a drop-down.</summary>
    public class PopupContainerControl : Panel
    {
    }

    /// <summary>Combo box whose items are checked (a drop-down CheckedListBox); EditValue is the checked values joined.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        private ToolStripDropDown m_dd;

        public new RepositoryItemCheckedComboBoxEdit Properties { get { return (RepositoryItemCheckedComboBoxEdit)base.Properties; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckedComboBoxEdit(); }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            TextBox.ReadOnly = true;
            if (Properties.Buttons.Count == 0) Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            CheckedListBox lst = new CheckedListBox();
            lst.CheckOnClick = true;
            // The drop-down lists only the items themselves: SelectAllItemCaption and
            // ShowPopupCloseButton are not read. DevExpress adds a select-all item and OK and
            // Cancel buttons to this popup. Here each tick is written straight into
            // Properties.Items, so there is no way to cancel it, and closing the drop-down always
            // takes the ticks as the new value.
            foreach (CheckedListBoxItem item in Properties.Items) lst.Items.Add(item, item.CheckState == CheckState.Checked);
            lst.ItemCheck += delegate (object s, ItemCheckEventArgs e) { Properties.Items[e.Index].CheckState = e.NewValue; };
            ToolStripDropDown dd = new ToolStripDropDown();
            lst.Size = new Size(Math.Max(Width, 120), 150);
            dd.Items.Add(new ToolStripControlHost(lst));
            dd.Closed += delegate { m_dd = null; base.ClosePopup(); ChangeValueByUser(Properties.GetCheckedItems().ToString()); ShowValue(); };
            m_dd = dd;
            dd.Show(this, new Point(0, Height));
        }

        /// <summary>Closes the open drop-down (its ticks become the value).</summary>
        public override void ClosePopup() { if (m_dd != null) m_dd.Close(); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemCheckedComboBoxEdit
    {
        /// <summary>Values of the checked items, joined by the separator.</summary>
        public object GetCheckedItems()
        {
            List<string> lst = new List<string>();
            foreach (CheckedListBoxItem item in Items)
            {
                if (item.CheckState == CheckState.Checked) lst.Add(Convert.ToString(item.Value));
            }
            return string.Join(SeparatorChar + " ", lst.ToArray());
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Error marks next to controls (an ErrorProvider).</summary>
    public class DXErrorProvider : System.Windows.Forms.ErrorProvider
    {
        public DXErrorProvider() { }
        public DXErrorProvider(System.ComponentModel.IContainer container) : base(container) { }
    }
}
