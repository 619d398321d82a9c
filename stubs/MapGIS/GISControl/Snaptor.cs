// Stand-in for MapGIS: snapping a map point to the nearest vertex or edge of the visible layers.
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;

namespace MapGIS.GISControl
{
    /// <summary>捕捉器：在半径（像素）内找最近的端点、节点或线上点</summary>
    public class Snaptor : IDisposable
    {
        public const int SnaptorNone = 0;
        public const int SnaptorHead = 1;
        public const int SnaptorTail = 2;
        public const int SnaptorEnd = SnaptorHead | SnaptorTail;
        public const int SnaptorMiddle = 4;
        public const int SnaptorNear = 8;
        public const int SnaptorVertical = 16;
        public const int SnaptorPartEdge = 32;
        public const int SnaptorIntersection = 64;
        public const int SnaptorScalePnt = 128;

        private readonly Map m_map;
        private readonly Transformation m_trans;
        private int m_iSnapType;

        public Snaptor(Map map, Transformation trans)
        {
            m_map = map;
            m_trans = trans;
            SnaptorRadius = 5;
        }

        /// <summary>捕捉半径（像素）</summary>
        public double SnaptorRadius { get; set; }
        public bool IsStarted { get; private set; }
        public object SnaptorData { get; private set; }

        public void AppendSnapType(int iType)
        {
            m_iSnapType |= iType;
        }

        public void SetSnaptorData(object data)
        {
            SnaptorData = data;
        }

        public void StartSnaptor()
        {
            IsStarted = true;
        }

        public void EndSnaptor()
        {
            IsStarted = false;
        }

        /// <summary>捕捉dot；返回捕捉点（未捕捉到时为dot），items为所在图层和对象，nType为捕捉类型（0为未捕捉到）</summary>
        public Dot Run(Dot dot, object reserved, bool bAllLayer, out List<SelectSetItem> items, out int nType)
        {
            items = new List<SelectSetItem>();
            nType = 0;
            if (m_map == null || dot == null)
            {
                return dot;
            }
            double dRadius = SnaptorRadius * (m_trans == null ? 1 : m_trans.Scale);
            Coordinate c = new Coordinate(dot.X, dot.Y);
            Point pnt = new GeometryFactory().CreatePoint(c);
            double dBest = double.MaxValue;
            Coordinate best = null;
            foreach (MapLayer layer in m_map.GetAllLayers())
            {
                IVectorCls cls = layer.GetData() as IVectorCls;
                if (cls == null || layer.State == LayerState.normal && !bAllLayer)
                {
                    continue;
                }
                QueryDef def = new QueryDef();
                def.SetRect(new Rect(dot.X - dRadius, dot.Y - dRadius, dot.X + dRadius, dot.Y + dRadius), SpaQueryMode.Intersect);
                RecordSet rs = cls.Select(def);
                for (bool b = rs != null && rs.MoveFirst(); rs != null && !rs.IsEOF; rs.MoveNext())
                {
                    NetTopologySuite.Geometries.Geometry g = rs.Geometry == null ? null : GeomUtil.ToNts(rs.Geometry);
                    if (g == null)
                    {
                        continue;
                    }
                    int iType;
                    Coordinate cand = Nearest(g, c, dRadius, out iType);
                    double d = cand == null ? double.MaxValue : cand.Distance(c);
                    if (cand != null && d <= dRadius && d < dBest)
                    {
                        dBest = d;
                        best = cand;
                        nType = iType;
                        items.Clear();
                        items.Add(new SelectSetItem(layer, new List<long> { rs.CurrentID }));
                    }
                }
            }
            return best == null ? dot : new Dot(best.X, best.Y);
        }

        /// <summary>先找端点和节点，再找线上最近点</summary>
        private Coordinate Nearest(NetTopologySuite.Geometries.Geometry g, Coordinate c, double dRadius, out int iType)
        {
            iType = 0;
            Coordinate[] coords = g.Coordinates;
            int iMask = m_iSnapType == 0 ? SnaptorEnd | SnaptorMiddle | SnaptorNear : m_iSnapType;
            for (int i = 0; i < coords.Length; i++)
            {
                int t = i == 0 ? SnaptorHead : i == coords.Length - 1 ? SnaptorTail : SnaptorMiddle;
                if ((iMask & t) != 0 && coords[i].Distance(c) <= dRadius)
                {
                    iType = t;
                    return coords[i];
                }
            }
            if ((iMask & (SnaptorNear | SnaptorPartEdge | SnaptorVertical)) != 0)
            {
                iType = SnaptorNear;
                return DistanceOp.NearestPoints(g, g.Factory.CreatePoint(c))[0];
            }
            return null;
        }

        public void Dispose()
        {
            IsStarted = false;
        }
    }
}
