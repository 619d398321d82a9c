/*
 * A dialog that gathers .mapx map documents into a checkable list and turns the checked ones into
 * a MergeGdbOper for a chosen output path. The DataTable m_dt is bound to the grid, so every add,
 * delete, selection toggle and bulk select edits it and the grid shows the change. On merge, the
 * form checks the save path and the checked rows and rejects a duplicate path. It then builds Oper
 * and runs its Init, either directly or through FormProgress when there are many documents. Init
 * reports failure through the process environment variable "InitResult", which the merge handler
 * reads afterwards.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Bridador.BaseOper;
using System;
using System.Data;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// Returns DialogResult.OK only after Init succeeds, so a caller can then use the public Oper
    /// field.
    /// </summary>
    public class FrmMergeGdb : HelpBaseForm
    {
        /// <summary>
        /// The columns are checked flag, document name and full path, in that order, and other code
        /// reads them by position (0 and 2), so the order must not change.
        /// </summary>
        private DataTable m_dt;
        /// <summary>
        /// A new MergeGdbOper is created on each merge attempt, and the field keeps the last one.
        /// </summary>
        public MergeGdbOper Oper;
        private System.Windows.Forms.TextBox textBox1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btneResDir;
        private DevExpress.XtraEditors.ButtonEdit btneSavePath;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnMarge;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton btnDel;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraGrid.GridControl gcMergeGdb;
        private DevExpress.XtraGrid.Views.Grid.GridView gvMergeGdb;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.SimpleButton btnSelOther;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        /// <summary>
        /// With 6 checked documents Init runs on a separate thread under FormProgress; with 5 or
        /// fewer it runs on the UI thread.
        /// </summary>
        private int ThreadCount = 5;//多线程工具处理的文档个数阈值

        public FrmMergeGdb()
        {
            InitializeComponent();
            InitializeGrid();
        }

        //初始化表格
        private void InitializeGrid()
        {
            // The table is bound before the loop below so the view has columns built from it to
            // style; index 0 is the check column and index 1 is the name.
            m_dt = new DataTable();
            m_dt.Columns.Add("选择", typeof(bool));
            m_dt.Columns.Add("文档名称");
            m_dt.Columns.Add("文档路径");

            this.gcMergeGdb.DataSource = m_dt;
            foreach (GridColumn item in this.gvMergeGdb.Columns)
            {
                item.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            }
            this.gvMergeGdb.Columns[0].MaxWidth = 40;

            this.gvMergeGdb.Columns[1].MaxWidth = 150;
            this.gvMergeGdb.Columns[1].Width = 100;
        }

        private void btneResDir_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // OpenDDialog returns an empty string on cancel, so a cancelled pick keeps the current
            // list.
            string strResDir = OpenDDialog();
            if (string.IsNullOrWhiteSpace(strResDir)) return;
            this.btneResDir.Text = strResDir;

            // Choosing a folder replaces the list rather than adding to it.
            m_dt.Rows.Clear();
            //遍历文件夹下的所有地图文档
            LoadMapxFileByDir(strResDir);
        }

        //添加文件夹
        private string OpenDDialog()
        {
            FolderBrowserDialog folDialog = new FolderBrowserDialog();
            if (folDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }
            return folDialog.SelectedPath;
        }

        //遍历文件夹
        private void LoadMapxFileByDir(string strDir)
        {
            // Recursive and depth-first: the .mapx files in this folder are added, each checked,
            // before any subfolder is visited.
            if (string.IsNullOrWhiteSpace(strDir) || !System.IO.Directory.Exists(strDir)) return;
            string[] fileDefaultNames = System.IO.Directory.GetFiles(strDir, "*.mapx");
            foreach (string strMapxPath in fileDefaultNames)
            {
                m_dt.Rows.Add(true, System.IO.Path.GetFileNameWithoutExtension(strMapxPath), strMapxPath);
            }

            //遍历文件夹中的文件夹
            string[] dirNames = System.IO.Directory.GetDirectories(strDir);
            foreach (string strSubDir in dirNames)
            {
                this.LoadMapxFileByDir(strSubDir);
            }
        }
        private void btneSavePath_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Title = "合并为";
            saveFileDialog.Filter = "地图文档(*.mapx)|*.mapx";
            // Cancelling leaves the previous save path in place.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string strGdbName = System.IO.Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                // The name without its extension is checked as a geodatabase name; if it already
                // exists, the path is cleared so the merge check rejects an empty path.
                if (MergeGdbOper.CheckGdbExits(strGdbName))
                {
                    string msg = string.Format("已存在地理数据库[{0}]，请重新命名！", strGdbName);
                    this.MyMessageBox(msg);
                    btneSavePath.Text = "";
                    return;
                }
                else
                {
                    btneSavePath.Text = saveFileDialog.FileName;
                }
            }
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnMarge_Click(object sender, EventArgs e)
        {
            string msg = "";
            if (string.IsNullOrWhiteSpace(btneSavePath.Text))
            {
                msg = "[合并结果保存路径]不能为空";
                this.MyMessageBox(msg);
                return;
            }
            if (m_dt == null || m_dt.Rows.Count <= 0)
            {
                msg = "请先添加需要合并的mapx文件！";
                this.MyMessageBox(msg);
                return;
            }
            System.Collections.Generic.List<string> lstDocPath = new System.Collections.Generic.List<string>();

            // Only checked rows are collected. Column 0 is cast straight to bool and column 2
            // holds the full path.
            int count = m_dt.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                var bSel = (bool)m_dt.Rows[i][0];
                if (!bSel)
                {
                    continue;
                }
                string strDocPath = m_dt.Rows[i][2].ToString();
                if (lstDocPath.Contains(strDocPath))
                {
                    // The first number is a one-based position among the paths collected so far,
                    // and the second is the one-based table row; with rows 1 and 3 both checked
                    // and sharing a path, the message names 1 and 3.
                    msg = string.Format("第[{0}]条记录和第[{1}]条记录重复！", lstDocPath.IndexOf(strDocPath) + 1, i + 1);
                    this.MyMessageBox(msg);
                    return;
                }
                lstDocPath.Add(strDocPath);
            }
            // Rows can exist with none checked, so an empty selection is checked again here.
            if (lstDocPath.Count <= 0)
            {
                msg = "请先添加需要合并的mapx文件！";
                this.MyMessageBox(msg);
                return;
            }

            Oper = new MergeGdbOper(lstDocPath, this.btneSavePath.Text, true);
            if (lstDocPath.Count > ThreadCount)
            {
                System.Threading.Thread threadFrmMarge = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadInit));
                // The thread is handed to FormProgress together with Oper and shown modally, so
                // InitResult is read only after the dialog closes.
                FormProgress dlgInit = new FormProgress("正在初始化，请稍后", threadFrmMarge, Oper);
                dlgInit.ShowDialog();
            }
            else
            {
                this.ThreadInit(Oper);
            }
            // ThreadInit clears this variable first and sets it only when Init fails, so a
            // non-empty value means failure and the dialog stays open.
            msg = System.Environment.GetEnvironmentVariable("InitResult");
            if (!string.IsNullOrWhiteSpace(msg))
            {
                this.MyMessageBox(msg);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        private void FrmMergeGdb_Load(object sender, EventArgs e)
        {
            // Setting the minimum and maximum to the current size stops the form from being
            // resized.
            this.MinimumSize = this.MaximumSize = this.Size;
            textBox1.Text = "说明：1.保证mapx和hdf同名且在同一级目录下    2.将以第一个mapx文件为标准构建合并后的地图文档";
            // The folder picker row is hidden, so Add, Delete and the grid move up 30 pixels and
            // the grid grows 30 pixels to fill the space.
            labelControl1.Visible = false;
            btneResDir.Visible = false;
            btnAdd.Location = new System.Drawing.Point(btnAdd.Location.X, btnAdd.Location.Y - 30);
            btnDel.Location = new System.Drawing.Point(btnDel.Location.X, btnDel.Location.Y - 30);
            gcMergeGdb.Location = new System.Drawing.Point(gcMergeGdb.Location.X, gcMergeGdb.Location.Y - 30);
            gcMergeGdb.Size = new System.Drawing.Size(gcMergeGdb.Size.Width, gcMergeGdb.Size.Height + 30);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (m_dt == null)
            {
                return;
            }
            string[] strAddDocs = OpenFDialog();
            if (strAddDocs == null || strAddDocs.Length == 0)
            {
                return;
            }
            foreach (var item in strAddDocs)
            {
                // Rows are added checked and are not checked for duplicates here; duplicates are
                // caught only at merge time.
                m_dt.Rows.Add(true, System.IO.Path.GetFileNameWithoutExtension(item), item);
            }
        }
        private string[] OpenFDialog()
        {
            OpenFileDialog folDialog = new OpenFileDialog();
            folDialog.Multiselect = true;
            folDialog.Filter = @"mapx文件|*.mapx";
            if (folDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }
            return folDialog.FileNames;
        }


        private void btnDel_Click(object sender, EventArgs e)
        {
            // A negative index means no row is focused.
            int rowFocuse = this.gvMergeGdb.GetFocusedDataSourceRowIndex();
            if (rowFocuse < 0)
            {
                return;
            }
            m_dt.Rows.RemoveAt(rowFocuse);
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 1);
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 2);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 0);
        }
        /// <summary>
        /// nType 0 clears every check, 1 inverts each one and 2 checks all; any other value, an
        /// empty table, or a missing or non-bool column returns without change.
        /// </summary>
        private void SelState(DataTable dt, int nType, string strCol = "选择")
        {
            if (dt == null || dt.Rows.Count <= 0 || dt.Columns[strCol] == null
                || dt.Columns[strCol].DataType != typeof(bool) || (nType != 0 && nType != 1 && nType != 2))
            {
                return;
            }
            int rowCount = dt.Rows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                var bSelect = (bool)dt.Rows[i][strCol];
                switch (nType)
                {
                    case 0:
                        bSelect = false;
                        break;
                    case 1:
                        bSelect = !bSelect;
                        break;
                    case 2:
                        bSelect = true;
                        break;
                    default:
                        break;
                }
                dt.Rows[i][strCol] = bSelect;
            }
        }

        private DialogResult MyMessageBox(string strMsg)
        {
            return DevExpress.XtraEditors.XtraMessageBox.Show(strMsg, "提示",
                              MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void gvMergeGdb_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            // Negative handles are non-data rows such as headers.
            if (e.RowHandle < 0) return;
            int FocusedRowHandle = e.RowHandle;
            // The view disables sorting, grouping and filtering, so the row handle is used
            // directly as the m_dt row index to toggle the check.
            bool bSelect = (bool)m_dt.Rows[FocusedRowHandle][0];
            m_dt.Rows[FocusedRowHandle][0] = !(bSelect);
        }

        private void ThreadInit(object para)
        {
            // Takes object so it can serve as a ParameterizedThreadStart; any argument that isn't
            // a MergeGdbOper does nothing.
            MergeGdbOper oper = para as MergeGdbOper;
            if (oper == null) return;
            string Str = "";
            // The variable is reset before Init, so a message left from an earlier attempt is not
            // read back as a new failure.
            System.Environment.SetEnvironmentVariable("InitResult", "");
            if (!oper.Init(out Str, true))
            {
                System.Environment.SetEnvironmentVariable("InitResult", Str);
            }
        }

        #region 窗体设计器自动生成代码
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here, when disposing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the button, button-edit, row-click and Load handlers; the
        /// load handler hides the folder label and editor created here and replaces this hint text.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btneResDir = new DevExpress.XtraEditors.ButtonEdit();
            this.btneSavePath = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnMarge = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.btnDel = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.gcMergeGdb = new DevExpress.XtraGrid.GridControl();
            this.gvMergeGdb = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelOther = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.btneResDir.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btneSavePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcMergeGdb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMergeGdb)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.ForeColor = System.Drawing.Color.Blue;
            this.textBox1.Location = new System.Drawing.Point(10, 5);
            this.textBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(646, 57);
            this.textBox1.TabIndex = 8;
            this.textBox1.Text = "说明：1.保证mapx和hdf同名且在同一级目录下  2.支持通过文件夹批量添加，也支持单个mapx添加  3.将以第一个mapx文件为标准构" +
    "建合并后的地图文档";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 72);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(120, 18);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "数据库成果文件夹";
            // 
            // btneResDir
            // 
            this.btneResDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btneResDir.Location = new System.Drawing.Point(141, 69);
            this.btneResDir.Name = "btneResDir";
            this.btneResDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btneResDir.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btneResDir.Size = new System.Drawing.Size(513, 25);
            this.btneResDir.TabIndex = 0;
            this.btneResDir.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btneResDir_ButtonClick);
            // 
            // btneSavePath
            // 
            this.btneSavePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btneSavePath.Location = new System.Drawing.Point(140, 413);
            this.btneSavePath.Name = "btneSavePath";
            this.btneSavePath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btneSavePath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btneSavePath.Size = new System.Drawing.Size(513, 25);
            this.btneSavePath.TabIndex = 4;
            this.btneSavePath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btneSavePath_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl2.Location = new System.Drawing.Point(13, 416);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(120, 18);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "合并结果保存路径";
            // 
            // btnMarge
            // 
            this.btnMarge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMarge.Location = new System.Drawing.Point(474, 448);
            this.btnMarge.Name = "btnMarge";
            this.btnMarge.Size = new System.Drawing.Size(75, 26);
            this.btnMarge.TabIndex = 5;
            this.btnMarge.Text = "合并";
            this.btnMarge.Click += new System.EventHandler(this.btnMarge_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton2.Location = new System.Drawing.Point(576, 448);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(75, 26);
            this.simpleButton2.TabIndex = 6;
            this.simpleButton2.Text = "取消";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(103, 100);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 26);
            this.btnDel.TabIndex = 9;
            this.btnDel.Text = "删除";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(10, 100);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 26);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // gcMergeGdb
            // 
            this.gcMergeGdb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gcMergeGdb.Location = new System.Drawing.Point(11, 130);
            this.gcMergeGdb.MainView = this.gvMergeGdb;
            this.gcMergeGdb.Name = "gcMergeGdb";
            this.gcMergeGdb.Size = new System.Drawing.Size(642, 275);
            this.gcMergeGdb.TabIndex = 7;
            this.gcMergeGdb.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvMergeGdb});
            // 
            // gvMergeGdb
            // 
            this.gvMergeGdb.GridControl = this.gcMergeGdb;
            this.gvMergeGdb.Name = "gvMergeGdb";
            this.gvMergeGdb.OptionsBehavior.Editable = false;
            this.gvMergeGdb.OptionsCustomization.AllowColumnMoving = false;
            this.gvMergeGdb.OptionsCustomization.AllowFilter = false;
            this.gvMergeGdb.OptionsCustomization.AllowGroup = false;
            this.gvMergeGdb.OptionsCustomization.AllowQuickHideColumns = false;
            this.gvMergeGdb.OptionsCustomization.AllowRowSizing = true;
            this.gvMergeGdb.OptionsCustomization.AllowSort = false;
            this.gvMergeGdb.OptionsMenu.EnableColumnMenu = false;
            this.gvMergeGdb.OptionsMenu.EnableFooterMenu = false;
            this.gvMergeGdb.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvMergeGdb.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gvMergeGdb.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gvMergeGdb.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gvMergeGdb.OptionsView.ShowGroupPanel = false;
            this.gvMergeGdb.OptionsView.ShowIndicator = false;
            this.gvMergeGdb.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gvMergeGdb_RowCellClick);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelAll.Location = new System.Drawing.Point(14, 448);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(75, 26);
            this.btnSelAll.TabIndex = 10;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // btnSelOther
            // 
            this.btnSelOther.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelOther.Location = new System.Drawing.Point(106, 448);
            this.btnSelOther.Name = "btnSelOther";
            this.btnSelOther.Size = new System.Drawing.Size(75, 26);
            this.btnSelOther.TabIndex = 11;
            this.btnSelOther.Text = "反选";
            this.btnSelOther.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClear.Location = new System.Drawing.Point(202, 448);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 26);
            this.btnClear.TabIndex = 12;
            this.btnClear.Text = "清空";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // FrmMergeGdb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(665, 480);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSelOther);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.gcMergeGdb);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.btnMarge);
            this.Controls.Add(this.btneSavePath);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.btneResDir);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.textBox1);
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.MinimizeBox = false;
            this.Name = "FrmMergeGdb";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "合并数据库成果";
            this.Load += new System.EventHandler(this.FrmMergeGdb_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btneResDir.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btneSavePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcMergeGdb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMergeGdb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
