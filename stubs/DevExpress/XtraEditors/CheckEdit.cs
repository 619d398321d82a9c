// Stand-in for DevExpress: check box, radio group and picture editors.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Check box editor (a CheckBox); EditValue is ValueChecked or ValueUnchecked.</summary>
    public class CheckEdit : BaseEdit
    {
        public CheckEdit()
        {
            base.EditValue = false;
            CheckBox.CheckStateChanged += delegate { if (!Syncing) OnBoxChanged(); };
        }

        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        public bool Checked
        {
            get { return CheckState == CheckState.Checked; }
            set { EditValue = value ? Properties.ValueChecked : Properties.ValueUnchecked; }
        }

        public CheckState CheckState
        {
            get
            {
                if (Equals(EditValue, Properties.ValueChecked)) return CheckState.Checked;
                if (Equals(EditValue, Properties.ValueUnchecked)) return CheckState.Unchecked;
                return CheckState.Indeterminate;
            }
            set
            {
                EditValue = value == CheckState.Checked ? Properties.ValueChecked : value == CheckState.Unchecked ? Properties.ValueUnchecked : Properties.ValueGrayed;
            }
        }

        public override string Text { get { return Properties.Caption ?? ""; } set { Properties.Caption = value; } }

        protected CheckBox CheckBox { get { return (CheckBox)Inner; } }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
        protected override Control CreateInner() { return new CheckBox(); }

        protected override void ApplyProperties()
        {
            Syncing = true;
            try
            {
                CheckBox.Text = Properties.Caption;
                CheckBox.AutoCheck = !Properties.ReadOnly;
            }
            finally { Syncing = false; }
            ShowValue();
        }

        protected override void ShowValue()
        {
            Syncing = true;
            try { CheckBox.CheckState = CheckState; }
            finally { Syncing = false; }
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (Checked && Properties.CheckStyle == CheckStyles.Radio && Properties.RadioGroupIndex >= 0 && Parent != null)
            {
                foreach (Control c in Parent.Controls)
                {
                    CheckEdit ce = c as CheckEdit;
                    if (ce != null && ce != this && ce.Properties.CheckStyle == CheckStyles.Radio && ce.Properties.RadioGroupIndex == Properties.RadioGroupIndex)
                    {
                        ce.Checked = false;
                    }
                }
            }
            Properties.RaiseCheckedChanged(this);
            if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
            if (CheckStateChanged != null) CheckStateChanged(this, EventArgs.Empty);
        }

        private void OnBoxChanged()
        {
            CheckState cs = CheckBox.CheckState;
            if (Properties.CheckStyle == CheckStyles.Radio && Properties.RadioGroupIndex >= 0 && cs != CheckState.Checked && Checked)
            {
                ShowValue();
                return;
            }
            ChangeValueByUser(cs == CheckState.Checked ? Properties.ValueChecked : cs == CheckState.Unchecked ? Properties.ValueUnchecked : Properties.ValueGrayed);
        }
    }

    /// <summary>Group of radio buttons; EditValue is the Value of the chosen item.</summary>
    public class RadioGroup : BaseEdit
    {
        private readonly TableLayoutPanel m_pnl = new TableLayoutPanel();

        public RadioGroup() { Size = new Size(100, 96); }

        public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }
        public event EventHandler SelectedIndexChanged;

        /// <summary>选中项的序号：各项的值相同（如都未设值）时按选中的序号，不按值</summary>
        private int m_iIndex = -1;

        public int SelectedIndex
        {
            get { return m_iIndex >= 0 && m_iIndex < Properties.Items.Count && Equals(Properties.Items[m_iIndex].Value, EditValue) ? m_iIndex : Properties.Items.GetItemIndexByValue(EditValue); }
            set { SelectItem(value, false); }
        }

        /// <summary>选中第iIndex项（bUser：由用户点击或按键）；序号变了而值未变（各项值相同）时也报告选中项的变化</summary>
        private void SelectItem(int iIndex, bool bUser)
        {
            int iOld = SelectedIndex;
            m_iIndex = iIndex;
            object value = iIndex >= 0 && iIndex < Properties.Items.Count ? Properties.Items[iIndex].Value : null;
            if (bUser) ChangeValueByUser(value);
            else EditValue = value;
            if (SelectedIndex != iOld && Equals(EditValue, iOld >= 0 ? Properties.Items[iOld].Value : null))
            {
                ShowValue();
                OnEditValueChanged();
            }
        }

        /// <summary>Text of the chosen item: its description.</summary>
        public override string Text
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i].Description ?? "" : ""; }
            set { base.Text = value; }
        }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemRadioGroup(); }
        protected override Control CreateInner() { return m_pnl; }

        protected override void ApplyProperties()
        {
            Syncing = true;
            try
            {
                m_pnl.Controls.Clear();
                int iCols = Properties.Columns > 0 ? Properties.Columns : Math.Max(1, Properties.Items.Count);
                m_pnl.ColumnCount = iCols;
                m_pnl.ColumnStyles.Clear();
                for (int c = 0; c < iCols; c++) m_pnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / iCols));
                for (int i = 0; i < Properties.Items.Count; i++)
                {
                    RadioGroupItem item = Properties.Items[i];
                    RadioButton rb = new RadioButton();
                    rb.Text = item.Description;
                    rb.Enabled = item.Enabled && !Properties.ReadOnly;
                    rb.AutoSize = true;
                    int iIndex = i;
                    rb.CheckedChanged += delegate { if (!Syncing && rb.Checked) SelectItem(iIndex, true); };
                    m_pnl.Controls.Add(rb);
                }
            }
            finally { Syncing = false; }
            ShowValue();
        }

        protected override void ShowValue()
        {
            int i = SelectedIndex;
            Syncing = true;
            try
            {
                for (int k = 0; k < m_pnl.Controls.Count; k++) ((RadioButton)m_pnl.Controls[k]).Checked = k == i;
            }
            finally { Syncing = false; }
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            Properties.RaiseSelectedIndexChanged(this);
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>Picture editor (a PictureBox); EditValue is an Image or the bytes of one.</summary>
    public class PictureEdit : BaseEdit
    {
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        public Image Image
        {
            get { return ((PictureBox)Inner).Image; }
            set { EditValue = value; }
        }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPictureEdit(); }
        /// <summary>
        /// This is a plain PictureBox, so there is no context menu for loading, saving, copying or
        /// pasting an image. The DevExpress picture editor shows such a menu by default.
        /// </summary>
        protected override Control CreateInner() { return new PictureBox(); }

        protected override void ApplyProperties()
        {
            // Every size mode other than Clip and Stretch is shown as Zoom, so an image smaller
            // than the box is enlarged. In DevExpress, Squeeze keeps such an image at its own size
            // and only shrinks larger ones.
            PictureSizeMode m = Properties.SizeMode;
            ((PictureBox)Inner).SizeMode = m == PictureSizeMode.Clip ? PictureBoxSizeMode.Normal : m == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Zoom;
        }

        protected override void ShowValue()
        {
            object v = EditValue;
            Image img = v as Image;
            byte[] bytes = v as byte[];
            if (img == null && bytes != null && bytes.Length > 0)
            {
                try { img = Image.FromStream(new MemoryStream(bytes)); }
                catch (ArgumentException) { img = null; }
            }
            ((PictureBox)Inner).Image = img;
        }
    }
}
