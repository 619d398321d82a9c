/*
 * Implements an interactive map tool that turns mouse clicks and hot keys into sketch lines of
 * many kinds and saves them as features in the active editable feature layer. The constructor
 * fixes the line type, and CreateIATool builds a matching sketch node (three for the double-line
 * type) and interactive tool. The mouse and key overrides forward events to that tool, sometimes
 * replaying synthetic clicks at snapped or typed coordinates. When the tool raises Finish,
 * SaveNode discretizes and converts the sketch, writes it through the sketch list between
 * EditHistory Start and End, and can then trim or split existing lines met by a double line and
 * insert tracked points into the lines they were captured on. Fields such as isFirst, linkDots,
 * dbLineFirst, dbLineLast and newDotStack carry state between clicks; SaveNode, ClearDraft and the
 * cancel paths reset them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using MapGIS.GeoObjects;
using MapGIS.MapEditor;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GISControl.IATool;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Att;
using MapGIS.MapEditor.Plugin;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Input tool whose behavior depends on linType, fixed at construction: CreateIATool picks the
    /// interactive tool class and sketch node type from it, OnKeyDown picks the input dialog from
    /// it, and SubType reports it as an integer.
    /// </summary>
    public class InputLin2 : SketchTool
    {
        /// <summary>
        /// Signature of doubleLinWidthChange; the argument is the new midDistance after an arrow
        /// key has changed it.
        /// </summary>
        public delegate void DoubleLinWidthChangeHandle(double dWidth);

        /// <summary>
        /// Raised by OnKeyDown after each arrow-key width change of the double-line type, so a host
        /// can mirror the value; SetDBLineParams does not raise it.
        /// </summary>
        public event DoubleLinWidthChangeHandle doubleLinWidthChange;
        #region 变量
        /// <summary>
        /// When false, SaveNode returns at once: nothing is written, the sketch is kept and isFirst
        /// is left as it was.
        /// </summary>
        public bool isSaveNode = true;
        /// <summary>
        /// Interactive tool that receives the forwarded mouse and key events; CreateIATool and
        /// ClearDraft rebuild it and the cancel handler sets it to null.
        /// </summary>
        private IABasTool iaTool = null;
        /// <summary>
        /// 草图
        /// </summary>
        private SketchNode skNode = null;
        /// <summary>
        /// Side nodes of the double-line type, created by CreateIATool only for LtDBLine and
        /// deleted by the cancel handler; in SaveNode the clone of skNode1 is passed to
        /// ProcessDBLine as the left side and the clone of skNode2 as the right.
        /// </summary>
        public SketchNode skNode1 = null;
        public SketchNode skNode2 = null;

        /// <summary>
        /// 连接点集
        /// </summary>
        private Dots linkDots = new Dots();
        /// <summary>
        /// Control this tool draws on and edits through; the constructor stores it and every edit,
        /// snap and coordinate step reads from it.
        /// </summary>
        private MapControl mapControl = null;
        /// <summary>
        /// Transformation between window and map coordinates; the constructor falls back to the
        /// control's own when null is passed in.
        /// </summary>
        private Transformation transformation = null;
        /// <summary>
        /// Angle lock value; SetAngle stores it with isAngle and pushes both to each sketch node.
        /// </summary>
        private double angle = 0;
        /// <summary>
        /// Spacing between the two side lines of the double-line type; ParallelLine is called with
        /// minus and plus half of it, so 4.0 puts each side 2.0 from the center line. Left and Down
        /// keys keep it at 0.1 or more.
        /// </summary>
        private double midDistance = 4.0;
        /// <summary>
        /// Set at the start of OnKeyDown; OnMouseDown skips its tip message update while this is
        /// true, so clicks replayed by hot keys don't advance the tip.
        /// </summary>
        private bool outUse = false;
        /// <summary>
        /// Angle lock flag pushed to the nodes by SetAngle together with angle.
        /// </summary>
        private bool isAngle = false;
        /// <summary>
        /// 是否已经输入了点
        /// </summary>
        private bool isFirst = false;
        /// <summary>
        /// Passed to the double-line tool when it is built; a later SetDBLineParams call changes it
        /// only for tools built afterwards.
        /// </summary>
        private bool isMidLine = false;
        /// <summary>
        /// Guard for Ctrl+right-click sealing: SealTool replays a right press while Ctrl is still
        /// held, and this flag keeps that replayed press from sealing again.
        /// </summary>
        private bool isUpdating = false;
        /// <summary>
        /// Cleared by Ctrl+right-click sealing so that the next OnContextMenu call is swallowed
        /// once; that call sets it back to true.
        /// </summary>
        private bool isAllowMenu = true;
        /// <summary>
        /// Last window position seen by OnMouseMove; hot keys replay clicks there and convert it
        /// into map coordinates as the default point of input dialogs.
        /// </summary>
        private Point pointMove = new Point();
        /// <summary>
        /// Window position of the first point, the snapped position when the snaptor found
        /// something.
        /// </summary>
        private Point pointDown = new Point();
        /// <summary>
        /// Line type chosen at construction; drives the switch in CreateIATool and the branches of
        /// the input handlers.
        /// </summary>
        private LinType linType = LinType.LtStandard;
        /// <summary>
        /// True after a left press advanced the tip message and false once the right-button step
        /// has run, so that step runs once per run of left presses.
        /// </summary>
        private bool hasClicked = false;
        /// <summary>
        /// Tip helper advanced with the left button on each taken point and with the right button
        /// when a line ends.
        /// </summary>
        private LineTipMessage tipMessage = null;

        private bool isEditProperty = false;
        /// <summary>
        /// Existing line features met at the first and at later presses of the double-line type;
        /// selTool_Selected fills them and ProcessDBLine trims or splits them. Resets replace the
        /// objects so layer and oid values can't carry over to the next line.
        /// </summary>
        private DBLinePointInfo dbLineFirst = new DBLinePointInfo();
        private DBLinePointInfo dbLineLast = new DBLinePointInfo();
        /// <summary>
        /// Points captured by F12 onto existing lines that are to be inserted into those lines on
        /// save; F9 pops the latest one and SaveNode empties the stack after inserting.
        /// </summary>
        private Stack<NewDotAdd> newDotStack = new Stack<NewDotAdd>();

        private bool isRightButtonDown = false;

        #region 右键自动追踪
        /// <summary>
        /// One captured point awaiting insertion: the feature and layer it was captured on, its
        /// index in the line being drawn, and the vertex index at which InsertDot places it in the
        /// captured feature.
        /// </summary>
        internal class NewDotAdd
        {
            public long oid;
            public MapLayer mapLayer;
            public int indexOnNewLine;//在新添加要素上的下标
            public int indexOnSnapLine;//在原要素上的下标
            public Dot dot;//附着的点
        }
        #endregion

        /// <summary>
        /// Existing line feature met by a double-line end, plus whether Shift was held at that
        /// press; a null layer with Oid 0 means none was picked, which ProcessDBLine and InOneLine
        /// test for.
        /// </summary>
        internal class DBLinePointInfo
        {
            private bool shift = false;
            private MapLayer layer = null;
            private long oid = 0;

            public DBLinePointInfo()
            {
            }

            public DBLinePointInfo(MapLayer layer, long oid, bool shift)
            {
                this.layer = layer;
                this.oid = oid;
                this.shift = shift;
            }

            public bool Shift
            {
                get { return shift; }
                set { shift = value; }
            }

            public MapLayer Layer
            {
                get { return layer; }
                set { layer = value; }
            }

            public long Oid
            {
                get { return oid; }
                set { oid = value; }
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// 输入状态改变后引发的事件(提示,通知外部状态已经结束)
        /// </summary>
        public event InputFinishedEventHandler InputFinished = null;

        /// <summary>
        /// 输入图元的状态开始事件,提示外面正式准备开始输入图元
        /// </summary>
        public event EventHandler InputStarted = null;
        /// <summary>
        /// 输入图元结束
        /// </summary>
        public event InputEndedEventHandler InputEnded = null;
        /// <summary>
        /// 输入图元取消
        /// </summary>
        public event InputCanceledEventHandler InputCanceled = null;

        #endregion

        #region 构造函数
        /// <summary>
        /// Stores the control, line type and transformation, wires the tool life-cycle events, and
        /// starts the tip message for this line type. The interactive tool itself is not built here
        /// but on activation, in InputLin_Active.
        /// </summary>
        public InputLin2(MapControl control, Transformation transformation, LinType linType)
            : base(control)
        {
            //设置基类变量
            mapControl = control;
            //获得转换,假如外部传给我们的转换为空,
            //则我们使用mapcontrol的转换,几乎所有的优零件,都会使用上述一样的操作
            this.transformation = transformation;
            this.linType = linType;
            // The control's transformation is used only when none is passed and a control exists;
            // otherwise transformation may stay null.
            if (this.transformation == null && mapControl != null)
                this.transformation = mapControl.Transformation;

            #region 声明对iatool的Tool类型的事件
            // Activation builds or restarts the interactive tool, deactivation pauses it, cancel
            // deletes the sketch nodes, and post-refresh lets the tool redraw.
            this.Active += new ToolEventHandler(InputLin_Active);
            this.Unactive += new ToolEventHandler(InputLin_Unactive);
            this.Cancel += new ToolEventHandler(InputLin_Cancel);
            this.PreRefresh += new ToolEventHandler(InputLin_PreRefresh);
            this.PostRefresh += new ToolEventHandler(InputLin_PostRefresh);
            #endregion

            // The tip helper is keyed by the integer value of the line type and advanced by later
            // Process calls with a mouse button.
            tipMessage = new LineTipMessage((int)this.linType, control);
            tipMessage.Process();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Stores the angle lock settings and pushes them to each sketch node that exists, so the
        /// double-line side nodes follow the same constraint as the center line; SaveNode calls
        /// this again before writing.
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
            if (skNode1 != null)
            {
                skNode1.SetDaoAngleState(this.isAngle);
                skNode1.SetDaoAngleRadius(this.angle);
            }
            if (skNode2 != null)
            {
                skNode2.SetDaoAngleState(this.isAngle);
                skNode2.SetDaoAngleRadius(this.angle);
            }
        }

        [Obsolete("this member has been discarded.")]
        public void SetEditProperty(bool editProperty)
        {
            isEditProperty = editProperty;
        }

        /// <summary>
        /// Replaces the environment's default line info while keeping its current default attribute
        /// record: the record is read first and passed back with the new info. A null argument
        /// changes nothing.
        /// </summary>
        public void SetGeoInfo(GeomInfo gInfo)
        {
            if (gInfo != null)
            {
                // A LinInfo is passed through the GeomInfo slot so GetDefObjInfo fills line
                // defaults; only the record it returns is used afterwards.
                LinInfo ginfo1 = new LinInfo();
                Record rec = new Record();
                GeomInfo ginfo = ginfo1;
                mapControl.GisEnvironment.GetDefObjInfo(ref ginfo, ref rec);
                mapControl.GisEnvironment.SetDefObjInfo(gInfo, rec);
            }
        }

        /// <summary>
        /// Sets the double-line spacing and mid-line flag; the spacing reaches the current tool at
        /// once only when that tool is an IADoubleLine2, otherwise it waits for the next
        /// CreateIATool.
        /// </summary>
        public void SetDBLineParams(double distance, bool isMidLine)
        {
            midDistance = distance;
            if (iaTool != null && iaTool is BridadorGISControlClr.IADoubleLine2)
            {
                ((BridadorGISControlClr.IADoubleLine2)iaTool).SetLpLinWidth(midDistance);
            }
            this.isMidLine = isMidLine;
        }
        public static double ReSetAngle(double angle)
        {
            // Reduces the angle to its remainder modulo 360; the C# remainder keeps the sign of
            // the dividend, so 400 gives 40 and -30 gives -30 before the branch below.
            angle = angle % 360;
            if (angle < 0)
                angle = angle + 360;
            else
                angle = angle - 360;
            return angle;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Builds the sketch node(s) and interactive tool for linType. It returns at once while
        /// skNode exists, so a caller wanting a new tool must dispose and null skNode first, as
        /// ClearDraft does. Each case pairs a node type with a tool class; a line type outside the
        /// switch leaves iaTool null and no node is made.
        /// </summary>
        private void CreateIATool()
        {
            if (skNode != null)
                return;
            // A tool left over from a session whose main node was deleted is disposed before its
            // replacement is made.
            if (iaTool != null)
            {
                iaTool.Dispose();
                iaTool = null;
            }

            NodeType nodeType = NodeType.NtSpline;
            EditDefParam defParam = new EditDefParam();
            // ReduceRate from the edit parameters is given to the smooth-line tool and to each
            // node created below.
            mapControl.GisEnvironment.GetEditParam(ref defParam);

            switch (linType)
            {
                //矩形
                case LinType.LtSquare:
                    nodeType = NodeType.NtArc;
                    // When SketchList is null the node is null, and the tool is still constructed
                    // with that null node.
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IARect(mapControl, skNode, false, true, transformation, SketchList, true);
                    break;
                //圆
                case LinType.LtCircle:
                    nodeType = NodeType.NtCircle;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IACircle(mapControl, skNode, false, true, transformation, SketchList, true);
                    break;
                //光滑曲线
                case LinType.LtSmooth:
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IASmoothLine(mapControl, skNode, true, defParam.ReduceRate, transformation, SketchList, true);
                    break;
                //普通线//自动生成连接线
                case LinType.LtStandard:
                case LinType.LtAutoLink2:
                    // Standard and auto-link lines start with an empty link point set; for
                    // auto-link these snapped points later become the saved geometry in SaveNode.
                    linkDots = new Dots();
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IALine(mapControl, skNode, true, transformation, SketchList, true);
                    break;
                //圆弧段输入(包括三个点,圆心点、起始点和终止点)
                case LinType.LtInnerArc:
                    nodeType = NodeType.NtInnerArc;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAArc(mapControl, skNode, true, transformation, SketchList, true);
                    break;
                //解析椭圆
                case LinType.LtEllipse:
                    nodeType = NodeType.NtEllipse;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAEllipse(mapControl, skNode, false, true, transformation, SketchList, true);
                    break;
                //平行四边形
                case LinType.LtParallelogram:
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAParallelogram(mapControl, skNode, false, true, transformation, SketchList, true);
                    break;
                //三点确定圆弧
                case LinType.LtThreeDotArc:
                    nodeType = NodeType.NtOuterArc;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAThreeDotArc(mapControl, skNode, true, transformation, SketchList, true);
                    break;
                //三点确圆(内圆)
                case LinType.LtThreeDotCircleIn:
                    nodeType = NodeType.NtInnerCircle;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAThreeDotCircleIn(mapControl, skNode, true, true, transformation, SketchList, true);
                    break;
                //三点确圆(外圆)
                case LinType.LtThreeDotCircleOut:
                    nodeType = NodeType.NtOuterCircle;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAThreeDotCircleOut(mapControl, skNode, true, true, transformation, SketchList, true);
                    break;
                //垂球线
                case LinType.LtVertLine:
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAVerticalLine(mapControl, skNode, true, transformation, SketchList, true);
                    break;
                //垂直相交矩
                case LinType.LtVertIntsectRect:
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new IAVerticIntsectRect(mapControl, skNode, true, transformation, SketchList, true);
                    break;
                //自动平行线
                case LinType.LtDBLine:
                    // The double-line type needs three nodes, the center line and the two side
                    // lines, all driven by one IADoubleLine2 that also gets the current spacing
                    // and mid-line flag.
                    nodeType = NodeType.NtSpline;
                    skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    skNode1 = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    skNode2 = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
                    iaTool = new BridadorGISControlClr.IADoubleLine2(mapControl, skNode, skNode1, skNode2, midDistance, isMidLine,
                        true, transformation, SketchList, true);
                    break;
            }

            // Only nodes that were created receive the reduce rate; the side nodes stay null for
            // single-line types.
            if (skNode != null)
                skNode.SetReduceRate(defParam.ReduceRate);
            if (skNode1 != null)
                skNode1.SetReduceRate(defParam.ReduceRate);
            if (skNode2 != null)
                skNode2.SetReduceRate(defParam.ReduceRate);


            // Highlights are cleared and the tool started; Finish is then subscribed, and
            // iaTool_Finish saves the sketch whenever the tool reports completion.
            if (iaTool != null)
            {
                StressMapItem.ClearStress(mapControl);
                iaTool.Start();
                iaTool.Finish += new ToolEventHandler(iaTool_Finish);
            }
        }

        /// <summary>
        /// 保存入库
        /// </summary>
        private void SaveNode()
        {
            // Runs when the interactive tool finishes and directly after dialog input in
            // OnKeyDown. When isSaveNode is false it returns before touching anything, including
            // isFirst.
            if (!isSaveNode)
            {
                return;
            }
            // With no sketch list, control, edit history or active map nothing is saved, but
            // isFirst is still cleared at the end.
            if (SketchList != null && mapControl != null && mapControl.EditHistory != null && mapControl.ActiveMap != null)
            {
                // The target is the first editable feature layer; with none, the draft is
                // discarded through ClearDraft instead of being saved.
                MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
                if (mapLayer != null)
                {
                    // Every change below, including deletion of split lines and insertion of
                    // tracked points, happens between this Start and the End call further down.
                    mapControl.EditHistory.Start(this.ToString());
                    mapControl.EditHistory.AppendDevEnv(mapControl.ActiveMap.Handle);
                    SetAngle(isAngle, angle);
                    // For auto-link the drawn line is rebuilt from the snapped link points, so the
                    // saved line passes through those exact map points rather than through clicks
                    // rounded to window pixels.
                    if (linType == LinType.LtAutoLink2)
                    {
                        skNode.ClearDots();
                        for (int i = 0; i < linkDots.Count; i++)
                        {
                            Dot dot = linkDots.GetItem(i);
                            skNode.AppendDot(new Dot3D(dot.X, dot.Y, 0));
                        }
                    }
                    // Each live node is copied into a spline clone through DisperseNode's
                    // discretization, so arcs, circles and ellipses become point lists; only the
                    // clones go through trimming and coordinate conversion.
                    SketchNode nodeClone = SketchList.CreateNode(NodeType.NtSpline);
                    DisperseNode(skNode, nodeClone);
                    SketchNode node1Clone = null;
                    if (skNode1 != null)
                    {
                        node1Clone = SketchList.CreateNode(NodeType.NtSpline);
                        DisperseNode(skNode1, node1Clone);
                    }
                    SketchNode node2Clone = null;
                    if (skNode2 != null)
                    {
                        node2Clone = SketchList.CreateNode(NodeType.NtSpline);
                        DisperseNode(skNode2, node2Clone);
                    }
                    SketchNode sLNode = null;
                    SketchNode sRNode = null;
                    SketchNode eLNode = null;
                    SketchNode eRNode = null;
                    // Trims the three clones to the existing lines picked at the first and last
                    // presses, and may split those lines into new nodes returned through the out
                    // parameters.
                    if (linType == LinType.LtDBLine)
                        ProcessDBLine(node1Clone, node2Clone, nodeClone, out sLNode, out sRNode, out eLNode, out eRNode);
                    var attrInfo = new LinInfo();
                    var attrRecord = new Record();
                    var geomInfo = attrInfo as GeomInfo;
                    // Current default line info and attribute record, used for the new features.
                    mapControl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref attrRecord);

                    // ConvertCoord ignores null nodes, so the side clones can be passed even for
                    // single-line types.
                    ConvertCoord(transformation, mapLayer, nodeClone);
                    ConvertCoord(transformation, mapLayer, node1Clone);
                    ConvertCoord(transformation, mapLayer, node2Clone);
                    // The live nodes and link points are emptied before SaveTo, so at that point
                    // only the clones and any split pieces still hold dots.
                    skNode.ClearDots();
                    linkDots.Clear();
                    if (skNode1 != null)
                        skNode1.ClearDots();
                    if (skNode2 != null)
                        skNode2.ClearDots();
                    long[] oids;
                    // SaveTo writes to mapLayer and returns the ids of the new features;
                    // InputEnded reports only the first of them.
                    SketchList.SaveTo(mapLayer, attrInfo, attrRecord, out oids);
                    if (InputEnded != null && oids != null && oids.Length > 0)
                        InputEnded(this, new InputEndedEventArgs(mapLayer, oids[0]));
                    // The clones and split pieces are removed from the sketch list after saving so
                    // they don't show up in the next sketch.
                    SketchList.DeleteNode(nodeClone);
                    if (node1Clone != null)
                        SketchList.DeleteNode(node1Clone);
                    if (node2Clone != null)
                        SketchList.DeleteNode(node2Clone);
                    if (sLNode != null)
                    {
                        sLNode.ClearDots();
                        SketchList.DeleteNode(sLNode);
                    }
                    if (sRNode != null)
                    {
                        sRNode.ClearDots();
                        SketchList.DeleteNode(sRNode);
                    }
                    if (eLNode != null)
                    {
                        eLNode.ClearDots();
                        SketchList.DeleteNode(eLNode);
                    }
                    if (eRNode != null)
                    {
                        eRNode.ClearDots();
                        SketchList.DeleteNode(eRNode);
                    }
                    // New empty records replace the picks of the finished line so the next double
                    // line starts with no existing line attached.
                    dbLineFirst = new DBLinePointInfo();
                    dbLineLast = new DBLinePointInfo();
                    // When TryRefresh reports nothing refreshed, each new feature is drawn
                    // directly, with the transformation's source reference set to the layer's and
                    // restored afterwards, and the tool then redraws its own graphics.
                    if (mapControl.TryRefresh() <= 0 && oids != null)
                    {
                        TransParam transParam = OperTransformation.SetSourceSRef(transformation, mapLayer);
                        foreach (long oid in oids)
                            MapGIS.GeoMap.EditUtility.EditXORDraw.DrawElem(mapControl.Display, mapLayer, oid, EditDrawMode.EdtdmDraw, true);
                        OperTransformation.ResumeSourceSRef(transParam);
                        if (iaTool != null)
                            iaTool.PostRefresh();
                    }
                    //右键自动追踪
                    if (newDotStack != null && newDotStack.Count > 0)
                    {
                        // Tracked points are grouped by layer, ordered by feature id inside each
                        // layer, ordered by distance inside runs that share an insertion index,
                        // and then inserted into their features.
                        List<List<NewDotAdd>> newDotAddLstLst = SortByMapLayer();
                        if (newDotAddLstLst != null && newDotAddLstLst.Count > 0)
                        {
                            List<List<NewDotAdd>> sortedLstLst = SortByMapLayerAndOid(newDotAddLstLst);
                            if (sortedLstLst != null)
                            {
                                List<List<NewDotAdd>> sortedLstLstLst = SortByDistance(sortedLstLst);
                                if (sortedLstLstLst != null)
                                    InsertDot(sortedLstLstLst);
                            }
                        }
                        newDotStack.Clear();
                    }
                    // Closes the edit-history entry opened above before the property editor is
                    // shown for the new ids.
                    mapControl.EditHistory.End();
                    //编辑属性
                    CommMethods.EditProperty(mapControl, mapLayer, oids);
                }
                else
                    ClearDraft();
            }
            // Cleared on every path that gets past the isSaveNode check, so the next press counts
            // as the first point again.
            isFirst = false;
        }

        /// <summary>
        /// 获取当前激活的图层
        /// </summary>
        /// <param name="dataType">图层类型</param>
        /// <returns>图层</returns>
        private MapLayer GetAcitveLayer(EditLayerType dataType)
        {
            // Takes the first layer GetEditLayer returns for the given type under link-edit layer
            // control; null when there is no control, no active map or no such layer.
            MapLayer mapLayer = null;
            Map map = null;
            if (mapControl != null)
            {
                map = mapControl.ActiveMap;
                if (map != null)
                {
                    List<MapLayer> mps = map.GetEditLayer(dataType, SelectLayerControl.SlcLinkEdit);
                    if (mps != null && mps.Count > 0)
                        mapLayer = mps[0];
                }
            }
            return mapLayer;
        }
        /// <summary>
        /// 坐标转换
        /// 起点与终点
        /// </summary>
        /// <param name="tran">坐标控制器</param>
        /// <param name="layer">当前图层</param>
        /// <param name="skNode">线</param>
        private void ConvertCoord(Transformation tran, MapLayer layer, SketchNode skNode)
        {
            // Converts every dot with CoordinateTran.MpToLp using the layer's reference data and
            // rebuilds the node part by part. Dots whose conversion returns null are dropped, and
            // AppendSegment after each part keeps the parts separate. With a null transformation,
            // layer or node nothing changes.
            if (tran != null && layer != null && skNode != null)
            {
                List<Dots> lstDots = null;
                NodeType nodeType = NodeType.NtUnknown;
                if (skNode.GetDots(out lstDots, out nodeType)) //获取已经加入的点
                {
                    if (lstDots != null)
                    {
                        skNode.ClearDots();
                        SRefData sref = layer.GetSrefInfo();
                        foreach (Dots dts in lstDots)
                        {
                            Dots3D dotsNew = new Dots3D();
                            for (int j = 0; j < dts.Count; j++)
                            {
                                Dot dot = dts.GetItem(j);
                                dot = CoordinateTran.MpToLp(tran, sref, dot);
                                if (dot != null)
                                    dotsNew.Append(dot.X, dot.Y, 0);
                            }
                            skNode.AppendDots(dotsNew);
                            skNode.AppendSegment();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the discretized dots of the source's first part into the target as one list.
        /// Further parts are not copied, and a source with no discretized dots leads to an empty
        /// list being appended.
        /// </summary>
        private void DisperseNode(SketchNode srcSkNode, SketchNode trgSkNode)
        {
            List<List<Dot3D>> lstDots3D = new List<List<Dot3D>>();
            NodeType nType = NodeType.NtSpline;
            List<Dot3D> subLst = new List<Dot3D>();
            List<Dots3D> dts3Ds = new List<Dots3D>();
            srcSkNode.GetDiscretizationDots(out dts3Ds, out nType);
            if (dts3Ds != null && dts3Ds.Count > 0 && dts3Ds[0].Count > 0)
            {
                for (int i = 0; i < dts3Ds[0].Count; i++)
                {
                    subLst.Add(dts3Ds[0].GetItem(i));
                }
            }
            lstDots3D.Add(subLst);
            foreach (List<Dot3D> list in lstDots3D)
                {
                    trgSkNode.AppendDots(list);
                }
        }
        /// <summary>
        /// Exact coordinate equality test against linkDots, used by the auto-link branch to refuse
        /// a snapped point already in the line, such as the same point feature clicked twice. A
        /// null dot gives false.
        /// </summary>
        private bool InLinkDots(Dot dt)
        {
            bool bRet = false;
            if (dt != null)
            {
                for (int i = 0; i < linkDots.Count; i++)
                {
                    Dot dot = linkDots.GetItem(i);
                    if (dt.X == dot.X && dt.Y == dot.Y)
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// Closes an open line by replaying a left click at its first dot and then a right click.
        /// Only the first part is checked: it needs at least three dots and must not already be
        /// closed per CommMethods.CloseLine. For the double-line type both side nodes must also
        /// exist. Snapping is switched off during the replay so the click lands on the start dot
        /// rather than on a nearby feature, and its earlier state is restored afterwards.
        /// </summary>
        private void SealTool(object sender)
        {
            if (skNode != null)
            {
                if (linType == LinType.LtStandard ||
                    linType == LinType.LtSmooth ||
                    linType == LinType.LtDBLine ||
                    linType == LinType.LtAutoLink2 ||
                    linType == LinType.LtVertLine)
                {
                    MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
                    SRefData srd = mapLayer != null ? mapLayer.GetSrefInfo() : null;
                    if (linType == LinType.LtStandard ||
                       linType == LinType.LtSmooth ||
                       linType == LinType.LtAutoLink2 ||
                       linType == LinType.LtVertLine)
                    {
                        List<Dots3D> dts3Ds;
                        NodeType nodeType;
                        skNode.GetDots(out dts3Ds, out nodeType);
                        if (dts3Ds.Count > 0 && dts3Ds[0].Count > 2 && !CommMethods.CloseLine(skNode))
                        {
                            Dot3D st = dts3Ds[0].GetItem(0);
                            Dot p1d = new Dot(st.X, st.Y);
                            // The first dot is in map coordinates and is converted to window
                            // coordinates, since the replayed events go through OnMouseDown like
                            // real presses; Convert.ToInt32 rounds each value to the nearest
                            // pixel.
                            p1d = CoordinateTran.MpToWp(transformation, srd, p1d);
                            bool oldState = false;
                            CommMethods.EnableSnaptor(mapControl, false, out oldState);
                            OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                            OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                            // CommMethods.ReSetLastDot is applied to the main node between the
                            // replayed left and right clicks.
                            CommMethods.ReSetLastDot(skNode);
                            OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                            OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                            CommMethods.EnableSnaptor(mapControl, oldState, out oldState);
                        }
                    }
                    else if (linType == LinType.LtDBLine)
                    {
                        if (skNode1 != null && skNode2 != null)
                        {
                            List<Dots3D> dts3Ds;
                            NodeType nodeType;
                            skNode.GetDots(out dts3Ds, out nodeType);
                            if (dts3Ds.Count > 0 && dts3Ds[0].Count > 2 && !CommMethods.CloseLine(skNode))
                            {
                                Dot3D st = dts3Ds[0].GetItem(0);
                                Dot p1d = new Dot(st.X, st.Y);
                                p1d = CoordinateTran.MpToWp(transformation, srd, p1d);
                                bool oldState = false;
                                CommMethods.EnableSnaptor(mapControl, false, out oldState);
                                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                                // All three nodes get the same step so the side lines stay aligned
                                // with the center line.
                                CommMethods.ReSetLastDot(skNode);
                                CommMethods.ReSetLastDot(skNode1);
                                CommMethods.ReSetLastDot(skNode2);
                                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, Convert.ToInt32(p1d.X), Convert.ToInt32(p1d.Y), 120));
                                CommMethods.EnableSnaptor(mapControl, oldState, out oldState);
                            }
                        }
                    }
                }
                // Ends the tip sequence only when a left press had advanced it.
                if (hasClicked)
                {
                    tipMessage.Process(MouseButtons.Right);
                    hasClicked = false;
                }
            }
        }
        #region 右键自动追踪
        /// <summary>
        /// Returns the feature's geometry only when its type is GeoVarLine; another geometry type,
        /// a null layer or a layer whose data isn't an SFeatureCls gives null.
        /// </summary>
        private GeoVarLine GetGeoVarLine(MapLayer mapLayer, long oid)
        {
            GeoVarLine line = null;
            if (mapLayer != null)
            {
                SFeatureCls fc = mapLayer.GetData() as SFeatureCls;
                if (fc != null)
                {
                    if (fc.GetGeometryType(oid) == GeometryType.GeoVarLine)
                        line = fc.GetGeometry(oid) as GeoVarLine;
                }
            }
            return line;
        }
        /// <summary>
        /// 计算垂直相交点
        /// </summary>
        /// <param name="lastDot">上一个点</param>
        /// <param name="dotMrk">鼠标位置处生成的点,必须落在geoVarLine上</param>
        /// <param name="indexInsert">插入新生成点的索引</param>
        /// <returns></returns>
        private Dot CalVerPnt(GeoVarLine geoVarLine, Dot lastDot, Dot dotMrk, out int indexInsert)
        {
            // Walks the feature's segments and stops at the first one that holds dotMrk within
            // 1e-06 and for which VerticalPtInLine accepts lastDot; GetAVectDot gives the result
            // point, and indexInsert is i + 1 so it goes between vertices i and i + 1. With no
            // last dot, fewer than two vertices or no such segment, the result is null and the
            // index -1.
            Dot retDt = null;
            indexInsert = -1;
            if (lastDot != null)
            {
                Dots dts = geoVarLine.Get2Dots();
                if (dts != null && dts.Count > 1)
                {
                    Dot d1, d2;
                    for (int i = 0; i < dts.Count - 1; i++)
                    {
                        d1 = dts.GetItem(i);
                        d2 = dts.GetItem(i + 1);
                        if (GisMath.DisOfPt2Segment(d1.X, d1.Y, d2.X, d2.Y, dotMrk.X, dotMrk.Y) < 1e-06)
                        {
                            if (GisMath.VerticalPtInLine(d1.X, d1.Y, d2.X, d2.Y, lastDot.X, lastDot.Y))
                            {
                                GisMath.GetAVectDot(d1, d2, lastDot, out retDt);
                                indexInsert = i + 1;
                                break;
                            }
                        }
                    }
                }
            }
            return retDt;
        }
        /// <summary>
        /// 计算线的中点
        /// </summary>
        /// <param name="geoVarLine">点为该线的端点</param>
        /// <param name="dotMrk">鼠标位置处生成的点</param>
        /// <param name="indexInsert">插入新生成点的索引</param>
        /// <returns></returns>
        private Dot CalMidPnt(GeoVarLine geoVarLine, Dot dotMrk, out int indexInsert)
        {
            // Returns the midpoint of the first segment that holds dotMrk within 1e-06. A hit on
            // segment 0 from (0,0) to (4,2) yields (2,1) with insert index 1; no hit gives null
            // and -1.
            Dot retDt = null;
            indexInsert = -1;
            Dots dts = geoVarLine.Get2Dots();
            Dot d1, d2;
            for (int i = 0; i < dts.Count - 1; i++)
            {
                d1 = dts.GetItem(i);
                d2 = dts.GetItem(i + 1);
                if (GisMath.DisOfPt2Segment(d1.X, d1.Y, d2.X, d2.Y, dotMrk.X, dotMrk.Y) < 1e-06)
                {
                    retDt = new Dot((d1.X + d2.X) / 2, (d1.Y + d2.Y) / 2);
                    indexInsert = i + 1;
                    break;
                }
            }
            return retDt;
        }
        /// <summary>
        /// 计算线上的点
        /// </summary>
        /// <param name="geoVarLine">点为该线上的一点</param>
        /// <param name="dotMrk">鼠标位置处生成的点</param>
        /// <param name="indexInsert">插入新生成点的索引</param>
        /// <returns></returns>
        private Dot CalOnLinePnt(GeoVarLine geoVarLine, Dot dotMrk, out int indexInsert)
        {
            // Returns dotMrk itself when it lies on a segment within 1e-06, with the index just
            // after that segment's start vertex, so the snapped point is inserted unchanged.
            indexInsert = -1;
            Dot dt = null;
            Dots dts = geoVarLine.Get2Dots();
            if (dts != null && dts.Count > 1)
            {
                for (int i = 0; i < dts.Count - 1; i++)
                {
                    Dot d1 = dts.GetItem(i);
                    Dot d2 = dts.GetItem(i + 1);
                    if (GisMath.DisOfPt2Segment(d1.X, d1.Y, d2.X, d2.Y, dotMrk.X, dotMrk.Y) < 1e-06)
                    {
                        dt = dotMrk;
                        indexInsert = i + 1;
                        break;
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// 计算指定距离的点
        /// </summary>
        /// <param name="geoVarLine"></param>
        /// <param name="length">相对该条线的距离</param>
        /// <param name="indexInsert">插入新生成点的索引</param>
        /// <returns></returns>
        private Dot CalDisPnt(GeoVarLine geoVarLine, double length, out int indexInsert)
        {
            // Finds the point at the given distance along the line from its first vertex by
            // consuming whole segments. Example: vertices (0,0), (3,0), (3,4) and length 5: the
            // first segment of 3 is consumed, leaving 2 on (3,0)-(3,4), so GetDotByDistance gives
            // the point 2 along it and indexInsert is 2. A length of zero or less, or longer than
            // the line, gives null.
            Dot retDt = null;
            indexInsert = -1;
            double dLen = geoVarLine.CalLength();
            Dots dts = geoVarLine.Get2Dots();
            if (dLen >= length && length > 0)
            {
                double disSec = 0.0;
                Dot dtStart = dts.GetItem(0);
                Dot dtEnd = dts.GetItem(1);
                double dForRetD = length;
                int nForRetI = 1;
                double dx = 0.0, dy = 0.0;
                disSec = GisMath.DistanceOf2Pnt(dtStart.X, dtStart.Y, dtEnd.X, dtEnd.Y);
                // The 1e-10 tolerance keeps a distance that ends exactly on a vertex in the
                // current segment, so the result is that segment's end rather than a step into the
                // next one.
                while (dForRetD > disSec && Math.Abs(dForRetD - disSec) > 1e-10)
                {
                    // dts is consumed from the front as segments are passed, and nForRetI counts
                    // them so the result index refers to the original vertex order.
                    dts.Remove(0);
                    dtStart = dtEnd;
                    if (dts.Count > 1)
                    {
                        dtEnd = dts.GetItem(1);
                        nForRetI++;
                        dForRetD -= disSec;
                        disSec = GisMath.DistanceOf2Pnt(dtStart.X, dtStart.Y, dtEnd.X, dtEnd.Y);
                    }
                    else
                    {
                        break;
                    }
                }
                if (dts.Count > 1)
                {
                    if (GisMath.GetDotByDistance(dtStart.X, dtStart.Y, dtEnd.X, dtEnd.Y, dForRetD, ref dx, ref dy))
                    {
                        dtStart = new Dot(dx, dy);
                        dts.SetItem(0, dtStart);
                        indexInsert = nForRetI;
                        retDt = dtStart;
                    }
                }
            }
            return retDt;
        }
        /// <summary>
        /// 计算指定比例的点
        /// </summary>
        /// <param name="geoVarLine"></param>
        /// <param name="scale">相对该条线的比例</param>
        /// <param name="indexInsert">插入新生成点的索引</param>
        /// <returns></returns>
        private Dot CalScalPnt(GeoVarLine geoVarLine, double scale, out int indexInsert)
        {
            // Converts a ratio of the line length into a distance and defers to CalDisPnt: ratio
            // 0.5 on a line of length 7 asks for 3.5. A ratio of zero or less, or above 1, yields
            // null through CalDisPnt's range check.
            Dot retDt = null;
            double dLen = geoVarLine.CalLength();
            double dForRetD = dLen * scale;
            retDt = CalDisPnt(geoVarLine, dForRetD, out indexInsert);
            return retDt;
        }

        /// <summary>
        /// Returns the last dot of the main node's first part as a 2D dot; null when there is no
        /// node or no part, and a Dot with its default values when the first part is empty.
        /// </summary>
        private Dot GetLastNode()
        {
            Dot dt = null;
            SketchNode node = skNode;
            if (node != null)
            {
                List<Dots3D> dts = new List<Dots3D>();
                NodeType nodeType = NodeType.NtSpline;
                node.GetDots(out dts, out nodeType);
                if (dts != null && dts.Count > 0)
                {
                    dt = new Dot();
                    int temp = dts[0].Count - 1;
                    if (temp >= 0)
                    {
                        Dot3D dot = dts[0].GetItem(temp);
                        if (dot != null)
                        {
                            dt.X = dot.X;
                            dt.Y = dot.Y;
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Replaces the final dot with the given one: it counts the dots across all parts, deletes
        /// the dot at overall index count - 1 and appends the replacement. The retrieved Dots are
        /// disposed once counted, since only the total is used.
        /// </summary>
        private void ReSetLastNode(SketchNode skNode, Dot dot)
        {
            if (skNode != null && dot != null)
            {
                List<Dots> dts = new List<Dots>();
                NodeType nodeType = NodeType.NtUnknown;
                skNode.GetDots(out dts, out nodeType);
                if (dts != null && dts.Count > 0)
                {
                    int tatolCount = 0;
                    foreach (Dots sub in dts)
                    {
                        if (sub != null)
                        {
                            tatolCount += sub.Count;
                            sub.Dispose();
                        }
                    }
                    dts.Clear();
                    if (tatolCount > 0)
                    {
                        skNode.DeleteDot(tatolCount - 1, tatolCount - 1);
                        Dot3D dot3D = new Dot3D(dot.X, dot.Y, 0);
                        skNode.AppendDot(dot3D);
                        dot3D.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts each tracked point into its source feature at indexOnSnapLine. A sketch list
        /// attached to the control's edit history loads the feature, the point is inserted into the
        /// last node of that list, and UpdateTo writes it back after each point.
        /// </summary>
        private void InsertDot(List<List<NewDotAdd>> newDotAddLstLst)
        {
            if (newDotAddLstLst != null && newDotAddLstLst.Count > 0)
            {
                List<SketchNode> skLst = new List<SketchNode>();
                GisSketchList gskList = new GisSketchList();
                gskList.AttachHistory(mapControl.EditHistory);
                for (int i = 0; i < newDotAddLstLst.Count; i++)
                {
                    List<NewDotAdd> subNewDotAddLst = newDotAddLstLst[i];
                    if (subNewDotAddLst != null && subNewDotAddLst.Count > 0)
                    {
                        for (int j = 0; j < subNewDotAddLst.Count; j++)
                        {
                            if (subNewDotAddLst[j] != null)
                            {
                                // The loaded feature is taken as the last node in the list.
                                gskList.LoadFrom(subNewDotAddLst[j].mapLayer, subNewDotAddLst[j].oid, ref skLst);
                                if (gskList != null && gskList.Count > 0)
                                {
                                    SketchNode skNodeTrav = gskList[gskList.Count - 1];
                                    Dot dt = subNewDotAddLst[j].dot;
                                    skNodeTrav.InsertDot(subNewDotAddLst[j].indexOnSnapLine, new Dot3D(dt.X, dt.Y, 0));

                                }
                                gskList.UpdateTo();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups the stacked points by layer handle, with groups in order of first appearance;
        /// copying a Stack lists the most recently pushed point first.
        /// </summary>
        private List<List<NewDotAdd>> SortByMapLayer()//将新建的点集按照图层分类
        {
            List<List<NewDotAdd>> retLstLst = null;
            if (newDotStack != null && newDotStack.Count > 0)
            {
                retLstLst = new List<List<NewDotAdd>>();
                List<long> mapLayerHandleLst = new List<long>();
                List<NewDotAdd> tmpNewDotStackLst = new List<NewDotAdd>(newDotStack);
                for (int i = 0; i < tmpNewDotStackLst.Count; i++)
                {
                    long handle = tmpNewDotStackLst[i].mapLayer.Handle.ToInt64();
                    if (mapLayerHandleLst.Contains(handle))
                    {
                        int index = mapLayerHandleLst.IndexOf(handle);
                        retLstLst[index].Add(tmpNewDotStackLst[i]);
                    }
                    else
                    {
                        List<NewDotAdd> newDotAddLst = new List<NewDotAdd>();
                        newDotAddLst.Add(tmpNewDotStackLst[i]);
                        retLstLst.Add(newDotAddLst);
                        mapLayerHandleLst.Add(handle);
                    }
                }
            }
            return retLstLst;
        }

        /// <summary>
        /// Sorts each layer group by feature id in place and returns the same list, so points of
        /// one feature become adjacent; groups are not split by id.
        /// </summary>
        private List<List<NewDotAdd>> SortByMapLayerAndOid(List<List<NewDotAdd>> originalLstLst)//将每个图层上的点集按照要素编号分类
        {
            List<List<NewDotAdd>> retLstLstLst = null;
            if (originalLstLst != null && originalLstLst.Count > 0)
            {
                retLstLstLst = originalLstLst;
                List<long> mapLayerHandleLst = new List<long>();
                for (int i = 0; i < retLstLstLst.Count; i++)
                {
                    retLstLstLst[i].Sort(new Comparison<NewDotAdd>((a, b) =>
                        {
                            long ret = a.oid - b.oid;
                            if (ret > 0)
                                return 1;
                            else if (ret < 0)
                                return -1;
                            else
                                return 0;
                        }));
                }
            }
            return retLstLstLst;
        }

        /// <summary>
        /// Within each group, finds runs of consecutive points with the same indexOnSnapLine and
        /// reorders each run of two or more by distance, writing the result back in place. Example:
        /// indices 2, 2, 5, 5, 5 form runs [0,2) and [2,5), each sorted on its own; a run of one
        /// point is left alone.
        /// </summary>
        private List<List<NewDotAdd>> SortByDistance(List<List<NewDotAdd>> newDotAddLstLst)//将每一个新生成的点集按照距离排序
        {
            if (newDotAddLstLst != null && newDotAddLstLst.Count > 0)
            {
                for (int i = 0; i < newDotAddLstLst.Count; i++)
                {
                    List<NewDotAdd> subLst = newDotAddLstLst[i];
                    if (subLst != null && subLst.Count > 0)
                    {
                        int start = 0, end = 1;
                        for (; end < subLst.Count; end++)
                        {
                            if (subLst[start].indexOnSnapLine != subLst[end].indexOnSnapLine)
                            {
                                if (end - start > 1)
                                {
                                    List<NewDotAdd> sub1NewDotAddLst = new List<NewDotAdd>();
                                    List<NewDotAdd> sub2NewDotAddLst = new List<NewDotAdd>();
                                    sub1NewDotAddLst = subLst.GetRange(start, end - start);
                                    if (sub1NewDotAddLst != null && sub1NewDotAddLst.Count > 1)
                                        sub2NewDotAddLst = SortByDistance(sub1NewDotAddLst);
                                    if (sub2NewDotAddLst != null && sub2NewDotAddLst.Count > 1)
                                    {
                                        for (int k = 0; k < sub2NewDotAddLst.Count; k++)
                                        {
                                            subLst[k + start] = sub2NewDotAddLst[k];
                                        }
                                    }
                                }
                                // A new run starts at the first point whose index differs from the
                                // run's first point.
                                start = end;
                            }
                        }
                        // The final run is handled here because the loop ends without meeting a
                        // change of index.
                        if (end - start > 1)
                        {
                            List<NewDotAdd> sub1NewDotAddLst = new List<NewDotAdd>();
                            List<NewDotAdd> sub2NewDotAddLst = new List<NewDotAdd>();
                            sub1NewDotAddLst = subLst.GetRange(start, end - start);
                            if (sub1NewDotAddLst != null && sub1NewDotAddLst.Count > 1)
                                sub2NewDotAddLst = SortByDistance(sub1NewDotAddLst);
                            if (sub2NewDotAddLst != null && sub2NewDotAddLst.Count > 1)
                            {
                                for (int k = 0; k < sub2NewDotAddLst.Count; k++)
                                {
                                    subLst[k + start] = sub2NewDotAddLst[k];
                                }
                            }
                        }
                    }
                    newDotAddLstLst[i] = subLst;
                }
            }
            return newDotAddLstLst;
        }

        /// <summary>
        /// Orders points of one run by straight-line distance from a reference vertex: the vertex
        /// of the first point's feature at that point's indexOnNewLine. The list is sorted in place
        /// and returned. If that index is past the feature's vertex count the order is kept; a
        /// feature that can't be read as GeoVarLine or an empty list gives null, and the caller
        /// then keeps the original order.
        /// </summary>
        private List<NewDotAdd> SortByDistance(List<NewDotAdd> newDotAddLst)
        {
            List<NewDotAdd> retLst = null;
            if (newDotAddLst != null && newDotAddLst.Count > 0)
            {
                MapLayer mapLayer = newDotAddLst[0].mapLayer;
                long oid = newDotAddLst[0].oid;
                GeoVarLine geoVarLine = GetGeoVarLine(mapLayer, oid);
                if (geoVarLine != null)
                {
                    Dots lineDots = geoVarLine.Get2Dots();
                    retLst = newDotAddLst;
                    if (lineDots != null && lineDots.Count > retLst[0].indexOnNewLine)
                    {
                        Dot dot = lineDots.GetItem(retLst[0].indexOnNewLine);
                        retLst.Sort(new Comparison<NewDotAdd>((a, b) =>
                        {
                            Dot dotA = a.dot;
                            Dot dotB = b.dot;
                            double disA = Math.Sqrt((dotA.X - dot.X) * (dotA.X - dot.X) + (dotA.Y - dot.Y) * (dotA.Y - dot.Y));
                            double disB = Math.Sqrt((dotB.X - dot.X) * (dotB.X - dot.X) + (dotB.Y - dot.Y) * (dotB.Y - dot.Y));
                            if (disA > disB)
                                return 1;
                            else if (disA < disB)
                                return -1;
                            else
                                return 0;
                        }));
                    }
                }
            }
            return retLst;
        }

        /// <summary>
        /// Builds the record for a captured point. indexOnNewLine is the current dot count of the
        /// main node's first part, the index the point takes once the replayed click appends it:
        /// with 3 dots drawn it is 3. Null when the layer or dot is null or the node has no parts.
        /// </summary>
        private NewDotAdd InitialNode(MapLayer mapLayer, long oid, Dot dot, int position)
        {
            NewDotAdd newDotAdd = null;
            if (mapLayer != null && dot != null)
            {
                List<Dots> dts = new List<Dots>();
                NodeType nodeType = NodeType.NtUnknown;
                skNode.GetDots(out dts, out nodeType);
                if (dts != null && dts.Count > 0)
                {
                    int tempIndex = dts[0].Count;
                    newDotAdd = new NewDotAdd();
                    newDotAdd.indexOnNewLine = tempIndex;
                    newDotAdd.indexOnSnapLine = position;
                    newDotAdd.dot = dot;
                    newDotAdd.mapLayer = mapLayer;
                    newDotAdd.oid = oid;
                }
            }
            return newDotAdd;
        }
        /// <summary>
        /// 清除草图信息
        /// </summary>
        private void ClearDraft()
        {
            // Empties the sketch and the per-line state, then, when a tool exists, cancels,
            // redraws, disposes and rebuilds it together with a new main node. skNode must exist
            // when this is called.
            skNode.ClearDots();
            linkDots.Clear();
            if (skNode1 != null)
                skNode1.ClearDots();
            if (skNode2 != null)
                skNode2.ClearDots();
            dbLineFirst = new DBLinePointInfo();
            dbLineLast = new DBLinePointInfo();
            isFirst = false;

            if (iaTool != null)
            {
                iaTool.Cancel();
                iaTool.PostRefresh();

                iaTool.Dispose();
                iaTool = null;
                // skNode is nulled before CreateIATool, since CreateIATool returns early while a
                // main node exists.
                skNode.Dispose();
                skNode = null;
                CreateIATool();
            }
        }
        #endregion
        #endregion

        #region IATool类型的事件方法
        /// <summary>
        /// Shows the cross cursor, builds the tool when it or the main node is missing, as after a
        /// cancel, and calls Start, which also reaches a tool that deactivation paused.
        /// </summary>
        private void InputLin_Active(object sender, ToolEventArgs e)
        {
            StressMapItem.ClearStress(mapControl);
            mapControl.Cursor = Cursors.Cross;

            if (iaTool == null || skNode == null)
                CreateIATool();

            if (iaTool != null)
                iaTool.Start();
        }
        /// <summary>
        /// Restores the default cursor and pauses the tool without discarding the sketch.
        /// </summary>
        private void InputLin_Unactive(object sender, ToolEventArgs e)
        {
            mapControl.Cursor = Cursors.Default;
            if (iaTool != null)
                iaTool.Pause();
        }
        /// <summary>
        /// Discards the session: cancels the tool, deletes each existing sketch node from the list
        /// and nulls it, and clears per-line state; the next activation rebuilds the tool and
        /// nodes.
        /// </summary>
        private void InputLin_Cancel(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.Cancel();

            linkDots.Clear();
            if (skNode != null)
            {
                skNode.ClearDots();
                SketchList.DeleteNode(skNode);
                skNode = null;
            }
            if (skNode1 != null)
            {
                skNode1.ClearDots();
                SketchList.DeleteNode(skNode1);
                skNode1 = null;
            }
            if (skNode2 != null)
            {
                skNode2.ClearDots();
                SketchList.DeleteNode(skNode2);
                skNode2 = null;
            }
            iaTool = null;
            dbLineFirst = new DBLinePointInfo();
            dbLineLast = new DBLinePointInfo();
            isFirst = false;
        }
        private void InputLin_PreRefresh(object sender, ToolEventArgs e)
        {

        }
        /// <summary>
        /// Lets the tool redraw its own graphics after the map refreshes.
        /// </summary>
        private void InputLin_PostRefresh(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.PostRefresh();
        }

        /// <summary>
        /// The tool signals a completed line here, which saves it through SaveNode.
        /// </summary>
        private void iaTool_Finish(object sender, ToolEventArgs e)
        {
            SaveNode();
        }


        /// <summary>
        /// Three cases: a menu suppressed by Ctrl+right-click sealing is swallowed once; with an
        /// InputFinished handler, a started line is abandoned and the handler told input ended,
        /// while with no started line the tool decides; without a handler the tool decides, and 0
        /// is returned when there is no tool.
        /// </summary>
        public override int OnContextMenu(int X, int Y)
        {
            if (!isAllowMenu)
            {
                isAllowMenu = true;
                return 1;
            }
            else if (InputFinished != null)
            {
                if (isFirst)//若已输入过点
                {
                    if (iaTool != null)
                    {
                        iaTool.Pause();
                    }
                    // InputFinished receives false here, while the Exit and FinishAndQuit hot keys
                    // pass true.
                    InputFinished(this, new InputFinishedEventArgs(false));
                    ClearDraft();
                    isFirst = false;
                }
                else//若未输入过点,则检查是否保存当前
                {
                    if (iaTool != null)
                        return iaTool.OnContextMenu(X, Y);
                }
                return 1;
            }
            else//若没有事件挂接
            {
                if (iaTool != null)
                    return iaTool.OnContextMenu(X, Y);
                else
                    return 0;
            }
        }

        public override int OnKeyDown(Object sender, KeyEventArgs e)
        {
            // n becomes 1 when a hot key is fully handled here; otherwise the key also goes to the
            // tool at the end. outUse is set for the duration so replayed presses skip the tip
            // updates.
            int n = 0;
            outUse = true;
            HotKeyHelp hotKeyHelp = new HotKeyHelp(mapControl.HotKeyManage);
            if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.AccurateInput, e))
            {//精确输入
                MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
                SRefData srd = mapLayer != null ? mapLayer.GetSrefInfo() : null;
                double x = 0;
                double y = 0;
                // Dialog defaults come from the last mouse position converted with WpToMp using
                // the active layer's reference data.
                CoordinateTran.WpToMp(transformation, srd, pointMove.X, pointMove.Y, ref x, ref y);
                if (linType == LinType.LtSquare)
                {
                    InputRectLocationForm inputRectLocationForm = new InputRectLocationForm(x, y);
                    if (inputRectLocationForm.ShowDialog() == DialogResult.OK)
                    {
                        GeoRect rect = new GeoRect();            //生成矩形
                        // Normalizes two opposite corners: for (5,8) and (2,3) it gives left 2,
                        // bottom 3, right 5, top 8.
                        double left = inputRectLocationForm.Dot1.X > inputRectLocationForm.Dot2.X ? inputRectLocationForm.Dot2.X : inputRectLocationForm.Dot1.X;
                        double bottom = inputRectLocationForm.Dot1.Y < inputRectLocationForm.Dot2.Y ? inputRectLocationForm.Dot1.Y : inputRectLocationForm.Dot2.Y;
                        double right = inputRectLocationForm.Dot1.X > inputRectLocationForm.Dot2.X ? inputRectLocationForm.Dot1.X : inputRectLocationForm.Dot2.X;
                        double top = inputRectLocationForm.Dot1.Y < inputRectLocationForm.Dot2.Y ? inputRectLocationForm.Dot2.Y : inputRectLocationForm.Dot1.Y;

                        rect.SetLBDot(new Dot(left, bottom));
                        rect.SetRTDot(new Dot(right, top));
                        skNode.SetAnlyarc(rect);

                        // Dialog input bypasses the interactive tool, so the node is saved
                        // directly and the draft rebuilt, and the tip sequence is ended.
                        SaveNode();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else if (linType == LinType.LtCircle)
                {
                    InputCircleCenterForm centerCircleForm = new InputCircleCenterForm(x, y);
                    if (centerCircleForm.ShowDialog() == DialogResult.OK)
                    {
                        GeoCir circle = new GeoCir();
                        circle.Radius = centerCircleForm.R;
                        circle.SetCenter(new Dot(centerCircleForm.X, centerCircleForm.Y));
                        skNode.SetAnlyarc(circle);
                        SaveNode();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else if (linType == LinType.LtVertLine)
                {
                    // For vertical lines the accurate-input key is consumed without a dialog, n
                    // stays 0 and the key is passed on to the tool.
                    outUse = false;
                }
                else if (linType == LinType.LtVertIntsectRect)
                {
                    // Replaces skNode with a new symbol node for the rotated rectangle; the
                    // dialog's angle is in degrees and becomes radians.
                    InputVertRectForm vertRectForm = new InputVertRectForm(x, y, 10, 20);
                    if (vertRectForm.ShowDialog() == DialogResult.OK)
                    {
                        skNode = (SketchList == null) ? null : SketchList.CreateNode(NodeType.NtSymbol);
                        if (skNode != null)
                            skNode.ClearDots();
                        GeoRect1 rect = new GeoRect1();
                        rect.Angle = vertRectForm.VerRectAngle * Math.PI / 180;
                        rect.Height = vertRectForm.VerRectHeight;
                        rect.Width = vertRectForm.VerRectWidth;
                        rect.SetLBDot(new Dot(vertRectForm.DotX, vertRectForm.DotY));
                        skNode.SetAnlyarc(rect);
                        SaveNode();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else if (linType == LinType.LtEllipse)
                {
                    AnalyEllipForm ellipseForm = new AnalyEllipForm(x, y);
                    if (ellipseForm.ShowDialog() == DialogResult.OK)
                    {
                        GeoEllipse ellipse = new GeoEllipse();
                        // Degrees from the dialog become radians: 90 gives about 1.5708.
                        ellipse.Angle = ellipseForm.Angle * Math.PI / 180;
                        ellipse.Ra = ellipseForm.Ra;
                        ellipse.Rb = ellipseForm.Rb;
                        ellipse.SetCenter(new Dot(ellipseForm.X, ellipseForm.Y));
                        skNode.SetAnlyarc(ellipse);
                        SaveNode();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else if (linType == LinType.LtParallelogram)
                {
                    InputParalleDotForm PalleForm = new InputParalleDotForm(x, y);
                    if (DialogResult.OK == PalleForm.ShowDialog())
                    {
                        skNode.ClearDots();
                        // Index chooses the order in which the four dialog points are joined; each
                        // ring repeats Dot1 at the end to close it.
                        if (PalleForm.Index == 0)
                        {
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot2.X, PalleForm.Dot2.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot3.X, PalleForm.Dot3.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot4.X, PalleForm.Dot4.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                        }
                        else if (PalleForm.Index == 1)
                        {
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot2.X, PalleForm.Dot2.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot4.X, PalleForm.Dot4.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot3.X, PalleForm.Dot3.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                        }
                        else if (PalleForm.Index == 2)
                        {
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot4.X, PalleForm.Dot4.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot2.X, PalleForm.Dot2.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot3.X, PalleForm.Dot3.Y, 0));
                            skNode.AppendDot(new Dot3D(PalleForm.Dot1.X, PalleForm.Dot1.Y, 0));
                        }
                        PalleForm.Dispose();
                        SaveNode();
                        skNode.ClearDots();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else if (linType == LinType.LtInnerArc)
                {
                    ArcCenterForm centerArc = new ArcCenterForm(x, y);
                    if (DialogResult.OK == centerArc.ShowDialog())
                    {
                        if (skNode != null)
                            skNode.ClearDots();
                        GeoArc arc;
                        arc = new GeoArc();
                        // Start and end angles pass through InputLin.ReSetAngle before they are
                        // set on the arc.
                        arc.Angle0 = InputLin.ReSetAngle(centerArc.StartAngle);
                        arc.Angle1 = InputLin.ReSetAngle(centerArc.EndAngle);
                        arc.Radius = centerArc.Radius;
                        arc.SetCenter(centerArc.CenterDot);

                        skNode.SetAnlyarc(arc);
                        SaveNode();
                        ClearDraft();
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Right);
                            hasClicked = false;
                        }
                        outUse = false;
                        n = 1;
                    }
                }
                else
                {
                    // For the remaining types a single typed point is added to the current line
                    // instead of a whole shape.
                    InputLocationForm inputLocationForm = new InputLocationForm(x, y);//定位
                    if (inputLocationForm.ShowDialog() == DialogResult.OK)
                    {
                        // Typed map coordinates are converted to window coordinates and replayed
                        // as move, press and release, so the tool handles them as a normal click.
                        Dot newPnt = CoordinateTran.MpToWp(transformation, srd, new Dot(inputLocationForm.X, inputLocationForm.Y));
                        OnMouseMove(sender, new MouseEventArgs(MouseButtons.None, 1, (int)newPnt.X, (int)newPnt.Y, 120));
                        OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)newPnt.X, (int)newPnt.Y, 120));
                        OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)newPnt.X, (int)newPnt.Y, 120));
                        //忽略掉当前点
                        List<Dots3D> dtsLst = null;
                        // The replayed click used integer pixel positions, so the dot it added,
                        // the last one of the last part, is deleted from each node and the exact
                        // typed point is appended to the main node.
                        NodeType ntType = NodeType.NtUnknown;
                        skNode.GetDots(out dtsLst, out ntType);
                        if (dtsLst != null && dtsLst.Count > 0)
                        {
                            int index = dtsLst[dtsLst.Count - 1].Count - 1;
                            skNode.DeleteDot(index, index);
                            if (skNode1 != null)
                                skNode1.DeleteDot(index, index);
                            if (skNode2 != null)
                                skNode2.DeleteDot(index, index);
                        }
                        Dot dot = new Dot(inputLocationForm.X, inputLocationForm.Y);
                        skNode.AppendDot(new Dot3D(dot.X, dot.Y, 0));
                        // The side lines are recomputed from the whole center line at minus and
                        // plus half of midDistance, so they follow the exact point.
                        Dots dots = GetNodeDts(skNode);
                        if (skNode1 != null && dots != null)
                        {
                            Dots dtsLe;
                            GisMath.ParallelLine(dots, out dtsLe, -midDistance / 2.0, true);
                            if (dtsLe != null)
                                SetNodeDts(skNode1, dtsLe);
                        }
                        if (skNode2 != null && dots != null)
                        {
                            Dots dtsRe;
                            GisMath.ParallelLine(dots, out dtsRe, midDistance / 2.0, true);
                            if (dtsRe != null)
                                SetNodeDts(skNode2, dtsRe);
                        }
                        if (tipMessage != null)
                        {
                            tipMessage.Process(MouseButtons.Left);
                            hasClicked = true;
                        }
                    }
                    // Marks the key handled whether or not the dialog was accepted.
                    n = 1;
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Cancel, e))
            {
                // Clears the current line but keeps the tool; InputEnded is raised with a null
                // layer and oid 0 to report that no feature was made, then InputCanceled with null
                // arguments.
                skNode.ClearDots();
                linkDots.Clear();
                if (skNode1 != null)
                    skNode1.ClearDots();
                if (skNode2 != null)
                    skNode2.ClearDots();
                dbLineFirst = new DBLinePointInfo();
                dbLineLast = new DBLinePointInfo();
                isFirst = false;

                if (hasClicked && tipMessage != null)
                {
                    tipMessage.Process(MouseButtons.Right);
                    hasClicked = false;
                }
                if (InputEnded != null)
                    InputEnded(this, new InputEndedEventArgs(null, 0));
                if (InputCanceled != null)
                    InputCanceled(this, null);
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Exit, e))
            {
                // Clears the line and detaches this tool from the control; with an InputFinished
                // handler the tool is paused, the handler runs, and the draft is rebuilt
                // afterwards.
                skNode.ClearDots();
                linkDots.Clear();
                if (skNode1 != null)
                    skNode1.ClearDots();
                if (skNode2 != null)
                    skNode2.ClearDots();
                dbLineFirst = new DBLinePointInfo();
                dbLineLast = new DBLinePointInfo();
                isFirst = false;
                mapControl.SetBasTool(null);
                mapControl.Cursor = Cursors.Default;
                if (InputFinished != null)
                {
                    if (iaTool != null)
                    {
                        iaTool.Pause();
                    }
                    InputFinished(this, new InputFinishedEventArgs(true));
                    ClearDraft();
                    isFirst = false;
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.AlterParam, e))
            {//修改图形参数
                
                // Opens the default line graphic parameters for editing.
                EditDefGraphParam.ShowGraphParam(mapControl, MapGIS.GeoObjects.GeomType.GTLine, true);
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Finish, e))
            {
                // Replays a right click at the last mouse position, ending the line as a real
                // right press would, then ends the tip sequence.
                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, pointMove.X, pointMove.Y, 120));
                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, pointMove.X, pointMove.Y, 120));
                if (hasClicked && tipMessage != null)
                {
                    tipMessage.Process(MouseButtons.Right);
                    hasClicked = false;
                }
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.Seal, e))
            {
                SealTool(sender);
            }
            else if (hotKeyHelp.IsHotKey(hotKeyHelp.InputEditGroup.FinishAndQuit, e))
            {
                // Same replayed right click as Finish, followed by the exit steps of the Exit key.
                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 1, pointMove.X, pointMove.Y, 120));
                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 1, pointMove.X, pointMove.Y, 120));
                mapControl.SetBasTool(null);
                mapControl.Cursor = Cursors.Default;//将光标重新设置为默认类型
                if (InputFinished != null)
                {
                    if (iaTool != null)
                    {
                        iaTool.Pause();
                    }
                    InputFinished(this, new InputFinishedEventArgs(true));
                    ClearDraft();
                    isFirst = false;
                }
            }
            else if (Keys.F12 == e.KeyData)//右键自动追踪
            {
                // F12 captures a point from an existing feature near the cursor: the snap uses end
                // points, a radius of the capture radius but at least 1, and the sketch list as
                // extra data; the snapped point is then converted with MpToLp.
                MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
                SnapDefParam snapDefParam = new SnapDefParam();
                mapControl.GisEnvironment.GetSnapParam(ref snapDefParam);
                Map map = mapControl.ActiveMap;
                Snaptor snaptor = new Snaptor(map, transformation);
                snaptor.SnaptorRadius = snapDefParam.CaptureRadius < 1 ? 1 : snapDefParam.CaptureRadius;
                snaptor.AppendSnapType(Snaptor.SnaptorEnd);
                snaptor.SetSnaptorData(SketchList);
                double lpX = 0;
                double lpY = 0;
                SRefData srd = mapLayer != null ? mapLayer.GetSrefInfo() : null;
                CoordinateTran.WpToMp(transformation, srd, pointMove.X, pointMove.Y,
                    ref lpX, ref lpY);
                Dot dot = new Dot(lpX, lpY);
                int nRetType = 0;
                List<SelectSetItem> lstSelectSetItem = null;
                snaptor.StartSnaptor();
                Dot snapDot = snaptor.Run(dot, null, true,
                    out lstSelectSetItem, out nRetType);
                snapDot = CoordinateTran.MpToLp(transformation, srd, snapDot);
                // Continues only when the snap reported a type and the first selected item has
                // ids; its first id and layer give the feature used below.
                if (nRetType != 0 && lstSelectSetItem.Count > 0 && lstSelectSetItem[0].IDList != null && lstSelectSetItem[0].IDList.Count > 0)
                {
                    CapPntForm capPntForm = new CapPntForm();
                    if (DialogResult.OK == capPntForm.ShowDialog())
                    {
                        long oid = lstSelectSetItem[0].IDList[0];
                        MapLayer snapLayer = lstSelectSetItem[0].Layer;
                        GeoVarLine gVLine = GetGeoVarLine(snapLayer, oid);
                        if (gVLine != null)
                        {
                            Dot newDot = null;
                            int indexOnSnapLine = -1;
                            // SnapMethod 1 uses CalVerPnt with the last sketch dot, 2 the segment
                            // midpoint, 3 the snapped point itself, 4 a distance along the line;
                            // any other value uses the ratio.
                            if (capPntForm.SnapMethod == 1)
                            {
                                Dot lastDot = GetLastNode();
                                newDot = CalVerPnt(gVLine, lastDot, snapDot, out indexOnSnapLine);
                            }
                            else if (capPntForm.SnapMethod == 2)
                                newDot = CalMidPnt(gVLine, snapDot, out indexOnSnapLine);
                            else if (capPntForm.SnapMethod == 3)
                                newDot = CalOnLinePnt(gVLine, snapDot, out indexOnSnapLine);
                            else if (capPntForm.SnapMethod == 4)
                                newDot = CalDisPnt(gVLine, capPntForm.Distance, out indexOnSnapLine);
                            else
                                newDot = CalScalPnt(gVLine, capPntForm.Ratio, out indexOnSnapLine);
                            if (newDot != null)
                            {
                                // The record is built before the replayed click so indexOnNewLine
                                // is the dot's coming position; it is stacked for insertion only
                                // when AddPntOnGeneratrix is set.
                                NewDotAdd newDotAdd = InitialNode(snapLayer, oid, newDot, indexOnSnapLine);
                                if (newDotStack != null && newDotAdd != null)
                                    if (capPntForm.AddPntOnGeneratrix)
                                        newDotStack.Push(newDotAdd);
                                Dot nwDtMain = CoordinateTran.LpToWp(transformation, srd, new Dot(newDot.X, newDot.Y));
                                OnMouseMove(sender, new MouseEventArgs(MouseButtons.None, 1, (int)nwDtMain.X, (int)nwDtMain.Y, 120));
                                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)nwDtMain.X, (int)nwDtMain.Y, 120));
                                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, (int)nwDtMain.X, (int)nwDtMain.Y, 120));
                                Dot dotCurMp = CoordinateTran.LpToMp(transformation, srd, new Dot(newDot.X, newDot.Y));
                                // The replayed click was rounded to pixels, so the last dot is
                                // replaced by the exact point converted with LpToMp.
                                ReSetLastNode(skNode, dotCurMp);
                                dotCurMp.Dispose();
                                nwDtMain.Dispose();
                            }
                        }
                    }
                }
                // The snaptor is ended and disposed whether or not a point was captured.
                snaptor.EndSnaptor();
                snaptor.Dispose();
            }
            else if (Keys.F9 == e.KeyData)//右键自动追踪退点
            {
                    // F9 step-back for tracked points: when the top of the stack is the last dot
                    // of the first part it is popped, so that point is not inserted on save. n
                    // stays 0, so the key then goes to the tool, and this check sees the dot count
                    // from before the tool handles it.
                    List<Dots> dts = new List<Dots>();
                    NodeType nodeType = NodeType.NtUnknown;
                    skNode.GetDots(out dts, out nodeType);
                    if (dts != null && dts.Count > 0)
                    {
                        Dots subDts = dts[0];
                        if (subDts != null && subDts.Count > 0)
                        {
                            if (newDotStack != null && newDotStack.Count > 0)
                            {
                                NewDotAdd peekNewDotAdd = newDotStack.Peek();
                                if (peekNewDotAdd != null)
                                {
                                    if (peekNewDotAdd.indexOnNewLine == subDts.Count - 1)
                                    {
                                        //该点是右键自动追踪插入的点
                                        newDotStack.Pop();
                                    }
                                }
                            }
                        }
                    }
            }
            else if (linType == LinType.LtDBLine)
            {
                // Right and Left change the spacing by 1, Up and Down by 0.1; decreases are
                // clamped at 0.1, so 0.15 minus 0.1 becomes 0.1. The cast relies on CreateIATool
                // having made an IADoubleLine2 for this type. n stays 0, so the key also reaches
                // the tool.
                if (Keys.Right == e.KeyData)
                {
                    midDistance++;
                    ((BridadorGISControlClr.IADoubleLine2)iaTool).SetLpLinWidth(midDistance);
                    if (doubleLinWidthChange != null)
                    {
                        doubleLinWidthChange(midDistance);
                    }
                }
                else if (Keys.Left == e.KeyData)
                {
                    midDistance--;
                    if (midDistance <= 0.1)
                    {
                        midDistance = 0.1;
                    }
                    ((BridadorGISControlClr.IADoubleLine2)iaTool).SetLpLinWidth(midDistance);
                    if (doubleLinWidthChange != null)
                    {
                        doubleLinWidthChange(midDistance);
                    }
                }
                else if (Keys.Up == e.KeyData)
                {
                    midDistance += 0.1;
                    ((BridadorGISControlClr.IADoubleLine2)iaTool).SetLpLinWidth(midDistance);
                    if (doubleLinWidthChange != null)
                    {
                        doubleLinWidthChange(midDistance);
                    }
                }
                else if (Keys.Down == e.KeyData)
                {
                    midDistance -= 0.1;
                    if (midDistance <= 0.1)
                    {
                        midDistance = 0.1;
                    }
                    ((BridadorGISControlClr.IADoubleLine2)iaTool).SetLpLinWidth(midDistance);
                    if (doubleLinWidthChange != null)
                    {
                        doubleLinWidthChange(midDistance);
                    }
                }
            }
            // When the key wasn't handled above it goes to the tool; if the main node then has no
            // parts, isFirst is cleared so the next press counts as the first point.
            if (n <= 0)
            {
                if (iaTool != null)
                    n = iaTool.OnKeyDown(sender, new KeyEventArgs(e.KeyData));
                if (skNode != null)
                {
                    List<Dots3D> lstDots = new List<Dots3D>();
                    NodeType nType = NodeType.NtSpline;
                    skNode.GetDots(out lstDots, out nType);
                    if (lstDots.Count <= 0)
                        isFirst = false;
                }
                outUse = false;
            }
            return n;
        }
        public override int OnKeyUp(Object sender, KeyEventArgs e)
        {
            // Clears highlighting on every key release before passing the key to the tool.
            StressMapItem.StressSelectSet(mapControl, null, 0);
            if (iaTool != null)
                return iaTool.OnKeyUp(sender, e);
            else
                return 0;
        }
        public override int OnMouseDbClick(Object sender, MouseEventArgs e)
        {
            return 0;
        }
        /// <summary>
        /// Left presses add points: Shift with the standard type snaps to nearby line points,
        /// auto-link accepts only snaps onto point features, and the other types forward the press,
        /// with extra selection handling for double lines. Right presses seal with Ctrl, or else go
        /// to the tool.
        /// </summary>
        public override int OnMouseDown(Object sender, MouseEventArgs e)
        {
            int n = 0;
            MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
            isRightButtonDown = e.Button == MouseButtons.Right;
            if (e.Button == MouseButtons.Left)
            {
                mapControl.Cursor = Cursors.Cross;
                if (iaTool != null)
                {
                    SRefData srd = mapLayer != null ? mapLayer.GetSrefInfo() : null;
                    // Shift is compared to ModifierKeys exactly, so Shift combined with another
                    // modifier takes the normal path.
                    if (Keys.Shift == Control.ModifierKeys && linType == LinType.LtStandard)//填黑时,连接当前线中未选择的点
                    {
                        SnapDefParam snapDefParam = new SnapDefParam();
                        mapControl.GisEnvironment.GetSnapParam(ref snapDefParam);
                        Map map = mapControl.ActiveMap;
                        Snaptor snaptor = new Snaptor(map, transformation);
                        snaptor.SnaptorRadius = snapDefParam.CaptureRadius < 1 ? 1 : snapDefParam.CaptureRadius;
                        snaptor.AppendSnapType(Snaptor.SnaptorNear | Snaptor.SnaptorHead | Snaptor.SnaptorTail);
                        snaptor.SetSnaptorData(SketchList);
                        double lpX = 0;
                        double lpY = 0;
                        CoordinateTran.WpToMp(transformation, srd, e.X, e.Y,
                            ref lpX, ref lpY);
                        Dot dot = new Dot(lpX, lpY);
                        int nRetType = 0;
                        List<SelectSetItem> lstSelectSetItem = null;
                        snaptor.StartSnaptor();
                        Dot snapDot = snaptor.Run(dot, null, true,
                            out lstSelectSetItem, out nRetType);
                        // Without a near, head or tail snap the press is dropped and 0 returned.
                        if (nRetType != Snaptor.SnaptorNear && nRetType != Snaptor.SnaptorHead && nRetType != Snaptor.SnaptorTail)
                            return 0;
                        snaptor.EndSnaptor();
                        snaptor.Dispose();
                        // The map-coordinate snap point is kept in linkDots, and the tool receives
                        // the snapped window position in place of the raw one.
                        linkDots.Append(snapDot);
                        snapDot = CoordinateTran.MpToWp(transformation, srd, snapDot);
                        MouseEventArgs mouseEvArgs = new MouseEventArgs(e.Button, e.Clicks, (int)snapDot.X,
                                (int)snapDot.Y, e.Delta);
                        n = iaTool.OnMouseDown(sender, mouseEvArgs);
                        if (!isFirst)
                        {
                            isFirst = true;
                            pointDown = mouseEvArgs.Location;
                        }
                    }
                    else if (linType == LinType.LtAutoLink2)
                    {
                        //捕捉
                        Map map = mapControl.ActiveMap;
                        if (map != null)
                        {
                            SnapDefParam snapDefParam = new SnapDefParam();
                            mapControl.GisEnvironment.GetSnapParam(ref snapDefParam);
                            Snaptor snaptor = new Snaptor(map, transformation);
                            snaptor.SnaptorRadius = snapDefParam.CaptureRadius < 1 ? 1 : snapDefParam.CaptureRadius;
                            // Auto-link snaps to many kinds of feature points, but only the check
                            // below decides whether the press is used.
                            snaptor.AppendSnapType(Snaptor.SnaptorIntersection | Snaptor.SnaptorNear
                                | Snaptor.SnaptorMiddle | Snaptor.SnaptorEnd | Snaptor.SnaptorHead
                                | Snaptor.SnaptorVertical | Snaptor.SnaptorPartEdge | Snaptor.SnaptorTail);
                            double lpX = 0;
                            double lpY = 0;
                            CoordinateTran.WpToMp(transformation, srd, e.X, e.Y,
                                ref lpX, ref lpY);
                            Dot dot = new Dot(lpX, lpY);
                            int nRetType = 0;
                            List<SelectSetItem> lstSelectSetItem = null;
                            snaptor.StartSnaptor();
                            Dot snapDot = snaptor.Run(dot, null, true,
                                out lstSelectSetItem, out nRetType);
                            snaptor.EndSnaptor();
                            snaptor.Dispose();
                            // The press counts only when some item selected by the snap comes from
                            // a point-geometry layer and the point isn't linked yet; otherwise
                            // nothing is added and n stays 0.
                            if (snapDot != null && lstSelectSetItem != null && lstSelectSetItem.Count > 0)
                            {
                                bool insert =false;
                                foreach (SelectSetItem item in lstSelectSetItem)
                                {
                                    SFeatureCls fc = (item.Layer.GetData()) as MapGIS.GeoDataBase.SFeatureCls;
                                    if (fc != null && fc.GeomType == GeomType.GTPnt)
                                    {
                                        insert = true;
                                        break;
                                    }
                                }
                                if (insert&&!InLinkDots (snapDot))
                                {
                                    linkDots.Append(snapDot);
                                    snapDot = CoordinateTran.MpToWp(transformation, srd, snapDot);
                                    MouseEventArgs mouseEvArgs = new MouseEventArgs(e.Button, e.Clicks, (int)snapDot.X,
                                        (int)snapDot.Y, e.Delta);
                                    n = iaTool.OnMouseDown(sender, mouseEvArgs);
                                    if (!isFirst)
                                    {
                                        isFirst = true;
                                        pointDown = mouseEvArgs.Location;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For the double-line type, a point selection at the press records any
                        // existing line under it through selTool_Selected; the select tool is
                        // made, used and disposed for this one press.
                        n = iaTool.OnMouseDown(sender, e);
                        if (linType == LinType.LtDBLine)
                        {
                            SelectOption selOp = new SelectOption();
                            selOp.DataType = SelectDataType.SdtLine;
                            selOp.SelMode = SelectMode.SmLine;
                            selOp.LayerCtrl = SelectLayerControl.SlcLinkEdit;
                            selOp.UnMode = UnionMode.UmNew;
                            MapGIS.GISControl.IATool.SelectTool selTool=new MapGIS.GISControl.IATool.SelectTool(mapControl,
                                SelectType.StNormal, selOp, SpaQueryMode.SqmIntersect, transformation);
                            selTool.Selected += new MapGIS.GISControl.IATool.SelectTool.SelectHandler(selTool_Selected);
                            selTool.Start();
                            selTool.OnMouseDown(sender, e);
                            selTool.OnMouseUp(sender, e);
                            selTool.Selected -= new MapGIS.GISControl.IATool.SelectTool.SelectHandler(selTool_Selected);
                            selTool.Dispose();
                        }
                        if (linType == LinType.LtDBLine)
                        {
                            // Once a later point lands on an existing line, the line is ended at
                            // once by replaying the release and a right press and release, and the
                            // method returns before the rest.
                            if (dbLineLast.Layer != null && dbLineLast.Oid > 0)
                            {
                                StressMapItem.EndStress(mapControl);
                                OnMouseUp(sender, e);
                                OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, e.Clicks, e.X, e.Y, e.Delta));
                                OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, e.Clicks, e.X, e.Y, e.Delta));
                                return n;
                            }
                        }
                        // On the first point, pointDown becomes the snapped window position when
                        // the snaptor hits something, else the raw press position.
                        if (!isFirst)
                        {
                            isFirst = true;
                            SnapDefParam snapDefParam = new SnapDefParam();
                            mapControl.GisEnvironment.GetSnapParam(ref snapDefParam);
                            Map map = mapControl.ActiveMap;
                            Snaptor snaptor = new Snaptor(map, transformation);
                            snaptor.SnaptorRadius = snapDefParam.CaptureRadius < 1 ? 1 : snapDefParam.CaptureRadius;
                            snaptor.AppendSnapType(Snaptor.SnaptorEnd | Snaptor.SnaptorHead | Snaptor.SnaptorIntersection | Snaptor.SnaptorMiddle
                                 | Snaptor.SnaptorNear | Snaptor.SnaptorNone | Snaptor.SnaptorPartEdge | Snaptor.SnaptorScalePnt | Snaptor.SnaptorTail | Snaptor.SnaptorVertical);
                            snaptor.SetSnaptorData(SketchList);
                            double lpX = 0;
                            double lpY = 0;
                            CoordinateTran.WpToMp(transformation, srd, e.X, e.Y,
                                ref lpX, ref lpY);
                            Dot dot = new Dot(lpX, lpY);
                            int nRetType = 0;
                            List<SelectSetItem> lstSelectSetItem = null;
                            snaptor.StartSnaptor();
                            Dot snapDot = snaptor.Run(dot, null, true,
                                out lstSelectSetItem, out nRetType);
                            if (nRetType != 0)
                            {
                                snapDot = CoordinateTran.MpToWp(transformation, srd, snapDot);
                                pointDown.X = Convert.ToInt32(snapDot.X);
                                pointDown.Y = Convert.ToInt32(snapDot.Y);
                            }
                            else
                            {
                                pointDown = e.Location;
                            }
                            snaptor.EndSnaptor();
                            snaptor.Dispose();
                        }
                        int x = mapControl.ViewWidth;
                        int y = mapControl.ViewHeight;
                        Point pt = new Point();

                        //判断鼠标点击的地方是否靠近视图控制区的边缘，若是，则
                        //将视图跳转到用户点击鼠标的地方
                        MapLayer layer = BaseGlobalOper.bridadorMapGetCurActiveLayer(GeomType.GTReg);
                        // When InputPointOnEdge reports 1 the press is near the view border, and
                        // the view jumps to the press point converted with WpToDp.
                        switch (CommMethods.InputPointOnEdge(e.X, e.Y, x, y, ref pt))
                        {
                            case 1:
                                Dot wpDot = CoordinateTran.WpToDp(transformation, layer != null ? layer.GetSrefInfo() : null, e.Location);
                                mapControl.JumpTo(wpDot);
                                break;
                            default:
                                break;
                        }

                    }

                    // The tip advances for real presses only, not for presses replayed while a key
                    // is handled.
                    if (!outUse && tipMessage != null)
                    {
                        tipMessage.Process(MouseButtons.Left);
                        hasClicked = true;
                    }
                }

                // InputStarted is raised on every left press once a point has been taken, not only
                // on the first.
                if (isFirst && InputStarted != null)
                    InputStarted(this, new EventArgs());
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (iaTool != null)
                {
                    // Ctrl+right seals the line; isUpdating blocks the right press SealTool
                    // replays, and isAllowMenu suppresses the following context menu.
                    if (Control.ModifierKeys == Keys.Control && !isUpdating)
                    {
                        isUpdating = true;
                        isAllowMenu = false;
                        SealTool(sender);
                        isUpdating = false;
                    }
                    else
                    {
                        // A plain right press goes to the tool only when a sketch list exists, and
                        // ends the tip sequence after a left press.
                        if (SketchList != null)
                        {
                            n = iaTool.OnMouseDown(sender, e);
                            if (!outUse && hasClicked && tipMessage != null)
                            {
                                tipMessage.Process(MouseButtons.Right);
                                hasClicked = false;
                            }
                        }
                    }
                }
            }
            return n;
        }
        public override int OnMouseMove(Object sender, MouseEventArgs e)
        {
            int n = 0;
            // Stored for hot keys that replay clicks or open dialogs at the mouse position.
            pointMove = e.Location;
            if (iaTool != null)
                n = iaTool.OnMouseMove(sender, e);
            return n;
        }
        public override int OnMouseUp(Object sender, MouseEventArgs e)
        {
            if (iaTool != null)
                return iaTool.OnMouseUp(sender, e);
            else
                return 0;
        }
        public override int OnMouseWheel(Object sender, MouseEventArgs e)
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
        /// Reports the line type chosen at construction as an integer.
        /// </summary>
        public override int SubType
        {
            get
            {
                return (int)linType;
            }
        }
        #endregion

        #region 平行线临时方案
        /// <summary>
        /// Tolerance for HitLine: the map distance in X between window points (3,3) and (0,0), so 3
        /// pixels; at 0.5 map units per pixel it is 1.5.
        /// </summary>
        private double GetRadius()
        {
            double ret = 0;
            MapLayer mapLayer = GetAcitveLayer(EditLayerType.EltFeature);
            Point pt1 = new Point(3, 3);
            Point pt2 = new Point(0, 0);
            SRefData srd = mapLayer != null ? mapLayer.GetSrefInfo() : null;
            Dot dot1 = CoordinateTran.WpToMp(transformation, srd, pt1);
            Dot dot2 = CoordinateTran.WpToMp(transformation, srd, pt2);
            if (dot1 != null && dot2 != null)
                ret = Math.Abs(dot1.X - dot2.X);
            return ret;
        }
        /// <summary>
        /// Records which existing line the double-line press hit. The new record is placed in
        /// dbLineFirst before the first point is taken and in dbLineLast afterwards, and only then
        /// filled in, which works because the field refers to the same object. Shift is read at
        /// selection time.
        /// </summary>
        void selTool_Selected(object sender, MapGIS.GISControl.IATool.SelectEventArgs e)
        {
            if (e.SelSet != null)
            {
                DBLinePointInfo dbInfo = new DBLinePointInfo();
                if (linType == LinType.LtDBLine)
                {
                    if (!isFirst)
                        dbLineFirst = dbInfo;
                    else
                        dbLineLast = dbInfo;
                }
                dbInfo.Shift = (Control.ModifierKeys & Keys.Shift) != 0;
                List<SelectSetItem> lstSelSetItem = e.SelSet.Get();
                if (lstSelSetItem != null && lstSelSetItem.Count > 0)
                {
                    StressMapItem.EndStress(mapControl);
                    int groupNum = MapGIS.MapEditor.CommMethods.GetSelectCount(e.SelSet);
                    // A point pick hitting several groups is resolved by SingleSelect; a single
                    // group gives its first item's layer and first id; any other result leaves the
                    // record empty.
                    if (e.IsPoint && groupNum > 1)
                    {
                        MapLayer mapLayer;
                        long oid = -1;
                        if (MapGIS.MapEditor.CommMethods.SingleSelect(e.SelSet, mapControl, true,
                           out mapLayer, out oid))
                        {
                            dbInfo.Layer = mapLayer;
                            dbInfo.Oid = oid;
                        }
                    }
                    if (groupNum == 1)
                    {
                        List<SelectSetItem> lst = e.SelSet.Get();
                        if (lst != null && lst.Count > 0)
                        {
                            SelectSetItem item = lst[0];
                            if (item != null)
                            {
                                dbInfo.Layer = item.Layer;
                                List<long> idLst = item.IDList;
                                if (idLst != null && idLst.Count > 0)
                                    dbInfo.Oid = idLst[0];
                            }
                        }
                    }
                    StressMapItem.StressSelectSet(mapControl, null, 0);
                }
            }
        }
        /// <summary>
        /// Trims the three clone lines to existing lines picked at the start and end. For each
        /// pick, ProcessLine moves the line ends onto the existing line; with Shift held at that
        /// pick, SplitLine cuts the existing line at the two side crossings and the original
        /// feature is deleted, leaving the pieces as new sketch nodes.
        /// </summary>
        private void ProcessDBLine(SketchNode skLNode, SketchNode skRNode, SketchNode skMNode,
            out SketchNode skSLNode, out SketchNode skSRNode,
            out SketchNode skELNode, out SketchNode skERNode)
        {
            skSLNode = null;
            skSRNode = null;
            skELNode = null;
            skERNode = null;
            if (dbLineFirst.Layer != null && dbLineFirst.Oid > 0)
            {
                Dot lDtCross = null;
                Dot rDtCross = null;
                int lIndex = -1;
                int rIndex = -1;
                Dots fDts = GetLineDts(dbLineFirst.Layer, dbLineFirst.Oid);
                if (ProcessLine(skLNode, skRNode, skMNode, fDts, true, out lDtCross, out lIndex, out rDtCross, out rIndex))
                {
                    if (dbLineFirst.Shift)
                    {
                        if (SplitLine(fDts, lDtCross, lIndex, rDtCross, rIndex, out skSLNode, out skSRNode))
                        {
                            DeleteOid(dbLineFirst.Layer, dbLineFirst.Oid);
                        }
                    }
                }
            }
            if (dbLineLast.Layer != null && dbLineLast.Oid > 0)
            {
                Dot lDtCrossLast = null;
                Dot rDtCrossLast = null;
                int lIndexLast = -1;
                int rIndexLast = -1;
                Dots fDts = GetLineDts(dbLineLast.Layer, dbLineLast.Oid);
                if (ProcessLine(skLNode, skRNode, skMNode, fDts, false, out lDtCrossLast, out lIndexLast, out rDtCrossLast, out rIndexLast))
                {
                    if (dbLineLast.Shift)
                    {
                        if (SplitLine(fDts, lDtCrossLast, lIndexLast, rDtCrossLast, rIndexLast, out skELNode, out skERNode))
                        {
                            DeleteOid(dbLineLast.Layer, dbLineLast.Oid);
                        }
                    }
                }
            }
            // When both ends hit the same feature and the start split produced two pieces, the end
            // pick is matched again against whichever piece holds the current end point.
            if (InOneLine())
            {
                if (skSLNode != null && skSRNode != null)
                {
                    Dot lDtCrossTmp = null;
                    Dot rDtCrossTmp = null;
                    int lIndexTmp = -1;
                    int rIndexTmp = -1;
                    SketchNode skTNode = null;

                    if (HitLine(skLNode, skRNode, skMNode, skSLNode, skSRNode, out skTNode))
                    {
                        Dots fDts = GetNodeDts(skTNode);
                        if (ProcessLine(skLNode, skRNode, skMNode, fDts, false, out lDtCrossTmp, out lIndexTmp, out rDtCrossTmp, out rIndexTmp))
                        {
                            // The piece is split again only when both picks had Shift; its
                            // sub-pieces overwrite skELNode and skERNode and the piece itself is
                            // emptied.
                            if (dbLineFirst.Shift && dbLineLast.Shift)
                            {
                                if (SplitLine(fDts, lDtCrossTmp, lIndexTmp, rDtCrossTmp, rIndexTmp, out skELNode, out skERNode))
                                {
                                    skTNode.ClearDots();
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Chooses which start piece holds the current end point: the center line's last dot when
        /// it has more than one dot, else the midpoint of the side lines' last dots. The left piece
        /// is tried first, then the right, each within GetRadius.
        /// </summary>
        private bool HitLine(SketchNode skLNode, SketchNode skRNode, SketchNode skMNode, SketchNode skSLNode,
            SketchNode skSRNode, out SketchNode skTNode)
        {
            skTNode = null;
            bool bOk = false;
            if (skSLNode != null && skSRNode != null)
            {
                Dots mDts = GetNodeDts(skMNode);
                if (mDts != null)
                {
                    Dot curDt = null;
                    if (mDts.Count > 1)
                        curDt = mDts.GetItem(mDts.Count - 1);
                    else
                    {
                        Dots lDts = GetNodeDts(skLNode);
                        Dots rDts = GetNodeDts(skRNode);
                        if (lDts != null && rDts != null && lDts.Count > 1 && rDts.Count > 1)
                        {
                            Dot lDt = lDts.GetItem(lDts.Count - 1);
                            Dot rDt = rDts.GetItem(rDts.Count - 1);
                            if (lDt != null && rDt != null)
                                curDt = new Dot((lDt.X + rDt.X) / 2, (lDt.Y + rDt.Y) / 2);
                        }
                    }

                    if (curDt != null)
                    {
                        double dRadius = GetRadius();
                        Dots lDts = GetNodeDts(skSLNode);
                        if (PntOnLine(lDts, curDt, dRadius))
                        {
                            skTNode = skSLNode;
                            bOk = true;
                        }
                        if (skTNode == null)
                        {
                            lDts = GetNodeDts(skSRNode);
                            if (PntOnLine(lDts, curDt, dRadius))
                            {
                                skTNode = skSRNode;
                                bOk = true;
                            }
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// True when dt lies on any segment within radius according to GisMath.IsPntOnSegment;
        /// fewer than two dots, or a null argument, give false.
        /// </summary>
        private bool PntOnLine(Dots dts, Dot dt, double radius)
        {
            bool bOk = false;
            if (dts != null && dt != null)
            {
                if (dts.Count > 1)
                {
                    for (int i = 0; i < dts.Count - 1; i++)
                    {
                        Dot st = dts.GetItem(i);
                        Dot end = dts.GetItem(i + 1);
                        if (GisMath.IsPntOnSegment(dt, st, end, radius))
                        {
                            bOk = true;
                            break;
                        }
                    }
                }
            }
            return bOk;
        }
        /// <summary>
        /// Deletes one feature through DataEditOper with the control's edit history; the selection
        /// set is cleared when the delete succeeds. An oid of zero or less does nothing.
        /// </summary>
        private void DeleteOid(MapLayer layer, long oid)
        {
            if (layer != null && oid > 0)
            {
                SelectSet selSet = new SelectSet();
                List<long> outoid = new List<long>();
                outoid.Add(oid);
                selSet.Append(layer, outoid);

                DataEditOper doper = new DataEditOper(selSet, mapControl.EditHistory);
                if (doper.Delete())
                    selSet.Clear();
            }
        }
        /// <summary>
        /// True when both picks name the same layer handle and the same positive oid.
        /// </summary>
        private bool InOneLine()
        {
            bool bOk = false;
            if (dbLineFirst.Layer != null && dbLineLast.Layer != null)
            {
                if ((dbLineFirst.Layer.Handle == dbLineLast.Layer.Handle) &&
                   (dbLineFirst.Oid == dbLineLast.Oid) &&
                   dbLineFirst.Oid > 0)
                    bOk = true;
            }
            return bOk;
        }

        /// <summary>
        /// Returns the feature's dots, or an empty Dots when the layer, oid or line geometry is
        /// missing, so callers always get a non-null value.
        /// </summary>
        private Dots GetLineDts(MapLayer layer, long oid)
        {
            Dots retDts = new Dots();
            if (layer != null && oid > 0)
            {
                SFeatureCls fCls = layer.GetData() as SFeatureCls;
                if (fCls != null)
                {
                    IGeoLine line = fCls.GetGeometry(oid) as IGeoLine;
                    if (line != null)
                    {
                        Dots dts = line.Get2Dots();
                        if (dts != null)
                            retDts = dts;
                    }
                }
            }
            return retDts;
        }

        /// <summary>
        /// Returns the node's first part, or an empty Dots when the node is null or has no parts.
        /// </summary>
        private Dots GetNodeDts(SketchNode skNode)
        {
            Dots retDts = new Dots();
            if (skNode != null)
            {
                List<Dots> dtsLst = new List<Dots>();
                NodeType nType = MapGIS.GeoMap.NodeType.NtUnknown;
                if (skNode.GetDots(out dtsLst, out nType))
                {
                    if (dtsLst != null && dtsLst.Count > 0)
                        retDts = dtsLst[0];
                }
            }
            return retDts;
        }
        /// <summary>
        /// Replaces the node's dots with dts as one list at Z 0; a null item becomes (0,0,0). The
        /// node is cleared even when dts is empty, and false comes back only for a null argument.
        /// </summary>
        private bool SetNodeDts(SketchNode skNode, Dots dts)
        {
            bool bOk = false;
            if (skNode != null && dts != null)
            {
                skNode.ClearDots();
                Dots3D d3Ds = new Dots3D();
                int nCount = dts.Count;
                for (int i = 0; i < nCount; i++)
                {
                    Dot dt = dts.GetItem(i);
                    Dot3D d = new Dot3D();
                    d.X = 0;
                    d.Y = 0;
                    d.Z = 0;
                    if (dt != null)
                    {
                        d.X = dt.X;
                        d.Y = dt.Y;
                    }
                    d3Ds.Append(d);
                }
                skNode.AppendDots(d3Ds);
                bOk = true;
            }
            return bOk;
        }
        /// <summary>
        /// Pairs a crossing point with the index of the existing line's segment where it was found.
        /// </summary>
        struct DotIndex
        {
            public Dot dt;
            public int index;
        }
        /// <summary>
        /// Moves one end of a sketch line onto an existing line. With isFirst it uses the first
        /// segment and treats point 0 as the end, otherwise the last segment and its last point;
        /// the crossing replaces that end point in dbDts, and dtIndex is the crossed segment of
        /// dts. dbDts needs at least two dots.
        /// </summary>
        private bool FindCross(Dots dbDts, Dots dts, bool isFirst, out Dot dtCross, out int dtIndex)
        {
            dtCross = null;
            dtIndex = -1;
            bool bOk = false;
            Dot dbDt1, dbDt2;
            if (isFirst)
            {
                dbDt2 = dbDts.GetItem(0);
                dbDt1 = dbDts.GetItem(1);
            }
            else
            {
                dbDt2 = dbDts.GetItem(dbDts.Count - 1);
                dbDt1 = dbDts.GetItem(dbDts.Count - 2);
            }
            if (GetCrossDot(dts, dbDt1, dbDt2, out dtCross, out dtIndex))
            {
                if (dtCross != null)
                {
                    if (isFirst)
                        dbDts.SetItem(0, dtCross);
                    else
                        dbDts.SetItem(dbDts.Count - 1, dtCross);
                    bOk = true;
                }
            }
            return bOk;
        }
        private bool GetCrossDot(Dots dts, Dot dbStart, Dot dbEnd, out Dot dtCross, out int dtIndex)
        {
            // Collects the crossings of the end segment with each segment of dts. With several, it
            // keeps the one on the segment nearest the moving end dbEnd, so a segment 0.2 away
            // wins over one 3.0 away.
            dtCross = null;
            dtIndex = -1;
            bool bOk = false;
            if (dts != null && dbStart != null && dbEnd != null)
            {
                List<DotIndex> dtIndexLst = new List<DotIndex>();
                Dot dt1, dt2;
                int nCount = dts.Count;
                for (int i = 0; i < nCount - 1; i++)
                {
                    dt1 = dts.GetItem(i);
                    dt2 = dts.GetItem(i + 1);
                    if (GisMath.CalTwoSegmentIntersectionFromDots2(dt1, dt2, dbStart, dbEnd, out dtCross) > 0)
                    {
                        if (dtCross != null)
                        {
                            bOk = true;
                            DotIndex di = new DotIndex();
                            di.dt = dtCross;
                            di.index = i;
                            dtIndexLst.Add(di);
                        }
                    }
                }
                if (dtIndexLst.Count == 1)
                {
                    dtCross = dtIndexLst[0].dt;
                    dtIndex = dtIndexLst[0].index;
                }
                else if (dtIndexLst.Count > 1)
                {
                    double minDis = double.MaxValue;
                    for (int i = 0; i < dtIndexLst.Count; i++)
                    {
                        dt1 = dts.GetItem(dtIndexLst[i].index);
                        dt2 = dts.GetItem(dtIndexLst[i].index + 1);
                        double dis = GisMath.DisOfPt2Segment(dt1.X, dt1.Y, dt2.X, dt2.Y, dbEnd.X, dbEnd.Y);
                        if (dis < minDis)
                        {
                            minDis = dis;
                            dtCross = dtIndexLst[i].dt;
                            dtIndex = dtIndexLst[i].index;
                        }
                    }
                }

            }
            // The result is decided here from the chosen crossing and index.
            if (dtCross != null && dtIndex >= 0)
                bOk = true;
            return bOk;
        }
        /// <summary>
        /// Moves the left and right sides' ends onto dts and reports both crossings and segment
        /// indices; the center line is moved too but doesn't affect the result. All three nodes are
        /// then rewritten from their adjusted dots.
        /// </summary>
        private bool ProcessLine(SketchNode skLNode, SketchNode skRNode, SketchNode skMNode, Dots dts, bool isFirst, out Dot lDtCross, out int lIndex,
            out Dot rDtCross, out int rIndex)
        {
            bool bOk = false;
            Dots lDts = GetNodeDts(skLNode);
            Dots rDts = GetNodeDts(skRNode);
            Dots mDts = GetNodeDts(skMNode);
            lDtCross = null;
            rDtCross = null;
            lIndex = -1;
            rIndex = -1;
            if (FindCross(lDts, dts, isFirst, out lDtCross, out lIndex))
                if (FindCross(rDts, dts, isFirst, out rDtCross, out rIndex))
                    if (lDtCross != null && rDtCross != null && lIndex >= 0 && rIndex >= 0)
                        bOk = true;
            Dot dtTmpCross = null;
            int tmpIndex = -1;
            FindCross(mDts, dts, isFirst, out dtTmpCross, out tmpIndex);
            SetNodeDts(skLNode, lDts);
            SetNodeDts(skRNode, rDts);
            SetNodeDts(skMNode, mDts);
            return bOk;
        }
        /// <summary>
        /// Cuts the existing line dts so the stretch between the left and right crossings is
        /// removed, making up to two new spline nodes. lIndex and rIndex are segment indices: the
        /// first piece keeps vertices up to the lower index plus a crossing, the second starts at
        /// the other crossing and keeps the later vertices.
        /// </summary>
        private bool SplitLine(Dots dts, Dot lDtCross, int lIndex, Dot rDtCross, int rIndex,
            out SketchNode skNLNode, out SketchNode skNRNode)
        {
            bool bOk = false;
            skNLNode = null;
            skNRNode = null;
            if (dts != null && lDtCross != null && rDtCross != null && lIndex >= 0 && rIndex >= 0)
            {
                // Right crossing first along the line: the left piece starts at lDtCross and runs
                // to the line's end, the right piece runs from the line's start to rDtCross.
                if (lIndex > rIndex)
                {
                    Dots3D d3Dsl = new Dots3D();
                    d3Dsl.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                    int nCount = dts.Count;
                    for (int i = lIndex + 1; i < nCount; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            d3Dsl.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    if (d3Dsl.Count > 0)
                    {
                        skNLNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNLNode.AppendDots(d3Dsl);
                    }

                    d3Dsl = new Dots3D();
                    for (int i = 0; i <= rIndex; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            d3Dsl.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    d3Dsl.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                    if (d3Dsl.Count > 0)
                    {
                        skNRNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNRNode.AppendDots(d3Dsl);
                    }
                }
                else if (lIndex == rIndex)
                {
                    int nCount = dts.Count;
                    Dots3D lDts = new Dots3D();
                    Dots3D rDts = new Dots3D();
                    Dot interDt = dts.GetItem(lIndex);
                    for (int i = 0; i <= lIndex; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            lDts.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    if (lDtCross.X > rDtCross.X)
                    {
                        if (lDtCross.X >= interDt.X)
                        {
                            lDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                            rDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                        }
                        else
                        {
                            lDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                            rDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                        }
                    }
                    else if (lDtCross.X == rDtCross.X)
                    {
                        if (lDtCross.Y >= rDtCross.Y)
                        {
                            if (lDtCross.Y >= interDt.Y)
                            {
                                lDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                                rDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                            }
                            else
                            {
                                lDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                                rDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                            }
                        }
                        else
                        {
                            if (rDtCross.Y >= interDt.Y)
                            {
                                lDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                                rDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                            }
                            else
                            {
                                lDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                                rDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                            }
                        }
                    }
                    else
                    {
                        if (rDtCross.X >= interDt.X)
                        {
                            lDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                            rDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                        }
                        else
                        {
                            lDts.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                            rDts.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                        }
                    }
                    // The vertices after the shared segment follow the second piece's starting
                    // crossing.
                    for (int i = rIndex + 1; i < nCount; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            rDts.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    if (lDts.Count > 0)
                    {
                        skNLNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNLNode.AppendDots(lDts);
                    }
                    if (rDts.Count > 0)
                    {
                        skNRNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNRNode.AppendDots(rDts);
                    }
                }
                else
                {
                    // Left crossing first: the first piece ends at lDtCross and the second starts
                    // at rDtCross.
                    Dots3D d3Dsl = new Dots3D();
                    for (int i = 0; i <= lIndex; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            d3Dsl.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    d3Dsl.Append(new Dot3D(lDtCross.X, lDtCross.Y, 0));
                    if (d3Dsl.Count > 0)
                    {
                        skNLNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNLNode.AppendDots(d3Dsl);
                    }

                    Dots3D d3Dsr = new Dots3D();
                    d3Dsr.Append(new Dot3D(rDtCross.X, rDtCross.Y, 0));
                    int nCount = dts.Count;
                    for (int i = rIndex + 1; i < nCount; i++)
                    {
                        Dot dt = dts.GetItem(i);
                        if (dt != null)
                            d3Dsr.Append(new Dot3D(dt.X, dt.Y, 0));
                    }
                    if (d3Dsr.Count > 0)
                    {
                        skNRNode = SketchList.CreateNode(NodeType.NtSpline);
                        skNRNode.AppendDots(d3Dsr);
                    }
                }
            }
            // Succeeds when at least one piece was created.
            if (skNLNode != null || skNRNode != null)
                bOk = true;
            return bOk;
        }
        #endregion
    }
}
