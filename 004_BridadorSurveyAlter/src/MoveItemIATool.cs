/*
 * Implements an interactive map tool that moves the selected objects of one named layer. The user
 * can drag them with the mouse, step them with movement hotkeys, or type exact offsets into a
 * dialog. On activation the tool copies the map's current selection for that layer into
 * _selectSet, starts the selection tool so objects can be picked, and flashes whatever is chosen.
 * While moving, _beforeMoveX/Y hold the anchor and _movingX/Y the current position, and their
 * difference is the offset drawn as an XOR preview that is erased and redrawn by drawing it twice.
 * Key and dialog moves edit the data through MoveSeleceSet, while a mouse drag records DotDown and
 * DotUp and hands them to MoveFinished subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl.IATool;
using MapGIS.MapEditor;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using MapGIS.Desktop.UI.Controls;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 移动对象工具
    /// </summary>
    public class MoveItemIATool : MapGIS.GISControl.GISBasTool
    {
        /// <summary>
        /// Signature of the MoveFinished event, raised only at the end of a mouse drag and only
        /// when someone has subscribed.
        /// </summary>
        public delegate void MoveFinishedEventHandler();
        /// <summary>
        /// Logical coordinates of the anchor of the last mouse drag, set in OnMouseUp just before
        /// the working coordinates are zeroed.
        /// </summary>
        public Dot DotDown;
        /// <summary>
        /// Logical coordinates where the last mouse drag ended; together with DotDown it gives the
        /// drag vector passed on to MoveFinished.
        /// </summary>
        public Dot DotUp;

        private MapGIS.GISControl.MapControl _mapControl = null;
        /// <summary>
        /// Starts as SelAny and is replaced in the constructor by the value GetSelTypeByLyr derives
        /// from the target layer's geometry.
        /// </summary>
        private MapGIS.GeoMap.SelectDataType _selectDataType = MapGIS.GeoMap.SelectDataType.SelAny;
        /// <summary>
        /// Objects the tool will move. It is either filtered from the map's selection or built from
        /// the selection tool's result, and it is cleared on cancel, deactivation, right-click and
        /// the end of a drag.
        /// </summary>
        private MapGIS.GeoMap.SelectSet _selectSet = null;
        private SelectTool _selectTool = null;
        private MapGIS.GISControl.SnapTool _snapTool = null;
        /// <summary>
        /// Target layer name. It is compared case-insensitively against selection items and used to
        /// look up the layer on every mouse event.
        /// </summary>
        private string _strLyrName = "";

        /// <summary>
        /// Anchor X of the current move in logical coordinates. It stays 0 while idle, so the
        /// preview offset _movingX - _beforeMoveX is 0 then.
        /// </summary>
        private double _beforeMoveX = 0.0;
        private double _beforeMoveY = 0.0;
        /// <summary>
        /// True until the first step-key press of a burst. That first press turns on key-moving and
        /// stops the flash, and releasing an arrow key or ending a mouse drag sets it back to true.
        /// </summary>
        private bool _isKeyJustDown = true;
        /// <summary>
        /// Set while step keys are moving the preview. The mouse-move handler and OnKeyUp use it to
        /// decide whether a commit is pending.
        /// </summary>
        private bool _isMovingByKey = false;
        /// <summary>
        /// Set from a left press on a non-empty selection until the matching left release. While it
        /// is set, step keys and the offset dialog are ignored.
        /// </summary>
        private bool _isMovingByMouse = false;
        /// <summary>
        /// Current X of the preview in logical coordinates. Mouse drags set it absolutely, and step
        /// keys add or subtract one converted step.
        /// </summary>
        private double _movingX = 0.0;
        private double _movingY = 0.0;

        /// <summary>
        ///  地图数据更改 事件
        /// </summary>
        public event DataChangedHandler DataChanged;

        /// <summary>
        /// 移动成功事件
        /// </summary>
        public event MoveFinishedEventHandler MoveFinished;

        /// <summary>
        /// 通过图层名称 获取该图层的选择类型
        /// </summary>
        /// <param name="strLyrName"></param>
        /// <returns></returns>
        public MapGIS.GeoMap.SelectDataType GetSelTypeByLyr(string strLyrName)
        {
            // The layer is looked up in the current map by name; the meaning of the trailing true
            // flag comes from BaseMapOper and is not shown here.
            MapGIS.GeoMap.MapLayer lyr = BaseMapOper.bridadorMapGetLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), strLyrName, true);
            if (lyr == null)
            {
                // A name that finds no layer leaves the tool able to select any kind of object.
                return SelectDataType.SelAny;
            }
            if (lyr.GeometryType == MapGIS.GeoObjects.GeomType.GeomAnn)
            {
                return SelectDataType.SelAnn;
            }
            else if (lyr.GeometryType == MapGIS.GeoObjects.GeomType.GeomLin)
            {
                return SelectDataType.SelLin;
            }
            else if (lyr.GeometryType == MapGIS.GeoObjects.GeomType.GeomPnt)
            {
                return SelectDataType.SelPnt;
            }
            else if (lyr.GeometryType == MapGIS.GeoObjects.GeomType.GeomReg)
            {
                return SelectDataType.SelReg;
            }
            // Any other geometry type also falls back to SelAny.
            return SelectDataType.SelAny;

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="control"></param>
        /// <param name="strLyrName"></param>
        public MoveItemIATool(MapGIS.GISControl.MapControl control, string strLyrName)
        {
            // The layer name must be stored before GetSelTypeByLyr runs, and the data type must be
            // known before the select option is built below.
            _strLyrName = strLyrName;
            _selectDataType = GetSelTypeByLyr(_strLyrName);
            _mapControl = control;
            // The snap tool is created even when control is null, but the selection tool and its
            // handler are only created when a control exists.
            _snapTool = new MapGIS.GISControl.SnapTool(_mapControl, null);

            if (control != null)
            {
                MapGIS.GeoMap.SelectOption option = new MapGIS.GeoMap.SelectOption();
                option.DataType = _selectDataType;
                // Widening the option to SelPntAnn affects only the selection tool's query;
                // _selectDataType keeps the value SelPnt.
                if (_selectDataType == SelectDataType.SelPnt)
                {
                    //如果选择对象类型是点，则同时支持点与注记
                    option.DataType = SelectDataType.SelPntAnn;
                }
                // Picking is limited to the current layer and keeps only the top-most object under
                // a point pick; UnRect is how results are combined for rectangle picks.
                option.LayerCtrl = SelectLayerControl.SelCurLayer;
                option.SelMode = SelectMode.SelTop;
                option.UnMode = UnionMode.UnRect;

                // Point picking with an intersect spatial query; the map control's transformation
                // converts window positions for the selection tool.
                _selectTool = new SelectTool(_mapControl,
                    SelectType.Point,
                    option, SpaQueryMode.SqmIntersect, _mapControl.Transformation);
                // selectTool_Selected rebuilds _selectSet whenever the selection tool reports a
                // result.
                _selectTool.Selected += new SelectTool.SelectHandler(selectTool_Selected);
            }
            // Lifecycle hooks: activation loads the selection, cancel and deactivation clear it,
            // and the refresh hooks keep the XOR preview in step with map redraws.
            this.Active += new MapGIS.GeoMap.ToolEventHandler(MoveItemTool_Active);
            this.Unactive += new MapGIS.GeoMap.ToolEventHandler(MoveItemTool_Unactive);
            this.Cancel += new MapGIS.GeoMap.ToolEventHandler(MoveItemTool_Cancel);
            this.PreRefresh += new MapGIS.GeoMap.ToolEventHandler(MoveItemTool_PreRefresh);
            this.PostRefresh += new MapGIS.GeoMap.ToolEventHandler(MoveItemTool_PostRefresh);
        }


        /// <summary>
        /// 画选择集图形
        /// </summary>
        /// <param name="editXORDraw"></param>
        private void DrawSelectSet(MapGIS.GeoMap.EditUtility.EditXORDraw editXORDraw)
        {
            if (editXORDraw != null)
            {
                // The preview offset is the current position minus the anchor. For example, anchor
                // (100, 200) and current (130, 190) draw the selection shifted by (30, -10), using
                // the active map's projection transform when it has one.
                editXORDraw.DrawSelectSet(_movingX - _beforeMoveX, _movingY - _beforeMoveY,
                    _selectSet, _mapControl.ActiveMap.IsProjTrans, _mapControl.ActiveMap.GetProjTrans(),
                    true);
            }
        }

        /// <summary>
        /// 获取选择类型对应的可编辑图层类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private MapGIS.GeoMap.EditLayerType GetEditLayerType(MapGIS.GeoMap.SelectDataType dataType)
        {
            // The default is returned for SelAny and any other value not listed below; SelPntAnn
            // maps to the same value explicitly.
            MapGIS.GeoMap.EditLayerType editType = MapGIS.GeoMap.EditLayerType.EditLayerAll;
            switch (dataType)
            {
                case SelectDataType.SelPnt:
                    return EditLayerType.EditLayerPnt;
                case SelectDataType.SelLin:
                    return EditLayerType.EditLayerLin;
                case SelectDataType.SelReg:
                    return EditLayerType.EditLayerReg;
                case SelectDataType.SelAnn:
                    return EditLayerType.EditLayerAnn;
                case SelectDataType.SelPntAnn:
                    return EditLayerType.EditLayerAll;
                default:
                    break;
            }
            return editType;
        }

        /// <summary>
        /// 工具被激活
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveItemTool_Active(object sender, MapGIS.GeoMap.GISEventArgs e)
        {
            // flag stays false when there is no map control or active map, and in that case the
            // tool unloads itself at the end.
            bool flag = false;
            if (_mapControl != null)
            {
                MapGIS.GeoMap.Map theMap = _mapControl.ActiveMap;
                if (theMap != null)
                {
                    // The layer is resolved from the global current map rather than from
                    // _mapControl.ActiveMap, which is used only for its selection set.
                    var mapLyr = BaseMapOper.bridadorMapGetLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), _strLyrName, true);
                    if (mapLyr == null)
                    {
                        // A missing layer returns here without starting the selection tool, and
                        // flag is never checked on this path.
                        return;
                    }
                    // Moving requires an editable layer, so a layer in any state other than
                    // Editable or Active is switched to Editable.
                    if (mapLyr.State != MapGIS.GeoMap.LayerState.Editable
                        && mapLyr.State != MapGIS.GeoMap.LayerState.Active)
                    {
                        mapLyr.State = MapGIS.GeoMap.LayerState.Editable;
                    }
                    if (mapLyr != null)
                    {
                        flag = true;
                        MapGIS.GeoMap.SelectSet selSet = theMap.GetSelectSet();
                        if (selSet != null)
                        {
                            if (selSet.Get() != null)
                            {
                                // In the SelPntAnn case the map's own set object is used as is;
                                // otherwise a fresh set is filled with only the matching items, so
                                // later clears do not touch the map's set.
                                if (_selectDataType == SelectDataType.SelPntAnn)
                                {
                                    _selectSet = selSet;
                                }
                                else
                                {
                                    _selectSet = new SelectSet();
                                    List<MapGIS.GeoMap.SelectSetItem> list = selSet.Get();
                                    foreach (MapGIS.GeoMap.SelectSetItem item in list)
                                    {
                                        // Case-insensitive name match; items from any other layer
                                        // are dropped even when their geometry fits.
                                        if (String.Compare(item.Layer.Name, _strLyrName, true) != 0)// 判断是否符合条件，是当前层
                                        {
                                            continue;
                                        }
                                        switch (_selectDataType)// 判断是否符合条件
                                        {
                                            // Point and annotation selections share a case: both
                                            // accept items from point or annotation layers.
                                            case SelectDataType.SelPnt:
                                            case SelectDataType.SelAnn:
                                                if (item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomPnt
                                                    || item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomAnn)
                                                {
                                                    _selectSet.Append(item.Layer, item.IDList);
                                                }
                                                break;
                                            case SelectDataType.SelLin:
                                                if (item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomLin)
                                                {
                                                    _selectSet.Append(item.Layer, item.IDList);
                                                }
                                                break;
                                            case SelectDataType.SelReg:
                                                if (item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomReg)
                                                {
                                                    _selectSet.Append(item.Layer, item.IDList);
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // Any existing flash is stopped before flashing the filtered
                                    // set, so only the objects that will move are highlighted.
                                    FlashSelectSet.EndFlash(this._mapControl);
                                    FlashSelectSet.StartFlash(this._mapControl, this._selectSet);
                                }
                            }
                        }
                        // Both branches set the same move cursor, so the cursor does not depend on
                        // whether anything is selected.
                        if (_selectSet != null && _selectSet.Get() != null && _selectSet.Get().Count > 0)
                        {
                            _mapControl.Cursor = MyCursors.MoveItem; //设置鼠标样式
                        }
                        else
                        {
                            _mapControl.Cursor = MyCursors.MoveItem;//设置鼠标样式
                        }

                        // The selection tool runs while the move tool is active; mouse handlers
                        // forward to it only when nothing is selected or moving.
                        _selectTool.Start();
                    }
                }
            }
            if (!flag)
            {
                // Removing the base tool here undoes an activation that found no map to work on.
                _mapControl.SetBasTool(null);
            }
        }

        /// <summary>
        /// 工具被取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveItemTool_Cancel(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            // Cancelling drops the pending selection and flash and cancels the selection tool, but
            // leaves the move coordinates and flags as they are.
            if (_selectSet != null)
            {
                _selectSet.Clear();
            }
            FlashSelectSet.EndFlash(_mapControl);
            _selectTool.Cancel();
        }

        /// <summary>
        /// 刷新后绘制当前矢量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveItemTool_PostRefresh(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            // The helper tools repaint their own overlays first, then the preview is redrawn on
            // top while a move is in progress.
            this._selectTool.PostRefresh();
            this._snapTool.PostRefresh();
            if ((this._isMovingByMouse || this._isMovingByKey) &&
                CommMethods.GetSelectCount(this._selectSet) > 0)
            {
                // EndNoBlt finishes the XOR drawing; this one draw restores the preview that
                // PreRefresh toggled before the map was repainted.
                MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                exr.Begin(IntPtr.Zero);
                this.DrawSelectSet(exr);
                exr.EndNoBlt();
            }
        }

        /// <summary>
        /// Draws the XOR preview once before a refresh, so that together with the draw in
        /// PostRefresh the ghost ends up drawn once after the map is repainted.
        /// </summary>
        private void MoveItemTool_PreRefresh(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            if ((this._isMovingByMouse || this._isMovingByKey) &&
                CommMethods.GetSelectCount(this._selectSet) > 0)
            {
                MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                exr.Begin(IntPtr.Zero);
                this.DrawSelectSet(exr);
                exr.EndNoBlt();
            }

        }

        /// <summary>
        /// 工具非激活
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveItemTool_Unactive(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            // Deactivation clears the selection, stops the flash, pauses rather than cancels the
            // selection tool, and resets the cursor to the default.
            if (this._selectSet != null)
            {
                this._selectSet.Clear();
            }
            FlashSelectSet.EndFlash(this._mapControl);
            this._selectTool.Pause();
            this._mapControl.Cursor = Cursors.Default;//设置鼠标样式
        }

        /// <summary>
        /// 移动要素集
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        private void MoveSeleceSet(double offsetX, double offsetY)
        {
            // The move is recorded between Start and End of the edit history, with the active
            // map's handle appended as its device environment, so it is logged as one edit block.
            _mapControl.EditHistory.Start(this.ToString());//开始记录编辑日志
            _mapControl.EditHistory.AppendDevEnv(_mapControl.ActiveMap.Handle);
            DataEditOper dataEdit = new DataEditOper(_selectSet, _mapControl.EditHistory);
            // DataEditOper moves every object in _selectSet by the offset as a Dot; the returned
            // flag is not checked, so DataChanged and the refresh follow either way.
            bool flag = dataEdit.Move(new Dot(offsetX, offsetY), true, _mapControl.Transformation);
            _mapControl.EditHistory.End();//结束记录编辑日志
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
            // After the refresh all four coordinates go back to 0, so a later preview starts from
            // a zero offset.
            _mapControl.TryRefresh();
            this._beforeMoveX = 0.0;
            this._beforeMoveY = 0.0;
            this._movingX = 0.0;
            this._movingY = 0.0;
        }

        #region 重写方法
        /// <summary>
        /// 右键消息处理
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public override int OnContextMenu(int X, int Y)
        {
            // A right-click with objects selected only clears the selection and returns 1; with
            // nothing selected it returns 0.
            if (this._selectSet != null && this._selectSet.Get() != null &&
                this._selectSet.Get().Count > 0)
            {
                this._selectSet.Clear();
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 键盘按下处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            // Hotkeys are only acted on while something is selected; the snap tool sees every key
            // press either way.
            if (this._selectSet != null && this._selectSet.Get() != null &&
                this._selectSet.Get().Count > 0)
            {
                HotKeyHelp key = new HotKeyHelp(this._mapControl.HotKeyManage);
                if (key.IsHotKey(key.InputEditGroup.AccurateInput, e))
                {
                    // The offset dialog opens only when no mouse or key move is in progress, and
                    // its offsets are applied directly through MoveSeleceSet.
                    if (!this._isMovingByMouse
                    && !this._isMovingByKey)
                    {
                        MoveItem move = new MoveItem(null);
                        if (System.Windows.Forms.DialogResult.OK == move.ShowDialog())
                        {
                            MoveSeleceSet(move.OffsetX, move.OffsetY);
                        }
                    }
                }
                else if (key.IsHotKey(key.InputEditGroup.Cancel, e))
                {
                    // Cancel is handled as a synthetic right-button press, which stops the flash
                    // and sets the arrow cursor.
                    this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 120));
                }
                else if (key.IsHotKey(key.InputEditGroup.Exit, e))
                {
                    // Exit does the same as Cancel and then unloads the tool from the map control.
                    this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 120));
                    this._mapControl.SetBasTool(null);
                }
                else if (key.IsHotKey(key.MoveEditGroup.StepMoveU, e))
                {
                    // Step keys are ignored during a mouse drag so the two kinds of move never
                    // change _movingX/Y at the same time.
                    if (!this._isMovingByMouse)
                    {
                        MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                        exr.Begin(IntPtr.Zero);
                        // On the first press of a burst the anchor-and-current preview, both still
                        // at the same point, is drawn once; the next draw erases it, so only the
                        // shifted preview stays visible.
                        if (this._isKeyJustDown)
                        {
                            this._isMovingByKey = true;
                            this.DrawSelectSet(exr);
                            FlashSelectSet.EndFlash(this._mapControl);
                            this._isKeyJustDown = false;
                        }
                        // XOR pattern: the first draw erases the old preview, the coordinate is
                        // updated, and the second draw shows the preview at the new offset.
                        this.DrawSelectSet(exr);
                        // One up step adds to Y the map distance that CoordinateTran.DpToMp gives
                        // for 1 on the layer of the first selected item; the down step below
                        // subtracts the same amount.
                        this._movingY += CoordinateTran.DpToMp(_mapControl.Transformation, _selectSet.Get()[0].Layer, 1);
                        this.DrawSelectSet(exr);
                        exr.EndNoBlt();
                    }
                }
                else if (key.IsHotKey(key.MoveEditGroup.StepMoveD, e))
                {
                    if (!this._isMovingByMouse)
                    {
                        MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                        exr.Begin(IntPtr.Zero);
                        if (this._isKeyJustDown)
                        {
                            this._isMovingByKey = true;
                            this.DrawSelectSet(exr);
                            FlashSelectSet.EndFlash(this._mapControl);
                            this._isKeyJustDown = false;
                        }
                        this.DrawSelectSet(exr);
                        this._movingY -= CoordinateTran.DpToMp(_mapControl.Transformation, _selectSet.Get()[0].Layer, 1);
                        this.DrawSelectSet(exr);
                        exr.EndNoBlt();
                    }
                }
                else if (key.IsHotKey(key.MoveEditGroup.StepMoveL, e))
                {
                    if (!this._isMovingByMouse)
                    {
                        MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                        exr.Begin(IntPtr.Zero);
                        if (this._isKeyJustDown)
                        {
                            this._isMovingByKey = true;
                            this.DrawSelectSet(exr);
                            FlashSelectSet.EndFlash(this._mapControl);
                            this._isKeyJustDown = false;
                        }
                        this.DrawSelectSet(exr);
                        // A left step reduces X by the same converted step, so three presses give
                        // an offset of minus three steps when the key is released.
                        this._movingX -= CoordinateTran.DpToMp(_mapControl.Transformation, _selectSet.Get()[0].Layer, 1);
                        this.DrawSelectSet(exr);
                        exr.EndNoBlt();
                    }
                }
                else if (key.IsHotKey(key.MoveEditGroup.StepMoveR, e))
                {
                    if (!this._isMovingByMouse)
                    {
                        MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                        exr.Begin(IntPtr.Zero);
                        if (this._isKeyJustDown)
                        {
                            this._isMovingByKey = true;
                            this.DrawSelectSet(exr);
                            FlashSelectSet.EndFlash(this._mapControl);
                            this._isKeyJustDown = false;
                        }
                        this.DrawSelectSet(exr);
                        // A right step increases X by one converted step.
                        this._movingX += CoordinateTran.DpToMp(_mapControl.Transformation, _selectSet.Get()[0].Layer, 1);
                        this.DrawSelectSet(exr);
                        exr.EndNoBlt();
                    }
                }
            }
            // Every key press reaches the snap tool, even when nothing is selected or the key was
            // used above.
            this._snapTool.OnKeyDown(sender, e);
            return 0;
        }

        /// <summary>
        /// 键盘松开处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            // A key move is committed only on release of an arrow key and only when no mouse drag
            // is in progress; other released keys leave the preview in place.
            if (this._isMovingByKey && !this._isMovingByMouse)
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        this._isKeyJustDown = true;
                        this._isMovingByKey = false;
                        // The offset accumulated by the step keys is applied to the data, and the
                        // flash then resumes on the moved objects.
                        this.MoveSeleceSet(this._movingX - this._beforeMoveX, this._movingY - this._beforeMoveY);
                        FlashSelectSet.StartFlash(this._mapControl, this._selectSet);
                        break;
                    default:
                        break;
                }
            }
            this._snapTool.OnKeyUp(sender, e);
            return 1;
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // A right press only ends the flash and shows the arrow cursor; the selection stays
            // until OnContextMenu or a hotkey clears it.
            if (MouseButtons.Right == e.Button)
            {
                //移除高亮显示
                FlashSelectSet.EndFlash(this._mapControl);
                _mapControl.Cursor = MyCursors.Arrow;//设置鼠标样式
            }
            else if (MouseButtons.Left == e.Button)
            {
                // With nothing selected the press goes to the selection tool; otherwise it starts
                // a drag of the current selection.
                if (this._selectSet == null
                    || this._selectSet.Get() == null
                    || this._selectSet.Get().Count <= 0)
                {
                    this._selectTool.OnMouseDown(sender, e);
                }
                else
                {
                    this._isMovingByMouse = true;
                    MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                    exr.Begin(IntPtr.Zero);
                    // A preview left over from a key move is erased before the anchor is reset to
                    // the mouse position.
                    if (this._isMovingByKey)
                    {
                        this.DrawSelectSet(exr);
                    }

                    var mapLyr = BaseMapOper.bridadorMapGetLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), _strLyrName, true);

                    // 窗口坐标转逻辑坐标
                    MapGIS.GeoObjects.Geometry.Dot centerPointLP = CoordinateTran.Wp2Lp(_mapControl.Transformation, mapLyr, e.Location);

                    this._movingX = this._beforeMoveX = centerPointLP.X;
                    this._movingY = this._beforeMoveY = centerPointLP.Y;
                    this.DrawSelectSet(exr);
                    exr.EndNoBlt();
                    // The flash is stopped so it does not overlap the XOR preview while dragging.
                    FlashSelectSet.EndFlash(this._mapControl);
                }
            }
            return 0;
        }

        /// <summary>
        /// 绘制线
        /// </summary>
        /// <param name="exr"></param>
        /// <param name="dots"></param>
        private void DrawArc(MapGIS.GeoMap.EditUtility.EditXORDraw exr, Dots dots)
        {
            // Draws a polyline of dots: one line per pair of neighbours, then one filled circle at
            // each distinct vertex.
            if (exr == null || dots == null)
            {
                return;
            }
            exr.SetUnitMode(MapGIS.GeoMap.UnitMode.DP);
            exr.SetPen(1.0, 2);
            // With n dots there are n - 1 segments, and a single dot draws no line.
            int num = dots.Count - 1;
            for (int i = 0; i < num; i++)
            {
                exr.DrawLine(dots.GetItem(i), dots.GetItem(i + 1),
                    false);
            }
            exr.SetBrush(7, 0, 0.0, 0, 0f);
            List<Dot> list = new List<Dot>();
            num = dots.Count;
            // Vertices with exactly equal coordinates get only one circle. For example, dots
            // (0,0), (1,1), (0,0) give two segments but two circles, not three.
            for (int i = 0; i < num; i++)
            {
                Dot item = dots.GetItem(i);
                bool flag = false;
                foreach (Dot temp in list)
                {
                    if (item.X == temp.X && item.Y == temp.Y)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    exr.DrawCircleFill(item, 5.0,
                        false);
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            // With no move in progress the mouse drives the selection tool; during a key-only move
            // mouse motion is ignored.
            if (!this._isMovingByMouse && !this._isMovingByKey)
            {
                this._selectTool.OnMouseMove(sender, e);
            }
            else if (this._isMovingByMouse)
            {
                Dot centerPointWP = _snapTool.OnMouseDown(sender, e);
                Dot centerPointLP;

                var mapLyr = BaseMapOper.bridadorMapGetLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), _strLyrName, true);

                // 窗口坐标转逻辑坐标
                centerPointLP = CoordinateTran.Wp2Lp(_mapControl.Transformation, mapLyr, e.Location);
                double xMouse = centerPointLP.X, yMouse = centerPointLP.Y;
                bool flag = true;
                // Holding Control fixes Y at the anchor, so the drag is horizontal only; Shift,
                // checked only if Control is not held, fixes X, so the drag is vertical only. With
                // anchor (10, 20), Control and the mouse at (15, 27), the current point becomes
                // (15, 20).
                if ((System.Windows.Forms.Control.ModifierKeys != Keys.None))
                {
                    Keys keys = System.Windows.Forms.Control.ModifierKeys;
                    if ((keys & Keys.Control) == Keys.Control)
                    {
                        yMouse = _beforeMoveY;
                        // When the locked move leaves the free coordinate unchanged, flag turns
                        // false and the preview is not redrawn, so the XOR ghost is not toggled
                        // needlessly.
                        if (xMouse == _movingX)
                        {
                            flag = false;
                        }
                    }
                    else if ((keys & Keys.Shift) == Keys.Shift)
                    {
                        xMouse = _beforeMoveX;
                        if (yMouse == _movingY)
                        {
                            flag = false;
                        }
                    }
                }
                Dot savePoint = null;
                if (flag)
                {
                    MapGIS.GeoMap.EditUtility.EditXORDraw exr = new MapGIS.GeoMap.EditUtility.EditXORDraw(this._mapControl.Display);
                    exr.Begin(IntPtr.Zero);
                    // The old preview is erased, the current point moves to the mouse (after any
                    // axis lock), and the preview is drawn again at the new offset.
                    DrawSelectSet(exr);
                    savePoint = new Dot(_movingX, _movingY);
                    _movingX = xMouse;
                    _movingY = yMouse;
                    DrawSelectSet(exr);
                    exr.EndNoBlt();
                }
                _snapTool.OnMouseMove(sender, e);
            }
            return 0;
        }

        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            // The snap overlay is repainted before any release is handled.
            this._snapTool.PostRefresh();
            if (MouseButtons.Left == e.Button)
            {
                // With no move in progress a left release finishes a selection-tool pick, and the
                // result is read back from the map's selection set.
                if (!this._isMovingByMouse && !this._isMovingByKey)
                {
                    this._selectTool.OnMouseUp(sender, e);
                    MapGIS.GeoMap.SelectSet selSet = _mapControl.ActiveMap.GetSelectSet();
                    if (selSet != null)
                    {
                        if (selSet.Get() != null)
                        {
                            // The SelPntAnn case takes the map's set directly; for the other types
                            // the loop below stops at the first item of the target layer without
                            // changing _selectSet.
                            if (_selectDataType == SelectDataType.SelPntAnn)
                            {
                                _selectSet = selSet;
                            }
                            else
                            {
                                List<MapGIS.GeoMap.SelectSetItem> list = selSet.Get();
                                foreach (MapGIS.GeoMap.SelectSetItem item in list)
                                {
                                    if (String.Compare(item.Layer.Name, _strLyrName, true) != 0)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (this._isMovingByMouse)
                {
                    // End of a mouse drag: any key move is ended too, the map is refreshed to
                    // clear the preview, and the drag end points are saved before the working
                    // coordinates are zeroed.
                    this._isMovingByMouse = false;
                    if (this._isMovingByKey)
                    {
                        this._isKeyJustDown = true;
                        this._isMovingByKey = false;
                    }
                    _mapControl.TryRefresh();
                    DotDown = new Dot(this._beforeMoveX, this._beforeMoveY);
                    DotUp = new Dot(this._movingX, this._movingY);
                    this._beforeMoveX = 0.0;
                    this._beforeMoveY = 0.0;
                    this._movingX = 0.0;
                    this._movingY = 0.0;
                    if (this._selectSet != null)
                    {
                        // The selection is cleared after the drag, so another move needs a new
                        // pick.
                        this._selectSet.Clear();
                    }
                    FlashSelectSet.EndFlash(this._mapControl);
                    this._snapTool.OnMouseUp(sender, e);
                    
                    //处理数据
                    if (MoveFinished != null)
                    {
                        GeoPoints dots = new GeoPoints();
                        double tempX = 0;
                        double tempY = 0;
                        // Logical coordinates are converted to map coordinates with LpToMp; tempX
                        // and tempY are reused for both end points after each value has been
                        // appended.
                        _mapControl.Transformation.LpToMp(DotDown.X, DotDown.Y, ref tempX, ref tempY);
                        dots.Append(new Dot3D(tempX, tempY, 0.0));
                        _mapControl.Transformation.LpToMp(DotUp.X, DotUp.Y, ref tempX, ref tempY);
                        dots.Append(new Dot3D(tempX, tempY, 0.0));
                        // The two end points are pushed to the map control as focus data and
                        // flashed, and then MoveFinished is raised.
                        _mapControl.PushFocusData(dots, null, Guid.Empty);//添加到缓存列表
                        _mapControl.StartFlash();

                        MoveFinished();
                    }
                    // Returns 1 for a completed drag; other releases fall through, are passed to
                    // the snap tool and return 0.
                    return 1;
                }
            }
            this._snapTool.OnMouseUp(sender, e);
            return 0;
        }

        // 选择工具选择成功
        private void selectTool_Selected(object sender, MapGIS.GISControl.IATool.SelectEventArgs e)
        {
            // A failed selection leaves _selectSet unchanged; a successful one always replaces it.
            if (e.IsSuccess)
            {
                _selectSet = new SelectSet();
                // For point selection only items on point or annotation layers are kept; other
                // types take the selection tool's set as is.
                if (_selectDataType == SelectDataType.SelPnt)// 如果选择类型为点
                {
                    List<MapGIS.GeoMap.SelectSetItem> list = e.SelSet.Get();
                    foreach (MapGIS.GeoMap.SelectSetItem item in list)
                    {
                        if (item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomPnt
                            || item.Layer.GeometryType == MapGIS.GeoObjects.GeomType.GeomAnn)
                        {
                            _selectSet.Append(item.Layer, item.IDList);
                        }
                    }
                }
                else
                {
                    _selectSet = e.SelSet;
                }
                // For a point pick, CommMethods.SingleSelect may narrow the result to one object,
                // given as a layer and index, and _selectSet then holds just that object.
                if (e.IsPoint)
                {
                    MapGIS.GeoMap.MapLayer layer;
                    long index = -1;
                    if (CommMethods.SingleSelect(_selectSet, _mapControl, true, out layer, out index))
                    {
                        _selectSet = new SelectSet();
                        List<long> elem = new List<long>() { index };
                        _selectSet.Append(layer, elem);
                    }
                }
                // The new selection is flashed, and the move cursor is set when it holds at least
                // one item.
                FlashSelectSet.StartFlash(_mapControl, _selectSet);
                if (_selectSet.Get() != null && _selectSet.Get().Count > 0)
                {
                    this._mapControl.Cursor = MyCursors.MoveItem;//设置鼠标样式
                }
            }
        }
        #endregion
    }
}
