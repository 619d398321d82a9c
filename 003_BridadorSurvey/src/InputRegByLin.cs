/*
 * Lets the user draw a line on a MapControl and turns it into polygons in the topmost editable
 * region layer, saving them as one edit-history step. Mouse and key events go to an IALine
 * interaction tool, which fills the shared SketchNode skNode. Hot keys replay mouse down/up pairs
 * to enter typed coordinates, cancel, finish, close the line or leave the tool. When IALine raises
 * Finish, SaveNode discretizes the sketch, converts it to layer coordinates, builds polygons with
 * TopoEditRegByLin.MakeRegByLine, writes them, redraws and opens property editing. The
 * iaTool/skNode pair is built lazily on activation or on the first left click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.MapEditor;
using MapGIS.GISControl.IATool;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using MapGIS.GeoMap.EditUtility;
using MapGIS.Desktop.UI.Controls;
using MapGIS.MapEditor.Plugin;

namespace Bridador.Survey
{
    /// <summary>
    /// Relies on the base SketchTool for SketchList, which owns every sketch node created here,
    /// including temporary ones that are deleted after use.
    /// </summary>
    public class InputRegByLin : SketchTool
    {
        private MapControl mapControl = null;
        /// <summary>
        /// Converts between window, device, map and layer coordinates; every CoordinateTran call in
        /// the class uses it.
        /// </summary>
        private Transformation transformation = null;
        /// <summary>
        /// IALine instance that does the real vertex capture into skNode; its Finish event is the
        /// only path into SaveNode.
        /// </summary>
        private IABasTool iaTool = null;
        /// <summary>
        /// Null until CreateIATool runs with a non-null SketchList. It is set back to null on
        /// cancel or when the target layer is rejected, which makes the next left click or
        /// activation build a new node and tool.
        /// </summary>
        private SketchNode skNode = null;
        private bool isEditProperty = false;
        /// <summary>
        /// Angle state and radius stored by SetAngle; SaveNode applies them to skNode again before
        /// each save.
        /// </summary>
        private bool isAngle = false;
        private double angle = 0.0;
        private bool isRightButtonDown = false;
        /// <summary>
        /// Last cursor position in window pixels, taken from OnMouseMove; hot-key handlers use it
        /// as the position of the clicks they replay.
        /// </summary>
        private Point pointMove = new Point();
        private Point pointDown = new Point();
        /// <summary>
        /// Becomes true on the first left press of a sketch and false after a save or cancel, so
        /// pointDown keeps the first press of each sketch only.
        /// </summary>
        private bool isFirst = false;
        /// <summary>
        /// Shows step hints; driven by Process(MouseButtons.Left/Right) as clicks happen.
        /// </summary>
        private RegTipMessage tipMessage = null;
        /// <summary>
        /// True only while OnKeyDown runs, so the mouse presses it replays do not advance
        /// tipMessage; the key branches update the tips themselves.
        /// </summary>
        private bool outUse = false;
        /// <summary>
        /// Cleared again by any right-button tip step, so a right-click hint is only shown after at
        /// least one left click.
        /// </summary>
        private bool hasClicked = false;//记录是否已点击左键
        /// <summary>
        /// A region layer with this name is never written to: SaveNode drops the sketch when it is
        /// the active region layer. The name is also passed to MakeRegByLine.
        /// </summary>
        private string m_strXzqLyrName = "行政区";
        /// <summary>
        /// strXzqname sets the name of the protected layer.
        /// </summary>
        public InputRegByLin(MapControl control, Transformation transformation, string strXzqname = "行政区")
            : base(control)
        {
            m_strXzqLyrName = strXzqname;
            this.mapControl = control;
            this.transformation = transformation;
            // If no transformation is passed, the control's Transformation is used; the "as" cast
            // leaves it null if that object is not a Transformation.
            if (this.transformation == null && null != mapControl)
                this.transformation = (mapControl.Transformation) as Transformation;

            this.Active += new ToolEventHandler(InputLin_Active);
            this.Unactive += new ToolEventHandler(InputLin_Unactive);
            this.Cancel += new ToolEventHandler(InputLin_Cancel);
            this.PreRefresh += new ToolEventHandler(InputLin_PreRefresh);
            this.PostRefresh += new ToolEventHandler(InputLin_PostRefresh);
            // The tip helper is created and put in its starting state before the tool is ever
            // active.
            this.tipMessage = new RegTipMessage(15, control);
            this.tipMessage.Process(false);
        }

        /// <summary>
        /// Stores the angle settings and, if a sketch node exists, pushes them to it at once. A
        /// node created later does not get them until SaveNode calls this method again.
        /// </summary>
        public void SetAngle(bool isAngle, double angle)
        {
            this.isAngle = isAngle;
            this.angle = angle;
            if (null != skNode)
            {
                this.skNode.SetDaoAngleState(this.isAngle);
                this.skNode.SetDaoAngleRadius(this.angle);
            }
        }

        [Obsolete("this member has been discarded.")]
        public void SetEditProperty(bool editProperty)
        {
            this.isEditProperty = editProperty;
        }

        /// <summary>
        /// Reads the current default line object info only to get its attribute record, then makes
        /// gInfo the default object info paired with that record. A null gInfo changes nothing.
        /// </summary>
        public void SetGeoInfo(GeomInfo gInfo)
        {
            if (null != gInfo)
            {
                LinInfo info = new LinInfo();
                Record record = new Record();
                GeomInfo geomInfo = info;
                mapControl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref record);

                mapControl.GisEnvironment.SetDefObjInfo(gInfo, record);
            }
        }

        /// <summary>
        /// Does nothing while a sketch node exists, so an in-progress drawing is never replaced.
        /// Otherwise it disposes any old tool and builds a new IALine on a fresh NT_PLL node. If
        /// SketchList is null, the IALine gets a null node.
        /// </summary>
        private void CreateIATool()
        {
            if (null != skNode) return;

            if (null != iaTool)
            {
                iaTool.Dispose();
                iaTool = null;
            }

            NodeType nodeType = NodeType.NT_PLL;

            skNode = null == SketchList ? null : SketchList.CreateNode(nodeType);
            iaTool = new IALine(mapControl, skNode, true, transformation, SketchList, true);

            // Any highlight left from an earlier save is removed before the new tool starts.
            StressMapItem.ClearStress(mapControl);

            iaTool.Start();
            // The handler is attached to each new tool instance, so SaveNode fires once per
            // finished line.
            iaTool.Finish += new ToolEventHandler(iaTool_Finish);
        }


        /// <summary>
        /// Runs when IALine finishes a line. It needs SketchList, the control, its edit history and
        /// an active map. It writes only when an active region layer exists and is not the
        /// protected one; otherwise the sketch node is deleted. The control is refreshed and
        /// isFirst reset in every case.
        /// </summary>
        private void SaveNode()
        {
            if (null != SketchList && null != mapControl && null != mapControl.EditHistory && null != mapControl.ActiveMap)
            {
                MapLayer mapLayer = GetAcitveLayer(EditLayerType.EL_TYP_REG);
                if (null != mapLayer && !mapLayer.Name.Equals(m_strXzqLyrName))
                {
                    // Opens the undo step that the End call further down closes, so all polygons
                    // saved below undo together.
                    mapControl.EditHistory.Start(this.ToString());
                    mapControl.EditHistory.AppendDevEnv(mapControl.ActiveMap.Handle);

                    // Applies the stored angle state and radius to skNode before its dots are
                    // discretized.
                    SetAngle(this.isAngle, this.angle);

                    // The discretized points go to a temporary node so that skNode can be emptied
                    // and reused for the next line while the copy is converted and read.
                    SketchNode node = SketchList.CreateNode(NodeType.NT_PLL);
                    DisperseNode(skNode, node);

                    skNode.ClearDots();

                    // Default region info and record; info, not geomInfo, is what SaveTo receives
                    // later.
                    RegInfo info = new RegInfo();
                    Record rec = new Record();
                    GeomInfo geomInfo = info;

                    EditDefParam editDefParam = new EditDefParam();
                    // Its CleanRadius is passed to MakeRegByLine as the clean radius.
                    mapControl.GisEnvironment.GetEditParam(ref editDefParam);

                    mapControl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref rec);

                    #region 将节点保存到图层

                    long[] vids = null;

                    // Converts the temporary node in place from map to layer coordinates of the
                    // target layer.
                    ConvertCoord(transformation, mapLayer, node);

                    List<Dots> listDots;
                    NodeType tmpNodeType;
                    node.GetDots(out listDots, out tmpNodeType);

                    SketchList.DeleteNode(node);
                    Dots dots = new Dots();
                    // Only the first segment is used; with no segments an empty Dots is turned
                    // into the line.
                    if (null != listDots && listDots.Count > 0)
                        dots = listDots[0];
                    GeoVarLine varLine = new GeoVarLine(dots);
                    List<GeoPolygons> lstPolygons = null;
                    // Builds the polygons from the drawn line against the target layer;
                    // lstPolygons stays null when nothing is produced, and then nothing is saved.
                    TopoEditRegByLin.MakeRegByLine(mapLayer, varLine, editDefParam.CleanRadius, out lstPolygons, m_strXzqLyrName);
                    
                    if (null != lstPolygons)
                    {
                        skNode.ClearDots();
                        // Each polygon set is loaded into the sketch list as temporary nodes,
                        // saved to the layer and then deleted. vids is reassigned on every pass,
                        // so after the loop it holds only the ids from the last SaveTo.
                        for (int i = 0; i < lstPolygons.Count; i++)
                        {
                            GeoPolygons gPolys = lstPolygons[i];
                            SketchNode[] sketchNodes;
                            SketchList.LoadFrom(ref gPolys, out sketchNodes, null, 0L);
                            SketchList.SaveTo(mapLayer, info, rec, out vids);
                            if (null != sketchNodes)
                            {
                                foreach (SketchNode item in sketchNodes)
                                    SketchList.DeleteNode(item);
                            }
                        }
                    }

                    #endregion

                    #region 清除选择记录

                    if (null != mapControl.ActiveMap)
                    {
                        // Clears the map selection so earlier selected items are no longer marked
                        // after the new polygons are added.
                        SelectSet selectSet = mapControl.ActiveMap.GetSelectSet();
                        if (null != selectSet)
                            selectSet.Clear();
                    }

                    #endregion

                    #region 显示Xor高亮效果

                    
                    StressMapItem.EndStress(mapControl);
                    // When TryRefresh returns zero or less, the new elements are drawn with XOR in
                    // show mode. The source spatial reference is switched to the layer for this
                    // drawing and restored right after.
                    if (mapControl.TryRefresh() <= 0 && vids != null)
                    {
                        TransParam param = OperTransformation.SetSourceSRef(transformation, mapLayer);
                        foreach (long vid in vids)
                            EditXORDraw.DrawElem(mapControl.Display, mapLayer, vid, EditDrawMode.EDM_SHOW, true);
                        OperTransformation.ResumeSourceSRef(param);
                    }

                    #endregion

                    if (mapControl.EditHistory != null)
                        mapControl.EditHistory.End();
                    // Opens property editing for the ids left in vids.
                    CommMethods.EditProperty(mapControl, mapLayer, vids);
                }
                else
                {
                    // Reached when there is no region layer or it is the protected one; the drawn
                    // line is dropped without saving.
                    SketchList.DeleteNode(skNode);  
                    skNode = null;
                }
            }
            mapControl.TryRefresh();
            isFirst = false;
        }
        /// <summary>
        /// Returns the first layer of the active map's editable layers of the given type, using
        /// ST_SLCT_TOP, or null when there is no control, no map or no such layer.
        /// </summary>
        private MapLayer GetAcitveLayer(EditLayerType dataType)
        {
            MapLayer layer = null;
            Map map = null;
            if (null != mapControl)
            {
                map = mapControl.ActiveMap;
                if (null != map)
                {
                    List<MapLayer> layers = map.GetEditLayer(dataType, SelectLayerControl.ST_SLCT_TOP);
                    if (null != layers && layers.Count > 0) layer = layers[0];
                }
            }
            return layer;
        }

        /// <summary>
        /// Rebuilds the node in place: each segment's dots are converted one by one with MpToLp,
        /// dots that convert to null are skipped, Z is set to 0, and each segment is appended again
        /// followed by AppendSegment. If any argument is null or GetDots fails, the node is not
        /// changed.
        /// </summary>
        private void ConvertCoord(Transformation tran, MapLayer layer, SketchNode skNode)
        {
            if (null != tran && null != layer && null != skNode)
            {
                List<Dots> listDots = null;
                NodeType nodeType = NodeType.NT_UNKN;
                if (skNode.GetDots(out listDots, out nodeType))
                {
                    if (null != listDots)
                    {
                        skNode.ClearDots();
                        SRefData sRefData = layer.GetSrefInfo();
                        foreach (Dots dots in listDots)
                        {
                            Dots3D tmpDots3D = new Dots3D();
                            for (int i = 0; i < dots.Count; i++)
                            {
                                Dot srcDot = dots.GetItem(i);
                                Dot dstDot = CoordinateTran.MpToLp(tran, sRefData, srcDot);
                                if (null != dstDot)
                                    tmpDots3D.Append(dstDot.X, dstDot.Y, 0);
                            }
                            skNode.AppendDots(tmpDots3D);
                            skNode.AppendSegment();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies only the first discretized segment of srsNode into tgtNode as one dot list. If
        /// srsNode has no segments or an empty first one, an empty list is still appended to
        /// tgtNode.
        /// </summary>
        private void DisperseNode(SketchNode srsNode, SketchNode tgtNode)
        {
            List<List<Dot3D>> tmpListDots = new List<List<Dot3D>>();
            NodeType tmpNodeType = NodeType.NT_PLL;

            List<Dot3D> lst = new List<Dot3D>();
            List<Dots3D> listDots;
            srsNode.GetDiscretizationDots(out listDots, out tmpNodeType);

            if (null != listDots && listDots.Count > 0 && listDots[0].Count > 0)
            {
                for (int i = 0; i < listDots[0].Count; i++)
                    lst.Add(listDots[0].GetItem(i));
            }
            tmpListDots.Add(lst);

            foreach (List<Dot3D> item in tmpListDots)
            {
                tgtNode.AppendDots(item);
            }
        }

        #region 工具响应

        /// <summary>
        /// Clears highlights and sets the cross cursor, then makes sure a tool and sketch node
        /// exist before starting the tool, so drawing resumes after reactivation.
        /// </summary>
        private void InputLin_Active(object sender, ToolEventArgs e)
        {
            StressMapItem.ClearStress(mapControl);

            this.mapControl.Cursor = Cursors.Cross;
            if (null == iaTool || null == skNode)
                CreateIATool();
            if (null != iaTool)
                iaTool.Start();
        }
        /// <summary>
        /// Pauses instead of cancelling, so the line drawn so far survives while another tool is
        /// active.
        /// </summary>
        private void InputLin_Unactive(object sender, ToolEventArgs e)
        {
            this.mapControl.Cursor = Cursors.Default;
            if (null != iaTool)
                iaTool.Pause();
        }
        /// <summary>
        /// Cancels the tool and deletes the sketch node; the next activation or left click then
        /// builds a new node and tool through CreateIATool.
        /// </summary>
        private void InputLin_Cancel(object sender, ToolEventArgs e)
        {
            if (null != iaTool)
                iaTool.Cancel();

            if (null != skNode)
            {
                skNode.ClearDots();
                this.SketchList.DeleteNode(skNode);
                skNode = null;
            }

            isFirst = false;
        }

        private void InputLin_PreRefresh(object sender, ToolEventArgs e)
        {

        }
        /// <summary>
        /// Passes the refresh on so the interaction tool can redraw the sketch after the map is
        /// repainted.
        /// </summary>
        private void InputLin_PostRefresh(object sender, ToolEventArgs e)
        {
            if (null != iaTool)
                iaTool.PostRefresh();
        }

        /// <summary>
        /// The single link from a finished IALine line to saving.
        /// </summary>
        private void iaTool_Finish(object sender, ToolEventArgs e)
        {
            SaveNode();
        }


        /// <summary>
        /// The menu is handled by the interaction tool; 0 is returned when there is none.
        /// </summary>
        public override int OnContextMenu(int X, int Y)
        {
            if (null != iaTool)
                return iaTool.OnContextMenu(X, Y);
            else
                return 0;
        }

        /// <summary>
        /// Handles configured hot keys by replaying mouse presses through this tool's own handlers,
        /// then passes every key on to iaTool. After that it may scroll the view to the last
        /// vertex.
        /// </summary>
        public override int OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            int ret = 0;

            // Set for the whole method so the replayed OnMouseDown calls skip their tip updates.
            outUse = true;

            HotKeyHelp hotKeyHelp = new HotKeyHelp(mapControl.HotKeyManage);
            if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.AccurateInput, e))
            {
                MapLayer layer = GetAcitveLayer(EditLayerType.EL_TYP_REG);
                double xMp = 0;
                double yMp = 0;
                SRefData sRefData = null != layer ? layer.GetSrefInfo() as SRefData : null;
                // Uses the cursor's current map position as the starting value of the coordinate
                // dialog.
                CoordinateTran.WpToMp(transformation, sRefData, this.pointMove.X, this.pointMove.Y, ref xMp, ref yMp);

                InputLocationForm frm = new InputLocationForm(xMp, yMp);
                if (DialogResult.OK == frm.ShowDialog())
                {
                    // The typed map point is turned into window pixels and clicked there, so
                    // IALine adds a vertex the usual way.
                    Dot realDot = CoordinateTran.MpToWp(transformation, sRefData, new Dot(frm.X, frm.Y));
                    this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)realDot.X, (int)realDot.Y, 120));
                    this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)realDot.X, (int)realDot.Y, 120));

                    #region 保证最后一节点为点击位置

                    List<Dots3D> tmpDotsList;
                    NodeType tmpNodeType;
                    skNode.GetDots(out tmpDotsList, out tmpNodeType);
                    if (null != tmpDotsList && tmpDotsList.Count > 0)
                    {
                        // Index of the last dot in the last segment; deleting it and appending the
                        // typed coordinates replaces the vertex placed at rounded pixel values
                        // with the exact typed values. For example, a typed X of 100.37 that
                        // rounded to a pixel lands slightly off, and is then replaced by 100.37
                        // itself.
                        int deletePos = tmpDotsList[tmpDotsList.Count - 1].Count - 1;
                        skNode.DeleteDot(deletePos, deletePos);
                    }

                    Dot tmpDot = new Dot(frm.X, frm.Y);
                    skNode.AppendDot(new Dot3D(tmpDot.X, tmpDot.Y, 0));

                    #endregion

                    if (null != tipMessage)
                    {
                        tipMessage.Process(MouseButtons.Left);
                        hasClicked = true;
                    }
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Cancel, e))
            {
                // Cancel empties the sketch, then replays a right click at the cursor and resets
                // isFirst.
                if (null != skNode)
                    this.skNode.ClearDots();
                this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));
                this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));

                isFirst = false;

                if (true == hasClicked && null != tipMessage)
                {
                    tipMessage.Process(MouseButtons.Right);
                    hasClicked = false;
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Exit, e))
            {
                if (null != skNode)
                    this.skNode.ClearDots();
                // Exit does the same as cancel and also removes this tool from the control.
                this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));
                this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));

                isFirst = false;
                this.mapControl.SetBasTool(null);
                this.mapControl.Cursor = Cursors.Default;
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.AlterParam, e))
            {
                // Opens the default graphic parameter dialog for lines.
                EditDefGraphParam.ShowGraphParam(mapControl, GeomType.GEOM_LIN , true);
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Finish, e))
            {
                // Finish replays a right click at the cursor; the sketch keeps its dots.
                this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));
                this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));

                if (true == hasClicked && null != tipMessage)
                {
                    tipMessage.Process(MouseButtons.Right);
                    hasClicked = false;
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Seal, e))
            {
                // Closing needs more than two dots in the first segment. The layer here is the top
                // line layer, not the region layer used elsewhere.
                if (null != skNode)
                {
                    MapLayer layer = GetAcitveLayer(EditLayerType.EL_TYP_LIN);
                    List<Dots3D> listDots;
                    NodeType nodeType;
                    skNode.GetDots(out listDots, out nodeType);
                    if (listDots.Count > 0 && listDots[0].Count > 2)
                    {
                        // When CloseLine returns false, the closure is done by hand: a left click
                        // at the first vertex, converted to window pixels, then ReSetLastDot, then
                        // a right click to finish.
                        if (!CommMethods.CloseLine(skNode))
                        {
                            Dot3D s = listDots[0].GetItem(0);
                            Dot c = new Dot(s.X, s.Y);
                            c = CoordinateTran.MpToWp(transformation, layer != null ? layer.GetSrefInfo() as SRefData : null, c);

                            bool enableSnaptor = false;
                            // The first call disables snapping and gives back a state value, which
                            // the call after the replayed clicks passes back in; this keeps the
                            // closing click from snapping elsewhere.
                            CommMethods.EnableSnaptor(mapControl, enableSnaptor, out enableSnaptor);

                            this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(c.X),
                                Convert.ToInt32(c.Y), 120));
                            this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(c.X),
                                Convert.ToInt32(c.Y), 120));

                            CommMethods.ReSetLastDot(skNode);

                            this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(c.X),
                                Convert.ToInt32(c.Y), 120));
                            this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(c.X),
                                Convert.ToInt32(c.Y), 120));

                            CommMethods.EnableSnaptor(mapControl, enableSnaptor, out enableSnaptor);
                        }
                    }

                    if (true == hasClicked && null != tipMessage)
                    {
                        tipMessage.Process(MouseButtons.Right);
                        hasClicked = false;
                    }
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.FinishAndQuit, e))
            {
                // Finishes the line with a right click, then leaves the tool.
                this.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));
                this.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, this.pointMove.X, this.pointMove.Y, 120));
                this.mapControl.SetBasTool(null);
                this.mapControl.Cursor = Cursors.Default;
            }

            if (null != iaTool)
            {
                // Every key, handled above or not, is passed on to the interaction tool.
                ret = iaTool.OnKeyDown(sender, new KeyEventArgs(e.KeyData));

                if (null != skNode)
                {
                    List<Dots> listDots;
                    NodeType nodeType;
                    skNode.GetDots(out listDots, out nodeType);
                    if (null != listDots && listDots.Count > 0)
                    {
                        MapLayer layer = GetAcitveLayer(EditLayerType.EL_TYP_LIN);
                        SRefData sRefData = null != layer ? layer.GetSrefInfo() as SRefData : null;

                        Dots dots = listDots[0];
                        Dot pointMp = null;
                        if (null != dots && dots.Count > 0)
                        {
                            // The last vertex of the first segment, converted to device and window
                            // coordinates.
                            pointMp = dots.GetItem(dots.Count - 1);
                            if (null != pointMp)
                            {
                                Dot pointDp = CoordinateTran.LpToDp(transformation, sRefData, pointMp);
                                Dot pointWp = CoordinateTran.LpToWp(transformation, sRefData, pointMp);

                                int belongTo = this.mapControl.ViewWidth;
                                int belongTo2 = this.mapControl.ViewHeight;
                                Point point = new Point();
                                // When that vertex sits on the view edge as tested by
                                // InputPointOnEdge and the key is F8 or F9, the view jumps to the
                                // vertex and a mouse move is replayed at the cursor.
                                if (1 == CommMethods.InputPointOnEdge((int)pointWp.X, (int)pointWp.Y, belongTo, belongTo2, ref point))
                                {
                                    if (Keys.F8 == e.KeyData || Keys.F9 == e.KeyData)
                                    {
                                        mapControl.JumpTo(pointDp);
                                        MouseEventArgs eRe = new MouseEventArgs(MouseButtons.Left, 1, this.pointMove.X, this.pointMove.Y, e.KeyValue);
                                        iaTool.OnMouseMove(sender, eRe);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reset so that real mouse presses drive the tips again.
            outUse = false;
            return ret;
        }
        public override int OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (null != iaTool)
                return iaTool.OnKeyUp(sender, e);
            else
                return 0;
        }
        /// <summary>
        /// Double clicks are ignored.
        /// </summary>
        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            return 0;
        }
        /// <summary>
        /// Left presses make sure a tool exists and add vertices; right presses go to iaTool only
        /// when both iaTool and SketchList exist, and the hot-key finish paths rely on this route.
        /// </summary>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            int ret = 0;

            MapLayer layer = GetAcitveLayer(EditLayerType.EL_TYP_REG);
            // Stores whether this press is a right-button press.
            this.isRightButtonDown = e.Button == MouseButtons.Right ? true : false;
            if (e.Button == MouseButtons.Left)
            {
                this.mapControl.Cursor = Cursors.Cross;
                if (null == iaTool || null == skNode)
                    CreateIATool();
                if (null != iaTool)
                {
                    SRefData sRefData = null != layer ? layer.GetSrefInfo() as SRefData : null;
                    int belongTo = this.mapControl.ViewWidth;
                    int belongTo2 = this.mapControl.ViewHeight;
                    Point point = new Point();
                    // When the press is on the view edge, the view jumps to the clicked spot and
                    // the press is replayed at the adjusted point as move then down. A move at the
                    // original location follows so the rubber band follows the cursor.
                    if (1 == CommMethods.InputPointOnEdge(e.X, e.Y, belongTo, belongTo2, ref point))
                    {
                        Dot dpDot = CoordinateTran.WpToDp(transformation, sRefData, e.X, e.Y);
                        mapControl.JumpTo(dpDot);
                        MouseEventArgs eRe = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
                        iaTool.OnMouseMove(sender, eRe);
                        ret = iaTool.OnMouseDown(sender, eRe);
                        iaTool.OnMouseMove(sender, e);
                    }
                    else
                    {
                        ret = iaTool.OnMouseDown(sender, e);
                    }

                    // Only the first left press of a sketch is kept in pointDown.
                    if (!this.isFirst)
                    {
                        this.isFirst = true;
                        this.pointDown = e.Location;
                    }
                }

                // Replayed presses from OnKeyDown skip this because outUse is set.
                if (false == outUse && null != tipMessage)
                {
                    tipMessage.Process(MouseButtons.Left);
                    hasClicked = true;
                }
            }
            else if (e.Button == MouseButtons.Right && null != iaTool)
            {
                if (null != SketchList)
                {
                    ret = iaTool.OnMouseDown(sender, e);

                    if (false == outUse && null != tipMessage)
                    {
                        tipMessage.Process(MouseButtons.Right);
                        hasClicked = false;
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Records the cursor for the hot-key handlers before forwarding the move.
        /// </summary>
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            int ret = 0;

            this.pointMove = e.Location;

            if (null != this.iaTool)
                ret = this.iaTool.OnMouseMove(sender, e);

            return ret;
        }
        /// <summary>
        /// Mouse release is only forwarded; vertex handling happens on press.
        /// </summary>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (null != iaTool)
                return iaTool.OnMouseUp(sender, e);
            else
                return 0;
        }
        /// <summary>
        /// Wheel events are ignored by this tool.
        /// </summary>
        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// Move, Rotate and Zoom requests are refused by returning false.
        /// </summary>
        public override bool Move(int x, int y)
        {
            return false;
        }

        public override bool Rotate(int x, int y, double angle)
        {
            return false;
        }

        public override bool Zoom(double scale)
        {
            return false;
        }

        /// <summary>
        /// Always reports subtype 0.
        /// </summary>
        public override int SubType
        {
            get { return 0; }
        }
        #endregion
    }
}
