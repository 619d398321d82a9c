/*
 * Lets the user pick several MapGIS simple feature classes, keeps only the polygon ones as rows in
 * a tree list with an editable table-name column, and choose an SQLite .db save path. InitFrmInfo
 * registers the shared ExportDbClass singleton as this form's logic handler and builds the tree
 * columns. The Save and Cancel buttons forward to FormBase's handlers. CheckGUILogicLegal and
 * ConstructFrmInfo validate the tree and the path, and package the rows as an ExportDbFrmInfo of
 * SfclsInfo items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;




using MapGIS.UI.Controls;

using Bridador.ToolOper;





namespace Bridador.Survey
{
    /// <summary>
    /// 导出到Db的窗体类
    /// </summary>
    public partial class FrmExportDb : FormBase
    {
        #region 其他常量
        /// <summary>
        /// Each column's Name and FieldName share this string, and GetColumnValueByColName reads
        /// cells back by the same key.
        /// </summary>
        private const string TrlCol1_Name = "SfclsName";
        private const string TrlCol1_Caption = "简单要素类名称";
        private const string TrlCol2_Name = "DbTblName";
        private const string TrlCol2_Caption = "Db表名";
        #endregion


        #region 构造函数
        public FrmExportDb(string strFrmTitle, object obj = null)
            : base(strFrmTitle, obj)
        {
            InitializeComponent();
        }
        #endregion


        #region 重写初始化函数
        /// <summary>
        /// 窗体相关信息的初始化操作
        /// </summary>
        /// <param name="obj">初始化时所用的参数信息</param>
        /// <remarks>派生类中重写该方法，以进行特殊的初始化操作</remarks>
        protected override void InitFrmInfo(object obj)
        {
            // The singleton is shared, so each form that initializes replaces its callback with
            // its own ActionMethod; string results then surface as message boxes on the newest
            // form.
            ICommonDealWithLogicOfFrm iCDLOFFrm = ExportDbClass.Singleton;
            iCDLOFFrm.ActionMethod = new Action<object>(ActionMethod);
            SetDealWithLogicOfFrm(iCDLOFFrm);

            InitTreeList();
        }

        /// <summary>
        /// 检查界面组件逻辑上存在的错误(派生类重写该方法，以进行逻辑合法性检查)
        /// </summary>
        /// <returns></returns>
        protected override bool CheckGUILogicLegal()
        {
            // An empty tree also means every picked class was rejected in FillTrlBySfclsUrls, not
            // only that nothing was picked.
            if (trlSfclsShow.Nodes.Count == 0)
            {
                XtraMessageBox.Show("当前未选择任何待导出的简单要素类!");

                return false;
            }


            // The path editor is read-only, so this text can only come from the save dialog.
            if (string.IsNullOrEmpty(btnEditSelectSavePath.Text))
            {
                XtraMessageBox.Show("当前未指定保存的Db文件的路径!");

                return false;
            }

            return true;
        }

        /// <summary>
        /// 构造窗体的参数信息（派生类中重写该方法，以获取要传递的参数信息）
        /// </summary>
        /// <returns></returns>
        protected override object ConstructFrmInfo()
        {
            TreeListNodes nodes = this.trlSfclsShow.Nodes;
            if (nodes == null || nodes.Count == 0)
            {
                return null;
            }


            ExportDbFrmInfo frmInfo = new ExportDbFrmInfo();            
            frmInfo.StrSaveDbPath = btnEditSelectSavePath.Text;

            List<SfclsInfo> lstSfclsInfo = new List<SfclsInfo>();
            SfclsInfo sfclsInfo = null;

            // Names are compared in upper case, so "Road" and "ROAD" count as the same table.
            List<string> lstDbTblName = new List<string>();
            string strCurDbTblName = "";

            foreach (TreeListNode node in nodes)
            {
                sfclsInfo = new SfclsInfo();

                // The Tag holds the full feature class URL stored when the node was appended.
                sfclsInfo.StrSfclsUrl = node.Tag as string;
                sfclsInfo.StrSfclsName = GetColumnValueByColName(node, TrlCol1_Name);
                sfclsInfo.StrDbTblName = GetColumnValueByColName(node, TrlCol2_Name);

                // A cell that cannot be read becomes "", so two unreadable rows also collide here
                // as duplicate empty names.
                strCurDbTblName = sfclsInfo.StrDbTblName.ToUpper();
                if (lstDbTblName.Contains(strCurDbTblName))
                {
                    XtraMessageBox.Show(string.Format("不允许出现相同的Db表名—【{0}】", strCurDbTblName));

                    // One duplicate discards the whole export description, not just the offending
                    // row.
                    return null;
                }
                lstDbTblName.Add(strCurDbTblName);

                lstSfclsInfo.Add(sfclsInfo);
            }


            frmInfo.LstSfclsInfo = lstSfclsInfo;

            return frmInfo;
        }
        #endregion


        private void ActionMethod(object obj)
        {
            // Payloads that are not strings, or are empty strings, are ignored.
            string strOut = obj as string;

            if (!string.IsNullOrEmpty(strOut))
            {
                MessageBox.Show(strOut); 
            }
        }


        #region 控件事件响应函数
        private void btnSelect_Click(object sender, EventArgs e)
        {
            GDBOpenFileDialog openFileDialog = new GDBOpenFileDialog();
            openFileDialog.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            openFileDialog.Title = "请选择要导出的简单要素类";
            openFileDialog.Multiselect = true;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string[] arrSfclsUrls = openFileDialog.FileNames;
            if (arrSfclsUrls == null || arrSfclsUrls.Length == 0)
            {
                return;
            }
            

            // A new selection replaces earlier rows rather than adding to them; if no polygon
            // class is found, the tree stays empty and the text is cleared.
            trlSfclsShow.Nodes.Clear();
            if (FillTrlBySfclsUrls(arrSfclsUrls))
            {
                // Only the first URL's directory is shown, even if the picked files come from
                // several folders.
                this.btnSelectSfcls.Text = GetDirectory(arrSfclsUrls[0]);
            }
            else
            {
                this.btnSelectSfcls.Text = "";
            }
        }

        private void btnEditSelectSavePath_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "指定DB文件保存的文件路径";
            dlg.Filter = "SQLite文件(*.db)|*.db";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.btnEditSelectSavePath.Text = dlg.FileName;
            }
        }

        private void simpleBtnSave_Click(object sender, EventArgs e)
        {
            btnOk_ClickBase(sender, e);
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            btnCancel_ClickBase(sender, e);
        } 
        #endregion


        #region 其他方法
        /// <summary>
        /// The name column is read-only. The table-name column is editable through a regex mask.
        /// </summary>
        private void InitTreeList()
        {
            TreeListColumn trlColSfclsName = new TreeListColumn();
            trlColSfclsName.Name = TrlCol1_Name;
            trlColSfclsName.FieldName = TrlCol1_Name;
            trlColSfclsName.Caption = TrlCol1_Caption;
            trlColSfclsName.Visible = true;
            trlColSfclsName.VisibleIndex = 1;
            trlColSfclsName.Width = 80;
            trlColSfclsName.OptionsColumn.AllowMove = false;
            trlColSfclsName.OptionsColumn.AllowSort = false;
            trlColSfclsName.OptionsColumn.AllowEdit = false;

            TreeListColumn trlColDbTblName = new TreeListColumn();
            trlColDbTblName.Name = TrlCol2_Name;
            trlColDbTblName.FieldName = TrlCol2_Name;
            trlColDbTblName.Caption = TrlCol2_Caption;
            trlColDbTblName.Visible = true;
            trlColDbTblName.VisibleIndex = 1;
            trlColDbTblName.Width = 80;
            trlColDbTblName.OptionsColumn.AllowMove = false;
            trlColDbTblName.OptionsColumn.AllowSort = false;

            RepositoryItemTextEdit riTE = new RepositoryItemTextEdit();
            riTE.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // A name must start with a Latin letter, a CJK ideograph or an underscore, then may
            // also contain digits: "road_1" passes, "1road" is rejected.
            riTE.Mask.EditMask = @"[a-zA-Z\u4e00-\u9fa5\_][a-zA-Z0-9\u4e00-\u9fa5\_]*";
            trlColDbTblName.ColumnEdit = riTE;                    

            trlSfclsShow.Columns.AddRange(new TreeListColumn[] { trlColSfclsName, trlColDbTblName });
            // Binding the image list lets the indexes passed to AppendNode pick the point (0),
            // line (1) or polygon (2) icon.
            trlSfclsShow.StateImageList = iCollGeomType;
        }

        private bool FillTrlBySfclsUrls(string[] arrSfclsUrls)
        {
            if (arrSfclsUrls == null || arrSfclsUrls.Length == 0)
            {
                return false;
            }


            // Becomes true once at least one node is appended, which tells the caller whether any
            // usable class was found.
            bool bSfclsAdded = false;
            string strSfclsName = "";
            MapGIS.GeoObjects.GeomType geomType = MapGIS.GeoObjects.GeomType.miGeomUnkown;
            TreeListNode curNode = null;
            int imgIndex = -1;

            foreach (string tmpSfclsUrl in arrSfclsUrls)
            {
                // Classes that fail to open or are not polygons are skipped silently, matching the
                // red label that says only polygon types are supported.
                if (!GetSfclsInfo(tmpSfclsUrl, ref strSfclsName, ref geomType) ||
                    geomType != MapGIS.GeoObjects.GeomType.miGeomPolygon)
                {
                    continue;
                }


                if (!bSfclsAdded) { bSfclsAdded = true; }
                imgIndex = GetImageIndexByGeomType(geomType);
                // Both cells start with the class name, so the default table name equals the file
                // name. A URL ending in parcel.sfcls fills "parcel" into both columns.
                curNode = trlSfclsShow.AppendNode(new object[] { strSfclsName, strSfclsName }, -1, imgIndex, imgIndex, imgIndex);
                curNode.Tag = tmpSfclsUrl;
            }


            return bSfclsAdded;
        }

        private bool GetSfclsInfo(string strUrl, ref string strSfclsName, ref MapGIS.GeoObjects.GeomType geomType)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return false;
            }


            MapGIS.GeoDataBase.SFeatureCls sfeatureCls = new MapGIS.GeoDataBase.SFeatureCls();
            // On a failed open the object is disposed without Close, and the ref outputs keep
            // their previous values.
            if (!sfeatureCls.Open(strUrl))
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(string.Format("打开【{0}】失败.", strUrl));
                sfeatureCls.Dispose();
                return false;
            }


            // The displayed name comes from the URL text, not from the opened class.
            strSfclsName = System.IO.Path.GetFileNameWithoutExtension(strUrl);
            geomType = sfeatureCls.GeomType;
            
            sfeatureCls.Close();
            sfeatureCls.Dispose();

            return true;
        }

        private int GetImageIndexByGeomType(MapGIS.GeoObjects.GeomType geomType)
        {
            int imgIndex = -1;

            // Any geometry type other than point or line, including unknown, falls through to the
            // polygon icon 2.
            switch (geomType)
            {
                case MapGIS.GeoObjects.GeomType.miGeomPoint:
                    imgIndex = 0;
                    break;
                case MapGIS.GeoObjects.GeomType.miGeomLine:
                    imgIndex = 1;
                    break;
                case MapGIS.GeoObjects.GeomType.miGeomPolygon:
                default:
                    imgIndex = 2;
                    break;
            }

            return imgIndex;
        }

        private string GetDirectory(string strFullPath)
        {
            if (string.IsNullOrEmpty(strFullPath))
            {
                return "";
            }

            try
            {
                // GetDirectoryName can throw on malformed paths; the catch turns that into an
                // empty label.
                return System.IO.Path.GetDirectoryName(strFullPath);
            }
            catch
            {
                return "";
            }
        }

        private string GetColumnValueByColName(TreeListNode node, string strColName)
        {
            if (node == null || string.IsNullOrEmpty(strColName))
            {
                return "";
            }

            try
            {
                // A null cell value makes ToString throw, which the catch turns into "".
                return node.GetValue(strColName).ToString();
            }
            catch
            {
                return "";
            }
        }
        #endregion
    }
}
