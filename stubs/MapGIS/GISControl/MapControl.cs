// Stand-in for MapGIS: the map control; a WinForms control that holds its map, tool and focus data and draws the vector layers'
// features as plain outlines and points, and the selection (no symbols, no labels).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GISControl
{
    public enum FocusDataType
    {
        DefaultFocus = 0,
        Geometry = DefaultFocus,
        SymbolFocus = 1,
        LinFocus = 2,
        Line = LinFocus,
    }

    /// <summary>工具切换事件参数</summary>
    public class BasToolChangedEventArgs : EventArgs
    {
        public BasToolChangedEventArgs(GISBasTool oldTool, GISBasTool newTool)
        {
            OldTool = oldTool;
            NewTool = newTool;
        }

        public GISBasTool OldTool { get; private set; }
        public GISBasTool NewTool { get; private set; }
    }

    /// <summary>焦点（高亮）数据</summary>
    public class FocusData
    {
        public IGeometry Geometry { get; set; }
        public GeomInfo Info { get; set; }
        public Guid ID { get; set; }
        public FocusDataType Type { get; set; }
    }

    /// <summary>地图视图控件</summary>
    public class MapControl : Control
    {
        public delegate void BasToolChangedEventHandle(object sender, BasToolChangedEventArgs e);
        public delegate void PostRefreshEventHandle(object sender, EventArgs e);

        private Map m_activeMap;
        private readonly List<FocusData> m_lstFocus = new List<FocusData>();
        /// <summary>控件尚无大小时要显示的范围：控件有了大小（窗口布局好）再显示</summary>
        private Rect m_rcPending;

        public MapControl()
        {
            Transformation = new Transformation();
            EditHistory = new EditHistory();
            GisEnvironment = new GisEnvironment();
            HotKeyManage = new HotKeyManage();
            Display = new GeoDisplay(this);
            SketchList = new SketchList();
            ShowContextMenu = true;
            BackColor = Color.White;
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public event BasToolChangedEventHandle BasToolChanged;
        public event PostRefreshEventHandle PostRefresh;

        public Map ActiveMap
        {
            get { return m_activeMap; }
            set
            {
                m_activeMap = value;
                if (m_activeMap != null)
                {
                    Restore();
                }
            }
        }

        public Transformation Transformation { get; private set; }
        public EditHistory EditHistory { get; private set; }
        public GisEnvironment GisEnvironment { get; private set; }
        public HotKeyManage HotKeyManage { get; private set; }
        public GeoDisplay Display { get; private set; }
        public GISBasTool ActiveTool { get; private set; }
        public bool ShowContextMenu { get; set; }
        public ViewRefreshMode MapRefreshMode { get; set; }
        public bool EnableLegendBoard { get; set; }
        public MapGIS.GeoObjects.GeomType LegendBoardType { get; set; }
        public SketchList SketchList { get; set; }
        public IntPtr ViewHandle { get { return IsHandleCreated ? Handle : IntPtr.Zero; } }
        public int ViewWidth { get { return Math.Max(1, Width); } }
        public int ViewHeight { get { return Math.Max(1, Height); } }
        public bool IsFlashing { get; private set; }

        public List<FocusData> FocusDatas { get { return new List<FocusData>(m_lstFocus); } }

        /// <summary>当前显示范围（地图坐标）</summary>
        public Rect DispRect
        {
            get
            {
                Transformation t = Transformation;
                return new Rect(t.OriginX, t.OriginY - ViewHeight * t.Scale, t.OriginX + ViewWidth * t.Scale, t.OriginY);
            }
            set
            {
                if (value != null)
                {
                    ShowRect(value);
                }
            }
        }

        /// <summary>显示比例（每像素地图单位）</summary>
        public double DispScale
        {
            get { return Transformation.Scale; }
            set
            {
                if (value > 0)
                {
                    Rect rect = DispRect;
                    double cx = (rect.XMin + rect.XMax) / 2, cy = (rect.YMin + rect.YMax) / 2;
                    Transformation.Scale = value;
                    CenterOn(cx, cy);
                }
            }
        }

        public bool SetBasTool(GISBasTool tool)
        {
            GISBasTool oldTool = ActiveTool;
            if (oldTool == tool)
            {
                return true;
            }
            if (oldTool != null)
            {
                oldTool.OnUnactive();
            }
            ActiveTool = tool;
            if (tool != null)
            {
                tool.MapControl = this;
                tool.OnActive();
            }
            if (BasToolChanged != null)
            {
                BasToolChanged(this, new BasToolChangedEventArgs(oldTool, tool));
            }
            return true;
        }

        /// <summary>刷新；返回刷新的图层数</summary>
        public int TryRefresh()
        {
            if (ActiveTool != null)
            {
                ActiveTool.OnPreRefresh();
            }
            Invalidate();
            if (ActiveTool != null)
            {
                ActiveTool.OnPostRefresh();
            }
            if (PostRefresh != null)
            {
                PostRefresh(this, EventArgs.Empty);
            }
            return m_activeMap == null ? 0 : m_activeMap.LayerCount;
        }

        public override void Refresh()
        {
            TryRefresh();
        }

        #region 鼠标、键盘转给当前工具

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnMouseDown(this, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnMouseMove(this, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (ActiveTool == null)
            {
                return;
            }
            ActiveTool.OnMouseUp(this, e);
            if (e.Button == MouseButtons.Right && ShowContextMenu)
            {
                ActiveTool.OnContextMenu(e.X, e.Y);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnMouseDbClick(this, e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnMouseWheel(this, e);
            }
        }

        /// <summary>方向键也交给当前工具（如双线宽度的调整），不用于把焦点移到别的控件</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & Keys.KeyCode) >= Keys.Left && (keyData & Keys.KeyCode) <= Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnKeyDown(this, e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (ActiveTool != null)
            {
                ActiveTool.OnKeyUp(this, e);
            }
        }

        #endregion

        /// <summary>复位到全图</summary>
        public void Restore()
        {
            if (m_activeMap != null)
            {
                Rect rect = m_activeMap.GetRange();
                if (rect.XMax > rect.XMin || rect.YMax > rect.YMin)
                {
                    ShowRect(rect);
                }
            }
        }

        /// <summary>把设备坐标（像素）矩形rect所框的部分放大到整个视图（调用方先把地图范围换成设备坐标，如 LpToDp）</summary>
        public void JumpTo(Rect rect)
        {
            if (rect == null)
            {
                return;
            }
            Dot lp1 = Transformation.DpToLp(rect.XMin, rect.YMin), lp2 = Transformation.DpToLp(rect.XMax, rect.YMax);
            ShowRect(new Rect(Math.Min(lp1.X, lp2.X), Math.Min(lp1.Y, lp2.Y), Math.Max(lp1.X, lp2.X), Math.Max(lp1.Y, lp2.Y)));
        }

        /// <summary>显示地图坐标矩形rect（重画）</summary>
        private void ShowRect(Rect rect)
        {
            m_rcPending = Width == 0 || Height == 0 ? rect : null;
            double w = Math.Max(rect.XMax - rect.XMin, 1e-9), h = Math.Max(rect.YMax - rect.YMin, 1e-9);
            Transformation.Scale = Math.Max(w / ViewWidth, h / ViewHeight);
            CenterOn((rect.XMin + rect.XMax) / 2, (rect.YMin + rect.YMax) / 2);
            // 视图换了范围：重画
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // 窗口布局中控件的大小可再变：直到初次绘制都按最后的大小显示该范围
            Rect rcPending = m_rcPending;
            if (rcPending != null && Width > 0 && Height > 0)
            {
                ShowRect(rcPending);
                m_rcPending = rcPending;
            }
        }

        #region 绘制

        /// <summary>画各可见矢量图层的图元（区画边线，线画折线，点画小方块），再以红色画选择集</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_rcPending = null;
            if (m_activeMap == null)
            {
                return;
            }
            Rect rcView = DispRect;
            using (Pen pen = new Pen(Color.Black), penSel = new Pen(Color.Red, 2))
            {
                foreach (MapLayer layer in m_activeMap.GetAllLayers().Where(l => l is VectorLayer && l.IsValid && IsVisible(l)))
                {
                    SFeatureCls cls = layer.GetData() as SFeatureCls;
                    if (cls == null)
                    {
                        continue;
                    }
                    // 只画满足图层显示条件的对象
                    QueryDef def = new QueryDef { Filter = ((VectorLayer)layer).GetDispCondition().Filter };
                    def.SetRect(rcView, SpaQueryMode.MBRIntersect);
                    RecordSet rs = cls.Select(def);
                    for (rs?.MoveFirst(); rs != null && !rs.IsEOF; rs.MoveNext())
                    {
                        Draw(e.Graphics, pen, rs.Geometry);
                    }
                }
                foreach (SelectSetItem item in m_activeMap.GetSelectSet().Get())
                {
                    ClsStore cls = item.Layer == null ? null : item.Layer.GetData() as ClsStore;
                    item.IDList.ForEach(id => Draw(e.Graphics, penSel, cls == null ? null : cls.GetGeometry(id)));
                }
            }
        }

        /// <summary>图层及其所在的组都没有以扩展属性 visible 为 false 隐藏</summary>
        private static bool IsVisible(DocumentItem item)
        {
            return item == null || string.Compare(item.GetPropertyEx("visible"), "false", true) != 0 && IsVisible(item.Parent);
        }

        private void Draw(Graphics g, Pen pen, IGeometry geom)
        {
            NetTopologySuite.Geometries.Geometry gNts = geom is GeoAnno ? null : GeomUtil.ToNts(geom);
            for (int i = 0; gNts != null && i < gNts.NumGeometries; i++)
            {
                NetTopologySuite.Geometries.Geometry part = gNts.GetGeometryN(i);
                NetTopologySuite.Geometries.Polygon poly = part as NetTopologySuite.Geometries.Polygon;
                IEnumerable<NetTopologySuite.Geometries.LineString> lines = poly != null ? new[] { poly.ExteriorRing }.Concat(poly.InteriorRings)
                    : part is NetTopologySuite.Geometries.LineString ? new[] { (NetTopologySuite.Geometries.LineString)part } : new NetTopologySuite.Geometries.LineString[0];
                foreach (NetTopologySuite.Geometries.LineString line in lines.Where(l => l.NumPoints > 1))
                {
                    g.DrawLines(pen, line.Coordinates.Select(ToView).ToArray());
                }
                if (part is NetTopologySuite.Geometries.Point)
                {
                    PointF pt = ToView(part.Coordinate);
                    g.DrawRectangle(pen, pt.X - 2, pt.Y - 2, 4, 4);
                }
            }
        }

        private PointF ToView(NetTopologySuite.Geometries.Coordinate c)
        {
            double dx = 0, dy = 0;
            Transformation.LpToDp(c.X, c.Y, ref dx, ref dy);
            return new PointF((float)dx, (float)dy);
        }

        #endregion

        /// <summary>视图中心移到设备坐标（像素）dot 处（调用方先把地图点换成设备点，如 LpToDp、WpToDp）</summary>
        public void JumpTo(Dot dot)
        {
            if (dot != null)
            {
                Dot lp = Transformation.DpToLp(dot.X, dot.Y);
                CenterOn(lp.X, lp.Y);
            }
        }

        private void CenterOn(double x, double y)
        {
            Transformation.OriginX = x - ViewWidth * Transformation.Scale / 2;
            Transformation.OriginY = y + ViewHeight * Transformation.Scale / 2;
        }

        public void PushFocusData(IGeometry geom, GeomInfo info)
        {
            PushFocusData(geom, info, Guid.Empty, FocusDataType.DefaultFocus);
        }

        public void PushFocusData(IGeometry geom, GeomInfo info, Guid id)
        {
            PushFocusData(geom, info, id, FocusDataType.DefaultFocus);
        }

        public void PushFocusData(IGeometry geom, GeomInfo info, Guid id, FocusDataType type)
        {
            m_lstFocus.Add(new FocusData { Geometry = geom, Info = info, ID = id, Type = type });
        }

        /// <summary>把图层对象的几何作为焦点数据</summary>
        public void PushFocusData(MapLayer layer, long lOid)
        {
            PushFocusData(layer, lOid, FocusDataType.DefaultFocus);
        }

        public void PushFocusData(MapLayer layer, long lOid, FocusDataType type)
        {
            MapGIS.GeoDataBase.ClsStore cls = layer == null ? null : layer.GetData() as MapGIS.GeoDataBase.ClsStore;
            IGeometry geom = cls == null ? null : cls.GetGeometry(lOid);
            if (geom != null)
            {
                PushFocusData(geom, null, Guid.Empty, type);
            }
        }

        public void ClearFocusData()
        {
            m_lstFocus.Clear();
        }

        public void ClearFocusData(FocusDataType type)
        {
            m_lstFocus.RemoveAll(x => x.Type == type);
        }

        public void StartFlash()
        {
            IsFlashing = true;
        }

        /// <summary>
        /// Interval, count and colour are ignored and nothing flashes on the view; this stub only
        /// sets IsFlashing, whereas MapGIS makes the focus data flash on the map view.
        /// </summary>
        public void StartFlash(int nInterval, int nTimes, int nColor)
        {
            IsFlashing = true;
        }

        /// <summary>
        /// Both colours, the interval and the count are ignored as well; only IsFlashing changes,
        /// and the view is never redrawn to alternate colours, unlike MapGIS.
        /// </summary>
        public void StartFlash(int nInterval, int nTimes, int nColor1, int nColor2)
        {
            IsFlashing = true;
        }

        public void EndFlash()
        {
            IsFlashing = false;
        }

        public void ClearFlashData()
        {
            IsFlashing = false;
        }

        public void ClearStress()
        {
            ClearFocusData();
        }
    }

    /// <summary>显示对象（不绘制）</summary>
    public class GeoDisplay
    {
        public GeoDisplay(MapControl control)
        {
            MapControl = control;
        }

        public MapControl MapControl { get; private set; }
    }

    /// <summary>编辑历史：一次操作的原子记录</summary>
    public class EditHistory
    {
        private readonly List<List<object>> m_lstOper = new List<List<object>>();
        private List<object> m_curOper;

        public string CurOperName { get; private set; }

        public int Count { get { return m_lstOper.Count; } }

        public bool Start(string strName)
        {
            CurOperName = strName;
            m_curOper = new List<object>();
            return true;
        }

        public bool AppendDevEnv(IntPtr mapHandle)
        {
            return m_curOper != null;
        }

        public bool DeleteDevEnv(IntPtr handle)
        {
            return true;
        }

        /// <summary>删去最后一次操作</summary>
        public bool RemovePreData()
        {
            if (m_lstOper.Count == 0)
            {
                return false;
            }
            m_lstOper.RemoveAt(m_lstOper.Count - 1);
            return true;
        }

        public bool Append(object atom)
        {
            if (m_curOper == null)
            {
                return false;
            }
            m_curOper.Add(atom);
            return true;
        }

        public bool End()
        {
            if (m_curOper == null)
            {
                return false;
            }
            m_lstOper.Add(m_curOper);
            m_curOper = null;
            return true;
        }
    }

    /// <summary>快捷键管理</summary>
    public class HotKeyManage
    {
        public Dictionary<Keys, string> Keys { get; } = new Dictionary<Keys, string>();
    }
}
