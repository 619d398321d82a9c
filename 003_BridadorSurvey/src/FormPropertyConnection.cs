/*
 * Lets the user map each source layer's fields onto a standard structure and then runs the
 * structure upgrade. The constructor loads the source layers, either from the current map or from
 * upload items, into treeList3 and m_hashtSrcLayer. It then has DataPro load the standard layers
 * for the subject and auto-match fields into m_hashtLayerAll, which holds one source-to-standard
 * field dictionary per layer. For the focused layer, treeList1 shows each source field with its
 * matched standard field, and treeList2 lists the standard fields nothing is matched to yet. Drags
 * between the two lists edit that layer's dictionary in place. btnOk drops unchecked layers and
 * passes the three tables to DataPro.Import.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;  
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.DataCheck;
using Bridador.DcMainUI;
namespace Bridador.Survey
{
    public partial class FormPropertyConnection : HelpBaseForm
    {
        //当前拖拽TreeList控件
        private TreeList m_CurTreeList = null;

        //属性结构树
        private TreeListNode m_treeList3NodeTemp = null;

        //标准结构树
        private TreeListNode m_treeList2NodeTemp = null;

        //当前结构树
        private TreeListNode m_treeList1NodeTemp = null;

        //图层信息配置
        private List<XmlLayerConfig> m_allLayerConfig = new List<XmlLayerConfig>();

        //拖拽字段
        private string m_dragfld = null;

        //图层列表全部数据
        private Hashtable m_hashtLayerAll = new Hashtable();

        //标准库的图层列表数据
        private Hashtable m_hashtStdLayer = new Hashtable();

        //当前地图图层对象集合
        private List<MapLayer> m_mapLyrList = new List<MapLayer>();

        //当前地图的图层列表数据 
        private Hashtable m_hashtSrcLayer = new Hashtable();

        //当前图层列表
        private ArrayList m_srcFldNameList = new ArrayList();

        //标准库当前图层的列表
        private ArrayList m_stdFldNameList = new ArrayList();

        //未匹配赋值结构的列表
        private ArrayList m_unBathstdFldNameList = new ArrayList();

        //当前图层的完整数据
        private Dictionary<string, string> m_hashtFld = new Dictionary<string, string>();

        //数据转换升级类
        private DataPro m_dataPro = null;

        //汇交数据升级 是否生成数据
        private bool m_bExcuteImport = true;

        //专题名称
        private string m_strSubjectName = null;
        /// <summary>
        /// A null dicLayer means the layers come from the current map. bExcuteImport false makes
        /// btnOk only close the dialog with OK instead of importing.
        /// </summary>
        public FormPropertyConnection(Dictionary<DataRow,DcDataUpLoadItem> dicLayer=null,bool bExcuteImport=true)
        {
            InitializeComponent();
            // Pins both limits to the designer size, so the form cannot be resized.
            MaximumSize = MinimumSize = this.Size;
            m_bExcuteImport = bExcuteImport;
            m_dataPro = new DataPro();
            // Only GetOutLayerData sets m_strSubjectName, so for map layers GetStdLayer receives a
            // null subject.
            if (dicLayer == null)
            {
                //获取本地地图图层数据
                GetMapData();
            }
            else
            {
                // Must run before GetStdLayer, because it sets m_strSubjectName, which picks the
                // standard library to load.
                GetOutLayerData(dicLayer);
            }

             //获取标准图层列表数据
            m_dataPro.GetStdLayer(ref m_hashtStdLayer,m_strSubjectName);

            //自动匹配赋值
            m_dataPro.LayerDataBath(m_hashtSrcLayer, m_hashtStdLayer, ref  m_hashtLayerAll, m_allLayerConfig);

            // Fills the two field lists for whichever layer node is focused after loading, if any.
            if (treeList3.FocusedNode != null)
            {
                string strLayerName = treeList3.FocusedNode.GetDisplayText(0);
                //展示图层列表
                layerDataDisplay(strLayerName);
            }
            // Changing the state raises checkEdit1_CheckedChanged, which checks every layer node
            // and redraws the focused layer's field lists.
            checkEdit1.CheckState = CheckState.Checked;

            // These handlers are attached only after the initial load and select-all, so none of
            // them runs during those steps.
            treeList3.MouseDown += new MouseEventHandler(treeList3_MouseDown);
            treeList3.AfterCheckNode += new NodeEventHandler(treeList3_AfterCheckNode);
            progressBar1.VisibleChanged += new EventHandler(progressBar1_VisibleChanged);

            treeList2.MouseDown += new MouseEventHandler(treeList2_MouseDown);
            treeList1.DragDrop += new DragEventHandler(treeList1_DragDrop);
            treeList1.DragEnter += new DragEventHandler(treeList1_DragEnter);
            treeList1.MouseDown += new MouseEventHandler(treeList1_MouseDown); //树的拖拽操作
            // Both field lists must allow node dragging for the drag-and-drop mapping to start.
            treeList2.OptionsBehavior.DragNodes = true;
            treeList1.OptionsBehavior.DragNodes = true;
        }
        #region 结构升级

        #region 鼠标拖拽操作
        //树节点操作

        /// <summary>
        /// 树节点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Cleared first, so a press on empty space leaves no treeList1 source node for
            // treeList2_DragDrop to use.
            m_treeList1NodeTemp = null;
            TreeListHitInfo hitInfo = treeList1.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node == null)
            {
                return;
            }

            m_treeList1NodeTemp = hitInfo.Node;            //选择该节点


            // Column 1 holds the matched standard field, and that is what gets dragged back to
            // treeList2. For an unmatched row it is empty, so both drop handlers ignore the drag
            // through their IsNullOrEmpty check.
            m_dragfld = hitInfo.Node.GetDisplayText(1);
            m_CurTreeList = treeList1;
            // Dragging may have been switched off by a DragEnter on the same list, so each press
            // turns it back on.
            treeList1.OptionsBehavior.DragNodes = true;
            treeList2.OptionsBehavior.DragNodes = true;
        }        

        /// <summary>
        /// 标准结构树节点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A press on empty space returns early and leaves m_dragfld and m_treeList2NodeTemp as
            // they were.
            TreeListNode SelectNode = null; //选择的节点
            TreeListHitInfo hitInfo = treeList2.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node == null)
            {
                return;
            }

            SelectNode = hitInfo.Node;            //选择该节点
            // Remembered so treeList1_DragDrop can delete this standard field from the unmatched
            // list once it is assigned.
            m_treeList2NodeTemp = hitInfo.Node;
          

            // treeList2 nodes have a single column, the standard field name.
            m_dragfld = SelectNode.GetDisplayText(0);
            m_CurTreeList = treeList2;
            treeList1.OptionsBehavior.DragNodes = true;
            treeList2.OptionsBehavior.DragNodes = true;
        }

        /// <summary>
        /// 树节点进入拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList1_DragEnter(object sender, DragEventArgs e)
        {
            // When the drag started in treeList1 itself, dragging is turned off so the list cannot
            // reorder its own rows. Otherwise the Copy effect lets the drop from treeList2
            // through.
            if (m_CurTreeList == treeList1)
            {
                treeList1.OptionsBehavior.DragNodes = false;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// 树节点拖拽结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList1_DragDrop(object sender, DragEventArgs e)
        {

            if (!string.IsNullOrEmpty(m_dragfld))
            {
                TreeListNode childNode = null;
                
                // DragEventArgs carries screen coordinates, so they are converted to client
                // coordinates before hit-testing.
                TreeListHitInfo hitInfo = treeList1.CalcHitInfo(this.treeList1.PointToClient(new Point(e.X, e.Y)));
                // Only a row whose standard column is empty takes a drop. This keeps one standard
                // field per source field and stops a matched row from being overwritten.
                if (hitInfo.Node == null || hitInfo.Node.GetDisplayText(1) != "")
                {
                    return;
                }
                childNode = hitInfo.Node;
                childNode.SetValue(1, m_dragfld);
                // The assigned standard field is no longer unmatched, so it leaves treeList2.
                treeList2.DeleteNode(m_treeList2NodeTemp);  
                // m_hashtFld is the same dictionary object stored in m_hashtLayerAll for this
                // layer, so the new mapping reaches Import. For example, dropping "NAME" on source
                // row "XM" sets m_hashtFld["XM"] = "NAME".
                if (m_hashtFld.ContainsKey(childNode.GetDisplayText(0)))
                {
                    m_hashtFld[childNode.GetDisplayText(0)] = m_dragfld;
                }
            }
        }

        /// <summary>
        /// 源结构进入拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList2_DragEnter(object sender, DragEventArgs e)
        {
            // Same rule as treeList1_DragEnter: dragging within treeList2 is switched off, and a
            // drag from treeList1 gets the Copy effect.
            if (m_CurTreeList == treeList2)
            {
                treeList2.OptionsBehavior.DragNodes = false;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// 源结构进入拖拽接受
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList2_DragDrop(object sender, DragEventArgs e)
        {

            if (!string.IsNullOrEmpty(m_dragfld))
            {
                TreeListHitInfo hitInfo = treeList2.CalcHitInfo(this.treeList2.PointToClient(new Point(e.X, e.Y)));
                // The drop is taken on empty space or on any row with a name. It reverses a match
                // made in treeList1.
                if (hitInfo.Node == null || hitInfo.Node.GetDisplayText(0) != "")
                {
                    // The standard field goes back to the unmatched list as a new top-level node.
                    treeList2.AppendNode(new object[] { m_dragfld }, null);
                    // m_treeList1NodeTemp is the row pressed in treeList1_MouseDown, so it is the
                    // row whose match is being undone.
                    m_treeList1NodeTemp.SetValue(1, null);
                    if (m_hashtFld.ContainsKey(m_treeList1NodeTemp.GetDisplayText(0)))
                    {
                        // The key stays with a null value, so the source field is still listed, as
                        // unmatched, the next time the layer is shown.
                        m_hashtFld[m_treeList1NodeTemp.GetDisplayText(0)] = null;
                    }
                }
            }
        }
        #endregion
        
        //进度条显示更新
        private void progressBar1_VisibleChanged(object sender, EventArgs e)
        {
            // panel1 is the bar's container, so it is shown and hidden together with the bar.
            panel1.Visible = progressBar1.Visible;  
        }

        //图层节点检查后处理
        private void treeList3_AfterCheckNode(object sender, NodeEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }
            // Selecting the node keeps the highlighted row in step with the layer whose fields are
            // shown.
            e.Node.Selected = true;
            // An unchecked layer shows no fields. A checked one becomes the current layer, and its
            // mapping is redrawn.
            if (e.Node.CheckState == CheckState.Unchecked)
            {
                treeList1.ClearNodes();
                treeList2.ClearNodes();
            }
            else
            {
                treeList1.ClearNodes();
                treeList2.ClearNodes();
                m_treeList3NodeTemp = e.Node;
                string strLayerName = m_treeList3NodeTemp.GetDisplayText(0);
                //展示图层列表
                layerDataDisplay(strLayerName);
            }
        }

        //鼠标事件，判定选择的图层
        private void treeList3_MouseDown(object sender, MouseEventArgs e)
        {
            // Restores the normal cursor on any press in the layer list.
            SetDefaultCursor ();
            TreeListHitInfo hitInfo = treeList3.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node == null)
            {
                return;
            }
            // Mirrors treeList3_AfterCheckNode: pressing a checked layer shows its fields, and
            // pressing an unchecked one empties both field lists.
            if (hitInfo.Node.CheckState == CheckState.Unchecked)
            {  
                treeList1.ClearNodes();
                treeList2.ClearNodes();          
            }
            else
            {
                treeList1.ClearNodes();
                treeList2.ClearNodes();
                m_treeList3NodeTemp = hitInfo.Node;

                string strLayerName = m_treeList3NodeTemp.GetDisplayText(0);
                //展示图层列表
                layerDataDisplay(strLayerName);
            }
        }
        #region 关键数据获取
        /// <summary>
        /// 获取配置信息
        /// </summary>
        private void GetLayerData()
        {
            // Rebuilds m_allLayerConfig from an XML file: each child of Configuration/Config is
            // one layer, named by its LyrName and stdName attributes. Each Fld child maps a srcFld
            // to a stdFld.
            m_allLayerConfig.Clear();
            Dictionary<string, string> hashtsName = new Dictionary<string, string>();
            string strPath = "";
            if (!File.Exists(strPath))
            {
                return;
            }
            XmlDocument mXmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external resources referenced by the document.
            mXmlDoc.XmlResolver = null;
            mXmlDoc.Load(strPath);
            XmlNode rootNode = mXmlDoc.SelectSingleNode("Configuration/Config");
            XmlNodeList childNodeList = rootNode.ChildNodes;
            string strLyrName = null;
            string strLyrEName = null;
            foreach (XmlNode childNode in childNodeList)
            {
                XmlLayerConfig xmlLayer = new XmlLayerConfig();
                xmlLayer.fldList = new List<XmlFldConfig>();
                XmlElement xmlNode = childNode as XmlElement;
                strLyrName = xmlNode.GetAttribute("LyrName");
                strLyrEName = xmlNode.GetAttribute("stdName");
                xmlLayer.layertName = strLyrName;
                xmlLayer.layereName = strLyrEName;
                XmlNodeList listItem = childNode.SelectNodes("Fld");
                if (listItem != null)
                {
                    xmlLayer.HasFld = true;
                    for (int i = 0; i < listItem.Count; i++)
                    {
                        XmlFldConfig fldconfig = new XmlFldConfig();
                        XmlElement xmlNode2 = listItem[i] as XmlElement;
                        string strstdFldName = xmlNode2.GetAttribute("stdFld");
                        string strsrcFldName = xmlNode2.GetAttribute("srcFld");
                        fldconfig.stdFldName = strstdFldName;
                        fldconfig.srcFldName = strsrcFldName;
                        xmlLayer.fldList.Add(fldconfig);

                    }
                }
                else
                {
                    xmlLayer.HasFld = false;
                }
                m_allLayerConfig.Add(xmlLayer);
            }
        }

        //固定数据配置使用
        public void GetOutLayerData(Dictionary<DataRow, DcDataUpLoadItem>  dicLayer)
        {
            // Opens each upload item's target class, adds one checked node per layer name to
            // treeList3, and registers an empty mapping dictionary and the opened class under that
            // name.
            if (dicLayer == null)
            {
                return;
            }

            int  treeCount=0;
            foreach (DcDataUpLoadItem item in dicLayer.Values)
            {
                if (item == null || item.m_itemBasicInfo == null)
                {
                    continue;
                }
                // Every item with basic info overwrites this, including items skipped below, so
                // the last such item decides the subject.
                m_strSubjectName = item.m_itemBasicInfo.m_strSubject;
                string strLayerName = item.m_itemBasicInfo.m_strDesLayerName;
                string strClsUrl = item.m_itemBasicInfo.m_strDesDataUrl;
                if (string.IsNullOrEmpty(strLayerName) || string.IsNullOrEmpty(strClsUrl))
                {
                    continue;
                }
                IVectorCls pVectorCls = null;   
                // Symbol data opens as an annotation class. Text, line and point data open as
                // simple feature classes. Unknown and every other geometry type is skipped.
                switch (item.m_itemBasicInfo.m_desDataGeomType )
                {
                    case MapGIS.GeoObjects.GeomType.GeoUnKnown:
                        continue;
                    case MapGIS.GeoObjects.GeomType.GeoSymbol:
                        pVectorCls = new AnnotationCls();
                        break;
                    case MapGIS.GeoObjects.GeomType.GeoText:
                        pVectorCls = new SFeatureCls();
                        break;
                    case MapGIS.GeoObjects.GeomType.GeoLine:
                        pVectorCls = new SFeatureCls();
                        break;
                    case MapGIS.GeoObjects.GeomType.GeoPoint:
                        pVectorCls = new SFeatureCls();
                        break;
                    default :
                        continue;
                }
                if (pVectorCls == null)
                {
                    continue;
                }
                //打开存储
                if (!pVectorCls.Open(strClsUrl))
                {
                    continue;
                }
                int count = pVectorCls.Count;
                // Tells the finalizer that classes were opened by this form.
                m_isOpen = true;
                // A repeated layer name is listed once and keeps its first opened class. The third
                // column holds treeCount, the number of items opened before this one.
                if (m_hashtLayerAll[strLayerName] == null)
                {
                    treeList3.AppendNode(new object[] { strLayerName, null, treeCount.ToString() }, null);
                    Dictionary<string,string> dictStr = new Dictionary<string,string>();
                    m_hashtLayerAll.Add(strLayerName, dictStr);
                }
                if (!m_hashtSrcLayer.ContainsKey(strLayerName))
                {
                    m_hashtSrcLayer.Add(strLayerName, pVectorCls);
                }
               treeCount++;
            }
            treeList3.OptionsView.ShowCheckBoxes = true;
            treeList3.ExpandAll();
            treeList3.BestFitColumns();
            // Only top-level nodes exist here, and all start checked, so every layer is included
            // in the upgrade by default.
            for (int i = 0; i < treeList3.Nodes.Count; i++)
            {
                treeList3.Nodes[i].CheckState = CheckState.Checked;
            }   
        }


        //获取本地的地图图层数据
        public void GetMapData()
        {
            // Lists every vector layer of the current map in treeList3 and registers its data
            // class and an empty mapping dictionary by layer name, as GetOutLayerData does.
            Map mapCur = BaseGlobalOper.bridadorGetCurMap();
            string strLayerName = null;
            string strDataSetName = null;
            if (mapCur != null)
            {
                BaseMapOper.bridadorMapGetAllLayer(mapCur, ref m_mapLyrList);
               
                for (int i = 0; i < m_mapLyrList.Count; i ++)
                {
                    MapLayer pMapLayer = m_mapLyrList[i];
                    strLayerName = pMapLayer.Name;
                    IVectorCls pVectorCls = pMapLayer.GetData() as IVectorCls;
                    // Layers whose data is not a vector class are skipped, so the index stored in
                    // column 2 can have gaps. For example, with a non-vector layer at index 1, the
                    // nodes get 0, 2, 3.
                    if (pVectorCls == null)
                    {
                        continue;
                    }
                    strDataSetName = (pVectorCls as IBasCls).ClsName;
                    if (m_hashtLayerAll[strLayerName] == null)
                    {
                        treeList3.AppendNode(new object[] { strLayerName, null, i.ToString() }, null);
                        Dictionary<string, string> dictStr = new Dictionary<string, string>();
                        m_hashtLayerAll.Add(strLayerName, dictStr);
                    }
                    if (!m_hashtSrcLayer.ContainsKey(strLayerName))
                    {
                        m_hashtSrcLayer.Add(strLayerName, pVectorCls);
                    }
                }
                treeList3.OptionsView.ShowCheckBoxes = true;
                treeList3.ExpandAll();
                treeList3.BestFitColumns();
                for (int i = 0; i < treeList3.Nodes.Count; i++)
                {
                    treeList3.Nodes[i].CheckState = CheckState.Checked;
                }           
            }
        }
        #endregion
        
        #region 关键数据处理
        /// <summary>
        /// Set only by GetOutLayerData. The finalizer checks it before closing anything.
        /// </summary>
        private bool m_isOpen = false;
        /// <summary>
        /// Used on mouse down in treeList3 to restore the normal cursor.
        /// </summary>
        private void SetDefaultCursor()
        {
            this.Cursor = Cursors.Default;
        }
        #endregion

        #region 界面处理
        //全选按钮操作
        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            // Select-all sets every layer's check state and either redraws the focused layer or
            // empties both field lists.
            if (checkEdit1.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < treeList3.Nodes.Count; i++)
                {
                    treeList3.Nodes[i].CheckState = CheckState.Checked;
                }
                if (treeList3.FocusedNode != null)
                {
                    layerDataDisplay(treeList3.FocusedNode.GetDisplayText(0));
                }
            }
            else
            {
                for (int i = 0; i <treeList3.Nodes.Count; i ++)
                {
                    treeList3.Nodes[i].CheckState = CheckState.Unchecked;
                }
                treeList1.ClearNodes();
                treeList2.ClearNodes();
            }
        }
        #endregion

        #region 匹配
        //自动匹配赋值
        private void LayerDataBath()
        {
            // For each map layer, fills the mapping dictionary stored in m_hashtLayerAll in place.
            // A source field also present in the standard class maps to itself. Otherwise it takes
            // the stdFld of a config entry whose srcFld matches, where the entry's layer matches
            // by either name. Anything else maps to null.
            Dictionary<string, string> hashtSrcFld = new Dictionary<string, string>();
            ArrayList srcFldNameList = new ArrayList();
            ArrayList stdFldNameList = new ArrayList();
            bool isBackFld=false;
            for(int i=0;i<m_mapLyrList.Count;i++)
            {
                string strLayerName = m_mapLyrList[i].Name;
                hashtSrcFld = m_hashtLayerAll[strLayerName] as Dictionary<string, string>; ;
                IVectorCls pSrcCls = m_mapLyrList[i].GetData() as IVectorCls;
                IVectorCls pStdCls = m_hashtStdLayer[strLayerName] as IVectorCls;

                if (m_hashtSrcLayer[strLayerName] == null)
                {
                    m_hashtSrcLayer.Add(strLayerName, pSrcCls);
                }
                srcFldNameList = DataPro.FldNameList(pSrcCls);
                stdFldNameList = DataPro.FldNameList(pStdCls);
                foreach (string srcFldName in srcFldNameList)
                {
                    string strFldName = srcFldName;
                    // ID, mpArea, mpPerimeter and mpLength are never mapped, so they never appear
                    // in treeList1.
                    if(strFldName=="ID"||strFldName=="mpArea"||strFldName=="mpPerimeter"||strFldName=="mpLength")
                    {
                        continue;
                    }
                    if (stdFldNameList.Contains(strFldName))
                    {
                        hashtSrcFld.Add(srcFldName, strFldName);
                    }
                    else if (!stdFldNameList.Contains(strFldName))
                    {
                        for (int j = 0; j < m_allLayerConfig.Count; j++)
                        {
                            if (strLayerName == m_allLayerConfig[j].layereName || strLayerName == m_allLayerConfig[j].layertName)
                            {
                                for (int q = 0; q < m_allLayerConfig[j].fldList.Count; q++)
                                {
                                    if (strFldName == m_allLayerConfig[j].fldList[q].srcFldName)
                                    {
                                        // Example: source field "XM" is missing from the standard
                                        // class, and a config entry for this layer has srcFld "XM"
                                        // and stdFld "NAME", so "XM" maps to "NAME".
                                        hashtSrcFld.Add(srcFldName, m_allLayerConfig[j].fldList[q].stdFldName);
                                        isBackFld = true;
                                    }
                                }
                            }
                        }
                        if (!isBackFld)
                        {
                            if(!hashtSrcFld.ContainsKey(srcFldName))
                            {
                                hashtSrcFld.Add(srcFldName, null);
                            }
                        }
                        // Reset for each field, so a config hit for one field does not stop the
                        // next one from getting its null entry.
                        isBackFld = false;
                    }
                }
            }
            if (treeList3.FocusedNode != null)
            {
                string strLayerName = treeList3.FocusedNode.GetDisplayText(0);
                //展示图层列表
                layerDataDisplay(strLayerName);
            }
        }
        //图层数据展示
        private void layerDataDisplay(string strLayerName)
        {
            // Redraws both field lists for one layer from the layer's dictionary in
            // m_hashtLayerAll and the standard class in m_hashtStdLayer.
            treeList1.ClearNodes();
            treeList2.ClearNodes();
            //获取图层列表数据
            m_srcFldNameList.Clear();
            m_stdFldNameList.Clear();
            m_unBathstdFldNameList.Clear();
            // This keeps a reference to the stored dictionary rather than a copy, which is why the
            // drag handlers' edits reach the upgrade. A layer removed by btnOk returns here with
            // both lists empty.
            m_hashtFld = m_hashtLayerAll[strLayerName]  as Dictionary<string, string>;
            if (m_hashtFld == null)
            {
                return;
            }
            m_srcFldNameList = DataPro.FldNameList(m_hashtSrcLayer[strLayerName] as IVectorCls);
            m_stdFldNameList = DataPro.FldNameList(m_hashtStdLayer[strLayerName] as IVectorCls);
            // Starts from all standard fields, then strikes out each one already assigned.
            // ArrayList.Remove ignores null and names not in the list.
            foreach (string stdFldName in m_stdFldNameList)
            {
                m_unBathstdFldNameList.Add(stdFldName);
            }
            ArrayList unBathFldRemove = new ArrayList();
            foreach (string key in m_hashtFld.Keys)
            {
                m_unBathstdFldNameList.Remove(m_hashtFld[key]);
                // One row per source field, with its standard field in column 1 or empty if
                // unmatched.
                treeList1.AppendNode(new object[] { key, m_hashtFld[key] }, null);
            }

            foreach (string unBathFld in m_unBathstdFldNameList)
            {
                // Example: standard fields ID, NAME, AREA with mapping XM→NAME, MJ→null give rows
                // "XM | NAME" and "MJ |", and treeList2 shows only AREA.
                if(unBathFld=="ID"||unBathFld=="mpArea"||unBathFld=="mpPerimeter"||unBathFld=="mpLength")
                {
                    continue;
                }
                treeList2.AppendNode(new object[] { unBathFld }, null);
            }
        }
        #endregion

        #region 执行结构升级

        #region 执行事件
        //执行默认结构升级
        private void btnOk_Click(object sender, EventArgs e)
        {
            //将没有选中的图层数据从升级的字典中清除
            for(int i=0;i<treeList3.Nodes.Count;i++)
            {
                // Unchecked layers are removed from both tables for the rest of this form's life,
                // so Import and DataProImport never see them.
                if(  treeList3.Nodes[i].CheckState==CheckState.Unchecked)
                {
                    string layerName = treeList3.Nodes[i].GetDisplayText(0);
                    m_hashtSrcLayer.Remove(layerName);
                    m_hashtLayerAll.Remove(layerName);
                }

            }
            if (m_dataPro != null)
            {
                m_dataPro.m_progressBarShow = DataPro.ProgressBarShow.XtraStyle;
                // Clear and add give Clear_AddProperty, clear alone gives Clear_None, add alone
                // gives None_AddProperty, and neither gives Default. chkAdd starts checked, so the
                // initial choice is None_AddProperty.
                if (chkClear.Checked)
                {
                    if (chkAdd.Checked)
                    {
                        m_dataPro.m_importOption = DataPro.ImportOptions.Clear_AddProperty;
                    }
                    else
                    {
                        m_dataPro.m_importOption = DataPro.ImportOptions.Clear_None;
                    }
                }
                else
                {
                    if (chkAdd.Checked)
                    {
                        m_dataPro.m_importOption = DataPro.ImportOptions.None_AddProperty;
                    }
                    else
                    {
                        m_dataPro.m_importOption = DataPro.ImportOptions.Default;
                    }
                }
                // When import is not executed here, the form closes with OK and keeps its prepared
                // tables and options, which DataProImport can then use.
                if (m_bExcuteImport)
                {
                    m_dataPro.Import(m_hashtSrcLayer, m_hashtStdLayer, m_hashtLayerAll);
                }
                else
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            else
            {
                DebugTool.yDebugStrTime("数据结构升级类为空！");
            }
        }

        /// <summary>
        /// 工作区升级接口
        /// </summary>
        /// <param name="strWorkName"></param>
        public void DataProImport(string strWorkName)
        {
            if (m_dataPro != null)
            {
                 // Runs the upgrade with the same three tables and options, directed at the named
                 // workspace.
                 m_dataPro.ImportByWorkName(m_hashtSrcLayer, m_hashtStdLayer, m_hashtLayerAll, strWorkName);               
            }
        }
        #endregion

        #endregion
        //窗口加载时，初始化进度条面板大小和位置
        private void FormPropertyConnection_Load(object sender, EventArgs e)
        {
            // Hides the progress panel and centers it on the form. For example, a form 800 wide
            // puts the panel's left edge at (800 − 400) / 2 = 200.
            panel1.Visible = false;
            panel1.Width = 400;
            panel1.Height = 35;
            progressBar1.Width = 380;
            progressBar1.Height = 15;
            panel1.Left = (this.Width- 400) / 2;
            panel1.Top = (this.Height - 50)/2 ;
            progressBar1.Top = 10;
            progressBar1.Left = 10;
        }
        //退出按钮
        private void btnQuit_Click(object sender, EventArgs e)
        {
            // Only closes the form. No import is run.
            this.Close();
        }
        //是否维护属性默认值
        private void chkMaintain_CheckedChanged(object sender, EventArgs e)
       {
            try
            {
                // Passes the check box state to DataPro as its m_bIsMaintai flag. Any exception is
                // shown in a message box instead of escaping the event.
                if (chkMaintain.CheckState == CheckState.Checked)
                {
                    m_dataPro.m_bIsMaintai = true;
                }
                else
                {
                    m_dataPro.m_bIsMaintai = false;
                }
            }
            catch (Exception error)
            {
                XtraMessageBox.Show(error.Message);
            }
        }
        //是否转化英文字段
        private void checkEditIsEnToCn_CheckedChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 释放已打开的要素类
        /// </summary>
        ~FormPropertyConnection()
        {
            // Runs on the finalizer thread when the form is collected. It closes each non-null
            // class in m_arrOpenCls, but only if GetOutLayerData opened classes.
            if (m_isOpen)
            {
                if (m_arrOpenCls == null)
                {
                    return;
                }
                foreach (SFeatureCls pCls in m_arrOpenCls)
                {
                    if (pCls == null)
                    {
                        continue;
                    }
                    pCls.Close();
                }
            }
        }
        /// <summary>
        /// The simple feature classes that the finalizer closes.
        /// </summary>
        private List<SFeatureCls> m_arrOpenCls = new List<SFeatureCls>() ;
        #endregion
    }

}
