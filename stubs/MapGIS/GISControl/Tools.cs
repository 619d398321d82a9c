// Stand-in for MapGIS: interactive tools of the map control; they keep what is set on them and raise the events the host calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GISControl
{
    /// <summary>交互工具基类</summary>
    public class GISBasTool
    {
        public GISBasTool()
        {
        }

        public GISBasTool(MapControl control)
        {
            MapControl = control;
        }

        public MapControl MapControl { get; set; }

        /// <summary>工具子类型（如所选数据类型）</summary>
        public virtual int SubType
        {
            get { return 0; }
        }

        public event ToolEventHandler Active;
        public event ToolEventHandler Unactive;
        public event ToolEventHandler Cancel;
        public event ToolEventHandler PreRefresh;
        public event ToolEventHandler PostRefresh;
        public event ToolEventHandler Finish;

        /// <summary>触发完成事件</summary>
        protected void raise_Finish(object sender, ToolEventArgs e)
        {
            if (Finish != null)
            {
                Finish(sender, e);
            }
        }

        internal void OnActive()
        {
            Raise(Active);
        }

        internal void OnUnactive()
        {
            Raise(Unactive);
        }

        public void OnCancel()
        {
            Raise(Cancel);
        }

        internal void OnPreRefresh()
        {
            Raise(PreRefresh);
        }

        internal void OnPostRefresh()
        {
            Raise(PostRefresh);
        }

        private void Raise(ToolEventHandler handler)
        {
            if (handler != null)
            {
                handler(this, new ToolEventArgs());
            }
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

        public virtual int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public virtual int OnMouseDbClick(object sender, MouseEventArgs e)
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

    /// <summary>草图工具：持有草图节点列表</summary>
    public class SketchTool : GISBasTool
    {
        public SketchTool(MapControl control)
            : base(control)
        {
            SketchList = new SketchList();
        }

        public SketchList SketchList { get; protected set; }

        public virtual bool Move(int x, int y)
        {
            return true;
        }

        public virtual bool Rotate(int x, int y, double angle)
        {
            return true;
        }

        public virtual bool Zoom(double scale)
        {
            return true;
        }
    }

    /// <summary>捕捉工具</summary>
    public class SnapTool
    {
        public SnapTool(MapControl control)
            : this(control, null)
        {
        }

        public SnapTool(MapControl control, SketchList sketchList)
        {
            MapControl = control;
            SketchList = sketchList;
        }

        public MapControl MapControl { get; private set; }
        public SketchList SketchList { get; private set; }
        /// <summary>最近一次捕捉到的点（地图坐标），无则为null</summary>
        public Dot SnapDot { get; private set; }

        public void ResetState()
        {
            SnapDot = null;
        }

        /// <summary>按下点（地图坐标），在半径内有对象点时取最近的对象点</summary>
        public Dot OnMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseMove(sender, e);
            return SnapDot;
        }

        public int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (MapControl == null || e == null)
            {
                return 0;
            }
            Dot dot = MapControl.Transformation.DpToLp(e.X, e.Y);
            MapGIS.GeoMap.EditUtility.SnapDefParam param = null;
            MapControl.GisEnvironment.GetSnapParam(ref param);
            List<SelectSetItem> items;
            int nType = 0;
            SnapDot = param.EnableSnaptor && MapControl.ActiveMap != null
                ? new Snaptor(MapControl.ActiveMap, MapControl.Transformation) { SnaptorRadius = param.CaptureRadius }.Run(dot, null, true, out items, out nType)
                : dot;
            return nType;
        }

        public int OnMouseUp(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public int OnKeyDown(object sender, KeyEventArgs e)
        {
            return 0;
        }

        public int OnKeyUp(object sender, KeyEventArgs e)
        {
            return 0;
        }

        public void PostRefresh()
        {
        }

        public void TurnRefresh()
        {
        }

        public void Dispose()
        {
            SnapDot = null;
        }
    }

    /// <summary>编辑环境：缺省参数和缺省图形信息</summary>
    public class GisEnvironment
    {
        private EditDefParam m_editParam = new EditDefParam();
        private SnapDefParam m_snapParam = new SnapDefParam();
        private readonly Dictionary<Type, KeyValuePair<GeomInfo, Record>> m_dicDefObj = new Dictionary<Type, KeyValuePair<GeomInfo, Record>>();

        public bool GetEditParam(ref EditDefParam param)
        {
            param = m_editParam;
            return true;
        }

        public bool SetEditParam(EditDefParam param)
        {
            m_editParam = param ?? new EditDefParam();
            return true;
        }

        public bool GetSnapParam(ref SnapDefParam param)
        {
            param = m_snapParam;
            return true;
        }

        public bool SetSnapParam(SnapDefParam param)
        {
            m_snapParam = param ?? new SnapDefParam();
            return true;
        }

        /// <summary>按图形信息的种类（点、线、区、注记）记下缺省图形信息和属性</summary>
        public bool SetDefObjInfo(GeomInfo info, Record record)
        {
            if (info == null)
            {
                return false;
            }
            m_dicDefObj[info.GetType()] = new KeyValuePair<GeomInfo, Record>(info, record);
            return true;
        }

        /// <summary>取与info同种的缺省图形信息和属性；无则保持原值</summary>
        public bool GetDefObjInfo(ref GeomInfo info, ref Record record)
        {
            KeyValuePair<GeomInfo, Record> kv;
            if (info == null || !m_dicDefObj.TryGetValue(info.GetType(), out kv))
            {
                return false;
            }
            info = kv.Key;
            record = kv.Value ?? record;
            return true;
        }

        /// <summary>是否有与info同种的缺省图形信息</summary>
        public bool GetDefGeomInfo(GeomInfo info, Record record)
        {
            return info != null && m_dicDefObj.ContainsKey(info.GetType());
        }
    }

    /// <summary>草图节点列表</summary>
    public class SketchList
    {
        private readonly List<SketchNode> m_lstNode = new List<SketchNode>();

        private SketchNode m_activeNode;

        /// <summary>活动节点的序号，无则-1</summary>
        public int ActiveNode
        {
            get { return m_lstNode.IndexOf(m_activeNode); }
            set { m_activeNode = value >= 0 && value < m_lstNode.Count ? m_lstNode[value] : null; }
        }

        public int Count { get { return m_lstNode.Count; } }

        public SketchNode CreateNode(NodeType type)
        {
            SketchNode node = new SketchNode(type);
            m_lstNode.Add(node);
            m_activeNode = node;
            return node;
        }

        public bool DeleteNode(SketchNode node)
        {
            if (m_activeNode == node)
            {
                m_activeNode = null;
            }
            return m_lstNode.Remove(node);
        }

        public void DeleteNode(List<SketchNode> lstNode)
        {
            if (lstNode != null)
            {
                lstNode.ForEach(x => DeleteNode(x));
            }
        }

        public void Clear()
        {
            m_lstNode.Clear();
            m_activeNode = null;
        }

        /// <summary>把区的各环载入为节点</summary>
        public bool LoadFrom(ref GeoPolygons polys, out SketchNode[] nodes, object reserved, long lReserved)
        {
            List<SketchNode> lstNode = new List<SketchNode>();
            NetTopologySuite.Geometries.Geometry g = polys == null ? null : GeomUtil.ToNts(polys);
            if (g != null)
            {
                foreach (NetTopologySuite.Geometries.Geometry ring in NetTopologySuite.Geometries.Utilities.LinearComponentExtracter.GetLines(g))
                {
                    SketchNode node = CreateNode(NodeType.NtSpline);
                    foreach (NetTopologySuite.Geometries.Coordinate c in ring.Coordinates)
                    {
                        node.AppendDot(new Dot(c.X, c.Y));
                    }
                    lstNode.Add(node);
                }
            }
            nodes = lstNode.ToArray();
            return nodes.Length > 0;
        }

        /// <summary>节点写入图层的类：区类由各环构区，线类每节点一线，点类每点一点；oids为新对象</summary>
        public bool SaveTo(MapLayer layer, GeomInfo info, Record rcd, out long[] oids)
        {
            oids = new long[0];
            SFeatureCls cls = layer == null ? null : layer.GetData() as SFeatureCls;
            if (cls == null || m_lstNode.Count == 0)
            {
                return false;
            }
            NetTopologySuite.Geometries.GeometryFactory fac = new NetTopologySuite.Geometries.GeometryFactory();
            List<NetTopologySuite.Geometries.Geometry> lstGeom = new List<NetTopologySuite.Geometries.Geometry>();
            List<NetTopologySuite.Geometries.LineString> lstLine = new List<NetTopologySuite.Geometries.LineString>();
            foreach (SketchNode node in m_lstNode)
            {
                Dots dots = node.GetDots();
                NetTopologySuite.Geometries.Coordinate[] cs = new NetTopologySuite.Geometries.Coordinate[dots.Count];
                for (int i = 0; i < dots.Count; i++)
                {
                    cs[i] = new NetTopologySuite.Geometries.Coordinate(dots[i].X, dots[i].Y);
                }
                if (cls.GeomType == MapGIS.GeoObjects.GeomType.Pnt)
                {
                    lstGeom.AddRange(Array.ConvertAll(cs, fac.CreatePoint));
                }
                else if (cs.Length > 1)
                {
                    lstLine.Add(fac.CreateLineString(cs));
                }
            }
            if (cls.GeomType == MapGIS.GeoObjects.GeomType.Reg)
            {
                NetTopologySuite.Operation.Polygonize.Polygonizer polygonizer = new NetTopologySuite.Operation.Polygonize.Polygonizer(true);
                polygonizer.Add(NetTopologySuite.Operation.Union.UnaryUnionOp.Union(lstLine.ConvertAll(x => (NetTopologySuite.Geometries.Geometry)x)));
                lstGeom.AddRange(polygonizer.GetPolygons());
            }
            else if (cls.GeomType != MapGIS.GeoObjects.GeomType.Pnt)
            {
                lstGeom.AddRange(lstLine);
            }
            oids = lstGeom.ConvertAll(g => cls.Append(GeomUtil.FromNts(g), rcd, info)).ToArray();
            return oids.Length > 0;
        }
    }
}
