/*
 * Shows a modal gallery of reassignment types in two groups, one for town-level moves and one for
 * village-level moves. Each item carries a tag string. The constructor calls InitializeComponent,
 * which wires the Load and MouseDown handlers. Load then locks the window size and fills the
 * gallery. A left click on an item copies the item's tag and caption into static fields and closes
 * the form with DialogResult.OK. The caller reads those fields after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 行政区划修编类型选择界面
    /// </summary>
    public class FormHG_TypeChoose : XtraForm
    {
        /// <summary>
        /// This field is static, so it outlives the form and keeps the tag of the last item chosen
        /// in any instance. It stays null until a choice is made.
        /// </summary>
        public static string m_ChooseGHTyp = null;
        /// <summary>
        /// Caption of the last chosen item. It is empty until a choice is made.
        /// </summary>
        public static string m_ChooseTypeName = "";

        private GalleryControl galleryTypeChoose;
        private GalleryControlClient galleryControlClient1;
        private IContainer components = null;

        public FormHG_TypeChoose()
        {
            InitializeComponent();
        }

        private void HG_TypeChoose_Load(object sender, EventArgs e)
        {
            // Setting the minimum and maximum sizes to the current size stops the sizable
            // tool-window border from resizing the form.
            this.MaximumSize = this.MinimumSize = this.Size;
            this.InitGellary();

        }

        private void InitGellary()
        {
            // Removing any existing groups first means each Load rebuilds exactly these two
            // groups.
            galleryTypeChoose.Gallery.Groups.Clear();
            GalleryItemGroup gr = new GalleryItemGroup();
            gr.Caption = "乡镇划归方式选择";
            galleryTypeChoose.Gallery.Groups.Add(gr);

            GalleryItemGroup gr2 = new GalleryItemGroup();
            gr2.Caption = "村划归方式选择";
            galleryTypeChoose.Gallery.Groups.Add(gr2);
            // strType and strTypeVlue are parallel arrays: caption i is paired with tag i. Both
            // arrays must have the same length, or the loop indexes past the shorter one.
            string[] strType = new string[] { "乡—》乡", "改变乡代码" };
            string[] strTypeVlue = new string[] { "Town2Town", "TownCodeChange" };

            for (int iLoop = 0; iLoop < strType.Length; iLoop++)
            {

                GalleryItem g1 = new GalleryItem();
                // Each item gets its own image, created from the resource bitmap's GDI handle.
                g1.Image = Image.FromHbitmap(Bridador.SurveyAlter.Properties.Resources.划归类型.GetHbitmap());
                g1.Caption = strType[iLoop];
                g1.Tag = strTypeVlue[iLoop];
                gr.Items.Add(g1);
                g1.Gallery.ShowItemText = true;
            }
            strType = new string[] { "村—》乡", "村—》村", "改变村代码" };
            strTypeVlue = new string[] { "Village2Town", "Village2Village", "VillageCodeChange" };
            for (int iLoop = 0; iLoop < strType.Length; iLoop++)
            {
                GalleryItem g1 = new GalleryItem();
                g1.Image = Image.FromHbitmap(Bridador.SurveyAlter.Properties.Resources.划归类型.GetHbitmap());
                g1.Caption = strType[iLoop];
                g1.Tag = strTypeVlue[iLoop];
                gr2.Items.Add(g1);
                g1.Gallery.ShowItemText = true;
            }
        }

        private void galleryTypeChoose_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {

                // The hit test maps the click position to a gallery item. Clicking a group caption
                // or empty space yields null, and the dialog stays open.
                RibbonHitInfo hitInfo = galleryTypeChoose.CalcHitInfo(e.Location);
                GalleryItem galleryItem = hitInfo.GalleryItem;
                if (galleryItem != null)
                {
                    // Every item was given a tag in InitGellary, so Tag is non-null for the items
                    // this gallery holds.
                    m_ChooseGHTyp = galleryItem.Tag.ToString();
                    m_ChooseTypeName = galleryItem.Caption;
                    this.DialogResult = DialogResult.OK;//实体触发关闭时的DialogResult
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.galleryTypeChoose = new GalleryControl();
            this.galleryControlClient1 = new GalleryControlClient();
            ((ISupportInitialize)(this.galleryTypeChoose)).BeginInit();
            this.galleryTypeChoose.SuspendLayout();
            this.SuspendLayout();
            // 
            // galleryTypeChoose
            // 
            this.galleryTypeChoose.Controls.Add(this.galleryControlClient1);
            this.galleryTypeChoose.DesignGalleryGroupIndex = 0;
            this.galleryTypeChoose.DesignGalleryItemIndex = 0;
            this.galleryTypeChoose.Dock = DockStyle.Fill;
            this.galleryTypeChoose.Gallery.AllowFilter = false;
            this.galleryTypeChoose.Gallery.AutoFitColumns = false;
            this.galleryTypeChoose.Gallery.ImageSize = new Size(100, 100);
            this.galleryTypeChoose.Location = new Point(0, 0);
            this.galleryTypeChoose.Name = "galleryTypeChoose";
            this.galleryTypeChoose.Size = new Size(523, 327);
            this.galleryTypeChoose.TabIndex = 0;
            this.galleryTypeChoose.Text = "galleryControl1";
            this.galleryTypeChoose.MouseDown += new MouseEventHandler(this.galleryTypeChoose_MouseDown);
            // 
            // galleryControlClient1
            // 
            this.galleryControlClient1.GalleryControl = this.galleryTypeChoose;
            this.galleryControlClient1.Location = new Point(2, 2);
            this.galleryControlClient1.Size = new Size(502, 323);
            // 
            // FormHG_TypeChoose
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(523, 327);
            this.Controls.Add(this.galleryTypeChoose);
            this.Cursor = Cursors.Default;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FormHG_TypeChoose";
            this.Opacity = 0.99D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "选择行政区划归类型";
            this.Load += new EventHandler(this.HG_TypeChoose_Load);
            ((ISupportInitialize)(this.galleryTypeChoose)).EndInit();
            this.galleryTypeChoose.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
