// Stand-in for MapGIS: interactive sub-tools that input a shape (rectangle, circle, arc, ...) from clicked points.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.GISControl.IATool
{
    /// <summary>
    /// 按点输入图形：左键取点，点数够了(点数不定时右键)按图形算出折线放进草图节点并结束
    /// </summary>
    public abstract class IAShapeTool : IABasTool
    {
        /// <summary>圆周分段数</summary>
        private const int CircleSegs = 72;

        private readonly SketchNode m_node;
        private readonly List<Dot> m_lstDot = new List<Dot>();

        protected IAShapeTool(MapControl control, SketchNode node)
            : base(control)
        {
            m_node = node ?? new SketchNode(NodeType.NtSpline);
        }

        public SketchNode Node { get { return m_node; } }

        /// <summary>要取的点数；0 为不定，右键结束</summary>
        protected abstract int DotCount { get; }

        /// <summary>由所取的点算图形的折线</summary>
        protected abstract List<Dot> Shape(List<Dot> lstDot);

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!IsStarted)
            {
                return 0;
            }
            if (e.Button == MouseButtons.Left)
            {
                m_lstDot.Add(ToMap(e));
                if (DotCount > 0 && m_lstDot.Count == DotCount)
                {
                    Complete();
                }
            }
            else if (e.Button == MouseButtons.Right && DotCount == 0 && m_lstDot.Count > 1)
            {
                Complete();
            }
            return 1;
        }

        public override void Cancel()
        {
            m_lstDot.Clear();
            base.Cancel();
        }

        private void Complete()
        {
            List<Dot> lstShape = Shape(new List<Dot>(m_lstDot));
            m_lstDot.Clear();
            m_node.ClearDots();
            lstShape.ForEach(m_node.AppendDot);
            OnFinish(new GeoVarLine(m_node.GetDots()));
        }

        protected static double Dist(Dot a, Dot b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        protected static double Angle(Dot c, Dot p)
        {
            return Math.Atan2(p.Y - c.Y, p.X - c.X);
        }

        /// <summary>圆弧(椭圆弧)上的点：从 dStart 转 dSweep 弧度(逆时针为正)</summary>
        protected static List<Dot> Arc(Dot c, double rx, double ry, double dStart, double dSweep)
        {
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(dSweep) / (2 * Math.PI) * CircleSegs));
            List<Dot> lst = new List<Dot>();
            for (int i = 0; i <= n; i++)
            {
                double a = dStart + dSweep * i / n;
                lst.Add(new Dot(c.X + rx * Math.Cos(a), c.Y + ry * Math.Sin(a)));
            }
            return lst;
        }

        protected static List<Dot> Circle(Dot c, double r)
        {
            return Arc(c, r, r, 0, 2 * Math.PI);
        }

        /// <summary>过三点的圆心；三点共线时为 null</summary>
        protected static Dot CircumCenter(Dot a, Dot b, Dot c)
        {
            double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
            if (Math.Abs(d) < 1e-12)
            {
                return null;
            }
            double a2 = a.X * a.X + a.Y * a.Y, b2 = b.X * b.X + b.Y * b.Y, c2 = c.X * c.X + c.Y * c.Y;
            return new Dot((a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d,
                (a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d);
        }

        /// <summary>p 在直线 ab 上的垂足</summary>
        protected static Dot Foot(Dot a, Dot b, Dot p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
            return new Dot(a.X + t * dx, a.Y + t * dy);
        }

        /// <summary>逆时针方向从 a0 到 a1 的角度，(0, 2π]</summary>
        protected static double Ccw(double a0, double a1)
        {
            double d = (a1 - a0) % (2 * Math.PI);
            return d <= 0 ? d + 2 * Math.PI : d;
        }
    }

    /// <summary>矩形：两对角点</summary>
    public class IARect : IAShapeTool
    {
        public IARect(MapControl control, SketchNode node, bool bSquare, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 2; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            return new List<Dot> { d[0], new Dot(d[1].X, d[0].Y), d[1], new Dot(d[0].X, d[1].Y), new Dot(d[0].X, d[0].Y) };
        }
    }

    /// <summary>圆：圆心与圆上一点</summary>
    public class IACircle : IAShapeTool
    {
        public IACircle(MapControl control, SketchNode node, bool bFill, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 2; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            return Circle(d[0], Dist(d[0], d[1]));
        }
    }

    /// <summary>光滑曲线：左键加点，右键结束(光滑由节点的样条类型完成)</summary>
    public class IASmoothLine : IAShapeTool
    {
        public IASmoothLine(MapControl control, SketchNode node, bool bSnap, double dReduceRate, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 0; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            return d;
        }
    }

    /// <summary>圆弧：圆心、起点、终点(逆时针)</summary>
    public class IAArc : IAShapeTool
    {
        public IAArc(MapControl control, SketchNode node, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            double r = Dist(d[0], d[1]), a0 = Angle(d[0], d[1]);
            return Arc(d[0], r, r, a0, Ccw(a0, Angle(d[0], d[2])));
        }
    }

    /// <summary>椭圆：外接矩形的两对角点</summary>
    public class IAEllipse : IAShapeTool
    {
        public IAEllipse(MapControl control, SketchNode node, bool bFill, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 2; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            Dot c = new Dot((d[0].X + d[1].X) / 2, (d[0].Y + d[1].Y) / 2);
            return Arc(c, Math.Abs(d[1].X - d[0].X) / 2, Math.Abs(d[1].Y - d[0].Y) / 2, 0, 2 * Math.PI);
        }
    }

    /// <summary>平行四边形：相邻三个顶点</summary>
    public class IAParallelogram : IAShapeTool
    {
        public IAParallelogram(MapControl control, SketchNode node, bool bFill, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            return new List<Dot> { d[0], d[1], d[2], new Dot(d[0].X + d[2].X - d[1].X, d[0].Y + d[2].Y - d[1].Y), new Dot(d[0].X, d[0].Y) };
        }
    }

    /// <summary>三点圆弧：起点、弧上一点、终点</summary>
    public class IAThreeDotArc : IAShapeTool
    {
        public IAThreeDotArc(MapControl control, SketchNode node, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            Dot c = CircumCenter(d[0], d[1], d[2]);
            if (c == null)
            {
                return new List<Dot> { d[0], d[2] };
            }
            double r = Dist(c, d[0]), a0 = Angle(c, d[0]);
            double dSweep = Ccw(a0, Angle(c, d[2]));
            // 弧上一点不在逆时针的弧内时取顺时针
            if (Ccw(a0, Angle(c, d[1])) > dSweep)
            {
                dSweep -= 2 * Math.PI;
            }
            return Arc(c, r, r, a0, dSweep);
        }
    }

    /// <summary>三点内切圆：三角形的内切圆</summary>
    public class IAThreeDotCircleIn : IAShapeTool
    {
        public IAThreeDotCircleIn(MapControl control, SketchNode node, bool bFill, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            double a = Dist(d[1], d[2]), b = Dist(d[0], d[2]), c = Dist(d[0], d[1]), p = a + b + c;
            double dArea = Math.Abs((d[1].X - d[0].X) * (d[2].Y - d[0].Y) - (d[2].X - d[0].X) * (d[1].Y - d[0].Y)) / 2;
            if (p == 0 || dArea == 0)
            {
                return new List<Dot>(d);
            }
            Dot center = new Dot((a * d[0].X + b * d[1].X + c * d[2].X) / p, (a * d[0].Y + b * d[1].Y + c * d[2].Y) / p);
            return Circle(center, 2 * dArea / p);
        }
    }

    /// <summary>三点外接圆：过三点的圆</summary>
    public class IAThreeDotCircleOut : IAShapeTool
    {
        public IAThreeDotCircleOut(MapControl control, SketchNode node, bool bFill, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            Dot c = CircumCenter(d[0], d[1], d[2]);
            return c == null ? new List<Dot>(d) : Circle(c, Dist(c, d[0]));
        }
    }

    /// <summary>垂线：基线两点，再一点，得该点到基线的垂线</summary>
    public class IAVerticalLine : IAShapeTool
    {
        public IAVerticalLine(MapControl control, SketchNode node, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            return new List<Dot> { d[2], Foot(d[0], d[1], d[2]) };
        }
    }

    /// <summary>垂直相交矩形：一条边的两端，再一点定另一边的长</summary>
    public class IAVerticIntsectRect : IAShapeTool
    {
        public IAVerticIntsectRect(MapControl control, SketchNode node, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, node)
        {
        }

        protected override int DotCount { get { return 3; } }

        protected override List<Dot> Shape(List<Dot> d)
        {
            Dot f = Foot(d[0], d[1], d[2]);
            double vx = d[2].X - f.X, vy = d[2].Y - f.Y;
            return new List<Dot> { d[0], d[1], new Dot(d[1].X + vx, d[1].Y + vy), new Dot(d[0].X + vx, d[0].Y + vy), new Dot(d[0].X, d[0].Y) };
        }
    }
}
