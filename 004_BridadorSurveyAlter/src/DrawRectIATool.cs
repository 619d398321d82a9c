/*
 * Implements a map tool for dragging a rectangle. A left-button press stores the start point in
 * map coordinates and starts a drag. Each move redraws the rectangle in XOR mode, first drawing
 * the previous one again so that it cancels out, then drawing the new one. Release refreshes the
 * map to clear the XOR lines, stores the two corners in DotDown and DotUp, resets the coordinates
 * to 0 and raises MoveFinished. The flag _isMovingByMouse links the three handlers, so moves and a
 * release without a prior press do nothing.
 */
using System;
using System.Windows.Forms;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.MapEditor;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoMap.EditUtility;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 绘制矩形
    /// </summary>
    public class DrawRectIATool : GISBasTool
    {
        #region 变量

        //地图控件
        private MapControl _mapControl;
        //记录移动前的点
        private double _dBeforeMoveX = 0;
        /// <summary>
        /// Start point of the drag in map coordinates; it stays fixed until release.
        /// </summary>
        private double _dBeforeMoveY = 0;
        //鼠标是否按下
        private bool _isMovingByMouse = false;
        //当前坐标
        private double _dMovingX = 0;
        /// <summary>
        /// Opposite corner last drawn; OnMouseMove reads it to erase the old rectangle before
        /// replacing it.
        /// </summary>
        private double _dMovingY = 0;
        /// <summary>
        /// 左下角点
        /// </summary>
        public Dot DotDown { get; private set; }
        /// <summary>
        /// 右上角点
        /// </summary>
        public Dot DotUp { get; private set; }
        #endregion

        /// <summary>
        /// 移动完成事件
        /// </summary>
        public event MoveFinishedEventHandler MoveFinished;

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="control">控件</param>
        public DrawRectIATool(MapControl control)
        {
            _mapControl = control;

            // All five handlers are empty, so the tool relies only on the mouse overrides.
            this.Active += new ToolEventHandler(this.DrawRectIATool_Active);
            this.Unactive += new ToolEventHandler(this.DrawRectIATool_Unactive);
            this.Cancel += new ToolEventHandler(this.DrawRectIATool_Cancel);
            this.PreRefresh += new ToolEventHandler(this.DrawRectIATool_PreRefresh);
            this.PostRefresh += new ToolEventHandler(this.DrawRectIATool_PostRefresh);
        }
        #endregion

        #region 方法
        private void DrawRectIATool_PostRefresh(object sender, ToolEventArgs e)
        {
        }

        private void DrawRectIATool_PreRefresh(object sender, ToolEventArgs e)
        {
        }

        private void DrawRectIATool_Cancel(object sender, ToolEventArgs e)
        {
        }

        private void DrawRectIATool_Unactive(object sender, ToolEventArgs e)
        {

        }

        private void DrawRectIATool_Active(object sender, ToolEventArgs e)
        {

        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // Right or middle clicks return 0 and leave the tool idle.
            if (MouseButtons.Left != e.Button) return 0;

            if (this._mapControl == null || this._mapControl.ActiveMap == null)
            {
                return 0;
            }

            Transformation trans = this._mapControl.Transformation;
            if (trans == null)
            {
                return 0;
            }
            // Set only after the map and transformation checks pass, so a failed press never
            // starts a drag.
            this._isMovingByMouse = true;

            SRefData sRef = null;
            sRef = this._mapControl.ActiveMap.SRSInfo;
            // SetSourceSRef and ResumeSourceSRef enclose the screen-to-map conversion, and the
            // returned TransParam is needed to restore the transformation afterwards.
            TransParam prjorj = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(this._mapControl.Transformation, sRef);

            MapGIS.Desktop.UI.Controls.CoordinateTran.WpToMp(trans, sRef, e.X, e.Y, ref this._dBeforeMoveX, ref this._dBeforeMoveY);
            // Both points start at the press location, so the first "previous" rectangle erased on
            // a move has zero size.
            MapGIS.Desktop.UI.Controls.CoordinateTran.WpToMp(trans, sRef, e.X, e.Y, ref this._dMovingX, ref this._dMovingY);

            MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(prjorj);

            // Returning 1 tells the caller that the tool handled the event.
            return 1;
        }

        /// <summary>
        /// 画折线
        /// </summary>
        /// <param name="exr">绘制类</param>
        /// <param name="dots">点</param>
        private void DrawArc(EditXORDraw exr, Dots dots)
        {
            if (exr == null || dots == null)
            {
                return;
            }

            exr.SetUnitMode(UnitMode.WorldUnit);
            exr.SetPen(1, 2);

            int ipcount = dots.Count;
            // Draws consecutive segments, so five points give the four sides of a closed
            // rectangle; with fewer than two points nothing is drawn.
            for (int k = 0; k < ipcount - 1; ++k)
            {
                exr.DrawLine(dots.GetItem(k), dots.GetItem(k + 1), false);
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this._isMovingByMouse)
            {
                if (this._mapControl == null || this._mapControl.ActiveMap == null)
                {
                    return 0;
                }

                Transformation trans = this._mapControl.Transformation;
                if (trans == null)
                {
                    return 0;
                }

                SRefData sRef = null;
                sRef = this._mapControl.ActiveMap.SRSInfo;
                TransParam prjorj = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(trans, sRef);

                // dx and dy start from the current corner and receive the new mouse point, leaving
                // the stored corner unchanged until the old rectangle is erased.
                double dx = this._dMovingX, dy = this._dMovingY;
                MapGIS.Desktop.UI.Controls.CoordinateTran.WpToMp(trans, sRef, e.X, e.Y, ref dx, ref dy);

                MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(prjorj);

                TransParam prjorj2 = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(trans, sRef);

                EditXORDraw exr = new EditXORDraw(this._mapControl.Display);
                exr.Begin(IntPtr.Zero);

                //XOR绘制上一个矩形
                if (this._dMovingY > 0)
                {
                    Dots ds = new Dots();
                    ds.Append(new Dot(this._dBeforeMoveX, this._dBeforeMoveY));
                    ds.Append(new Dot(this._dBeforeMoveX, this._dMovingY));
                    ds.Append(new Dot(this._dMovingX, this._dMovingY));
                    ds.Append(new Dot(this._dMovingX, this._dBeforeMoveY));
                    ds.Append(new Dot(this._dBeforeMoveX, this._dBeforeMoveY));
                    this.DrawArc(exr, ds);
                }

                //记录坐标
                this._dMovingX = dx;
                this._dMovingY = dy;

                //XOR绘制矩形
                Dots ds1 = new Dots();
                ds1.Append(new Dot(this._dBeforeMoveX, this._dBeforeMoveY));
                ds1.Append(new Dot(this._dBeforeMoveX, this._dMovingY));
                ds1.Append(new Dot(this._dMovingX, this._dMovingY));
                ds1.Append(new Dot(this._dMovingX, this._dBeforeMoveY));
                ds1.Append(new Dot(this._dBeforeMoveX, this._dBeforeMoveY));
                this.DrawArc(exr, ds1);

                exr.EndNoBlt();//不更新

                MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(prjorj2);

                base.OnMouseMove(sender, e);
            }
            // Returns 1 even when no drag is in progress.
            return 1;
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (this._isMovingByMouse)
            {
                // The drag flag stays set if the control is missing.
                if (this._mapControl == null)
                {
                    return 0;
                }
                this._isMovingByMouse = false;

                // The corners are captured after the refresh and before the fields are reset to 0,
                // so DotDown and DotUp keep the real drag points.
                this._mapControl.TryRefresh();//删除之前打的XOR图元

                this.DotDown = new Dot(this._dBeforeMoveX, this._dBeforeMoveY);
                this.DotUp = new Dot(this._dMovingX, this._dMovingY);

                this._dBeforeMoveX = 0;
                this._dBeforeMoveY = 0;
                this._dMovingX = 0;
                this._dMovingY = 0;
                FlashSelectSet.EndFlash(this._mapControl);

                base.OnMouseUp(sender, e);

                //移动完成
                if (this.MoveFinished != null)
                {
                    this.MoveFinished();
                }
                return 1;
            }
            // A release without a matching press is not handled.
            return 0;
        }
        #endregion

        #region 事件

        /// <summary>
        /// 移动完成
        /// </summary>
        public delegate void MoveFinishedEventHandler();
        #endregion
    }
}
