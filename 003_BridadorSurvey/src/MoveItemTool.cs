/*
 * Lets the user pick map features of one data type and drag them to a new position, previewing the
 * move with XOR drawing and committing it as an undoable edit. While no move is under way, mouse
 * events go to an internal click-select tool; a successful selection (selectTool_Selected)
 * switches the tool into moving mode, and OnMouseUp then snaps the mouse point to fix the base
 * point. In moving mode, the preview offset is always movingX/movingY minus
 * beforeMoveX/beforeMoveY. Mouse moves, step-move keys or an exact-input dialog change that
 * offset. A left click or the dialog applies it through MoveSeleceSet, and a right click or cancel
 * drops it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;
using MapGIS.MapEditor;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.Desktop;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Geometry;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;


using MapGIS.GeoMap.EditUtility;

using  MapGIS.MapEditor.Plugin;
namespace Bridador.Survey
{
    public class MoveItemTool : MapGIS.GISControl.GISBasTool
    {
        /// <summary>
        /// Chosen once in the constructor and cleared by Cancel; every snap and XOR draw
        /// temporarily sets the map transformation's source reference to it and then restores the
        /// previous one.
        /// </summary>
        private SRefData refData = null;//转换的目标投影信息
        private SnapTool snapTool;
        /// <summary>
        /// Raised after each move that MoveSeleceSet commits.
        /// </summary>
        public event DataChangedHandler DataChanged;

        /// <summary>
        /// Holds the current selection: the map's own select set after activation, replaced by the
        /// set each successful click selection delivers.
        /// </summary>
        private SelectSet selectSet = null;
        private MapControl mapControl = null;
        private SelectTool selectTool = null;
        private SelectDataType selectDataType;

        /// <summary>
        /// True only while OnKeyDown runs; OnMouseDown's left-click branch then skips its tip
        /// refresh, because OnKeyDown refreshes the tips itself at its end.
        /// </summary>
        private bool outUse = false;
        /// <summary>
        /// False means the selection phase, where mouse input goes to selectTool; true means a
        /// selection exists and its moved preview is on screen.
        /// </summary>
        private bool isMoving = false;

        private bool isKeyJustDown = true;
        /// <summary>
        /// Set by a step-move key and cleared on key up, so mouse moves do not overwrite the nudged
        /// position while a key is held.
        /// </summary>
        private bool isMovingByKey = false;

        /// <summary>
        /// Current target point of the move, in refData coordinates.
        /// </summary>
        private double movingX = 0, movingY = 0;
        /// <summary>
        /// Base point the offset is measured from; MoveSeleceSet resets it to the target point
        /// after each commit, so further moves continue from the new place.
        /// </summary>
        private double beforeMoveX = 0, beforeMoveY = 0;

        PntOperTipMessage operPntTipMessage = null;//对象操作提示信息
        RegOperTipMessage operRegTipMessage = null;//对象操作提示信息
        ComOperTipMessage operComTipMessage = null;//对象操作提示信息
        LineOperTipMessage operLineTipMessage = null;//对象操作提示信息
        /// <summary>
        /// Builds the select tool and the tip message for the data type; with a null control, only
        /// the snap tool and event handlers are set up.
        /// </summary>
        public MoveItemTool(MapControl control, SelectDataType dataType)
        {
            selectDataType = dataType;
            this.mapControl = control;
            snapTool = new SnapTool(mapControl);

            if (mapControl != null)
            {
                Map map = mapControl.ActiveMap;
                // Uses the projection-transform reference when the map is projected on the fly,
                // otherwise the map's own spatial reference.
                if (map != null) refData = map.IsProjTrans ? map.GetProjTrans() : map.SRSInfo;
                SelectOption option = new SelectOption();
                option.DataType = selectDataType;
                // Point mode selects composite data here; selectTool_Selected later removes
                // everything that is not a point or text layer.
                if (selectDataType == SelectDataType.sdtPoint)
                    option.DataType = SelectDataType.sdtCom;
                option.LayerCtrl = SelectLayerControl.slcFromMap;
                option.SelMode = SelectMode.smTopLayer;
                option.UnMode = UnionMode.umNone;

                selectTool = new SelectTool(mapControl, SelectType.stClick, option, SpaQueryMode.sqmSpaIntersect, mapControl.Transformation);
                selectTool.Selected += new SelectTool.SelectHandler(selectTool_Selected);
                //挂上工具提示

                if (selectDataType == SelectDataType.sdtAnn || selectDataType == SelectDataType.sdtPoint)
                {
                    operPntTipMessage = new PntOperTipMessage(3, mapControl);
                    operPntTipMessage.Process();
                }
                else if (selectDataType == SelectDataType.sdtLine)
                {
                    operLineTipMessage = new LineOperTipMessage(4, mapControl);
                    operLineTipMessage.Process();
                }
                else if (selectDataType == SelectDataType.sdtRegion)
                {
                    operRegTipMessage = new RegOperTipMessage(3, mapControl);
                    operRegTipMessage.Process();
                }
                else if (selectDataType == SelectDataType.sdtCom)
                {
                    operComTipMessage = new ComOperTipMessage(6, mapControl);
                    operComTipMessage.Process();
                }
            }

            this.Active += new ToolEventHandler(MoveItemTool_Active);
            this.Unactive += new ToolEventHandler(MoveItemTool_Unactive);
            this.Cancel += new ToolEventHandler(MoveItemTool_Cancel);
            this.PostRefresh += new ToolEventHandler(MoveItemTool_PostRefresh);
        }

        /// <summary>
        /// Static, so the value the exact-input dialog returns is kept for later dialogs, including
        /// those of other instances of this tool.
        /// </summary>
        public static string StrZbdw = "";

        public override int SubType
        {
            get
            {
                return (int)selectDataType;
            }
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!isMoving)
            {
                selectTool.OnMouseDown(sender, e);
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Commits the offset between the base point and the last previewed position.
                    MoveSeleceSet(movingX - beforeMoveX, movingY - beforeMoveY);
                    if (!outUse)
                    {
                        if (operPntTipMessage != null) operPntTipMessage.Process();
                        if (operLineTipMessage != null) operLineTipMessage.Process();
                        if (operRegTipMessage != null) operRegTipMessage.Process();
                        if (operComTipMessage != null) operComTipMessage.Process();
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (isMoving)
                    {
                        // Drawing the XOR preview a second time erases it, so this removes the
                        // preview before the state is reset.
                        DrawSelectSet();
                        beforeMoveX = 0; beforeMoveY = 0;
                        movingX = 0; movingY = 0;
                        isMoving = false;
                        mapControl.Cursor = MyCursors.Arrow;
                        selectTool.PostRefresh();
                    }
                }
            }


            return (int)GisToolResult.Sucess;
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!isMoving)
            {
                selectTool.OnMouseMove(sender, e);
            }
            else
            {
                // Mouse tracking is ignored while a step-move key is held.
                if (!isMovingByKey)
                {
                    snapTool.OnMouseMove(sender, e);

                    // The snapped point is read in refData coordinates so it matches
                    // movingX/beforeMoveX.
                    var resumeInfo = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
                    Dot dot = snapTool.OnMouseDown(sender, e);
                    double x = dot.X;
                    double y = dot.Y;
                    OperTransformation.ResumeSourceSRef(resumeInfo);

                    bool isModifyLoc = true;
                    // Ctrl keeps the base Y (horizontal move only) and Shift keeps the base X
                    // (vertical only). For example, with base (100,50) and snapped point (130,72),
                    // Ctrl gives (130,50); if movingX is already 130, nothing is redrawn.
                    if (Control.ModifierKeys != 0)
                    {
                        Keys keys = Control.ModifierKeys;
                        if ((keys & Keys.Control) == Keys.Control)
                        {
                            y = this.beforeMoveY;
                            if (x == this.movingX)
                                isModifyLoc = false;
                        }
                        else if ((keys & Keys.Shift) == Keys.Shift)
                        {
                            x = this.beforeMoveX;
                            if (y == this.movingY)
                                isModifyLoc = false;
                        }
                    }
                    // XOR drawing: the first call erases the old preview, the coordinates change,
                    // and the second call draws the new one.
                    if (isModifyLoc)
                    {
                        var resumeSource2 = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
                        EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                        xOrDraw.Begin(IntPtr.Zero);
                        DrawSelectSet(xOrDraw);
                        movingX = x;
                        movingY = y;
                        DrawSelectSet(xOrDraw);
                        xOrDraw.EndNoBlt();
                        OperTransformation.ResumeSourceSRef(resumeSource2);
                    }
                }
            }
             return (int)GisToolResult.Sucess;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            // Snap state is reset on every mouse up, in either phase.
            snapTool.ResetState();

            if (!isMoving)
            {
                selectTool.OnMouseUp(sender, e);
                // isMoving can only turn true here because selectTool.OnMouseUp fires
                // selectTool_Selected, which sets it when something was selected.
                if (isMoving)
                {
                    StressMapItem.EndStress(mapControl);
                    var resumeInfo = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
                    // The snapped release point becomes both base and target point, so the first
                    // preview is drawn at zero offset.
                    Dot attur = snapTool.OnMouseDown(sender, e);
                    OperTransformation.ResumeSourceSRef(resumeInfo);
                    if (attur != null)
                    {
                        movingX = beforeMoveX = attur.X;
                        movingY = beforeMoveY = attur.Y;
                        DrawSelectSet();
                    }
                }
            }
           
            return (int)GisToolResult.Sucess;
        }

        /// <summary>
        /// Handles the editing hotkeys; the chosen action is also passed on to the snap tool at the
        /// end.
        /// </summary>
        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            this.outUse = true;
            bool isMoveItem = false;

            HotKeyHelp KeyDown = new HotKeyHelp(mapControl.HotKeyManage);
            // Cancel behaves like a right click, dropping the move in progress.
            if (KeyDown.IsHotKey(KeyDown.InputEditGroup.Cancel, e))
                /*退出编辑*/ OnMouseDown(sender, new MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, 0, 0, 120));
            else if (KeyDown.IsHotKey(KeyDown.InputEditGroup.Exit, e))//退出工具
                mapControl.SetBasTool(null);
            else if (KeyDown.IsHotKey(KeyDown.InputEditGroup.AccurateInput, e))//精确输入
            {
                if (isMoving)
                {
                    // The dialog is seeded with the base and current points; on OK it supplies the
                    // offset applied to the selection and its value is kept in StrZbdw.
                    using (FrmMoveItem fm = new FrmMoveItem(StrZbdw,new Dot(beforeMoveX, beforeMoveY), new Dot(movingX, movingY)))
                    {
                        if (DialogResult.OK == fm.ShowDialog())
                        {
                            StrZbdw = fm.StrZbdw;
                            MoveSeleceSet(fm.OffsetX, fm.OffsetY);
                        }
                    }
                    isMoveItem = true;
                }
            }
            else if (KeyDown.IsHotKey(KeyDown.MoveEditGroup.StepMoveU, e))//步长 向上
            {
                if (isMoving)
                {
                    isMovingByKey = true;
                    EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                    xOrDraw.Begin(IntPtr.Zero);
                    DrawSelectSet(xOrDraw);
                    // Nudges the target by one display unit, converted to map units through the
                    // current transformation, and redraws the XOR preview around the change.
                    movingY += CoordinateTran.DpToMp(mapControl.Transformation, refData, 1);
                    DrawSelectSet(xOrDraw);
                    xOrDraw.EndNoBlt();
                }
                isMoveItem = true;
            }
            else if (KeyDown.IsHotKey(KeyDown.MoveEditGroup.StepMoveD, e))//步长 向下
            {
                if (isMoving)
                {
                    isMovingByKey = true;
                    EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                    xOrDraw.Begin(IntPtr.Zero);
                    DrawSelectSet(xOrDraw);
                    movingY -= CoordinateTran.DpToMp(mapControl.Transformation, refData, 1);
                    DrawSelectSet(xOrDraw);
                    xOrDraw.EndNoBlt();
                }
                isMoveItem = true;
            }
            else if (KeyDown.IsHotKey(KeyDown.MoveEditGroup.StepMoveL, e))//步长 向左
            {
                if (isMoving)
                {
                    isMovingByKey = true;
                    EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                    xOrDraw.Begin(IntPtr.Zero);
                    DrawSelectSet(xOrDraw);
                    movingX -= CoordinateTran.DpToMp(mapControl.Transformation, refData, 1);
                    DrawSelectSet(xOrDraw);
                    xOrDraw.EndNoBlt();
                }
                isMoveItem = true;
            }
            else if (KeyDown.IsHotKey(KeyDown.MoveEditGroup.StepMoveR, e))//步长 向右
            {
                if (isMoving)
                {
                    isMovingByKey = true;
                    EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                    xOrDraw.Begin(IntPtr.Zero);
                    DrawSelectSet(xOrDraw);
                    movingX += CoordinateTran.DpToMp(mapControl.Transformation, refData, 1);
                    DrawSelectSet(xOrDraw);
                    xOrDraw.EndNoBlt();
                }
                isMoveItem=true;
            }
            // Tip messages are refreshed once here for the dialog and step-move paths.
            if (isMoveItem)
            {
                //在此处重新调用控件来刷新
                if (operPntTipMessage != null) operPntTipMessage.Process();
                if (operLineTipMessage != null) operLineTipMessage.Process();
                if (operRegTipMessage != null) operRegTipMessage.Process();
                if (operComTipMessage != null) operComTipMessage.Process();
            }
            outUse = false;
            snapTool.OnKeyDown(sender, e);

            return (int)GisToolResult.Sucess;
        }

        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            isMovingByKey = false;
            snapTool.OnKeyUp(sender, e);
            // Returns Drop rather than Sucess, unlike the other handlers.
            return (int)GisToolResult.Drop;
        }

        /// <summary>
        /// Returns 1 when a non-empty selection was cleared, otherwise 0.
        /// </summary>
        public override int OnContextMenu(int X, int Y)
        {
            if (selectSet != null && selectSet.Get().Count > 0)
            {
                selectSet.Clear();
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Called by selectTool; it narrows the selection for this tool's type and enters moving
        /// mode if anything remains.
        /// </summary>
        void selectTool_Selected(object sender, SelectEventArgs e)
        {
            if (e.IsSuccess)
            {
                selectSet = e.SelSet;
                if(selectDataType == SelectDataType.sdtPoint)
                {
                    List<SelectSetItem> selItem = e.SelSet.Get();
                    foreach (var item in selItem)
                    {
                        // Removes whole layers that are neither point nor text from the set, so
                        // only those kinds move in point mode.
                        if(item.Layer.GeometryType != MapGIS.GeoObjects.GeomType.GeomType_GeoPoint && item.Layer.GeometryType != MapGIS.GeoObjects.GeomType.GeomType_GeoText)
                            selectSet.Remove(item.Layer, item.IDList);
                    }
                }

                {
                    #region 设置复合体对象操作时是否可以选中并移动点内要素
                    bool isIgnorePntSel = false;
                    // An application-domain flag; only a boxed true disables the single-point
                    // reduction below.
                    object key = AppDomain.CurrentDomain.GetData("MapEditorPluginIgnorePointSelect");
                    if (key != null && key is bool)
                    {
                        if ((bool)key)
                            isIgnorePntSel = true;
                    }
                    #endregion
                    if(!isIgnorePntSel && e.IsPoint)
                    {
                        //多选处理，选中对象为点时，只保留一个小点
                        MapLayer mapLayer;
                        long id = -1;
                        // When the click hit a point, several selected points are reduced to the
                        // one SingleSelect returns, and the set is rebuilt with only that ID.
                        if (CommMethods.SingleSelect(selectSet, mapControl, true, out mapLayer, out id))
                        {
                            List<long> idList = new List<long>();
                            idList.Add(id);
                            selectSet.Clear();
                            selectSet.Append(mapLayer, idList);
                        }
                    }
                }

                // Moving mode starts only if the filtering above left at least one item.
                if (selectSet != null && CommMethods.GetSelectCount(selectSet) > 0)
                {
                    isMoving = true;
                    mapControl.Cursor = MyCursors.MoveItem;
                }
            }
        }

        /// <summary>
        /// Starts selection only when the map has edit layers for this data type; otherwise the
        /// tool removes itself from the control.
        /// </summary>
        void MoveItemTool_Active(object sender, GISEventArgs e)
        {
            if (mapControl != null)
            {
                Map map = mapControl.ActiveMap;
                if (map != null)
                {
                    List<MapLayer> layList = map.GetEditLayer(CommMethods.GetEditLayerType(selectDataType, true), SelectLayerControl.slcFromMap);
                    if (layList != null && layList.Count > 0)
                    {
                        this.selectSet = map.GetSelectSet();
                        if (selectSet != null)
                        {
                            selectSet.Clear();
                            StressMapItem.EndStress(mapControl);//	清空动态拉伸
                        }
                        mapControl.Cursor = MyCursors.Arrow;
                        selectTool.Start();
                    }
                    else
                    {
                        // No editable layer of the required type, so the tool is unset.
                        mapControl.SetBasTool(null);
                    }
                }
            }
        }

        /// <summary>
        /// Clears and releases the selection and pauses the select tool; moving-state fields are
        /// not reset here.
        /// </summary>
        void MoveItemTool_Unactive(object sender, ToolEventArgs e)
        {
            if (selectSet != null)
            {
                selectSet.Clear();
                selectSet = null;
            }

            selectTool.Pause();
            mapControl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Erases any preview, drops the selection and resets all move state; refData is also
        /// cleared.
        /// </summary>
        void MoveItemTool_Cancel(object sender, ToolEventArgs e)
        {
            if (selectSet != null && selectSet.Get().Count > 0)
            {
                // This XOR draw erases the preview currently on screen.
                this.DrawSelectSet();
                this.selectSet.Clear();
                this.selectSet = null;

                selectTool.PostRefresh();
            }

            selectTool.Cancel();

            beforeMoveX = 0; beforeMoveY = 0;
            movingX = 0; movingY = 0;
            isMoving = false;

            mapControl.Cursor = Cursors.Default;
            refData = null;
        }

        /// <summary>
        /// After the map redraws, the XOR preview is no longer on screen, so it is drawn again
        /// while moving.
        /// </summary>
        void MoveItemTool_PostRefresh(object sender, ToolEventArgs e)
        {
            selectTool.PostRefresh();

            if (isMoving)
                DrawSelectSet();
        }

        /// <summary>
        /// Toggles the preview once: draws it if absent, erases it if present, inside the refData
        /// source reference.
        /// </summary>
        private void DrawSelectSet()
        {
            var resumeSource = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
            EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
            xOrDraw.Begin(IntPtr.Zero);
            DrawSelectSet(xOrDraw);
            xOrDraw.EndNoBlt();
            OperTransformation.ResumeSourceSRef(resumeSource);
        }

        /// <summary>
        /// Draws the selection shifted by the current offset; a zero offset draws it at its present
        /// place.
        /// </summary>
        private void DrawSelectSet(EditXORDraw editXORDraw)
        {
            if (editXORDraw != null)
                editXORDraw.DrawSelectSet(movingX - beforeMoveX, movingY - beforeMoveY, selectSet, mapControl.ActiveMap.IsProjTrans, refData, true);
        }

        /// <summary>
        /// Applies an offset to the selected data as one edit-history step, then redraws and
        /// notifies listeners.
        /// </summary>
        private void MoveSeleceSet(double offsetX, double offsetY)
        {
            // Everything between Start and End is recorded as a single undoable operation.
            mapControl.EditHistory.Start(ToString());
            mapControl.EditHistory.AppendDevEnv(mapControl.ActiveMap.Handle);

            DataEditOper deo = new DataEditOper(selectSet, mapControl.EditHistory);
         
            var resumeSource = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
            // Erases the old on-screen drawing of the selection before its data is moved.
            EditXORDraw.DrawSelectSet(mapControl.Display, selectSet, EditDrawMode.dmEraseOld, true);
            OperTransformation.ResumeSourceSRef(resumeSource);
            // The offset is in the same refData units as the preview coordinates.
            deo.Move(new Dot(offsetX, offsetY), true, mapControl.Transformation);
   
            mapControl.EditHistory.End();

            // Rebasing makes the preview offset zero again, so the tool stays in moving mode for
            // another move.
            beforeMoveX = movingX;
            beforeMoveY = movingY;

            // When the control does not refresh, the preview and the selection are redrawn at the
            // new place directly.
            if (mapControl.TryRefresh() <= 0)
            {
                var resumeSource2 = OperTransformation.SetSourceSRef(mapControl.Transformation, refData);
                EditXORDraw xOrDraw = new EditXORDraw(mapControl.Display);
                xOrDraw.Begin(IntPtr.Zero);
                DrawSelectSet(xOrDraw);
                xOrDraw.EndNoBlt();
                EditXORDraw.DrawSelectSet(mapControl.Display, selectSet, EditDrawMode.dmNewErase, true);
                OperTransformation.ResumeSourceSRef(resumeSource2);
            }

            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);

            selectTool.PostRefresh();
            // Refreshes the shown vertices after the geometry has changed.
            ViewItemAttr.RefreshDots();
        }
    }
}
