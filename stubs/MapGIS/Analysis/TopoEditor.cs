// Stand-in for MapGIS: topology editing of a region class (arcs between regions, merge, split, polygons from lines) through NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MapGIS.Analysis.SpatialAnalysis
{
    /// <summary>区类的拓扑：弧段为各区边界在交点处打断后的线</summary>
    public class SPTopologyEditor : IDisposable
    {
        protected readonly SFeatureCls m_sfcls;
        private List<NtsGeometry> m_lstArc = new List<NtsGeometry>();

        public SPTopologyEditor(SFeatureCls sfcls)
        {
            m_sfcls = sfcls;
            Tolerance = 0.0001;
        }

        public double Tolerance { get; set; }
        public double MinLength { get; set; }

        public void SetTolerace(double dTol)
        {
            Tolerance = dTol;
        }

        /// <summary>构造rect内的弧段；返回弧段数</summary>
        public int ConstructTopo(Rect rect)
        {
            List<SpatialAnalysis.Feature> lstReg = SpatialAnalysis.Features(m_sfcls);
            if (lstReg == null)
            {
                return 0;
            }
            Envelope env = rect == null ? null : new Envelope(rect.XMin, rect.XMax, rect.YMin, rect.YMax);
            List<NtsGeometry> lstBound = lstReg.Where(f => env == null || env.Intersects(f.Geom.EnvelopeInternal)).Select(f => f.Geom.Boundary).ToList();
            m_lstArc = new List<NtsGeometry>();
            if (lstBound.Count > 0)
            {
                NtsGeometry gNoded = UnaryUnionOp.Union(lstBound);
                for (int i = 0; i < gNoded.NumGeometries; i++)
                {
                    m_lstArc.Add(gNoded.GetGeometryN(i));
                }
            }
            return m_lstArc.Count;
        }

        public void ReSetConstructTopo()
        {
            ConstructTopo(null);
        }

        /// <summary>弧段（ID从1起）的几何</summary>
        public int GetLinPos(long lArcId, ref IGeometry geom)
        {
            if (lArcId < 1 || lArcId > m_lstArc.Count)
            {
                return 0;
            }
            geom = GeomUtil.FromNts(m_lstArc[(int)lArcId - 1]);
            return 1;
        }

        /// <summary>组成区的弧段ID；返回个数</summary>
        public int GetIDsFromReg(long lRegOid, ref ObjectIDs ids)
        {
            ids = new ObjectIDs();
            IGeometry geom = m_sfcls == null ? null : m_sfcls.GetGeometry(lRegOid);
            if (geom == null)
            {
                return 0;
            }
            NtsGeometry gBuf = GeomUtil.ToNts(geom).Boundary.Buffer(Tolerance);
            for (int i = 0; i < m_lstArc.Count; i++)
            {
                if (gBuf.Covers(m_lstArc[i]))
                {
                    ids.Append(i + 1);
                }
            }
            return ids.Count;
        }

        /// <summary>与区共边的相邻区ID；返回个数</summary>
        public int GetRegIDs(long lRegOid, ref ObjectIDs ids)
        {
            ids = new ObjectIDs();
            IGeometry geom = m_sfcls == null ? null : m_sfcls.GetGeometry(lRegOid);
            if (geom == null)
            {
                return 0;
            }
            NtsGeometry gBound = GeomUtil.ToNts(geom).Boundary;
            foreach (SpatialAnalysis.Feature f in SpatialAnalysis.Features(m_sfcls))
            {
                if (f.Oid != lRegOid && f.Geom.EnvelopeInternal.Intersects(gBound.EnvelopeInternal)
                    && f.Geom.Boundary.Intersection(gBound).Length > Tolerance)
                {
                    ids.Append(f.Oid);
                }
            }
            return ids.Count;
        }

        /// <summary>与rect相交的弧段ID；返回个数</summary>
        public int QueryArc(Rect rect, ref ObjectIDs ids)
        {
            ids = new ObjectIDs();
            Envelope env = new Envelope(rect.XMin, rect.XMax, rect.YMin, rect.YMax);
            for (int i = 0; i < m_lstArc.Count; i++)
            {
                if (env.Intersects(m_lstArc[i].EnvelopeInternal))
                {
                    ids.Append(i + 1);
                }
            }
            return ids.Count;
        }

        /// <summary>合并这些区（属性取第一个），原区删除；newIDs为新区ID，返回新区个数</summary>
        public int Merge(ObjectIDs ids, ref ObjectIDs newIDs)
        {
            newIDs = new ObjectIDs();
            if (m_sfcls == null || ids == null || ids.Count < 1)
            {
                return 0;
            }
            ObjectIDs outIds;
            new TopoOperation { Tolerance = Tolerance }.UnionRegion(m_sfcls, ids, out outIds);
            newIDs = outIds;
            return newIDs.Count;
        }

        /// <summary>用线把区类中的这些区（oids为空时全部）分开；返回新区个数</summary>
        public int SpliteRegion(ObjectIDs oids, IGeometry geoLin, out ObjectIDs oidsNew)
        {
            oidsNew = new ObjectIDs();
            if (m_sfcls == null || geoLin == null)
            {
                return 0;
            }
            NtsGeometry gLin = GeomUtil.ToNts(geoLin);
            foreach (SpatialAnalysis.Feature f in SpatialAnalysis.Features(m_sfcls))
            {
                if ((oids != null && oids.Count > 0 && !oids.m_lstID.Contains(f.Oid)) || !f.Geom.Intersects(gLin))
                {
                    continue;
                }
                Polygonizer polygonizer = new Polygonizer();
                polygonizer.Add(f.Geom.Boundary.Union(gLin));
                List<NtsGeometry> lstPiece = polygonizer.GetPolygons().Where(p => f.Geom.Covers(p.InteriorPoint)).ToList();
                if (lstPiece.Count < 2)
                {
                    continue;
                }
                m_sfcls.Delete(f.Oid);
                foreach (NtsGeometry p in lstPiece)
                {
                    oidsNew.Append(m_sfcls.Append(GeomUtil.FromNts(p), f.Att, f.Info));
                }
            }
            return oidsNew.Count;
        }

        /// <summary>由线类的线构区，加入本区类</summary>
        public bool LinArc2Reg(SFeatureCls sfclsLin)
        {
            ObjectIDs oidsReg;
            return new TopoOperation { Tolerance = Tolerance }.TopoRegion(sfclsLin, null, m_sfcls, out oidsReg);
        }

        /// <summary>重建：无效的区修正为有效的</summary>
        public bool Rebuild(ObjectIDs oids, out ObjectIDs rebuildOids)
        {
            rebuildOids = new ObjectIDs();
            foreach (SpatialAnalysis.Feature f in SpatialAnalysis.Features(m_sfcls) ?? new List<SpatialAnalysis.Feature>())
            {
                if ((oids == null || oids.Count == 0 || oids.m_lstID.Contains(f.Oid)) && !GeomUtil.ToNts(m_sfcls.GetGeometry(f.Oid)).IsValid)
                {
                    m_sfcls.Update(f.Oid, GeomUtil.FromNts(f.Geom), f.Att, f.Info);
                    rebuildOids.Append(f.Oid);
                }
            }
            return true;
        }

        public bool TopoCheck(SFeatureCls sfcls, ObjectIDs oids, int iType, TopoCheckOption option, out List<TopoErrorInfo> lstError)
        {
            return new TopoOperation { Tolerance = Tolerance, MinLength = MinLength }.TopoCheck(sfcls, oids, iType, option, out lstError);
        }

        public void Close()
        {
            m_lstArc.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>区类在某范围内的拓扑</summary>
    public class TopoSFCls : SPTopologyEditor
    {
        public TopoSFCls(SFeatureCls sfcls, Rect rect)
            : base(sfcls)
        {
            Range = rect;
            ConstructTopo(rect);
        }

        public Rect Range { get; private set; }
    }

    /// <summary>错误所在的层与对象</summary>
    public class SPLayerOIdPair
    {
        public int LayerID { get; set; }
        public long GeomID { get; set; }
    }

    /// <summary>规则转换（规则类型即规则号）</summary>
    public class SPTopologyRuleTranslator
    {
        public bool ConvertTopologyRule(SPTopologyRuleType type, ref int iRule)
        {
            iRule = (int)type;
            return type != SPTopologyRuleType.Undefined;
        }

        /// <summary>规则名称</summary>
        public bool ConvertTopologyRule(SPTopologyRuleType type, ref string strRule)
        {
            strRule = type.ToString();
            return type != SPTopologyRuleType.Undefined;
        }
    }
}
