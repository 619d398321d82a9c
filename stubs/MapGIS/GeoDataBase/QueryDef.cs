// Stand-in for MapGIS: query definition (SQL where clause, spatial filter, order) and the record set it selects.
using System.Collections.Generic;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;

namespace MapGIS.GeoDataBase
{
    /// <summary>查询定义</summary>
    public partial class QueryDef : System.IDisposable
    {
        public SetCursorType CursorType { get; set; }

        /// <summary>按 OrderField 升序（false 为降序）</summary>
        public bool IsAsc { get; set; } = true;

        /// <summary>只取这些字段（记录中仍给出全部字段）</summary>
        public Fields SubFields { get; set; }

        public void Dispose()
        {
        }

        /// <summary>属性条件（SQL where 子句）</summary>
        public string Filter { get; set; }

        public string OrderField { get; set; }

        internal IGeometry m_spaGeom;
        internal SpaQueryMode SpaMode = SpaQueryMode.None;
        internal double NearDis;

        /// <summary>矩形范围；没有宽或高的矩形（水平、竖直的直线或一点的范围）即那条线或那个点（作区它没有内部，什么也不与它压盖）</summary>
        public void SetRect(Rect rc, SpaQueryMode mode = SpaQueryMode.MBRIntersect)
        {
            SpaMode = mode;
            if (rc == null || (rc.XMax > rc.XMin && rc.YMax > rc.YMin))
            {
                m_spaGeom = rc == null ? null : RectGeom(rc);
                return;
            }
            Dots dots = new Dots();
            dots.Append(rc.XMin, rc.YMin);
            dots.Append(rc.XMax, rc.YMax);
            m_spaGeom = rc.XMax > rc.XMin || rc.YMax > rc.YMin ? (IGeometry)new GeoVarLine(dots) : new GeoPoint(new Dot(rc.XMin, rc.YMin));
        }

        public void SetSpatial(IGeometry geom, SpaQueryMode mode)
        {
            m_spaGeom = geom;
            SpaMode = mode;
        }

        public void SetNear(IGeometry geom, double dDis)
        {
            m_spaGeom = geom;
            SpaMode = SpaQueryMode.Near;
            NearDis = dDis;
        }

        /// <summary>点附近（x、y 方向容差）</summary>
        public void SetNear(Dot dot, double dx, double dy)
        {
            SetNear(new GeoPoint(dot), System.Math.Max(dx, dy));
        }

        internal static GeoPolygon RectGeom(Rect rc)
        {
            Dots dots = new Dots();
            dots.Append(new Dot(rc.XMin, rc.YMin));
            dots.Append(new Dot(rc.XMax, rc.YMin));
            dots.Append(new Dot(rc.XMax, rc.YMax));
            dots.Append(new Dot(rc.XMin, rc.YMax));
            GeoPolygon reg = new GeoPolygon();
            reg.Append(new GeoVarLine(dots));
            return reg;
        }

        internal NetTopologySuite.Geometries.Geometry SpatialGeometry()
        {
            return SpaMode == SpaQueryMode.None ? null : GeomUtil.ToNts(m_spaGeom);
        }

        /// <summary>Tests one stored geometry against the spatial filter.</summary>
        internal bool SpatialMatch(NetTopologySuite.Geometries.Geometry gSpa, string strWkt)
        {
            if (string.IsNullOrEmpty(strWkt))
            {
                return false;
            }
            NetTopologySuite.Geometries.Geometry g = new NetTopologySuite.IO.WKTReader().Read(strWkt);
            switch (SpaMode)
            {
                case SpaQueryMode.Contain:
                case SpaQueryMode.Within:
                    // 包含：查询范围与对象一方完全包含另一方（点选时对象含点，框选时范围含对象）
                    return gSpa.Covers(g) || g.Covers(gSpa);
                case SpaQueryMode.Touch:
                    return g.Touches(gSpa);
                case SpaQueryMode.Overlap:
                    return g.Intersects(gSpa) && !g.Touches(gSpa);
                case SpaQueryMode.MBRIntersect:
                    return g.EnvelopeInternal.Intersects(gSpa.EnvelopeInternal);
                case SpaQueryMode.Disjoint:
                    // 相离：内部与查询范围不相交的对象（在其外，可与其相接；狭缝区分割以此取其两侧的图斑）
                    return !g.Relate(gSpa, "T********");
                case SpaQueryMode.Near:
                    return g.IsWithinDistance(gSpa, NearDis);
                default:
                    return g.Intersects(gSpa);
            }
        }
    }

    /// <summary>记录集</summary>
    public partial class RecordSet : System.IDisposable
    {
        private readonly ClsStore m_cls;
        internal readonly List<long> m_lstOid;
        private int m_iPos;

        internal RecordSet(ClsStore cls, List<long> lstOid)
        {
            m_cls = cls;
            m_lstOid = lstOid;
        }

        /// <summary>某类的空记录集（用 AddSet 加入对象）</summary>
        public RecordSet(IVectorCls cls) : this((ClsStore)cls, new List<long>())
        {
        }

        public bool AddSet(ObjectIDs oids)
        {
            foreach (long lOid in oids.m_lstID)
            {
                if (!m_lstOid.Contains(lOid))
                {
                    m_lstOid.Add(lOid);
                }
            }
            return true;
        }

        public bool AddSet(IEnumerable<long> oids)
        {
            foreach (long lOid in oids)
            {
                if (!m_lstOid.Contains(lOid))
                {
                    m_lstOid.Add(lOid);
                }
            }
            return true;
        }

        /// <summary>在第一条之前（空集 MoveFirst 之后不在，调用方的“MoveFirst 的结果不等于 IsBOF 与 IsEOF”循环据此结束）</summary>
        public bool IsBOF
        {
            get { return m_iPos < 0; }
        }

        public bool IsEmpty
        {
            get { return m_lstOid.Count == 0; }
        }

        public bool MoveLast()
        {
            m_iPos = m_lstOid.Count - 1;
            return m_iPos >= 0;
        }

        public Fields Fields
        {
            get { return m_cls.Fields; }
        }

        public GeomInfo Info
        {
            get { return IsEOF ? null : m_cls.GetInfo(CurrentID); }
        }

        public GeomInfo GeomInfo
        {
            get { return Info; }
        }

        /// <summary>记录集中对象的范围</summary>
        public Rect Range
        {
            get
            {
                Rect rc = null;
                foreach (long lOid in m_lstOid)
                {
                    Rect r = m_cls.GetRect(lOid);
                    if (r == null)
                    {
                        continue;
                    }
                    rc = rc == null ? r : new Rect(System.Math.Min(rc.XMin, r.XMin), System.Math.Min(rc.YMin, r.YMin), System.Math.Max(rc.XMax, r.XMax), System.Math.Max(rc.YMax, r.YMax));
                }
                return rc ?? new Rect();
            }
        }

        public bool Get(out IGeometry geom, out Record rcd, GeomInfo info)
        {
            geom = Geometry;
            rcd = Att;
            return !IsEOF;
        }

        public bool Get(ref IGeometry geom, ref Record rcd, ref GeomInfo info)
        {
            geom = Geometry;
            rcd = Att;
            info = Info;
            return !IsEOF;
        }

        /// <summary>脱离游标（此处记录集本就不占游标）</summary>
        public void Detach()
        {
        }

        public void Dispose()
        {
        }

        public int Count
        {
            get { return m_lstOid.Count; }
        }

        public bool IsEOF
        {
            get { return m_iPos >= m_lstOid.Count; }
        }

        public bool MoveFirst()
        {
            m_iPos = 0;
            return !IsEOF;
        }

        public bool MoveNext()
        {
            m_iPos++;
            return !IsEOF;
        }

        public long CurrentID
        {
            get { return IsEOF ? 0 : m_lstOid[m_iPos]; }
        }

        private int m_iPosRead = -1;
        private Record m_rcdCur;
        private IGeometry m_geomCur;

        /// <summary>Reads the current object once per position, so that changes made to Att stay until the next move.</summary>
        private void ReadCur()
        {
            if (m_iPosRead != m_iPos)
            {
                m_iPosRead = m_iPos;
                m_rcdCur = IsEOF ? null : m_cls.GetAtt(CurrentID);
                m_geomCur = IsEOF ? null : m_cls.GetGeometry(CurrentID);
            }
        }

        public Record Att
        {
            get
            {
                ReadCur();
                return m_rcdCur;
            }
        }

        public IGeometry Geometry
        {
            get
            {
                ReadCur();
                return m_geomCur;
            }
        }


        public void Close()
        {
        }
    }
}
