// Stand-in for MapGIS: rectangle range and object ids.
using System;
using System.Collections.Generic;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>矩形范围</summary>
    public partial class Rect : IDisposable
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        public Rect()
        {
        }

        public Rect(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>矩形几何</summary>
    public partial class GeoRect : GeomBase
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        private Dots3D m_dotsDisperse;

        public override GeometryType Type
        {
            get { return GeometryType.GeoPolygon; }
        }

        public void Set(Dot dotLB, Dot dotRT, double dAngle = 0)
        {
            SetLBDot(dotLB);
            SetRTDot(dotRT);
        }

        public void SetLBDot(Dot dot)
        {
            XMin = dot.X;
            YMin = dot.Y;
            m_dotsDisperse = null;
        }

        public void SetRTDot(Dot dot)
        {
            XMax = dot.X;
            YMax = dot.Y;
            m_dotsDisperse = null;
        }

        /// <summary>把四边按步长加密为点（默认每边50段），使投影后边界随之弯曲</summary>
        public bool DisperseToDots(double dStep = 0)
        {
            double w = XMax - XMin, h = YMax - YMin;
            int nx = dStep > 0 ? Math.Max(1, (int)Math.Ceiling(w / dStep)) : 50;
            int ny = dStep > 0 ? Math.Max(1, (int)Math.Ceiling(h / dStep)) : 50;
            Dots3D dots = new Dots3D();
            for (int i = 0; i < nx; i++)
            {
                dots.Append(new Dot3D(XMin + w * i / nx, YMin, 0));
            }
            for (int i = 0; i < ny; i++)
            {
                dots.Append(new Dot3D(XMax, YMin + h * i / ny, 0));
            }
            for (int i = 0; i < nx; i++)
            {
                dots.Append(new Dot3D(XMax - w * i / nx, YMax, 0));
            }
            for (int i = 0; i < ny; i++)
            {
                dots.Append(new Dot3D(XMin, YMax - h * i / ny, 0));
            }
            m_dotsDisperse = dots;
            return true;
        }

        public override string ToWkt()
        {
            if (m_dotsDisperse != null)
            {
                return "POLYGON Z (" + GeomUtil.DotsWkt(m_dotsDisperse, true) + ")";
            }
            return string.Format("POLYGON (({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))",
                GeomUtil.Num(XMin), GeomUtil.Num(YMin), GeomUtil.Num(XMax), GeomUtil.Num(YMax));
        }

        protected override void CopyFrom(GeomBase geom)
        {
            Rect rc = geom.CalRect();
            XMin = rc.XMin;
            YMin = rc.YMin;
            XMax = rc.XMax;
            YMax = rc.YMax;
        }
    }

    /// <summary>对象ID</summary>
    public partial class ObjectID : IDisposable
    {
        public long Int64Val { get; set; }

        public ObjectID()
        {
        }

        public ObjectID(long lOid)
        {
            Int64Val = lOid;
        }

        public static implicit operator long(ObjectID oid)
        {
            return oid.Int64Val;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>对象ID集合</summary>
    public partial class ObjectIDs : IDisposable
    {
        internal List<long> m_lstID = new List<long>();

        public int Count
        {
            get { return m_lstID.Count; }
        }

        public IntPtr Handle
        {
            get { return HandleTable.Of(this); }
        }

        public void Append(long oid)
        {
            m_lstID.Add(oid);
        }

        public void Append(ObjectID oid)
        {
            m_lstID.Add(oid.Int64Val);
        }

        public ObjectID GetItem(int i)
        {
            return i >= 0 && i < m_lstID.Count ? new ObjectID(m_lstID[i]) : null;
        }

        public void RemoveAll()
        {
            m_lstID.Clear();
        }

        public void Dispose()
        {
        }
    }
}
