/*
 * Collects survey result files into a checkbox tree and copies the checked ones into category
 * folders of a result package. On load, the form reads the first non-null region code from the
 * region layer, keeps its first six characters and looks up the region name. It then lists summary
 * spreadsheets from the statistics history folder and Word reports from the configuration folder
 * under their category root nodes. Generating reads the package path, then passes the tree nodes
 * to a progress dialog together with a worker thread. The worker dispatches each category root to
 * a copy method. Copy methods strip the region code and name from file names before asking
 * OutPutDirManager for each target path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraTab;
using Bridador.BaseOper;

using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.PluginEngine;
using MapGIS.UI.Controls;
using MapGIS.GeoDataBase;
using System.IO;
using MapGIS.GeoObjects;
using System.Threading;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.MGBaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// 资料整理
    /// </summary>
    public class FrmPackageData : HelpBaseForm
    {
        /// <summary>
        /// Current map; set on load, and a null value makes load stop early and generation do
        /// nothing.
        /// </summary>
        Map m_map = null;//地图
 

        /// <summary>
        /// Category root nodes of treeListResult; their leaf children carry the full source file
        /// path in Tag.
        /// </summary>
        TreeListNode m_nodeTbl = null;
        TreeListNode m_nodeMapx = null;
        TreeListNode m_nodeDoc = null;

        /// <summary>
        /// Base directory the history folders are read from; it depends on the current view mode.
        /// </summary>
        string m_strDocDirPath = "";

        /// <summary>
        /// 成果包路径：生成时取路径框的值，作各分类文件夹的根目录（为空时用当前成果目录）
        /// </summary>
        string m_strPackageDirPath = "";

        /// <summary>
        /// Six-character region code and its looked-up name; both are removed from file names when
        /// copying and select the statistics subfolder.
        /// </summary>
        string m_strCode = "";
        string m_strName = "";

        /// <summary>
        /// Category names, used as root captions, as output folder keys and as substrings for
        /// matching root nodes in ThreadMaker.
        /// </summary>
        string m_DocDirName = "文字报告";
        string m_TblDirName = "汇总表格";
        string m_MapDirName = "其他图件成果";

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmPackageData()
        {
            InitializeComponent();        
        }

        /// <summary>
        /// 资料整理打开加载事件
        /// </summary>
        private void FrmPackageData_Load(object sender, EventArgs e)
        {
            OutPutDirManager.CreateDataResultFolder(null, "I", null, "");

            m_map = BaseGlobalOper.bridadorGetCurMap();

            if (null == m_map)
            {
                return;
            }

            treeListResult.OptionsView.ShowCheckBoxes = true;
            treeListResult.OptionsMenu.EnableColumnMenu = false;


            m_nodeTbl= treeListResult.AppendNode(new object[] { m_TblDirName }, null);
            m_nodeDoc = treeListResult.AppendNode(new object[] { m_DocDirName }, null);

            // In any view mode other than these two, m_strDocDirPath stays empty.
            if (BaseDC.BridadorDocOperator.CurViewDataType == BaseDC.ViewDataType.Library)
            {
                m_strDocDirPath = BaseGlobalOper.bridadorGetCurDocumetPath();
            }
            else if (BaseDC.BridadorDocOperator.CurViewDataType == BaseDC.ViewDataType.Folder)
            {
                m_strDocDirPath = BaseSurvey.AchieveCatalog.CurAchieveCatalogPath;
            }

            btnDirPath.Text = m_strDocDirPath;


            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");

            // If no record holds a non-null code, load stops here, so the tree keeps only its two
            // empty category roots.
            object objCode = GetFirstValueNotNull(sfcls, "行政区代码");
            if (null == objCode)
            {
                XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return;
            }

            string strCode = objCode.ToString();
            // A code such as "1101" is rejected; "110101001" is cut to "110101".
            if (strCode.Length < 6)
            {
                XtraMessageBox.Show("行政区图层包含有行政区代码长度小于6的属性值，请检查！");
                return;
            }
            else
            {
                m_strCode = strCode.Substring(0, 6);
                CBaseRegionIndex regionIndex = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr());
                m_strName = regionIndex.GetNameByCode(m_strCode);
            }

            // These must run after m_strCode is set, because the table path and the name filter
            // both use it.
            GetDocTbl();
            GetDoc();

            // The tree group box is hidden and the form is shrunk, so only the path row and
            // buttons show; the tree is still filled and drives generation.
            this.groupBox1.Visible = false;
            var size = new Size();
            size.Width = 493;
            size.Height = 121;
            this.Size = size;
        }

        /// <summary>
        /// Returns the first non-null value of the named field. Complex classes are read as
        /// SFeatureCls and attribute classes as ObjectCls; any other class type, a failed select or
        /// a missing field gives null.
        /// </summary>
        private object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            if (null == iBasCls)
            {
                return null;
            }

            int icodeFld = -1;
            Record rd = null;

            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.dynamicCluster;
            RecordSet rdSet = null;

            if (iBasCls.ClsType == XClsType.Complex)
            {
                SFeatureCls cplx = iBasCls as SFeatureCls;
                // The field number is looked up before the cast result is null-checked, and a
                // negative number later ends the search.
                icodeFld = BaseFldOper.bridadorGetFieldNo(cplx, strFldName);

                if (null != cplx)
                {
                    rdSet = cplx.Select(query);
                }
            }
            else if (iBasCls.ClsType == XClsType.Attribute)
            {
                ObjectCls att = iBasCls as ObjectCls;
                icodeFld = BaseFldOper.bridadorGetFieldNo(att, strFldName);

                if (null != att)
                {
                    rdSet = att.Select(query);
                }
            }
            else
            {
                return null;
            }


            if (null == rdSet || icodeFld < 0)
                return null;

            object obj = null;
            bool bBOF = rdSet.MoveFirst();

            // The walk continues only while the move succeeds and neither the BOF nor the EOF
            // flag is set. It ends at the first non-null value or when the cursor leaves the record
            // range.
            while (bBOF && !rdSet.IsBOF && !rdSet.IsEOF)
            {
                rd = rdSet.Att;

                if (null != rd)
                {
                   obj = rd.get_FldVal(icodeFld);
                   if (null != obj)
                   {
                        break;
                   }

                }

                bBOF = rdSet.MoveNext();
            }

            return obj;


        }


        /// <summary>
        /// Lists the Excel files under {doc dir}\History\统计出表\{code}\公顷 and all its subfolders as
        /// checked children of the table root. The listing is skipped entirely if that folder is
        /// missing.
        /// </summary>
        private void GetDocTbl()
        {
            // Names OutPutDirManager expects in the table folder; a file is kept only if its name
            // contains one of them, unless the list is null or empty.
            List<string> lstName = OutPutDirManager.GetFileNameInFolder(m_TblDirName, null, "I", m_strCode, "");
            string strJsgmTblPath = string.Format(@"{0}\History\统计出表\{1}\公顷", m_strDocDirPath, m_strCode);

            if (!Directory.Exists(strJsgmTblPath))
                return;

            int iFileNum = 0;
            string[] arrExcelFiles = Directory.GetFiles(strJsgmTblPath, "*.*", SearchOption.AllDirectories);
            DebugTool.yDebugStrTime(strJsgmTblPath);
            if (null != arrExcelFiles)
            {
                foreach (var file in arrExcelFiles)
                {
                    // The extension test is case-sensitive, so "A.XLS" is skipped.
                    if (!file.EndsWith(".xls") && !file.EndsWith(".xlsx"))
                        continue;

                    string strTblName = Path.GetFileNameWithoutExtension(file);

                    if (strTblName.Contains("权属单位代码表"))
                        continue;

                    if (null != lstName)
                    {
                        int icount = lstName.Count;
                        if (icount > 0)
                        {
                            bool bFind = false;
                            for (int i = 0; i < icount; i++)
                            {
                                if (strTblName.Contains(lstName[i]))
                                {
                                    bFind = true;
                                    break;
                                }
                            }

                            if (!bFind)
                            {
                                continue;
                            }
                        }
                    }

                    var node = treeListResult.AppendNode(new object[] { strTblName }, m_nodeTbl);
                    node.Checked = true;
                    node.Tag = file;
                    iFileNum++;
                }
            }

            // The root caption becomes the category name followed by the count in full-width
            // parentheses, for example m_TblDirName + "（3）".
            m_nodeTbl.SetValue(0, string.Format("{0}（{1}）", m_TblDirName, iFileNum.ToString()));

            m_nodeTbl.Checked = true;
        }

        /// <summary>
        /// Builds one entry per base file name from .mapx and .jpg files under History\打印出图. A .jpg
        /// replaces a .mapx of the same name, so "plan.mapx" plus "plan.jpg" yields one node tagged
        /// with the .jpg.
        /// </summary>
        private void GetDocMapx()
        {
            string strMapxDirPath = string.Format(@"{0}\History\打印出图", m_strDocDirPath);

            if (!Directory.Exists(strMapxDirPath))
                return;

            Dictionary<string, string> dicMapx = new Dictionary<string, string>();


            int iFileNum = 0;
            string[] arrFiles = Directory.GetFiles(strMapxDirPath, "*.mapx", SearchOption.AllDirectories);
            if(null != arrFiles)
            {
                int icount = arrFiles.Length;
                for(int i= 0; i< icount; i++)
                {
                    string strName = Path.GetFileNameWithoutExtension(arrFiles[i]);

                    // Among several .mapx files with the same base name in different subfolders,
                    // the first one found is kept.
                    if (dicMapx.ContainsKey(strName))
                    {
                        continue;
                    }
                    dicMapx.Add(strName, arrFiles[i]);
                }
            }

            arrFiles = Directory.GetFiles(strMapxDirPath, "*.jpg", SearchOption.AllDirectories);
            if (null != arrFiles)
            {
                int icount = arrFiles.Length;
                for (int i = 0; i < icount; i++)
                {
                    string strName = Path.GetFileNameWithoutExtension(arrFiles[i]);

                    if (dicMapx.ContainsKey(strName))
                    {
                        dicMapx[strName]= arrFiles[i];
                    }
                    else
                        dicMapx.Add(strName, arrFiles[i]);
                }
            }

            List<string> lst = dicMapx.Keys.ToList();
            if(null != lst)
            {
                int icount = lst.Count;
                for (int i = 0; i < icount; i++)
                {
                    string strName = lst[i];
                    var node = treeListResult.AppendNode(new object[] { strName }, m_nodeMapx);
                    node.Checked = true;
                    node.Tag = dicMapx[strName];
                    iFileNum++;
                }
            }
          

            m_nodeMapx.SetValue(0, string.Format("{0}（{1}）", m_MapDirName, iFileNum.ToString()));
            m_nodeMapx.Checked = true;
        }

        /// <summary>
        /// Lists every .doc and .docx under the CommSurvey report folder of the main configuration
        /// path as checked children of the document root; the list is not filtered by region.
        /// </summary>
        private void GetDoc()
        {
            string strDoc= BaseOperate.GetMainConfigPath() + @"\CommSurvey" + @"\文字报告";

            if (!Directory.Exists(strDoc))
                return;


            int iFileNum = 0;

            string[] arrFiles = Directory.GetFiles(strDoc, "*.*", SearchOption.AllDirectories);
            DebugTool.yDebugStrTime(strDoc);
            if (null != arrFiles)
            {
                foreach (var file in arrFiles)
                {
                    if (!file.EndsWith(".doc") && !file.EndsWith(".docx"))
                        continue;

                    string strNameWithoutExt = Path.GetFileNameWithoutExtension(file);                    

                    var node = treeListResult.AppendNode(new object[] { strNameWithoutExt }, m_nodeDoc);
                    node.Checked = true;
                    node.Tag = file;
                    iFileNum++;
                }
            }

            m_nodeDoc.SetValue(0, string.Format("{0}（{1}）", m_DocDirName, iFileNum.ToString()));

            m_nodeDoc.Checked = true;
        }

        /// <summary>
        /// 成果包输出事件
        /// </summary>
        private void btnOutPut_Click(object sender, EventArgs e)
        {

            if (null == m_map)
            {               
                return;
            }

            TreeListNodes treeListNodes = treeListResult.Nodes;
            if (null == treeListNodes)
                return;

            int icount = treeListNodes.Count;
            if (icount <= 0)
                return;

            // The path text is copied to a field here so the worker thread reads a plain string
            // instead of the control.
            m_strPackageDirPath = btnDirPath.Text;
            Thread thread = new Thread(new ParameterizedThreadStart(ThreadMaker));
            FormProgress form = new FormProgress("正在生成成果包", thread, treeListNodes);
            form.ShowDialog();

            // Shown once the progress dialog closes, whatever the copies did.
            XtraMessageBox.Show("生成完成！");
        }

        /// <summary>
        /// Worker body: handles only top-level nodes, and each copy method then walks that root's
        /// direct children.
        /// </summary>
        internal void ThreadMaker(object objPara)
        {
            var treeNodes = objPara as TreeListNodes;
            if (null == treeNodes)
                return;

            int icount = treeNodes.Count;
            if (icount <= 0)
                return;

            // Target folders are derived per category from the region code and the chosen package
            // path.
            string strDirTarget = OutPutDirManager.GetFolderPath(m_TblDirName, null, "I", m_strCode, m_strPackageDirPath);
            string  strDocDirTarget = OutPutDirManager.GetFolderPath(m_DocDirName, null, "I", m_strCode, m_strPackageDirPath);
            string strMapDirTarget = OutPutDirManager.GetFolderPath(m_MapDirName, null, "I", m_strCode, m_strPackageDirPath);


            for(int i=0; i< icount; i++)
            {
                var pNode = treeNodes[i];
                string strName = pNode.GetDisplayText(0);

                // Contains is used because the display text carries the count suffix added when
                // the tree was filled.
                if (strName.Contains(m_DocDirName))
                {
                    FormProgress.SetTipInfo("裁剪生成文字报告...");
                    CopyDoc(pNode, strDocDirTarget);
                }

                if (strName.Contains(m_TblDirName))
                {
                    FormProgress.SetTipInfo("裁剪生成汇总表格...");
                    CopyTbl(pNode, strDirTarget);
                }

                if (strName.Contains(m_MapDirName))
                {
                    FormProgress.SetTipInfo("裁剪生成其他图件成果...");
                    CopyMap(pNode, strMapDirTarget);
                }

            }




        }

        /// <summary>
        /// Copies each checked child file to the path OutPutDirManager gives for its cleaned name.
        /// Children with no target path are skipped, and an IOException skips only that file.
        /// </summary>
        private bool CopyDoc(TreeListNode node,string strDoc)
        {
            if (null == node)
                return false;


            TreeListNodes childNoes = node.Nodes;
            if (null == childNoes)
                return false;


            int icount = childNoes.Count;
            for (int i = 0; i < icount; i++)
            {
                var childNode = childNoes[i];
                if (!childNode.Checked)
                    continue;

                string strPath = childNode.Tag.ToString();
                // Name cleaning example: with m_strCode "110101" and an empty region name,
                // "D:\r\Summary(110101).docx" becomes "Summary(110101).docx" and then
                // "Summary.docx".
                string strName = strPath.Substring(childNode.Tag.ToString().LastIndexOf(Path.DirectorySeparatorChar) + 1);
                strName = strName.Replace("(", "").Replace(")","").Replace(m_strName, "").Replace(m_strCode, "");
                string strDirTargetPath = OutPutDirManager.GetFilePathbyFileName(strName, null, "I", null, m_strPackageDirPath);
                if (string.IsNullOrWhiteSpace(strDirTargetPath))
                    continue;

                string strbyName = strDirTargetPath;


                try
                {
                    File.Copy(strPath, strbyName, true);
                }
                catch (IOException)
                {
                    continue;
                }
            }




            return true;
        }


        /// <summary>
        /// Follows the same steps as CopyDoc for the checked table files, including the name
        /// cleaning and the skips on empty target or IOException.
        /// </summary>
        private bool CopyTbl(TreeListNode node, string strTbl)
        {
            if (null == node)
                return false;


            TreeListNodes childNoes = node.Nodes;
            if (null == childNoes)
                return false;

            string strTempPath = OutPutDirManager.GetFolderPath("其它数据", null, "I", m_strCode, "");
            
            int icount = childNoes.Count;
            for(int i=0; i< icount; i++)
            {
                var childNode = childNoes[i];
                if (!childNode.Checked)
                    continue;

                string strPath = childNode.Tag.ToString();
                string strName = strPath.Substring(strPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                strName = strName.Replace("(", "").Replace(")", "").Replace(m_strName, "").Replace(m_strCode,"");
                string strDirTargetPath = OutPutDirManager.GetFilePathbyFileName(strName, null, "I", null, m_strPackageDirPath);
                if (string.IsNullOrWhiteSpace(strDirTargetPath))
                    continue;

                string strbyName = strDirTargetPath;

                try
                {
                    if (strName.Contains("权属单位代码表"))
                    {
                        File.Copy(strPath, strbyName, true);
                    }
                    else
                    {
                       File.Copy(strPath, strbyName, true);
                    }
                }
                catch (IOException)
                {
                    continue;
                }

            }
            return true;
        }

        /// <summary>
        /// Copies checked .jpg files into strMap under their own name, and renders checked .mapx
        /// files to a .jpg of the same base name. Other extensions are ignored.
        /// </summary>
        private bool CopyMap(TreeListNode node,string strMap)
        {
            if (null == node)
                return false;


            TreeListNodes childNoes = node.Nodes;
            if (null == childNoes)
                return false;

            int icount = childNoes.Count;
            for (int i = 0; i < icount; i++)
            {
                var childNode = childNoes[i];
                if (!childNode.Checked)
                    continue;

                string strPath = childNode.Tag.ToString();

                if (strPath.EndsWith(".jpg"))
                {
                    // The substring keeps the leading separator, so "D:\h\a.jpg" with strMap
                    // "E:\out" gives "E:\out\a.jpg".
                    string strbyName = strMap + strPath.Substring(strPath.LastIndexOf(Path.DirectorySeparatorChar));

                    try
                    {
                        File.Copy(strPath, strbyName, true);
                    }
                    catch (IOException)
                    {
                        continue;
                    }
                }
                else if (strPath.EndsWith(".mapx"))
                {
                    // A .mapx is exported only when its document has a first map and a layout. The
                    // layout is written at its own size and 300 dpi, and an existing .jpg is
                    // deleted first. Exceptions from opening or rendering are not caught here.
                    Document doc = new Document();

                    double dLayWidth = 0, dLayHeigh = 0;

                    doc.Open(strPath);
                    var maps = doc.GetMaps();

                    if (null != maps)
                    {
                        var map =  maps.GetMap(0);
                        if (null != map)
                        {
                            var lay = doc.GetLayout();
                            if (null != lay)
                            {
                                lay.GetLayoutSize(ref dLayWidth, ref dLayHeigh);
                                string strbyName = strMap + strPath.Substring(strPath.LastIndexOf(Path.DirectorySeparatorChar));
                                strbyName = strbyName.Replace(".mapx", ".jpg");

                                if (File.Exists(strbyName))
                                {
                                    File.Delete(strbyName);
                                }
                                bool b = lay.OutputToRasterFile(strbyName, dLayWidth,
                                          dLayHeigh, 300, MapGIS.GeoMap.FileMode.jpg);
                            }
                        }
                    }

                    doc.Dispose();

                }


            }
            return true;
        }


        /// <summary>
        /// 资料整理退出按钮事件
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 资料整理-路径框点击
        /// </summary>
        private void btnDirPath_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                btnDirPath.Text = folderDlg.SelectedPath;//选择的路径         
            }
        }

        /// <summary>
        /// Checking a node pushes its state down to every leaf below it. Its parent is then checked
        /// if any direct child is checked and unchecked otherwise; only one level up is updated.
        /// </summary>
        private void treeListResult_AfterCheckNode(object sender, NodeEventArgs e)
        {
            var selectNode = e.Node;
            if (null == selectNode)
                return;

            SetChildrenNodeState(selectNode, selectNode.Checked);

            var parentNode = selectNode.ParentNode;
            if(null != parentNode)
            {
                bool bState = false;
                var childeNodes = parentNode.Nodes;
                if (null != childeNodes)
                {
                    int icount = childeNodes.Count;
                    for(int i=0; i< icount; i++)
                    {
                        if (childeNodes[i].Checked)
                        {
                            bState = true;
                            break;
                        }                           
                    }
                }
                parentNode.Checked = bState;
            }
        }

        /// <summary>
        /// Recurses to the leaves and sets only their state; nodes that have children are not
        /// changed here.
        /// </summary>
        private void SetChildrenNodeState(TreeListNode node,bool bState)
        {
            if (null == node)
                return;

            if (node.HasChildren)
            {
                var childeNodes = node.Nodes;
                int icount = childeNodes.Count;
                for (int i = 0; i < icount; i++)
                {
                    SetChildrenNodeState(childeNodes[i],bState);
                }
            }
            else
            {
                node.Checked = bState;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Standard designer disposal of the components container before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the path editor opens a folder browser, and the tree sits inside
        /// groupBox1 with one read-only column.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.treeListResult = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnDirPath = new DevExpress.XtraEditors.ButtonEdit();
            this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.treeListResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDirPath.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 13);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(72, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "成果包路径：";
            // 
            // treeListResult
            // 
            this.treeListResult.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.treeListResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListResult.Location = new System.Drawing.Point(3, 18);
            this.treeListResult.Name = "treeListResult";
            this.treeListResult.Size = new System.Drawing.Size(523, 262);
            this.treeListResult.TabIndex = 0;
            this.treeListResult.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListResult_AfterCheckNode);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "成果文件";
            this.treeListColumn1.FieldName = "成果文件";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // btnDirPath
            // 
            this.btnDirPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDirPath.Location = new System.Drawing.Point(90, 10);
            this.btnDirPath.Name = "btnDirPath";
            this.btnDirPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnDirPath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnDirPath.Size = new System.Drawing.Size(452, 21);
            this.btnDirPath.TabIndex = 3;
            this.btnDirPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnDirPath_ButtonClick);
            // 
            // btnOutPut
            // 
            this.btnOutPut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutPut.Location = new System.Drawing.Point(386, 334);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(75, 23);
            this.btnOutPut.TabIndex = 12;
            this.btnOutPut.Text = "生成";
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(467, 334);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 13;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.treeListResult);
            this.groupBox1.Location = new System.Drawing.Point(12, 37);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(529, 283);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            // 
            // FrmPackageData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 369);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOutPut);
            this.Controls.Add(this.btnDirPath);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "FrmPackageData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成成果包";
            this.Load += new System.EventHandler(this.FrmPackageData_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeListResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDirPath.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Controls created in InitializeComponent; treeListResult holds the category roots and
        /// file leaves used by generation.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraTreeList.TreeList treeListResult;
        private DevExpress.XtraEditors.ButtonEdit btnDirPath;
        private DevExpress.XtraEditors.SimpleButton btnOutPut;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
