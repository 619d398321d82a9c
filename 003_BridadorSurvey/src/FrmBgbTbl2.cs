/*
 * Collects the inputs for the second-to-third survey land-use change table and prepares what a
 * later step needs. The user picks the second-survey layers, either as MapGIS simple feature
 * classes or as classes inside an ArcGIS mdb, plus the third-survey 地类图斑 layer and the two summary
 * spreadsheets. On 计算出表 the chosen path checks the inputs, splits multipart polygons into single
 * parts with balanced areas, reads the six-character region code that names the outputs and copies
 * 2to3.db into the 流量对比结果 folder beside the current document; when no second-level summary was
 * chosen, it builds one through SQLite and FastReport. Long steps run on threads handed to
 * FormProgress, which share results through the fields m_vectPath, m_strMdbPath and m_strEjflExcel
 * and the environment variables ThreadStatus and RtnValle. The collected paths end in a DataCls
 * exposed by BgbDataCls and in Ndchange.ini, which the load handler reads back next time, and the
 * dialog returns OK only after both are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Data;
using System.Threading;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using MapGIS.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseStat;
using Bridador.BaseSurvey;

using BridadorGeoSqlite3;
using System.Collections.Generic;
using Bridador.DcMainUI;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.IO;

using ArcGisClrCls;

namespace Bridador.Survey
{
    /// <summary>
    /// 二三调流量分析表
    /// </summary>
    public partial class FrmBgbTbl2 : HelpBaseForm
    {
        /// <summary>
        /// Stays null until one of the two build paths gets past every check. It is then replaced
        /// with a fresh DataCls just before DialogResult is set to OK, so a caller should read
        /// BgbDataCls only after an OK result.
        /// </summary>
        private DataCls m_dataCls = null;           //待处理的数据

        /// <summary>
        /// Writes one key of Ndchange.ini. The build paths call it once per key after recreating
        /// the file.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);    //写ini文件

        /// <summary>
        /// Reads one key of Ndchange.ini into a caller-supplied buffer, giving the default text
        /// when the key is missing. The load handler passes a 1000-character buffer, so a value is
        /// limited to that size.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);//读ini文件

        /// <summary>
        /// 变更表Excel信息全集
        /// </summary>
        public DataCls BgbDataCls
        {
            // Hands out the object the last successful build filled; it is null if no build has
            // succeeded on this form.
            get { return this.m_dataCls;}
        }

        /// <summary>
        /// Builds the controls, then pins MaximumSize and MinimumSize to the designed size so the
        /// dialog cannot be resized. The order matters because Size only holds the designed value
        /// after InitializeComponent.
        /// </summary>
        public FrmBgbTbl2()
        {
            InitializeComponent();
            //禁止改变窗体大小
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        /// <summary>
        /// Root 土地利用 node with Tag 3. Each of its three children holds one layer, with column 1
        /// holding the source data and column 2 the target class name.
        /// </summary>
        TreeListNode m_node = null;
        /// <summary>
        /// Child for 地类图斑 with Tag 2. Both build paths read its columns 1 and 2, and the load
        /// handler creates it before any button can be used.
        /// </summary>
        TreeListNode m_nodeDltb = null;
        /// <summary>
        /// Child for 线状地物 with Tag 1. It may stay empty; the build paths then leave this layer out.
        /// </summary>
        TreeListNode m_nodeXzdw = null;
        /// <summary>
        /// Child for 零星地物 with Tag 0. The Tag values double as state image indexes in
        /// treeListUplaodData_GetStateImage.
        /// </summary>
        TreeListNode m_nodeLxdw = null;

        /// <summary>
        /// Import mode. 0 means the tree lists MapGIS simple feature class URLs; 1 means it lists
        /// class names inside m_strMdbPath. It decides which columns are editable in
        /// FocusedNodeChanged and which build path Btn_OK_Click runs.
        /// </summary>
        public int m_nCvtType = 0;
        /// <summary>
        /// Full path of the chosen mdb file. Only the mdb menu item sets it; the mdb build path and
        /// MdbToMapGIS read it.
        /// </summary>
        string m_strMdbPath = "";
        /// <summary>
        /// Folder part of a MapGIS URL, ending in '/'. Class names are appended to it to open
        /// imported classes. The mdb build path resets it from the third-survey URL before the
        /// import thread reads it.
        /// </summary>
        string m_vectPath = "";
        /// <summary>
        /// ArcGIS version of the mdb as detected in DealWithMdbData. UnKnown makes MdbToMapGIS
        /// convert nothing and return -1.
        /// </summary>
        SDEVerSionType m_sDEVerSionType = SDEVerSionType.UnKnown;
        /// <summary>
        /// Path of the workbook produced by StatEjflTbl on a worker thread. It is empty unless the
        /// export file exists, and the UI thread reads it after the progress dialog closes.
        /// </summary>
        string m_strEjflExcel = "";
        
        /// <summary>
        /// 加载窗体：初始化设置
        /// </summary>
        private void FrmBgbTbl_Load(object sender, EventArgs e)
        {
            //修改Font为斜体
            bntEjfl.Font = new System.Drawing.Font(bntEjfl.Font.FontFamily, bntEjfl.Font.Size, System.Drawing.FontStyle.Italic);
            // The silver italic text is a placeholder. Both build paths compare bntEjfl.Text with
            // this exact string to decide whether to build the second-level summary themselves, so
            // the two strings must stay equal.
            bntEjfl.ForeColor = System.Drawing.Color.Silver;
            bntEjfl.Text = "不选择将自动汇总";

            // Builds the fixed tree: one root and three children whose node references are kept in
            // fields. The two null cells are the 数据 and 目的数据名称 columns, filled later by the import
            // actions or from the ini.
            m_node = treeListUplaodData.AppendNode(new object[] { "土地利用", null, null }, -1);
            m_node.Tag = 3;

            m_nodeDltb = treeListUplaodData.AppendNode(new object[] { "地类图斑", null, null }, m_node);
            m_nodeDltb.Tag = 2;

            m_nodeXzdw = treeListUplaodData.AppendNode(new object[] { "线状地物", null, null }, m_node);
            m_nodeXzdw.Tag = 1;

            m_nodeLxdw = treeListUplaodData.AppendNode(new object[] { "零星地物", null, null }, m_node);
            m_nodeLxdw.Tag = 0;

            // Starts with no editor on the 数据 column. FocusedNodeChanged attaches the combo editor
            // again when a child node gets focus in sfcls mode.
            this.treeListColumnSrcDataPath.OptionsColumn.AllowEdit = false;
            this.treeListColumnSrcDataPath.ColumnEdit = null;

            this.treeListColumnDes.Visible = false;    //二调结果不显示 才能自动缓存 省的再输

            this.treeListUplaodData.ExpandAll();

            SFeatureCls sfclsCursor = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfclsCursor!=null)
            {
                btnDltb.Text = sfclsCursor.URL;
                m_vectPath = btnDltb.Text.Substring(0, btnDltb.Text.LastIndexOf('/') + 1);
            }

            // Without a document path containing a backslash there is no folder for 流量对比结果. The
            // ini restore below is then skipped and the tree keeps its empty cells.
            string strPath = BaseGlobalOper.bridadorGetCurDocumetFilePath();
            if (strPath.LastIndexOf('\\') < 0)
            {
                return;
            }
            strPath = strPath.Substring(0, strPath.LastIndexOf('\\'));

            // Ndchange.ini sits in the 流量对比结果 folder beside the document. The build paths in this
            // class write it only at their last step, so it exists only after a run reached that
            // step.
            string strInFilePath = "";
            strInFilePath = string.Format("{0}\\流量对比结果\\{1}.ini", strPath, "Ndchange");
            if (!File.Exists(strInFilePath))
            {
                return;
            }

            // One buffer serves every read and each call replaces its content. A missing key
            // yields an empty string because the default passed is empty.
            StringBuilder temp = new StringBuilder(1000);
            GetPrivateProfileString("汇总信息", "DLTB2", "", temp, 1000, strInFilePath);
            string strDLTB2 = temp.ToString();

            GetPrivateProfileString("汇总信息", "XZDW", "", temp, 1000, strInFilePath);
            string strXzdw = temp.ToString();

            GetPrivateProfileString("汇总信息", "LXDW", "", temp, 1000, strInFilePath);
            string strLxdw = temp.ToString();

            // The third-survey layer from the ini replaces the map preset only when the key has a
            // value.
            GetPrivateProfileString("汇总信息", "DLTB3", "", temp, 1000, strInFilePath);
            string strDltb3 = temp.ToString();
            if (!string.IsNullOrWhiteSpace(strDltb3))
            {
                //只有当ini中存在时才赋值
                btnDltb.Text = temp.ToString();
            }

            // A saved summary path is used only if the file still exists. The placeholder look is
            // then undone, so the build paths no longer treat the field as unchosen; otherwise the
            // placeholder stays and a new summary is built.
            GetPrivateProfileString("汇总信息", "EJFL", "", temp, 1000, strInFilePath);
            string strEjflPath = temp.ToString();
            if (!string.IsNullOrWhiteSpace(strEjflPath) && File.Exists(strEjflPath))
            {
                bntEjfl.Text = strEjflPath;
                bntEjfl.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
                bntEjfl.Font = new System.Drawing.Font(bntEjfl.Font.FontFamily, bntEjfl.Font.Size, System.Drawing.FontStyle.Regular);
            }

            // The 现状分类 path is restored the same way but has no placeholder to clear.
            GetPrivateProfileString("汇总信息", "XZFL", "", temp, 1000, strInFilePath);
            string strXzflPath = temp.ToString();
            if (!string.IsNullOrWhiteSpace(strXzflPath) && File.Exists(strXzflPath))
            {
                bntXzfl.Text = strXzflPath;
            }

            // Restored values always go into sfcls mode: column 1 gets the saved URLs and column 2
            // is blanked. An earlier mdb run therefore comes back as the MapGIS classes it
            // imported, because the mdb path stored those URLs under these keys.
            this.treeListUplaodData.SetFocusedNode(this.m_node);
            this.m_nodeDltb.SetValue(1, "");    //名称
            this.m_nodeXzdw.SetValue(1, "");
            this.m_nodeLxdw.SetValue(1, "");
            this.m_nodeDltb.SetValue(2, "");    //数据
            this.m_nodeXzdw.SetValue(2, "");
            this.m_nodeLxdw.SetValue(2, "");
            this.m_nCvtType = 0;
            m_nodeDltb.SetValue(1, strDLTB2);
            m_nodeXzdw.SetValue(1, strXzdw);
            m_nodeLxdw.SetValue(1, strLxdw);
            this.treeListUplaodData.Refresh();


        }

        /// <summary>
        /// 获取节点状态图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListUplaodData_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (e.Node != null)
            {
                // Uses the node Tag as the index into imageCollection, whose images are named 点,
                // 线, 面 and 组图层 at positions 0 to 3. So 零星地物 shows a point, 线状地物 a line, 地类图斑 a
                // polygon and the root a group icon.
                object objTag = e.Node.Tag;
                if (objTag != null)
                {
                    int type = -1;
                    int.TryParse(objTag.ToString(), out type);
                    
                    e.Node.StateImageIndex = type;
                }
            }
        }

        /// <summary>
        /// 自定义节点图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListUplaodData_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Column == treeListColumnLayerName)
            {
                if (e.Node != null)
                {
                    // Paints the 地类图斑 name red to mark the one tree layer that both build paths
                    // require, like the red labels of the other required inputs.
                    if (e.Node.GetDisplayText(treeListColumnLayerName).Equals("地类图斑"))
                    {
                        e.Appearance.ForeColor = System.Drawing.Color.Red;
                    }
                }
            }

        }

        /// <summary>
        /// Switches which columns can be edited each time a node gets focus, because one column set
        /// serves all nodes of the tree.
        /// </summary>
        private void treeListUplaodData_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (e.Node!=null)
            {
                object objTag = e.Node.Tag;
                if (objTag != null)
                {
                    int type = -1;
                    int.TryParse(objTag.ToString(), out type);
                    // The root holds no data, so both data columns are locked.
                    if (type == 3)
                    {
                        this.treeListColumnSrcDataPath.OptionsColumn.AllowEdit = false;
                        this.treeListColumnSrcDataPath.ColumnEdit = null;

                        this.treeListColumnDes.OptionsColumn.AllowEdit = false;
                        this.treeListColumnDes.ColumnEdit = null;
                    }
                    else
                    {
                        // In mdb mode the source class name comes from the file and only the
                        // target name may be edited. The build path later refuses target names
                        // that already exist beside the third-survey layer.
                        if (this.m_nCvtType == 1)
                        {
                            this.treeListColumnSrcDataPath.OptionsColumn.AllowEdit = false;
                            this.treeListColumnSrcDataPath.ColumnEdit = null;

                            this.treeListColumnDes.OptionsColumn.AllowEdit = true;

                        }
                        else
                        {
                            // In sfcls mode the source URL is chosen through the combo's file and
                            // delete buttons, and the target column is locked.
                            this.treeListColumnSrcDataPath.OptionsColumn.AllowEdit = true;
                            this.treeListColumnSrcDataPath.ColumnEdit = this.repositoryItemComboBox;

                            this.treeListColumnDes.OptionsColumn.AllowEdit = false;
                            this.treeListColumnDes.ColumnEdit = null;
                        }
                    }
                }
            }
        }

        private void repositoryItemComboBox_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The captions file and delete are the ones given to the combo's buttons in the
            // designer, so a caption and its test here must change together.
            if (e.Button.Caption == "file")
            {
                GDBOpenFileDialog dlg = new GDBOpenFileDialog();
                dlg.Multiselect = false;

                dlg.Filter = "MapGIS矢量类(sfcls)|sfcls";

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Column 1 of the focused node takes the chosen URL; the build paths read it
                    // back with GetDisplayText(1).
                    this.treeListUplaodData.FocusedNode.SetValue(1, dlg.FileName);

                 }
            }
            else if (e.Button.Caption == "delete")
            {
                // Empties column 1 of the focused node. An empty 地类图斑 cell stops a build with
                // 缺少地类图斑图层, while an empty 线状地物 or 零星地物 cell only leaves that layer out.
                this.treeListUplaodData.BeginUpdate();
                this.treeListUplaodData.FocusedNode.SetValue(1, null);
                this.treeListUplaodData.EndUpdate();
            }
            else
            {
                    
            }
        }

        private void btnDltb_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Picks the third-survey 地类图斑 class. In the mdb path its URL also sets m_vectPath, so
            // imported classes are created beside it.
            GDBOpenFileDialog dlg = new GDBOpenFileDialog();

            dlg.Multiselect = false;
            dlg.Filter = "MapGIS矢量类(sfcls)|sfcls";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                btnDltb.Text = dlg.FileName;
            }
        }

   /// <summary>
        /// 获取230000行政区代码信息
        /// </summary>
        /// <param name="sfcls">简单要素类的指针</param>
        /// <param name="nLeft"> 左边字符</param>
        /// <returns>【参数错误或执行失败返回NULL，否则则返回232700】</returns>
        public static string GetXjXzqdmFromSfcls(SFeatureCls sfcls, string strFldName, int nLeft = 6)
        {
            // Returns the first nLeft characters of the field in the first record whose value is
            // long enough; 230102001001 with nLeft 6 gives 230102. It gives null when the class or
            // field is missing or the selection fails, and an empty string when no value is long
            // enough.
            string strRegion = "";
            if (sfcls == null || string.IsNullOrWhiteSpace(strFldName))
            {
                return null;
            }

            Fields sFlds = sfcls.Fields;
            Record pAtt = null;
            int nFldNo = BaseFldOper.bridadorGetFieldNo(sFlds, strFldName);
            if (nFldNo < 0)
                return null;

            string strFldContent = "";
            // Fast path: tries the attribute records with IDs 1 and 2 before scanning the whole
            // class. A missing or short value there falls through to the full scan.
            for (int i = 1; i <= 2; i++)
            {
                pAtt = sfcls.GetAtt(i);
                //外部属性判断
                if (pAtt != null)
                {
                    strFldContent = pAtt.GetFldToStr(nFldNo);
                    if (strFldContent.Length >= nLeft)
                    {
                        strRegion = strFldContent.Substring(0, nLeft);
                        return strRegion;
                    }
                }
            }

            //从数据库遍历获取属性字段值
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = (SetCursorType.catReadOnly | SetCursorType.catNoEmpty);
            RecordSet pRecordSet = sfcls.Select(pQueryDef);
            if (pRecordSet == null)
            {
                pQueryDef.Dispose();
                return null;
            }

            // Stops at the first record with a long enough value. The query and record set are
            // disposed on that exit just as on the normal one.
            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())//以范围作为最终的判断基准
            {
                pAtt = pRecordSet.Att;
                if (pAtt != null)
                {
                    strFldContent = pAtt.GetFldToStr(nFldNo);

                    if (strFldContent.Length >= nLeft)
                    {
                        strRegion = strFldContent.Substring(0, nLeft);
                        pQueryDef.Dispose();
                        pRecordSet.Dispose();
                        return strRegion;
                    }

                }

            }

            pQueryDef.Dispose();
            pRecordSet.Dispose();
            // Still empty when no record had nLeft characters; the build paths then use it as an
            // empty prefix in the result file names.
            return strRegion;
        }


        /// <summary>
        /// Both build paths put their output beside the current document, so nothing starts until a
        /// document path containing a backslash exists.
        /// </summary>
        private void Btn_OK_Click(object sender, EventArgs e)
        {
            string strPath = BaseGlobalOper.bridadorGetCurDocumetFilePath();
            if (string.IsNullOrWhiteSpace(strPath)||strPath.LastIndexOf('\\') < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请打开工程文件！");
                 return;
            }

            // Any value other than 0 takes the mdb path, which imports classes from m_strMdbPath
            // before building.
            if (this.m_nCvtType == 0)   //导入MapGIS面简单要素类
            {
                CreateNdchangeTblBySfcls();
            }
            else
            {
                CreateNdchangeTblByMdb();
            }
        }

        /// <summary>
        /// Runs on the UI thread and returns with a message at the first missing input. Only when
        /// every step succeeds does it fill m_dataCls, rewrite Ndchange.ini and set DialogResult to
        /// OK. The order is: checks, multipart repair of both survey layers, region code, output
        /// folder and files, optional automatic second-level summary, then the result.
        /// </summary>
        private void CreateNdchangeTblBySfcls()
        {
           
            string strDlTbUrl = "";
            string strXzdwUrl = "";
            string strLxdwUrl = "";
            string strPhDb = "";                 //流量表格名称
            string strPhIniPath = "";
            string strPhExcel = "";
            string strRelationXmlPath = "";
            string strEjflPath = "";            //二级分类汇总表格
            string strSourceExcelPath = "";     //原始表格
            string strXzflPath = "";            //现状分类面积汇总表（新表格）
            // Paths come from column 1 of the three child nodes; 线状地物 and 零星地物 may be empty.
            if (null != m_nodeDltb)
            {
                strDlTbUrl = m_nodeDltb.GetDisplayText(1);
            }

            if (null != m_nodeXzdw)
            {
                strXzdwUrl = m_nodeXzdw.GetDisplayText(1);
            }

            if (null != m_nodeLxdw)
            {
                strLxdwUrl = m_nodeLxdw.GetDisplayText(1);
            }
                     
            // The 现状分类 workbook is checked first, then the two 地类图斑 layers.
            strXzflPath = bntXzfl.Text;
            if (!File.Exists(strXzflPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少年末三调数据！");
                return;
            }

            string strThirdDltbUrl = btnDltb.Text;     //三调地类图斑

            if (string.IsNullOrWhiteSpace(strDlTbUrl) || string.IsNullOrWhiteSpace(strThirdDltbUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少地类图斑图层！");
                return;
            }

            // Comparing upper-cased URLs stops one class from being used as both the second and
            // the third survey.
            if (strDlTbUrl.ToUpper().Equals(strThirdDltbUrl.ToUpper()))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("二调地类图斑和三调地类图斑数据为同一个数据！");
                return;
            }


            // Opens the second-survey 地类图斑 named in the tree. It stays open through the multipart
            // step and is closed before the third survey is opened.
            SFeatureCls sfclsDltb3 = new SFeatureCls();
            if (!sfclsDltb3.Open(strDlTbUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("二调地类图斑数据打开失败！");
                return;
            }

            //是否存在复合线
            if (IsExistGeoPolygons(sfclsDltb3))
            {
                // Splitting multipart features rewrites the class in place, so the user must agree
                // first; answering No closes the class and stops the build.
                if (DevExpress.XtraEditors.XtraMessageBox.Show("二调地类图斑存在复合要素，自动处理会修改原数据，是否继续？", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    sfclsDltb3.Close();
                    return;
                }

                //增加记录原始图斑编号的字段
                string strFldName = "oldTbbh";
                // go_ResolveDltbMutliPoly refuses a class without oldTbbh. The 10-character string
                // field is therefore added here when missing and written back through the Fields
                // setter.
                Fields flds = sfclsDltb3.Fields;
                int nColId = BaseFldOper.bridadorGetFieldNo(flds, strFldName);
                if (nColId < 0)
                {
                    Field fld = new Field();
                    fld.FieldName = strFldName;
                    fld.MskLength = 10;
                    fld.FieldType = FieldType.atString;
                    fld.Editable = 1;
                    if (flds.AppendField(fld) < 0)
                    {
                        return;
                    }
                }
                sfclsDltb3.Fields = flds;
                // The line and point layers are opened because splitting renumbers 图斑编号, and
                // BalanceTdmj must rewrite their references and deduct their areas. A layer that
                // fails to open is passed as null and its URL is blanked, so the later summary and
                // the result leave it out.
                SFeatureCls sfclsXzdwTemp = new SFeatureCls();
                SFeatureCls sfclsLxdwTemp = new SFeatureCls();

                if (!sfclsXzdwTemp.Open(strXzdwUrl))
                {
                    sfclsXzdwTemp.Close();
                    sfclsXzdwTemp = null;
                    strXzdwUrl = "";
                }


                if (!sfclsLxdwTemp.Open(strLxdwUrl))
                {
                    sfclsLxdwTemp.Close();
                    sfclsLxdwTemp = null;
                    strLxdwUrl = "";
                }

                // The three classes go to the worker as an object array in the order the object
                // overload of go_ResolveDltbMutliPoly unpacks them: 地类图斑, 线状地物, 零星地物.
                object[] param1 = new object[3];
                param1[0] = sfclsDltb3;
                param1[1] = sfclsXzdwTemp;
                param1[2] = sfclsLxdwTemp;
                Thread threadProgress = new Thread(new ParameterizedThreadStart(go_ResolveDltbMutliPoly));
                FormProgress dlg = new FormProgress("处理二调复合要素", threadProgress, param1);
                // The status text for the progress step is put into the process environment
                // variable ThreadStatus before the dialog opens.
                Environment.SetEnvironmentVariable("ThreadStatus", "正在处理二调复合要素...");
                dlg.ShowDialog();

                if (sfclsXzdwTemp != null)
                {
                    sfclsXzdwTemp.Close();
                }
                if (sfclsLxdwTemp != null)
                {
                    sfclsLxdwTemp.Close();
                }
            }
            // From here on the second survey is handled only through its URL.
            sfclsDltb3.Close();

            SFeatureCls sfclsDltb4 = new SFeatureCls();
            if (!sfclsDltb4.Open(strThirdDltbUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("三调地类图斑数据打开失败！");
                return;
            }

            //是否存在复合线
            if (IsExistGeoPolygons(sfclsDltb4))
            {
                // The third survey is split by go_ResolveDltbMutliPoly3. That method numbers parts
                // through BaseDistributeNum and needs neither an oldTbbh field nor the line and
                // point layers.
                if (DevExpress.XtraEditors.XtraMessageBox.Show("三调地类图斑存在复合要素，自动处理会修改原数据，是否继续？", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    sfclsDltb4.Close();
                    return;
                }


                // The class is passed as a single object, which the object overload of
                // go_ResolveDltbMutliPoly3 casts back.
                object param = new object();
                param = sfclsDltb4;
                Thread threadProgress1 = new Thread(new ParameterizedThreadStart(go_ResolveDltbMutliPoly3));
                FormProgress dlg1 = new FormProgress("处理三调复合要素", threadProgress1, param);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在处理三调复合要素...");
                dlg1.ShowDialog();
            }
            //获取三调行政区代码
            string strXzqdm = FrmBgbTbl2.GetXjXzqdmFromSfcls(sfclsDltb4, "座落单位代码", 6);
            // The code read just above comes from 座落单位代码 of the third survey after splitting and
            // prefixes both result files; 230102 gives 230102Result.db.
            sfclsDltb4.Close();

            //流量对比结果
            string strPath = BaseGlobalOper.bridadorGetCurDocumetFilePath();
            if (strPath.LastIndexOf('\\') < 0)
            {
                return;
            }
            strPath = strPath.Substring(0, strPath.LastIndexOf('\\'));
            // strPhDb first holds the folder. It is turned into the database path once the ini and
            // workbook names have been built from it.
            strPhDb = string.Format("{0}\\{1}", strPath, "流量对比结果");
            if (!Directory.Exists(strPhDb))
            {
                Directory.CreateDirectory(strPhDb);
            }

            //记录Ini路径
            strPhIniPath = "";
            strPhIniPath = string.Format("{0}\\{1}.ini", strPhDb, "Ndchange");
         
            //输出结果文件路径
            strPhExcel = string.Format("{0}\\{1}土地利用现状变更表(二调to三调).xlsx", strPhDb, strXzqdm);
            strPhDb = string.Format("{0}\\{1}Result.db", strPhDb, strXzqdm);

            // An earlier database for the same region code is replaced only with the user's
            // consent. Yes deletes it and the matching workbook; No stops the whole build.
            if (File.Exists(strPhDb))
            {
                 if (DevExpress.XtraEditors.XtraMessageBox.Show("需要删除原对比结果重新统计吗?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                 {
                    File.Delete(strPhDb);
                    File.Delete(strPhExcel);
                 }
                 else
                 {
                     return;
                 }
            }

            //基础数据
            string strPath2 = BaseCfgOper.BridadorGetSubMainDirPath();
            // The configuration files come from the sub main directory. 2to3.db and the report are
            // checked before the copy, the relation xml after it.
            string strPhDbTmp = strPath2 + "\\Template\\2to3.db";
            if (!File.Exists(strPhDbTmp))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：2to3.db！");
                return;
            }

            strSourceExcelPath = strPath2 + "\\Template\\土地利用现状变更表(二调to三调).frx";
            if (!File.Exists(strSourceExcelPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：土地利用现状变更表(二调to三调).frx！");
                return;
            }

            // Overwrites any existing file, so the result database always starts as a fresh copy
            // of the template. The automatic summary below writes into this copy.
            File.Copy(strPhDbTmp, strPhDb, true);   //加入缓存配置文件----流量对比结果.db
            if (!File.Exists(strPhDb))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("创建流量对比结果数据库失败！");
                return;
            }

            //对应表格式文件
            strRelationXmlPath = strPath2 + "\\二调至三调地类编码对应表.xml";
            if (!File.Exists(strRelationXmlPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：二调至三调地类编码对应表.xml！");
                return;
            }

            // Comparing with the placeholder text detects that no summary workbook was chosen.
            // StatEjflTbl then summarizes the second-survey layers into the result database and
            // exports 二调分类面积汇总表.xlsx, leaving its path in m_strEjflExcel.
            if (this.bntEjfl.Text=="不选择将自动汇总")  //未选择二级分类面积汇总表时自动汇总
            {
                    // The array must have exactly four entries in this order, or StatEjflTbl
                    // returns at once.
                    object[] param2 = new object[4] { strDlTbUrl, strXzdwUrl, strLxdwUrl, strPhDb };
                    Thread threadProgress2 = new Thread(new ParameterizedThreadStart(StatEjflTbl));
                    FormProgress dlg2 = new FormProgress("汇总二调年初表格", threadProgress2, param2);
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在汇总二调年初表格...");
                    dlg2.ShowDialog();
                    // An empty m_strEjflExcel means the summary failed. The placeholder then
                    // stays, and the check below stops with 缺少年初二调数据.
                    if (!string.IsNullOrWhiteSpace(this.m_strEjflExcel) && File.Exists(this.m_strEjflExcel))
                    {
                        bntEjfl.Text = this.m_strEjflExcel;
                    }
             }

            strEjflPath = bntEjfl.Text;
            if (!File.Exists(strEjflPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少年初二调数据！");
                return;
            }

            //重新赋值
            m_dataCls = new DataCls();
            m_dataCls.strEjflPath = strEjflPath;
            m_dataCls.strSecondDltbUrl = strDlTbUrl;
            m_dataCls.strSecondXzdwUrl = strXzdwUrl;
            m_dataCls.strSecondLxdwUrl = strLxdwUrl;
            m_dataCls.strThirdDltbUrl = strThirdDltbUrl;
            m_dataCls.dbPath = strPhDb;
            m_dataCls.strSourceExcelPath = strSourceExcelPath;
            m_dataCls.strExcelPath = strPhExcel;
            m_dataCls.strRelationXmlPath = strRelationXmlPath;
            m_dataCls.strXzflPath = strXzflPath;


            //创建对比结果的Ini保存对比路径
            m_dataCls.strIniPath = strPhIniPath;
            //使用ini文件传值
            //第1步 如果已存在ini文件，清空重新构造
            if (File.Exists(strPhIniPath))
                File.Delete(strPhIniPath);
            File.Create(strPhIniPath).Close();

            //第2步 写入内容
            WritePrivateProfileString("汇总信息", "DLTB2", m_dataCls.strSecondDltbUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "XZDW", m_dataCls.strSecondXzdwUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "LXDW", m_dataCls.strSecondLxdwUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "DLTB3", m_dataCls.strThirdDltbUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EJFL", m_dataCls.strEjflPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "XZFL", m_dataCls.strXzflPath, strPhIniPath);

            // DB, EXCELT, EXCEL and RELATION repeat the DataCls paths. The load handler in this
            // class reads only the six keys above.
            WritePrivateProfileString("汇总信息", "DB", m_dataCls.dbPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EXCELT", m_dataCls.strSourceExcelPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EXCEL", m_dataCls.strExcelPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "RELATION", m_dataCls.strRelationXmlPath, strPhIniPath);
            // STEP1 to STEP10 all start at "0" for a new run.
            WritePrivateProfileString("汇总信息", "STEP1", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP2", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP3", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP4", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP5", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP6", "0", strPhIniPath);
             WritePrivateProfileString("汇总信息", "STEP7", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP8", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP9", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP10", "0", strPhIniPath);



            // Setting DialogResult closes the modal dialog with OK, with BgbDataCls already
            // filled.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Thread-entry form of the sfcls build. It expects a string array of ten entries in the
        /// order unpacked below and passes them to CompNdChge.BridadorOutPutCompTbl, with the 现状分类
        /// path moved to second place. Any argument other than a string array is ignored.
        /// </summary>
        private void CreateNdchangeTblBySfcls(object objt)
        {
            string[] objArr = objt as string[];
            if (objArr == null)
                return;

            string strDlTbUrl = objArr[0];
            string strXzdwUrl = objArr[1];
            string strLxdwUrl = objArr[2];
            string strEjflPath = objArr[3];
            string strThirdDltbUrl = objArr[4];
            string strPhDb = objArr[5];
            string strPhGuideExcel = objArr[6];
            string strPhExcel = objArr[7];
            string strRelationXmlPath = objArr[8];
            string strXzflPath = objArr[9];

            CompNdChge.BridadorOutPutCompTbl(strDlTbUrl, strXzflPath, strXzdwUrl, strLxdwUrl, strEjflPath, strThirdDltbUrl, strPhDb, strPhGuideExcel, strPhExcel, strRelationXmlPath);
        }

        /// <summary>
        /// 二次开发流量表格
        /// </summary>
       private void CreateNdchangeTblByMdb()
        {
             // mdb variant of the build. Column 1 of each child holds a class name inside
             // m_strMdbPath and column 2 the name for the imported MapGIS class. The classes are
             // imported beside the third-survey layer on a worker thread and split there, and the
             // imported URLs, not the mdb names, go into DataCls and the ini.
             string strDlTbUrl = "";
            string strXzdwUrl = "";
            string strLxdwUrl = "";
            string strXzflPath= "";
            string strPhDb = "";                 //流量表格名称
            string strPhGuideExcel = "";
            string strRelationXmlPath = "";
            string strEjflPath = "";            //二级分类汇总表格
            string strSourceExcelPath = "";     //变更表模板
            string strSrExcelFileName = "";     //原始表格
            string strSdDltb = "";
            string strSdXzdw = "";
            string strSdLxdw = "";


            // m_strMdbPath is set only when a file was picked through the mdb menu item.
            if (!File.Exists(m_strMdbPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少mdb数据！");
                return;
            }

            if (string.IsNullOrWhiteSpace(m_strMdbPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少mdb数据！");
                return;
            }
            // Column 1 is the class name in the mdb and column 2 the target name, preset to
            // DLTB_2, XZDW_2 or LXDW_2 by DealWithMdbData.
            if (null != m_nodeDltb)
            {
                strDlTbUrl = m_nodeDltb.GetDisplayText(1);
                strSdDltb = m_nodeDltb.GetDisplayText(2);
            }

            if (null != m_nodeXzdw)
            {
                strXzdwUrl = m_nodeXzdw.GetDisplayText(1);
                strSdXzdw = m_nodeXzdw.GetDisplayText(2);
            }

            if (null != m_nodeLxdw)
            {
                strLxdwUrl = m_nodeLxdw.GetDisplayText(1);
                strSdLxdw = m_nodeLxdw.GetDisplayText(2);
            }

            strXzflPath = bntXzfl.Text;
            if (!File.Exists(strXzflPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少年末三调数据！");
                return;
            }
        
            string strThirdDltbUrl = btnDltb.Text;     //三调地类图斑

            if (string.IsNullOrWhiteSpace(strDlTbUrl) || string.IsNullOrWhiteSpace(strThirdDltbUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少地类图斑图层！");
                return;
            }

            if (strDlTbUrl.ToUpper().Equals(strThirdDltbUrl.ToUpper()))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("二调地类图斑和三调地类图斑数据为同一个数据！");
                return;
            }


            // Imported classes are created in the folder of the third-survey layer. m_vectPath is
            // set from its URL here, before the worker that reads it starts.
            m_vectPath = strThirdDltbUrl.Substring(0, strThirdDltbUrl.LastIndexOf('/') + 1);
            // A successful open means a class with the target name already exists in that folder.
            // The build then stops and asks for another name instead of writing over it.
            SFeatureCls sfclsDltb01 = new SFeatureCls();
            if (sfclsDltb01.Open(m_vectPath + strSdDltb))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("数据库中存在简单要素类{0}，请重新命名！", strSdDltb));
                sfclsDltb01.Close();
                return;
            }

            SFeatureCls sfclsXzdw01 = new SFeatureCls();
            if (sfclsXzdw01.Open(m_vectPath + strSdXzdw))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("数据库中存在简单要素类{0}，请重新命名！", strSdXzdw));
                sfclsXzdw01.Close();
                return;
            }

            SFeatureCls sfclsLxdw01 = new SFeatureCls();
            if (sfclsLxdw01.Open(m_vectPath + strSdLxdw))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("数据库中存在简单要素类{0}，请重新命名！", strSdLxdw));
                sfclsLxdw01.Close();
                return;
            }

            // The multipart repair and region code of the third survey follow the same steps as in
            // the sfcls path.
            SFeatureCls sfclsDltb4 = new SFeatureCls();
            if (!sfclsDltb4.Open(strThirdDltbUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("三调地类图斑数据打开失败！");
                return;
            }

            //是否存在复合线
            if (IsExistGeoPolygons(sfclsDltb4))
            {
                if (DevExpress.XtraEditors.XtraMessageBox.Show("三调地类图斑存在复合要素，自动处理会修改原数据，是否继续？", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    sfclsDltb4.Close();
                    return;
                }

                object param = new object();
                param = sfclsDltb4;
                Thread threadProgress1 = new Thread(new ParameterizedThreadStart(go_ResolveDltbMutliPoly3));
                FormProgress dlg1 = new FormProgress("处理三调复合要素", threadProgress1, param);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在处理三调复合要素...");
                dlg1.ShowDialog();
            }
            
            //获取三调行政区代码
            string strXzqdm = FrmBgbTbl2.GetXjXzqdmFromSfcls(sfclsDltb4, "座落单位代码", 6);
            sfclsDltb4.Close();

            //流量对比结果
            string strPath = BaseGlobalOper.bridadorGetCurDocumetFilePath();
            // No backslash check here, because Btn_OK_Click has already required one in the
            // document path.
            strPath = strPath.Substring(0, strPath.LastIndexOf('\\'));
            strPhDb = string.Format("{0}\\{1}", strPath, "流量对比结果");
            if (!Directory.Exists(strPhDb))
            {
                Directory.CreateDirectory(strPhDb);
            }

            //记录Ini路径
            string strPhIniPath = "";
            strPhIniPath = string.Format("{0}\\{1}.ini", strPhDb, "Ndchange");
        
            //输出结果文件路径
            strPhGuideExcel = string.Format("{0}\\{1}土地利用现状变更表(二调to三调).xlsx", strPhDb, strXzqdm);
            strPhDb = string.Format("{0}\\{1}Result.db", strPhDb, strXzqdm);

            if (File.Exists(strPhDb))
            {
                 if (DevExpress.XtraEditors.XtraMessageBox.Show("需要删除原对比结果重新统计吗?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                 {
                    File.Delete(strPhDb);
                    File.Delete(strPhGuideExcel);
                 }
                 else
                 {
                     return;
                 }
            }

            //基础数据
            string strPath2 = BaseCfgOper.BridadorGetSubMainDirPath();
            string strPhDbTmp = strPath2 + "\\Template\\2to3.db";
            if (!File.Exists(strPhDbTmp))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：2to3.db！");
                return;
            }

             strSourceExcelPath = strPath2 + "\\Template\\土地利用现状变更表(二调to三调).frx";
            if (!File.Exists(strSourceExcelPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：土地利用现状变更表(二调to三调).frx！");
                return;
            }

            File.Copy(strPhDbTmp, strPhDb, true);   //加入缓存配置文件----流量对比结果.db
            if (!File.Exists(strPhDb))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("创建流量对比结果数据库失败！");
                return;
            }

            //对应表格式文件
            strRelationXmlPath = strPath2 + "\\二调至三调地类编码对应表.xml";
            if (!File.Exists(strRelationXmlPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失配置文件：二调至三调地类编码对应表.xml！");
                return;
            }

            // The import worker takes a 13-entry string array in the order its object overload
            // unpacks; the first entry is always an empty string.
            Thread threadProgress01 = new Thread(new ParameterizedThreadStart(CreateNdchangeTblByMdb));
            string[] param01 = new string[13] { strSrExcelFileName, strDlTbUrl, strXzdwUrl, strLxdwUrl, strSdDltb, strSdXzdw, strSdLxdw, strThirdDltbUrl, strPhDb, strSourceExcelPath, strPhGuideExcel, strRelationXmlPath, strXzflPath };
            FormProgress dlg01 = new FormProgress("导入数据",threadProgress01,param01);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在导入数据...");
            dlg01.ShowDialog();

            // The worker sets RtnValle to "false" on entry and to "true" only after every import
            // and the multipart step have finished, so any early exit there stops the build here.
            if (Environment.GetEnvironmentVariable("RtnValle") == "false")
            {
                return;
            }              

           if (this.bntEjfl.Text=="不选择将自动汇总")     //这里需要进行判断，只有自动的主动生成
           {

             // Unlike the sfcls path, the summary reads the freshly imported classes, whose URLs
             // are built from m_vectPath and the target names. A layer with a blank source or
             // target name is passed as empty; for 地类图斑 that makes StatEjflTbl produce nothing.
             object[] param03 = new object[4];
             if (!string.IsNullOrWhiteSpace(strDlTbUrl) && !string.IsNullOrWhiteSpace(strSdDltb))
                {
                param03[0] = m_vectPath + strSdDltb;     //二调地类图斑
                }
            else
                {
                param03[0] = "";
                }

           if (!string.IsNullOrWhiteSpace(strXzdwUrl) && !string.IsNullOrWhiteSpace(strSdXzdw))
                {
                param03[1] = m_vectPath + strSdXzdw;     //二调线状地物
                }
            else
                {
                param03[1] = "";
                }

         if (!string.IsNullOrWhiteSpace(strLxdwUrl) && !string.IsNullOrWhiteSpace(strSdLxdw))
                {
                param03[2] = m_vectPath + strSdLxdw;     //二调零星地物
                }
            else
                {
                param03[2] = "";
                }

           param03[3] = strPhDb;

            Thread threadProgress03 = new Thread(new ParameterizedThreadStart(StatEjflTbl));
            FormProgress dlg02 = new FormProgress("汇总二调年初表格", threadProgress03, param03);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在处理三调复合要素...");
            dlg02.ShowDialog();
            //重新赋值  汇总后自动赋值
           if (!string.IsNullOrWhiteSpace(this.m_strEjflExcel) && File.Exists(this.m_strEjflExcel))
            {
                bntEjfl.Text = this.m_strEjflExcel;
            }
            }
            // Either the chosen workbook or the generated one must exist now; otherwise the build
            // stops before any result is recorded.
            strEjflPath = bntEjfl.Text;  //二级分类面积汇总表地址
            if (!File.Exists(strEjflPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺少年初二调数据！");
                return;
            }


            //重新赋值
            m_dataCls = new DataCls();
            m_dataCls.strEjflPath = strEjflPath;
            // The second-survey URLs recorded are those of the imported MapGIS classes, so a later
            // load restores them as sfcls entries.
            if (!string.IsNullOrWhiteSpace(strDlTbUrl) && !string.IsNullOrWhiteSpace(strSdDltb))
            {
                m_dataCls.strSecondDltbUrl = m_vectPath + strSdDltb;
            }
            else
            {
                m_dataCls.strSecondDltbUrl = "";
            }
            if (!string.IsNullOrWhiteSpace(strXzdwUrl) && !string.IsNullOrWhiteSpace(strSdXzdw))
            {
                m_dataCls.strSecondXzdwUrl = m_vectPath + strSdXzdw;
            }
            else
            {
                m_dataCls.strSecondXzdwUrl = "";
            }
            if (!string.IsNullOrWhiteSpace(strLxdwUrl) && !string.IsNullOrWhiteSpace(strSdLxdw))
            {
                m_dataCls.strSecondLxdwUrl = m_vectPath + strSdLxdw;
            }
            else
            {
                m_dataCls.strSecondLxdwUrl = "";
            }

            m_dataCls.strThirdDltbUrl = strThirdDltbUrl;
            m_dataCls.dbPath = strPhDb;
            m_dataCls.strSourceExcelPath = strSourceExcelPath;
            m_dataCls.strExcelPath = strPhGuideExcel;
            m_dataCls.strRelationXmlPath = strRelationXmlPath;
            m_dataCls.strXzflPath = strXzflPath;


            //创建对比结果的Ini保存对比路径
            m_dataCls.strIniPath = strPhIniPath;
            //使用ini文件传值
            //第1步 如果已存在ini文件，清空重新构造
            if(File.Exists(strPhIniPath))
               File.Delete(strPhIniPath);
            File.Create(strPhIniPath).Close();

            //第2步 写入内容
            WritePrivateProfileString("汇总信息", "DLTB2", m_dataCls.strSecondDltbUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "XZDW", m_dataCls.strSecondXzdwUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "LXDW", m_dataCls.strSecondLxdwUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "DLTB3", m_dataCls.strThirdDltbUrl, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EJFL", m_dataCls.strEjflPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "XZFL", m_dataCls.strXzflPath, strPhIniPath);

            WritePrivateProfileString("汇总信息", "DB", m_dataCls.dbPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EXCELT", m_dataCls.strSourceExcelPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "EXCEL", m_dataCls.strExcelPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "RELATION", m_dataCls.strRelationXmlPath, strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP1", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP2", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP3", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP4", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP5", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP6", "0", strPhIniPath);
             WritePrivateProfileString("汇总信息", "STEP7", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP8", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP9", "0", strPhIniPath);
            WritePrivateProfileString("汇总信息", "STEP10", "0", strPhIniPath);

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs on the import thread. It uses the third-survey class only for its database and
        /// spatial reference ID. Each named layer is converted from the mdb into that database,
        /// reopened through m_vectPath, given the third survey's SrID and restructured after a
        /// template; the multipart polygons of the imported 地类图斑 are then split, with the line and
        /// point layers as companions.
        /// </summary>
        private void CreateNdchangeTblByMdb(object objt)
        {
            // Failure is the default, so every return before the end leaves "false" for the UI
            // thread to read.
            Environment.SetEnvironmentVariable("RtnValle", "false");

            string[] objArr = objt as string[];
            if (objArr == null)
                return;

            string strSrExcelFileName = objArr[0];
            string strDlTbUrl = objArr[1];     //二调地类图斑
            string strXzdwUrl = objArr[2];     //二调线状地物
            string strLxdwUrl = objArr[3];     //二调零星地物
            string strSdDltb = objArr[4];
            string strSdXzdw = objArr[5];
            string strSdLxdw = objArr[6];
            string strThirdDltbUrl = objArr[7];
            string strPhDb = objArr[8];         //流量表格名称
            string strSourceExcelPath = objArr[9];
            string strPhGuideExcel = objArr[10];//输出的变更表名字
            string strRelationXmlPath = objArr[11];
            string strXzflPath = objArr[12];

            SFeatureCls sfclsDltb3 = new SFeatureCls();
            if (!sfclsDltb3.Open(strThirdDltbUrl))
            {
                return;
            }          
            Environment.SetEnvironmentVariable("ThreadStatus", "正在导入二调数据...");
            // The database object is taken before the class is closed and is handed to every
            // MdbToMapGIS call below.
            DataBase dbThird = sfclsDltb3.GDataBase;
            int nSrID = sfclsDltb3.SrID;
            sfclsDltb3.Close();

            // strPath stays empty and is passed as dsName to every conversion.
            string strPath = "";
            SFeatureCls sfclsDltb = null;
            SFeatureCls sfclsXzgw = null;
            SFeatureCls sfclsLxgw = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(strDlTbUrl) && !string.IsNullOrWhiteSpace(strSdDltb))
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在导入二调地类图斑...");
                    // A positive result means the class was converted. The 地类图斑 layer must then
                    // open and be restructured after the DLTB_2 template, and any failure ends the
                    // import.
                    if (MdbToMapGIS(dbThird, strDlTbUrl, strSdDltb, strPath) > 0)
                    {   //创建空加载
                        sfclsDltb = new SFeatureCls();
                            if (sfclsDltb.Open(m_vectPath + strSdDltb))
                            {
                                sfclsDltb.SrID = nSrID;
                                if (DataPromoteDltb(sfclsDltb, "DLTB_2") <= 0)
                                {
                                    DebugTool.yDebugStrTime("二调地类图斑结构升级失败！");
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    else
                    {
                        DebugTool.yDebugStrTime("导入二调地类图斑失败！");
                        return;
                    }
                }

                if ( !string.IsNullOrWhiteSpace(strXzdwUrl) && !string.IsNullOrWhiteSpace(strSdXzdw))
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在导入二调线状地物...");
                    // For 线状地物 a failed conversion ends the import, but a converted class that
                    // cannot be reopened is only dropped, so the multipart step runs without it.
                    if (MdbToMapGIS(dbThird, strXzdwUrl, strSdXzdw, strPath) > 0)
                    {
                        sfclsXzgw = new SFeatureCls();
                        if (sfclsXzgw.Open(m_vectPath + strSdXzdw))
                        {
                            sfclsXzgw.SrID = nSrID;

                            if (DataPromoteDltb(sfclsXzgw, "XZDW_2") <= 0)
                            {
                                DebugTool.yDebugStrTime("二调线状地物结构升级失败！");
                                return;
                            }
                        }
                        else
                        {
                            sfclsXzgw = null;
                        }
                    }
                    else
                    {    //二调没有线状地物也需要图层
                        DebugTool.yDebugStrTime("导入二调线状地物失败！");
                        return;
                    }
                }

                if (!string.IsNullOrWhiteSpace(strLxdwUrl) && !string.IsNullOrWhiteSpace(strSdLxdw))
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在导入二调零星地物...");
                    // 零星地物 follows the same rules as 线状地物, using the LXDW_2 template.
                    if (MdbToMapGIS(dbThird, strLxdwUrl, strSdLxdw, strPath) > 0)
                    {
                        sfclsLxgw = new SFeatureCls();
                        if (sfclsLxgw.Open(m_vectPath + strSdLxdw))
                        {
                            sfclsLxgw.SrID = nSrID;

                            if (DataPromoteDltb(sfclsLxgw, "LXDW_2") <= 0)
                            {
                                DebugTool.yDebugStrTime("二调零星地物结构升级失败！");
                                return;
                            }
                        }
                        else
                        {
                            sfclsLxgw = null;
                        }
                    }
                    else
                    { 
                        DebugTool.yDebugStrTime("导入二调零星地物失败！");
                        return;
                    }
                }

                
                Environment.SetEnvironmentVariable("ThreadStatus", "正在处理多区...");
                // Splits the multipart 地类图斑 features and rebalances areas against the imported
                // line and point layers, which is why they are kept open until here.
                go_ResolveDltbMutliPoly(sfclsDltb, sfclsXzgw, sfclsLxgw);

                Environment.SetEnvironmentVariable("RtnValle", "true");
            }
            finally
            {
                // Classes opened in this method are closed on every exit, including the early
                // returns above.
                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                }
                if (sfclsXzgw != null)
                {
                    sfclsXzgw.Close();
                }
                if (sfclsLxgw != null)
                {
                    sfclsLxgw.Close();
                }
            }
        }

        /// <summary>
        /// Mdb转成地图属性库
        /// </summary>
        private int MdbToMapGIS(DataBase db, string strSrcName, string strDesName, string dsName)
        {
            // Converts the mdb class strSrcName into the MapGIS class strDesName in db and returns
            // the converter's result. It returns -1 for a null database, a blank name or an
            // unknown ArcGIS version. The last converter argument carries the version: 0 for
            // ArcGIS 10 and 1 for 9.3, as detected by DealWithMdbData.
            int nRet = -1;
            if (db == null)
            {
                return nRet;
            }


            if (string.IsNullOrWhiteSpace(strSrcName) || string.IsNullOrWhiteSpace(strDesName))
            {
                return nRet;
            }
            switch (m_sDEVerSionType)
            {
                case SDEVerSionType.ArcGisVer10:
                    nRet = ArcMdbToMapGIS.CLR_CvtArcMDBToMpSFCls(m_strMdbPath, strSrcName, db.Handle, dsName, strDesName, 0);
                    break;
                case SDEVerSionType.ArcGisVer93:
                    nRet = ArcMdbToMapGIS.CLR_CvtArcMDBToMpSFCls(m_strMdbPath, strSrcName, db.Handle, dsName, strDesName, 1);
                    break;
                case SDEVerSionType.UnKnown:
                    break;
            }

            // After a successful conversion the new class is reopened as m_vectPath plus its name,
            // so m_vectPath must point at the folder of db.
            if (nRet > 0)
            {
                //清除arc里的字段 
                SFeatureCls pSFeatureCls = new SFeatureCls();
                if (pSFeatureCls.Open(m_vectPath + strDesName))
                {
                    // Removes mpArea, mpPerimeter, mpLength and mpLayer when present, adds
                    // FROM_STATEID and TO_STATEID when absent, and adds oldTbbh, which
                    // go_ResolveDltbMutliPoly requires. The changed set is written back in a
                    // single assignment.
                    Fields pOldFlds = pSFeatureCls.Fields;

                    //获取字段信息对象
                    if (pOldFlds.GetItem("mpArea") != null)
                    {
                        pOldFlds.DeleteField("mpArea");
                    }
                    if (pOldFlds.GetItem("mpPerimeter") != null)
                    {
                        pOldFlds.DeleteField("mpPerimeter");
                    }
                    if (pOldFlds.GetItem("mpLength") != null)
                    {
                        pOldFlds.DeleteField("mpLength");
                    }
                    if (pOldFlds.GetItem("mpLayer") != null)
                    {
                        pOldFlds.DeleteField("mpLayer");
                    }
                    if (pOldFlds.GetItem("FROM_STATEID") == null)
                    {
                        pOldFlds.AppendField(BaseFldOper.FromStateID);
                    }
                    if (pOldFlds.GetItem("TO_STATEID") == null)
                    {
                        pOldFlds.AppendField(BaseFldOper.ToStateID);
                    }

                    string strFldName = "oldTbbh";
                    int nColId = BaseFldOper.bridadorGetFieldNo(pOldFlds, strFldName);
                    if (nColId < 0)
                    {
                        Field fld = new Field();
                        fld.FieldName = strFldName;
                        fld.MskLength = 10;
                        fld.FieldType = FieldType.atString;
                        fld.Editable = 1;

                        pOldFlds.AppendField(fld);
                    }

                    pSFeatureCls.Fields = pOldFlds;

                    // Default values are recalculated before the two state fields are set on every
                    // record to "0" and "100000000".
                    BaseToolOper.bridadorClsRecalcDefaultByURL(pSFeatureCls.URL, false);

                    SurveyAttOper.AttSetBat(pSFeatureCls, "FROM_STATEID", "0");
                    SurveyAttOper.AttSetBat(pSFeatureCls, "TO_STATEID", "100000000");
                    pOldFlds.Dispose();
                }
                pSFeatureCls.Close();
                pSFeatureCls.Dispose();
            }

            return nRet;
        }

        /// <summary>
        /// Restructures sfclsDltb after the template class strModeSfclsName in the current system's
        /// local database, using the field-name map that DataPro.FldNameDic builds from the
        /// template. It returns 1 after DataPromoteVcls ran, or 0 for bad arguments, a template
        /// that fails to open or an empty map; callers treat 0 or less as failure.
        /// </summary>
        private int DataPromoteDltb(SFeatureCls sfclsDltb, string strModeSfclsName)
        {
            if (sfclsDltb == null || string.IsNullOrWhiteSpace(strModeSfclsName))
            {
                return 0;
            }

            string strCurSysHdf = BaseGlobalOper.bridadorGetCurSystemHdfName();
            string strDltbModeUrl = string.Format("gdbp://MapGisLocal/{0}/sfcls/{1}", strCurSysHdf, strModeSfclsName);

            SFeatureCls sfclsDltbMode = new SFeatureCls();
            if (!sfclsDltbMode.Open(strDltbModeUrl))
            {
                DebugTool.yDebugStrTime(string.Format("模板打开失败：{0}", strDltbModeUrl));
                return 0;       //错误
            }

            Hashtable htFldName = new Hashtable();
            Dictionary<string, string> dic = DataPro.FldNameDic(sfclsDltbMode);

            //添加从标准字段转换到非标准字段的匹配列表
            foreach (KeyValuePair<string, string> kvp in dic)
            {
                // Copies the dictionary into the Hashtable that DataPromoteVcls takes, keeping the
                // first value for any key.
                if (!htFldName.ContainsKey(kvp.Key))
                {
                    htFldName.Add(kvp.Key, kvp.Value);
                }
            }
            if (htFldName.Count <= 0)
            {
                sfclsDltbMode.Close();
                return 0;
            }

            // 数据升级,输入转换匹配字段名称，输入输出
            DataPro dp = new DataPro();
            DebugTool.yDebugStrTime("数据结构升级");
            dp.DataPromoteVcls(sfclsDltb, sfclsDltbMode, htFldName);

            sfclsDltbMode.Close();
            sfclsDltbMode.Dispose();
            return 1;
        }

        /// <summary>
        /// //是否存在复合图斑
        /// </summary>
        private bool IsExistGeoPolygons(SFeatureCls sfclsDltb)
        {
            // Returns true as soon as one record's geometry is a GeoPolygons, meaning a multipart
            // polygon. Records with ID 0 or less or without geometry are skipped, and a null
            // class, a failed selection or an empty class give false.
            bool bRet = false;
            if (sfclsDltb == null)
            {
                return false;
            }

            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.catLowPrecision;
            RecordSet pRecordSet = sfclsDltb.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                pQueryDef.Dispose();
                return false;
            }

            long oid = 0;
            IGeometry pGeom = null;

            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())//以范围作为最终的判断基准
            {
                oid = pRecordSet.CurrentID;
                if (oid <= 0)
                {
                    continue;
                }
                pGeom = pRecordSet.Geometry;
                if (pGeom == null)
                {
                    continue;
                }

                if (pGeom is GeoPolygons)
                {
                    bRet = true;
                    break;
                }

            }

            pQueryDef.Dispose();
            pRecordSet.Detach();
            pRecordSet.Dispose();

            return bRet;
        }

        /// <summary>
        /// 处理地类图斑多区
        /// </summary>
        /// <param name="obj"></param>
        private void go_ResolveDltbMutliPoly(object obj)
        {
            // Thread entry. It unpacks 地类图斑, 线状地物 and 零星地物 from a three-element array; the last
            // two may be null, which the typed overload accepts.
            object[] objArr = obj as object[];
            if (objArr == null)
                return;

            SFeatureCls sfclsDltb = objArr[0] as SFeatureCls;
            SFeatureCls sfclsXzdw = objArr[1] as SFeatureCls;
            SFeatureCls sfclsLxdw = objArr[2] as SFeatureCls;

            go_ResolveDltbMutliPoly(sfclsDltb, sfclsXzdw, sfclsLxdw);
        }

        private void go_ResolveDltbMutliPoly3(object obj)
        {
            // Thread entry for the third survey; an argument that is not an SFeatureCls is
            // ignored.
            SFeatureCls sfclsDltb = obj as SFeatureCls;
            if (sfclsDltb == null)
                return;

            go_ResolveDltbMutliPoly3(sfclsDltb);
        }

        /// <summary>
        /// Replaces each multipart record of the third-survey 地类图斑 with one record per part. It
        /// collects each multipart geometry with a clone of its attributes, its region info and its
        /// 座落单位代码, deletes the originals, then appends the parts in one batch. Each part gets a new
        /// 标识码 and 图斑编号, its own mpArea and perimeter, and a balanced share of 图斑面积 with deduction
        /// areas recomputed. It returns 0 for a null class or empty selection, otherwise 1.
        /// </summary>
        private int go_ResolveDltbMutliPoly3(SFeatureCls sfclsDltb)
        {
            if (sfclsDltb == null)
            {
                return 0;
            }
            //获取所有多区
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.catLowPrecision;
            RecordSet pRecordSet = sfclsDltb.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                pQueryDef.Dispose();
                return 0;
            }
            Dictionary<long, GeoPolygons> dicOID_GeoPoylgons = new Dictionary<long, GeoPolygons>();
            Dictionary<long, Record> dicOID_att = new Dictionary<long, Record>();
            Dictionary<long, RegInfo> dicOID_Info = new Dictionary<long, RegInfo>();
            Dictionary<long, string> dicOID_Dwdm = new Dictionary<long, string>();

            List<long> lstHandleTbOid = new List<long>();

            long oid = 0;
            IGeometry pGeom = null;

            DebugTool.yDebugStrTime("获取多区  MoveFirst...");
            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())//以范围作为最终的判断基准
            {
                oid = pRecordSet.CurrentID;
                if (oid <= 0)
                {
                    continue;
                }
                pGeom = pRecordSet.Geometry;
                if (pGeom == null)
                {
                    continue;
                }

                if (pGeom is GeoPolygons)
                {
                    GeoPolygons geoPolygons = pGeom as GeoPolygons;
                    Record pRecord = new Record();
                    // The attributes are cloned because the record set is disposed before the
                    // parts are written.
                    pRecord = pRecordSet.Att.Clone();
                    string strDwdm = pRecord.GetFldToStr("座落单位代码");
                    RegInfo info = pRecordSet.Info as RegInfo;
                    dicOID_Dwdm.Add(oid, strDwdm);
                    dicOID_GeoPoylgons.Add(oid, geoPolygons);
                    dicOID_Info.Add(oid, info);
                    dicOID_att.Add(oid, pRecord);
                    lstHandleTbOid.Add(oid);
                }
            }
            DebugTool.yDebugStrTime("获取多区  End...");
            pQueryDef.Dispose();
            pRecordSet.Detach();
            pRecordSet.Dispose();

            if (lstHandleTbOid.Count > 0)
            {
                //获取字段编号
                Fields fldsdltb = sfclsDltb.Fields;
                int nmpAareFldno = BaseFldOper.bridadorGetFieldNo(fldsdltb, "mpArea");
                int nmpperiFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "mpPerimeter");
                int nTbbhFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "标识码");
                int nTbbhFldNo1 = BaseFldOper.bridadorGetFieldNo(fldsdltb, "图斑编号");
                int nTbmjFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "图斑面积");
                int nkctbmjFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "扣除地类面积");
                int nkctbmjxsFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "扣除地类系数");
                int ntbdlmjFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "图斑地类面积");

                // Checked before anything is deleted, so a class lacking one of these fields keeps
                // its records; mpPerimeter is optional and handled below.
                if (!(nmpAareFldno >= 0 && nTbbhFldNo >= 0 && nTbbhFldNo1 >= 0 && nTbmjFldNo >= 0 && nkctbmjFldNo >= 0 && ntbdlmjFldNo >= 0))
                {
                    return 0;
                }

                string strTbbh = "";
                string strTbmj = "";
                string strkctbmjxs = "";

                double dblTbbh = 0;
                double dblTbmj = 0;
                double dblkctbmjxs = 0;
                double dblkctbmj = 0;
                double dblTbdlmj = 0;

                Dictionary<int, double> dicRing_Area = new Dictionary<int, double>();//一个面的多环
                Dictionary<int, double> dicRing_BalancedArea = new Dictionary<int, double>();

                SurveyAlter.BaseDistributeNum distributeNum = new SurveyAlter.BaseDistributeNum();

                // All originals are deleted before the batch starts, and the parts are appended
                // inside the batch.
                foreach (long key in dicOID_GeoPoylgons.Keys)//删除多区
                {
                    sfclsDltb.Delete(key);
                }
                DebugTool.yDebugStrTime("分解多区  DeleteEnd...");
                sfclsDltb.BeginBatch(BatchType.catInsertUpdateDeleteBatch);

                //保存
                foreach (KeyValuePair<long, GeoPolygons> kvp in dicOID_GeoPoylgons)//一个多区进行处理
                {
                    dicRing_Area.Clear();
                    GeoPolygons pGeoPolygons = kvp.Value;
                    if (pGeoPolygons == null)
                    {
                        continue;
                    }
                    Record pRecord = dicOID_att[kvp.Key];
                    RegInfo info = dicOID_Info[kvp.Key];
                    string strDwdm = dicOID_Dwdm[kvp.Key];

                    //获取面积信息
                    strTbbh = pRecord.GetFldToStr(nmpAareFldno);
                    // strTbbh and dblTbbh here receive mpArea, the geometric area of the whole
                    // multipart feature, which is the divisor when 图斑面积 is shared among its parts.
                    strTbmj = pRecord.GetFldToStr(nTbmjFldNo);
                    strkctbmjxs = pRecord.GetFldToStr(nkctbmjxsFldNo);

                    double.TryParse(strTbbh, out dblTbbh);
                    double.TryParse(strTbmj, out dblTbmj);
                    double.TryParse(strkctbmjxs, out dblkctbmjxs);

                    // A coefficient of 1 or more is read as a percentage: 15 becomes 0.15, while
                    // 0.15 is used as it is.
                    if (dblkctbmjxs >= 1)     //100  为数据兼容
                        dblkctbmjxs = dblkctbmjxs / 100;

                    //计算图形

                    dicRing_BalancedArea.Clear();

                    // 图斑面积 is rounded to two decimals first, so the balancing target matches the
                    // two-decimal shares.
                    dblTbmj = Math.Round(dblTbmj, 2);

                    int nCount = pGeoPolygons.Count;
                    for (int j = 0; j < nCount; j++)
                    {
                        GeoPolygon pGeopolygon = pGeoPolygons[j];
                        double nRingArea = pGeopolygon.CalArea();
                        dicRing_Area.Add(j, nRingArea);

                        // A part's share is its area times 图斑面积 divided by mpArea, rounded to
                        // 0.01. With 图斑面积 10.00, mpArea 3 and three parts of area 1, every share
                        // is 3.33 and the sum is 9.99, which BalanceTbmj then corrects.
                        dicRing_BalancedArea.Add(j, System.Math.Round(nRingArea * dblTbmj / dblTbbh, 2));
                    }

                    // BalanceTbmj reorders the dictionary by value but the keys stay the part
                    // indexes, so dicRing_BalancedArea[j] below still finds part j; in the example
                    // above the first part becomes 3.34.
                    BalanceTbmj(dblTbmj, ref dicRing_BalancedArea);



                    for (int j = 0; j < nCount; j++)
                    {
                        //计算相关属性值
                        string strTbbh1;
                        // Every part, the first included, gets a new 标识码, so no part keeps the
                        // original's identifiers.
                        strTbbh1 = distributeNum.DistributeBSM("地类图斑");

                        string strTbbh2 = distributeNum.DistributeTbbh(strDwdm, "座落单位代码");

                        GeoPolygon pGeopolygon1 = pGeoPolygons[j];
                        dblTbmj = dicRing_BalancedArea[j];
                        // Deduction and land-class areas follow the part's share: 3.34 with
                        // coefficient 0.15 gives 0.501, rounded to a deduction of 0.50, and a
                        // land-class area of 2.84.
                        dblkctbmj = Math.Round(dblTbmj * dblkctbmjxs, 2);
                        dblTbdlmj = dblTbmj - dblkctbmj;

                        pRecord.SetValue(nmpAareFldno, dicRing_Area[j]);
                        if (nmpperiFldNo >= 0)
                        {
                            //只有当属性表存在“图斑周长”字段时才赋值
                            double dblZC = pGeopolygon1.CalPerimeter();
                            pRecord.SetValue("mpPerimeter", dblZC);
                        }
                        pRecord.SetValue(nTbbhFldNo1, strTbbh2);
                        pRecord.SetValue(nTbbhFldNo, strTbbh1);
                        pRecord.SetValue(nTbmjFldNo, dblTbmj);
                        pRecord.SetValue(nkctbmjFldNo, dblkctbmj);
                        pRecord.SetValue(ntbdlmjFldNo, dblTbdlmj);

                        // The same cloned record is reused for every part, so fields not set above
                        // carry the original's values.
                        sfclsDltb.Append(pGeopolygon1, pRecord, info);
                    }
                }
                sfclsDltb.EndBatch();
                distributeNum.FreeObj();
                DebugTool.yDebugStrTime("分解多区  AppendEnd...");
            }
            return 1;
        }

        /// <summary>
        /// 处理地类图斑多区
        /// </summary>
        private int go_ResolveDltbMutliPoly(SFeatureCls sfclsDltb, SFeatureCls sfclsXzdw, SFeatureCls sfclsLxdw)
        {
            // Second-survey counterpart of go_ResolveDltbMutliPoly3, used by both build paths,
            // which numbers the parts itself. 图斑编号 continues from the highest number in the part's
            // 12-character 座落单位代码 group and 标识码 from the highest 标识码 across all three layers.
            // oldTbbh keeps the original 图斑编号 so BalanceTdmj can find the line and point features
            // that referred to it. Returns 1 after balancing; 0 for a null class, missing field,
            // no records or no multipart record.
            if (sfclsDltb == null)
            {
                return 0;
            }

            //获取字段编号
            Fields fldsdltb = sfclsDltb.Fields;
            int nmpAareFldno = BaseFldOper.bridadorGetFieldNo(fldsdltb, "mpArea");
            int nmpperiFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "mpPerimeter");
            int nTbbhFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "标识码");
            int nTbbhFldNo1 = BaseFldOper.bridadorGetFieldNo(fldsdltb, "图斑编号");
            int nDwdmFldNodlTb = BaseFldOper.bridadorGetFieldNo(fldsdltb, "座落单位代码");

            int nTbmjFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "图斑面积");
            int noldTbbhFldNo = BaseFldOper.bridadorGetFieldNo(fldsdltb, "oldTbbh");

            // oldTbbh is required because BalanceTdmj matches line and point features through it;
            // the build paths add the field before calling.
            if (!(nmpAareFldno >= 0 && nTbbhFldNo >= 0 && nTbbhFldNo1 >= 0 && nTbmjFldNo >= 0 && nDwdmFldNodlTb >= 0) || noldTbbhFldNo < 0)
            {
                return 0;
            }

            //获取所有多区
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = (SetCursorType)593;
            RecordSet pRecordSet = sfclsDltb.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                pQueryDef.Dispose();
                return 0;
            }

            Dictionary<long, Record> dicOID_att = new Dictionary<long, Record>();
            Dictionary<long, GeoPolygons> dicOID_GeoPoylgons = new Dictionary<long, GeoPolygons>();
            Dictionary<long, RegInfo> dicOID_Info = new Dictionary<long, RegInfo>();
            long oid = 0;
            IGeometry pGeom = null;

            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())//以范围作为最终的判断基准
            {
                oid = pRecordSet.CurrentID;
                if (oid <= 0)
                {
                    continue;
                }
                pGeom = pRecordSet.Geometry;
                if (pGeom == null)
                {
                    continue;
                }

                if (pGeom is GeoPolygons)
                {
                    GeoPolygons geoPolygons = pGeom as GeoPolygons;
                    Record pRecord = new Record();
                    // Cloned so the attributes survive disposing the record set.
                    pRecord = pRecordSet.Att.Clone();

                    dicOID_att.Add(oid, pRecord);
                    dicOID_GeoPoylgons.Add(oid, geoPolygons);
                    dicOID_Info.Add(oid, pRecordSet.Info as RegInfo);
                }
            }
            pQueryDef.Dispose();
            pRecordSet.Dispose();

            if (dicOID_att.Count <= 0)
            {
                DebugTool.yDebugStrTime("不存在多区...");
                return 0;
            }
            DebugTool.yDebugStrTime("存在多区...");

            // Both maxima are read before the multipart originals are deleted, so the originals'
            // 图斑编号 and 标识码 values count toward them.
            Dictionary<string, long> dicDwdm_MaxTbbhDLTB = GetDLTBMaxTBBH(sfclsDltb);
            long nMaxID_Dltb0 = GetMaxBSM(sfclsDltb);
            long nMaxID_xzdw0 = GetMaxBSM(sfclsXzdw);
            long nMaxID_lxdw0 = GetMaxBSM(sfclsLxdw);

            long nMaxID0 = 0;

            // New 标识码 values continue above the largest of the three layers: with maxima 5000,
            // 7000 and 6500 the first part gets 7001. A null layer counts as 0.
            if (nMaxID_Dltb0 > nMaxID0) nMaxID0 = nMaxID_Dltb0;
            if (nMaxID_xzdw0 > nMaxID0) nMaxID0 = nMaxID_xzdw0;
            if (nMaxID_lxdw0 > nMaxID0) nMaxID0 = nMaxID_lxdw0;

            string strArea = "";
            string strDwdm = "";
            string strDwdm1 = "";
            string strTbbh = "";
            string strTbmj = "";

            double dblArea = 0;
            double dblTbmj = 0;

            Dictionary<int, double> dicRing_BalancedArea = new Dictionary<int, double>();
            Dictionary<int, double> dicRing_Area = new Dictionary<int, double>();//一个面的多环
            Dictionary<int, long> dicRing_NewTbbh = new Dictionary<int, long>();
            List<long> lstHandleTbOid = new List<long>();

            foreach (KeyValuePair<long, GeoPolygons> kvp in dicOID_GeoPoylgons)//删除多区
            {
                sfclsDltb.Delete(kvp.Key);
            }

            //保存
            sfclsDltb.BeginBatch(BatchType.catInsertUpdateDeleteBatch);

            foreach (KeyValuePair<long, GeoPolygons> kvp in dicOID_GeoPoylgons)//一个多区进行处理
            {
                dicRing_Area.Clear();
                dicRing_BalancedArea.Clear();
                dicRing_NewTbbh.Clear();
                dblTbmj = 0;

                GeoPolygons pGeoPolygons = kvp.Value;
                if (pGeoPolygons == null)
                {
                    continue;
                }
                Record pRecord = dicOID_att[kvp.Key];
                RegInfo info = dicOID_Info[kvp.Key];

                //获取面积信息
                strArea = pRecord.GetFldToStr(nmpAareFldno);
                strDwdm = pRecord.GetFldToStr(nDwdmFldNodlTb);
                strTbbh = pRecord.GetFldToStr(nTbbhFldNo1);
                strDwdm1 = strDwdm;
                // Groups by the first 12 characters of 座落单位代码, the same key that GetDLTBMaxTBBH
                // builds.
                if (strDwdm1.Length >= 12)
                {
                    strDwdm1 = strDwdm1.Substring(0, 12);
                }
                strTbmj = pRecord.GetFldToStr(nTbmjFldNo);

                double.TryParse(strArea, out dblArea);
                double.TryParse(strTbmj, out dblTbmj);

                int nCount = pGeoPolygons.Count;
                for (int j = 0; j < nCount; j++)
                {
                    GeoPolygon pGeopolygon = pGeoPolygons[j];
                    double nRingArea = pGeopolygon.CalArea();
                    dicRing_Area.Add(j, nRingArea);
                    // Same share formula as in the third-survey method, with mpArea as the
                    // divisor.
                    dicRing_BalancedArea.Add(j, System.Math.Round(nRingArea * dblTbmj / dblArea, 2));
                    // Each part takes the next 图斑编号 in its group. If the group's highest is 120, a
                    // record with three parts yields 121, 122 and 123, and the group maximum is
                    // left at 123 for the next record.
                    dicDwdm_MaxTbbhDLTB[strDwdm1] = dicDwdm_MaxTbbhDLTB[strDwdm1] + 1;
                    dicRing_NewTbbh.Add(j, dicDwdm_MaxTbbhDLTB[strDwdm1]);
                }

                BalanceTbmj(dblTbmj, ref dicRing_BalancedArea);

                for (int j = 0; j < nCount; j++)
                {
                    GeoPolygon pGeopolygon = pGeoPolygons[j];
                    dblTbmj = dicRing_BalancedArea[j];

                    pRecord.SetValue(nmpAareFldno, dicRing_Area[j]);
                    if (nmpperiFldNo >= 0)
                    {
                        //只有当属性表存在“图斑周长”字段时才赋值
                        double dblZC = pGeopolygon.CalPerimeter();
                        pRecord.SetValue("mpPerimeter", dblZC);
                    }

                    //计算相关属性值
                    nMaxID0++;
                    // 图斑编号 gets the new group number, oldTbbh the number of the record that was
                    // split, and 标识码 the next global value.
                    pRecord.SetValue(nTbbhFldNo1, dicRing_NewTbbh[j]);
                    pRecord.SetValue(noldTbbhFldNo, strTbbh);
                    pRecord.SetValue(nTbbhFldNo, nMaxID0.ToString());
                    pRecord.SetValue(nTbmjFldNo, dblTbmj);
                    // The new record IDs are collected so that BalanceTdmj touches only the parts
                    // created here.
                    long nNewRecordOid = sfclsDltb.Append(pGeopolygon, pRecord, info);

                    lstHandleTbOid.Add(nNewRecordOid);
                }
            }
            sfclsDltb.EndBatch();

            // Recomputes line, point and deduction areas for the new parts and points the line and
            // point features at the new 图斑编号 values.
            BalanceTdmj(sfclsDltb, sfclsXzdw, sfclsLxdw, lstHandleTbOid);

            return 1;
        }

        /// <summary>
        /// 汇总统计二级分类表格
        /// </summary>
        private void StatEjflTbl(object obj)
        {
            // Runs on a worker thread. It loads the second-survey layers into the SQLite result
            // database, runs the stat SQL scripts, balances with CBalanceOperED and fills
            // NCTDLY_EJFL. It then exports the rows of NCTDLY_EJFL_ZG2 through the 二调分类面积汇总表.frx
            // report to 二调分类面积汇总表.xlsx beside the database. m_strEjflExcel is cleared first and
            // set only if that file exists at the end, so every early return reads as failure.
            m_strEjflExcel = "";
            object[] objArr = obj as object[];

            if (objArr == null || objArr.Length != 4)
            {
                return;
            }
            string strDltbUrl = objArr[0] as string;
            string strXzdwUrl = objArr[1] as string;
            string strLxdwUrl = objArr[2] as string;
            string strPhDb = objArr[3] as string;

            // Only 地类图斑 and the database are required; the line and point layers are loaded only
            // when their URLs are given.
            if (string.IsNullOrWhiteSpace(strDltbUrl) || string.IsNullOrWhiteSpace(strPhDb))
            {
                return;
            }
            if (!File.Exists(strPhDb))
            {
                return;
            }
           
            string sqlitConStr = "data source=" + strPhDb;
            SFeatureCls sfclsDltb = new SFeatureCls();
            SFeatureCls sfclsXzdw = null;
            SFeatureCls sfclsLxdw = null;
            GeoSqlite3Ex geoSqlite3 = null;
            SQLiteConnection conn = null;

            try
            {
                if (!sfclsDltb.Open(strDltbUrl))
                {
                    return;
                }

                // The connection stays open across all steps and is closed in the finally block;
                // if it fails to open, the method ends without output.
                conn = new SQLiteConnection(sqlitConStr);//打开数据库连接
                try
                {
                    conn.Open();
                }
                catch (SystemException)  //打开图斑数据出错
                {
                    return;
                }
                geoSqlite3 = new GeoSqlite3Ex(conn);
                // Each layer becomes a table named after its Chinese layer name; the same three
                // names also pick three of the SQL scripts below.
                if (!geoSqlite3.ToGeoSqlite4(sfclsDltb, "地类图斑", null, null, false, true))
                {
                    return;
                }
                if (!string.IsNullOrWhiteSpace(strXzdwUrl))
                {
                    sfclsXzdw = new SFeatureCls();
                  
                    if (!sfclsXzdw.Open(strXzdwUrl))
                    {
                        return;
                    }

                    if (!geoSqlite3.ToGeoSqlite4(sfclsXzdw, "线状地物", null, null, false, true))
                        {
                        return;
                    }
                   
                }

                if (!string.IsNullOrWhiteSpace(strLxdwUrl))
                {
                    sfclsLxdw = new SFeatureCls();
                   
                    if (!sfclsLxdw.Open(strLxdwUrl))
                    {
                        return;
                    }

                    if (!geoSqlite3.ToGeoSqlite4(sfclsLxdw, "零星地物", null, null, false, true))
                    {
                        return;
                    }
                }
                //统计年初二调分类面积汇总表
                CompNdChge.ExecuteMultiSql(GetSql("STATDATANEW"), conn);
                // The scripts run in this fixed order. STATDATANEW and STATDATAEx are also the
                // table names later passed to BalanceLandUseEx.
                CompNdChge.ExecuteMultiSql(GetSql("地类图斑"), conn);
                CompNdChge.ExecuteMultiSql(GetSql("线状地物"), conn);
                CompNdChge.ExecuteMultiSql(GetSql("零星地物"), conn);
                CompNdChge.ExecuteMultiSql(GetSql("STATDATAEx_P"), conn);
                CompNdChge.ExecuteMultiSql(GetSql("STATDATAEx_G"), conn);
                CompNdChge.ExecuteMultiSql(GetSql("STATDATAMidEx_G"), conn);

                //检索各字段组合表格
                string strPath = BaseOperate.GetMainConfigPath();
                //进行汇总统计
                StatPara para = new StatPara();
                {
                    // Decimal counts of 2, 0 and 2 and two connection strings configure the
                    // balancing run: the SQLite result database as the target and the current
                    // project connection as the other.
                    para.LPointLenPM = 2;
                    para.LPointLenMU = 0;
                    para.LPointLenGQ = 2;
                    para.StatDbType = StatDbType.StatDbTypeSqlite4;
                    para.StrConnectionDes = sqlitConStr;
                    para.Statzorq = StatZorQ.StatZorQ_TDLY;
                    para.StrMainPath = strPath;
                    para.StrConnectionOther = BaseGlobalOper.bridadorGetCurConnectionStr();
                }
                CBalanceOperED operBalance = new CBalanceOperED();
                operBalance.BalanceLandUseEx("STATDATANEW", "STATDATAEx", para);
                // Connections held by para are closed before the next script runs on conn.
                para.CloseConnections();

                //汇总年初二调土地利用现状面积汇总统计表
                CompNdChge.ExecuteMultiSql(GetSql("NCTDLY_EJFL"), conn);

                //输出年初二调土地利用现状面积汇总统计表
                string strMdbUrl = string.Format("{0}\\CommSurvey\\Template\\{1}", strPath , "二调分类面积汇总表.frx");
                // The workbook is written next to the result database under a fixed name, so an
                // earlier export is deleted first.
                string strEjflExcel = strPhDb.Substring(0, strPhDb.LastIndexOf("\\")) + "\\二调分类面积汇总表.xlsx";
                if (File.Exists(strEjflExcel))
                {
                    File.Delete(strEjflExcel);
                }
                DataTable tbl = CommApi.GetDataTable(conn, string.Format("select * from NCTDLY_EJFL_ZG2"));
                // With no rows nothing is exported, and m_strEjflExcel stays empty.
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    // Progress and print dialogs are switched off so the export opens no window
                    // from the worker thread.
                    FastReport.EnvironmentSettings envSetting = new FastReport.EnvironmentSettings();
                    envSetting.ReportSettings.ShowProgress = false;
                    FastReport.Report rep = new FastReport.Report();
                    rep.PrintSettings.ShowDialog = false;
                    try
                    {
                        rep.Load(strMdbUrl);
                        rep.SetParameterValue("Xzqdm", "");
                        rep.SetParameterValue("Xzqmc", "");
                        // Region code and name are left blank; the write date uses yyyy-MM-dd and
                        // the area unit is 公顷.
                        rep.SetParameterValue("WriteTime", System.DateTime.Now.ToString("yyyy-MM-dd"));
                        rep.SetParameterValue("AreaUnit", "公顷");
                        // RegisterData makes the rows available to the report under the name
                        // table.
                        tbl.TableName = "table";
                        DataSet ds = new DataSet();
                        ds.Tables.Add(tbl);
                        rep.RegisterData(ds);
                        rep.Prepare();
                        FastReport.Export.ExportBase exp = new FastReport.Export.OoXML.Excel2007Export();
                        rep.Export(exp, strEjflExcel);
                        exp.Dispose();
                    }
                    catch (SystemException ex)
                    {
                        // Report errors are only logged; the file check below then decides
                        // success.
                        DebugTool.yDebugStrTime(ex.Message);
                    }
                    finally
                    {
                        rep.Dispose();
                    }
                }

                if (File.Exists(strEjflExcel))
                {
                    this.m_strEjflExcel = strEjflExcel;
                }
            }
            finally
            {
                sfclsDltb.Close();
                sfclsDltb.Dispose();
                if (sfclsXzdw != null)
                {
                    sfclsXzdw.Close();
                    sfclsXzdw.Dispose();
                }
                if (sfclsLxdw!=null)
                {
                    sfclsLxdw.Close();
                    sfclsLxdw.Dispose();
                }

                if (geoSqlite3 != null)
                {
                    geoSqlite3.Close();
                }
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 果获取配置表中的SQL语句
        /// </summary>
        /// <param name="strSqlName">SQL名</param>
        /// <returns>SQL语句集合</returns>
        private List<string> GetSql(string strSqlName)
        {
            // Reads Template\Stat\<name>.txt under the main config path, joins its lines with
            // spaces and splits the result at semicolons. A file with the lines a; and b; becomes
            // "a; b; " and then "a", " b" and " ". Returns null when the file is missing.
            List<string> lstSql = new List<string>();
            string strMainDirPath = BaseOperate.GetMainConfigPath();
            string strSqlTemPath = string.Format(@"{0}\CommSurvey\Template\Stat\{1}.txt", strMainDirPath, strSqlName);
            if (!File.Exists(strSqlTemPath))
                return null;

            string strSqlline = "";

            string strSqlCombine = "";
            // Read with the system default code page.
            StreamReader sqlReader = new StreamReader(strSqlTemPath, System.Text.Encoding.Default);
            while (sqlReader.Peek() > -1)
            {
                strSqlline = sqlReader.ReadLine();

                strSqlCombine += strSqlline + " ";
            }

            lstSql = strSqlCombine.Split(';').ToList();
            return lstSql;
        }

        /// <summary>
        /// 面积平差
        /// </summary>
        private void BalanceTbmj(double dTbmj, ref Dictionary<int, double> dic)
        {
            // Shifts two-decimal part shares in steps of 0.01 until they sum to dTbmj within
            // 0.001. The gap becomes a count of 0.01 units; each share gets an equal number of
            // units, and the largest shares get one extra each for the remainder; shares of 0.001
            // or less get nothing. Target 10.00 with shares 3.33, 3.33, 3.33 has a gap of one
            // unit, so the result is 3.34, 3.33, 3.33.
            if (dic==null)
                return;

            int nCount = dic.Count;
            if (nCount <= 0)
                return;

            double dblTemp = 0;
            //获取总和
            double dblSum = 0;
            //偏移单位及容差
            double dblUnit = System.Math.Pow(0.1, 2);
            double dblTol = System.Math.Pow(0.1, 3);
            foreach (KeyValuePair<int, double> kvp in dic)
            {
                dblSum+= kvp.Value;
            }
            //获取差
            double dblCur = dTbmj - dblSum;

            //偏移单位
            double dblCutVal = 0;
            // The sign of the gap sets the direction: a sum above the target makes every step
            // -0.01.
            if (dblCur >= 0)
            {
                dblCutVal = dblUnit;
            }
            else
            {
                dblCutVal = -dblUnit;
            }

            if (System.Math.Abs(dblCur) < dblTol)
                return;

            //按值进行排序
            SortValue(ref dic);

            // Keys are taken in the order SortValue re-added them, largest share first, so the
            // remainder units go to the largest parts.
            List<int> lstKeys = new List<int>(dic.Keys);
            // Rounding absorbs floating error in the division, so a gap near 0.03 still counts as
            // 3 units.
            long l = (long)Math.Round(System.Math.Abs(dblCur) / dblUnit);

            // With 7 units over 3 parts, n is 2 and nN is 1: the largest part moves 3 units and
            // the other two move 2 each.
            long n = l / nCount;//均摊数
            long nN = l % nCount;//额外的余数均摊

            for (int i = 0; i < nCount; i++)
            {
                dblTemp = dic[lstKeys[i]];

                if (dblTemp > dblTol)
                {
                    if (i < nN)
                    {
                        dblTemp = dblTemp + (n + 1) * dblCutVal;
                        dic[lstKeys[i]] = dblTemp;
                        dblCur -= (n + 1) * dblCutVal;
                        // Stops once the gap is under the tolerance, leaving the remaining parts
                        // unchanged.
                        if (System.Math.Abs(dblCur) < dblTol)
                        {
                            return;
                        }
                    }
                    else
                    {
                        dblTemp = dblTemp + n * dblCutVal;
                        dic[lstKeys[i]] = dblTemp;
                        dblCur -= n * dblCutVal;
                        if (System.Math.Abs(dblCur) < dblTol)
                        {
                            return;
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// 面积平差
        /// </summary>
        private void BalanceTdmj(SFeatureCls sfclsDltb, SFeatureCls sfclsXzdw, SFeatureCls sfclsLxdw, List<long> lstHandleTbOid)
        {
            // For each new 地类图斑 part in lstHandleTbOid, finds the intersecting line and point
            // features that still refer to the split record by 座落单位代码 and oldTbbh, and sums their
            // areas. It then recomputes 扣除地类面积 and 图斑地类面积 and writes them back. Afterwards it
            // batch-updates 扣除图斑编号1/2 of line features and 座落图斑编号 of point features to the new
            // 图斑编号 of the part each matched. A missing 地类图斑 field ends the method unchanged.
            if (sfclsDltb == null || lstHandleTbOid == null)
                return;

            int nCount = lstHandleTbOid.Count;
            if (nCount <= 0)
                return;

            int nTbbhFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑编号");
            int nDwdmFldNodlTb = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "座落单位代码");
            int nTbmjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑面积");

            int nkctbmjxsFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "扣除地类系数");
            int nxzmjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "线状地物面积");
            int nlxmjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "零星地物面积");
            int nkctbmjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "扣除地类面积");
            int ntbdlmjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑地类面积");

            int noldTbbhFldNo = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "oldTbbh");

            if (!(nTbbhFldNo >= 0 && nDwdmFldNodlTb >= 0 && noldTbbhFldNo >= 0 && nTbmjFldNo >= 0 && nkctbmjxsFldNo >= 0 && nxzmjFldNo >= 0 && nlxmjFldNo >= 0 && nkctbmjFldNo >= 0) || ntbdlmjFldNo < 0)
            {
                return;
            }

            int nXzdw_lxFldNo = 0;
            int nXzdw_bsFldNo = 0;
            int nXzdw_lxFldNo1 = 0;
            int nXzdw_bsFldNo1 = 0;
            int nXzdw_mjFldNo = 0;
            int nXzdw_bl = 0;

            // Field numbers default to 0 and are looked up only for layers that are present.
            if (sfclsXzdw!=null)
            {
                nXzdw_lxFldNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "扣除图斑座落代码1");
                nXzdw_bsFldNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "扣除图斑编号1");
                nXzdw_lxFldNo1 = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "扣除图斑座落代码2");
                nXzdw_bsFldNo1 = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "扣除图斑编号2");
                nXzdw_mjFldNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "线状地物面积");
                nXzdw_bl = BaseFldOper.bridadorGetFieldNo(sfclsXzdw, "扣除比例");
            }

            int nLxdw_dw = 0;
            int nLxdw_bs = 0;
            int nLxdw_mjFld = 0;
            if (sfclsLxdw!=null)
            {
                nLxdw_dw = BaseFldOper.bridadorGetFieldNo(sfclsLxdw, "座落单位代码");
                nLxdw_bs = BaseFldOper.bridadorGetFieldNo(sfclsLxdw, "座落图斑编号");
                nLxdw_mjFld = BaseFldOper.bridadorGetFieldNo(sfclsLxdw, "零星地物面积");
            } 


            //遍历图斑获取相关数据
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = (SetCursorType)593;
            
            RecordSet pRecordSet = sfclsDltb.Select(queryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                queryDef.Dispose();
                return;
            }

            QueryDef queryDefXzdw = new QueryDef();
            queryDefXzdw.CursorType = SetCursorType.catReadOnly | SetCursorType.catNoEmpty;

            QueryDef queryDefLxdw = new QueryDef();
            queryDefLxdw.CursorType = (SetCursorType)593;

            long oid = 0;
            IGeometry pGeom = null;
            Record pRecord = null;
            Record pRecordXzdw = null;
            Record pRecordLxdw = null;

            string strDwdm = "";
            string strTbbh = "";
            string strOldTbbh = "";
            string strTbmj = "";
            string strkctbmjxs = "";

            string strDwdmXzdw = "";
            string strTbbhXzdw = "";
            string strDwdmXzdw1 = "";
            string strTbbhXzdw1 = "";
            string strTblXzdw = "";
            string strTbmjXzdw = "";
            double dblTblXzdw = 0;
            double dblTbmjXzdw = 0;

            string strDwdmLxdw = "";
            string strTbbhLxdw = "";
            string strTbmjLxdw = "";
            double dblTbmjLxdw = 0;

            double dblTbmj = 0;
            double dblmjxz = 0;
            double dblmjlx = 0;
            double dblkctbmjxs = 0;
            double dblkctbmj = 0;
            double dbltbdlmj = 0;

            Dictionary<long, string> dicXzdw_Tbbh1 = new Dictionary<long, string>();
            Dictionary<long, string> dicXzdw_Tbbh2 = new Dictionary<long, string>();
            Dictionary<long, string> dicLxdw_Tbbh = new Dictionary<long, string>();

            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())
            {
                dblTbmj = 0;
                dblmjxz = 0;
                dblmjlx = 0;
                dblkctbmjxs = 0;
                dblkctbmj = 0;
                dbltbdlmj = 0;

                oid = pRecordSet.CurrentID;
                // Only parts created by the splitting are recomputed.
                if (!lstHandleTbOid.Contains(oid))
                {
                    continue;
                }

                pGeom = pRecordSet.Geometry;
                pRecord = pRecordSet.Att;
                strDwdm = pRecord.GetFldToStr(nDwdmFldNodlTb);
                // strTbbh is the part's new 图斑编号 and strOldTbbh the number of the record it came
                // from; line and point features still carry the old one.
                strTbbh = pRecord.GetFldToStr(nTbbhFldNo);
                strOldTbbh = pRecord.GetFldToStr(noldTbbhFldNo);
                strTbmj = pRecord.GetFldToStr(nTbmjFldNo);
                strkctbmjxs = pRecord.GetFldToStr(nkctbmjxsFldNo);

                double.TryParse(strTbmj, out dblTbmj);
                double.TryParse(strkctbmjxs, out dblkctbmjxs);

                //获取线状地物面积
                if (sfclsXzdw != null)
                {
                    // Candidates come from a spatial intersection with the part and are then
                    // filtered by the attribute references below.
                    queryDefXzdw.SetSpatial(pGeom, SpaQueryMode.catIntersection);
                    RecordSet pRecordSetXzdw = sfclsXzdw.Select(queryDefXzdw);
                    if (pRecordSetXzdw != null && pRecordSetXzdw.Count > 0)
                    {
                        for (bool bResXzdw = pRecordSetXzdw.MoveFirst(); bResXzdw && !pRecordSetXzdw.IsBOF && !pRecordSetXzdw.IsEOF; bResXzdw = pRecordSetXzdw.MoveNext())
                        {
                            pRecordXzdw = pRecordSetXzdw.Att;
                            strDwdmXzdw = pRecordXzdw.GetFldToStr(nXzdw_lxFldNo);
                            strTbbhXzdw = pRecordXzdw.GetFldToStr(nXzdw_bsFldNo);
                            strDwdmXzdw1 = pRecordXzdw.GetFldToStr(nXzdw_lxFldNo1);
                            strTbbhXzdw1 = pRecordXzdw.GetFldToStr(nXzdw_bsFldNo1);
                            strTbmjXzdw = pRecordXzdw.GetFldToStr(nXzdw_mjFldNo);
                            strTblXzdw = pRecordXzdw.GetFldToStr(nXzdw_bl);
                            double.TryParse(strTbmjXzdw, out dblTbmjXzdw);
                            double.TryParse(strTblXzdw, out dblTblXzdw);
                            // Side 1 of a line feature: at a deduction ratio of 0.5 the part takes
                            // the lower half from xcDotOut, otherwise the full area. An area of
                            // 0.35 at ratio 0.5 gives 0.17.
                            if (strDwdm == strDwdmXzdw && strOldTbbh == strTbbhXzdw)
                            {
                                if (dblTblXzdw >= (0.5 - 0.000001) && dblTblXzdw <= (0.5 + 0.000001))
                                {
                                    double dblRing = xcDotOut(dblTbmjXzdw, 2, 0);
                                    dblmjxz += dblRing;
                                }
                                else
                                    dblmjxz += dblTbmjXzdw;

                                // The first part that claims a line feature keeps it; that part's
                                // new 图斑编号 is written to 扣除图斑编号1 after the loop.
                                if (!dicXzdw_Tbbh1.ContainsKey(pRecordSetXzdw.CurrentID))
                                {
                                    dicXzdw_Tbbh1.Add(pRecordSetXzdw.CurrentID, strTbbh);
                                }
                            }
                            // Side 2 takes the upper half, 0.18 for the same 0.35, so the two
                            // halves add up to the full area. A ratio of 1 gives side 2 nothing,
                            // and continue moves on to the next feature.
                            if (strDwdm == strDwdmXzdw1 && strOldTbbh == strTbbhXzdw1)
                            {
                                double dblx = 0;
                                if (dblTblXzdw >= (1 - 0.000001) && dblTblXzdw <= (1 + 0.000001))
                                {
                                    continue;
                                }

                                dblx = xcDotOut(dblTbmjXzdw, 2, 1);
                                dblmjxz += dblx;

                                if (!dicXzdw_Tbbh2.ContainsKey(pRecordSetXzdw.CurrentID))
                                {
                                    dicXzdw_Tbbh2.Add(pRecordSetXzdw.CurrentID, strTbbh);
                                }
                            }
                        }
                        pRecordSetXzdw.Detach();
                        pRecordSetXzdw.Dispose();
                    }
                }

                //判断其是否和零星地物有交集
                if (sfclsLxdw != null)
                {
                    queryDefLxdw.SetSpatial(pGeom, SpaQueryMode.catIntersection);
                    RecordSet pRecordSetLxdw = sfclsLxdw.Select(queryDefLxdw);
                    if (pRecordSetLxdw != null && pRecordSetLxdw.Count > 0)
                    {
                        for (bool bResLxdw = pRecordSetLxdw.MoveFirst(); bResLxdw && !pRecordSetLxdw.IsBOF && !pRecordSetLxdw.IsEOF; bResLxdw = pRecordSetLxdw.MoveNext())
                        {
                            pRecordLxdw = pRecordSetLxdw.Att;
                            strDwdmLxdw = pRecordLxdw.GetFldToStr(nLxdw_dw);
                            strTbbhLxdw = pRecordLxdw.GetFldToStr(nLxdw_bs);
                            strTbmjLxdw = pRecordLxdw.GetFldToStr(nLxdw_mjFld);
                            double.TryParse(strTbmjLxdw, out dblTbmjLxdw);
                            // A point feature counts in full toward the part whose old number it
                            // references.
                            if (strDwdm == strDwdmLxdw && strOldTbbh == strTbbhLxdw)
                            {
                                dblmjlx += dblTbmjLxdw;
                                if (!dicLxdw_Tbbh.ContainsKey(pRecordSetLxdw.CurrentID))
                                {
                                    dicLxdw_Tbbh.Add(pRecordSetLxdw.CurrentID, strTbbh);
                                }
                            }
                        }
                        pRecordSetLxdw.Detach();
                        pRecordSetLxdw.Dispose();
                    }
                }

                //获取扣除地类面积
                if (dblkctbmjxs >= 1)
                {
                    //扣除系数按百分数存储时作兼容
                    dblkctbmj = (dblTbmj - dblmjxz - dblmjlx) * dblkctbmjxs / 100;
                }
                else
                {
                    dblkctbmj = (dblTbmj - dblmjxz - dblmjlx) * dblkctbmjxs;
                }

                if (dblkctbmj <= 0.000001)
                {
                    dblkctbmj = 0;
                }

                dblkctbmj = BaseMathOper.KeepPoint(dblkctbmj, 2);
                dbltbdlmj = dblTbmj - dblmjxz - dblmjlx - dblkctbmj;

                pRecord.SetFldFromStr(nxzmjFldNo, dblmjxz.ToString());
                pRecord.SetFldFromStr(nlxmjFldNo, dblmjlx.ToString());
                pRecord.SetFldFromStr(nkctbmjFldNo, dblkctbmj.ToString());
                pRecord.SetFldFromStr(ntbdlmjFldNo, dbltbdlmj.ToString());
                // Writes the four area fields back to the part's record by ID.
                sfclsDltb.UpdateAtt(oid, pRecord);
            }
            queryDefXzdw.Dispose();
            queryDefLxdw.Dispose();
            pRecordSet.Detach();
            pRecordSet.Dispose();

            // Second pass over all line features. Only those matched above get a row in the batch
            // buffer, carrying both number fields, so an unmatched side keeps its current value.
            if (sfclsXzdw != null)
            {
                QueryDef queryDef1 = new QueryDef();
                queryDef1.CursorType = SetCursorType.catReadOnly | SetCursorType.catNoEmpty;
                RecordSet pRecordSetXzdw = sfclsXzdw.Select(queryDef1);
                if (pRecordSetXzdw != null)
                {
                    short[] shtRowsNew = new short[2];
                    shtRowsNew[0] = (short)nXzdw_bsFldNo;
                    shtRowsNew[1] = (short)nXzdw_bsFldNo1;
                    oid = 0;
                    // BatUpdateAtt opens a buffer for just these two fields; FlushBuff writes the
                    // collected rows after the loop.
                    UpdateBuffer upbuff = sfclsXzdw.BatUpdateAtt(shtRowsNew);
                    pRecordSetXzdw.MoveFirst();
                    while (!pRecordSetXzdw.IsEOF)
                    {
                        oid = pRecordSetXzdw.CurrentID;
                        pRecordXzdw = pRecordSetXzdw.Att;
                        if (dicXzdw_Tbbh1.ContainsKey(oid) || dicXzdw_Tbbh2.ContainsKey(oid))
                        {
                            strTbbhXzdw = pRecordXzdw.GetFldToStr(nXzdw_bsFldNo);
                            strTbbhXzdw1 = pRecordXzdw.GetFldToStr(nXzdw_bsFldNo1);
                            if (dicXzdw_Tbbh1.ContainsKey(oid))
                            {
                                strTbbhXzdw = dicXzdw_Tbbh1[oid];
                            }
                            if (dicXzdw_Tbbh2.ContainsKey(oid))
                            {
                                strTbbhXzdw1 = dicXzdw_Tbbh2[oid];
                            }

                            object[] objUpdata = new object[2]; // 值要按照字段id的顺序
                            objUpdata[0] = strTbbhXzdw;
                            objUpdata[1] = strTbbhXzdw1;

                            upbuff.AddRow(oid, objUpdata);
                        }
                        pRecordSetXzdw.MoveNext();
                    }
                    upbuff.FlushBuff();
                    pRecordSetXzdw.Detach();
                    pRecordSetXzdw.Dispose();
                    upbuff.Dispose();
                }
                queryDef1.Dispose();
            }
            // Same pass for point features, with the single 座落图斑编号 field.
            if (sfclsLxdw != null)
            {
                QueryDef queryDef1 = new QueryDef();
                queryDef1.CursorType = SetCursorType.catReadOnly | SetCursorType.catNoEmpty;
                RecordSet pRecordSetLxdw = sfclsLxdw.Select(queryDef1);
                if (pRecordSetLxdw != null)
                {
                    short[] shtRowsNew = new short[1];
                    shtRowsNew[0] = (short)nLxdw_bs;
                    oid = 0;
                    UpdateBuffer upbuff = sfclsLxdw.BatUpdateAtt(shtRowsNew);
                    pRecordSetLxdw.MoveFirst();
                    while (!pRecordSetLxdw.IsEOF)
                    {
                        oid = pRecordSetLxdw.CurrentID;
                        pRecordLxdw = pRecordSetLxdw.Att;
                        if (dicLxdw_Tbbh.ContainsKey(oid))
                        {
                            strTbbhLxdw = pRecordLxdw.GetFldToStr(nLxdw_bs);
                            if (dicLxdw_Tbbh.ContainsKey(oid))
                            {
                                strTbbhLxdw = dicLxdw_Tbbh[oid];
                            }
                            object[] objUpdata = new object[1]; // 值要按照字段id的顺序
                            objUpdata[0] = strTbbhLxdw;
                            upbuff.AddRow(oid, objUpdata);
                        }
                        pRecordSetLxdw.MoveNext();
                    }
                    upbuff.FlushBuff();
                    pRecordSetLxdw.Detach();
                    pRecordSetLxdw.Dispose();
                    upbuff.Dispose();
                }
                queryDef1.Dispose();
            }
        }

        /// <summary>
        /// 对字典类按照值排序
        /// </summary>
        /// <param name="dic"></param>
        public static void SortValue(ref Dictionary<int, double> dic)
        {
            // Reorders the dictionary by value, largest first: it sorts parallel value and key
            // arrays ascending by value, reverses both and adds the pairs back. {0: 3.33, 1: 3.40,
            // 2: 3.20} becomes {1: 3.40, 0: 3.33, 2: 3.20}. Keys and values stay paired; only the
            // order in which they are added changes.
            if (dic==null)
                return;

            int nCount = dic.Count;
            if (nCount<=0)
                return;
            int[] arrKey = new int[nCount];
            double[] arrValue = new double[nCount];

            dic.Keys.CopyTo(arrKey, 0);
            dic.Values.CopyTo(arrValue, 0);

            // Array.Sort with a keys array moves the keys along with their values; equal values
            // get no fixed order.
            Array.Sort(arrValue, arrKey);
            Array.Reverse(arrValue);
            Array.Reverse(arrKey);

            dic.Clear();
            for (int i = 0; i < nCount; i++)
            {
                dic.Add(arrKey[i], arrValue[i]);
            }
        }

        /// <summary>
        /// 获取保存属性的图层最大ID
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private long GetMaxBSM(SFeatureCls sfcls)
        {
            // Returns the largest numeric 标识码 in the class; a non-numeric value counts as 0. A
            // null class, a missing field or an empty selection give 0, so an absent layer adds
            // nothing to the caller's maximum.
            if (sfcls==null)
            {
                return 0;
            }
            int nFldId = BaseFldOper.bridadorGetFieldNo(sfcls, "标识码");
            if (nFldId < 0)
            {
                return 0;
            }

            long nMaxID = 0;

            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.catReadOnly | SetCursorType.catNoEmpty;
            RecordSet pRecordSet = sfcls.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                pQueryDef.Dispose();
                return 0;
            }

            string strTemp = "";
            long nTemp = 0;
            Record pRecord = null;

            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())
            {
                strTemp = "";
                nTemp = 0;
                pRecord = pRecordSet.Att;
                if (pRecord == null)
                {
                    continue;
                }
                strTemp = pRecord.GetFldToStr(nFldId);
                long.TryParse(strTemp, out nTemp);

                if (nTemp > nMaxID)
                {
                    nMaxID = nTemp;
                }
            }
            pQueryDef.Dispose();
            pRecordSet.Dispose();

            return nMaxID;
        }

        /// <summary>
        /// 获取地类图斑按12位座落单位代码分组的图斑编号最大值
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <returns></returns>
        private Dictionary<string, long> GetDLTBMaxTBBH(SFeatureCls sfclsDltb)
        {
            // Keys are the first 12 characters of 座落单位代码, or the whole code when it is shorter.
            // A non-numeric 图斑编号 counts as 0. Returns null for a null class, a missing
            // field or no records.
            if (sfclsDltb==null)
            {
                return null;
            }

            int nDwdmFldId = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "座落单位代码");
            int nTbbhFldId = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑编号");
            if (nDwdmFldId < 0 || nTbbhFldId < 0)
            {
                return null;
            }

            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.catReadOnly | SetCursorType.catNoEmpty;
            RecordSet pRecordSet = sfclsDltb.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                pQueryDef.Dispose();
                return null;
            }

            Dictionary<string, long> dicDwdm_MaxTbbh = new Dictionary<string, long>();

            string strDwdm = "";
            string strTbbh = "";
            long nTbbh = 0;
            Record pRecord = null;

            for (bool bRes = pRecordSet.MoveFirst(); bRes && !pRecordSet.IsBOF && !pRecordSet.IsEOF; bRes = pRecordSet.MoveNext())
            {
                strDwdm = "";
                strTbbh = "";
                nTbbh = 0;
                pRecord = pRecordSet.Att;
                if (pRecord == null)
                {
                    continue;
                }
                strDwdm = pRecord.GetFldToStr(nDwdmFldId);
                if (strDwdm.Length >= 12)
                {
                    strDwdm = strDwdm.Substring(0, 12);
                }
                strTbbh = pRecord.GetFldToStr(nTbbhFldId);
                long.TryParse(strTbbh, out nTbbh);

                // Two records in one group with 图斑编号 118 and 120 leave 120 for that group.
                if (dicDwdm_MaxTbbh.ContainsKey(strDwdm))
                {
                    if (dicDwdm_MaxTbbh[strDwdm] < nTbbh)
                    {
                        dicDwdm_MaxTbbh[strDwdm] = nTbbh;
                    }
                }
                else
                {
                    dicDwdm_MaxTbbh.Add(strDwdm, nTbbh);
                }
            }

            pQueryDef.Dispose();
            pRecordSet.Dispose();

            return dicDwdm_MaxTbbh;
        }

        /// <summary>
        /// 小城镇凸点出圈处理方式
        /// </summary>
        /// <param name="dIn">数值</param>
        /// <param name="point">小数点保留位数</param>
        /// <param name="shAddFlag">调整的方向</param>
        /// <returns></returns>
         private static double xcDotOut(double dIn, short point, short shAddFlag)
        {
            // Halves dIn after rounding it to point decimals, so the two halves of an odd value
            // differ by one unit in the last place. For 0.35 with point 2 the adjustment is 0.005
            // and 35 is odd: flag 0 gives 0.175 - 0.005 = 0.17, any other flag 0.18. An even value
            // such as 0.34 gives 0.17 for both flags.
            double dOut = 0;
            long lTempVal = 0;
            long lTempBase = 0;
            // lTempBase is 10 to the power of point, 100 for two decimals, and turns the rounded
            // value into a whole count of last-place units.
            long.TryParse(Math.Pow(10, point).ToString(), out lTempBase);    //获取基数
            double dTempParm = Math.Pow(0.1, point) / 2.0;		    //用来处理的参数变量

            dIn = Math.Round(dIn, point);		            //先保留小数点位数
            //长整型规整并奇偶判断
            // Taken from the rounded dIn and rounded to a whole number, so a product such as
            // 15.000000000000002 still counts as 15.
            lTempVal = (long)Math.Round(dIn * lTempBase);
            lTempVal = lTempVal % 2;				//取余数
            if (lTempVal == 1)
            {
                //奇数的情况			
                if (shAddFlag == 0)	//减去
                    dOut = dIn / 2.0 - dTempParm;
                else
                    dOut = dIn / 2.0 + dTempParm;
            }
            else
            {
                //偶数的情况
                dOut = dIn / 2.0;
            }
            return dOut;
        }

        /// <summary>
        /// Leaves m_dataCls and the ini as they were.
        /// </summary>
        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Choosing a file replaces the placeholder text, which turns off automatic summarizing in
        /// the build paths, and restores the normal dark regular look.
        /// </summary>
        private void bntEjfl_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Title = "请选择土地利用二级分类面积汇总表";
            dlg.Filter = "表格文件|*.xls;*.xlsx";

             if (dlg.ShowDialog() == DialogResult.OK)
             {
                bntEjfl.Text = dlg.FileName;
                //修改Font为正常体
                bntEjfl.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
                bntEjfl.Font = new System.Drawing.Font(bntEjfl.Font.FontFamily, bntEjfl.Font.Size, System.Drawing.FontStyle.Regular);
             }
        }

        /// <summary>
        /// Hover feedback for the template link: hand cursor and red text, undone by the MouseLeave
        /// handler.
        /// </summary>
        private void labelControl3_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            this.labelControl3.ForeColor = Color.Red;
        }

        /// <summary>
        /// Opens the template workbook from the Template folder of the sub main directory through
        /// the shell, with the program associated with .xls.
        /// </summary>
        private void labelControl3_MouseDown(object sender, MouseEventArgs e)
        {
           string strMainDir = BaseCfgOper.BridadorGetSubMainDirPath();
           string strPath = strMainDir + "\\Template\\二调分类面积汇总表的模板.xls";
            if(!File.Exists(strPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失模板文件：二调分类面积汇总表的模板.xls！");
                return;
            }

            System.Diagnostics.Process.Start(strPath);
        }

        private void labelControl3_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.labelControl3.ForeColor = Color.Black;
        }

        /// <summary>
        /// Shows the import menu at the button's Location, which is relative to its group box, with
        /// barManager1 and the form as owners.
        /// </summary>
        private void dropInput_Click(object sender, EventArgs e)
        {
            Point ptShow = new Point(dropInput.Location.X, dropInput.Location.Y);
            this.dropInput.DropDownControl.Show(this.barManager1, this, ptShow);

        }

        /// <summary>
        /// Switches to sfcls mode: clears both data columns, hides the target column and focuses
        /// the root, whose row locks both columns. Each chosen URL is sorted by name, tested in the
        /// order DLTB or 地类图斑, XZDW or 线状地物, LXDW or 零星地物. …/sfcls/XZDW_2 goes to 线状地物; a later
        /// match for the same layer overwrites an earlier one, and unmatched classes are ignored.
        /// Cancelling leaves the tree cleared.
        /// </summary>
        private void barBtnItem_VetorCls_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.treeListUplaodData.SetFocusedNode(this.m_node);
            this.treeListColumnDes.Visible = false;

            this.m_nodeDltb.SetValue(1, "");    //名称
            this.m_nodeXzdw.SetValue(1, "");
            this.m_nodeLxdw.SetValue(1, "");
            this.m_nodeDltb.SetValue(2, "");    //数据
            this.m_nodeXzdw.SetValue(2, "");
            this.m_nodeLxdw.SetValue(2, "");
            this.m_nCvtType = 0;

            GDBOpenFileDialog dlg = new GDBOpenFileDialog();
            dlg.Filter = "MapGIS矢量类(sfcls)|sfcls";
            dlg.Multiselect = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string[] strSfclsUrls = dlg.FileNames;
                
                 foreach (string st in strSfclsUrls)
                 {
                     if (st.ToUpper().Contains("DLTB") || st.ToUpper().Contains("地类图斑"))
                     {
                         this.m_nodeDltb.SetValue(1, st);
                     }
                     else if (st.ToUpper().Contains("XZDW") || st.ToUpper().Contains("线状地物"))
                     {
                         this.m_nodeXzdw.SetValue(1, st);
                     }
                     else if (st.ToUpper().Contains("LXDW") || st.ToUpper().Contains("零星地物"))
                     {
                         this.m_nodeLxdw.SetValue(1, st);
                     }
                     else
                     {   
                     
                     }
                 }


                this.treeListUplaodData.Refresh();
            }
        }

        /// <summary>
        /// Sets mdb mode before the dialog opens; only a confirmed choice stores the path and
        /// refills the tree through DealWithMdbData.
        /// </summary>
        private void barBtnItem_Mdb_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.m_nCvtType =1;
            GDBOpenFileDialog dlg = new GDBOpenFileDialog();

            dlg.Title = "选择数据";
            dlg.Filter = "mdb文件|*.mdb";
            dlg.Multiselect = false;
            dlg.EnterTable = false;
  
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.m_strMdbPath = dlg.FileName;

                this.DealWithMdbData(this.m_strMdbPath);

            }
        }

        /// <summary>
        /// 处理选取的MDB数据
        /// </summary>
        /// <param name="strMdbPath"></param>
        private void DealWithMdbData( string strMdbPath)
        {
            // Shows the target column, clears both data columns and detects the ArcGIS version,
            // which MdbToMapGIS later reuses through m_sDEVerSionType. Class names are matched by
            // the same rules as the sfcls menu and get the target names DLTB_2, XZDW_2 and LXDW_2,
            // which the import worker also uses as template names. With an unknown version the
            // name list stays empty and the tree stays blank.
            this.treeListUplaodData.SetFocusedNode(this.m_node);
            this.treeListColumnDes.Visible = true;

            this.m_nodeDltb.SetValue(1, "");    //名称
            this.m_nodeXzdw.SetValue(1, "");
            this.m_nodeLxdw.SetValue(1, "");
            this.m_nodeDltb.SetValue(2, "");    //数据
            this.m_nodeXzdw.SetValue(2, "");
            this.m_nodeLxdw.SetValue(2, "");

            m_sDEVerSionType = SDEVerSionType.UnKnown;
            // The version is detected again each time a file is chosen.
            ArcGISMdb.JudgeSDE10or93(strMdbPath, ref m_sDEVerSionType);

            List<string> lsClsOutName = new List<string>();
            switch (m_sDEVerSionType)
            {
                case SDEVerSionType.ArcGisVer10:
                    lsClsOutName = ArcMdbToMapGIS.CLR_GetArcMDBClsNameList(strMdbPath, (short)SFilter.sfFeature, 0);    //要素类                                                                                   
                    DebugTool.yDebugStrTime("ArcGIS10版本的MDB");
                    break;
                case SDEVerSionType.ArcGisVer93:
                    lsClsOutName = ArcMdbToMapGIS.CLR_GetArcMDBClsNameList(strMdbPath, (short)SFilter.sfFeature, 1);    //要素类
                    DebugTool.yDebugStrTime("ArcGIS93版本的MDB");
                    break;
                case SDEVerSionType.UnKnown:
                    DebugTool.yDebugStrTime("无法判断MDB版本");
                    break;
            }

            foreach (string st in lsClsOutName)
            {
                if (st.ToUpper().Contains("DLTB") || st.ToUpper().Contains("地类图斑"))
                {
                    m_nodeDltb.SetValue(1, st);
                    m_nodeDltb.SetValue(2, "DLTB_2");
                }
                else if (st.ToUpper().Contains("XZDW") || st.ToUpper().Contains("线状地物"))
                {
                    m_nodeXzdw.SetValue(1, st);
                    m_nodeXzdw.SetValue(2, "XZDW_2");
                }
                else if (st.ToUpper().Contains("LXDW") || st.ToUpper().Contains("零星地物"))
                {
                    m_nodeLxdw.SetValue(1, st);
                    m_nodeLxdw.SetValue(2, "LXDW_2");
                }
                else
                { }

            }
            this.treeListUplaodData.Refresh();
        }


        /// <summary>
        /// Picks the 现状分类面积汇总表 workbook. This field has no placeholder, and both build paths
        /// require the file to exist.
        /// </summary>
        private void bntXzfl_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Title = "请选择现状分类面积汇总表";
            dlg.Filter = "表格文件|*.xls;*.xlsx";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                bntXzfl.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Same template link as labelControl3, for the 现状分类 template.
        /// </summary>
        private void labelControl5_MouseDown(object sender, MouseEventArgs e)
        {
            string strMainDir = BaseCfgOper.BridadorGetSubMainDirPath();
            string strPath = strMainDir + "\\Template\\现状分类面积汇总表的模板.xls";
            if (!File.Exists(strPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("缺失模板文件：现状分类面积汇总表的模板.xls！");
                return;
            }

            System.Diagnostics.Process.Start(strPath);
        }

        /// <summary>
        /// Same hover feedback as labelControl3.
        /// </summary>
        private void labelControl5_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            this.labelControl5.ForeColor = Color.Red;
        }

        private void labelControl5_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.labelControl5.ForeColor = Color.Black;
        }
    }
}
