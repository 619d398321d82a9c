/*
 * Lets the user pick features of one geometry kind on the map and scale them about a center point,
 * then writes the scaled geometry back through the map's edit history. Until something is
 * selected, mouse events go to an internal select tool; its Selected event sets hasSelected, and
 * InitData places the center at the middle of the selection box and draws a preview. Dragging one
 * of eight box handles or the box interior, pressing arrow hot keys, or entering values in a
 * dialog changes xScale and yScale. The preview is erased by redrawing the old state and then
 * drawn again with the new values, and the map refresh events do the same. On commit, SaveData
 * applies the zoom, raises DataChanged, and resets the scales and the cached handle points, while
 * the selection stays active for the next zoom.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.MapEditor;
using MapGIS.MapEditor.Plugin;
using EditUtility = MapGIS.GeoMap.EditUtility;
using MapGIS.Desktop.UI.Controls;

namespace Bridador.Survey
{
    /// <summary>
    /// Derives from GISBasTool; the map control sends keyboard, mouse, context-menu and life-cycle
    /// events to the overrides and handlers below.
    /// </summary>
    public class ZoomTool : GISBasTool
    {
        #region 属性及成员变量定义...
        /// <summary>
        /// 缩放的中心点，同时也可以拖拽改变位置
        /// </summary>
        private Dot dotCenter = null;

        /// <summary>
        /// Cached handle points in map coordinates, built lazily by the matching properties from
        /// the selection's bounding box. SaveData and CancelData reset them to null so that they
        /// are rebuilt from the geometry as it is after the edit.
        /// </summary>
        private Dot leftTopDot = null;
        private Dot rightTopDot = null;
        private Dot centerTopDot = null;
        private Dot leftBottomDot = null;
        private Dot leftCenterDot = null;
        private Dot rightCenterDot = null;
        private Dot rightBottomDot = null;
        private Dot centerBottomDot = null;

        /// <summary>
        /// 保存左键按下时的屏幕坐标值
        /// </summary>
        private Point pointDown;

        /// <summary>
        /// x轴上的缩放比
        /// </summary>
        private double xScale = 1.0;

        /// <summary>
        /// y轴上的缩放比
        /// </summary>
        private double yScale = 1.0;

        /// <summary>
        /// Turns mouse events into snapped map points, which are used both for the press position
        /// and for the current drag position.
        /// </summary>
        private SnapTool snapTool = null;
        /// <summary>
        /// 空间参考对象
        /// 是maptranmp的空间参考信息
        /// </summary>
        private SRefData srefData = null;
        /// <summary>
        /// 判断是否已按下鼠标左、右键
        /// </summary>
        private bool isCapture = false;
        /// <summary>
        /// 判断是否有选中要素
        /// </summary>
        private bool hasSelected = false;
        /// <summary>
        /// 判断当前是否按下方向键（上、下、左、右）
        /// </summary>
        private bool dirKeyHasPres = false;
        /// <summary>
        /// 是否显示右键菜单
        /// </summary>
        private bool allowContextMenu = true;

        /// <summary>
        /// The cursor that SetCursor chose during the last hover. It is applied again while
        /// dragging, so the handle's cursor stays even after the pointer leaves the handle.
        /// </summary>
        private Cursor moveCusor = Cursors.Default;

        /// <summary>
        /// Tells which handle or region the pointer was over at hover time. OnMouseMove reads it
        /// during a left drag to decide which axes change.
        /// </summary>
        private enum MouseState
        {
            /// <summary>
            /// The Center... handles change only y, the Left/RightCenter handles change only x, and
            /// the corners change both.
            /// </summary>
            Default, RightTopDot, RightCenterDot, RightBottomDot, LeftTopDot, LeftCenterDot, LeftBottomDot, CenterTopDot, CenterBottomDot,
            /// <summary>
            /// MoveCenterDot drags the zoom center. InsideNotCenterEdge scales both axes in the
            /// same way as a corner.
            /// </summary>
            MoveCenterDot, InsideNotCenterEdge
        }

        /// <summary>
        /// 当前鼠标状态
        /// </summary>
        private MouseState mouseState = MouseState.Default;

        /// <summary>
        /// Only one of these two tip objects is created, chosen by dataType, and only for lines or
        /// regions. The other stays null, which is why every call on them is null-checked.
        /// </summary>
        private RegOperTipMessage operRegTipMessage = null;
        private LineOperTipMessage operLineTipMessage = null;
        #endregion...

        //地图窗口控件，取活动地图的转换对象
        private MapControl mapControl = null;
        //自定义转换对象
        private Transformation trans = null;
        //点线面类型
        private SelectDataType dataType;
        /// <summary>
        /// Handles picking while hasSelected is false. Its Selected event moves the tool into the
        /// scaling state.
        /// </summary>
        private SelectTool selectTool = null;//选择线工具

        /// <summary>
        /// If trans is null, the map control's own Transformation is used. The select tool, the
        /// event wiring and the tip message are all set up here.
        /// </summary>
        public ZoomTool(MapControl mapControl, Transformation trans, SelectDataType dataType)
        {
            this.dataType = dataType;
            this.mapControl = mapControl;
            this.trans = trans;

            snapTool = new SnapTool(this.mapControl, null);

            //设置转换对象
            if (this.trans == null)
            {
                // If both trans and mapControl are null, trans stays null.
                if (this.mapControl != null)
                    this.trans = this.mapControl.Transformation;
            }

            // Single-click selection limited to the geometry kind given by dataType.
            SelectOption option = new SelectOption();
            option.DataType = this.dataType;
            option.LayerCtrl = SelectLayerControl.ANNOCATION_LAYER;
            option.SelMode = SelectMode.CLICK_MODE;
            option.UnMode = UnionMode.AND_MODE;
            selectTool = new SelectTool(this.mapControl, SelectType.Select, option,
                SpaQueryMode.SpaBnd_RangeIntersects, null);
            // After a successful pick, SelectTool_Selected sets hasSelected and calls InitData.
            selectTool.Selected += new SelectTool.SelectHandler(SelectTool_Selected);

            // The base class life-cycle events start and pause the select tool, clear the
            // selection, and keep the preview correct around map refreshes.
            this.Active += new ToolEventHandler(ZoomTool_Active);
            this.Unactive += new ToolEventHandler(ZoomTool_Unactive);
            this.Cancel += new ToolEventHandler(ZoomTool_Cancel);
            this.PreRefresh += new ToolEventHandler(ZoomTool_PreRefresh);
            this.PostRefresh += new ToolEventHandler(ZoomTool_PostRefresh);

            // Point and annotation data get no tip message.
            if (this.dataType == SelectDataType.SELECT_LINE)
            {
                operLineTipMessage = new LineOperTipMessage(25, this.mapControl);
                operLineTipMessage.Process();
            }
            else if (this.dataType == SelectDataType.SELECT_REGION)
            {
                operRegTipMessage = new RegOperTipMessage(15, this.mapControl);
                operRegTipMessage.Process();
            }
        }

        /// <summary>
        /// Raised by SaveData after each committed zoom.
        /// </summary>
        public event DataChangedHandler DataChanged;//数据改变事件

        #region 属性定义...
        /// <summary>
        /// 当前地图选择集的选中要素
        /// </summary>
        private SelectSet SelSet
        {
            // Returns null when there is no map control or no active map. Callers pass this result
            // straight to CommMethods.GetSelectCount and DataEditOper.
            get
            {
                SelectSet selset = null;
                if (this.mapControl != null && this.mapControl.ActiveMap != null)
                    selset = this.mapControl.ActiveMap.GetSelectSet();
                return selset;
            }
        }

        /// <summary>
        /// 选中要素的右上节点
        /// </summary>
        private Dot RightTopDot
        {
            // Computed on first use. If GetSelectSetRect returns null, the field stays null and
            // the point is tried again on the next read.
            get
            {
                if (rightTopDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null)
                        rightTopDot = new Dot(rect.XMax, rect.YMax);
                }
                return rightTopDot;
            }
            set { rightTopDot = value; }
        }

        /// <summary>
        /// 选中要素的右中节点
        /// </summary>
        private Dot RightCenterDot
        {
            // Example: for a selection box (0,0)-(10,4), this gives (10,2).
            get
            {
                if (rightCenterDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) rightCenterDot = new Dot(rect.XMax, (rect.YMax + rect.YMin) / 2);
                }
                return rightCenterDot;
            }
            set { rightCenterDot = value; }
        }

        /// <summary>
        /// 选中要素的右下节点
        /// </summary>
        private Dot RightBottomDot
        {
            get
            {
                if (rightBottomDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) rightBottomDot = new Dot(rect.XMax, rect.YMin);
                }
                return rightBottomDot;
            }
            set { rightBottomDot = value; }
        }

        /// <summary>
        /// 选中要素的左上节点
        /// </summary>
        private Dot LeftTopDot
        {
            get
            {
                if (leftTopDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) leftTopDot = new Dot(rect.XMin, rect.YMax);
                }
                return leftTopDot;
            }
            set { leftTopDot = value; }
        }

        /// <summary>
        /// 选中要素的左中节点
        /// </summary>
        private Dot LeftCenterDot
        {
            get
            {
                if (leftCenterDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) leftCenterDot = new Dot(rect.XMin, (rect.YMax + rect.YMin) / 2);
                }
                return leftCenterDot;
            }
            set { leftCenterDot = value; }
        }

        /// <summary>
        /// 选中要素的左下节点
        /// </summary>
        private Dot LeftBottomDot
        {
            get
            {
                if (leftBottomDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) leftBottomDot = new Dot(rect.XMin, rect.YMin);
                }
                return leftBottomDot;
            }
            set { leftBottomDot = value; }
        }

        /// <summary>
        /// 选中要素的上中节点
        /// </summary>
        private Dot CenterTopDot
        {
            get
            {
                if (centerTopDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    // Example: for a box (0,0)-(10,4), the top-center handle is (5,4).
                    if (rect != null) centerTopDot = new Dot((rect.XMin + rect.XMax) / 2, rect.YMax);
                }
                return centerTopDot;
            }
            set { centerTopDot = value; }
        }

        /// <summary>
        /// 选中要素的下中节点
        /// </summary>
        private Dot CenterBottomDot
        {
            get
            {
                if (centerBottomDot == null)
                {
                    Rect rect = GetSelectSetRect();
                    if (rect != null) centerBottomDot = new Dot((rect.XMin + rect.XMax) / 2, rect.YMin);
                }
                return centerBottomDot;
            }
            set { centerBottomDot = value; }
        }
        #endregion

        #region 工具操作事件定义...
        /// <summary>
        /// 地图工具的SubType值返回类型
        /// </summary>
        public override int SubType
        {
            // Exposes the SelectDataType the tool was built with, cast to int.
            get { return (int)this.dataType; }
        }

        /// <summary>
        /// 键盘按下事件（向上键放大，向下键缩小）
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">系统事件参数</param>
        /// <returns></returns>
        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            //捕捉
            snapTool.OnKeyDown(sender, e);

            // Key handling does nothing until a selection exists, so dotCenter has been set by
            // InitData.
            if (hasSelected)
            {
                //热键操作类实例
                MapGIS.MapEditor.HotKeyHelp hotKeyHelp = new MapGIS.MapEditor.HotKeyHelp(this.mapControl.HotKeyManage);
                // Up or right doubles both scales: starting from 1, each press gives 2, then 4.
                // The first DrawSelectSet erases the current preview and the second draws the new
                // one.
                if ((hotKeyHelp.IsHotKey(hotKeyHelp.MoveEditGroup.StepMoveU, e)) ||
                    (hotKeyHelp.IsHotKey(hotKeyHelp.MoveEditGroup.StepMoveR, e)))
                {
                    // This flag makes the right button press and release below take the commit
                    // path. OnMouseDown skips its cancel drawing, and OnMouseUp skips CancelData
                    // and saves.
                    dirKeyHasPres = true;

                    //画掉上次选择要素缩放后的的几何图形
                    this.DrawSelectSet(dotCenter, xScale, yScale, false);

                    xScale *= 2;
                    yScale *= 2;

                    //绘制当前缩放时的几何图形
                    this.DrawSelectSet(dotCenter, xScale, yScale, false);

                    // These are synthetic right button events with zero coordinates, so arrow-key
                    // zooms are committed by the same code as a mouse release.
                    this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
                    this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
                }
                else if ((hotKeyHelp.IsHotKey(hotKeyHelp.MoveEditGroup.StepMoveD, e)) ||
                    (hotKeyHelp.IsHotKey(hotKeyHelp.MoveEditGroup.StepMoveL, e)))
                {
                    dirKeyHasPres = true;
                    //画掉上次选择要素缩放后的的几何图形
                    this.DrawSelectSet(dotCenter, xScale, yScale, false);

                    // Down or left halves both scales, for example 1 to 0.5 to 0.25.
                    xScale *= 0.5;
                    yScale *= 0.5;

                    //绘制当前缩放时的几何图形
                    this.DrawSelectSet(dotCenter, xScale, yScale, false);

                    this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
                    this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
                }
                else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.AccurateInput, e))
                {
                    // The dialog is seeded with the current center and the unscaled selection box.
                    // Its results replace the scales and the center.
                    Rect rect = this.GetSelectSetRect();
                    ChangeLineParamForm form = new ChangeLineParamForm(dotCenter, rect);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // SaveData is called directly here, so the arrow-key flag is cleared
                        // instead of going through the synthetic mouse path.
                        dirKeyHasPres = false;
                        //画掉上次选择要素缩放后的的几何图形
                        this.DrawSelectSet(dotCenter, xScale, yScale, false);

                        xScale = form.ZoomX;
                        yScale = form.ZoomY;
                        dotCenter.X = form.CenterDot.X;
                        dotCenter.Y = form.CenterDot.Y;

                        this.DrawSelectSet(dotCenter, xScale, yScale, false);

                        //保存数据
                        this.SaveData(false);
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// 键盘松开事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">系统事件参数</param>
        /// <returns></returns>
        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            //捕捉
            snapTool.OnKeyUp(sender, e);
            //热键操作类实例
            MapGIS.MapEditor.HotKeyHelp hotKeyHelp = new MapGIS.MapEditor.HotKeyHelp(this.mapControl.HotKeyManage);

            // The cancel hot key drops the selection and resets the scaling state. The tip message
            // is told a right button happened, just as for a mouse cancel.
            if (hotKeyHelp.IsHotKey(hotKeyHelp.UniversalEditGroup.Cancel, e))
            {
                if (hasSelected)
                {
                    dirKeyHasPres = false;
                    CancelData();

                    if (operLineTipMessage != null) operLineTipMessage.Process(MouseButtons.Right);
                    if (operRegTipMessage != null) operRegTipMessage.Process(MouseButtons.Right);
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Exit, e))
            {
                //清除当前地图选择集数据
                if (hasSelected) CancelData();

                // The exit hot key clears any selection, restores the default cursor, and passes
                // null to SetBasTool to leave this tool.
                this.mapControl.Cursor = Cursors.Default;
                this.mapControl.SetBasTool(null);
            }

            return 0;
        }
        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">系统事件参数</param>
        /// <returns></returns>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // Captures mouse input to the map view so the release still arrives when it happens
            // outside the view. isCapture makes sure OnMouseUp releases the capture only once.
            InterAPI.SetCapture(new HandleRef(this, this.mapControl.ViewHandle));
            isCapture = true;
            // Reset on each press. A right press that the tool uses sets it to false below, and
            // OnContextMenu then suppresses the menu.
            allowContextMenu = true;

            if (e.Button == MouseButtons.Left)
            {
                //先选线工具
                if (!hasSelected)
                {
                    // Before a selection exists, the left press goes to the select tool.
                    selectTool.PostRefresh();

                    selectTool.OnMouseDown(sender, e);
                }
                else
                {
                    //捕捉
                    Dot dt = snapTool.OnMouseDown(sender, e);

                    //修改点击位置
                    Dot dot = CoordinateTran.MpToWp(trans, GetRefData(), dt);
                    // The snapped press point is kept in window pixels, rounded to int.
                    // OnMouseMove converts it back to map coordinates to measure the drag.
                    pointDown.X = Convert.ToInt32(dot.X);
                    pointDown.Y = Convert.ToInt32(dot.Y);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A real right click with a selection erases the preview and resets snapping.
                // OnMouseUp then cancels the selection through CancelData.
                if (!dirKeyHasPres)
                {
                    if (hasSelected)
                    {
                        allowContextMenu = false;
                        //绘制当前要素的几何图形
                        //绘制捕捉时的几何图形(清除上次右键时绘制的几何图形)
                        this.DrawSelectSet(dotCenter, xScale, yScale, true);

                        snapTool.TurnRefresh();
                        snapTool.ResetState();

                        if (operLineTipMessage != null) operLineTipMessage.Process(MouseButtons.Right);
                        if (operRegTipMessage != null) operRegTipMessage.Process(MouseButtons.Right);
                    }
                }
                else allowContextMenu = false;
            }
            return 0;
        }
        /// <summary>
        /// 鼠标左键放开事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">系统事件参数</param>
        /// <returns></returns>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            // Releases the capture taken in OnMouseDown.
            if (isCapture)
            {
                InterAPI.ReleaseCapture();
                isCapture = false;
            }

            // A real right release cancels. A synthetic release from the arrow keys (dirKeyHasPres
            // true) does not.
            if (e.Button == MouseButtons.Right && !dirKeyHasPres) CancelData();

            // While nothing is selected, the release completes the select tool's click, which may
            // fire SelectTool_Selected.
            if (!hasSelected && e.Button == MouseButtons.Left)
            {
                selectTool.OnMouseUp(sender, e);
            }
            else if ((e.Button == MouseButtons.Left && !dirKeyHasPres) ||
                (e.Button == MouseButtons.Right && dirKeyHasPres))
            {
                // Reached on a left release after a drag, or on the synthetic right release from
                // the arrow keys.
                snapTool.ResetState();

                // Nothing is saved when both scales are still 1.0, for example after a plain click
                // with no drag.
                if (this.xScale != 1.0 || this.yScale != 1.0)
                {
                    //绘制掉上次已经绘制的要素
                    this.DrawSelectSet(dotCenter, xScale, yScale, true);
                    // The preview has just been erased, so the saved geometry is drawn by the
                    // refresh that SaveData triggers.
                    this.SaveData(false);

                    if (operLineTipMessage != null) operLineTipMessage.Process();
                    if (operRegTipMessage != null) operRegTipMessage.Process();
                }

                // Ends the arrow-key sequence, so the next real right click cancels again.
                if (e.Button == MouseButtons.Right) dirKeyHasPres = false;

                snapTool.TurnRefresh();
                snapTool.ResetState();
            }

            return 0;
        }
        /// <summary>
        /// 鼠标左键移动事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">系统事件参数</param>
        /// <returns></returns>
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            // Hover and drag before a selection exists belong to the select tool.
            if (!hasSelected)
            {
                selectTool.OnMouseMove(sender, e);
            }
            else
            {
                //按下鼠标事件
                if (e.Button == MouseButtons.Left)
                {
                    //捕捉
                    snapTool.OnMouseMove(sender, e);

                    // Keeps the hover cursor during the drag. pntDown is the press point in map
                    // coordinates, and pt is the snapped current point.
                    this.mapControl.Cursor = moveCusor;
                    SRefData refData = GetRefData();
                    Dot pntDown = CoordinateTran.WpToMp(trans, refData, pointDown);
                    Dot pt = snapTool.OnMouseDown(sender, e);

                    double tempX = 1.0;
                    double tempY = 1.0;

                    // The scale is the distance from the center to the current point divided by
                    // the distance from the center to the press point, because pt.X - pntDown.X +
                    // xTranVal equals pt.X - dotCenter.X. Example: center x 0, press at 10, drag
                    // to 15 gives 1.5; drag to -5 gives -0.5, a mirrored scale. Each move replaces
                    // the scale instead of adding to it.
                    double xTranVal = pntDown.X - dotCenter.X;
                    double yTranVal = pntDown.Y - dotCenter.Y;

                    // Corner handles and the interior scale both axes. The side-center handles fix
                    // the other axis at 1.0.
                    switch (mouseState)
                    {
                        case MouseState.RightTopDot:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        case MouseState.RightCenterDot:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = 1.0;
                            break;
                        case MouseState.RightBottomDot:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        case MouseState.CenterTopDot:
                            tempX = 1.0;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        case MouseState.CenterBottomDot:
                            tempX = 1.0;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        case MouseState.LeftTopDot:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        case MouseState.LeftCenterDot:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = 1.0;
                            break;
                        case MouseState.LeftBottomDot:
                        case MouseState.InsideNotCenterEdge:
                            tempX = (pt.X - pntDown.X + xTranVal) / xTranVal;
                            tempY = (pt.Y - pntDown.Y + yTranVal) / yTranVal;
                            break;
                        // Erases the cross at the old center, moves the center to the snapped
                        // point, and draws the cross there. The scales do not change.
                        case MouseState.MoveCenterDot:
                            this.DrawCross();
                            dotCenter = pt;
                            this.DrawCross();
                            break;
                    }

                    // Only scaling states reach this point. Default leaves both temporary values
                    // at 1.0, and MoveCenterDot has already done its work.
                    if (mouseState != MouseState.Default && mouseState != MouseState.MoveCenterDot)
                    {
                        // Rejects a zero scale and infinities, for example from a press level with
                        // the center, where xTranVal is 0. NaN fails these comparisons too. A
                        // rejected move leaves the preview and the scales unchanged.
                        if (tempX != 0 && tempX < Double.MaxValue && tempX > Double.MinValue
                            && tempY != 0 && tempY < Double.MaxValue && tempY > Double.MinValue)
                        {
                            //绘制掉上次绘制的要素
                            this.DrawSelectSet(dotCenter, xScale, yScale, false);
                            this.xScale = tempX;
                            this.yScale = tempY;
                            this.DrawSelectSet(dotCenter, xScale, yScale, false);

                            // Cleared so that the left release in OnMouseUp takes the commit
                            // branch.
                            this.dirKeyHasPres = false;
                            return 0;
                        }
                    }
                }
                //没有按下鼠标左键
                else
                {
                    //捕捉
                    snapTool.OnMouseMove(sender, e);

                    // Without a button held, SetCursor hit-tests the handles, sets the cursor and
                    // records the state, and the chosen cursor is remembered for the drag.
                    mouseState = SetCursor(e);
                    moveCusor = this.mapControl.Cursor;
                }
            }

            return 0;
        }
        /// <summary>
        /// 右键显示菜单事件，不显示菜单
        /// </summary>
        /// <param name="X">鼠标相对于坐标原点的X值(左上角)</param>
        /// <param name="Y">鼠标相对于坐标原点的Y值(左上角)</param>
        /// <returns></returns>
        public override int OnContextMenu(int X, int Y)
        {
            // Returns 1, meaning no menu, after a right press that the tool used itself, and 0
            // otherwise.
            return allowContextMenu ? 0 : 1;
        }
        #endregion...

        #region 系统事件响应...

        private void SelectTool_Selected(object sender, SelectEventArgs e)
        {
            // Failed picks change nothing.
            if (e.IsSuccess)
            {
                if (e.IsPoint)
                {
                    // A point click that hit more than one feature is narrowed to a single feature
                    // by CommMethods.SingleSelect, and that feature is highlighted.
                    if (CommMethods.GetSelectCount(e.SelSet) > 1)
                    {
                        long handle = -1;
                        MapLayer layerOut;
                        if (CommMethods.SingleSelect(e.SelSet, this.mapControl, true, out layerOut, out handle))
                            StressMapItem.StressSelectSet(this.mapControl, null, 0);
                    }
                }
                //设置加亮显示
                StressMapItem.StressSelectSet(this.mapControl, null, 0);

                // The flag follows the map's actual selection count, not the event.
                hasSelected = CommMethods.GetSelectCount(this.SelSet) > 0;

                if (hasSelected)
                {
                    if (operLineTipMessage != null) operLineTipMessage.Process();
                    if (operRegTipMessage != null) operRegTipMessage.Process();
                }

                // Places the center at the box middle and draws the first preview.
                if (hasSelected) InitData();
            }
        }

        /// <summary>
        /// 地图工具激活时调用
        /// </summary>
        /// <param name="sender">事件产生者</param>
        /// <param name="e">事件参数</param>
        private void ZoomTool_Active(object sender, GISEventArgs e)
        {
            // A selection left by another tool is cleared if any item's layer geometry differs
            // from the kind this tool edits.
            SelectSet selset = SelSet;
            if (selset != null)
            {
                List<SelectSetItem> list = selset.Get();
                if (list != null)
                {
                    GeomType geomType = 0;
                    switch(dataType)
                    {
                        case SelectDataType.SELECT_ANNOTATION:
                            geomType = GeomType.Annotation;
                            break;
                        case SelectDataType.SELECT_LINE:
                            geomType = GeomType.Line;
                            break;
                        case SelectDataType.SELECT_POINT:
                            geomType = GeomType.Point;
                            break;
                        case SelectDataType.SELECT_REGION:
                            geomType = GeomType.Region;
                            break;
                    }

                    // geomType stays 0 for a data type not listed in the switch, and then no
                    // filtering is done.
                    if (geomType != 0)
                    {
                        foreach (SelectSetItem item in list)
                        {
                            if (item.Layer != null)
                            {
                                GeomType selGeomType = item.Layer.GeometryType;
                                if (selGeomType != geomType)
                                {
                                    //清空地图选择集
                                    selset.Clear();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            //关闭正在处理的特效处理器【关闭外部特效】
            StressMapItem.EndStress(this.mapControl);

            //激活选择线工具
            this.selectTool.Start();
            // Picks up a selection that survived the filter, so the tool can start in the scaling
            // state right away.
            StressMapItem.StressSelectSet(mapControl, null, 0);

            this.hasSelected = CommMethods.GetSelectCount(this.SelSet) > 0;
            if (hasSelected) InitData();
            else this.mapControl.Cursor = MyCursors.Arrow;
        }
        /// <summary>
        /// 地图工具挂起时调用
        /// </summary>
        /// <param name="sender">事件产生者</param>
        /// <param name="e">事件参数</param>
        private void ZoomTool_Unactive(object sender, GISEventArgs e)
        {
            // When the tool is suspended, any selection is cleared and the scaling state is reset
            // before the select tool pauses.
            hasSelected = CommMethods.GetSelectCount(this.SelSet) > 0;
            if (hasSelected) CancelData();
            //挂起选择线工具
            this.selectTool.Pause();
        }
        /// <summary>
        /// 撤销工具时调用
        /// </summary>
        /// <param name="sender">事件产生者</param>
        /// <param name="e">事件参数</param>
        private void ZoomTool_Cancel(object sender, GISEventArgs e)
        {
            // Cancels the select tool, drops any selection, and restores the default cursor.
            this.selectTool.Cancel();
            hasSelected = CommMethods.GetSelectCount(this.SelSet) > 0;
            if (hasSelected) CancelData();
            this.mapControl.Cursor = Cursors.Default;
        }
        private void ZoomTool_PreRefresh(object sender, GISEventArgs e)
        {
            // Erases the preview before the map repaints. PostRefresh draws it again afterwards,
            // so the preview survives a refresh.
            if (hasSelected) this.DrawSelectSet(dotCenter, xScale, yScale, true); 
        }
        private void ZoomTool_PostRefresh(object sender, GISEventArgs e)
        {
            if (hasSelected) this.DrawSelectSet(dotCenter, xScale, yScale, true);
            // Lets the select tool redraw its own feedback after the repaint.
            this.selectTool.PostRefresh();
        }

        #endregion...

        #region 工具操作方法...

        /// <summary>
        /// 获取简单转换对象当前输入点的空间参考
        /// </summary>
        /// <returns></returns>
        private SRefData GetRefData()
        {
            // Cached. The map's projection transform is used when IsProjTrans is set, and its
            // SRSInfo otherwise. SaveData and CancelData reset the cache so the next call reads it
            // again.
            if (srefData == null)
            {
                Map p = mapControl.ActiveMap;
                if (p != null) srefData = p.IsProjTrans ? p.GetProjTrans() : p.SRSInfo;
            }

            return srefData;
        }

        /// <summary>
        /// 绘制当前选择要素的几何图形
        /// </summary>
        /// <param name="dt">缩放中心点</param>
        /// <param name="xScale">x轴方向的缩放因子</param>
        /// <param name="yScale">y轴方向的缩放因子</param>
        /// <param name="bDrawCross">是否绘制辅助十字光标（true：绘制；false:不绘制）</param>
        private void DrawSelectSet(Dot dt, double xScale, double yScale, bool bDrawCross)
        {
            // Does nothing while no center exists, that is before InitData or after CancelData.
            if (dt != null)
            {
                //获取当前活动地图空间参数
                SRefData refData = GetRefData();
                bool bIsProj = false;
                if (mapControl.ActiveMap != null) bIsProj = mapControl.ActiveMap.IsProjTrans;

                //设置转换对象的空间参数
                TransParam param = OperTransformation.SetSourceSRef(trans, refData);
                //实例化绘图对象
                EditUtility.EditXORDraw xorDraw = new EditUtility.EditXORDraw(mapControl.Display);
                //开始绘图过程
                xorDraw.Begin(new IntPtr());

                // Draws the selected geometry scaled about dt. Calling it again with the same
                // values removes it.
                xorDraw.ZoomSelectSet(dt.X, dt.Y, xScale, yScale, SelSet, bIsProj, refData);
                if (bDrawCross) xorDraw.DrawCross(dt, 1.0, false);

                //在要素组成的最小包围盒上绘制控制图形
                Rect rect = GetSelectSetRect();
                //绘制缩放后的要素的控制图形
                if (rect != null)
                {
                    //获取缩放后的包围盒
                    rect = this.CalcRect(rect, dt, xScale, yScale);

                    //按XMin、YMin、XMax、YMax 的顺序存储
                    double xMin = 0.0, yMin = 0.0; double xMax = 0.0, yMax = 0.0;
                    trans.MpToLp(rect.XMin, rect.YMin, ref xMin, ref yMin);
                    trans.MpToLp(rect.XMax, rect.YMax, ref xMax, ref yMax);
                    rect = new Rect(xMin < xMax ? xMin : xMax, yMin < yMax ? yMin : yMax,
                        xMin < xMax ? xMax : xMin, yMin < yMax ? yMax : yMin);

                    xorDraw.SetPen(0, 3);
                    //绘制缩放后的要素的包围盒
                    xorDraw.DrawRect(rect, false);
                    //绘制缩放后的要素的包围盒的8个控制图形
                    xorDraw.DrawZoomHandle(rect, 5.0);
                }

                // Ends the drawing pass opened by Begin.
                xorDraw.EndNoBlt();

                OperTransformation.ResumeSourceSRef(param);
            }
        }

        /// <summary>
        /// 绘制缩放时的辅助十字光标
        /// </summary>
        private void DrawCross()
        {
            // Draws the helper cross at dotCenter. OnMouseMove calls it once before and once after
            // moving the center, which erases the cross at the old position and draws it at the
            // new one.
            SRefData refData = GetRefData();

            //设置转换对象的空间参数
            TransParam param = OperTransformation.SetSourceSRef(trans, refData);
            //实例化绘图对象
            EditUtility.EditXORDraw xorDraw = new EditUtility.EditXORDraw(mapControl.Display);
            //开始绘图过程
            xorDraw.Begin(new IntPtr());
            xorDraw.DrawCross(dotCenter, 1.0, false);
            xorDraw.EndNoBlt();

            OperTransformation.ResumeSourceSRef(param);
        }

        /// <summary>
        /// 保存数据文件
        /// </summary>
        /// <param name="bExist">放缩完毕后是否继续选择内容</param>
        private void SaveData(bool bExist)
        {
            //开始编辑历史
            this.mapControl.EditHistory.Start(this.ToString());
            //记录环境
            this.mapControl.EditHistory.AppendDevEnv(this.mapControl.ActiveMap.Handle);
            //编辑操作对象
            EditUtility.DataEditOper dataOp = new EditUtility.DataEditOper(this.SelSet, this.mapControl.EditHistory);
            //放缩要素的几何图形
            dataOp.Zoom(this.dotCenter, this.xScale, this.yScale, true, this.trans);
            //结束编辑历史
            this.mapControl.EditHistory.End();
            //触发数据改变事件
            if (this.DataChanged != null) this.DataChanged(this, new EventArgs());
            // After the edit is recorded and DataChanged is raised, any external highlight is
            // ended.
            StressMapItem.EndStress(this.mapControl);

            // Clears the cached handles so they are rebuilt from the zoomed geometry's new box.
            rightTopDot = null;
            rightCenterDot = null;
            rightBottomDot = null;
            leftTopDot = null;
            leftCenterDot = null;
            leftBottomDot = null;
            centerTopDot = null;
            centerBottomDot = null;

            // The geometry now contains the zoom, so the scales return to 1.0 and the next preview
            // starts unscaled.
            xScale = 1;
            yScale = 1;
            dirKeyHasPres = false;

            // Every call in this class passes false, so the selection and dotCenter are kept.
            if (bExist)
            {
                //重置变量
                hasSelected = false;
                //清空地图选择集
                SelSet.Clear();
                dotCenter = null;
                this.mapControl.Cursor = MyCursors.Arrow;
            }

            // Forces GetRefData to read the reference again, and TryRefresh then repaints through
            // PreRefresh and PostRefresh.
            srefData = null;

            //地图控件实时刷新
            this.mapControl.TryRefresh();
        }

        /// <summary>
        /// 取消当前的选择要素
        /// </summary>
        private void CancelData()
        {
            // The map selection is cleared only when the flag was set. The handles, scales,
            // reference cache and center are reset in every case.
            if (hasSelected)
            {
                hasSelected = false;
                if (CommMethods.GetSelectCount(this.SelSet) > 0)
                {
                    //清空地图选择集
                    SelSet.Clear();
                    this.mapControl.TryRefresh();
                }
            }

            rightTopDot = null;
            rightCenterDot = null;
            rightBottomDot = null;
            leftTopDot = null;
            leftCenterDot = null;
            leftBottomDot = null;
            centerTopDot = null;
            centerBottomDot = null;

            xScale = 1;
            yScale = 1;
            srefData = null;

            // With the center null, DrawSelectSet does nothing until InitData runs again.
            dotCenter = null;
            this.mapControl.Cursor = MyCursors.Arrow;
        }

        /// <summary>
        /// 获取缩放后的包围盒
        /// </summary>
        /// <param name="rect">选择要素的最小包围盒</param>
        /// <param name="dt">缩放中心点</param>
        /// <param name="xScale">x方向的缩放因子</param>
        /// <param name="yScale">y方向的缩放因子</param>
        /// <returns>缩放后的包围盒</returns>
        private Rect CalcRect(Rect rect, Dot dt, double xScale, double yScale)
        {
            // Returns the given rect unchanged when rect or dt is null.
            Rect re = rect;
            if (rect != null && dt != null)
            {
                double xMin = rect.XMin;
                double yMin = rect.YMin;
                double xMax = rect.XMax;
                double yMax = rect.YMax;

                EditUtility.GisMath.ZoomDot(ref xMin, ref yMin, dt.X, dt.Y, xScale, yScale);
                EditUtility.GisMath.ZoomDot(ref xMax, ref yMax, dt.X, dt.Y, xScale, yScale);

                // The corners are sorted again because a negative scale can swap them. Example: if
                // they come back with x values 15 and -5, the box spans -5 to 15.
                re = new Rect(xMin < xMax ? xMin : xMax, yMin < yMax ? yMin : yMax,
                    xMin < xMax ? xMax : xMin, yMin < yMax ? yMax : yMin);
            }

            return re;
        }

        /// <summary>
        /// 初始化文件数据
        /// </summary>
        private void InitData()
        {
            //获取当前活动地图空间参数
            SRefData refData = GetRefData();
            // Builds the selection box with the same projection setting that GetSelectSetRect
            // uses.
            bool bIsProj = false;
            if (mapControl.ActiveMap != null) bIsProj = mapControl.ActiveMap.IsProjTrans;

            EditUtility.DataEditOper dataOp = new EditUtility.DataEditOper(this.SelSet, this.mapControl.EditHistory);
            Rect rect = dataOp.GetRect(bIsProj, refData);

            if (rect != null)
            {
                //默认设置缩放中心点为要素的中心点
                double x = (rect.XMin + rect.XMax) / 2.0;
                // The center defaults to the box middle. Example: the box (0,0)-(10,4) gives
                // (5,2).
                double y = (rect.YMin + rect.YMax) / 2.0;

                dotCenter = new Dot(x, y);

                xScale = yScale = 1.0;

                // The first preview at scale 1, with the cross that marks the center.
                this.DrawSelectSet(dotCenter, xScale, yScale, true);
            }
        }

        /// <summary>
        /// Hit-tests the pointer against the handles in a fixed order: right side, left side, top
        /// and bottom centers, then the zoom center, then the box interior. The first match within
        /// tol device units wins, so a handle beats the center when they overlap. The method sets
        /// the cursor and returns the state.
        /// </summary>
        private MouseState SetCursor(MouseEventArgs e)
        {
            // Distance limit in device units for a handle or center hit.
            const int tol = 3;

            //获取当前地图的空间参考
            SRefData refData = GetRefData();

            // The pointer, the handles and the center are all converted to device coordinates so
            // they can be compared.
            Dot p1 = CoordinateTran.WpToDp(trans, refData, e.Location);
            Dot p2 = CoordinateTran.MpToDp(trans, refData, this.RightTopDot);
            Dot pTL = CoordinateTran.MpToDp(trans, refData, this.LeftBottomDot);

            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNESW;
                return MouseState.RightTopDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, RightCenterDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeWE;
                return MouseState.RightCenterDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, RightBottomDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNWSE;
                return MouseState.RightBottomDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, LeftTopDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNWSE;
                return MouseState.LeftTopDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, LeftCenterDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeWE;
                return MouseState.LeftCenterDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, LeftBottomDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNESW;
                return MouseState.LeftBottomDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, CenterTopDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNS;
                return MouseState.CenterTopDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, CenterBottomDot);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = Cursors.SizeNS;
                return MouseState.CenterBottomDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, dotCenter);
            if (EditUtility.GisMath.DistanceOf2Pnt(p1.X, p1.Y, p2.X, p2.Y) < tol)
            {
                this.mapControl.Cursor = MyCursors.MoveDot;
                return MouseState.MoveCenterDot;
            }

            p2 = CoordinateTran.MpToDp(trans, refData, RightTopDot);
            // Interior test: the pointer must lie strictly between the device positions of the
            // left-bottom and right-top handles on both axes.
            if (p1.X > pTL.X && p1.Y > pTL.Y && p1.X < p2.X && p1.Y < p2.Y)
            {
                this.mapControl.Cursor = MyCursors.MapMove3;
                return MouseState.InsideNotCenterEdge;
            }

            // Outside all handles and the box, the cursor is the default and a drag does nothing.
            this.mapControl.Cursor = Cursors.Default;
            return MouseState.Default;
        }

        /// <summary>
        /// Builds a new DataEditOper for each call and returns its box, which can be null. The
        /// handle properties, the keyboard dialog and DrawSelectSet all use it.
        /// </summary>
        private Rect GetSelectSetRect()
        {
            //获取当前地图的空间参考
            SRefData refData = GetRefData();

            bool bIsProj = false;
            if (mapControl.ActiveMap != null) bIsProj = mapControl.ActiveMap.IsProjTrans;

            EditUtility.DataEditOper dataOp = new EditUtility.DataEditOper(this.SelSet, this.mapControl.EditHistory);
            Rect rect = dataOp.GetRect(bIsProj, refData);

            return rect;
        }

        #endregion...
    }
}
