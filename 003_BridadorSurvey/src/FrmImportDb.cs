/*
 * Lets the user pick a SQLite .db file and a MapGIS database, then builds the import request. The
 * .db file's tables are listed in a tree list, one row per table, each with "cover" and "append"
 * checkboxes that are kept opposite to each other. In InitFrmInfo the form hands its logic to the
 * shared ImportHdfClass singleton and registers ActionMethod as that singleton's message callback.
 * CheckGUILogicLegal and ConstructFrmInfo are overrides of FormBase. ConstructFrmInfo turns the
 * rows into an ImportHdfFrmInfo holding both paths and a cover flag per table. The Import and
 * Cancel buttons only forward to FormBase's own click handlers.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using Bridador.ToolOper;
using Bridador.BaseOper;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FrmImportDb : FormBase
    {
        #region define

        /// <summary>
        /// Each column's Name also serves as its FieldName, and SetValue and
        /// GetColumnValueByColName look cells up by these strings, so renaming one constant changes
        /// every read and write of that column.
        /// </summary>
        const string TrlCol1_Name = "DbTblName";
        const string TrlCol1_Caption = "Db表名称";
        const string TrlCol2_Name = "CoverExistSfcls";
        const string TrlCol2_Caption = "覆盖";
        const string TrlCol3_Name = "AppendExistSfcls";
        const string TrlCol3_Caption = "追加";

        #endregion define

        public FrmImportDb(string strFrmTitle, object obj = null)
            : base(strFrmTitle, obj)
        {
            InitializeComponent();
        }

        protected override void InitFrmInfo(object obj)
        {
            // The singleton is shared, so this assignment replaces any callback set earlier by
            // another instance of this form.
            ICommonDealWithLogicOfFrm singleton = ImportHdfClass.Singleton;

            singleton.ActionMethod = ActionMethod;

            this.SetDealWithLogicOfFrm(singleton);

            InitTreeList();
        }

        protected override bool CheckGUILogicLegal()
        {
            // No rows means no .db file has loaded. Every listed table is imported, because rows
            // can't be deselected, only switched between cover and append.
            if (trlTblShow.Nodes.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前未选择任何待导入为简单要素类的表!");
                return false;
            }

            // Both path editors are read-only, so this text can only come from the database folder
            // dialog.
            if (string.IsNullOrEmpty(btnEditSelectSaveHdfPath.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前未指定导入的MapGIS数据库!");
                return false;
            }

            return true;
        }

        protected override object ConstructFrmInfo()
        {
            DevExpress.XtraTreeList.Nodes.TreeListNodes lstNodes = trlTblShow.Nodes;

            // Returns null when there are no rows, although CheckGUILogicLegal already rejects
            // that case.
            if (lstNodes == null || lstNodes.Count == 0)
            {
                return null;
            }

            // 构建导入参数
            ImportHdfFrmInfo importHdfFrmInfo = new ImportHdfFrmInfo();
            // Holds the path of the last .db file whose tables filled the tree, since the text and
            // the rows are updated together.
            importHdfFrmInfo.StrDbPath = btnSelectDbPath.Text;
            importHdfFrmInfo.StrDbUrl = btnEditSelectSaveHdfPath.Text;

            List<ImportTblInfo> lstImportTblInfos = new List<ImportTblInfo>();
            ImportTblInfo importTblInfo = null;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in lstNodes)
            {
                importTblInfo = new ImportTblInfo();
                // Only the cover flag is stored. Append needs no flag of its own, because the
                // checkbox handlers keep it the opposite of cover.
                importTblInfo.StrTblName = CommonOprClass.GetColumnValueByColName(node, TrlCol1_Name);
                importTblInfo.BIsCover = CheckIsCover(node);
                lstImportTblInfos.Add(importTblInfo);
            }

            importHdfFrmInfo.LstImportTblInfos = lstImportTblInfos;
            return importHdfFrmInfo;
        }

        private void ActionMethod(object obj)
        {
           
                // Objects that are not strings, and empty strings, are ignored, so the singleton
                // can call back without a message.
                string strMessage = obj as string;
            if (!String.IsNullOrEmpty(strMessage))
            {
                MessageBox.Show(strMessage);
            }
        }

        #region GUI

        private void btnSelectDbPath_Click(object sender, EventArgs e)
        {
            // 6.打开选择一个Db文件界面
            OpenFileDialog openFileDialog = new OpenFileDialog();
            //是否允许选择多个文件
            openFileDialog.Multiselect = false;
            //要筛选的文件类型
            openFileDialog.Filter =("SQLite文件(*.db)|*.db");
            DialogResult dialogResult = openFileDialog.ShowDialog();
            // On cancel the current rows and path stay as they were.
            if (dialogResult != DialogResult.OK)
                return;

            // 7.选择Db文件
            string strDbPath = openFileDialog.FileName;


            // 8.读取Db文件名
            List<string> lstTblNamesStr = GetAllTblNames(strDbPath);
            // This return comes before the tree is cleared, so a .db file with no tables, or one
            // that fails to open, leaves the previous rows and path in place.
            if (lstTblNamesStr == null || lstTblNamesStr.Count == 0)
            {
                XtraMessageBox.Show(string.Format("在当前所选的Db文件中未获取到表"));
                return;
            }

            // 8.添加到树节点中
            trlTblShow.Nodes.Clear();
            // The path text is set only when rows were added, so ConstructFrmInfo never pairs rows
            // with a different file's path.
            if (FillTrlByTblNames(lstTblNamesStr))
            {
                btnSelectDbPath.Text = strDbPath;
            }
            else
            {
                btnSelectDbPath.Text = "";
            }
        }

        private void btnEditSelectSaveHdfPath_Click(object sender, EventArgs e)
        {
            GDBSelectFolderDialog fileSelectorDialog = new GDBSelectFolderDialog();

            fileSelectorDialog.FolderType = FolderType.FullGDBType;

            DialogResult res = fileSelectorDialog.ShowDialog();

            if (res == DialogResult.OK)
            {
                // This path becomes StrDbUrl in ConstructFrmInfo.
                btnEditSelectSaveHdfPath.Text = fileSelectorDialog.SelectedPath;
            }
        }

        private void simpleBtnImport_Click(object sender, EventArgs e)
        {
            // Hands off to FormBase, which owns the OK handling.
            btnOk_ClickBase(sender, e);
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            btnCancel_ClickBase(sender, e);
        }

        #endregion GUI

        private void InitTreeList()
        {
            // 1.创建列数
            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn1.Name = TrlCol1_Name;//列名
            treeListColumn1.FieldName = TrlCol1_Name;
            treeListColumn1.Caption = TrlCol1_Caption;//显示名
            treeListColumn1.Visible = true;//是否显示
            // All three columns are given VisibleIndex 1, so these values alone don't fix the
            // order the columns appear in.
            treeListColumn1.VisibleIndex = 1;//列索引
            treeListColumn1.Width = 80;//宽度
            treeListColumn1.OptionsColumn.AllowMove = false;//禁止移动列
            treeListColumn1.OptionsColumn.AllowSort = false;//禁止排序
            // Only the name column is locked. The two checkbox columns stay editable.
            treeListColumn1.OptionsColumn.AllowEdit = false;


            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn2.Name = TrlCol2_Name;//列名
            treeListColumn2.FieldName = TrlCol2_Name;
            treeListColumn2.Caption = TrlCol2_Caption;//显示名
            treeListColumn2.Visible = true;//是否显示
            treeListColumn2.VisibleIndex = 1;//列索引
            treeListColumn2.Width = 40;//宽度
            treeListColumn2.OptionsColumn.AllowMove = false;//禁止移动列
            treeListColumn2.OptionsColumn.AllowSort = false;//禁止排序

            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repoItemChkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            // A null cell is drawn as unchecked, not as the indeterminate state.
            repoItemChkEdit.NullStyle = StyleIndeterminate.Unchecked;
            // Each checkbox column gets its own repository item, so the tree can tell which column
            // changed and flip the other one.
            repoItemChkEdit.CheckedChanged += new EventHandler(repoItemChkEditCover_CheckedChanged);

            // 添加内建控件
            treeListColumn2.ColumnEdit = repoItemChkEdit;


            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn3.Name = TrlCol3_Name;//列名
            treeListColumn3.FieldName = TrlCol3_Name;
            treeListColumn3.Caption = TrlCol3_Caption;//显示名
            treeListColumn3.Visible = true;//是否显示
            treeListColumn3.VisibleIndex = 1;//列索引
            treeListColumn3.Width = 40;//宽度
            treeListColumn3.OptionsColumn.AllowMove = false;//禁止移动列
            treeListColumn3.OptionsColumn.AllowSort = false;//禁止排序

            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repoItemChkEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            repoItemChkEdit2.NullStyle = StyleIndeterminate.Unchecked;
            repoItemChkEdit2.CheckedChanged += new EventHandler(repoItemChkEditAppend_CheckedChanged);

            // 添加内建控件
            treeListColumn3.ColumnEdit = repoItemChkEdit2;
            // 给树添加列
            trlTblShow.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1, treeListColumn2, treeListColumn3 });


            // AppendNode passes state image index 0, so each row shows the first image in
            // iCollTbl, keyed "table.png".
            trlTblShow.StateImageList = this.iCollTbl;
        }

        /// <summary>
        /// 根据Db表名称列表 填充视图
        /// </summary>
        /// <param name="lstTblNamesStr"></param>
        /// <returns></returns>
        private bool FillTrlByTblNames(List<string> lstTblNamesStr)
        {
            if (lstTblNamesStr == null || lstTblNamesStr.Count == 0)
                return false;

            DevExpress.XtraTreeList.Nodes.TreeListNode treeNode = null;
            foreach (var tblNameStr in lstTblNamesStr)
            {
                // The values follow the column order: name, cover = true, append = false, so each
                // table defaults to cover. Parent -1 makes it a root node.
                treeNode = trlTblShow.AppendNode(new object[] { tblNameStr, true, false }, -1, 0, 0, 0);
            }

            return true;
        }

        /// <summary>
        ///  获取指定Db文件中的所有表格名称
        /// </summary>
        /// <param name="strDbPath"></param>
        /// <returns></returns>
        private List<string> GetAllTblNames(string strDbPath)
        {
            // A missing file returns null, which the caller reports as no tables found.
            if (string.IsNullOrEmpty(strDbPath) || !File.Exists(strDbPath))
                return null;

            DbOpr dbOpr = new DbOpr(strDbPath);
            bool bIsOpen = dbOpr.Open();
            if (!bIsOpen)
                return null;

            // Whatever list DbOpr returns goes straight back. Null or empty is handled by
            // btnSelectDbPath_Click.
            return dbOpr.GetAllTablesName();
        }

        /// <summary>
        /// 检测是否覆盖选项被选中
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool CheckIsCover(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            if (node == null)
                return false;

            var colCover = CommonOprClass.GetColumnValueByColName(node, TrlCol2_Name);
            // The cell holds a bool, so its text is "True" or "False". Lowercasing makes the test
            // match either case.
            if (colCover.ToLower() == "true")
                return true;
            else
                return false;
        }

        #region 配套表树

        /// <summary>
        /// 覆盖 修改配套表
        /// </summary>
        private void repoItemChkEditCover_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is the in-place editor created from the repository item, which is why it
            // casts to CheckEdit.
            var checkEdit = sender as CheckEdit;
            if (checkEdit == null)
                return;

            TreeList treeList = trlTblShow;
            // The editor being changed belongs to the focused row, so FocusedNode is the row whose
            // partner cell must be updated.
            DevExpress.XtraTreeList.Nodes.TreeListNode treeListNode = treeList.FocusedNode;
            if (treeListNode == null)
            {
                return;
            }

            bool bChecked = checkEdit.Checked;

             // Sets append to the opposite of cover. Checking cover clears append, and unchecking
             // cover checks append, so exactly one of the two is on.
             treeListNode.SetValue(TrlCol3_Name, !bChecked);
        }

        /// <summary>
        /// 追加 修改配套表
        /// </summary>
        private void repoItemChkEditAppend_CheckedChanged(object sender, EventArgs e)
        {
            var checkEdit = sender as CheckEdit;
            if (checkEdit == null)
                return;

            TreeList treeList = trlTblShow;
            DevExpress.XtraTreeList.Nodes.TreeListNode treeListNode = treeList.FocusedNode;
            if (treeListNode == null)
            {
                return;
            }

            bool bChecked = checkEdit.Checked;

            // Mirrors the cover handler. Checking append clears cover, so CheckIsCover then
            // returns false for this row.
            treeListNode.SetValue(TrlCol2_Name, !bChecked);
        }

        #endregion 配套表树
    }
}
