// Stand-in for DevExpress: wizard control (pages shown one at a time with Back, Next, Finish and Cancel buttons).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraWizard
{
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
        public BaseWizardPage Page { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    public class WizardAppearanceCollection
    {
        public AppearanceObject PageTitle { get; } = new AppearanceObject();
        public AppearanceObject Page { get; } = new AppearanceObject();
    }

    /// <summary>A page of a wizard.</summary>
    public class BaseWizardPage : Panel
    {
        private bool m_bAllowNext = true;

        public bool AllowNext { get { return m_bAllowNext; } set { m_bAllowNext = value; Changed(); } }

        private void Changed() { WizardControl w = Parent as WizardControl; if (w != null) w.UpdateButtons(); }
    }

    public class WizardPage : BaseWizardPage
    {
        public string DescriptionText { get; set; } = "";
    }

    public class CompletionWizardPage : BaseWizardPage
    {
        public string FinishText { get; set; } = "";
    }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        internal event EventHandler Changed;
        public void AddRange(BaseWizardPage[] pages) { foreach (BaseWizardPage p in pages) Add(p); }
        /// <summary>
        /// Only insertion raises Changed, so removing a page leaves it as a child control of the
        /// wizard, while in DevExpress a removed page leaves the wizard.
        /// </summary>
        protected override void InsertItem(int index, BaseWizardPage item) { base.InsertItem(index, item); if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    /// <summary>Wizard: shows SelectedPage; Next and Back move through Pages, Finish on the last one.</summary>
    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel m_pnlButtons = new Panel();
        private readonly Button m_btnBack = new Button();
        private readonly Button m_btnNext = new Button();
        private readonly Button m_btnCancel = new Button();
        private readonly Label m_lblTitle = new Label();
        private BaseWizardPage m_selected;

        public WizardControl()
        {
            // Title and button bar leave a page 113 pixels less high than the control, as the designer sizes it
            m_lblTitle.Dock = DockStyle.Top;
            m_lblTitle.Height = 64;
            m_pnlButtons.Dock = DockStyle.Bottom;
            m_pnlButtons.Height = 49;
            m_pnlButtons.Padding = new Padding(8);
            // Docked right in reverse: Back, Next, Cancel from left to right
            foreach (Button b in new[] { m_btnBack, m_btnNext, m_btnCancel })
            {
                b.Dock = DockStyle.Right;
                b.Width = 80;
                m_pnlButtons.Controls.Add(b);
            }
            m_btnBack.Text = "< Back";
            m_btnCancel.Text = "Cancel";
            Controls.Add(m_lblTitle);
            Controls.Add(m_pnlButtons);
            // Back raises no event in this stub, whereas DevExpress raises PrevClick, which can
            // also stop the move.
            m_btnBack.Click += delegate { MoveBy(-1); };
            m_btnNext.Click += delegate { if (IsLastPage) Finish(); else MoveBy(1); };
            // There is no CancelClick event here, unlike DevExpress: the button closes the form at
            // once.
            m_btnCancel.Click += delegate { Form f = FindForm(); if (f != null) f.Close(); };
            Pages.Changed += delegate { ShowPages(); };
            UpdateButtons();
        }

        public WizardPageCollection Pages { get; } = new WizardPageCollection();
        public WizardAppearanceCollection Appearance { get; } = new WizardAppearanceCollection();
        /// <summary>
        /// AllowPagePadding and Appearance.Page are only stored and never read, while DevExpress
        /// applies them to the page.
        /// </summary>
        public bool AllowPagePadding { get; set; } = true;
        public string FinishText { get; set; } = "&Finish";

        public event WizardCommandButtonClickEventHandler NextClick;
        public event CancelEventHandler FinishClick;

        public BaseWizardPage SelectedPage
        {
            get { return m_selected; }
            set
            {
                m_selected = value;
                foreach (BaseWizardPage p in Pages) p.Visible = p == value;
                UpdateButtons();
            }
        }

        private int SelectedPageIndex { get { return Pages.IndexOf(m_selected); } set { if (value >= 0 && value < Pages.Count) SelectedPage = Pages[value]; } }

        public void BeginInit() { }
        public void EndInit() { ShowPages(); }

        // A designer resumes layout without performing it: lay out the title, pages and buttons when shown
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private bool IsLastPage { get { return Pages.Count == 0 || SelectedPageIndex == Pages.Count - 1; } }

        private void ShowPages()
        {
            foreach (BaseWizardPage p in Pages)
            {
                if (p.Parent != this) Controls.Add(p);
                p.Dock = DockStyle.Fill;
                p.BringToFront();
            }
            if (m_selected == null && Pages.Count > 0) SelectedPage = Pages[0];
            else { foreach (BaseWizardPage p in Pages) p.Visible = p == m_selected; UpdateButtons(); }
        }

        private void MoveBy(int iStep)
        {
            WizardCommandButtonClickEventArgs e = new WizardCommandButtonClickEventArgs(m_selected);
            if (iStep > 0 && NextClick != null) NextClick(this, e);
            if (!e.Handled) SelectedPageIndex = SelectedPageIndex + iStep;
        }

        private void Finish()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (FinishClick != null) FinishClick(this, e);
        }

        internal void UpdateButtons()
        {
            m_btnBack.Enabled = SelectedPageIndex > 0;
            // On the last page the button is Finish, which AllowNext does not govern
            m_btnNext.Enabled = m_selected == null || IsLastPage || m_selected.AllowNext;
            m_btnNext.Text = IsLastPage ? FinishText : "&Next >";
            m_lblTitle.Text = m_selected == null ? "" : m_selected.Text + (m_selected is WizardPage ? Environment.NewLine + ((WizardPage)m_selected).DescriptionText : "");
            if (Appearance.PageTitle.Options.UseFont) m_lblTitle.Font = Appearance.PageTitle.Font;
        }
    }
}
