/*
 * Map tool that drags one vertex of a line. On left press it converts the click to layer
 * coordinates and snaps it to the nearest vertex of the nearest line within a 10-unit box. It
 * records that line's OID and the vertex's neighbours, and captures the mouse. While the button is
 * held, each move XOR-draws rubber bands from the neighbours to the cursor. Release ends capture,
 * publishes the snapped start point and the last cursor point, and raises Finish; the caller then
 * reads LSelOid, DotDown and DotMove. CreateSfcls separately collects region-layer vertices inside
 * a rectangle into DotsLink for the caller to snap against. Key and refresh events are forwarded
 * to the snap tool.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.MapEditor;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GeoObjects.Geometry;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 线移动工具：按下时捕捉最近线上的最近顶点(LSelOid 为该线)，拖动时画出与相邻顶点的橡皮线，
    /// 抬起时给出 DotDown/DotMove 并发出 Finish；CreateSfcls 取范围内图斑的顶点供吸附
    /// </summary>
    public class MoveLinIATool : GISBasTool
    {
        #region 字段

        /// <summary>
        /// True only between a captured press and its release, so moves without a press are
        /// ignored.
        /// </summary>
        private bool bCapture = false;
        private SFeatureCls _sfclsLin = null;
        private SFeatureCls _sfclsReg = null;
        /// <summary>
        /// Non-null from press to release; it also blocks a second press during a drag.
        /// </summary>
        private Dot _dotStart = null;//起点
        /// <summary>
        /// Cursor position of the last drawn band, needed to erase that band by redrawing it in XOR
        /// mode.
        /// </summary>
        private Dot _dotOld = null;
        /// <summary>
        /// 所选顶点在线上的相邻顶点
        /// </summary>
        private Dots _dotsNeighbor = new Dots();
        /// <summary>
        /// Receives key events and refresh calls so snapping works while this tool is active.
        /// </summary>
        private SnapTool _snapTool;
        private Transformation _trans;
        private MapControl _mapCtrl;
        private string _strLyrLin = null;

        #endregion 字段

        #region 属性
        /// <summary>
        /// OID of the snapped line, or 0 when no line was near the press point.
        /// </summary>
        public long LSelOid
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only on release: the snapped start vertex, or the raw press point when no line was
        /// found.
        /// </summary>
        public Dot DotDown
        {
            get;
            private set;
        }

        /// <summary>
        /// Updated on every captured move; after release it holds the last cursor position in layer
        /// coordinates.
        /// </summary>
        public Dot DotMove
        {
            get;
            private set;
        }

        /// <summary>
        /// CreateSfcls 取得的可吸附顶点
        /// </summary>
        public Dots DotsLink
        {
            get;
            private set;
        }
        #endregion 属性

        /// <summary>
        /// 线移动工具
        /// </summary>
        public MoveLinIATool(MapControl control, Transformation trans, string strLyrLin, string strLyrReg)
        {
            _mapCtrl = control;
            Map map = BaseGlobalOper.bridadorGetCurMap();
            _strLyrLin = strLyrLin;
            // Both classes may come back null when the layer is not in the current map. The later
            // methods then return early (CreateSfcls) or find no line (FindNearLin).
            _sfclsLin = BaseMapOper.bridadorMapGetsfcls(map, strLyrLin, true);
            _sfclsReg = BaseMapOper.bridadorMapGetsfcls(map, strLyrReg, true);
            _snapTool = new SnapTool(_mapCtrl);
            _trans = trans;
            // Without an explicit transformation the map control's own is used.
            if (trans == null && _mapCtrl != null)
            {
                _trans = _mapCtrl.Transformation;
            }
            DotsLink = new Dots();

            // The cursor is set when the tool becomes active; both refresh events redraw the snap
            // tool's marks.
            this.Active += MoveLin_Active;
            this.PreRefresh += MoveLin_Refresh;
            this.PostRefresh += MoveLin_Refresh;
        }

        #region 方法

        /// <summary>
        /// 取图斑层中与矩形相交的图斑落在矩形内的顶点，放入 DotsLink
        /// </summary>
        public void CreateSfcls(Rect rect)
        {
            // Cleared first, so DotsLink is empty after a null rectangle or a missing region
            // layer, never stale.
            DotsLink.Clear();
            if (_sfclsReg == null || rect == null)
                return;

            // Uses an intersection query, so regions only partly inside the rectangle are
            // included; the bounds test below keeps only their vertices that lie inside.
            List<long> lstOid = BaseGeometryOper.RectAskList(_sfclsReg, rect, SpaQueryMode.GeoIntersect);
            foreach (long lOid in lstOid)
            {
                foreach (Dots dots in GetLines(_sfclsReg.GetGeometry(lOid)))
                {
                    for (int i = 0; i < dots.Count; i++)
                    {
                        Dot dot = dots.GetItem(i);
                        // The bounds are inclusive, so vertices on the rectangle's edge count.
                        if (dot.X >= rect.XMin && dot.X <= rect.XMax && dot.Y >= rect.YMin && dot.Y <= rect.YMax)
                        {
                            // Copies are stored, so later changes to DotsLink leave the geometries
                            // untouched.
                            DotsLink.Append(new Dot(dot.X, dot.Y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 几何的各条线(区的各圈)的顶点
        /// </summary>
        private static List<Dots> GetLines(IGeometry geom)
        {
            List<Dots> lstDots = new List<Dots>();
            List<GeoPolygon> lstReg = new List<GeoPolygon>();
            // Polygons are gathered first, then all of their rings are flattened to 2D below. Any
            // other geometry type yields an empty list.
            if (geom is GeoPolygon)
            {
                lstReg.Add(geom as GeoPolygon);
            }
            else if (geom is GeoPolygons)
            {
                GeoPolygons regs = geom as GeoPolygons;
                for (int i = 0; i < regs.Count; i++)
                {
                    lstReg.Add(regs.GetItem(i));
                }
            }
            else if (geom is IGeoLine)
            {
                lstDots.Add((geom as IGeoLine).Get2Dots());
            }
            else if (geom is GeoLines)
            {
                GeoLines lines = geom as GeoLines;
                for (int i = 0; i < lines.Count; i++)
                {
                    lstDots.Add(lines.GetItem(i).Get2Dots());
                }
            }
            foreach (GeoPolygon reg in lstReg)
            {
                foreach (Dots3D dots3 in reg.Dots)
                {
                    Dots dots = null;
                    // Each 3D ring is converted into a new 2D Dots, so Z values are dropped.
                    BaseGeometryOper.Convert3DTo2D(dots3, ref dots);
                    lstDots.Add(dots);
                }
            }
            return lstDots;
        }

        /// <summary>
        /// 找最近的线并把 dot 捕捉到该线最近的顶点，记下相邻顶点
        /// </summary>
        /// <returns>线的oid，没有返回0</returns>
        private long FindNearLin(ref Dot dot, double dRadius)
        {
            // Cleared first, so a press that finds no line draws no band from stale neighbours.
            _dotsNeighbor.Clear();
            if (_sfclsLin == null || dot == null)
                return 0;

            long lOidNear = 0;
            double dMinDis = double.MaxValue;
            Dots dotsNear = null;
            // The search box reaches dRadius on each side of the point, in layer coordinates;
            // OnMouseDown passes 10.
            Rect rect = BaseGeometryOper.DotExtent2Rect(dot, dRadius, dRadius);
            foreach (long lOid in BaseGeometryOper.RectAskList(_sfclsLin, rect, SpaQueryMode.GeoIntersect))
            {
                foreach (Dots dots in GetLines(_sfclsLin.GetGeometry(lOid)))
                {
                    double dDis = BaseGeometryOper.DistancePnt2Lin(dot, dots);
                    // Parts with fewer than two vertices are skipped. The closest part wins,
                    // keeping the earlier one on ties.
                    if (dots.Count > 1 && dDis < dMinDis)
                    {
                        dMinDis = dDis;
                        lOidNear = lOid;
                        dotsNear = dots;
                    }
                }
            }
            // No candidate: the method returns 0 and leaves dot unchanged.
            if (dotsNear == null)
                return 0;

            int iNear = 0;
            // Finds the nearest vertex by straight distance, keeping the first on ties. For
            // distances 5, 3 and 3 it picks index 1.
            for (int i = 1; i < dotsNear.Count; i++)
            {
                if (BaseGeometryOper.DistanceOf2Pnt(dotsNear.GetItem(i), dot) < BaseGeometryOper.DistanceOf2Pnt(dotsNear.GetItem(iNear), dot))
                {
                    iNear = i;
                }
            }
            Dot dotVertex = dotsNear.GetItem(iNear);
            // The ref parameter is replaced by a copy of the vertex, so the caller's point becomes
            // the snapped one.
            dot = new Dot(dotVertex.X, dotVertex.Y);
            // An end vertex has only one neighbour, an inner vertex two.
            if (iNear > 0)
            {
                _dotsNeighbor.Append(dotsNear.GetItem(iNear - 1));
            }
            if (iNear < dotsNear.Count - 1)
            {
                _dotsNeighbor.Append(dotsNear.GetItem(iNear + 1));
            }
            return lOidNear;
        }

        /// <summary>
        /// 异或画橡皮线：先擦去到 _dotOld 的线，再画到 DotMove 的线
        /// </summary>
        private void DrawBand()
        {
            // Each neighbour gets two XOR strokes: the first redraws the old band and so erases
            // it, the second draws the new one. This only works if _dotOld holds exactly the last
            // drawn end.
            EditXORDraw exr = new EditXORDraw(_mapCtrl.Display);
            exr.Begin();
            exr.SetUnitMode(UnitMode.dmScreen);
            exr.SetPen(1, 2);
            for (int i = 0; i < _dotsNeighbor.Count; i++)
            {
                exr.DrawLine(_dotsNeighbor.GetItem(i), _dotOld, false);
                exr.DrawLine(_dotsNeighbor.GetItem(i), DotMove, false);
            }
            // EndNoBlt ends the XOR session.
            exr.EndNoBlt();
        }
        #endregion 方法

        #region 重写BaseTool函数
        public override int OnContextMenu(int X, int Y)
        {
            return 0;
        }

        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            _snapTool.OnKeyDown(sender, e);
            return 0;
        }

        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            _snapTool.OnKeyUp(sender, e);
            return 0;
        }

        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // Clears or redraws the snap marks before the press is handled.
            _snapTool.PostRefresh();
            // A press during a drag or with a non-left button is ignored.
            if (_dotStart != null || e.Button != MouseButtons.Left)
                return 0;

            MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), _strLyrLin, true);
            _mapCtrl.Cursor = MyCursors.TopoEdit;
            // The screen point is converted into the line layer's coordinates, so snapping and the
            // results use layer units.
            Dot dotDown = CoordinateTran.Wp2Lp(_trans, pLayer, e.Location);
            _dotStart = new Dot(dotDown.X, dotDown.Y);
            // FindNearLin may move _dotStart onto a vertex through ref; with no line nearby
            // LSelOid is 0 and the raw point is kept.
            LSelOid = FindNearLin(ref _dotStart, 10);
            // DotMove and _dotOld are separate copies, so the drag never changes the start point.
            DotMove = new Dot(_dotStart.X, _dotStart.Y);
            _dotOld = new Dot(_dotStart.X, _dotStart.Y);

            // Capture keeps move and release events coming when the cursor leaves the view during
            // the drag.
            MGAlter_InterAPI.SetCapture(new System.Runtime.InteropServices.HandleRef(this, _mapCtrl.ViewHandle));
            bCapture = true;
            return 1;
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dotStart == null || !bCapture)
                return 0;

            MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), _strLyrLin, true);
            // The source spatial reference is switched for the conversion and must be restored on
            // every path; ResumeSourceSRef below does that.
            TransParam transParam = OperTransformation.SetSourceSRef(_trans, pLayer);
            Dot dotCur = CoordinateTran.Wp2Lp(_trans, pLayer, e.Location);
            // DotMove is updated in place, so it tracks the cursor even when the left button is
            // not held, but a band is drawn only while it is.
            DotMove.X = dotCur.X;
            DotMove.Y = dotCur.Y;
            if (e.Button == MouseButtons.Left)
            {
                DrawBand();
                // Records what was just drawn, so the next move can erase it.
                _dotOld.X = DotMove.X;
                _dotOld.Y = DotMove.Y;
            }
            OperTransformation.ResumeSourceSRef(transParam);
            return 0;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            _snapTool.PostRefresh();
            // Capture is released on any button-up, even one that does not end a drag.
            if (bCapture)
            {
                MGAlter_InterAPI.ReleaseCapture();
                bCapture = false;
            }
            // A release without a matching press ends here without raising Finish.
            if (_dotStart == null)
                return 0;
            // The snapped start is published and _dotStart cleared, so the next press can begin a
            // new drag.
            DotDown = _dotStart;
            _dotStart = null;

            // Finish is raised after DotDown, DotMove and LSelOid are final, so handlers can read
            // them.
            raise_Finish(sender, new ToolEventArgs(System.IntPtr.Zero));
            return 0;
        }

        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }

        private void MoveLin_Active(object sender, ToolEventArgs e)
        {
            _mapCtrl.Cursor = MyCursors.TopoEdit;
        }

        private void MoveLin_Refresh(object sender, ToolEventArgs e)
        {
            _snapTool.PostRefresh();
        }
        #endregion 重写BaseTool函数
    }
}
