// Stand-in for MapGIS: the editor's sketch list bound to layer objects, and input helpers.
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

namespace MapGIS.MapEditor
{
    /// <summary>输入线的辅助方法</summary>
    public static class InputLin
    {
        /// <summary>角度规整到[0, 360)</summary>
        public static double ReSetAngle(double dAngle)
        {
            double d = dAngle % 360.0;
            return d < 0 ? d + 360.0 : d;
        }
    }

    /// <summary>编辑用草图列表：从图层对象载入节点，改后写回</summary>
    public class GisSketchList
    {
        private readonly List<KeyValuePair<SketchNode, KeyValuePair<MapLayer, long>>> m_lstNode = new List<KeyValuePair<SketchNode, KeyValuePair<MapLayer, long>>>();
        private EditHistory m_history;

        public int Count { get { return m_lstNode.Count; } }

        public SketchNode this[int index] { get { return m_lstNode[index].Key; } }

        public void AttachHistory(EditHistory history)
        {
            m_history = history;
        }

        /// <summary>载入对象的线（区为其各环）为节点</summary>
        public bool LoadFrom(MapLayer layer, long lOid, ref List<SketchNode> lstNode)
        {
            ClsStore cls = layer == null ? null : layer.GetData() as ClsStore;
            IGeometry geom = cls == null ? null : cls.GetGeometry(lOid);
            if (geom == null)
            {
                return false;
            }
            lstNode = lstNode ?? new List<SketchNode>();
            NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(geom);
            foreach (NetTopologySuite.Geometries.Geometry part in Lines(g))
            {
                SketchNode node = new SketchNode(NodeType.NtSpline);
                foreach (NetTopologySuite.Geometries.Coordinate c in part.Coordinates)
                {
                    node.AppendDot(new Dot(c.X, c.Y));
                }
                lstNode.Add(node);
                m_lstNode.Add(new KeyValuePair<SketchNode, KeyValuePair<MapLayer, long>>(node, new KeyValuePair<MapLayer, long>(layer, lOid)));
            }
            return true;
        }

        private static IEnumerable<NetTopologySuite.Geometries.Geometry> Lines(NetTopologySuite.Geometries.Geometry g)
        {
            return g.Dimension == NetTopologySuite.Geometries.Dimension.Surface
                ? NetTopologySuite.Geometries.Utilities.LinearComponentExtracter.GetLines(g.Boundary)
                : NetTopologySuite.Geometries.Utilities.LinearComponentExtracter.GetLines(g);
        }

        /// <summary>把线对象的节点写回（区对象由各环节点重组）</summary>
        public bool UpdateTo()
        {
            bool bRet = false;
            foreach (IGrouping g in Group())
            {
                SFeatureCls cls = g.Layer.GetData() as SFeatureCls;
                IGeometry geomOld = cls == null ? null : cls.GetGeometry(g.Oid);
                if (geomOld == null)
                {
                    continue;
                }
                NetTopologySuite.Geometries.GeometryFactory fac = new NetTopologySuite.Geometries.GeometryFactory();
                List<NetTopologySuite.Geometries.Coordinate[]> lstRing = g.Nodes.ConvertAll(n =>
                {
                    Dots dots = n.GetDots();
                    NetTopologySuite.Geometries.Coordinate[] cs = new NetTopologySuite.Geometries.Coordinate[dots.Count];
                    for (int i = 0; i < dots.Count; i++)
                    {
                        cs[i] = new NetTopologySuite.Geometries.Coordinate(dots[i].X, dots[i].Y);
                    }
                    return cs;
                });
                NetTopologySuite.Geometries.Geometry gNew;
                if (GeomUtil.ToNts(geomOld).Dimension == NetTopologySuite.Geometries.Dimension.Surface)
                {
                    gNew = fac.CreatePolygon(fac.CreateLinearRing(lstRing[0]), lstRing.GetRange(1, lstRing.Count - 1).ConvertAll(fac.CreateLinearRing).ToArray());
                }
                else
                {
                    gNew = lstRing.Count == 1 ? (NetTopologySuite.Geometries.Geometry)fac.CreateLineString(lstRing[0]) : fac.CreateMultiLineString(lstRing.ConvertAll(fac.CreateLineString).ToArray());
                }
                MapGIS.GeoObjects.Att.Record rcd = cls.GetAtt(g.Oid);
                bRet |= cls.Update(g.Oid, GeomUtil.FromNts(gNew), rcd, null);
            }
            if (m_history != null)
            {
                m_history.Start("UpdateTo");
                m_history.End();
            }
            return bRet;
        }

        private class IGrouping
        {
            public MapLayer Layer;
            public long Oid;
            public List<SketchNode> Nodes = new List<SketchNode>();
        }

        private List<IGrouping> Group()
        {
            List<IGrouping> lst = new List<IGrouping>();
            foreach (var kv in m_lstNode)
            {
                IGrouping g = lst.Find(x => x.Layer == kv.Value.Key && x.Oid == kv.Value.Value);
                if (g == null)
                {
                    g = new IGrouping { Layer = kv.Value.Key, Oid = kv.Value.Value };
                    lst.Add(g);
                }
                g.Nodes.Add(kv.Key);
            }
            return lst;
        }
    }
}
