/*
 * Shows one binary field value in four tab views (text, image, media player, web browser) and lets
 * the user load a replacement file or clear the value. SetData pulls the bytes from the host
 * through OnRead and writes them to a new file in a temp directory. The path is kept in
 * binaryTempFile, the state every view reads from. DisplayInXtraPage renders that file into one
 * page; it runs after each load and on every tab switch, so a page is filled only when it is
 * shown. Loading a file or clearing hands the new bytes, or null, back to the host through
 * OnWrited.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout;
using MapGIS.GeoDataBase.Config;
using System.Windows.Forms;
using MapGIS.GeoObjects.Att;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 二进制字段管理
    /// </summary>
    public partial class BlobFieldControl : XtraUserControl
    {
        /// <summary>
        /// 整个控件大小 宽
        /// </summary>
        public const int Form_X = 304;

        /// <summary>
        /// 整个控件大小 高
        /// </summary>
        public const int Form_Y = 225;

        #region 委托用的
        /// <summary>
        /// 写入数据的时候
        /// </summary>
        /// <param name="data">数据</param>
        public delegate void WriteFinishedHandle(object data);


        /// <summary>
        /// 读取数据的时候
        /// </summary>
        /// <returns></returns>
        public delegate object ReadDataHandle();
        #endregion

        /// <summary>
        /// 写入数据的时候事件
        /// </summary>
        public event WriteFinishedHandle OnWrited;

        /// <summary>
        /// 读取数据的时候
        /// </summary>
        public event ReadDataHandle OnRead;

        /// <summary>
        /// 临时缓存二进制用的文件
        /// </summary>
        private string binaryTempFile = "";

        public BlobFieldControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(object sender, EventArgs e)
        {
            // Nothing happens unless a host has subscribed to OnRead. The EventHandler-shaped
            // signature lets this method be wired directly to another event.
            if (OnRead != null)
            {
                object data = OnRead();

                // DBNull.Value is the only value treated as an empty field. Any other return is
                // cast to byte[] below, so the host must supply a byte array.
                if (data != DBNull.Value)
                {
                    // Falls back to the system temp path when the configured temp directory is
                    // empty.
                    string tempDir = MapGIS.GeoDataBase.Config.EnvConfig.GisEnv.Temp;
                    if (string.IsNullOrEmpty(tempDir))
                    {
                        tempDir = Path.GetTempPath();
                    }

                    //内存要释放
                    string fileName = Path.Combine(tempDir, Guid.NewGuid().ToString());
                    // The using block closes the stream before the same file is reopened for
                    // reading below. FileMode.Create replaces any existing file of that name.
                    using (FileStream filestream = File.Open(fileName, FileMode.Create))
                    {
                        byte[] buf = (byte[])data;
                        filestream.Write(buf, 0, buf.Length);
                    }
                    // The path is published only after the write has completed, so no view ever
                    // reads a partly written file.
                    binaryTempFile = fileName;

                    //赋值到文化里面
                    try
                    {
                        // The text page is filled whatever tab is selected, decoding with the
                        // system's default code page. A read failure is swallowed and leaves the
                        // earlier text in place.
                        string sData = File.ReadAllText(binaryTempFile, Encoding.Default);
                        if (sData != null)
                        {
                            memoEdit_Binary.Text = sData;
                        }
                    }
                    catch
                    {
                    }

                    // Renders into the visible tab as well. When that tab is the text page, the
                    // file is read a second time.
                    DisplayInXtraPage(this.xtraTabControl1.SelectedTabPage);
                }
                else
                {
                    binaryTempFile = "";
                    memoEdit_Binary.Text = "";
                    pictureEdit_Binary.Image = null;
                    // The media control exists only after the media tab has been selected once, so
                    // it is cleared only in that case.
                    if (mediaControl_Binary != null)
                    {
                        mediaControl_Binary.currentPlaylist_clear();
                    }
                }
            }
        }

        /// <summary>
        /// 赋值的方式
        /// </summary>
        private void DisplayInXtraPage(DevExpress.XtraTab.XtraTabPage page)
        {
            // Each branch reads from the file path rather than from memory, so no view shows
            // anything until SetData or a load has set an existing file.
            if (!string.IsNullOrEmpty(binaryTempFile) && File.Exists(binaryTempFile))
            {
                //文本的方式
                if (page == xtraTabPage_Text)
                {
                    try
                    {
                        string sData = File.ReadAllText(binaryTempFile, Encoding.Default);
                        if (sData != null)
                            memoEdit_Binary.Text = sData;
                    }
                    catch
                    {
                    }
                }
                else if (page == xtraTabPage_Image)
                {
                    //图片控件 *.bmp，*.emf，*.exif，*.gif，*.ico，*.jpeg，*.jpg，*.png，*.tif，*.tiff，*.wmf.
                    try
                    {
                        // Any format System.Drawing cannot decode throws, and the catch leaves the
                        // previous picture shown.
                        System.Drawing.Image image = System.Drawing.Image.FromFile(binaryTempFile);
                        pictureEdit_Binary.Image = image;
                    }
                    catch
                    {
                    }
                }
                else if (page == xtraTabPage_Media)
                {
                    // The media control is created in xtraTabControl1_SelectedPageChanging before
                    // this call, because the media page can only become current through a page
                    // change.
                    mediaControl_Binary.axWindowsMediaPlayer1.URL = binaryTempFile;
                }
                else if (page == xtraTabPage_Else)
                {
                    // Passing false keeps navigation inside the embedded browser instead of
                    // opening a new window.
                    webBrowser_Binary.Navigate(binaryTempFile, false);
                }
            }
        }

        /// <summary>
        /// Created on first use of the media tab and null until then; every other use checks for
        /// null.
        /// </summary>
        MapGIS.OfficeControl.MediaControl mediaControl_Binary = null;
        /// <summary>
        /// SelectedPageChanging fires before the switch, and e.Page is the page about to be shown.
        /// The page is therefore filled before it becomes visible.
        /// </summary>
        private void xtraTabControl1_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            if (e.Page == xtraTabPage_Media)
            {
                if (mediaControl_Binary == null)
                {
                    mediaControl_Binary = new MapGIS.OfficeControl.MediaControl();
                    mediaControl_Binary.Dock = DockStyle.Fill;
                    mediaControl_Binary.enableContextMenu = false;
                    xtraTabPage_Media.Controls.Add(mediaControl_Binary);
                }
            }
            DisplayInXtraPage(e.Page);
        }

        private void BlobFieldControl_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// 载入二进制文件
        /// </summary>
        private void simpleButton_load_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Filter = "所有文件(*.*)|*.*";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // From here on, the views read the user's chosen file directly rather than a temp
                // copy.
                binaryTempFile = openFileDialog1.FileName;

                // The whole file is read into memory and passed to the host as the new field
                // value.
                byte[] data = File.ReadAllBytes(binaryTempFile);
                if (data != null && OnWrited != null)
                {
                    OnWrited(data);
                }

                DisplayInXtraPage(this.xtraTabControl1.SelectedTabPage);
            }
            openFileDialog1.Dispose();
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void simpleButton_clear_Click(object sender, EventArgs e)
        {
            // OnWrited(null) below tells the host the field is now empty.
            memoEdit_Binary.Text = "";
            pictureEdit_Binary.Image = null;
            if (mediaControl_Binary != null)
            {
                mediaControl_Binary.currentPlaylist_clear();
            }

            if (OnWrited != null)
            {
                OnWrited(null);
            }
        }

    }
}
