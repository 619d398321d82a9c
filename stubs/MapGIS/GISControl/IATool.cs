// Stand-in for MapGIS: interactive sub-tools (select, input line) that the tools drive with mouse and keys.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.GISControl.IATool
{
    public enum SelectType
    {
        Point = 0,
        SELPOINT = Point,
        stClick = Point,
        Rect = 1,
        StNormal = Rect,
        Select = Rect,
        stTouchAll = Rect,
        SelPolygon = 2,
        EChange = 3,
    }

    /// <summary>选择事件参数</summary>
    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectSet selSet, IGeometry geom)
        {
            SelSet = selSet;
            Geom = geom;
        }

        public SelectSet SelSet { get; private set; }
        public IGeometry Geom { get; private set; }
        /// <summary>是否点选</summary>
        public bool IsPoint { get; set; }
        /// <summary>是否选到对象</summary>
        public bool IsSuccess { get { return SelSet != null && SelSet.GetSelectCount() > 0; } }
    }

    /// <summary>交互子工具基类：开始、暂停、取消，鼠标和键盘由宿主工具转入</summary>
    public class IABasTool : IDisposable
    {
        public IABasTool(MapControl control)
        {
            MapControl = control;
        }

        public MapControl MapControl { get; private set; }
        public bool IsStarted { get; private set; }

        public event ToolEventHandler Finish;

        public virtual void Start()
        {
            IsStarted = true;
        }

        public virtual void Pause()
        {
            IsStarted = false;
        }

        public virtual void Cancel()
        {
            IsStarted = false;
        }

        public virtual void Release()
        {
            IsStarted = false;
        }

        public virtual void Dispose()
        {
            IsStarted = false;
        }

        public virtual void PostRefresh()
        {
        }

        protected void OnFinish(IGeometry geom = null)
        {
            if (Finish != null)
            {
                Finish(this, new ToolEventArgs(geom));
            }
        }

        protected Dot ToMap(MouseEventArgs e)
        {
            return MapControl == null ? new Dot(e.X, e.Y) : MapControl.Transformation.DpToLp(e.X, e.Y);
        }

        public virtual int OnMouseDown(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public virtual int OnMouseMove(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public virtual int OnMouseUp(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public virtual int OnKeyDown(object sender, KeyEventArgs e)
        {
            return 0;
        }

        public virtual int OnKeyUp(object sender, KeyEventArgs e)
        {
            return 0;
        }

        public virtual int OnContextMenu(int X, int Y)
        {
            return 0;
        }
    }

    /// <summary>选择工具：按下到抬起的范围（或点）查询可选图层，结果为选择集</summary>
    public class SelectTool : IABasTool
    {
        public delegate void SelectHandler(object sender, SelectEventArgs e);

        private readonly SelectType m_type;
        private readonly SelectOption m_option;
        private readonly SpaQueryMode m_mode;
        private readonly Transformation m_trans;
        private Dot m_dotDown;
        private bool m_bDrag;
        private List<string> m_lstFilter;
        private List<string> m_lstFirst;

        public SelectTool(MapControl control, SelectType type, SelectOption option, SpaQueryMode mode, Transformation trans)
            : base(control)
        {
            m_type = type;
            m_option = option ?? new SelectOption();
            m_mode = mode;
            m_trans = trans;
        }

        public event SelectHandler Selected;

        public void SetFilterLayers(string[] names)
        {
            m_lstFilter = names == null ? null : new List<string>(names);
        }

        public void SetFilterLayersEx(List<string> lstName)
        {
            m_lstFilter = lstName == null ? null : new List<string>(lstName);
        }

        public void SetRecordFirstLyrs(List<string> lstName)
        {
            m_lstFirst = lstName;
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsStarted && e.Button == MouseButtons.Left)
            {
                m_dotDown = ToMap(e);
            }
            return 0;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!IsStarted || m_dotDown == null || e.Button != MouseButtons.Left)
            {
                return 0;
            }
            Dot dotUp = ToMap(e);
            double dTol = MapControl == null ? 0 : MapControl.Transformation.Scale * 3;
            Rect rect = new Rect(Math.Min(m_dotDown.X, dotUp.X) - dTol, Math.Min(m_dotDown.Y, dotUp.Y) - dTol,
                Math.Max(m_dotDown.X, dotUp.X) + dTol, Math.Max(m_dotDown.Y, dotUp.Y) + dTol);
            // 点选只取一个对象；拖出的框选中框内全部对象
            m_bDrag = dotUp.X != m_dotDown.X || dotUp.Y != m_dotDown.Y;
            m_dotDown = null;
            Select(rect);
            m_bDrag = false;
            return 1;
        }

        /// <summary>按范围选择，触发Selected</summary>
        public SelectSet Select(Rect rect)
        {
            SelectSet selSet = new SelectSet();
            Map map = MapControl == null ? null : MapControl.ActiveMap;
            if (map != null)
            {
                List<MapLayer> lstLayer = map.GetEditLayer(EditLayerType.EditLayerAll, m_option.LayerCtrl);
                if (m_lstFirst != null)
                {
                    lstLayer.Sort((a, b) => (m_lstFirst.Contains(b.Name) ? 1 : 0) - (m_lstFirst.Contains(a.Name) ? 1 : 0));
                }
                foreach (MapLayer layer in lstLayer)
                {
                    // 过滤图层按图层名或图层的URL给出
                    if (m_lstFilter != null && !m_lstFilter.Contains(layer.Name) && !m_lstFilter.Contains(layer.URL))
                    {
                        continue;
                    }
                    IVectorCls cls = layer.GetData() as IVectorCls;
                    if (cls == null)
                    {
                        continue;
                    }
                    QueryDef def = new QueryDef();
                    def.SetRect(rect, SpaQueryMode.Intersect);
                    RecordSet rs = cls.Select(def);
                    List<long> lstId = new List<long>();
                    for (bool b = rs != null && rs.MoveFirst(); rs != null && !rs.IsEOF; rs.MoveNext())
                    {
                        lstId.Add(rs.CurrentID);
                    }
                    if (lstId.Count == 0)
                    {
                        continue;
                    }
                    if (m_type == SelectType.Point && !m_bDrag)
                    {
                        selSet.Append(layer, lstId[0]);
                        break;
                    }
                    selSet.Append(layer, lstId);
                }
            }
            if (map != null)
            {
                map.SetSelectSet(selSet);
                // 地图控件随即画出选择集
                MapControl.Invalidate();
            }
            if (Selected != null)
            {
                Selected(this, new SelectEventArgs(selSet, QueryDefRect(rect)) { IsPoint = m_type == SelectType.Point });
            }
            OnFinish();
            return selSet;
        }

        private static IGeometry QueryDefRect(Rect rect)
        {
            return GeomUtil.FromWkt(string.Format(System.Globalization.CultureInfo.InvariantCulture, "POLYGON(({0} {1},{2} {1},{2} {3},{0} {3},{0} {1}))",
                rect.XMin, rect.YMin, rect.XMax, rect.YMax));
        }
    }

    /// <summary>输入线：左键加点，右键结束，结果在草图节点中</summary>
    public class IALine : IABasTool
    {
        private readonly SketchNode m_node;

        public IALine(MapControl control, SketchNode node, bool bSnap, Transformation trans, object sketchList, bool bShowTip)
            : base(control)
        {
            m_node = node ?? new SketchNode(NodeType.NtSpline);
        }

        public SketchNode Node { get { return m_node; } }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!IsStarted)
            {
                return 0;
            }
            if (e.Button == MouseButtons.Left)
            {
                m_node.AppendDot(ToMap(e));
            }
            else if (e.Button == MouseButtons.Right && m_node.GetDots().Count > 1)
            {
                OnFinish(new GeoVarLine(m_node.GetDots()));
            }
            return 1;
        }
    }
}
