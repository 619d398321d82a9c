// Stand-in for MapGIS: points and point lists.
using System;
using System.Collections.Generic;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>二维点</summary>
    public partial class Dot : IDisposable
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Dot()
        {
        }

        public Dot(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Dot Clone()
        {
            return new Dot(X, Y);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>三维点</summary>
    public partial class Dot3D : IDisposable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Dot3D()
        {
        }

        public Dot3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Dot3D Clone()
        {
            return new Dot3D(X, Y, Z);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>点序列（二维、三维）的共同部分</summary>
    public abstract partial class DotList<T> : IDisposable, IEnumerable<T> where T : class
    {
        internal List<T> m_lstDot = new List<T>();

        public int Count
        {
            get { return m_lstDot.Count; }
        }

        public T this[int i]
        {
            get { return m_lstDot[i]; }
            set { m_lstDot[i] = value; }
        }

        public T GetItem(int i)
        {
            return i >= 0 && i < m_lstDot.Count ? m_lstDot[i] : null;
        }

        public bool SetItem(int i, T dot)
        {
            if (i < 0 || i >= m_lstDot.Count)
            {
                return false;
            }
            m_lstDot[i] = dot;
            return true;
        }

        /// <summary>追加点的值（存副本：调用方可接着改同一个点对象再追加）</summary>
        public void Append(T dot)
        {
            m_lstDot.Add(dot == null ? null : Copy(dot));
        }

        protected abstract T Copy(T dot);

        public bool Remove(int i)
        {
            if (i < 0 || i >= m_lstDot.Count)
            {
                return false;
            }
            m_lstDot.RemoveAt(i);
            return true;
        }

        public void Clear()
        {
            m_lstDot.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_lstDot.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_lstDot.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>二维点序列</summary>
    public partial class Dots : DotList<Dot>
    {
        protected override Dot Copy(Dot dot)
        {
            return dot.Clone();
        }

        public void Append(double x, double y)
        {
            m_lstDot.Add(new Dot(x, y));
        }

        public void Append(Dots dots)
        {
            foreach (Dot dot in dots.m_lstDot)
            {
                m_lstDot.Add(dot);
            }
        }

        public Dots Clone()
        {
            Dots dots = new Dots();
            foreach (Dot dot in m_lstDot)
            {
                dots.Append(dot.Clone());
            }
            return dots;
        }

        internal Dots3D To3D()
        {
            Dots3D dots = new Dots3D();
            foreach (Dot dot in m_lstDot)
            {
                dots.Append(new Dot3D(dot.X, dot.Y, 0));
            }
            return dots;
        }
    }

    /// <summary>三维点序列</summary>
    public partial class Dots3D : DotList<Dot3D>
    {
        protected override Dot3D Copy(Dot3D dot)
        {
            return dot.Clone();
        }

        public void Append(double x, double y, double z)
        {
            m_lstDot.Add(new Dot3D(x, y, z));
        }

        public void Append(Dots3D dots)
        {
            foreach (Dot3D dot in dots.m_lstDot)
            {
                m_lstDot.Add(dot);
            }
        }

        public Dots3D Clone()
        {
            Dots3D dots = new Dots3D();
            foreach (Dot3D dot in m_lstDot)
            {
                dots.Append(dot.Clone());
            }
            return dots;
        }

        internal Dots To2D()
        {
            Dots dots = new Dots();
            foreach (Dot3D dot in m_lstDot)
            {
                dots.Append(new Dot(dot.X, dot.Y));
            }
            return dots;
        }
    }
}
