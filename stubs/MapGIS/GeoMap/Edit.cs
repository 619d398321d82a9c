// Stand-in for MapGIS: sketch nodes, edit atoms and map items of the editor.
using System;
using System.Collections.Generic;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.GeoMap
{
    public enum DocItemType
    {
        Map = 0,
        Layer = 1,
        GroupLayer = 2,
        Model = 3,
    }

    /// <summary>草图节点：一段或多段点</summary>
    public class SketchNode : IDisposable
    {
        private readonly List<List<Dot3D>> m_lstSeg = new List<List<Dot3D>> { new List<Dot3D>() };

        public SketchNode(NodeType type)
        {
            Type = type;
        }

        public NodeType Type { get; set; }
        public double ReduceRate { get; private set; }
        /// <summary>解析曲线（矩形、圆、椭圆、弧）</summary>
        public IGeometry Anlyarc { get; private set; }
        public bool DaoAngleState { get; private set; }
        public double DaoAngleRadius { get; private set; }

        private List<Dot3D> Last { get { return m_lstSeg[m_lstSeg.Count - 1]; } }

        private List<Dot3D> All()
        {
            List<Dot3D> lst = new List<Dot3D>();
            m_lstSeg.ForEach(x => lst.AddRange(x));
            return lst;
        }

        public void AppendDot(Dot dot)
        {
            Last.Add(new Dot3D(dot.X, dot.Y, 0));
        }

        public bool AppendDot(Dot3D dot)
        {
            Last.Add(new Dot3D(dot.X, dot.Y, dot.Z));
            return true;
        }

        public void AppendDots(List<Dot3D> lstDot)
        {
            lstDot.ForEach(x => AppendDot(x));
        }

        public void AppendDots(Dots dots)
        {
            for (int i = 0; i < dots.Count; i++)
            {
                AppendDot(dots[i]);
            }
        }

        public void AppendDots(Dots3D dots)
        {
            for (int i = 0; i < dots.Count; i++)
            {
                AppendDot(dots[i]);
            }
        }

        /// <summary>开始新的一段</summary>
        public void AppendSegment()
        {
            if (Last.Count > 0)
            {
                m_lstSeg.Add(new List<Dot3D>());
            }
        }

        public void AppendSegment(Dots dots)
        {
            AppendSegment();
            AppendDots(dots);
        }

        /// <summary>按全部点的序号插入</summary>
        public void InsertDot(int index, Dot3D dot)
        {
            InsertDot(index, new Dot(dot.X, dot.Y));
        }

        public void InsertDot(int index, Dot dot)
        {
            int i = Math.Max(0, index);
            foreach (List<Dot3D> seg in m_lstSeg)
            {
                if (i <= seg.Count)
                {
                    seg.Insert(i, new Dot3D(dot.X, dot.Y, 0));
                    return;
                }
                i -= seg.Count;
            }
            Last.Add(new Dot3D(dot.X, dot.Y, 0));
        }

        public bool DeleteDot(int index)
        {
            return DeleteDot(index, index);
        }

        /// <summary>删除全部点中序号iStart到iEnd的点</summary>
        public bool DeleteDot(int iStart, int iEnd)
        {
            bool bRet = false;
            int iBase = 0;
            foreach (List<Dot3D> seg in m_lstSeg)
            {
                int n = seg.Count;
                int iFrom = Math.Max(iStart - iBase, 0), iTo = Math.Min(iEnd - iBase, n - 1);
                if (iTo >= iFrom)
                {
                    seg.RemoveRange(iFrom, iTo - iFrom + 1);
                    bRet = true;
                }
                iBase += n;
            }
            return bRet;
        }

        public void ClearDots()
        {
            m_lstSeg.Clear();
            m_lstSeg.Add(new List<Dot3D>());
        }

        /// <summary>全部点</summary>
        public Dots GetDots()
        {
            Dots dots = new Dots();
            All().ForEach(x => dots.Append(new Dot(x.X, x.Y)));
            return dots;
        }

        /// <summary>各段的点</summary>
        public bool GetDots(out List<Dots> lstDots, out NodeType type)
        {
            type = Type;
            lstDots = m_lstSeg.FindAll(x => x.Count > 0).ConvertAll(seg =>
            {
                Dots dots = new Dots();
                seg.ForEach(x => dots.Append(new Dot(x.X, x.Y)));
                return dots;
            });
            return lstDots.Count > 0;
        }

        public bool GetDots(out List<Dots3D> lstDots, out NodeType type)
        {
            type = Type;
            lstDots = m_lstSeg.FindAll(x => x.Count > 0).ConvertAll(seg =>
            {
                Dots3D dots = new Dots3D();
                seg.ForEach(x => dots.Append(new Dot3D(x.X, x.Y, x.Z)));
                return dots;
            });
            return lstDots.Count > 0;
        }

        /// <summary>离散化后的点（折线节点即其本身）</summary>
        public Dots GetDiscretizationDots()
        {
            return GetDots();
        }

        public bool GetDiscretizationDots(out List<Dots3D> lstDots, out NodeType type)
        {
            return GetDots(out lstDots, out type);
        }

        public bool GetDiscretizationDots(out List<Dots> lstDots, out NodeType type)
        {
            return GetDots(out lstDots, out type);
        }

        public void SetReduceRate(double dRate)
        {
            ReduceRate = dRate;
        }

        /// <summary>节点取为解析曲线，其点为曲线离散后的点</summary>
        public void SetAnlyarc(IGeometry geom)
        {
            Anlyarc = geom;
            ClearDots();
            if (geom != null)
            {
                foreach (NetTopologySuite.Geometries.Coordinate c in GeomUtil.ToNts(geom).Coordinates)
                {
                    AppendDot(new Dot(c.X, c.Y));
                }
            }
        }

        public void SetDaoAngleState(bool bState)
        {
            DaoAngleState = bState;
        }

        public void SetDaoAngleRadius(double dRadius)
        {
            DaoAngleRadius = dRadius;
        }

        public void Dispose()
        {
            ClearDots();
        }
    }

    /// <summary>编辑历史中的一次矢量原子操作</summary>
    public class VectorAtomOperData
    {
        public OperationType OperType { get; set; }
        public OperationDataType OperDataType { get; set; }

        /// <summary>设置操作的图层与对象</summary>
        public bool SetOperData(MapLayer layer, long lOid, bool bSave)
        {
            Layer = layer;
            LayerHandle = layer == null ? IntPtr.Zero : layer.Handle;
            ObjID = lOid;
            if (!IDList.Contains(lOid))
            {
                IDList.Add(lOid);
            }
            return layer != null;
        }
        public MapLayer Layer { get; set; }
        public IntPtr LayerHandle { get; set; }
        public long ObjID { get; set; }
        public List<long> IDList { get; set; } = new List<long>();
    }

    /// <summary>数据检查参数</summary>
    public class DataCheck
    {
        public double Tolerance { get; private set; }

        public void SetTolerance(double dTolerance)
        {
            Tolerance = dTolerance;
        }
    }

    /// <summary>颜色库：系统库的颜色库带一张简单的色表，颜色号1至216为红、绿、蓝各取0、51、102、153、204、255六级的各种组合
    /// （号 = 1 + 36×红级 + 6×绿级 + 蓝级）</summary>
    public class ColorLibrary
    {
        private readonly Dictionary<int, System.Drawing.Color> m_dicColor = new Dictionary<int, System.Drawing.Color>();

        public ColorLibrary()
        {
        }

        internal ColorLibrary(bool bPalette)
        {
            for (int i = 0; bPalette && i < 216; i++)
            {
                m_dicColor[i + 1] = System.Drawing.Color.FromArgb(i / 36 * 51, i / 6 % 6 * 51, i % 6 * 51);
            }
        }

        public System.Drawing.Color GetColorByNo(int iNo)
        {
            return GetColor(iNo);
        }

        /// <summary>与所给颜色最接近的颜色号（未设颜色时为0）</summary>
        public int FindNearColorNoByRgb(byte r, byte g, byte b)
        {
            int iBest = 0;
            double dBest = double.MaxValue;
            foreach (KeyValuePair<int, System.Drawing.Color> kv in m_dicColor)
            {
                double d = Math.Pow(kv.Value.R - r, 2) + Math.Pow(kv.Value.G - g, 2) + Math.Pow(kv.Value.B - b, 2);
                if (d < dBest)
                {
                    dBest = d;
                    iBest = kv.Key;
                }
            }
            return iBest;
        }

        public System.Drawing.Color GetColor(int iNo)
        {
            System.Drawing.Color color;
            return m_dicColor.TryGetValue(iNo, out color) ? color : System.Drawing.Color.Black;
        }

        public void SetColor(int iNo, System.Drawing.Color color)
        {
            m_dicColor[iNo] = color;
        }
    }

    /// <summary>系统库</summary>
    public class SystemLibrary
    {
        private readonly ColorLibrary m_colorLib = new ColorLibrary(true);

        /// <summary>系统库的标识</summary>
        public Guid Guid { get; } = Guid.NewGuid();

        public ColorLibrary GetColorLibrary()
        {
            return m_colorLib;
        }
    }

    /// <summary>系统库集合</summary>
    public class SystemLibrarys
    {
        private static readonly SystemLibrarys s_instance = new SystemLibrarys();
        private readonly SystemLibrary m_default = new SystemLibrary();

        public static SystemLibrarys GetSystemLibrarys()
        {
            return s_instance;
        }

        public SystemLibrary GetDefaultSystemLibrary()
        {
            return m_default;
        }
    }
}
