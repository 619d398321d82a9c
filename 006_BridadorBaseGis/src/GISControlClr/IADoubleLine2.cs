/*
 * Map tools for drawing several parallel lines at once. Each left click adds a vertex to the
 * centre line. UpdateSides then rewrites the centre sketch node and every offset sketch node from
 * those vertices. A right click with at least two vertices ends the input, returning the centre
 * line. IADoubleLine2 narrows this to one line on each side, with offsets derived from a single
 * width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;

namespace BridadorGISControlClr
{
    /// <summary>
    /// 输入多条平行线：左键加中心线的点，两侧各线随之按偏移距离平行生成，右键结束(结果为中心线)。
    /// nodesLow与widthLow配对，在右侧；nodesUp与widthUp配对，在左侧；距离都从输入线量起
    /// </summary>
    public class IALinesEx : IABasTool
    {
        private readonly SketchNode m_nodeCenter;
        private readonly List<SketchNode> m_lstNodeLow;
        private readonly List<SketchNode> m_lstNodeUp;
        protected readonly List<double> m_lstWidthLow;
        protected readonly List<double> m_lstWidthUp;
        private readonly List<Dot> m_lstCenter = new List<Dot>();

        public IALinesEx(MapControl control, SketchNode nodeCenter, List<SketchNode> nodesLow, List<SketchNode> nodesUp, List<double> widthLow, List<double> widthUp,
            bool isMidLine, bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control)
        {
            // Null nodes and lists are replaced by empty ones, so later code never checks for
            // null.
            m_nodeCenter = nodeCenter ?? new SketchNode(NodeType.NtSpline);
            m_lstNodeLow = nodesLow ?? new List<SketchNode>();
            m_lstNodeUp = nodesUp ?? new List<SketchNode>();
            m_lstWidthLow = widthLow ?? new List<double>();
            m_lstWidthUp = widthUp ?? new List<double>();
        }

        /// <summary>清空中心线(重新开始输入)</summary>
        public void InitCenterPnts()
        {
            m_lstCenter.Clear();
            UpdateSides();
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!IsStarted)
            {
                // Clicks are ignored, returning 0, until the tool has started.
                return 0;
            }
            if (e.Button == MouseButtons.Left)
            {
                // 工具清空了草图（一条线输入完）：从新的一条线开始
                if (m_nodeCenter.GetDots().Count == 0)
                {
                    m_lstCenter.Clear();
                }
                // The clicked point is added and all sketch lines are rebuilt at once, so the side
                // lines follow each click.
                m_lstCenter.Add(ToMap(e));
                UpdateSides();
            }
            else if (e.Button == MouseButtons.Right && m_lstCenter.Count > 1)
            {
                // The centre node's dots equal m_lstCenter after Fill, so the finished line is the
                // clicked points; a right click with fewer than two points does nothing.
                OnFinish(new GeoVarLine(m_nodeCenter.GetDots()));
            }
            return 1;
        }

        /// <summary>按当前偏移距离重算两侧各线</summary>
        protected void UpdateSides()
        {
            Fill(m_nodeCenter, m_lstCenter);
            // Nodes and widths are paired by index only up to the shorter list; unmatched nodes
            // keep their old dots.
            for (int i = 0; i < m_lstNodeLow.Count && i < m_lstWidthLow.Count; i++)
            {
                // Low lines use a negative distance, which puts them on the right of the drawing
                // direction.
                Fill(m_lstNodeLow[i], Offset(m_lstCenter, -m_lstWidthLow[i]));
            }
            for (int i = 0; i < m_lstNodeUp.Count && i < m_lstWidthUp.Count; i++)
            {
                Fill(m_lstNodeUp[i], Offset(m_lstCenter, m_lstWidthUp[i]));
            }
        }

        private static void Fill(SketchNode node, List<Dot> lstDot)
        {
            // The node is cleared first, so an empty point list leaves an empty sketch.
            node.ClearDots();
            lstDot.ForEach(node.AppendDot);
        }

        /// <summary>
        /// 折线的平行线：各点沿相邻两段法线的平均方向(斜接)偏移，d为正时偏向左侧
        /// </summary>
        private static List<Dot> Offset(List<Dot> lstDot, double d)
        {
            List<Dot> lstOut = new List<Dot>();
            for (int i = 0; i < lstDot.Count; i++)
            {
                double nx = 0, ny = 0;
                int n = 0;
                foreach (int j in new[] { i - 1, i })
                {
                    if (j < 0 || j + 1 >= lstDot.Count)
                    {
                        continue;
                    }
                    // Each vertex looks at the segment before it (j = i - 1) and after it (j = i);
                    // endpoints have only one.
                    double dx = lstDot[j + 1].X - lstDot[j].X, dy = lstDot[j + 1].Y - lstDot[j].Y;
                    double len = Math.Sqrt(dx * dx + dy * dy);
                    // Zero-length segments from repeated points add no direction.
                    if (len > 0)
                    {
                        // (-dy, dx)/len is the unit normal to the left; for a segment from (0,0)
                        // to (10,0) it is (0,1).
                        nx += -dy / len;
                        ny += dx / len;
                        n++;
                    }
                }
                double nl = Math.Sqrt(nx * nx + ny * ny);
                // When no usable segment exists, or the two normals cancel because the line turns
                // straight back, the point is copied unmoved.
                if (n == 0 || nl < 1e-12)
                {
                    lstOut.Add(lstDot[i].Clone());
                    continue;
                }
                // 斜接长度：单位法线和的长度为2cos(θ/2)，偏移量除以cos(θ/2)
                double scale = n == 2 ? d * 2 / (nl * nl) : d / nl;
                // Example: for (0,0)→(10,0)→(10,10) with d = 2, the corner sums normals (0,1) and
                // (-1,0) to (-1,1), so nl² = 2 and scale = 2, giving (8,2), which is 2 from both
                // offset edges y = 2 and x = 8. Very sharp turns make nl small and push the corner
                // far out.
                lstOut.Add(new Dot(lstDot[i].X + nx * scale, lstDot[i].Y + ny * scale));
            }
            return lstOut;
        }
    }

    /// <summary>
    /// 输入双线：isMidLine为真时中心线居中(两侧各偏半宽)，否则输入线为左边线，右边线偏一个宽度
    /// </summary>
    public class IADoubleLine2 : IALinesEx
    {
        private readonly bool m_bMidLine;

        public IADoubleLine2(MapControl control, SketchNode nodeCenter, SketchNode nodeLeft, SketchNode nodeRight, double dWidth, bool isMidLine,
            bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, nodeCenter, new List<SketchNode> { nodeRight ?? new SketchNode(NodeType.NtSpline) }, new List<SketchNode> { nodeLeft ?? new SketchNode(NodeType.NtSpline) },
                  new List<double> { 0 }, new List<double> { 0 }, isMidLine, bSnap, trans, sketchList, bShowTip)
        {
            // Must be set before SetLpLinWidth, which reads it.
            m_bMidLine = isMidLine;
            SetLpLinWidth(dWidth);
        }

        /// <summary>设双线宽度，两侧线随之重算</summary>
        public void SetLpLinWidth(double dWidth)
        {
            // Example: width 10 centred gives 5 on each side; not centred gives 0 on the left, so
            // the left line lies on the input line, and 10 on the right.
            m_lstWidthUp[0] = m_bMidLine ? dWidth / 2 : 0;
            m_lstWidthLow[0] = m_bMidLine ? dWidth / 2 : dWidth;
            // Called from the constructor while no points exist, so the sketch nodes start empty.
            UpdateSides();
        }
    }

    /// <summary>
    /// 提取道路用的双线输入，与IADoubleLine2相同
    /// </summary>
    public class ExtractDoubleLine : IADoubleLine2
    {
        /// <summary>
        /// Passes every argument unchanged to IADoubleLine2 and adds nothing of its own.
        /// </summary>
        public ExtractDoubleLine(MapControl control, SketchNode nodeCenter, SketchNode nodeLeft, SketchNode nodeRight, double dWidth, bool isMidLine,
            bool bSnap, Transformation trans, SketchList sketchList, bool bShowTip)
            : base(control, nodeCenter, nodeLeft, nodeRight, dWidth, isMidLine, bSnap, trans, sketchList, bShowTip)
        {
        }
    }
}
