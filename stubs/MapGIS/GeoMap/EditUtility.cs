// Stand-in for MapGIS: editing parameters, XOR drawing (not drawn) and editing of the selected objects.
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;

namespace MapGIS.GeoMap.EditUtility
{
    public enum EditDrawMode
    {
        Null = 0,
        EditDrawModeNormal = Null,
        EDM_SHOW = 1,
        EdtdmDraw = EDM_SHOW,
        aDrawNewElem = EDM_SHOW,
        EditDraw_Style = EDM_SHOW,
        dmEraseOld = 2,
        dmNewErase = 3,
        Move = 4,
    }

    /// <summary>编辑缺省参数</summary>
    public class EditDefParam
    {
        public double ReduceRate { get; set; }
        public double CleanRadius { get; set; }
    }

    /// <summary>捕捉缺省参数</summary>
    public class SnapDefParam
    {
        public double CaptureRadius { get; set; } = 5;
        public bool EnableSnaptor { get; set; }
    }

    /// <summary>自相交点</summary>
    public struct CrossStruct
    {
        public int Index1 { get; set; }
        public int Index2 { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>XOR绘制（不绘制，记录笔刷与单位）</summary>
    public class EditXORDraw
    {
        public EditXORDraw(object display)
        {
            Display = display;
        }

        public object Display { get; private set; }
        public UnitMode UnitMode { get; private set; }
        public bool IsDrawing { get; private set; }

        /// <summary>
        /// Draws nothing in this stub and only reports whether a selection set was given, unlike
        /// MapGIS, where this call draws the selected objects on the display.
        /// </summary>
        public static bool DrawSelectSet(object display, SelectSet selSet, EditDrawMode mode, bool bXor)
        {
            return selSet != null;
        }

        /// <summary>
        /// Draws nothing here and only checks that a layer was given, unlike MapGIS, which draws
        /// the object on the display.
        /// </summary>
        public static bool DrawElem(object display, MapLayer layer, long lOid, EditDrawMode mode, bool bXor)
        {
            return layer != null;
        }

        public bool Begin()
        {
            return Begin(IntPtr.Zero);
        }

        /// <summary>
        /// The device context handle is ignored in this stub, which only sets IsDrawing; in MapGIS,
        /// XOR drawing begins on the given display.
        /// </summary>
        public bool Begin(IntPtr hdc)
        {
            IsDrawing = true;
            return true;
        }

        public bool EndNoBlt()
        {
            IsDrawing = false;
            return true;
        }

        public void SetUnitMode(UnitMode mode)
        {
            UnitMode = mode;
        }

        /// <summary>
        /// The pen and brush settings are discarded in this stub, so nothing is recorded for later
        /// calls to use, whereas MapGIS applies them to the drawing that follows.
        /// </summary>
        public void SetPen(double dWidth, int iColor)
        {
        }

        public void SetBrush(int iColor, int iPattern)
        {
        }

        public void SetBrush(int iColor, int iPattern, double dAngle, int iBackColor, float fTrans)
        {
        }

        /// <summary>
        /// This and the other drawing methods of the class have empty bodies here, so nothing
        /// appears on screen, unlike MapGIS, which draws the shapes on the display.
        /// </summary>
        public void DrawLine(Dot dot1, Dot dot2, bool bXor)
        {
        }

        public void DrawCircleFill(Dot dot, double dRadius, bool bXor)
        {
        }

        public void DrawCross(Dot dot, double dSize, bool bXor)
        {
        }

        public void DrawRect(Rect rect, bool bXor)
        {
        }

        /// <summary>按偏移画选择集</summary>
        public void DrawSelectSet(double dx, double dy, SelectSet selSet, bool bIsProj, MapGIS.GeoObjects.SpatialRef.SRefData sref, bool bXor)
        {
        }

        public void DrawZoomHandle(Rect rect, double dSize)
        {
        }

        public void ZoomSelectSet(double cx, double cy, double xScale, double yScale, SelectSet selSet, bool bIsProj, MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
        }
    }

    /// <summary>对选择集中的对象做编辑（移动、缩放、删除），操作计入编辑历史</summary>
    public class DataEditOper
    {
        private readonly SelectSet m_selSet;
        private readonly object m_history;

        public DataEditOper(SelectSet selSet, object history)
        {
            m_selSet = selSet;
            m_history = history;
        }

        private delegate NetTopologySuite.Geometries.Geometry GeomEdit(NetTopologySuite.Geometries.Geometry g);

        private bool EditEach(GeomEdit edit)
        {
            if (m_selSet == null)
            {
                return false;
            }
            bool bRet = false;
            foreach (SelectSetItem item in m_selSet.Get())
            {
                SFeatureCls cls = item.Layer == null ? null : item.Layer.GetData() as SFeatureCls;
                if (cls == null)
                {
                    continue;
                }
                foreach (long lOid in item.IDList)
                {
                    IGeometry geom;
                    MapGIS.GeoObjects.Att.Record rcd;
                    MapGIS.GeoObjects.Info.GeomInfo info;
                    if (!cls.Get(lOid, out geom, out rcd, out info) || geom == null)
                    {
                        continue;
                    }
                    NetTopologySuite.Geometries.Geometry g = edit(GeomUtil.ToNts(geom));
                    bRet |= cls.Update(lOid, GeomUtil.FromNts(g), rcd, info);
                }
            }
            return bRet;
        }

        /// <summary>按偏移量移动选中对象</summary>
        public bool Move(Dot offset, bool bRefresh, Transformation trans)
        {
            return EditEach(g => AffineTransformation.TranslationInstance(offset.X, offset.Y).Transform(g));
        }

        /// <summary>以center为中心按比例缩放选中对象</summary>
        public bool Zoom(Dot center, double xScale, double yScale, bool bRefresh, Transformation trans)
        {
            return EditEach(g => AffineTransformation.ScaleInstance(xScale, yScale, center.X, center.Y).Transform(g));
        }

        /// <summary>删除选中对象</summary>
        public bool Delete()
        {
            if (m_selSet == null)
            {
                return false;
            }
            bool bRet = false;
            foreach (SelectSetItem item in m_selSet.Get())
            {
                ClsStore cls = item.Layer == null ? null : item.Layer.GetData() as ClsStore;
                if (cls == null)
                {
                    continue;
                }
                foreach (long lOid in item.IDList)
                {
                    bRet |= cls.Delete(lOid);
                }
            }
            m_selSet.Clear();
            return bRet;
        }

        /// <summary>选中对象的外包矩形</summary>
        public Rect GetRect(bool bIsProj, MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
            Envelope env = new Envelope();
            foreach (SelectSetItem item in m_selSet == null ? new List<SelectSetItem>() : m_selSet.Get())
            {
                ClsStore cls = item.Layer == null ? null : item.Layer.GetData() as ClsStore;
                if (cls == null)
                {
                    continue;
                }
                foreach (long lOid in item.IDList)
                {
                    IGeometry geom = cls.GetGeometry(lOid);
                    if (geom != null)
                    {
                        env.ExpandToInclude(GeomUtil.ToNts(geom).EnvelopeInternal);
                    }
                }
            }
            return env.IsNull ? new Rect() : new Rect(env.MinX, env.MinY, env.MaxX, env.MaxY);
        }

        /// <summary>清除距离小于dTolerance的重复点</summary>
        public bool ClearRepeatPoint(MapLayer layer, double dTolerance)
        {
            return EditEach(g => new GeometryEditor().Edit(g, new RepeatPointOperation(dTolerance)));
        }

        private class RepeatPointOperation : GeometryEditor.CoordinateOperation
        {
            private readonly double m_dTol;

            public RepeatPointOperation(double dTol)
            {
                m_dTol = dTol;
            }

            public override Coordinate[] Edit(Coordinate[] coords, NetTopologySuite.Geometries.Geometry g)
            {
                List<Coordinate> lst = new List<Coordinate>();
                foreach (Coordinate c in coords)
                {
                    if (lst.Count == 0 || lst[lst.Count - 1].Distance(c) > m_dTol)
                    {
                        lst.Add(c);
                    }
                }
                if (g is LinearRing && lst.Count > 1 && !lst[0].Equals2D(lst[lst.Count - 1]))
                {
                    lst[lst.Count - 1] = lst[0].Copy();
                }
                return lst.Count < coords.Length && (g is LinearRing ? lst.Count >= 4 : lst.Count >= 2) ? lst.ToArray() : coords;
            }
        }
    }

    /// <summary>几何计算</summary>
    public static class GisMath
    {
        /// <summary>点相对中心按比例缩放</summary>
        public static void ZoomDot(ref double x, ref double y, double cx, double cy, double xScale, double yScale)
        {
            x = cx + (x - cx) * xScale;
            y = cy + (y - cy) * yScale;
        }

        /// <summary>dot1到dot2方向的角度（弧度）</summary>
        public static void ComputeAngle(Dot dot1, Dot dot2, out double dAngle)
        {
            dAngle = Math.Atan2(dot2.Y - dot1.Y, dot2.X - dot1.X);
        }

        public static double DistanceOf2Pnt(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        public static double DistanceOf2Pnt(Dot dot1, Dot dot2)
        {
            return DistanceOf2Pnt(dot1.X, dot1.Y, dot2.X, dot2.Y);
        }

        /// <summary>点(x,y)到线段(x1,y1)-(x2,y2)的距离</summary>
        public static double DisOfPt2Segment(double x1, double y1, double x2, double y2, double x, double y)
        {
            return new LineSegment(x1, y1, x2, y2).Distance(new Coordinate(x, y));
        }

        public static bool IsPntOnSegment(Dot dot, Dot dotBeg, Dot dotEnd, double dTol)
        {
            return DisOfPt2Segment(dotBeg.X, dotBeg.Y, dotEnd.X, dotEnd.Y, dot.X, dot.Y) <= dTol;
        }

        /// <summary>dot到直线dot1-dot2的垂足；垂足在线段内返回1，否则0</summary>
        public static int GetAVectDot(Dot dot1, Dot dot2, Dot dot, out Dot dotVect)
        {
            LineSegment seg = new LineSegment(dot1.X, dot1.Y, dot2.X, dot2.Y);
            double r = seg.ProjectionFactor(new Coordinate(dot.X, dot.Y));
            Coordinate c = seg.PointAlong(r);
            dotVect = new Dot(c.X, c.Y);
            return r >= 0 && r <= 1 ? 1 : 0;
        }

        /// <summary>点(x,y)到直线的垂足是否在线段内</summary>
        public static bool VerticalPtInLine(double x1, double y1, double x2, double y2, double x, double y)
        {
            double r = new LineSegment(x1, y1, x2, y2).ProjectionFactor(new Coordinate(x, y));
            return r >= 0 && r <= 1;
        }

        /// <summary>两线段交点；相交返回true</summary>
        public static bool LineCrossCom(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, ref double x, ref double y)
        {
            Coordinate c = new LineSegment(x1, y1, x2, y2).Intersection(new LineSegment(x3, y3, x4, y4));
            if (c == null)
            {
                return false;
            }
            x = c.X;
            y = c.Y;
            return true;
        }

        /// <summary>从起点沿线段方向距离为dDis的点</summary>
        public static bool GetDotByDistance(double x1, double y1, double x2, double y2, double dDis, ref double x, ref double y)
        {
            double dLen = DistanceOf2Pnt(x1, y1, x2, y2);
            if (dLen <= 0)
            {
                return false;
            }
            x = x1 + (x2 - x1) * dDis / dLen;
            y = y1 + (y2 - y1) * dDis / dLen;
            return true;
        }

        /// <summary>线段dot1-dot2与dot3-dot4的交点；相交返回1，否则0</summary>
        public static int CalTwoSegmentIntersectionFromDots2(Dot dot1, Dot dot2, Dot dot3, Dot dot4, out Dot dotCross)
        {
            double x = 0, y = 0;
            bool bCross = LineCrossCom(dot1.X, dot1.Y, dot2.X, dot2.Y, dot3.X, dot3.Y, dot4.X, dot4.Y, ref x, ref y);
            dotCross = bCross ? new Dot(x, y) : null;
            return bCross ? 1 : 0;
        }

        public static double DistanceOf(Dot dot1, Dot dot2)
        {
            double dx = dot2.X - dot1.X, dy = dot2.Y - dot1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>reg1是否在reg2内（容差dTol）</summary>
        public static bool IsRegInReg(IGeometry reg1, IGeometry reg2, double dTol)
        {
            if (reg1 == null || reg2 == null)
            {
                return false;
            }
            return GeomUtil.ToNts(reg2).Buffer(dTol).Covers(GeomUtil.ToNts(reg1));
        }

        /// <summary>平行线：左侧为正距离</summary>
        public static bool ParallelLine(Dots dots, out Dots dotsOut, double dDis, bool bSmooth)
        {
            dotsOut = new Dots();
            if (dots == null || dots.Count < 2)
            {
                return false;
            }
            Coordinate[] coords = new Coordinate[dots.Count];
            for (int i = 0; i < dots.Count; i++)
            {
                coords[i] = new Coordinate(dots[i].X, dots[i].Y);
            }
            LineString line = new GeometryFactory().CreateLineString(coords);
            NetTopologySuite.Geometries.Geometry off = new NetTopologySuite.Operation.Buffer.OffsetCurve(line, dDis).GetCurve();
            foreach (Coordinate c in off.Coordinates)
            {
                dotsOut.Append(new Dot(c.X, c.Y));
            }
            return dotsOut.Count > 1;
        }

        /// <summary>折线自相交点，返回个数</summary>
        public static int ArcSelfCross(Dots dots, ref CrossStruct[] crosses)
        {
            List<CrossStruct> lstCross = new List<CrossStruct>();
            for (int i = 0; dots != null && i < dots.Count - 1; i++)
            {
                for (int j = i + 2; j < dots.Count - 1; j++)
                {
                    if (i == 0 && j == dots.Count - 2 && DistanceOf(dots[0], dots[dots.Count - 1]) == 0)
                    {
                        continue;
                    }
                    var li = new NetTopologySuite.Algorithm.RobustLineIntersector();
                    li.ComputeIntersection(new Coordinate(dots[i].X, dots[i].Y), new Coordinate(dots[i + 1].X, dots[i + 1].Y),
                        new Coordinate(dots[j].X, dots[j].Y), new Coordinate(dots[j + 1].X, dots[j + 1].Y));
                    if (li.HasIntersection)
                    {
                        Coordinate c = li.GetIntersection(0);
                        lstCross.Add(new CrossStruct { Index1 = i, Index2 = j, X = c.X, Y = c.Y });
                    }
                }
            }
            if (crosses == null || crosses.Length < lstCross.Count)
            {
                crosses = new CrossStruct[lstCross.Count];
            }
            lstCross.CopyTo(crosses);
            return lstCross.Count;
        }
    }
}
