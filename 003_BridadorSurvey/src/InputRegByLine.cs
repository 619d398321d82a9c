/*
 * Lets the user digitize a polygon region on a map control by sketching one kind of shape, fixed
 * by linType. The shape can be a polyline, smooth line, rectangle, circle, arc, ellipse,
 * parallelogram or a snapped multi-point line, and the result is stored as a region in the first
 * editable region layer of the active map. Activation builds a sketch node (skNode) and a matching
 * interactive helper (iaTool) through CreateIATool, and mouse and key events are checked here
 * before being forwarded to that helper. When the helper raises Finish, SaveNode closes the ring,
 * discretizes it, converts it to layer coordinates, appends the polygon with default attributes,
 * raises InputEnded and opens attribute editing. Hotkeys open coordinate-entry dialogs that build
 * the shape directly, or simulate right clicks to finish, cancel or leave the tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;

using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;

using MapGIS.Core.LicUtility;
using MapGIS.GISControl.IATool;

using Bridador.BaseOper;
using MapGIS.Desktop.UI.Controls;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Derives from SketchTool, whose SketchList owns the sketch nodes created and deleted here.
    /// One instance serves one shape kind, chosen at construction and reported through SubType.
    /// </summary>
    public class InputRegByLine : SketchTool
    {
        #region 私有属性变量
        //地图控件。
        public MapControl mapControl;
        /// <summary>
        /// Converts between window pixels and map coordinates for every click, snap and redraw.
        /// PreTransInfo sets its source spatial reference from the active region layer each time
        /// the tool is activated.
        /// </summary>
        MapGIS.GeoMap.Transformation transformation = null;
        //绘制工具/
        private IABasTool iaTool;
        //是否进入编辑属性
        private bool isEditProperty = false;
        /// <summary>
        /// Kept on the tool rather than on the node so that SetAngle can push the setting onto
        /// every new sketch node that CreateIATool or ClearDraft makes.
        /// </summary>
        private bool isAngle = false;
        private double angle = 0;
        /// <summary>
        /// Updated on every OnMouseDown. IsValidity lets a point that lands on the last vertex's
        /// pixel pass while this is true, so a right click on the last vertex can still finish the
        /// shape.
        /// </summary>
        private bool isRightButtonDown = false;
        /// <summary>
        /// True until the first left click of a shape records dotFirst. SaveNode and the cancel
        /// hotkey set it back so the next click starts a new shape.
        /// </summary>
        bool isFirstPntFlg = true;
        /// <summary>
        /// First vertex of the current shape in map coordinates. A right click validates the
        /// closing segment against it, and smooth lines have it appended after the helper handles
        /// the right click.
        /// </summary>
        Dot dotFirst = new Dot();
        /// <summary>
        /// Last mouse position in window pixels, stored by OnMouseMove. Hotkeys use it to seed
        /// coordinate dialogs and as the position of the right clicks they simulate.
        /// </summary>
        Point pointMove = new Point();
        /// <summary>
        /// Current sketch node. When it is null, CreateIATool builds a new node and helper.
        /// ClearDraft and the Cancel event set it back to null.
        /// </summary>
        public SketchNode skNode = null;
        /// <summary>
        /// Pixel margin from the client-area edges, read only by InputPointOnEdge.
        /// </summary>
        int TOLERANCE = 30;
        #endregion

        /// <summary>
        /// Chooses the helper class and node type in CreateIATool, the dialog opened by the
        /// accurate-input hotkey, and the branch of checks in IsValidity and OnMouseDown.
        /// </summary>
        MapGIS.MapEditor.LinType linType = MapGIS.MapEditor.LinType.LinType_Line;
        /// <summary>
        /// Snapped intersection points in map coordinates for IntersectionMultiNode mode. They
        /// replace the sketch's vertices when the shape is saved. Duplicates are refused through
        /// InLinkDots, and the list is emptied on save, cancel, exit and ClearDraft.
        /// </summary>
        Dots linkDots = new Dots();
        #region 函数事件
        /// <summary>
        /// Takes the shape kind up front. A null transformation falls back to the control's own
        /// transformation when a control is given. No helper or node exists yet; they are built
        /// when the tool becomes active.
        /// </summary>
        public InputRegByLine(MapControl control, MapGIS.GeoMap.Transformation transformation, MapGIS.MapEditor.LinType linType)
            : base(control)
        {
            mapControl = control;
            this.transformation = transformation;
            if (this.transformation == null&&mapControl!=null)
                this.transformation = mapControl.Transformation;
            this.linType = linType;
            // Active builds and starts the helper, Unactive pauses it, Cancel discards the sketch
            // and PostRefresh redraws the sketch after each map refresh.
            Active += new ToolEventHandler(InputReg_Active);
            Unactive += new ToolEventHandler(InputReg_Unactive);
            Cancel += new ToolEventHandler(InputReg_Cancel);
            PreRefresh += new ToolEventHandler(InputReg_PreRefresh);
            PostRefresh += new ToolEventHandler(InputReg_PostRefresh);

            // The tip message is keyed by the numeric value of linType and is started with
            // Process(false) before any click.
            tipMessage = new MapGIS.MapEditor.Plugin.RegTipMessage((int)linType, control);
            tipMessage.Process(false);
        }
        /// <summary>
        /// Receives Process(Left) for each accepted vertex click and Process(Right) when a shape is
        /// finished or dropped.
        /// </summary>
        MapGIS.MapEditor.Plugin.RegTipMessage tipMessage = null;
        /// <summary>
        /// True after a left-click notice has been sent to tipMessage. The right-button and cancel
        /// paths only send their notice while this is set, then clear it, so notices stay paired.
        /// </summary>
        bool hasClicked = false;
        #region 扩展事件
        /// <summary>
        /// 结束输入，输入结果为Finished
        /// </summary>
        public event MapGIS.MapEditor.InputFinishedEventHandler InputFinished;
        /// <summary>
        /// 开始输入时触发
        /// </summary>
        public event EventHandler InputStarted;
        /// <summary>
        /// 新对象
        /// </summary>
        public event MapGIS.MapEditor.InputEndedEventHandler InputEnded;
        /// <summary>
        /// 取消输入
        /// </summary>
        public event MapGIS.MapEditor.InputCanceledEventHandler InputCanceled;

        #endregion
        #endregion
        #region 函数方法

        /// <summary>
        /// Stores the angle state and value, then applies them to the current node if there is one.
        /// Without a node only the fields change, and the next CreateIATool or SaveNode call
        /// applies them.
        /// </summary>
        public void SetAngle(bool isAngle, double angle)
        {
            this.isAngle = isAngle;
            this.angle = angle;
            if (skNode != null)
            {
                skNode.SetDaoAngleState(this.isAngle);
                skNode.SetDaoAngleRadius(this.angle);
            }
        }

        [Obsolete("this member has been discarded.")]
        public void SetEditProperty(bool editProperty)
        {
            this.isEditProperty = editProperty;
        }

        /// <summary>
        /// Reads the environment's default region info together with its default record, then
        /// writes back gInfo with that same record. The default graphic parameters change while the
        /// default attribute values stay as they were. A null gInfo leaves everything unchanged.
        /// </summary>
        public void SetGeoInfo(GeomInfo gInfo)
        {
            if (gInfo != null)
            {
                RegInfo geo = new RegInfo();
                Record rd = new Record();
                // GetDefObjInfo takes a GeomInfo by reference, so the RegInfo is passed through a
                // base-typed variable that the call can fill.
                GeomInfo gId = geo as GeomInfo;
                mapControl.GisEnvironment.GetDefObjInfo(ref gId, ref rd);
                mapControl.GisEnvironment.SetDefObjInfo(gInfo, rd);
            }
        }

        /// <summary>
        /// Returns at once while a sketch node exists, so an in-progress shape is never replaced.
        /// Otherwise it disposes any old helper and reads the edit parameters. It then creates a
        /// node of the NodeType that matches linType and a helper bound to that node. Several kinds
        /// (parallelogram, tangent line, vertical rectangle) sketch on a plain NODE_LINE. A linType
        /// not listed in the switch leaves both skNode and iaTool null.
        /// </summary>
        private void CreateIATool()
        {
            if (skNode != null)
                return;
            if (iaTool != null)
            {
                iaTool.Dispose();
                iaTool = null;
            }
            NodeType nodeType = NodeType.NODE_LINE;

            MapGIS.GeoMap.EditUtility.EditDefParam editParam = new MapGIS.GeoMap.EditUtility.EditDefParam();
            mapControl.GisEnvironment.GetEditParam(ref editParam);

            switch (linType)
            {
                case MapGIS.MapEditor.LinType.LinType_ExtRect:
                    {
                        nodeType = NodeType.NODE_RECT;
                        // With no SketchList the node is null, yet the helper is still created and
                        // bound to that null node.
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IARect(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_Circle:
                    {
                        nodeType = NodeType.NODE_CIRCLE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IACircle(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_SmoothLine:
                    {
                        nodeType = NodeType.NODE_LINE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        // The smooth-line helper takes the edit parameters' reduce rate, the same
                        // rate applied to the node after the switch.
                        iaTool = new IASmoothLine(mapControl, skNode, true, editParam.ReduceRate, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_Line:
                case MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode:
                    {
                        nodeType = NodeType.NODE_LINE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        // Only the straight-line and multi-node kinds reset linkDots here, because
                        // only they collect snapped link points.
                        linkDots = new Dots();
                        iaTool = new IALine(mapControl, skNode, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_Three_Dot_Arc:
                    {
                        nodeType = NodeType.NODE_THREE_DOT_ARC;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAArc(mapControl, skNode, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_Ellipse:
                    {
                        nodeType = NodeType.NODE_ELLIPSE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAEllipse(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_Parallelogram:
                    {
                        nodeType = NodeType.NODE_LINE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAParallelogram(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_BoundaryIntersectArc:
                    {
                        nodeType = NodeType.NODE_THREE_DOT_CURVE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAThreeDotArc(mapControl, skNode, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_BoundaryIntersectInEllipse:
                    {
                        nodeType = NodeType.NODE_ELLIPSE_IN_THREE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAThreeDotCircleIn(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_BoundaryIntersectOutEllipse:
                    {
                        nodeType = NodeType.NODE_ELLIPSE_OUT_THREE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAThreeDotCircleOut(mapControl, skNode, true, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_TangentLine:
                    {
                        nodeType = NodeType.NODE_LINE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAVerticalLine(mapControl, skNode, true, transformation, SketchList, true);
                        break;
                    }
                case MapGIS.MapEditor.LinType.LinType_VerticIntsectRect:
                    {
                        nodeType = NodeType.NODE_LINE;
                        skNode = SketchList == null ? null : SketchList.CreateNode(nodeType);
                        iaTool = new IAVerticIntsectRect(mapControl, skNode, true, transformation, SketchList, true);
                        break;
                    }
            }
            // Every new node gets the reduce rate from the current edit parameters, whatever shape
            // it holds.
            if (skNode != null)
                skNode.SetReduceRate(editParam.ReduceRate);

            if (iaTool != null)
            {
                // Clears any highlighted map items before the helper starts drawing. Finish is
                // subscribed on each new helper object, and it leads to SaveNode when the shape is
                // completed.
                MapGIS.Desktop.UI.Controls.StressMapItem.ClearStress(mapControl);

                iaTool.Start();
                iaTool.Finish += new ToolEventHandler(iaTool_Finish);
            }
            // Reapplies the stored angle settings, because the node created above does not carry
            // them yet.
            SetAngle(isAngle, angle);
        }

        /// <summary>
        /// 保存图形对象
        /// </summary>
        private void SaveNode()
        {
            // Closes the sketch by appending its first vertex when first and last differ. If a
            // region layer is editable, it then saves the polygon inside one undo step. If no
            // region layer is editable, ClearDraft discards the sketch and prepares a fresh node.
            // If SketchList, the control, its history or its active map is missing, nothing is
            // saved and the sketch stays. Example: vertices (0,0),(10,0),(10,10) become
            // (0,0),(10,0),(10,10),(0,0).
            List<Dots> dotlist;
            NodeType type;
            skNode.GetDots(out dotlist, out type);
            if (dotlist != null && dotlist.Count > 0)
            {
                Dots d = dotlist[0];
                if (d.Count > 0)
                {
                    Dot dFist = d.GetItem(0); Dot dLast = d.GetItem(d.Count - 1);
                    if (!(dFist.X == dLast.X && dFist.Y == dLast.Y))
                    {
                        // The closing vertex also goes into linkDots, so that in multi-node mode
                        // the vertex list rebuilt from linkDots below is closed as well.
                        linkDots.Append(dFist);
                        skNode.AppendDot(new Dot3D(dFist.X, dFist.Y, 0));
                    }
                }
            }

            if (SketchList != null && mapControl != null && mapControl.EditHistory != null && mapControl.ActiveMap != null)
            {
                // The polygon goes to the first editable region layer of the active map.
                MapGIS.GeoMap.MapLayer layer = GetAcitveLayer(EditLayerType.EditLayer_Region);
                if (layer != null)
                {
                    // Start and the End call further down bracket the save in one undo step named
                    // by this tool's ToString. The device environment of the active map is
                    // recorded in it.
                    mapControl.EditHistory.Start(this.ToString());
                    mapControl.EditHistory.AppendDevEnv(mapControl.ActiveMap.Handle);
                    SetAngle(isAngle, angle);

                    // In multi-node mode the helper's vertices are thrown away and rebuilt from
                    // the exact snapped map points kept in linkDots.
                    if (linType == MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode)
                    {
                        skNode.ClearDots();
                        for (int i = 0; i < linkDots.Count; i++)
                        {
                            Dot dotItem = linkDots.GetItem(i);
                            skNode.AppendDot(new Dot3D(dotItem.X, dotItem.Y, 0));
                        }
                    }

                    // A temporary NODE_LINE receives the discretized, closed form of the sketch,
                    // so arcs, circles and ellipses become plain point rings. skNode itself is not
                    // altered by DisperseNode.
                    SketchNode node = SketchList.CreateNode(NodeType.NODE_LINE);
                    DisperseNode(skNode, node);
                    long[] idPaste = null;
                    dotlist = null;
                    type = NodeType.NODE_UNKNOW;
                    node.GetDots(out dotlist, out type);
                    // The ring is saved only if every part has at least four points, which is a
                    // closed triangle. Otherwise the shape is dropped, though the undo step and
                    // the cleanup below still run.
                    if (IsValidDots(dotlist, type))
                    {
                        // Coordinates are rewritten into the layer's reference before saving.
                        // skNode is cleared first so the drawn sketch vanishes once the region
                        // exists.
                        ConvertCoord(transformation, layer, node);
                        skNode.ClearDots();
                        SaveToLayer(node, layer, out idPaste);

                        //触发新值事件
                        if (InputEnded != null && idPaste != null && idPaste.Length != 0)
                            InputEnded(this, new MapGIS.MapEditor.InputEndedEventArgs(layer,
                                idPaste[0]));
                    }
                    // The temporary node is removed from SketchList whether or not the save
                    // succeeded. The sketch and link points are also cleared so the next shape
                    // starts empty.
                    SketchList.DeleteNode(node);
                    skNode.ClearDots();
                    linkDots.Clear();

                    //添加新对象后，自动刷新并绘制编辑符号
                    if (mapControl.TryRefresh() <= 0)
                    {
                        if (idPaste != null)
                        {
                            MapGIS.Desktop.UI.Controls.TransParam mssDef =
                                OperTransformation.SetSourceSRef(transformation, layer);

                            foreach (long id in idPaste)
                                EditXORDraw.DrawElem(mapControl.Display, layer, id,
                                    EditDrawMode.EditDraw_Style, true);

                            OperTransformation.ResumeSourceSRef(mssDef);
                            if (iaTool != null)
                                iaTool.PostRefresh();
                        }
                    }

                    mapControl.EditHistory.End();
                    // Opens attribute editing for the new objects in the layer, after the undo
                    // step is closed.
                    MapGIS.MapEditor.CommMethods.EditProperty(mapControl, layer, idPaste);
                    // Lets the next left click record a fresh dotFirst and raise InputStarted
                    // again.
                    isFirstPntFlg = true;
                }
                else
                    ClearDraft();
            }
        }

        /// <summary>
        /// 将新建的图形对象保存到矢量图层中
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="layer"></param>
        /// <param name="idListOut"></param>
        /// <returns></returns>
        private bool SaveToLayer(SketchNode skNode, MapGIS.GeoMap.MapLayer layer, out long[] idListOut)
        {
            // Builds a polygon from the node's first part and requires the layer's data to be a
            // vector class. It then fills an attribute record and appends the polygon through
            // DrawRegOper. Returns false, leaving idListOut null, when the node or layer is
            // missing, the polygon cannot be built, the data is not vector, or the append fails.
            // On success idListOut holds every ID that AppendReg reported.
            idListOut = null;
            if (skNode == null || layer == null)
                return false;
            GeoPolygon geoPolygon = Lin2Poly(skNode);
            if (geoPolygon == null)
            {
                DebugTool.yDebugStr("所画折线无法构区");
                return false;
            }
            IBasCls data = layer.GetData();
            if (!(data is IVectorCls))
                return false;

            IVectorCls vect = data as IVectorCls;
            if (vect == null)
                return false;

            // The record always uses the layer's fields. Template values are copied only into
            // fields whose names exist in the layer. Example: template fields A and B, layer
            // fields B and C, so only B's value is copied and C stays empty.
            FormatInfo formatInfoForTemp = DrawRegOper.GetFormatInfo(mapControl);
            Record rd = new Record(); rd.Fields = vect.Fields;
            GeomInfo geo = null;
            if (formatInfoForTemp != null)
            {
                for (int j = 0; j < formatInfoForTemp.Record.Fields.Count; j++)
                {
                    Object value = formatInfoForTemp.Record.get_FldVal(j);
                    string fldName = formatInfoForTemp.Record.Fields[j].FieldName;
                    int nFldIndex = rd.Fields.IndexOf(fldName);
                    if (nFldIndex >= 0)
                    {
                        rd.set_FldVal(nFldIndex, value);
                    }
                }
                geo = formatInfoForTemp.GeoInfo;
            }
            else
            {
                // Without a template, defaults come from the environment of the control returned
                // by the global accessor rather than from mapControl. If the default record has no
                // fields, the layer's fields are put back. If that accessor gives null, geo stays
                // null and the record has only empty layer fields.
                MapGIS.GISControl.MapControl malibuMapCtrl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
                if (malibuMapCtrl != null)
                {
                    geo = new RegInfo();
                    malibuMapCtrl.GisEnvironment.GetDefObjInfo(ref geo, ref rd);
                    if (rd.Fields.Count == 0)
                    {
                        rd.Fields = vect.Fields;
                    }
                }
            }
            List<long> lstNewID = new List<long>();
            // AppendReg fills lstNewID with the IDs of the appended objects. A false return
            // discards them, and the method reports failure.
            if (!DrawRegOper.AppendReg(layer, geoPolygon, rd, geo, mapControl, lstNewID))
            {
                DebugTool.yDebugStr("添加失败");
                return false;
            }
            idListOut = lstNewID.ToArray();
            return true;
        }

        /// <summary>
        /// 转为多边形（取第一段线）
        /// </summary>
        /// <param name="skNode"></param>
        /// <returns></returns>
        private GeoPolygon Lin2Poly(SketchNode skNode)
        {
            // Uses only the first part of the node. It copies each X,Y into a single ring with Z
            // set to 0, so other parts and original Z values are dropped. Returns null when the
            // node is null, GetDots fails, or the first part has no points.
            if (skNode == null)
            {
                return null;
            }

            List<Dots> pntListAll = new List<Dots>();
            NodeType nodeType = NodeType.NODE_UNKNOW;

            if (!skNode.GetDots(out pntListAll, out nodeType))
            {
                return null;
            }

            if (pntListAll == null || pntListAll.Count <= 0)
            {
                return null;
            }
            MapGIS.GeoObjects.Geometry.Dots t = pntListAll[0];
            int iCount = t.Count;
            if (iCount <= 0)
            {
                return null;
            }
            GeoPolygon g = new GeoPolygon();
            Dots3D points = new Dots3D();
            for (int i = 0; i < iCount; i++)
            {
                Dot dTemp = t.GetItem(i);
                points.Append(new Dot3D(dTemp.X, dTemp.Y, 0.0));
            }
            g.Dots = new Dots3D[] { points };
            return g;
        }

        /// <summary>
        /// 获取活动编辑图层
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private MapGIS.GeoMap.MapLayer GetAcitveLayer(EditLayerType dataType)
        {
            // Returns the first layer of the requested type that the active map reports as
            // editable, in the order GetEditLayer gives. Returns null when there is no control, no
            // active map or no such layer.
            MapGIS.GeoMap.MapLayer pLayer = null;
            MapGIS.GeoMap.Map map = null;
            if (mapControl != null)
            {
                map = mapControl.ActiveMap;
                if (map != null)
                {
                    List<MapGIS.GeoMap.MapLayer> ltLayer = map.GetEditLayer(dataType, SelectLayerControl.Editable);

                    if (ltLayer != null && ltLayer.Count > 0)
                        pLayer = ltLayer[0];
                }
            }
            return pLayer;
        }

        /// <summary>
        /// 预绘制前信息
        /// </summary>
        /// <param name="dataType"></param>
        private void PreTransInfo(EditLayerType dataType)
        {
            // Makes window/map conversions use the active layer's spatial reference. Without a
            // layer the transformation keeps its previous source reference.
            MapGIS.GeoMap.MapLayer layer = GetAcitveLayer(dataType);
            if (layer != null)
                transformation.SetSourceSRef(layer.GetSrefInfo());
        }

        /// <summary>
        /// 是否已经被用作连接点
        /// </summary>
        /// <param name="dt"></param>
        bool InLinkDots(Dot dt)
        {
            // Compares with exact floating-point equality of X and Y. A null dot or an empty list
            // gives false. Example: with (5,5) stored, (5,5) is found and (5,5.0000001) is not.
            bool retResult = false;
            if (dt != null)
            {
                for (int i = 0; i < linkDots.Count; i++)
                {
                    Dot dTemp = linkDots.GetItem(i);
                    if (dt.X == dTemp.X && dt.Y == dTemp.Y)
                    {
                        retResult = true;
                        break;
                    }
                }
            }
            return retResult;
        }
        /// <summary>
        /// 所有画的线是否符合条件
        /// </summary>
        /// <param name="dots"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool IsValidDots(List<Dots> dots, NodeType type)
        {
            // Only NODE_LINE results are checked: every part must have four or more points. A null
            // or empty list, or any other node type, counts as valid. Example: a closed triangle
            // with 4 points passes, while two points plus the closing point (3) fail.
            bool valid = true;
            if (dots != null && dots.Count > 0 && type == NodeType.NODE_LINE)
            {
                foreach (Dots d in dots)
                    if (d.Count < 4)
                    {
                        valid = false;
                        break;
                    }
            }
            return valid;
        }

        /// <summary>
        /// 转换坐标
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="layer"></param>
        /// <param name="skNode"></param>
        private void ConvertCoord(MapGIS.GeoMap.Transformation tran, MapGIS.GeoMap.MapLayer layer,
            SketchNode skNode)
        {
            // Does nothing unless transformation, layer and node are all given and GetDots
            // succeeds. The node is cleared and rebuilt part by part from points converted by
            // MpToLp with the layer's reference. Points that convert to null are skipped.
            // AppendSegment after each part keeps the parts separate.
            if (tran != null && layer != null && skNode != null)
            {
                List<Dots> dotlist = null;
                NodeType type = NodeType.NODE_UNKNOW;
                if (skNode.GetDots(out dotlist, out type))
                {
                    if (dotlist != null)
                    {
                        skNode.ClearDots();
                        SRefData sRef = layer.GetSrefInfo();
                        foreach (MapGIS.GeoObjects.Geometry.Dots d in dotlist)
                        {
                            Dots3D pnts = new Dots3D();
                            for (int i = 0; i < d.Count; i++)
                            {
                                MapGIS.GeoObjects.Geometry.Dot dt = d.GetItem(i);
                                //小平面到大平面坐标
                                dt = CoordinateTran.MpToLp(tran, sRef, dt);
                                if (dt != null)
                                    pnts.Append(dt.X, dt.Y, 0);
                            }
                            skNode.AppendDots(pnts);
                            skNode.AppendSegment();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Discretizes the source node and copies only its first part into the target as one closed
        /// ring. Both arc kinds get their start point appended so the arc closes back on itself.
        /// The later check then sees first equal to last and adds nothing more. Example: a
        /// rectangle discretized as (0,0),(4,0),(4,2),(0,2) is closed with (0,0). If the source has
        /// no points, an empty part is appended.
        /// </summary>
        private void DisperseNode(SketchNode srsNode, SketchNode tgtNode)
        {
            List<List<Dot3D>> snaptorPntsList = new List<List<Dot3D>>();

            NodeType tmType = NodeType.NODE_LINE;
            List<Dot3D> snaptorPnts = new List<Dot3D>();
            List<MapGIS.GeoObjects.Geometry.Dots3D> dotlist = new
                List<MapGIS.GeoObjects.Geometry.Dots3D>();
            srsNode.GetDiscretizationDots(out dotlist, out tmType);

            if (dotlist != null && dotlist.Count > 0 && dotlist[0].Count > 0)
            {
                for (int i = 0; i < dotlist[0].Count; i++)
                    snaptorPnts.Add(dotlist[0].GetItem(i));

                if (linType == MapGIS.MapEditor.LinType.LinType_BoundaryIntersectArc ||
                    linType == MapGIS.MapEditor.LinType.LinType_Three_Dot_Arc)
                {
                    snaptorPnts.Add(dotlist[0].GetItem(0));
                }
            }
            snaptorPntsList.Add(snaptorPnts);

            if (snaptorPnts.Count > 0)
            {
                Dot3D firstD = snaptorPnts[0]; Dot3D endD = snaptorPnts[snaptorPnts.Count - 1];
                if (!(firstD.X == endD.X && firstD.Y == endD.Y))
                    snaptorPnts.Add(firstD);
            }
            foreach (List<Dot3D> pnts in snaptorPntsList)
            {
                tgtNode.AppendDots(pnts);
            }
        }

        /// <summary>
        /// 清除当前草绘Node
        /// </summary>
        private void ClearDraft()
        {
            // Clears, disposes and nulls the node, so the early return in CreateIATool no longer
            // applies. CreateIATool then builds a new node and helper. Requires skNode to be
            // non-null on entry.
            skNode.ClearDots();
            linkDots.Clear();

            skNode.Dispose();
            skNode = null;
            CreateIATool();
        }
        #endregion

        #region IABasTool事件

        /// <summary>
        /// Clears highlights, shows a cross cursor and syncs the spatial reference with the active
        /// region layer. It builds the helper and node if either is missing, then starts the helper
        /// so a paused shape resumes.
        /// </summary>
        private void InputReg_Active(object sender, ToolEventArgs e)
        {
            MapGIS.Desktop.UI.Controls.StressMapItem.ClearStress(mapControl);

            mapControl.Cursor = Cursors.Cross;
            PreTransInfo(EditLayerType.EditLayer_Region);

            if (iaTool == null || skNode == null)
                CreateIATool();
            if (iaTool != null)
                iaTool.Start();
        }

        /// <summary>
        /// Pausing keeps the node and its vertices, so reactivating the tool continues the same
        /// shape.
        /// </summary>
        private void InputReg_Unactive(object sender, ToolEventArgs e)
        {
            mapControl.Cursor = Cursors.Default;
            if (iaTool != null)
                iaTool.Pause();
        }

        /// <summary>
        /// Cancels the helper and removes the unfinished node from SketchList. The helper object is
        /// kept, and the null node makes the next activation call CreateIATool for a fresh pair.
        /// </summary>
        private void InputReg_Cancel(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.Cancel();
            if (skNode != null)
            {
                skNode.ClearDots();
                linkDots.Clear();

                SketchList.DeleteNode(skNode);
                skNode = null;
            }
        }

        private void InputReg_PreRefresh(object sender, ToolEventArgs e)
        {
        }

        /// <summary>
        /// The helper redraws its sketch after every map refresh, since a refresh repaints the map
        /// underneath it.
        /// </summary>
        private void InputReg_PostRefresh(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.PostRefresh();
        }

        /// <summary>
        /// The helper raises Finish when it completes a shape. Apart from the dialog branches in
        /// OnKeyDown, this is how a drawn shape reaches SaveNode.
        /// </summary>
        private void iaTool_Finish(object sender, ToolEventArgs e)
        {
            SaveNode();
        }
        /// <summary>
        /// Set true for the duration of OnKeyDown, so the simulated mouse events it sends do not
        /// raise their own tip notices. The dialog branches reset it before returning.
        /// </summary>
        bool outUse = false;
        /// <summary>
        /// When InputFinished has subscribers, the context menu is replaced by raising
        /// InputFinished with false and returning 1. Otherwise the helper decides, and 0 is
        /// returned when there is no helper.
        /// </summary>
        public override int OnContextMenu(int X, int Y)
        {
            if (InputFinished != null)
            {
                InputFinished(this, new MapGIS.MapEditor.InputFinishedEventArgs(false));
                return 1;
            }
            else
            {
                if (iaTool != null)
                    return iaTool.OnContextMenu(X, Y);
            }
            return 0;
        }

        /// <summary>
        /// Checks the key against each hotkey group of the control in a fixed order: accurate
        /// input, cancel, exit, parameter edit, finish or seal, finish and quit, step back. Every
        /// key is then also forwarded to the helper, and the helper's result is what the method
        /// returns.
        /// </summary>
        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            int value = 0;
            outUse = true;

            MapGIS.MapEditor.HotKeyHelp help = new MapGIS.MapEditor.HotKeyHelp(mapControl.HotKeyManage);
            if (help.IsHotKey(help.InputEditGroup.AccurateInput, e))//坐标输入
            {
                // Coordinate entry is not offered for tangent lines or multi-node lines, whose
                // points depend on perpendicular adjustment or snapping.
                if (linType != MapGIS.MapEditor.LinType.LinType_TangentLine &&
                    linType != MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode)
                {
                    MapGIS.GeoMap.MapLayer layer = GetAcitveLayer(EditLayerType.EditLayer_Region);
                    SRefData refData = layer != null ? layer.GetSrefInfo() : null;
                    double xMP = 0, yMP = 0;
                    // The last mouse position is converted to map coordinates and pre-fills the
                    // dialog.
                    CoordinateTran.WpToMp(transformation, refData, pointMove.X, pointMove.Y, ref xMP, ref yMP);

                    if (linType == MapGIS.MapEditor.LinType.LinType_ExtRect)//矩形框
                    {
                        MapGIS.MapEditor.InputRectLocationForm formLocation = new MapGIS.MapEditor.InputRectLocationForm(xMP, yMP);
                        if (DialogResult.OK == formLocation.ShowDialog())
                        {
                            if (skNode != null)
                                skNode.ClearDots();
                            if (linkDots != null)
                                linkDots.Clear();

                            GeoRect rect = new GeoRect();
                            // Normalizes the two entered corners. Example: Dot1 (10,5) and Dot2
                            // (2,8) give the lower-left corner (2,5) and the upper-right corner
                            // (10,8).
                            double minX = formLocation.Dot1.X > formLocation.Dot2.X ? formLocation.Dot2.X : formLocation.Dot1.X;
                            double minY = formLocation.Dot1.Y < formLocation.Dot2.Y ? formLocation.Dot1.Y : formLocation.Dot2.Y;
                            double maxX = formLocation.Dot1.X > formLocation.Dot2.X ? formLocation.Dot1.X : formLocation.Dot2.X;
                            double maxY = formLocation.Dot1.Y < formLocation.Dot2.Y ? formLocation.Dot2.Y : formLocation.Dot1.Y;
                            rect.SetLBDot(new Dot(minX, minY)); rect.SetRTDot(new Dot(maxX, maxY));
                            // The analytic shape set on the node is discretized by SaveNode
                            // through DisperseNode. ClearDraft then replaces the node so the next
                            // shape starts from nothing.
                            skNode.SetAnlyarc(rect);
                            SaveNode();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                // Tells the tip message that the shape ended, just as a finishing
                                // right click would.
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else if (linType == MapGIS.MapEditor.LinType.LinType_Three_Dot_Arc)//圆心弧
                    {
                        MapGIS.MapEditor.ArcCenterForm formArc = new MapGIS.MapEditor.ArcCenterForm(xMP, yMP);
                        if (DialogResult.OK == formArc.ShowDialog())
                        {
                            if (skNode != null)
                                skNode.ClearDots();

                            // The arc comes wholly from the dialog's centre, radius and start and
                            // end angles. DisperseNode later closes the arc back to its start
                            // point.
                            GeoArc arc = new GeoArc();
                            arc.Angle0 = formArc.StartAngle;
                            arc.Angle1 = formArc.EndAngle;
                            arc.Radius = formArc.Radius;
                            arc.SetCenter(formArc.CenterDot);
                            skNode.SetAnlyarc(arc);
                            SaveNode();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else if (linType == MapGIS.MapEditor.LinType.LinType_Circle)//圆形
                    {
                        MapGIS.MapEditor.InputCircleCenterForm formCircle =
                            new MapGIS.MapEditor.InputCircleCenterForm(xMP, yMP);
                        if (DialogResult.OK == formCircle.ShowDialog())
                        {
                            if (skNode != null)
                                skNode.ClearDots();

                            // The circle's centre and radius come from the dialog. The seed point
                            // only pre-fills the dialog.
                            GeoCir cir = new GeoCir();
                            cir.Radius = formCircle.R;
                            cir.SetCenter(new Dot(formCircle.X, formCircle.Y));
                            skNode.SetAnlyarc(cir);
                            SaveNode();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else if (linType == MapGIS.MapEditor.LinType.LinType_Ellipse)//椭圆
                    {
                        MapGIS.MapEditor.AnalyEllipForm formEllipse =
                            new MapGIS.MapEditor.AnalyEllipForm(xMP, yMP);
                        if (DialogResult.OK == formEllipse.ShowDialog())
                        {
                            if (skNode != null)
                                skNode.ClearDots();
                            // Builds the ellipse from the dialog's centre, two radii and angle,
                            // then saves it like the other analytic shapes.
                            GeoEllipse ellipse = new GeoEllipse();
                            ellipse.Angle = formEllipse.Angle;
                            ellipse.Ra = formEllipse.Ra;
                            ellipse.Rb = formEllipse.Rb;
                            ellipse.SetCenter(new Dot(formEllipse.X, formEllipse.Y));
                            skNode.SetAnlyarc(ellipse);
                            SaveNode();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else if (linType == MapGIS.MapEditor.LinType.LinType_Parallelogram)//平行四边形
                    {
                        MapGIS.MapEditor.InputParalleDotForm formParalleDot
                            = new MapGIS.MapEditor.InputParalleDotForm(xMP, yMP);
                        if (DialogResult.OK == formParalleDot.ShowDialog())
                        {
                            skNode.ClearDots();
                            // Index picks the vertex order: 0 gives 1-2-3-4-1, 1 gives 1-2-4-3-1
                            // and 2 gives 1-4-2-3-1. Each ring repeats Dot1, so all five points
                            // pass the four-point check in IsValidDots.
                            if (formParalleDot.Index == 0)
                            {
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot2.X, formParalleDot.Dot2.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot3.X, formParalleDot.Dot3.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot4.X, formParalleDot.Dot4.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                            }
                            else if (formParalleDot.Index == 1)
                            {
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot2.X, formParalleDot.Dot2.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot4.X, formParalleDot.Dot4.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot3.X, formParalleDot.Dot3.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                            }
                            else if (formParalleDot.Index == 2)
                            {
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot4.X, formParalleDot.Dot4.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot2.X, formParalleDot.Dot2.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot3.X, formParalleDot.Dot3.Y, 0));
                                skNode.AppendDot(new Dot3D(formParalleDot.Dot1.X, formParalleDot.Dot1.Y, 0));
                            }
                            formParalleDot.Dispose();
                            SaveNode();
                            skNode.ClearDots();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else if (linType == MapGIS.MapEditor.LinType.LinType_VerticIntsectRect)//垂直内切矩形
                    {
                        MapGIS.MapEditor.InputVertRectForm formVerticIntsect =
                            new MapGIS.MapEditor.InputVertRectForm(xMP, yMP, 10, 20);
                        if (DialogResult.OK == formVerticIntsect.ShowDialog())
                        {
                            // skNode is replaced by a NODE_RECT1 node here, because a rotated
                            // rectangle is set on it below.
                            skNode = SketchList == null ? null : SketchList.CreateNode(NodeType.NODE_RECT1);
                            if (skNode != null)
                                skNode.ClearDots();

                            GeoRect1 rect1 = new GeoRect1();
                            // The dialog angle is converted from degrees to radians. Example: 30
                            // becomes about 0.5236.
                            rect1.Angle = formVerticIntsect.VerRectAngle * Math.PI / 180; rect1.Height = formVerticIntsect.VerRectHeight;
                            rect1.Width = formVerticIntsect.VerRectWidth;
                            rect1.SetLBDot(new Dot(formVerticIntsect.DotX, formVerticIntsect.DotY));
                            skNode.SetAnlyarc(rect1);
                            SaveNode();
                            ClearDraft();
                            if (tipMessage != null)
                            {
                                tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                                hasClicked = false;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                    else
                    {
                        // For line-like shapes, the entered map point is turned into a pixel and
                        // fed through simulated move, down and up events. The vertex is therefore
                        // added by the normal click path, validity checks included.
                        MapGIS.MapEditor.InputLocationForm formLocation =
                           new MapGIS.MapEditor.InputLocationForm(xMP, yMP);
                        if (formLocation.ShowDialog() == DialogResult.OK)
                        {
                            Dot dtForDisT = CoordinateTran.MpToWp(transformation, refData,
                                new Dot(formLocation.X, formLocation.Y));

                            OnMouseMove(sender, new MouseEventArgs(MouseButtons.None, 1,
                                (int)dtForDisT.X, (int)dtForDisT.Y, 120));
                            OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1,
                                (int)dtForDisT.X, (int)dtForDisT.Y, 120));
                            OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1,
                                (int)dtForDisT.X, (int)dtForDisT.Y, 120));
                            List<Dots3D> pntListAll = null;

                            NodeType nodeType = NodeType.NODE_LINE;
                            skNode.GetDots(out pntListAll, out nodeType);
                            Dot dtTemp;
                            if (pntListAll != null && pntListAll.Count > 0)
                            {
                                // The pixel round trip truncates to whole pixels, so the vertex
                                // just added is removed and the exact typed coordinates are
                                // appended instead. Example: a point landing at pixel
                                // (412.6,233.2) is clicked at (412,233), which maps to a slightly
                                // different map point. DeleteDot with equal bounds removes that
                                // single last point.
                                int index = pntListAll[pntListAll.Count - 1].Count - 1;
                                skNode.DeleteDot(index, index);
                            }

                            dtTemp = new Dot(formLocation.X, formLocation.Y);

                            skNode.AppendDot(new Dot3D(dtTemp.X, dtTemp.Y, 0));
                            if (tipMessage != null)
                            {
                                tipMessage.Process(MouseButtons.Left);
                                hasClicked = true;
                            }
                            outUse = false;
                            value = 1;
                        }
                    }
                }
            }
            else if (help.IsHotKey(help.InputEditGroup.Cancel, e))
            {
                // Empties the sketch and link points but keeps the tool active for a new shape.
                // InputEnded is raised with a null layer and ID 0, then InputCanceled with null
                // arguments.
                skNode.ClearDots();
                linkDots.Clear();
                isFirstPntFlg = true;
                if (hasClicked && tipMessage != null)
                {
                    tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                    hasClicked = false;
                }

                if (InputEnded != null)
                    InputEnded(this, new MapGIS.MapEditor.InputEndedEventArgs(null, 0));
                if (InputCanceled != null)
                    InputCanceled(this, null);
            }
            else if (help.IsHotKey(help.InputEditGroup.Exit, e))
            {
                // Drops the unfinished shape, detaches this tool from the control and raises
                // InputFinished with true.
                skNode.ClearDots();
                linkDots.Clear();
                mapControl.SetBasTool(null);
                mapControl.Cursor = Cursors.Default;
                if (InputFinished != null)
                    InputFinished(this, new MapGIS.MapEditor.InputFinishedEventArgs(true));
            }
            else if (help.IsHotKey(help.InputEditGroup.AlterParam, e))
                MapGIS.MapEditor.EditDefGraphParam.ShowGraphParam(mapControl, GeomType.GeomType_Polygon, true);
            else if (help.IsHotKey(help.InputEditGroup.Finish, e) ||
                help.IsHotKey(help.InputEditGroup.Seal, e))
            {
                // Simulates a right click at the last mouse position, so finishing by key goes
                // through the same validation and helper path as a real right click.
                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1,
                  pointMove.X, pointMove.Y, 120));

                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1,
                  pointMove.X, pointMove.Y, 120));
                if (hasClicked && tipMessage != null)
                {
                    tipMessage.Process(System.Windows.Forms.MouseButtons.Right);
                    hasClicked = false;
                }
            }
            else if (help.IsHotKey(help.InputEditGroup.FinishAndQuit, e))
            {
                // Finishes the shape through a simulated right click, then detaches the tool and
                // raises InputFinished with true.
                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1,
                   pointMove.X, pointMove.Y, 120));

                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1,
                    pointMove.X, pointMove.Y, 120));
                mapControl.SetBasTool(null);
                mapControl.Cursor = Cursors.Default;
                if (InputFinished != null)
                    InputFinished(this, new MapGIS.MapEditor.InputFinishedEventArgs(true));
            }
            else if (help.IsHotKey(help.InputEditGroup.RecedePnt, e))
            {
                // Removes only the last snapped link point. The sketch vertex itself is handled by
                // the helper, which receives every key below.
                if (linkDots.Count > 0)
                {
                    linkDots.Remove(linkDots.Count - 1);
                }
            }
            // Every key reaches the helper after the handling above. Its return value replaces the
            // 1 set by the dialog branches.
            if (iaTool != null)
                value = iaTool.OnKeyDown(sender, new KeyEventArgs(e.KeyData));
            outUse = false;
            return value;
        }

        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            // Clears the highlighted selection on every key release before forwarding the key to
            // the helper.
            MapGIS.Desktop.UI.Controls.StressMapItem.StressSelectSet(mapControl, null, 0);
            if (iaTool != null)
            {
                return iaTool.OnKeyUp(sender, e);
            }
            return 0;
        }
        /// <summary>
        /// Double clicks are not forwarded to the helper and return 0.
        /// </summary>
        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// For a left click it validates the point, records the first point and refuses clicks on
        /// the first vertex in line modes. It then snaps or forwards the click and updates dotFirst
        /// and the tip. For a right click with a helper, it validates the closing segment against
        /// dotFirst before forwarding. Other buttons return 0.
        /// </summary>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            int ret = 0;
            MapGIS.GeoMap.MapLayer layer = GetAcitveLayer(EditLayerType.EditLayer_Region);
            isRightButtonDown = e.Button == MouseButtons.Right;

            if (e.Button == MouseButtons.Left)
            {
                SRefData refData = layer != null ? layer.GetSrefInfo() : null;
                mapControl.Cursor = Cursors.Cross;
                // flag 0 passes window pixels. An invalid point, such as a duplicate or one that
                // makes the line cross itself, ends the click with 0 before the helper sees it.
                if (!IsValidity(layer, 0, false, false, e.X, e.Y))
                    return 0;
                if (isFirstPntFlg)
                {
                    // The raw click position is stored in map coordinates, and InputStarted fires
                    // once per shape.
                    dotFirst = CoordinateTran.WpToMp(transformation, refData, e.Location);
                    isFirstPntFlg = false;
                    if (InputStarted != null)
                        InputStarted(this, new EventArgs());
                }
                Dots dtsTmp = new Dots();
                if (linType == MapGIS.MapEditor.LinType.LinType_Line ||
                    linType == MapGIS.MapEditor.LinType.LinType_SmoothLine ||
                    linType == MapGIS.MapEditor.LinType.LinType_TangentLine ||
                    linType == MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode)
                {
                    if (skNode != null)
                    {
                        List<Dots> listDots;
                        NodeType ntType;
                        skNode.GetDots(out listDots, out ntType);
                        if (listDots != null && listDots.Count > 0)
                            dtsTmp = listDots[0];
                    }
                    // Refuses a click within the snap capture radius of the first vertex's pixel,
                    // or exactly on it. && binds tighter than ||, so the exact-pixel test applies
                    // even with snapping off. Example: first vertex at (100,100), radius 5, click
                    // at (103,104): the distance is 5, so the click is refused.
                    if (dtsTmp.Count > 0)
                    {
                        dotFirst = dtsTmp.GetItem(0);
                        Dot pt1TmpM = CoordinateTran.MpToWp(transformation, refData,
                            new Dot(dotFirst.X, dotFirst.Y));

                        double x = pt1TmpM.X, y = pt1TmpM.Y;
                        SnapDefParam snapDef = new SnapDefParam();
                        mapControl.GisEnvironment.GetSnapParam(ref snapDef);

                        if (snapDef.EnableSnaptor &&
                            Math.Sqrt((x - e.X) * (x - e.X) + (y - e.Y) * (y - e.Y)) <=
                            snapDef.CaptureRadius || ((int)x == e.X && (int)y == e.Y))
                        {
                            return 0;
                        }
                    }
                }

                if (iaTool != null)
                {
                    // In multi-node mode a click is used only if it snaps to a point on at least
                    // one line-geometry layer and that point is not already in linkDots. The point
                    // is recorded exactly and forwarded to the helper at its pixel. Any other
                    // click is ignored and returns 0.
                    if (linType == MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode)
                    {
                        MapGIS.GeoMap.Map map = mapControl.ActiveMap;
                        if (map != null)
                        {
                            MapGIS.GeoMap.EditUtility.SnapDefParam param = new MapGIS.GeoMap.EditUtility.SnapDefParam();
                            mapControl.GisEnvironment.GetSnapParam(ref param);
                            Snaptor snaptor = new Snaptor(map, transformation);
                            // A capture radius below 1 is raised to 1. Example: 0.5 becomes 1.
                            snaptor.SnaptorRadius = param.CaptureRadius < 1 ? 1 : param.CaptureRadius;
                            snaptor.AppendSnapType(Snaptor.SnaptorIntersection | Snaptor.SnaptorNear |
                                Snaptor.SnaptorMiddle | Snaptor.SnaptorEnd | Snaptor.SnaptorHead | Snaptor.SnaptorVertical |
                                Snaptor.SnaptorPartEdge | Snaptor.SnaptorTail);

                            double x = 0, y = 0;
                            CoordinateTran.WpToMp(transformation, refData, e.X, e.Y,
                                ref x, ref y);
                            Dot d = new Dot(x, y);
                            int nst = 0;
                            List<SelectSetItem> subSetList = null;

                            snaptor.StartSnaptor();
                            Dot dotFinal = snaptor.Run(d, null, true, out subSetList, out nst);
                            snaptor.EndSnaptor();
                            snaptor.Dispose();

                            if (dotFinal != null && subSetList != null && subSetList.Count > 0)
                            {
                                bool hasResult = false;
                                foreach (SelectSetItem ss in subSetList)
                                {
                                    SFeatureCls fCls = ss.Layer.GetData() as SFeatureCls;
                                    if (fCls != null && fCls.GeomType == GeomType.GeomType_Line)
                                    {
                                        hasResult = true;
                                        break;
                                    }
                                }

                                if (hasResult && !InLinkDots(dotFinal))
                                {
                                    linkDots.Append(dotFinal);
                                    // The helper receives whole-pixel coordinates, while linkDots
                                    // keeps the exact map point that SaveNode later uses in place
                                    // of the helper's vertices.
                                    dotFinal = CoordinateTran.MpToWp(transformation, refData, dotFinal);

                                    MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks,
                                        (int)dotFinal.X, (int)dotFinal.Y, e.Delta);

                                    ret = iaTool.OnMouseDown(sender, e2);

                                    if (!outUse && tipMessage != null)
                                    {
                                        tipMessage.Process(MouseButtons.Left);
                                        hasClicked = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For plain and smooth lines, SnapTool gives the adjusted click point. If
                        // that point matches an existing vertex within 1e-10, the click is not
                        // forwarded, so no duplicate vertex is added. Other shapes forward every
                        // click that passed the earlier checks.
                        bool isValid = false;
                        if (linType == MapGIS.MapEditor.LinType.LinType_Line ||
                            linType == MapGIS.MapEditor.LinType.LinType_SmoothLine)
                        {
                            MapGIS.GISControl.SnapTool st = new MapGIS.GISControl.SnapTool(mapControl, SketchList);
                            Dot dotAdjust = st.OnMouseDown(sender, e);
                            List<Dots> listDots;
                            NodeType ntType;
                            skNode.GetDots(out listDots, out ntType);
                            if (listDots != null && listDots.Count > 0)
                            {
                                Dots snapDots = listDots[0];
                                if (snapDots != null)
                                {
                                    int ptNum = snapDots.Count;
                                    if (ptNum > 0)
                                    {
                                        for (int i = 0; i < ptNum; i++)
                                        {
                                            Dot dtTemp = snapDots.GetItem(i);
                                            if (dtTemp != null)
                                            {
                                                if (GisMath.DistanceOf2Pnt(dotAdjust.X, dotAdjust.Y, dtTemp.X, dtTemp.Y) < 0.0000000001)
                                                {
                                                    isValid = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            st.Dispose();
                        }
                        if (!isValid)
                            ret = iaTool.OnMouseDown(sender, e);
                    }
                }
                // The node is read again after the helper handled the click. When it now holds
                // exactly one vertex in a line mode, that vertex, possibly snapped, replaces the
                // raw click as dotFirst.
                if (skNode != null)
                {
                    List<Dots> listDots;
                    NodeType ntType;
                    skNode.GetDots(out listDots, out ntType);
                    if (listDots != null && listDots.Count > 0)
                        dtsTmp = listDots[0];
                }
                if (dtsTmp.Count == 1)
                {
                    if (linType == MapGIS.MapEditor.LinType.LinType_Line ||
                        linType == MapGIS.MapEditor.LinType.LinType_SmoothLine ||
                        linType == MapGIS.MapEditor.LinType.LinType_TangentLine ||
                        linType == MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode)
                    {
                        dotFirst = dtsTmp.GetItem(0);
                        isFirstPntFlg = false;
                    }
                }
                // Multi-node mode is skipped here because it sends its tip notice only when a snap
                // is accepted.
                if (!outUse && linType != MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode
                    && tipMessage != null)
                {
                    tipMessage.Process(e.Button);
                    hasClicked = true;
                }
            }
            else if (e.Button == MouseButtons.Right && iaTool != null)
            {
                if (SketchList != null)
                {
                    // flag 1 passes dotFirst as map coordinates and bIsLast is true. The
                    // self-cross test therefore checks the ring closed back to its first vertex,
                    // and the click is refused if that closure crosses the line.
                    if (!IsValidity(layer, 1, true, false, dotFirst.X, dotFirst.Y))
                    {
                        return 0;
                    }
                    ret = iaTool.OnMouseDown(sender, e);
                    // For smooth lines the first point is appended after the helper has handled
                    // the right click, as long as the node still has dots.
                    if (linType == MapGIS.MapEditor.LinType.LinType_SmoothLine)
                    {
                        List<Dots> listDots;
                        NodeType ntType;
                        skNode.GetDots(out listDots, out ntType);
                        if (listDots != null && listDots.Count > 0)
                            skNode.AppendDot(new Dot3D(dotFirst.X, dotFirst.Y, 0));
                    }
                }
                // A right-click notice is sent only after a left-click notice, and hasClicked is
                // cleared so the pair is not repeated.
                if (!outUse && hasClicked && tipMessage != null)
                {
                    tipMessage.Process(e.Button);
                    hasClicked = false;
                }
            }
            return ret;
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            int ret = 0;
            // Stored on every move so that hotkey dialogs and simulated clicks use the latest
            // cursor position.
            pointMove = e.Location;
            if (iaTool != null)
                ret = iaTool.OnMouseMove(sender, e);
            return ret;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (iaTool != null)
            {
                return iaTool.OnMouseUp(sender, e);
            }
            return 0;
        }

        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }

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
        /// Reports the numeric value of linType, the same value passed to the tip message.
        /// </summary>
        public override int SubType
        {
            get
            {
                return (int)linType;
            }
        }

        //***********************************************************//
        bool IsValidity(MapGIS.GeoMap.MapLayer ly, int flag, bool bIsLast, bool bIsKey,
            double X, double Y)
        {
            // Decides whether a candidate point may be added. flag 0 means X,Y are window pixels
            // and flag 1 means map coordinates. bIsLast tests the ring closed back to the start,
            // and bIsKey tests the existing last segment instead of the candidate. Only line,
            // smooth, multi-node and tangent kinds are checked, and only when SketchList has an
            // active node and skNode has points. Everything else counts as valid.
            bool bIsValid = true;
            Dot pt1TmpM = new Dot();
            Dot pt2TmpM = new Dot();
            Dot pt1TmpW = new Dot();
            Dot pt2TmpW = new Dot();

            SRefData refData = ly != null ? ly.GetSrefInfo() : null;

            if (flag == 0) //点到点
            {
                Dot dtBeg = CoordinateTran.WpToMp(transformation, refData, (int)X, (int)Y);
                pt2TmpM.X = dtBeg.X;
                pt2TmpM.Y = dtBeg.Y;
            }
            else //flag==1
            {
                pt2TmpM.X = X;
                pt2TmpM.Y = Y;
            }

            if (SketchList.ActiveNode >= 0)
            {
                if (skNode != null)
                {
                    List<Dots> listDots;
                    NodeType ntType;
                    skNode.GetDots(out listDots, out ntType);
                    if (listDots != null && listDots.Count > 0)
                    {
                        Dots dots0 = listDots[0];
                        int pntNum = dots0.Count;
                        switch (linType)
                        {
                            case MapGIS.MapEditor.LinType.LinType_Line:
                            case MapGIS.MapEditor.LinType.LinType_SmoothLine:
                            case MapGIS.MapEditor.LinType.LinType_IntersectionMultiNode:
                                {
                                    // The candidate's pixel is compared with the last vertex's
                                    // pixel. Identical pixels are refused unless the right button
                                    // is down. With bIsKey the last two vertices are compared
                                    // instead, and fewer than two vertices count as valid.
                                    if (pntNum >= 1)
                                    {
                                        pt1TmpM.X = dots0.GetItem(pntNum - 1).X; pt1TmpM.Y = dots0.GetItem(pntNum - 1).Y;
                                        if (bIsKey)
                                        {
                                            if (pntNum >= 2)
                                            {
                                                pt1TmpM.X = dots0.GetItem(pntNum - 2).X; pt1TmpM.Y = dots0.GetItem(pntNum - 2).Y;
                                                pt2TmpM.X = dots0.GetItem(pntNum - 1).X; pt2TmpM.Y = dots0.GetItem(pntNum - 1).Y;
                                            }
                                            else
                                            {
                                                bIsValid = true;
                                                return bIsValid;
                                            }
                                        }

                                        pt1TmpW = CoordinateTran.MpToWp(transformation, refData,
                                            new Dot(pt1TmpM.X, pt1TmpM.Y));
                                        if (flag == 0)
                                        {
                                            pt2TmpW.X = X; pt2TmpW.Y = Y;
                                        }
                                        else//flag==1
                                        {
                                            pt2TmpW = CoordinateTran.MpToWp(transformation, refData,
                                                new Dot(pt2TmpM.X, pt2TmpM.Y));
                                        }

                                        if (pt1TmpW.X == pt2TmpW.X && pt1TmpW.Y == pt2TmpW.Y && !isRightButtonDown)
                                        {
                                            bIsValid = false;
                                            return bIsValid;
                                        }
                                    }
                                    // With three or more vertices, a copy of the line with the
                                    // candidate appended is tested for self-crossing.
                                    if (pntNum >= 3)
                                    {
                                        Dots dotsTemp = new Dots();
                                        dotsTemp.Append(dots0);
                                        dotsTemp.Append(new Dot());
                                        CrossStruct[] crossStrut = new CrossStruct[dotsTemp.Count];
                                        for (int i = 0; i < dotsTemp.Count; i++)
                                        {
                                            crossStrut[i] = new CrossStruct();
                                        }
                                        if (!bIsKey)
                                        {
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(pt2TmpM.X, pt2TmpM.Y));
                                        }

                                        // The loop covers only the inner vertices, leaving out the
                                        // first vertex and the candidate itself. A candidate
                                        // within 1e-6 of an inner vertex is refused, while landing
                                        // on the first vertex (closing the ring) is allowed.
                                        int lSum = dotsTemp.Count - 1;
                                        for (int i = 1; i < lSum; i++)
                                        {
                                            double dx = Math.Abs(dotsTemp.GetItem(i).X - pt2TmpM.X);
                                            double dy = Math.Abs(dotsTemp.GetItem(i).Y - pt2TmpM.Y);
                                            double sqrtdi = Math.Sqrt(dx * dx + dy * dy);
                                            double dmin = 0.000001;

                                            if (sqrtdi < dmin)
                                            {
                                                bIsValid = false;
                                                return bIsValid;
                                            }
                                        }

                                        if (!bIsLast)
                                        {
                                            double tmpDx, tmpDy;
                                            /*显示用*/
                                            tmpDx = (200 * dotsTemp.GetItem(dotsTemp.Count - 1).X - dotsTemp.GetItem(dotsTemp.Count - 2).X) / 199.0;
                                            tmpDy = (200 * dotsTemp.GetItem(dotsTemp.Count - 1).Y - dotsTemp.GetItem(dotsTemp.Count - 2).Y) / 199.0;
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(tmpDx, tmpDy));
                                        }
                                        else
                                        {
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(dotsTemp.GetItem(0).X, dotsTemp.GetItem(0).Y));
                                        }

                                        // A positive result from ArcSelfCross means the tested
                                        // line crosses itself, and the point is refused.
                                        int result = GisMath.ArcSelfCross(dotsTemp, ref crossStrut);
                                        if (result > 0)
                                        {
                                            bIsValid = false;
                                            return bIsValid;
                                        }
                                    }
                                    break;
                                }
                            case MapGIS.MapEditor.LinType.LinType_TangentLine:
                                {
                                    // For tangent lines the candidate is first moved by
                                    // AdjustDotToRequire, and the moved point is tested for
                                    // crossing instead of the raw one.
                                    if (!bIsLast)
                                    {
                                        double adjX = pt2TmpM.X, adjY = pt2TmpM.Y;
                                        AdjustDotToRequire(ref adjX, ref adjY);
                                        pt2TmpM.X = adjX; pt2TmpM.Y = adjY;
                                    }
                                    if (pntNum >= 3)
                                    {
                                        Dots dotsTemp = new Dots();
                                        dotsTemp.Append(dots0);
                                        dotsTemp.Append(new Dot());
                                        CrossStruct[] crossStrut = new CrossStruct[dotsTemp.Count];
                                        for (int i = 0; i < dotsTemp.Count; i++)
                                        {
                                            crossStrut[i] = new CrossStruct();
                                        }
                                        if (!bIsKey)
                                        {
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(pt2TmpM.X, pt2TmpM.Y));
                                        }
                                        if (!bIsLast)
                                        {
                                            double tmpDx, tmpDy;
                                            /*显示用*/
                                            tmpDx = (200 * dotsTemp.GetItem(dotsTemp.Count - 1).X - dotsTemp.GetItem(dotsTemp.Count - 2).X) / 199.0;
                                            tmpDy = (200 * dotsTemp.GetItem(dotsTemp.Count - 1).Y - dotsTemp.GetItem(dotsTemp.Count - 2).Y) / 199.0;
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(tmpDx, tmpDy));
                                        }
                                        else
                                        {
                                            // When finishing, the tangent-line check keeps the
                                            // adjusted candidate as the last point instead of
                                            // closing to the first vertex.
                                            dotsTemp.SetItem(dotsTemp.Count - 1, new Dot(pt2TmpM.X, pt2TmpM.Y));
                                        }

                                        int result = GisMath.ArcSelfCross(dotsTemp, ref crossStrut);
                                        if (result > 0)
                                        {
                                            bIsValid = false;
                                            return bIsValid;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            return bIsValid;
        }

        /// <summary>
        /// Needs at least two sketch vertices. GetVerDotAsideLine builds a helper point from the
        /// last two vertices, and GetAVectDot combines the last vertex, that point and the
        /// candidate. When GetAVectDot returns a positive value, its result replaces the candidate;
        /// otherwise the candidate is left as it was.
        /// </summary>
        private void AdjustDotToRequire(ref double dx, ref double dy)
        {
            if (skNode != null)
            {
                List<Dots> listDots;
                NodeType ntType;
                skNode.GetDots(out listDots, out ntType);
                if (listDots != null && listDots.Count > 0)
                {
                    Dots curDots = listDots[0];
                    if (curDots.Count > 1)
                    {
                        Dot dt3 = new Dot();
                        if (GetVerDotAsideLine(curDots.GetItem(curDots.Count - 2), curDots.GetItem(curDots.Count - 1), ref dt3) > 0)
                        {
                            Dot rDot1 = new Dot();
                            Dot rDot2 = new Dot();
                            Dot rDot3 = new Dot();

                            rDot1.X = curDots.GetItem(curDots.Count - 1).X;
                            rDot1.Y = curDots.GetItem(curDots.Count - 1).Y;
                            rDot2.X = dt3.X; rDot2.Y = dt3.Y;
                            rDot3.X = dx; rDot3.Y = dy;

                            if (GisMath.GetAVectDot(rDot1, rDot2, rDot3, out rDot3) > 0)
                            {
                                dx = rDot3.X;
                                dy = rDot3.Y;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 and leaves dot3 unchanged when the two points coincide. Otherwise it fills
        /// dot3 and returns 1.
        /// </summary>
        private int GetVerDotAsideLine(Dot dot1, Dot dot2, ref Dot dot3)
        {
            int ret = 0;
            if (dot1.X == dot2.X && dot1.Y == dot2.Y)
                return ret;
            double k = 0;
            // Equal X and zero slope take their own branches, because the slope k would be
            // undefined or -1/k infinite.
            if (dot1.X == dot2.X)
            {
                dot3.X = dot2.Y - dot1.Y;
                dot3.Y = dot2.Y;
                ret = 1;
            }
            else
            {
                k = (dot2.Y - dot1.Y) / (dot2.X - dot1.X);
                if (k == 0)
                {
                    dot3.X = dot2.X;
                    dot3.Y = dot2.X - dot1.X;
                    ret = 1;
                }
                else
                {
                    // dot3 is placed on the line through dot2 with slope -1/k, perpendicular to
                    // dot1-dot2, at dot1's X. Example: dot1 (0,0) and dot2 (2,2) give k 1, k1 -1
                    // and dot3 (0,4).
                    double k1 = -1.0 / k;
                    dot3.X = dot1.X;
                    dot3.Y = k1 * (dot1.X - dot2.X) + dot2.Y;
                    ret = 1;
                }
            }
            return ret;
        }
        //***********************************************************//

        private int InputPointOnEdge(int InX, int InY, ref Point MidPoint)
        {
            // Returns 0 when the point lies more than TOLERANCE pixels from the left and top edges
            // and more than TOLERANCE+20 from the right and bottom. Otherwise it sets MidPoint to
            // the centre of the client area and returns 1. Example: a 0..800 by 0..600 area and
            // the point (10,300) give 1 with MidPoint (400,300).
            Rectangle display = mapControl.ClientRectangle;
            if (InX - display.Left > TOLERANCE && display.Right - InX >
                TOLERANCE + 20 && InY - display.Top > TOLERANCE && display.Bottom - InY >
                TOLERANCE + 20)
                return 0;

            MidPoint.X = (display.Left + display.Right) / 2;
            MidPoint.Y = (display.Top + display.Bottom) / 2;

            return 1;
        }
        #endregion
    }
}
