/*
 * Copies the polygons of a chosen source simple feature class whose 地类编码 matches codes ticked in
 * an XML-driven tree into a new class. InitializeXml turns each config item into a tree node whose
 * Tag holds a table of codes, and binds the first item's table to the grid. Focusing a node
 * rebinds the grid to that node's own table, so ticks made in the grid stay with the node. On 生成,
 * go_CreateSfcls runs on a worker thread under a progress dialog, collects codes from checked
 * nodes into lstDlbm, and CreateSfcls filters and copies. sfclsResult, reset before each run, is
 * the only result the click handler reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.UI.Controls;

using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.BaseGisOper;
namespace Bridador.Survey
{
    public partial class FrmZDHC : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Full path of the config file, built in InitializeXml.
        /// </summary>
        private string m_xmlPath = "";
        /// <summary>
        /// Filled by buttonEdit1_ButtonClick from the chosen source path.
        /// </summary>
        private string dbUrl = "";
        /// <summary>
        /// Source class path; set by the open dialog and set again from buttonEdit1.Text by the
        /// worker before opening.
        /// </summary>
        private string m_strSfclsName = "";
        /// <summary>
        /// Source class opened by go_CreateSfcls; closed in CreateSfcls's finally block and again
        /// on form close if still set.
        /// </summary>
        private SFeatureCls m_sfcls = null;
        /// <summary>
        /// Output class; set to null before each run, so a null value after the progress dialog
        /// returns is read as failure.
        /// </summary>
        private SFeatureCls sfclsResult = null;
        /// <summary>
        /// Codes gathered from ticked rows of checked nodes for one run; cleared at the start of
        /// each click so earlier runs do not add codes.
        /// </summary>
        List<string> lstDlbm = new List<string>();

        public FrmZDHC()
        {
            InitializeComponent();
        }

        #region 初始化参数
        /// <summary>
        /// Sets up the tree column and grid options before loading the config; if the config cannot
        /// be read the form closes without binding the grid columns.
        /// </summary>
        private void FrmZDHC_Load(object sender, EventArgs e)
        {
            #region gridCtrl
            gridView.OptionsView.ShowGroupPanel = false;
            #endregion

            #region treeListAttType
            // The single tree column shows the first value passed to AppendNode, which is the
            // item's tType.
            DevExpress.XtraTreeList.Columns.TreeListColumn ti2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ti2.Name = "Name";
            ti2.FieldName = "Name";
            ti2.Caption = "类型";
            ti2.Visible = true;
            ti2.VisibleIndex = 1;
            ti2.OptionsColumn.AllowMove = false;
            ti2.OptionsColumn.AllowEdit = false;
            ti2.OptionsColumn.AllowSize = true;
            ti2.OptionsColumn.AllowSort = false;
            treeListAttType.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { ti2 });
            //不出提示菜单
            treeListAttType.OptionsMenu.EnableColumnMenu = false;
            #endregion

            //初始化Xml配置
            if (!InitializeXml())
            {
                Close();
                return;
            }


            // Must run after InitializeXml, because the grid columns it touches only exist once a
            // table has been bound.
            InitGridCtrl();
        }
        /// <summary>
        /// 初始化生成重点核查图斑参数
        /// 根据“生成重点核查图斑.xml”
        /// </summary>
        /// <returns></returns>
        private  bool InitializeXml()
        {
            // The file name is fixed; only the directory comes from BaseCfgOper.
            m_xmlPath = BaseCfgOper.BridadorGetSubMainDirPath() + @"\生成重点核查图斑.xml";
            if (!System.IO.File.Exists(m_xmlPath))
            {
                XtraMessageBox.Show(@"生成重点核查图斑配置不存在！");
                return false;
            }
            XmlDocument oXmlDoc = new XmlDocument();
            try
            {
               oXmlDoc.Load(m_xmlPath);
            }
            catch 
            {
                XtraMessageBox.Show(@"打开生成重点核查图斑配置失败！");
                return false;
            }
            // Each Root/AttType/Item element becomes one root node; its layer children become rows
            // of that node's table.
            XmlNodeList xml_ItemList = oXmlDoc.SelectNodes(@"Root/AttType/Item");

            if (xml_ItemList == null)
            {
                return false;
            }
            string tType = "";//一级类
            string tUpdate = "false";//是否默认
            // tSM is not reset per item, so an item without a tSM attribute shows the previous
            // item's description.
            string tSM = "";//功能简介
            bool nTagItem = false;//是否默认
            string ttUpdate = "false";//是否选中
            bool nttTagItem = false;//是否选中
            string tChName = "";//二级类
            string tDlbm = "";//地类编码
            string tFldEnName = "";//字段英文名
            string tFldChName = "";//字段中文名
            int nFirstNode = 0;

            //读取一级类别
            foreach (XmlNode item_node in xml_ItemList)
            {
                //获取 “一级类" "默认勾选”属性值
                tUpdate = "false"; nTagItem = false;

                XmlElement item_oXml = item_node as XmlElement;
                if (item_oXml == null) continue;

                // Items lacking tType or tUpdate are skipped entirely and get no node.
                if (item_oXml.Attributes["tType"] == null || item_oXml.Attributes["tUpdate"] == null) continue;

                tType = item_oXml.Attributes["tType"].Value.ToString();
                tUpdate = item_oXml.Attributes["tUpdate"].Value.ToString();
                // A value that does not parse as a boolean leaves nTagItem false, so the node
                // starts unchecked.
                bool.TryParse(tUpdate, out nTagItem);

                if (item_oXml.Attributes["tSM"] != null)
                {
                    tSM = item_oXml.Attributes["tSM"].Value.ToString();
                }
                //添加treelist控件的父节点
                TreeListNode root = treeListAttType.AppendNode(new object[]
											        {tType},(-1));
                if (nTagItem) root.CheckState = CheckState.Checked;
                else root.CheckState = CheckState.Unchecked;
                //    用tree节点的tag保存父节点的信息。
                AttClss_ZDHC tag = new AttClss_ZDHC();
                tag.m_strSm = tSM;
                // With no layer children the node still gets a tag, holding an empty table.
                XmlNodeList xml_Grid = item_oXml.SelectNodes("layer");
                if (xml_Grid != null)
                {
                    foreach (XmlNode item_node_Grid in xml_Grid)
                    {
                        //获取 ”二级类" "扩展属性信息"
                        ttUpdate = "false"; nttTagItem = false;
                        XmlElement item_oXml_Grid = item_node_Grid as XmlElement;
                        if (item_oXml_Grid == null) continue;
                        tChName = item_oXml_Grid.GetAttribute("tChName");
                        ttUpdate = item_oXml_Grid.GetAttribute("tUpdate");
                        tDlbm = item_oXml_Grid.GetAttribute("tDlbm");
                        tFldEnName = item_oXml_Grid.GetAttribute("tFldEnName");
                        tFldChName = item_oXml_Grid.GetAttribute("tFldChName");

                        // A layer needs all four attributes non-empty; the English and Chinese
                        // field names are checked here but are not stored in the row.
                        if (string.IsNullOrEmpty(tChName) || string.IsNullOrEmpty(tDlbm) ||
                            string.IsNullOrEmpty(tFldEnName) || string.IsNullOrEmpty(tFldChName)) continue;
                        // Parsing is case-insensitive, so "True" and "true" both tick the row;
                        // anything else leaves it unticked.
                        bool.TryParse(ttUpdate, out nttTagItem);

                        //创建一个dt对象,必要有三个属性（选择，地类名称，地类编码）
                        DataRow newdr = tag.m_dt.NewRow();
                        newdr["选择"] = nttTagItem;   //是否默认
                        newdr["地类名称"] = tChName;    //地类中文名称
                        newdr["地类编码"] = tDlbm;    //地类编码
                        tag.m_dt.Rows.Add(newdr);
                    }
                }
                //将父节点控件对象存放至treelist子节点的tag
                root.Tag = tag;

                //设置初始化二级类
                if (nFirstNode == 0)
                {
                    // Only the first item that passes the checks is shown at start; nFirstNode
                    // counts accepted items, not XML elements.
                    gridCtrl.DataSource = tag.m_dt;
                    txtSM.Text = tag.m_strSm;
                }
                nFirstNode++;
            }
            // Checkboxes are turned on after all nodes exist, with the check states set during the
            // loop.
            treeListAttType.OptionsView.ShowCheckBoxes = true;
            return true;
        }

        /// <summary>
        /// Column indexes follow AttClss_ZDHC's table order: 0 is 选择, 1 地类名称, 2 地类编码. Column 0
        /// stays editable so the ticks can be changed; the name and code columns are read-only.
        /// </summary>
        private void InitGridCtrl()
        {
            gridView.Columns[0].OptionsColumn.AllowMove = false;
            gridView.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridView.Columns[1].OptionsColumn.AllowMove = false;
            gridView.Columns[1].OptionsColumn.AllowEdit = false;
            gridView.Columns[1].OptionsColumn.ReadOnly = true;
            gridView.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridView.Columns[2].OptionsColumn.AllowMove = false;
            gridView.Columns[2].OptionsColumn.AllowEdit = false;
            gridView.Columns[2].OptionsColumn.ReadOnly = true;
            gridView.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //不允许排序
            gridView.OptionsCustomization.AllowSort = false;
            //不出提示菜单
            gridView.OptionsMenu.EnableColumnMenu = false;
        }
        #endregion

        #region treelist的事件
        /// <summary>
        /// Focusing the node just checked raises FocusedNodeChanged, which shows that node's codes.
        /// </summary>
        private void treeListAttType_AfterCheckNode(object sender, NodeEventArgs e)
        {
            treeListAttType.FocusedNode = e.Node;
        }
       
        #endregion        

        #region 底部按键
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region 空记录的绘制
        /// <summary>
        /// 自动绘画空记录行
        /// </summary>
        private void gridView_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = sender as DevExpress.XtraGrid.Views.Base.ColumnView;

            // The message is drawn only when the view's data source is not a BindingSource or has
            // no rows.
            System.Windows.Forms.BindingSource ds = this.gridView.DataSource as System.Windows.Forms.BindingSource;

            if (ds == null || ds.Count == 0)
            {
                string str1 = "地图文档中没有相关的图层数据!";

                Font font1 = new Font("宋体", 10, FontStyle.Bold);

                Rectangle r1 = new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5);

                e.Graphics.DrawString(str1, font1, Brushes.Red, r1);
            }
        }
        #endregion
        #region 树目录
        /// <summary>
        /// 目录树选中子节点，触发子节点对应gridView的绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListAttType_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            // Binding the grid to the tag's own DataTable means edits to 选择 are written into that
            // table, which go_CreateSfcls later reads.
            TreeListNode curNode = e.Node;

            if (curNode == null)
            {
                return;
            }
            AttClss_ZDHC tag = curNode.Tag as AttClss_ZDHC;
            if (tag == null)
            {
                return;
            }
            gridCtrl.DataSource = tag.m_dt;
            txtSM.Text = tag.m_strSm;
        }   

        #endregion
        /// <summary>
        /// 生成按钮
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            // Both the source and the output path must be chosen before a run starts.
            if (string.IsNullOrEmpty(buttonEdit1.Text) || string.IsNullOrEmpty(buttonEdit2.Text))
            {
                XtraMessageBox.Show("请选择路径");
                return;
            }
            if (lstDlbm.Count != 0)
            {
                lstDlbm.Clear();
            }
            sfclsResult = null;
            // The worker's only input is form state: the two path boxes and the tree; its output
            // is sfclsResult.
            Thread thFun = new Thread(new ParameterizedThreadStart(go_CreateSfcls));
            FormProgress frmProgress = new FormProgress(@"生成重点核查图斑", thFun, null);//参数thGUI线程，无参数

            Environment.SetEnvironmentVariable("ThreadStatus", "生成中，请稍后...");
            // The result check below relies on this call not returning until the worker has
            // finished.
            frmProgress.ShowDialog();//界面呈现，这个位置是一个同步，只有线程执行完毕才可以继续进行
            // Null here covers every early exit in the worker and in CreateSfcls. A run that
            // throws during the copy is logged and still leaves sfclsResult set, so it reaches the
            // success message.
            if (sfclsResult == null)
            {
                XtraMessageBox.Show("生成失败");
                return;
            }
            // When ticked, the output is wrapped in a new vector layer pointing at the output path
            // and appended only if ConnectData succeeds; with no current map nothing is added.
            if (checkEdit1.Checked)
            {
                MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
                if (curMap != null)
                {
                    MapLayer odlmapLayer = new VectorLayer(MapGIS.GeoMap.VectorLayerType.zldlLayerType);
                    odlmapLayer.Name = "重点核查图斑";
                    odlmapLayer.URL = this.buttonEdit2.Text;
                    odlmapLayer.AttachData(sfclsResult);
                    if (odlmapLayer.ConnectData())
                    {
                        //打开新的“图斑图层”
                        curMap.Append(odlmapLayer);
                    }
                }
            }
            XtraMessageBox.Show("生成完成");
            
        }
        /// <summary>
        /// Runs on the worker thread. Only top-level nodes are walked, which are all the nodes
        /// InitializeXml creates.
        /// </summary>
        public void go_CreateSfcls(object param)
        {
            m_sfcls = new SFeatureCls();
            m_strSfclsName = buttonEdit1.Text;
            // If the source cannot be opened the run ends here, sfclsResult stays null and the
            // click handler reports failure.
            if (!m_sfcls.Open(m_strSfclsName))
            {
                DebugTool.yDebugStrTime(@"打开需要核查的图层失败");
                return;
            }
            DevExpress.XtraTreeList.Nodes.TreeListNodes allNodes = treeListAttType.Nodes;//获取treelist节点中的所有节点
            if (allNodes == null)
            {
                return;
            }
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in allNodes)//遍历节点中所有的节点
            {
                // Unchecked nodes add no codes even if some of their rows are ticked.
                if (node.CheckState != System.Windows.Forms.CheckState.Checked)
                {
                    continue;
                }
                AttClss_ZDHC tag = new AttClss_ZDHC();
                tag = node.Tag as AttClss_ZDHC;
                // A checked node with no tag or no rows ends the whole run, not just that node, so
                // CreateSfcls is skipped and the click handler reports failure.
                if (tag == null || tag.m_dt.Rows.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < tag.m_dt.Rows.Count; i++)
                {
                    // Column 0 is 选择; a DBNull cell gives an empty string, which does not parse,
                    // so that row counts as unticked.
                    string boolStr = tag.m_dt.Rows[i][0].ToString();
                    bool tempValue = false;
                    bool.TryParse(boolStr, out tempValue);
                    if (tempValue)
                    {
                        // Column 2 is 地类编码. A code ticked under two checked nodes is added twice;
                        // that only repeats a term in the filter.
                        lstDlbm.Add(tag.m_dt.Rows[i][2].ToString());
                    }
                }
                string aa = node.GetDisplayText(0);//节点的类型
            }
            CreateSfcls();

        }
        /// <summary>
        /// Needs m_sfcls open and lstDlbm filled by go_CreateSfcls. It builds an OR filter from the
        /// codes, creates the output with the source's spatial reference and fields, copies each
        /// matching record in one batch, then closes both classes.
        /// </summary>
        public void CreateSfcls()
        {
            if (m_sfcls == null)
            {
                return;
            }
            // A source without a 地类编码 field ends the run before the output class is created, so
            // sfclsResult stays null.
            if (m_sfcls.Fields.GetItem("地类编码") == null) 
                return;
            string strSqlFilter = "";
            Record record = null;
            long recordID = 0;
            DebugTool.yDebugStrTime("开始生成重点核查图层。。。");
            RecordSet rSet = null;
            for (int i = 0; i < lstDlbm.Count; i++)
            {
                // Single quotes in a code are doubled so that it stays inside the quoted literal.
                // Each term ends with "or ", for example codes 0101 and 0102 give: 地类编码 like
                // '0101' or 地类编码 like '0102' or .
                strSqlFilter +=
                        string.Format("{0} like '{1}' ", "地类编码", lstDlbm[i].Replace("'", "''")) + "or ";            
            }
            // With no ticked codes nothing is created and sfclsResult stays null.
            if (lstDlbm.Count == 0)
            {
                return;
            }
            // The last 'o' is in the trailing "or ", because the codes sit before it. Cutting at
            // one character before it also drops the space, so the example becomes: 地类编码 like
            // '0101' or 地类编码 like '0102'.
            int intWhereLen = strSqlFilter.LastIndexOf("o");
            strSqlFilter = strSqlFilter.Substring(0, intWhereLen-1);

            //创建一个指定类型的简单要素类
            sfclsResult = new SFeatureCls();
            // The output is always a region class at the path from buttonEdit2, whatever the
            // source's geometry type.
            sfclsResult.Create(this.buttonEdit2.Text, GeomType.Reg);
           //设置简单要素类的空间参考
            sfclsResult.SrID = this.m_sfcls.SrID;
            //设置属性结构与源简单要素类的属性结构一致
            sfclsResult.Fields = this.m_sfcls.Fields;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = ((MapGIS.GeoDataBase.SetCursorType)593);
            queryDef.Filter = strSqlFilter;
            rSet = m_sfcls.Select(queryDef);
            // Only rows whose 地类编码 matches one of the ticked codes are read. A null or empty
            // result shows a message and returns before any copy. The finally block below is never
            // reached on that path, so the source class stays open; the empty result is closed
            // here.
            if (rSet == null || rSet.Count == 0)
            {
                XtraMessageBox.Show("获取属性失败");
                sfclsResult.Close();
                sfclsResult = null;
                return;
            }

            try
            {
                // All appends go through one batch that EndBatch closes. If an append throws,
                // EndBatch is skipped and the exception is only logged.
                sfclsResult.BeginBatch(BatchType.batchBCP);

                //获取当前要素的属性表记录
                for (bool cursor = rSet.MoveFirst(); cursor && !rSet.IsBOF && !rSet.IsEOF; cursor = rSet.MoveNext())
                {
                    record = rSet.Att;
                    recordID = rSet.CurrentID;

                    MapGIS.GeoObjects.Geometry.IGeometry geo = rSet.Geometry;
                    GeomInfo geoInfo = rSet.Info;

                    //添加指定的多边形
                    sfclsResult.Append(geo, record, geoInfo);
                }
                sfclsResult.EndBatch();

            }
            catch (Exception e)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(e.Message);

            }
            finally
            {
                // Closing keeps the reference, so sfclsResult stays non-null and the click handler
                // still treats the run as a success.
                if (sfclsResult != null)
                {
                    sfclsResult.Close();
                }
                //释放源简单要素类
                if (m_sfcls != null)
                {
                    m_sfcls.Close();

                }
                // The finally block runs only after the empty-result check has passed, so rSet is
                // not null here.
                rSet.Detach();
                queryDef.Dispose();
            }
            
        }
        /// <summary>
        /// Cancelling the dialog writes the last chosen path back into the box, so the box keeps
        /// its old value.
        /// </summary>
        private void buttonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog dialog = new GDBOpenFileDialog();
            dialog.Filter = "简单要素类(sfcls)|sfcls";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.m_strSfclsName = dialog.FileName;

                //获取当前数据库的名字
                string[] strParts = m_strSfclsName.Split('/');
                this.dbUrl = strParts.Length > 3 ? strParts[3] : "";
            }
            this.buttonEdit1.Text = this.m_strSfclsName;
        }

        /// <summary>
        /// The chosen name is only stored in the box; the class is created by CreateSfcls during a
        /// run.
        /// </summary>
        private void buttonEdit2_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBSaveFileDialog diagSaveDialog = new GDBSaveFileDialog();
            diagSaveDialog.Filter = "简单要素类(sfcls)|sfcls";
            if (diagSaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.buttonEdit2.Text = diagSaveDialog.FileName;
            }
        }

        /// <summary>
        /// Closes the source class a run left in m_sfcls, if any; after a completed copy it has
        /// already been closed once in CreateSfcls.
        /// </summary>
        private void FrmZDHC_FormClosed(object sender, FormClosedEventArgs e)
        {
            //释放源简单要素类
            if (m_sfcls != null)
            {
                m_sfcls.Close();
            }
        }
    }
    #region 存储节点Tag对应的配置文件信息
    //节点Tag对应的配置文件信息
    public class AttClss_ZDHC
    {
        public string m_strSm = "";//功能简介
        public DataTable m_dt = null;//配置信息dt对象（必要属性：选择（是，否）；地类名称；地类编码）

        public AttClss_ZDHC()
        {
            // Column order is fixed because other code reads by index: 0 is the tick, 1 the name
            // and 2 the code.
            m_dt = new DataTable();
            m_dt.Columns.Add("选择", typeof(Boolean));//是否与默认勾选   1
            m_dt.Columns.Add("地类名称", typeof(String));    //地类名称2
            m_dt.Columns.Add("地类编码", typeof(String));    //地类编码3
        }
    }
    #endregion
}
