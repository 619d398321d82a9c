/*
 * Hosts a MapGIS map control that shows a temporary map built from caller-supplied vector classes,
 * each limited to a given list of object ids. Init must be called before anything else. It stores
 * the display condition, builds one layer per class through IniLyr, then lets IniData group those
 * layers, round-trip the map through a temporary mapx file and set the first display extent. After
 * each refresh, the current display rectangle and scale are cached in shared fields and passed to
 * MapCtrlEndDraw subscribers. Destory clears the active map and detaches the data of each built
 * layer.
 */
#region Using References

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MapGIS.UI.Controls;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Info;
using MapGIS.Desktop.UI.Controls;
using System.IO;
using System.Reflection;

#endregion

namespace Bridador.SurveyAlter
{
    public class UCMapContrl : UserControl
    {
        /// <summary>
        /// Assigned in IniLyr to the last class visited whose key is not "地类图斑" and has an entry in
        /// the id dictionary, even when that entry's id list is empty; IniData uses its range as
        /// the first display extent.
        /// </summary>
        private IVectorCls m_rectVcls = null;  // 记录当前地图视图范围的图层
        private MapControl m_mpCtrl = null;  //MapControl;
        private MapWorkSpaceTree m_wSpaceTree = null;
        private Document m_doc = null;
        private Map m_mp = null;
        /// <summary>
        /// Maps each caller key to its built layer. Keys shaped "code;rest" are placed under a
        /// group layer for that code. The dictionary stays null until Init is called with non-null
        /// inputs.
        /// </summary>
        private Dictionary<string, MapLayer> m_dicMpLyr = null;

        /// <summary>
        /// Updated by every end-of-draw handler before MapCtrlEndDraw is raised, so it holds the
        /// extent of the most recent refresh.
        /// </summary>
        private Rect m_nForeDispRect = null;
        private double m_dForeScale = 0;

        /// <summary>
        /// The left-click handler does nothing unless this holds a key present in m_dicMpLyr.
        /// </summary>
        private string m_strFilterLayerName = null;//过滤图层名称
        private Rect m_rectInit = null;//地图初始化显示范围

        /// <summary>
        /// Display condition passed to Init; IniLyr ANDs it with each layer's OID list.
        /// </summary>
        private string strEspView = "";

        /// <summary>
        /// 地图控件
        /// </summary>
        public MapControl MapCtl
        {
            get
            {
                return m_mpCtrl;
            }
        }
        /// <summary>
        /// 是否设置了地图显示完成的事件
        /// </summary>
        public bool HasSetEndDrawEvent { get; set; }

        /// <summary>
        /// 地图显示完毕事件
        /// </summary>
        public event MapCtrlEndDrawHandler MapCtrlEndDraw;

        /// <summary>
        /// 设置地图控件显示后，再处理的事件
        /// </summary>
        public event SetMapCtrlEndDrawHandler SetMapCtrlEndDraw;

        #region 构造函数
        /// <summary>
        /// 初始化地图视图
        /// </summary>
        public UCMapContrl()
        {
            InitializeComponent();
            HasSetEndDrawEvent = false;
            InitControls();
            
        }
        #endregion 
        /// <summary>
        /// 初始化数据内容
        /// </summary>
        private void IniData()
        {
            // The document belongs to the workspace tree; its existing maps are cleared so the map
            // built below is the only one.
            m_doc = m_wSpaceTree.Document;
            m_doc.Title = "变更视图";
            var maps = m_doc.GetMaps();
            maps.Clear();
            //新建一个地图
            m_mp = new Map();
            m_mp.Name = "新地图";

            //创建地图中的图层树            
            #region 创建地图中的图层树
            string[] bsmSplits = null;
            string strTjbm = null;
            string strLayerName = null;
            List<string> lstTjbm = new List<string>();
            //找出所有统计代码
            foreach (string strKey in m_dicMpLyr.Keys)
            {
                bsmSplits = strKey.Split(';');
                if (bsmSplits.Length > 1)
                {
                    strTjbm = bsmSplits[0];
                }

                if (!string.IsNullOrEmpty(strTjbm) && !lstTjbm.Contains(strTjbm))
                {
                    lstTjbm.Add(strTjbm);
                }
            }

            GroupLayer gpLayer = null;
            //创建需要的组图层
            foreach (string strT in lstTjbm)
            {
                strLayerName = AlterCommonOper.GetTjNameByCalInfo(strT);
                //地图中获取组图层
                gpLayer = m_mp.bridadorMapGetGroupLayer(strLayerName);
                if (gpLayer == null)
                {
                    gpLayer = new GroupLayer();
                    gpLayer.Name = strLayerName;
                    m_mp.Append(gpLayer);
                }
            }

            MapLayer mpLyr = null;
            //把图层放到该组图层下
            foreach (string strlyr in m_dicMpLyr.Keys)
            {
                mpLyr = m_dicMpLyr[strlyr];
                if (mpLyr == null)
                {
                    continue;
                }
                strLayerName = null;
                bsmSplits = strlyr.Split(';');
                if (bsmSplits.Length > 1)
                {
                    strLayerName = AlterCommonOper.GetTjNameByCalInfo(bsmSplits[0]);
                }

                if (!string.IsNullOrEmpty(strLayerName))
                {
                    //地图中获取组图层
                    gpLayer = m_mp.bridadorMapGetGroupLayer(strLayerName);
                    if (gpLayer != null)
                    {
                        gpLayer.Append(mpLyr);
                    }

                }
                else
                {
                    m_mp.Append(mpLyr);
                }
            }
            
            #endregion //创建地图中的图层树  

            maps.Append(m_mp);

            //保存到mapx文件,将地图在树上挂接显示
            string strTempFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "alter.mapx");
            m_doc.SaveAs(strTempFilePath);

            //打开mapx文件
            m_doc.Open(strTempFilePath);

            //获取map对象
            m_mp = m_doc.GetMaps().GetMap(0);
            //给地图控件赋值 
            m_mpCtrl.ActiveMap = m_mp;
            //设置范围，取得不为null和空
            if (m_rectVcls != null)
            {
                // The short-circuit runs CalRange only when Range is null; if Range is still
                // unavailable, the control keeps its default extent.
                if (m_rectVcls.Range != null || m_rectVcls.CalRange())
                {
                    Rect nwm = m_rectVcls.Range;
                    m_mpCtrl.DispRect = nwm;
                }
            }
            //用完之后把mapx文件删除掉
            File.Delete(strTempFilePath);
            


            // Removing before adding leaves exactly one subscription, even though InitControls
            // already subscribed and Init may run more than once.
            m_mpCtrl.PostRefresh -= new MapControl.PostRefreshEventHandle(m_mpCtrl_PostRefresh);
            m_mpCtrl.PostRefresh += new MapControl.PostRefreshEventHandle(m_mpCtrl_PostRefresh);
        }
        /// <summary>
        /// 实例化地图控件               
        /// </summary>
        private void InitControls()
        {
            //设置地图控件
            m_wSpaceTree = new MapWorkSpaceTree();
            // Only the map control is added to this control; the workspace tree is kept as the
            // owner of the Document that IniData fills.
            m_mpCtrl = new MapControl();
                       
            //地图控件填充整个界面
            this.m_wSpaceTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mpCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.m_mpCtrl);

            //界面刷新方式
            this.m_mpCtrl.MapRefreshMode = ViewRefreshMode.ViewRefreshMode_ControlClose;
            //地图树选中改变时候
            this.m_wSpaceTree.SelectionChanged += new EventHandler(m_wSpaceTree_SelectionChanged);
            //控件刷新完成
            this.m_mpCtrl.PostRefresh += new MapControl.PostRefreshEventHandle(m_mpCtrl_PostRefresh);
            //鼠标按下
            this.m_mpCtrl.MouseDown += m_mpCtrl_MouseDown;
        }

        /// <summary>
        /// Passes the map control to SetMapCtrlEndDraw subscribers on each mouse press.
        /// </summary>
        void m_mpCtrl_MouseDown(object sender, EventArgs e)
        {
            SetMapCtrlEndDraw(this.m_mpCtrl);
        }
        /// <summary>
        /// Caches the current extent and scale, then sends the extent to MapCtrlEndDraw
        /// subscribers; the handlers below for move, zoom and wheel do the same.
        /// </summary>
        void m_mpCtrl_DataViewGetBound(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
            }

        }
        /// <summary>
        /// Same caching and notification, for the end of a pan.
        /// </summary>
        private void mapControl_PostMoveMap(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
            }

        }
        /// <summary>
        /// Same caching and notification, for the end of a zoom-out.
        /// </summary>
        private void mapControl_PostZoomOutMap(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
            }
        }

        /// <summary>
        /// Same caching and notification, for the end of a zoom-in.
        /// </summary>
        private void mapControl_PostZoomInMap(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;
            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
            }

        }
        /// <summary>
        /// Same caching and notification, during mouse-wheel zooming.
        /// </summary>
        private void mpCtrl_DoingWheel(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
            }

        }

        /// <summary>
        /// 外部释放该视图
        /// </summary>
        /// <returns></returns>
        public void Destory()
        {
            // The map is taken off the control first, so the control no longer refers to it while
            // each layer's data is detached.
            this.MapCtl.ActiveMap = null;
            foreach (string strlyr in m_dicMpLyr.Keys)
            {
                m_dicMpLyr[strlyr].DetachData();
            }
        }

        /// <summary>
        /// 初始化窗口内容
        /// </summary>
        /// <param name="lstVectCls"></param>
        public void Init(Dictionary<string, IVectorCls> lstVectCls, Dictionary<string, List<long>> dicOids, 
                string strDispCondition = "From_stateid=0")
        {
            // The order matters: IniLyr reads strEspView to build filters, and IniData reads the
            // m_dicMpLyr that IniLyr fills.
            strEspView = strDispCondition;
            IniLyr(lstVectCls, dicOids);
            IniData();
        }
        /// <summary>
        /// 将外部传入的图层信息，构建成临时的图层对应信息，放在UI界面上进行显示
        /// </summary>
        /// <param name="lstVectCls"></param>
        private void IniLyr(Dictionary<string, IVectorCls> lstVectCls, Dictionary<string, List<long>> dicOids)
        {
            // If either dictionary is null, the method returns before m_dicMpLyr is created, so it
            // keeps its earlier value.
            if (lstVectCls == null || dicOids == null)
            {
                return;
            }

            RecordSet reSet = null;
            MapLayer mpLayer = null;
            IVectorCls newCls = null;
            IBasCls iOldBasCls = null;
            IVectorCls iFSftCls = null;

            m_dicMpLyr = new Dictionary<string, MapLayer>();
            foreach (string strKey in lstVectCls.Keys)
            {
                if (!dicOids.ContainsKey(strKey))
                {
                    continue;
                }
                if (strKey != "地类图斑")
                {
                    m_rectVcls = lstVectCls[strKey];
                }
                List<long> lstOid = dicOids[strKey];
                // A class with a null or empty id list gets no layer.
                if (lstOid == null || lstOid.Count == 0)
                {
                    continue;
                }

                newCls = null;
                iOldBasCls = lstVectCls[strKey];
                
                // The layer type follows the class type: annotation classes get an annotation
                // vector layer, simple feature classes get a spatial-feature vector layer, and
                // object classes get an object layer. Annotation is tested first.
                if (iOldBasCls is IVectorCls)
                {
                    if (iOldBasCls is AnnotationCls)
                    {
                        mpLayer = new VectorLayer(MapGIS.GeoMap.VectorLayerType.VectorLayerType_Annotation);
                        newCls = new AnnotationCls();
                    }
                    else if (iOldBasCls is SFeatureCls)
                    {
                        mpLayer = new VectorLayer(MapGIS.GeoMap.VectorLayerType.VectorLayerType_SpatialFeature);
                        newCls = new SFeatureCls();
                    }
                    else if (iOldBasCls is ObjectCls)
                    {
                        mpLayer = new ObjectLayer();
                        newCls = new ObjectCls();
                    }
                    mpLayer.Name = strKey;
                    mpLayer.DetachData();
                    iFSftCls = iOldBasCls as IVectorCls;
                    reSet = new RecordSet(iFSftCls);
                    ObjectIDs filterIds = new ObjectIDs();
                    
                    foreach (long goid in lstOid)
                    {
                        filterIds.Append(new ObjectID()
                        {
                            Int64Val = goid
                        });
                    }
                    reSet.AddSet(filterIds);

                    // A fresh class is opened on the source's URL, so the layer reads the same
                    // data and carries the source's model name.
                    bool bOpen = newCls.Open(iFSftCls.URL);
                    if (newCls != null && bOpen)
                    {
                        newCls.ModelName = iFSftCls.ModelName;
                        mpLayer.URL = newCls.URL;

                        mpLayer.ConnectData();

                        //针对显示条件进行设置
                        if (mpLayer is VectorLayer)
                        {
                            // The default condition is "From_stateid=0", narrowed to the
                            // selected ids; passing an empty or whitespace condition sets no
                            // filter and draws every feature.
                            if (!string.IsNullOrWhiteSpace(strEspView))
                            {
                                VectorLayer vtLayer = (VectorLayer)mpLayer;
                                // Example: condition "From_stateid=0" with ids 12 and 15 gives the
                                // filter "(From_stateid=0) AND OID IN (12,15)".
                                QueryDef queryDef = new QueryDef()
                                {
                                    Filter = string.Format("({0}) AND OID IN ({1})", strEspView, string.Join(",", lstOid))
                                };

                                vtLayer.SetDispCondition(queryDef);
                            }

                        }

                        if (mpLayer is VectorLayer)
                        {
                            (mpLayer as VectorLayer).SymbolShow = true;
                            (mpLayer as VectorLayer).ShowRegBorder = true;
                            // Layers other than the land-parcel one are drawn as unfilled outlines
                            // with a black 1.1 pen. The land-parcel layer keeps its fill and is
                            // labelled with its "地类编码" field.
                            if (!strKey.Contains("地类图斑"))
                            {
                                (mpLayer as VectorLayer).FillReg = false;
                                LinInfo info = new LinInfo();
                                info.OutPenW = new float[] { 1.1f, 1.1f, 1.1f };
                                info.OutClr = new int[] { 0, 0, 0 };
                                (mpLayer as VectorLayer).BorderLinInfo = info;
                            }
                            else
                            {
                                SimpleLabel label = new SimpleLabel();
                                label.LabelExpression = "地类编码";
                                label.HighlightClr = 6;
                                label.LabelGeomType = LabelGeomType.LabelGeomParallel;
                                label.Priority = 1;
                                label.Visible = true;
                                mpLayer.Label = label;
                            }
                        }

                        // A layer is recorded only when its class opened, so keys that failed to
                        // open are missing from the map.
                        m_dicMpLyr.Add(strKey, mpLayer);
                    }

                }
            }

        }
        private void splitCtrlHoriRightPanel1_Resize(object sender, EventArgs e)
        {
            // Restores the map view when the panel is resized.
            m_mpCtrl.Restore();
        }
        /// <summary>
        /// Caches the extent on every refresh, even with no subscribers.
        /// </summary>
        private void m_mpCtrl_PostRefresh(object sender, EventArgs e)
        {
            m_nForeDispRect = m_mpCtrl.DispRect; //地图控件显示区域
            m_dForeScale = m_mpCtrl.DispScale;

            MapCtrlEndDrawArg mpArg = new MapCtrlEndDrawArg()
            {
                rctDisplayRect = m_nForeDispRect
            };

            if (MapCtrlEndDraw != null)
            {
                // The handler is detached while subscribers run, so a refresh they trigger (for
                // example through m_mpCtrl_ReDraw) does not re-enter this method. It is attached
                // again afterwards.
                m_mpCtrl.PostRefresh -= new MapControl.PostRefreshEventHandle(m_mpCtrl_PostRefresh);
                MapCtrlEndDraw(this.m_mpCtrl, mpArg);
                m_mpCtrl.PostRefresh += new MapControl.PostRefreshEventHandle(m_mpCtrl_PostRefresh);
            }

        }

        /// <summary>
        /// 放大到指定区域
        /// </summary>
        /// <param name="rctArg"></param>
        public void m_mpCtrl_ReDraw(Rect rctArg)
        {
            // A null rectangle is ignored. Otherwise the extent is set and the control refreshes,
            // which raises PostRefresh and notifies subscribers.
            if (rctArg != null)
            {
                m_mpCtrl.DispRect = rctArg;
                m_mpCtrl.Refresh();
            }

        }

        /// <summary>
        /// 地图树上面选中状态改变的时候触发的方法        
        /// </summary>
        private void m_wSpaceTree_SelectionChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Finds the map item whose name matches the selected page name and makes it the only
        /// selected node in the workspace tree.
        /// </summary>
        private void m_attCtrl_SelectedTblPageChanged(object sender, UCAttDisplay.SelectedTblPageEventArg e)
        {

            string strPageName = e.strPageName;
            if (!string.IsNullOrEmpty(strPageName))
            {

                int nIndex = m_mp.IndexOf(strPageName);
                DocumentItem item = m_mp[nIndex];

                m_wSpaceTree.ClearSelection();
                m_wSpaceTree.SelectedNode = item;

            }

        }

        /// <summary>
        /// 地图点击事件
        /// </summary>
        private void m_mpCtrl_MouseDown(object sender, MouseEventArgs e)
        {

            // Only a left click goes on to the coordinate conversion.
            if (e.Button != MouseButtons.Left)//不是左键单击时
            {
                return;
            }
            //未设置了地图控制的图层,或者未设置过滤图层
            if (m_dicMpLyr == null || m_strFilterLayerName == null)
            {
                return;
            }
            MapLayer mpLayer = null;

            if (!m_dicMpLyr.TryGetValue(m_strFilterLayerName, out mpLayer))
            {
                return;
            }

            // The layer's spatial reference is needed to turn window pixels into map coordinates.
            SRefData sdata = mpLayer.GetSrefInfo();

            // Converts the click's pixel position into a map point, using the control's current
            // transformation.
            Dot mhDot = CoordinateTran.WpToMp(this.m_mpCtrl.Transformation, sdata, e.Location.X, e.Location.Y);

        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            this.ResumeLayout(false);
        }
        #endregion
    

        /// <summary>
        /// 地图显示范围参数
        /// </summary>
        public class MapCtrlEndDrawArg
        {
            /// <summary>
            /// 地图控件显示区域
            /// </summary>
            public Rect rctDisplayRect { get; set; }

            /// <summary>
            /// 初始化
            /// </summary>
            public MapCtrlEndDrawArg()
            {
 
            }


        }

        /// <summary>
        /// 地图显示在地图控件上后的委托事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MapCtrlEndDrawHandler(object sender, MapCtrlEndDrawArg e);

        /// <summary>
        /// 设置地图控件显示后，再处理的委托
        /// </summary>
        /// <param name="sender"></param>
        public delegate void SetMapCtrlEndDrawHandler(object sender);

    }

}
