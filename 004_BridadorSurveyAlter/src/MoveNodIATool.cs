/*
 * Map tool that drags a node and shows rubber-band lines to its neighbouring vertices while the
 * mouse moves. On left button down, the click is converted to layer coordinates and snapped to the
 * nearest point of the node class. Arcs and nodes crossing a 1-by-1 box around that point are
 * copied into temporary classes, and GetLinkDot collects the vertex next to each arc end that
 * touches the point. Mouse moves with the left button held redraw XOR segments from those vertices
 * to the cursor. Mouse up releases capture, keeps the start point in DotDown and raises Finish.
 * The temporary layers are released on Unactive, on Cancel and before each new copy.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.MapEditor;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GeoObjects.Geometry;
using MapGIS.PluginEngine;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    public class MoveNodIATool : GISBasTool
    {
        #region 字段

        /// <summary>
        /// True while the map view holds the mouse capture taken in OnMouseDown; it tells OnMouseUp
        /// whether to release it.
        /// </summary>
        private bool bCapture = false;
        /// <summary>
        /// Enables redrawing in OnMouseMove; cleared with the capture on mouse up.
        /// </summary>
        private bool bRunning = false;

        private SFeatureCls _sfclsArc = null;
        private SFeatureCls _sfclsNod = null;
        private SFeatureCls _sfclsTmpArc = null;
        private SFeatureCls _sfclsTmpNod = null;
        private VectorLayer _vArcTmpLayer = null;
        private VectorLayer _vNodTmpLayer = null;
        /// <summary>
        /// Snapped press position; non-null only between mouse down and mouse up, which is what
        /// HasSelected tests.
        /// </summary>
        private Dot _dotStart = null;//起点
        /// <summary>
        /// Position the rubber band was last drawn to, so that the next draw can retrace it and
        /// XOR-erase it.
        /// </summary>
        private Dot _dotOld = null;
        /// <summary>
        /// Neighbour vertices found by GetLinkDot; each is joined to the moving point while
        /// dragging.
        /// </summary>
        private Dots _dotsLink = new Dots();
        private SnapTool _snapTool;

        private Transformation _trans;

        #endregion 字段

        #region 属性
        /// <summary>
        /// Result of FindNearPnt for the last press: a node id, -1 when no node lies in the search
        /// box, -3 for a far point, or 0 on bad input.
        /// </summary>
        public long LSelOid
        {
            get;
            private set;
        }

        /// <summary>
        /// Set from the start point on mouse up, so that it remains readable after the Finish event
        /// is raised.
        /// </summary>
        public Dot DotDown
        {
            get;
            private set;
        }

        /// <summary>
        /// Current drag position in layer coordinates, updated on every move while running.
        /// </summary>
        public Dot DotMove
        {
            get;
            private set;
        }

        public MapControl _mapCtrl;
        private System.Drawing.Point _pntMove = new System.Drawing.Point();
        private string _strLyrArc = null;
        private string _strLyrNod = null;
        #endregion 属性

        #region 构造 

        /// <summary>
        /// 结点移动工具
        /// </summary>
        /// <param name="control"></param>
        public MoveNodIATool(MapControl control, Transformation trans, string strLyrArc, string strLyrNod)
        {
            _mapCtrl = control;
            Map map = BaseGlobalOper.bridadorGetCurMap();
            _strLyrArc = strLyrArc;
            _strLyrNod = strLyrNod;
            // The third argument passed to bridadorMapGetsfcls is true for both layers; the
            // classes found are the sources copied in CreateSfcls.
            _sfclsArc = BaseMapOper.bridadorMapGetsfcls(map, strLyrArc, true);
            _sfclsNod = BaseMapOper.bridadorMapGetsfcls(map, strLyrNod, true);
            _snapTool = new SnapTool(_mapCtrl);
            _trans = trans;
            // Without an explicit transformation the control's own one is used; if the control is
            // also null, _trans stays null.
            if (trans == null && _mapCtrl != null)
            {
                _trans = _mapCtrl.Transformation;
            }

            // The active map is registered with the edit history here, and the temporary layers
            // are added later in CreateSfcls.
            if (_mapCtrl != null && _mapCtrl.ActiveMap != null)
            {
                _mapCtrl.EditHistory.AppendDevEnv(_mapCtrl.ActiveMap.Handle);
            }

            // Cancel is routed to the same release as Unactive, and PreRefresh does the same work
            // as PostRefresh.
            this.Active += RegEdgeMoveDots_Active;
            this.Unactive += RegEdgeMoveDots_Unactive;
            this.Cancel += RegEdgeSparse_Cancel;
            this.PreRefresh += RegEdgeOperation_PreRefresh;
            this.PostRefresh += RegEdgeMoveDots_PostRefresh;
        }

        #endregion 构造

        #region 方法

        /// <summary>
        /// 释放图层
        /// </summary>
        private void ReleaseLyrAndSfcls()
        {
            // Each layer is detached and removed from the edit history before its class is closed,
            // so that no layer still points to a closed class.
            if (_vArcTmpLayer != null)
            {
                _vArcTmpLayer.DetachData();
                _mapCtrl.EditHistory.DeleteDevEnv(_vArcTmpLayer.Handle);
            }
            if (_vNodTmpLayer != null)
            {
                _vNodTmpLayer.DetachData();
                _mapCtrl.EditHistory.DeleteDevEnv(_vNodTmpLayer.Handle);
            }

            if (_sfclsTmpArc != null)
            {
                _sfclsTmpArc.Close();
                _sfclsTmpArc = null;
            }
            if (_sfclsTmpNod != null)
            {
                _sfclsTmpNod.Close();
                _sfclsTmpNod = null;
            }
        }

        /// <summary>
        /// Returns 1 when at least one arc end lies within 0.5 of dot, otherwise 0. It first clears
        /// _dotsLink, so the list only holds results from the current call.
        /// </summary>
        private long GetLinkDot(Dot dot)
        {
            if (dot == null || _sfclsTmpArc == null)
                return 0;

            if (_dotsLink != null)
                _dotsLink.Clear();

            RecordSet rcdset = _sfclsTmpArc.Select(new QueryDef());
            rcdset.MoveFirst();
            // The scan stops at the first record without geometry, which is how the end of the
            // record set is detected here.
            while (rcdset.Geometry != null)
            {
                GeoVarLine geoLine = rcdset.Geometry as GeoVarLine;
                if (geoLine == null)
                {
                    rcdset.MoveNext();
                    continue;
                }

                Dots dots = geoLine.Get2Dots();
                int iCount = dots.Count;
                // At least two vertices are needed, because the neighbour of an end vertex is read
                // next.
                if (iCount < 2)
                {
                    rcdset.MoveNext();
                    continue;
                }

                Dot dotStart = dots.GetItem(0);
                Dot dotEnd = dots.GetItem(iCount - 1);
                // Both ends are tested separately, so a closed arc whose start and end both touch
                // the point adds two neighbours. For example, the arc (0,0)-(5,0)-(0,0.2) with dot
                // (0,0) adds (5,0) and then (5,0) again.
                if (BaseGeometryOper.DistanceOf2Pnt(dotStart, dot) <= 0.5)
                {
                    // The second vertex is copied into a new Dot so that the list does not share
                    // an object with the record's geometry.
                    Dot dotNext = dots.GetItem(1);
                    Dot dotAdd = new Dot(dotNext.X, dotNext.Y);
                    _dotsLink.Append(dotAdd);
                }
                if (BaseGeometryOper.DistanceOf2Pnt(dotEnd, dot) <= 0.5)
                {
                    Dot dotPre = dots.GetItem(iCount - 2);
                    Dot dotAdd = new Dot(dotPre.X, dotPre.Y);
                    _dotsLink.Append(dotAdd);
                }
                rcdset.MoveNext();
            }
            
            // An empty list leads only to a return of 0; dragging then draws no segments.
            if (_dotsLink.Count < 1)
            {
                _dotsLink.Clear();
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// 复制地图中的图层到临时图层
        /// </summary>
        /// <param name="rect"></param>
        private void CreateSfcls(Rect rect)
        {
            // Earlier copies are released first, so that repeated presses do not leave layers
            // attached or registered.
            ReleaseLyrAndSfcls();
            _sfclsTmpArc = AlterCommonOper.OpenTmpCls(_sfclsArc);
            _sfclsTmpNod = AlterCommonOper.OpenTmpCls(_sfclsNod);

            _vArcTmpLayer = new VectorLayer(VectorLayerType.V3DLayer);
            _vArcTmpLayer.AttachData(_sfclsTmpArc);

            _vNodTmpLayer = new VectorLayer(VectorLayerType.V3DLayer);
            _vNodTmpLayer.AttachData(_sfclsTmpNod);
            // The query uses the source classes, and only ids that intersect rect are copied into
            // the empty temporary classes.
            List<long> bsidArc = BaseGeometryOper.RectAskList(_sfclsArc, rect, SpaQueryMode.GeoIntersect);
            List<long> bsidNod = BaseGeometryOper.RectAskList(_sfclsNod, rect, SpaQueryMode.GeoIntersect);
            AlterCommonOper.CopySfcls(_sfclsArc, _sfclsTmpArc, bsidArc);
            AlterCommonOper.CopySfcls(_sfclsNod, _sfclsTmpNod, bsidNod);

            // The temporary layers are registered so that the edit history covers them, and
            // ReleaseLyrAndSfcls removes them again.
            _mapCtrl.EditHistory.AppendDevEnv(_vArcTmpLayer.Handle);
            _mapCtrl.EditHistory.AppendDevEnv(_vNodTmpLayer.Handle);

            // This must run after the copy because GetLinkDot reads _sfclsTmpArc; that is also why
            // OnMouseDown sets _dotStart first.
            GetLinkDot(_dotStart);
        }

        private void DrawArc()
        {
            // The source reference is switched to the temporary arc layer for the drawing and
            // restored afterwards.
            TransParam transParam = OperTransformation.SetSourceSRef(_trans, _vArcTmpLayer);
            EditXORDraw exr = new EditXORDraw(_mapCtrl.Display);
            exr.Begin();
            int iCount = _dotsLink.Count;
            for (int i = 0; i < iCount; i++)
            {
                // The first pass retraces each segment to _dotOld, which XOR drawing removes; the
                // second pass draws the segments to DotMove.
                Dots dots = new Dots();
                dots.Append(_dotsLink.GetItem(i));
                dots.Append(_dotOld);
                DrawArc(exr, dots);
            }

            // The segments are drawn as separate two-point lines, one per neighbour, so that they
            // do not join each other.
            for (int i = 0; i < iCount; i++)
            {
                Dots dots = new Dots();
                dots.Append(_dotsLink.GetItem(i));
                dots.Append(DotMove);
                DrawArc(exr, dots);
            }
            exr.EndNoBlt();
            //重置 重进入
            OperTransformation.ResumeSourceSRef(transParam);
        }

        private void DrawArc(EditXORDraw exr, Dots dots)
        {
            if (exr == null || dots == null)
                return;

            // The pen is set in screen units, so line width and the radius-5 markers keep the same
            // on-screen size at any zoom.
            exr.SetUnitMode(UnitMode.dmScreen);
            exr.SetPen(1, 2);
            int iCount = dots.Count;
            for (int i = 0; i < iCount - 1; i++)
            {
                exr.DrawLine(dots.GetItem(i), dots.GetItem(i + 1), false);
            }
            exr.SetBrush(7, 0);
            // Each distinct vertex is filled only once; with XOR drawing, a second fill at the
            // same spot would cancel the first.
            List<Dot> lstDot = new List<Dot>();
            iCount = dots.Count;
            for (int i = 0; i < dots.Count; i++)
            {
                Dot dotCur = dots.GetItem(i);
                bool bExist = false;
                foreach (var dot in lstDot)
                {
                    if (dotCur.X == dot.X && dotCur.Y == dot.Y)
                    {
                        bExist = true;
                        break;
                    }
                }
                if (!bExist)
                {
                    exr.DrawCircleFill(dotCur, 5, false);
                    lstDot.Add(dotCur);
                }
            }
        }

        /// <summary>
        /// A press has started and no release has followed yet.
        /// </summary>
        private bool HasSelected()
        {
            return (_dotStart != null);
        }
        #endregion 方法

        #region 重写BaseTool函数
        public override int OnContextMenu(int X, int Y)
        {
            return 0;
        }

        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            _snapTool.OnKeyDown( sender, e);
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

        /// <summary>
        /// 寻找node结点（并捕捉到该坐标处）
        /// </summary>
        /// <param name="sfclsPnt"></param>
        /// <param name="dot"></param>
        /// <param name="fpc"></param>
        /// <returns>失败返回0，-3距离过远，否则返回最近点的oid</returns>
        private long FindNearPnt(SFeatureCls sfclsPnt, ref Dot dot, double fpc)
        {
            // Returns 0 when fpc is not positive, any argument is null, or the class does not hold
            // points.
            if (sfclsPnt == null || dot == null || fpc <= 0)
                return 0;

            GeomType geomType = sfclsPnt.GeomType;
            if (geomType != GeomType.Pnt)
                return 0;

            // The search box spans 10 units on each side of dot in layer coordinates.
            MapGIS.GeoObjects.Geometry.Rect rectPnt = new MapGIS.GeoObjects.Geometry.Rect();
            rectPnt.XMin = dot.X - 10;
            rectPnt.XMax = dot.X + 10;
            rectPnt.YMin = dot.Y - 10;
            rectPnt.YMax = dot.Y + 10;

            long oid = -1;
            long outOid = -1;
            Dot dotSource = new Dot();
            Dot dotTarget = new Dot();
            // The minimum starts at 100, so only a distance below 100 can become the result.
            double fMaxDis = 100;
            double fMinDis = fMaxDis;

            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.CursorType_Spatial;
            querydef.SetRect(rectPnt, SpaQueryMode.GeoIntersect);
            RecordSet rcdset = sfclsPnt.Select(querydef);
            if (rcdset == null)
                return 0;

            GeoPoints geoPnts = null;
            GeoPoint geoPnt = null;
            MapGIS.GeoObjects.Geometry.Dot3D dot3d = new MapGIS.GeoObjects.Geometry.Dot3D();
            rcdset.MoveFirst();
            // The loop ends at the first record without geometry.
            while (rcdset.Geometry != null)
            {
                // For a multi-point record, only its first point is considered.
                if (rcdset.Geometry is GeoPoint)
                {
                    geoPnt = rcdset.Geometry as GeoPoint;
                    dot3d = geoPnt.Get();
                }
                else
                {
                    geoPnts = rcdset.Geometry as GeoPoints;
                    dot3d = geoPnts.GetItem(0);
                }
                
                if (dot3d == null)
                {
                    rcdset.MoveNext();
                    continue;
                }

                //点的id
                oid = rcdset.CurrentID;

                dotSource.X = dot3d.X;
                dotSource.Y = dot3d.Y;

                //两点的距离
                double fDis = BaseGeometryOper.DistanceOf2Pnt(dot, dotSource);

                // A single point at 100 or more aborts the whole search with -3, even if a closer
                // point was found earlier.
                if (fDis >= fMaxDis)
                {
                    return -3;
                }

                // Ties keep the earlier record; for example, from a click at (105,200), nodes at
                // (103,201) at about 2.24 and (110,200) at 5 give the first one, and dot moves to
                // (103,201).
                if (fDis < fMinDis)
                {
                    fMinDis = fDis;
                    outOid = oid;
                    dotTarget.X = dotSource.X;
                    dotTarget.Y = dotSource.Y;
                }
                rcdset.MoveNext();
            }
            // dot is moved only when the target has both coordinates above zero, so a target at
            // the origin or at negative coordinates leaves the click point unsnapped.
            if (dotTarget != null && dotTarget.X > 0 && dotTarget.Y > 0)
            {
                dot.X = dotTarget.X;
                dot.Y = dotTarget.Y;
            }

            // Stays -1 when the query returns no usable point.
            return outOid;
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            _snapTool.PostRefresh();
            // A new drag starts only when none is in progress, and only with the left button;
            // other presses return 0.
            if (!HasSelected())
            {
                MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), _strLyrArc, true);

                if (e.Button == MouseButtons.Left)
                {
                    _mapCtrl.Cursor = MyCursors.TopoEdit;

                    // The screen position is converted through the arc layer, and the result is
                    // copied so that FindNearPnt can change _dotStart by reference.
                    Dot dotStart = CoordinateTran.Wp2Lp(_trans, pLayer, e.Location);
                    _dotStart = new Dot();
                    _dotStart.X = dotStart.X;
                    _dotStart.Y = dotStart.Y;
                    // The snapped point is copied into DotMove and _dotOld after this call, so all
                    // three start at the same place.
                    LSelOid = FindNearPnt(_sfclsNod, ref _dotStart, 5);
                    DotMove = new Dot();
                    DotMove.X = _dotStart.X;
                    DotMove.Y = _dotStart.Y;

                    _dotOld = new Dot();
                    _dotOld.X = _dotStart.X;
                    _dotOld.Y = _dotStart.Y;
                    // A box of 0.5 on each side of the point limits the copy to features touching
                    // it, matching the 0.5 tolerance in GetLinkDot.
                    Rect rectBat =BaseGeometryOper.DotExtent2Rect(_dotStart, 0.5, 0.5);
                    CreateSfcls(rectBat);
                    bRunning = true;
                    // Capturing the view keeps the mouse events coming to this tool even when the
                    // cursor leaves the view during the drag.
                    MGAlter_InterAPI.SetCapture(new System.Runtime.InteropServices.HandleRef(this, _mapCtrl.ViewHandle));
                    bCapture = true;

                    return 1;
                }
            }

            return 0;
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            _pntMove = e.Location;

            if (HasSelected())
            {
                // Position updates happen whenever a drag is running, but drawing happens only
                // while the left button is held.
                if (bRunning)
                {
                    MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(), _strLyrArc, true);

                    //处理坐标(由于Transparent的影响，使得新增的图层的坐标系需要从Transparent中单独设置)
                    TransParam transParam = OperTransformation.SetSourceSRef(_trans, pLayer);

                    Dot xyNew = new Dot(DotMove.X, DotMove.Y);
                    // This conversion needs the source reference set just above, and that
                    // reference is restored at the end of the method.
                    Dot ptOldInDataCoord = CoordinateTran.Wp2Lp(_trans, pLayer, e.Location);
                    DotMove.X = ptOldInDataCoord.X;
                    DotMove.Y = ptOldInDataCoord.Y;
                    if (e.Button == MouseButtons.Left)
                    {
                        EditXORDraw exr = new EditXORDraw(_mapCtrl.Display);
                        exr.Begin(System.IntPtr.Zero);
                        DrawArc();
                        // _dotOld is updated only after drawing, so that the next move erases this
                        // position.
                        _dotOld.X = DotMove.X;
                        _dotOld.Y = DotMove.Y;
                        exr.EndNoBlt();
                    }

                    //重置 重进入
                    OperTransformation.ResumeSourceSRef(transParam);
                }
            }
            return 0;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            _snapTool.PostRefresh();
            // The capture is released only if OnMouseDown took it; the start point is cleared
            // either way.
            if (bCapture)
            {
                MGAlter_InterAPI.ReleaseCapture();
                bCapture = false;
                bRunning = false;
            }
            // Finish is raised on every mouse up, even if no press started a drag, in which case
            // DotDown becomes null.
            DotDown = _dotStart;
            _dotStart = null;

            raise_Finish(sender, new ToolEventArgs(System.IntPtr.Zero));
            return 0;
        }

        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegEdgeMoveDots_Active(object sender, ToolEventArgs e)
        {
            _mapCtrl.Cursor = MyCursors.TopoEdit;
        }

        private void RegEdgeMoveDots_PostRefresh(object sender, ToolEventArgs e)
        {
            _snapTool.PostRefresh();
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegEdgeMoveDots_Unactive(object sender, ToolEventArgs e)
        {
            // Closes the temporary classes and detaches their layers when the tool stops; the
            // source classes stay open.
            ReleaseLyrAndSfcls();
        }

        private void RegEdgeOperation_PreRefresh(object sender, ToolEventArgs e)
        {
            // Refreshes the snap tool both before and after the map redraws.
            RegEdgeMoveDots_PostRefresh(sender, e);
        }

        private void RegEdgeSparse_Cancel(object sender, ToolEventArgs e)
        {
            RegEdgeMoveDots_Unactive(sender, e);
        }

        #endregion 重写函数
    }
}
