/*
 * Builds a map view for one set of changes: the vector classes passed in are filtered, copied into
 * temporary classes, wrapped as map layers and shown in a map control above an attribute table.
 * IniLyr builds the layers. IniData then puts them into a new map, either at the root or inside
 * group layers, saves and reopens the document through a temporary file, and sets the starting
 * extent. IniData runs on Load for the full constructor, or right away from SetPara. After each
 * refresh the control reports its display rectangle through MapCtrlEndDraw, and m_mpCtrl_ReDraw
 * takes a rectangle back, so two views can follow each other. Selection is kept in step between
 * the workspace tree, the attribute table and the map, and left clicks on the filter layer set by
 * SetMapControl are raised in map coordinates through MapControlMouseDown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;
using System.Reflection;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.UI.Controls;
using System.IO;
using MapGIS.Desktop.UI.Controls;
using Bridador.BaseOneMap;

namespace Bridador.SurveyAlter
{
    using Bridador.BaseGisOper;
    using Bridador.JxEdit;
    using System.Drawing;
    using System.Windows.Forms;

    public class UCAlterItem : UserControl
    {
        /// <summary>
        /// Raised by the MouseEventArgs mouse-down handler with the click point converted into the
        /// filter layer's map coordinates.
        /// </summary>
        public delegate void MapControlMouseDownHandler(Dot dot);
        public event MapControlMouseDownHandler MapControlMouseDown=null;
        /// <summary>
        /// Event data for MapCtrlEndDraw; rctDisplayRect is the map control's DispRect at the
        /// moment the event is raised.
        /// </summary>
        public class MapCtrlEndDrawArg
        {
            public Rect rctDisplayRect { get; set; }

            public MapCtrlEndDrawArg()
            {

            }
        }

        public bool HasSetEndDrawEvent { get; set; }

        public string _strDes = "";

        /// <summary>
        /// Subscribers receive the map control as sender and its current display rectangle, so
        /// another view can be moved to the same extent.
        /// </summary>
        public delegate void MapCtrlEndDrawHandler(object sender, MapCtrlEndDrawArg e);
        public event MapCtrlEndDrawHandler MapCtrlEndDraw=null;

        /// <summary>
        /// Raised from the EventArgs-typed mouse-down handler, with the map control as the
        /// argument.
        /// </summary>
        public delegate void SetMapCtrlEndDrawHandler(object sender);
        public event SetMapCtrlEndDrawHandler SetMapCtrlEndDraw=null;

        /// <summary>
        /// 变更项
        /// </summary>
        private long m_lAlterNum = -1;

        private MapGIS.GISControl.MapControl m_mpCtrl = null;
        private UCAttDisplay m_attCtrl = null;
        private UcAttBrowse m_attBrowseCtrl = null;

        private DevExpress.XtraEditors.SplitContainerControl splitCtrlVert = null;
        private DevExpress.XtraEditors.SplitContainerControl splitCtrlHoriLeft = null;
        private DevExpress.XtraEditors.SplitContainerControl splitCtrlHoriRight = null;

        private MapGIS.UI.Controls.MapWorkSpaceTree m_wSpaceTree = null;

        /// <summary>
        /// m_doc is taken from the workspace tree in IniData, so the tree and the map control share
        /// one document.
        /// </summary>
        private MapGIS.GeoMap.Document m_doc = null;//地图文档对象
        private MapGIS.GeoMap.Map m_mp = null;//地图对象
        /// <summary>
        /// Keyed by the source class name, which IniLyr also uses as the layer name; a key of the
        /// form "x;y" makes IniData place the layer in a group layer derived from "x".
        /// </summary>
        private Dictionary<string, MapLayer> m_dicMpLyr = new Dictionary<string, MapLayer>();
        /// <summary>
        /// Used as the QueryDef filter in IniLyr, so it must be set before IniLyr runs; the
        /// constructor and SetPara both assign it first.
        /// </summary>
        public string m_strFilterExpress = null;
        /// <summary>
        /// Last display rectangle and scale, captured by each view-change handler just before
        /// MapCtrlEndDraw is raised.
        /// </summary>
        private Rect m_nForeDispRect = null;
        private double m_dForeScale = 0;

        /// <summary>
        /// When non-null, it receives SelectFinished from the selection tool that SetMapControl
        /// creates.
        /// </summary>
        private AlterProcess owner = null;

        #region 地图窗体显示

        /// <summary>
        /// Sizes saved when SetVisibleElemet hides the tree or the attribute table, so they can be
        /// restored when it is shown again.
        /// </summary>
        private int nTreeWidth = 0;//TreeView的宽度
        private int nAttHeight = 0;//Attribute的高度

        /// <summary>
        /// Last visibility applied by SetVisibleElemet; a request that matches it is ignored, so
        /// hiding twice does not overwrite a saved size with 0.
        /// </summary>
        private bool IsTreeVisibleFore = true; //TreeView可见性
        private bool IsAttVisibleTure = true; //Attribute可见性

        /// <summary>
        /// Chooses which panel of splitCtrlVert holds the map/attribute split; InitControls reads
        /// it, so it must be set before InitControls runs.
        /// </summary>
        private bool m_IsTreeInRight = false;

        #endregion

        /// <summary>
        /// Two-column table of field name and value, cleared and refilled by both UpdateAttBrowe
        /// overloads and bound to the attribute browser.
        /// </summary>
        private DataTable propertyTable = null;//属性表

        /// <summary>
        /// 构造一个变更地图视图，PS：默认左边属性表，右边地图。
        /// </summary>
        /// <param name="alterParam">变更参数</param>
        /// <param name="owner">调用者</param>
        /// <param name="IsTreeInRight">属性表放在右边？</param>
        /// <param name="rectInit">初始显示范围</param>
        /// <param name="dicLyrLabelFlds">图层标记字段:key==图层名,value==标记字段名</param>
        public UCAlterItem(AlterItemParam alterParam, AlterProcess owner, bool IsTreeInRight = false, Rect rectInit = null, Dictionary<string, string> dicLyrLabelFlds = null)
        {
            // IniLyr reads dicLyrSmpLbl and m_strFilterExpress, so both are assigned before IniLyr
            // is called. IniData is not called here; it runs in UCAlterItem_Load and uses
            // m_rectInit, which is set at the end of the constructor.
            dicLyrSmpLbl = dicLyrLabelFlds;
            m_lAlterNum = alterParam.lAlterNum;

            m_IsTreeInRight = IsTreeInRight;
            m_strFilterExpress = alterParam.strFilterExpress;

            // IniLyr only builds layer objects and touches no controls, so it can run before the
            // controls exist.
            IniLyr(alterParam.dicVectCls);
            InitializeComponent();
            InitControls();

            propertyTable = new DataTable();
            propertyTable.Columns.Add("字段");
            propertyTable.Columns.Add("值");

            this.owner = owner;

            this.m_rectInit = rectInit;
        }

        /// <summary>
        /// Reloads the layers for new parameters and rebuilds the map at once; IniData receives no
        /// initial rectangle here, so the view falls back to Restore.
        /// </summary>
        public void SetPara(AlterItemParam alterParam, Dictionary<string, string> dicLyrLabelFlds = null)
        {
            dicLyrSmpLbl = dicLyrLabelFlds;
            m_lAlterNum = alterParam.lAlterNum;
            m_strFilterExpress = alterParam.strFilterExpress;
            IniLyr(alterParam.dicVectCls);
           
            IniData();
        }

        /// <summary>
        /// 初始化一个变更地图视图，PS：默认左边属性表，右边地图。
        /// </summary>
        public UCAlterItem()
        {
            // This constructor leaves m_dicMpLyr empty and m_IsTreeInRight false, so the map shows
            // no layers until SetPara is called; UCAlterItem_Load still calls IniData with a null
            // m_rectInit.
            InitializeComponent();

            propertyTable = new DataTable();
            propertyTable.Columns.Add("字段");
            propertyTable.Columns.Add("值");
            HasSetEndDrawEvent = false;
            InitControls();


            propertyTable = new DataTable();
            propertyTable.Columns.Add("字段");
            propertyTable.Columns.Add("值");
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            // All panels are built in code rather than in InitializeComponent, which only attaches
            // the Load and Resize handlers.
            m_wSpaceTree = new MapGIS.UI.Controls.MapWorkSpaceTree();
            m_mpCtrl = new MapGIS.GISControl.MapControl();
            splitCtrlVert = new DevExpress.XtraEditors.SplitContainerControl();
            splitCtrlHoriLeft = new DevExpress.XtraEditors.SplitContainerControl();
            splitCtrlHoriRight = new DevExpress.XtraEditors.SplitContainerControl();
            m_attCtrl = new UCAttDisplay();
            m_attBrowseCtrl = new UcAttBrowse();

            // Horizontal = false stacks the two panels of each inner split on top of each other,
            // so the map sits above the attribute table.
            this.splitCtrlHoriLeft.Horizontal = false;
            this.splitCtrlHoriRight.Horizontal = false;

            m_wSpaceTree.Dock = DockStyle.Fill;
            this.splitCtrlVert.Dock = DockStyle.Fill;
            this.m_attCtrl.Dock = DockStyle.Fill;

            this.splitCtrlVert.Dock = DockStyle.Fill;
            this.splitCtrlHoriLeft.Dock = DockStyle.Fill;
            this.splitCtrlHoriRight.Dock = DockStyle.Fill;
            this.m_mpCtrl.Dock = DockStyle.Fill;
            this.m_attBrowseCtrl.Dock = DockStyle.Fill;
            // Only the panel holding the map/attribute split is made visible, so the vertical
            // split shows that split alone and the other panel stays hidden.
            if (!m_IsTreeInRight)
            {
                this.splitCtrlVert.Panel2.Controls.Add(this.splitCtrlHoriRight);
                splitCtrlVert.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel2;
            }
            else
            {
                this.splitCtrlVert.Panel1.Controls.Add(this.splitCtrlHoriRight);
                splitCtrlVert.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            }
            this.splitCtrlHoriLeft.Panel1.Controls.Add(this.m_wSpaceTree);
            this.splitCtrlHoriLeft.Panel2.Controls.Add(this.m_attBrowseCtrl);
            this.splitCtrlHoriRight.Panel1.Controls.Add(this.m_mpCtrl);
            this.splitCtrlHoriRight.Panel2.Controls.Add(this.m_attCtrl);
            // Any resize of the map panel calls Restore, which resets the view to the map's full
            // extent and drops the current zoom.
            this.splitCtrlHoriRight.Panel1.Resize += new EventHandler(splitCtrlHoriRightPanel1_Resize);

            this.Controls.Add(this.splitCtrlVert);

            m_mpCtrl.MapRefreshMode = ViewRefreshMode.AllLayers;

            m_wSpaceTree.SelectionChanged += m_wSpaceTree_SelectionChanged;
            // After each redraw the current extent is reported through MapCtrlEndDraw.
            m_mpCtrl.PostRefresh += m_mpCtrl_PostRefresh;
            
            m_mpCtrl.MouseDown += m_mpCtrl_MouseDown;
        }

        /// <summary>
        /// Forwards a mouse press to SetMapCtrlEndDraw subscribers, passing the map control.
        /// </summary>
        void m_mpCtrl_MouseDown(object sender, EventArgs e)
        {
            SetMapCtrlEndDraw(m_mpCtrl);
           
        }

        /// <summary>
        /// 地图控件显示范围改变时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_mpCtrl_DataViewGetBound(object sender, EventArgs e)
        {
            // Captures the extent and scale, then notifies MapCtrlEndDraw subscribers with a fresh
            // argument object.
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (null != MapCtrlEndDraw)
            {
                MapCtrlEndDraw(m_mpCtrl, args);
            }
        }

        /// <summary>
        /// 在地图控件中將地圖移動後發生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mapControl_PostMoveMap(object sender, EventArgs e)
        {
            // Same capture-and-notify step as the display-range handler, taken after the map is
            // panned.
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };
            if (null != MapCtrlEndDraw)
            {
                MapCtrlEndDraw(m_mpCtrl, args);
            }
        }

        /// <summary>
        /// 在地图控件中将图形缩小后发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mapControl_PostZoomOutMap(object sender, EventArgs e)
        {
            // Same capture-and-notify step, taken after a zoom out.
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };
            if (null != MapCtrlEndDraw)
            {
                MapCtrlEndDraw(m_mpCtrl, args);
            }
        }

        /// <summary>
        /// 在地图控件中将图形放大后发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mapControl_PostZoomInMap(object sender, EventArgs e)
        {
            // Same capture-and-notify step, taken after a zoom in.
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };
            if (null != MapCtrlEndDraw)
            {
                MapCtrlEndDraw(m_mpCtrl, args);
            }
        }

        /// <summary>
        /// 在地图控件中滚动鼠标滚轮放缩视图时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mpCtrl_DoingWheel(object sender, EventArgs e)
        {
            // Same capture-and-notify step, taken while the mouse wheel zooms the view.
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };
            if (null != MapCtrlEndDraw)
            {
                MapCtrlEndDraw(m_mpCtrl, args);
            }
        }

        #region 添加图层

        /// <summary>
        /// Replaces m_dicMpLyr with one layer per vector class. Each class is queried with
        /// m_strFilterExpress, and the matching records are copied into a temporary class that the
        /// layer points to, so the map shows only the filtered subset and never the source data. A
        /// null dictionary returns early and keeps the previous layers.
        /// </summary>
        private void IniLyr(Dictionary<string, IVectorCls> lstVectCls)
        {
            if (lstVectCls == null)
            {
                return;
            }
            
            RecordSet srcRecords = null, tmpRecords;
            MapLayer mpLyr = null;
            IVectorCls vecCls, tmpVecCls;
            IBasCls basCls;
            //名称作为关键字，确保不重复，并且方便后续创建地图;
            //如果不是矢量子图，则不重复打开
            m_dicMpLyr = new Dictionary<string, MapLayer>();
            foreach (string clsName in lstVectCls.Keys) 
            {
                tmpVecCls = null;
                // Entries are cast to IBasCls and tested for IVectorCls; anything else is skipped
                // and gets no layer.
                basCls = lstVectCls[clsName] as IBasCls;
                if (!(basCls is IVectorCls))
                {
                    //非矢量数据
                    continue;
                }

                // The layer type follows the class type: annotation classes get an Anno vector
                // layer, simple feature classes an SFeature vector layer, and object classes an
                // ObjectLayer.
                if (basCls is AnnotationCls)
                {
                    mpLyr = new VectorLayer(VectorLayerType.Anno);
                }
                else if (basCls is SFeatureCls)
                {
                    mpLyr = new VectorLayer(VectorLayerType.SFeature);
                }
                else if (basCls is ObjectCls)
                {
                    mpLyr = new ObjectLayer();
                }

               mpLyr.Name = clsName;
               // The layer is detached before its URL is replaced by the temporary copy's URL.
               mpLyr.DetachData();
                
                vecCls = basCls as IVectorCls;
                QueryDef queryDef = new QueryDef();
                queryDef.Filter = m_strFilterExpress;
                srcRecords = vecCls.Select(queryDef);

                // Copies the selected records into tmpVecCls; when the copy comes back null the
                // class gets no entry in m_dicMpLyr.
                AlterCommonOper.CopyVectClsByRecordSet(vecCls, srcRecords, out tmpVecCls);
                
                if (null!=tmpVecCls)
                {
                    // The model name of the source class is carried over to the copy.
                    tmpVecCls.ModelName = vecCls.ModelName;
                    mpLyr.URL = ((IBasCls)tmpVecCls).URL;
                    
                    // ConnectData runs after the URL is set, so the layer opens the temporary
                    // copy.
                    mpLyr.ConnectData();
                    if (mpLyr is VectorLayer)
                    {
                        ((VectorLayer)mpLyr).SymbolShow = true;//设置图层可见性

                        
                        // Region layers get a visible border drawn with a LinInfo whose first pen
                        // width is 1 and whose colour array is new int[3], which holds zeros, i.e.
                        // RGB(0,0,0).
                        if (mpLyr.GeometryType == GeomType.eRegion)//面实体琐碎
                        {
                            ((VectorLayer)mpLyr).ShowRegBorder = true;//设置边线可见性
                            ((VectorLayer)mpLyr).RegBorderSymbolShow = true;//设置边线符号可见性
                            LinInfo lineInfo = new LinInfo();//边线样式,设置不黑
                            float[] penWidths = lineInfo.OutPenW;
                            penWidths[0] = 1;
                            lineInfo.OutPenW = penWidths;
                            lineInfo.OutClr = new int[3];//RGB(0,0,0)

                            ((VectorLayer)mpLyr).BorderLinInfo = lineInfo;
                        }

                        // A label is attached only when the class name is a key in dicLyrSmpLbl;
                        // the value is used directly as the label expression.
                        if (dicLyrSmpLbl != null && dicLyrSmpLbl.ContainsKey(clsName))
                        {
                            SimpleLabel mapLblLyr = new SimpleLabel();
                            mapLblLyr.LabelExpression = dicLyrSmpLbl[clsName];
                            mapLblLyr.HighlightClr = 6;
                            mapLblLyr.LabelGeomType = LabelGeomType.eFreeRegion;//除点以外的几何类型都标注
                            mapLblLyr.Priority = 1;
                            mapLblLyr.Visible = true;

                            mpLyr.Label = mapLblLyr;
                        }
                    }

                    // Only successfully copied classes are added, and keys cannot repeat because
                    // they come from the keys of the input dictionary.
                    m_dicMpLyr.Add(clsName, mpLyr);
                }
            }
        }

        #region 初始化数据

        /// <summary>
        /// 初始化连通区变更文档
        /// </summary>
        private void IniData(Rect rectInit = null)
        {
            // Every existing map in the tree's document is cleared, so each call builds the view
            // from scratch out of m_dicMpLyr.
            m_doc=m_wSpaceTree.Document;
            m_doc.Title = "变更视图";
            Maps mapsCollInDoc = m_doc.GetMaps();
            mapsCollInDoc.Clear();
            m_mp = new Map();
            m_mp.Name = "新地图";
            string[] arr=null;
            String calInfo=null;
            String tjName=null;
            List<string> lstNeedCreateTjLyrs = new List<string>();
            foreach (var item in m_dicMpLyr.Keys)
            {
                // The part of a key before the first ';' names a group. For the key "A;B", "A" is
                // collected once into lstNeedCreateTjLyrs; keys without ';' add nothing.
                arr = item.Split(';');
                if (arr.Length > 1)
                    calInfo = arr[0];
                if (!string.IsNullOrEmpty(calInfo) && !lstNeedCreateTjLyrs.Contains(calInfo))
                    lstNeedCreateTjLyrs.Add(calInfo);
            }
            GroupLayer calGpLyr = null;
            foreach (var item in lstNeedCreateTjLyrs)
            {
                // Each collected prefix is turned into a group name by
                // AlterCommonOper.GetTjNameByCalInfo, and a group layer is created only if the map
                // does not already hold one with that name.
                tjName = AlterCommonOper.GetTjNameByCalInfo(item);
                calGpLyr = BaseMapOper.bridadorMapGetGroupLayer(m_mp, tjName);
                if (calGpLyr == null)
                {
                    calGpLyr = new GroupLayer();
                    calGpLyr.Name = tjName;
                    m_mp.Append(calGpLyr);
                }
            }

            MapLayer mpLyrCur = null;
            foreach (string key in m_dicMpLyr.Keys)
            {
                mpLyrCur = m_dicMpLyr[key];
                if (mpLyrCur == null)
                {
                    continue;
                }
                // tjName is reset for each key, so a key without ';' always goes to the map root.
                tjName = null;
                arr = key.Split(';');
                if (arr.Length > 1)
                    tjName = AlterCommonOper.GetTjNameByCalInfo(arr[0]);

                if (!string.IsNullOrEmpty(tjName))
                {
                    // A layer whose group cannot be found is not appended anywhere.
                    calGpLyr = BaseMapOper.bridadorMapGetGroupLayer(m_mp, tjName);
                    if (calGpLyr != null)
                        calGpLyr.Append(mpLyrCur);
                }
                else
                {
                    m_mp.Append(mpLyrCur);
                }
            }

            mapsCollInDoc.Append(m_mp);
            // The document is saved to alter.mapx next to the executing assembly and reopened, and
            // m_mp is replaced by map 0 of the reopened document; later code works on that map and
            // not on the one built above.
            string tmpDocumentFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "alter.mapx");

            m_doc.SaveAs(tmpDocumentFile); //设置MapGIS文档名称
            m_doc.Open(tmpDocumentFile); //打开MapGIS文档
            m_mp = m_doc.GetMaps().GetMap(0);
            m_mpCtrl.ActiveMap = m_mp;
            // Worked example: for an initial rectangle x 0..100, y 0..50, dx = 100 and dy = 50, so
            // dRatio = 2. dYDiff = 30 and dXDiff = 60, giving a display range of x -60..160 and y
            // -30..80.
            if (rectInit != null)
            {
                Rect retunRect = new Rect();

                double dXMin = rectInit.XMin;
                double dYMin = rectInit.YMin;

                double dXMax = rectInit.XMax;
                double dYMax = rectInit.YMax;

                double dx = dXMax - dXMin;
                double dy = dYMax - rectInit.YMin;

                // Both extents must be non-zero for dRatio to be computed.
                if (dx != 0 && dy != 0)
                {
                    // 矩形长宽比
                    double dRatio = dx / dy;

                    // bIsSlim is true whenever dx and dy have the same sign, which covers every
                    // rectangle with XMax > XMin and YMax > YMin.
                    bool bIsSlim = dRatio > 0.0 ? true : false;

                    double dXDiff = 0.0;
                    double dYDiff = 0.0;

                   if (bIsSlim)
                   {
                       dYDiff = 0.6 * dy;
                       dXDiff = dRatio * dYDiff;
                   }
                   else
                   {
                       dXDiff = 0.6 * dx;
                       dYDiff = dRatio * dXDiff;
                   }

                    retunRect.XMin = dXMin - dXDiff;
                    retunRect.YMin = dYMin - dYDiff;
                    retunRect.XMax = dXMax + dXDiff;
                    retunRect.YMax = dYMax + dYDiff;
                    m_mpCtrl.DispRect = retunRect;
                }
                else
                {
                    // A zero-width or zero-height initial rect cannot give a ratio, so the view
                    // falls back to Restore.
                    m_mpCtrl.Restore();
                }
            }
            else
                m_mpCtrl.Restore();

            // The temporary file is deleted only after the view has been set; the document stays
            // open in the workspace tree.
            File.Delete(tmpDocumentFile);

            // The attribute table is wired for page and row changes and then filled from the
            // reopened map.
            m_attCtrl.SelectedTblPageChanged += new UCAttDisplay.SelectedTblPageChangedEventHandler(m_attCtrl_SelectedTblPageChanged);
            m_attCtrl.SelectedAttRowChanged += new UCAttDisplay.SelectedAttRowChangedEventHandler(m_attCtrl_SelectedAttRowChanged);
            m_attCtrl.IniControls(m_mp);
            m_attCtrl.Refresh();
        }
        #endregion

        #endregion

        /// <summary>
        /// For a control 1000 pixels wide and 600 high, the vertical splitter goes to 300 (700 when
        /// the tree is on the right) and the map/attribute splitter to 420. The map is built only
        /// after that.
        /// </summary>
        private void UCAlterItem_Load(object sender, EventArgs e)
        {
            if ( m_IsTreeInRight)
            {
                if (splitCtrlVert != null)
                {
                    splitCtrlVert.SplitterPosition = (int)(Controls.Owner.Width * (1 - 0.3));
                }
            }
            else
            {
                if (splitCtrlVert != null)
                {
                    splitCtrlVert.SplitterPosition = (int)(Controls.Owner.Width * 0.3);
                }
            }

            if (splitCtrlHoriRight != null)
            {
                splitCtrlHoriRight.SplitterPosition = (int)(Controls.Owner.Height * 0.7);
            }
            IniData(m_rectInit);
        }

        #region 界面动作处理方法
        /// <summary>
        /// Resizing the map panel resets the view to full extent.
        /// </summary>
        private void splitCtrlHoriRightPanel1_Resize(object sender, EventArgs e)
        {
            m_mpCtrl.Restore();
        }

        /// <summary>
        /// The handler is detached while subscribers run and attached again afterwards. A
        /// subscriber that refreshes this control, for example through m_mpCtrl_ReDraw, therefore
        /// does not re-enter this handler and loop.
        /// </summary>
        void m_mpCtrl_PostRefresh(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect;
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg args = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };
            if (null != MapCtrlEndDraw)
            {
                m_mpCtrl.PostRefresh -= m_mpCtrl_PostRefresh;
                MapCtrlEndDraw(m_mpCtrl, args);
                m_mpCtrl.PostRefresh += m_mpCtrl_PostRefresh;
            }
        }

        /// <summary>
        /// Moves this view to a rectangle reported by another view and redraws it; a null rectangle
        /// is ignored.
        /// </summary>
        public void m_mpCtrl_ReDraw(Rect rctArg)
        {
            if (rctArg != null)
            {
                m_mpCtrl.DispRect = rctArg;
                m_mpCtrl.Refresh();
            }
        }

        /// <summary>
        /// Only MapLayer nodes switch the attribute table page, which is looked up by layer name;
        /// other tree nodes are ignored.
        /// </summary>
        void m_wSpaceTree_SelectionChanged(object sender, EventArgs e)
        {
            MapLayer file = m_wSpaceTree.SelectedNode as MapLayer;
            if (file != null)
            {
                m_attCtrl.UpdatePageChanged(file.Name, true);
            }
        }


        /// <summary>
        /// Only object IDs above 0 are handled. The layer is found by matching the current page
        /// name against every layer that BaseMapOper.bridadorMapGetAllLayer returns.
        /// </summary>
        void m_attCtrl_SelectedAttRowChanged(object sender, UCAttDisplay.SelectedAttRowEventArg e)
        {
            long objID = e.nCurOid;
            if (objID > 0)
            {
                m_mpCtrl.ClearFocusData();
                m_mpCtrl.EndFlash();

                IVectorCls vectCls = null;
                List<MapLayer> lstMapLayers = new List<MapLayer>();
                MapLayer map = null;

                BaseMapOper.bridadorMapGetAllLayer(m_mp, ref lstMapLayers);
                if (lstMapLayers != null && lstMapLayers.Count > 0)
                {
                    foreach (MapLayer item in lstMapLayers)
                    {
                        if (item.Name == e.strCurPageName)
                        {
                            map = item;
                            vectCls = item.GetData() as IVectorCls;
                            break;
                        }
                    }
                }

                if (vectCls != null)
                {
                    Rect rect = vectCls.GetRect(objID);
                    if (rect == null)
                    {
                        return;
                    }
                    // A rectangle with zero width or zero height is widened by
                    // BaseGeometryOper.ExtentRect before it is used as the display range.
                    if (rect.XMax == rect.XMin || rect.YMax == rect.YMin)
                    {
                        rect = BaseGeometryOper.ExtentRect(rect, 100);
                    }
                    m_mpCtrl.DispRect = rect;
                    m_mpCtrl.Refresh();
                    // The selected object is pushed as focus data and flashed after the view has
                    // moved to it.
                    m_mpCtrl.PushFocusData(map, (int)objID);
                    m_mpCtrl.StartFlash(500, 5, 6);
                }
            }
        }

        /// <summary>
        /// The page name is first looked up among the map's direct layers; when that fails, it is
        /// searched with BaseMapOper.bridadorMapGetLayer, and the result becomes the selected tree
        /// node.
        /// </summary>
        void m_attCtrl_SelectedTblPageChanged(object sender, UCAttDisplay.SelectedTblPageEventArg e)
        {
            string tblName = e.strPageName;

            if (!string.IsNullOrEmpty(tblName))
            {
                int index = m_mp.IndexOf(tblName);
                DocumentItem file = null;
                if (index >= 0)
                    file = m_mp.get_Layer(index);
                else
                    file = BaseMapOper.bridadorMapGetLayer(m_mp, tblName);
                m_wSpaceTree.ClearSelection();
                m_wSpaceTree.SelectedNode = file;
            }
        }
        #endregion

        /// <summary>
        /// 设置可见性,仅处理Tree/Attribute
        /// </summary>
        public void SetVisibleElemet(bool IsTreeVisible, bool IsAttVisible)
        {
            // Hiding works by setting width or height to 0 and saving the old size; showing
            // restores the saved size only when it is non-zero.
            if (IsTreeVisible != IsTreeVisibleFore)
            {
                if (!IsTreeVisible)
                {
                    nTreeWidth = m_wSpaceTree.Width;//保留窗体宽度
                    m_wSpaceTree.Width = 0;
                }
                else
                {
                    if (nTreeWidth != 0)
                    {
                        m_wSpaceTree.Width = nTreeWidth;
                    }
                }

                IsTreeVisibleFore = IsTreeVisible;
            }

            if (IsAttVisible != IsAttVisibleTure)
            {
                if (!IsAttVisible)
                {
                    nAttHeight = m_attCtrl.Height;//保留窗体宽度
                    m_attCtrl.Height = 0;
                }
                else
                {
                    if (nAttHeight != 0)
                    {
                        m_attCtrl.Height = nAttHeight;
                    }
                }

                IsAttVisibleTure = IsAttVisible;
            }
        }

        /// <summary>
        /// Applies the same 30% / 70% splitter positions as UCAlterItem_Load whenever the control
        /// resizes, but only when Controls.Owner is set.
        /// </summary>
        private void UCAlterItem_Resize(object sender, EventArgs e)
        {
            if (splitCtrlVert != null && this.Controls.Owner != null)
            {
                if (m_IsTreeInRight)
                {
                    splitCtrlVert.SplitterPosition = (int)(Controls.Owner.Width * (1 - 0.3));
                }
                else
                {
                    splitCtrlVert.SplitterPosition = (int)(Controls.Owner.Width * 0.3);
                }
            }

            if (splitCtrlHoriRight != null && this.Controls.Owner != null)
            {
                splitCtrlHoriRight.SplitterPosition = (int)(Controls.Owner.Height * 0.7);
            }
        }

        /// <summary>
        /// 设置一个操作工具
        /// </summary>
        /// <param name="strFilterLayerName">图层名称</param>
        public void SetMapControl(string strFilterLayerName)
        {
            // The layer name is stored for the left-click handler and for UpdateAttBrowe(Dot).
            m_strFilterLayerName = strFilterLayerName;

            MouseButtons mBtn = MouseButtons.Left;
            SelectOption selOption = new SelectOption()
            {
                LayerCtrl = SelectLayerControl.Visible,
                UnMode = UnionMode.Set,
                SelMode = SelectMode.Over
            };

            // A rectangle selection tool on the left button, limited to visible layers; it
            // replaces the selection, uses geometric intersection and is filtered to the one named
            // layer.
            SelectDataEx selTool = new SelectDataEx(m_mpCtrl, null, selOption, MapGIS.GISControl.IATool.SelectType.Rect, MapGIS.GeoDataBase.SpaQueryMode.Mode_Geo_Intersect, mBtn, true);

            string[] strLyrNames = { strFilterLayerName };

            selTool.SetFilterLayers(strLyrNames);
            if (owner != null)
            {
                selTool.SelectFinished += owner.selTool_SelectFinished;

                m_mpCtrl.MouseDown += m_mpCtrl_MouseDown;
            }
        }

        /// <summary>
        /// Name of the layer used for click lookup, set only by SetMapControl; while it is null,
        /// clicks and UpdateAttBrowe(Dot) do nothing.
        /// </summary>
        private string m_strFilterLayerName = null;

        /// <summary>
        /// Handles left clicks only, and only when the filter layer exists in m_dicMpLyr. The
        /// click's window position is converted to map coordinates with that layer's spatial
        /// reference before MapControlMouseDown is raised.
        /// </summary>
        void m_mpCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (m_dicMpLyr == null || m_strFilterLayerName == null )
            {
                return;
            }

            MapLayer mpLyr = null;
            if (!m_dicMpLyr.TryGetValue(m_strFilterLayerName, out mpLyr))
            {
                return;
            }

            SRefData srf = mpLyr.GetSrefInfo();

            Dot dot = CoordinateTran.WpToMp(m_mpCtrl.Transformation, srf, e.Location.X, e.Location.Y);

            if ( MapControlMouseDown != null)
            {
                MapControlMouseDown(dot);
            }
        }

        /// <summary>
        /// The table and browser are cleared first, so a negative objID leaves both empty.
        /// Otherwise the layer is matched by name among the visible vector and annotation edit
        /// layers, and the object's fields are listed in field order, with null values shown as "".
        /// </summary>
        public void UpdateAttBrowe(long objID,string strID ,MapLayer maplayer)
        {
            propertyTable.Rows.Clear();
            m_attBrowseCtrl.ClearDataSource();
            m_attBrowseCtrl.SetLayerName(null);

            if (objID < 0)
            {
                return;
            }

            MapLayer map = null;
            List<MapLayer> lstMapLayers = m_mpCtrl.ActiveMap.GetEditLayer(EditLayerType.VectorAndAnno,SelectLayerControl.Visible);
            foreach (var item in lstMapLayers)
            {
                if (item.Name==maplayer.Name)
                {
                    map = item;
                    break;
                }
            }

            SFeatureCls vectCls = map.GetData() as SFeatureCls;
            Record record = null;
            IGeometry geom = null;
            GeomInfo info = null;
            string sColName = "";
            string sColValue = "";
            Fields cols = vectCls.Fields;
            vectCls.Get(objID,out geom,out record,out info);
            if (record !=null)
            {
                for (int i = 0; i < cols.Count; i++)
                {
                    Field col = cols.GetItem(i);
                    sColName = col.FieldName;
                    if (record.get_IsFldNULL(i))
                    {
                        sColValue = "";
                    }
                    else
                    {
                        sColValue = record.get_FldVal(i).ToString();
                    }
                    propertyTable.Rows.Add(new object[] { sColName, sColValue });
                }
                // The object's geometry replaces any earlier focus and is flashed.
                m_mpCtrl.EndFlash();
                m_mpCtrl.ClearFocusData();
                m_mpCtrl.PushFocusData(geom,info);
                m_mpCtrl.StartFlash(500, 5, 6);
            }
            m_attBrowseCtrl.SetDataSource(propertyTable);
            m_attBrowseCtrl.SetLayerName(maplayer.Name);
        }

        /// <summary>
        /// Shows the attributes of the first object of the filter layer found near the given point.
        /// With no filter layer or no hit it returns, leaving the cleared browser empty.
        /// </summary>
        public void UpdateAttBrowe(Dot dot)
        {
            propertyTable.Rows.Clear();
            m_attBrowseCtrl.ClearDataSource();
            m_attBrowseCtrl.SetLayerName(null);

            MapLayer map = null;
            List<MapLayer> lstMapLayers = m_mpCtrl.ActiveMap.GetEditLayer(EditLayerType.VectorAndAnno, SelectLayerControl.Visible);
            foreach (var item in lstMapLayers)
            {
                if (item.Name == m_strFilterLayerName)
                {
                    map = item;
                    break;
                }
            }

            if(map==null)
                return;

            QueryDef queryDef = new QueryDef();
            // The search box reaches 0.0001 map units around the point in x and y.
            queryDef.SetNear(dot, 0.0001, 0.0001);
            SFeatureCls vectCls = map.GetData() as SFeatureCls;
            Record record = null; 
            string sColName = "";
            string sColValue = "";
            Fields cols = vectCls.Fields;
            RecordSet recordSet = vectCls.Select(queryDef);
            if (recordSet == null || recordSet.Count == 0)
            {
                return;
            }

            // Only the first record of the result set is shown and flashed.
            recordSet.MoveFirst();

            record = recordSet.Att;
            if (record != null)
            {
                for (int i = 0; i < cols.Count; i++)
                {
                    Field col = cols.GetItem(i);
                    sColName = col.FieldName;
                    if (record.get_FldVal(i) == null)
                    {
                        sColValue = "";
                    }
                    else
                    {
                        sColValue = record.get_FldVal(i).ToString();
                    }
                    propertyTable.Rows.Add(new object[] { sColName, sColValue });
                }
            }
            m_mpCtrl.EndFlash();
            m_mpCtrl.ClearFocusData();
            m_mpCtrl.PushFocusData(recordSet.Geometry, recordSet.Info);
            m_mpCtrl.StartFlash(500, 5, 6);
            m_attBrowseCtrl.SetDataSource(propertyTable);
            m_attBrowseCtrl.SetLayerName(m_strFilterLayerName);
        }
		
		 #region 比例尺字段
        
        /// <summary>
        /// Initial display rectangle from the full constructor; IniData reads it in
        /// UCAlterItem_Load.
        /// </summary>
        private MapGIS.GeoObjects.Geometry.Rect m_rectInit = null;

        /// <summary>
        /// 图层名对应标注字段
        /// </summary>
        private Dictionary<string, string> dicLyrSmpLbl = null;
        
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
            // Only the designer container is disposed here; base.Dispose disposes the controls in
            // the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCAlterItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCAlterItem";
            this.Size = new System.Drawing.Size(211, 150);
            this.Load += new System.EventHandler(this.UCAlterItem_Load);
            this.Resize += new System.EventHandler(this.UCAlterItem_Resize);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
