/*
 * Runs road double-line extraction on imagery. Mouse and key events reach this tool, which passes
 * clicks to an ExtractDoubleLine helper that draws into three sketch curves: a center line and two
 * side lines. In automatic mode, each left click takes the last two center-line dots and asks the
 * RsRoadExtract object for left and right point sets. Those sets are appended to the side
 * sketches, a center dot is appended to the center sketch, and the view pans to the new end. Each
 * step pushes the end index of every sketch onto dicEndIndex4Back, so F8 can cut the last segment
 * into dicDots4Forward, F9 can re-append it, and Escape cuts all but the first dot. SetParam
 * supplies the extractor that automatic clicks and the width keys use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MapGIS.GISControl;
using MapGIS.GeoObjects;
using MapGIS.MapEditor;
using MapGIS.GISControl.IATool;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using BridadorGISControlClr;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// ===============
    /// 功能描述：影像道路双线提取类，支持快捷键调整宽度及撤销/恢复解译
    /// ===============
    /// </summary>
    public class InputLineExtract2 : SketchTool
    {
        /// <summary>
        /// 宽度变化事件处理函数
        /// </summary>
        /// <param name="dWidth"></param>
        public delegate void WidthChangeHandle(double dWidth);

        /// <summary>
        /// 宽度变化事件
        /// </summary>
        public event WidthChangeHandle WidthChanged;

        /// <summary>
        /// 图形创建者接口
        /// </summary>
        private IABasTool iaTool;
        /// <summary>
        /// 中心结点
        /// </summary>
        private SketchNode skNode = null;     //中心结点
        /// <summary>
        /// 左侧结点
        /// </summary>
        public SketchNode skNodes2 = null;    
        /// <summary>
        /// 右侧结点
        /// </summary>
        public SketchNode skNodes3 = null;    
        private MapControl mapControl;
        /// <summary>
        /// Current extraction width, starting at 12. SetParam, SetWidth and the arrow keys change
        /// it and pass the new value on to the helper and, when present, to the extractor.
        /// </summary>
        private double m_distance = 12.0;
        /// <summary>
        /// True once input has begun. A left click or SetParam sets it; ClearDraft and a cancel
        /// clear it. OnContextMenu reads it to choose between finishing the input and passing the
        /// right click to the helper.
        /// </summary>
        private bool isFirst = false;

        /// <summary>
        /// Handed unchanged to the ExtractDoubleLine helper each time CreateIATool builds it.
        /// </summary>
        private bool isMidLine = false;
        /// <summary>
        /// While this is false, the next right click is swallowed and the flag goes back to true.
        /// </summary>
        private bool isAllowMenu = true;
        /// <summary>
        /// Falls back to the map control's transformation when the constructor receives null. Jump
        /// uses it to turn a window point into a map point.
        /// </summary>
        private Transformation transformation;

        private LinType linType = LinType.UnDefine;

        /// <summary>
        /// 影像解译处理类
        /// </summary>
        private MapGIS.InterExtraction.RsRoadExtract roadExtract = null;
        /// <summary>
        /// 提取宽度
        /// </summary>
        public double Distance
        {
            get { return m_distance; }
        }

        /// <summary>
        /// 撤销时，记录撤销集合中中心线，左线，右线集合的结束索引
        /// </summary>
        private Dictionary<int, List<int>> dicEndIndex4Back = new Dictionary<int, List<int>>();

        /// <summary>
        /// 记录每次解译做好的点,用于跳转map位置的点.
        /// </summary>
        private Dot3D LastCenterDot = null;

        /// <summary>
        /// 撤销操作,记录删除的点集信息
        /// </summary>
        private Dictionary<int, List<Dots3D>> dicDots4Forward = new Dictionary<int, List<Dots3D>>();

        /// <summary>
        /// 自动解译标识
        /// </summary>
        private bool isAuto = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="control"></param>
        /// <param name="transformation"></param>
        /// <param name="linType"></param>
        public InputLineExtract2(MapControl control, Transformation transformation, LinType linType) : base(control)
        {
            mapControl = control;
            this.transformation = transformation;
            this.linType = linType;
            if (this.transformation == null && mapControl!=null )
                this.transformation = mapControl.Transformation;
            // These lifecycle handlers build, start, pause, cancel and refresh the helper together
            // with its three sketch nodes.
            this.Active += new ToolEventHandler(InputLin_Active);
            this.Unactive += new ToolEventHandler(InputLin_Unactive);
            this.Cancel += new ToolEventHandler(InputLin_Cancel);
            this.PreRefresh += new ToolEventHandler(InputLin_PreRefresh);
            this.PostRefresh += new ToolEventHandler(InputLin_PostRefresh);

            //初始化用于快捷操作的参数
            InitParam();
        }
        /// <summary>
        /// 采集结束事件
        /// </summary>
        public event InputFinishedEventHandler InputFinished;
        /// <summary>
        /// 开始采集
        /// </summary>
        public event EventHandler InputStarted;
        /// <summary>
        /// 采集完成事件
        /// </summary>
        public event InputEndedEventHandler InputEnded;
        /// <summary>
        /// 采集取消事件
        /// </summary>
        public event InputCanceledEventHandler InputCanceled;

        /// <summary>
        /// 设置道路提取参数
        /// 直接传处理类过来
        /// </summary>
        public void SetParam(MapGIS.InterExtraction.RsRoadExtract roadEx, double width, Dot3D topdot, Dot3D bottomDot, Dot3D centerDot)
        {

            // A null extractor is only logged. The previous extractor, the width and the sketches
            // stay as they were.
            if (roadEx == null)
            {
                DebugTool.yDebugStrTime("参数设置失败:提取工具类为空");
                return;
            }
            this.roadExtract = roadEx;

            // The width goes to the extractor, while the other search settings get the same fixed
            // values on every call.
            m_distance = width;
            this.roadExtract.Width = m_distance;
            this.roadExtract.MaxLength = 1000.0;
            this.roadExtract.Angle = 40.0;
            this.roadExtract.Step = 20.0;
            this.roadExtract.StepAngle = 4.0;
            this.roadExtract.Skip = 40.0;

            // Listeners learn the new width here, just as they do after each arrow-key change.
            if (WidthChanged != null)
            {
                WidthChanged(m_distance);
            }
            
            if (skNode != null)
            {
                // Gives the center sketch a starting dot. Automatic clicks later read the last two
                // dots of this sketch.
                skNode.AppendDot(centerDot);
            }

            if (iaTool != null)
            {
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(m_distance);
            }
            // Marks input as started, so a right click will finish it rather than go to the
            // helper.
            isFirst = true;
            if (iaTool != null)
            {
                ((ExtractDoubleLine)iaTool).InitCenterPnts();
                // InitCenterPnts runs after the new width is set, and the refresh then shows the
                // result.
                mapControl.Refresh();
            }
        }

        /// <summary>
        /// 设置宽度
        /// </summary>
        /// <param name="width"></param>
        public void SetWidth(double width)
        {
            // Unlike SetParam and the arrow keys, this updates the helper and the extractor
            // without raising WidthChanged.
            m_distance = width;
            if (iaTool != null)
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(m_distance);
            if (this.roadExtract != null)
            {
                this.roadExtract.Width = width;
            }
        }
        /// <summary>
        /// 创建模拟追踪
        /// </summary>
        private void CreateIATool()
        {
            // An existing center node means a helper is already built. ClearDraft sets skNode to
            // null first, so its call here rebuilds.
            if (skNode != null)
                return;
            if (iaTool != null)
            {
                iaTool.Dispose();
                iaTool = null;
            }
            NodeType type = NodeType.GeoCurve;
            // The edit settings supply the reduce rate that is applied below to all three new
            // sketch nodes.
            EditDefParam param = new EditDefParam();
            mapControl.GisEnvironment.GetEditParam(ref param);
            type = NodeType.GeoCurve;
            // Each node is null when no SketchList exists; the helper then receives the nulls as
            // they are.
            skNode = (SketchList == null) ? null : SketchList.CreateNode(type);
            skNodes2 = (SketchList == null) ? null : SketchList.CreateNode(type);
            skNodes3 = (SketchList == null) ? null : SketchList.CreateNode(type);

            // The center node and both side nodes, the width, the transformation and SketchList
            // are handed to the helper. Every later mouse event is forwarded to it.
            iaTool = new ExtractDoubleLine(mapControl, skNode, skNodes2, skNodes3, m_distance, isMidLine, true, transformation, SketchList, true);

            if (skNode != null) skNode.SetReduceRate(param.ReduceRate);
            if (skNodes2 != null) skNodes2.SetReduceRate(param.ReduceRate);
            if (skNodes3 != null) skNodes3.SetReduceRate(param.ReduceRate);
            if (iaTool != null)
            {
                // Existing highlighting is cleared before the helper starts. The Finish handler
                // attached here does nothing.
                MapGIS.Desktop.UI.Controls.StressMapItem.ClearStress(this.mapControl );
                iaTool.Start();
                iaTool.Finish += new ToolEventHandler(iaTool_Finish);
            }
        }
        /// <summary>
        /// 获取当前活动图层
        /// </summary>
        /// <returns></returns>
        private MapLayer GetAcitveLayer(EditLayerType dataType)
        {
            // Returns the first layer that GetEditLayer lists for the type with SELONLY on the
            // active map. It returns null when there is no control, no active map or no matching
            // layer.
            MapLayer layer = null;
            MapGIS.GeoMap.Map map = null;
            if (mapControl != null)
            {
                map = mapControl.ActiveMap;
                if (map != null)
                {
                    List<MapLayer> layers = map.GetEditLayer(dataType, SelectLayerControl.SELONLY);
                    if (layers != null && layers.Count > 0)
                        layer = layers[0];
                }
            }
            return layer;
        }
     
        /// <summary>
        /// 清除当前草图
        /// </summary>
        private void ClearDraft()
        {
            //清除草图
            skNode.ClearDots();
            if (skNodes2 != null)
                skNodes2.ClearDots();
            if (skNodes3 != null)
                skNodes3.ClearDots();
            isFirst = false;
            // Disposing the helper and the center node, and setting both to null, lets
            // CreateIATool pass its guard and build a fresh helper with three new nodes.
            if (iaTool != null)
            {
                iaTool.Cancel();
                iaTool.PostRefresh();
                iaTool.Dispose();
                iaTool = null;

                skNode.Dispose();
                skNode = null;
                CreateIATool();
            }
        }

        #region Input2Point中的事件
        private void InputLin_Active(object sender, ToolEventArgs e)
        {
            MapGIS.Desktop.UI.Controls.StressMapItem.ClearStress(mapControl);
            mapControl.Cursor = System.Windows.Forms.Cursors.Cross;
            // After a cancel both the helper and skNode are null, so activation rebuilds them
            // before starting.
            if (iaTool == null || skNode == null)
                CreateIATool();
            if (iaTool != null)
                iaTool.Start();
        }
        private void InputLin_Unactive(object sender, ToolEventArgs e)
        {
            mapControl.Cursor = System.Windows.Forms.Cursors.Default;
            // Pausing keeps the helper and the sketches, so reactivation resumes the same input.
            if (iaTool != null)
                iaTool.Pause();
        }
        private void InputLin_Cancel(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.Cancel();

            // Each sketch node is emptied and removed from SketchList. Because skNode is then
            // null, the next activation rebuilds everything.
            if (skNode != null)
            {
                skNode.ClearDots();
                SketchList.DeleteNode(skNode);
                skNode = null;
            }
            if (skNodes2 != null)
            {
                skNodes2.ClearDots();
                SketchList.DeleteNode(skNodes2);
                skNodes2 = null;
            }
            if (skNodes3 != null)
            {
                skNodes3.ClearDots();
                SketchList.DeleteNode(skNodes3);
                skNodes3 = null;
            }
            iaTool = null;
            isFirst = false;
        }

        private void InputLin_PreRefresh(object sender, ToolEventArgs e)
        {
        }

        private void InputLin_PostRefresh(object sender, ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.PostRefresh();
        }

       private  void iaTool_Finish(object sender, ToolEventArgs e)
       {
        }
        #endregion
        #region 鼠标、键盘、右键等事件

        /// <summary>
        /// 处理右键消息
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public override int OnContextMenu(int X, int Y)
        {
            // A cleared isAllowMenu swallows exactly one right click: the flag is reset and 1 is
            // returned without touching the helper.
            if (!isAllowMenu)
            {
                isAllowMenu = true;
                return 1;
            }

            // With an InputFinished listener, a right click during input pauses the helper, raises
            // the event with false, then clears the sketches and rebuilds the helper. Before input
            // starts, the click goes to the helper instead. Without a listener, the helper always
            // gets the click, or 0 is returned when there is none.
            if (InputFinished != null)
            {
                if (isFirst)
                {
                    if (iaTool != null)
                    {
                        iaTool.Pause();
                    }
                    InputFinished(this, new InputFinishedEventArgs(false));
                    ClearDraft();
                    isFirst = false;
                }
                else
                {
                    if (iaTool != null)
                        return iaTool.OnContextMenu(X, Y);
                }
                return 1;
            }
            else
            {
                if (iaTool != null)
                    return iaTool.OnContextMenu(X, Y);
                else
                    return 0;
            }
        }

        /// <summary>
        /// 处理键盘按下消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            int iResult = 0;
            // Keys handled here end with a refresh. Keys passed to the helper skip it.
            bool canRefresh = true;
            // Arrow keys adjust the width: right and left by 1, up and down by 0.1. Decreases are
            // floored at 0.1 and increases have no upper bound. For example, a width of 0.5 and
            // Left gives -0.5, which is lifted to 0.1.
            if (e.KeyData == Keys.Right)
            {
                this.m_distance += 1;
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(this.m_distance);
                this.roadExtract.Width = this.m_distance;
                if (WidthChanged != null)
                {
                    WidthChanged(this.m_distance);
                }
            }
            else if (e.KeyData == Keys.Left)
            {
                this.m_distance -= 1;
                if (m_distance < 0.1)
                {
                    m_distance = 0.1;
                }
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(m_distance);
                roadExtract.Width = this.m_distance;
                if (WidthChanged != null)
                {
                    WidthChanged(m_distance);
                }
            }
            else if (e.KeyData == Keys.Up)
            {
                this.m_distance += 0.1;
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(this.m_distance);
                this.roadExtract.Width = this.m_distance;
                if (WidthChanged != null)
                {
                    WidthChanged(this.m_distance);
                }
            }
            else if (e.KeyData == Keys.Down)
            {
                this.m_distance -= 0.1;
                if (m_distance < 0.1)
                {
                    m_distance = 0.1;
                }
                ((ExtractDoubleLine)iaTool).SetLpLinWidth(this.m_distance);
                this.roadExtract.Width = this.m_distance;
                if (WidthChanged != null)
                {
                    WidthChanged(this.m_distance);
                }
            }
            else if (e.KeyCode == Keys.F9)
            {
                //F9,恢复上一次解译
                Forward();
                // After a redo or undo the view follows LastCenterDot, which Forward and CallBack
                // update. Jump ignores a null point.
                Dot3D dotWp = PickTool.MpToWp(LastCenterDot, mapControl);
                Jump(dotWp);

            }
            else if (e.KeyCode == Keys.F8)
            {
                //F8,撤销上一次解译
                CallBack();
                Dot3D dotWp = PickTool.MpToWp(LastCenterDot, mapControl);
                Jump(dotWp);
            }
            else if (e.KeyData == Keys.F3)
            {
                // F3 and F1 switch automatic extraction on and off for later left clicks.
                this.isAuto = true;
            }
            else if (e.KeyData == Keys.F1)
            {
                this.isAuto = false;
            }
            else if (e.KeyData == Keys.Escape)
            {
                // Escape cuts everything after the first dot of each sketch, then pans to the
                // remaining first center dot.
                EscapeBack();
                Dot3D dotWp = PickTool.MpToWp(LastCenterDot, mapControl);
                Jump(dotWp);
            }
            else if (iaTool != null)
            {
                // Any other key is copied into a new KeyEventArgs and handled by the helper.
                iResult = iaTool.OnKeyDown(sender, new KeyEventArgs(e.KeyData));
                canRefresh = false;
            }
            if (canRefresh)
            {
                mapControl.TryRefresh();
            }
            return iResult;
        }
        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            MapGIS.Desktop.UI.Controls.StressMapItem.StressSelectSet(mapControl, null, 0);
            if (iaTool != null)
                return iaTool.OnKeyUp(sender, e);
            else
                return 0;
        }

        /// <summary>
        /// 处理鼠标左键双击消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// 处理鼠标左键按下消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            int iResult = 0;
            mapControl.Cursor = System.Windows.Forms.Cursors.Cross;
            if (e.Button == MouseButtons.Left)
            {
                // The first left click marks input as started, which changes how the next right
                // click is handled.
                if (!isFirst)
                {
                    //剩余工作，开始采集事件
                    isFirst = true;

                }
                if (iaTool != null)
                {
                    // centerDot starts as the previous end. The branches below replace it before
                    // the final jump.
                    Dot3D centerDot = this.LastCenterDot;
                    // The helper handles the click first, and the center sketch is read only
                    // afterwards.
                    iResult = iaTool.OnMouseDown(sender, e);
                    if (this.isAuto)
                    {
                        List<Dots> dotss = new List<Dots>();
                        NodeType type = NodeType.GeoCurve;
                        // Only the first dot set returned for the center sketch is used.
                        skNode.GetDots(out dotss, out type);

                        if (dotss.IsNullOrEmpty()) { return iResult; }
                        GeoPoints pnt = new GeoPoints();
                        Dots dots = dotss[0];
                        if (dots == null) { return iResult; }

                        // Extraction needs the last two center dots, so a sketch holding a single
                        // dot stops here. The two dots, with z set to 0, form the seed passed to
                        // Extract.
                        if (dots != null && dots.Count > 0 && dots.Count < (2))
                        {
                            return iResult;
                        }
                        Dot dot2d = dots.GetItem(dots.Count - 2);
                        pnt.Append(new Dot3D(dot2d.X, dot2d.Y, 0));
                        dot2d = dots.GetItem(dots.Count - 1);
                        pnt.Append(new Dot3D(dot2d.X, dot2d.Y, 0));
                        GeoPoints leftPnts = null;
                        GeoPoints rightPnts = null;
                        int cancle = 0;
                        // An exception from the extractor only refreshes the view. The sketches
                        // and the undo history stay unchanged.
                        try
                        {
                            cancle = roadExtract.Extract(pnt, ref leftPnts, ref rightPnts);
                        }
                        catch
                        {
                            mapControl.TryRefresh();
                            return iResult;
                        }
                        // A result below 1 appends no side lines. The last center dot becomes
                        // LastCenterDot, the view pans there, the current end indices are pushed
                        // as one more undo step, and pending redo sets are dropped.
                        if (cancle < 1)
                        {
                            this.LastCenterDot = new Dot3D(dot2d.X, dot2d.Y, 0);
                            centerDot = PickTool.MpToWp(this.LastCenterDot, mapControl);
                            this.Jump(centerDot);//平滑过渡
                            this.RecordEndIndex();//记录最后一次结束索引
                            //83撤销操作
                            if (this.dicDots4Forward != null && dicDots4Forward[1].Count > 0)
                            {
                                dicDots4Forward.Clear();
                                this.dicDots4Forward.Add(1, new List<Dots3D>());
                                this.dicDots4Forward.Add(2, new List<Dots3D>());
                                dicDots4Forward.Add(3, new List<Dots3D>());
                            }
                            //83撤销操作

                            mapControl.TryRefresh();
                            return iResult;
                        }

                        // Empty side results leave the sketches unchanged and push no undo step.
                        if (leftPnts == null || leftPnts.Count == 0 ||
                            rightPnts == null || rightPnts.Count == 0)
                        {
                            mapControl.TryRefresh();
                            DebugTool.yDebugStrTime("当前解译结果点集为空");
                            return iResult;
                        }
                        // The new center dot is computed from the last left point and the last
                        // right point of this extraction.
                        Dot3D dotLeft = leftPnts.GetItem(leftPnts.Count - 1);
                        Dot3D dotRight = rightPnts.GetItem(rightPnts.Count - 1);
                        Dot3D dotCenter = PickTool.GetCenterPnt(dotLeft, dotRight);

                        centerDot = PickTool.MpToWp(dotCenter, mapControl);

                        // The whole left and right results go to their side sketches, but only one
                        // dot is appended to the center sketch, so this step adds one center dot.
                        bool bLeftDot = PickTool.AppendDot3D2Sketch(skNodes2, leftPnts);
                        bool bRightDot = PickTool.AppendDot3D2Sketch(skNodes3, rightPnts);
                        bool bCenterDot = PickTool.AppendDot3D2Sketch(skNode, dotCenter);
                        //将解译后的结束索引记录到字典中。
                        this.RecordEndIndex();
                        this.dicDots4Forward[1].Clear();
                        this.dicDots4Forward[2].Clear();
                        this.dicDots4Forward[3].Clear();
                        this.LastCenterDot = dotCenter;
                    }
                    else
                    {
                        // Manual mode keeps whatever the helper drew and takes its last center dot
                        // as LastCenterDot. The view and the undo history therefore follow
                        // hand-placed points too.
                        List<Dots> dotss_hand = new List<Dots>();
                        NodeType type_hand = NodeType.GeoCurve;
                        skNode.GetDots(out dotss_hand, out type_hand);

                        if (!dotss_hand.IsNullOrEmpty())
                        {
                            Dots dotsHand = dotss_hand[0];
                            if (dotsHand != null && dotsHand.Count > 0)
                            {
                                Dot dH = dotsHand.GetItem(dotsHand.Count - 1);
                                this.LastCenterDot = new Dot3D(dH.X, dH.Y, 0);
                            }
                        }

                        this.RecordEndIndex();
                        //83撤销操作
                        if (this.dicDots4Forward != null && dicDots4Forward[1].Count > 0)
                        {
                            dicDots4Forward.Clear();
                            this.dicDots4Forward.Add(1, new List<Dots3D>());
                            this.dicDots4Forward.Add(2, new List<Dots3D>());
                            dicDots4Forward.Add(3, new List<Dots3D>());
                        }
                        //83撤销操作
                        centerDot = PickTool.MpToWp(this.LastCenterDot, mapControl);
                    }

                    if (centerDot != null)
                    {

                        Jump(centerDot);
                    }
                }
                mapControl.TryRefresh();
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click goes to the helper and then wipes the undo and redo history.
                if (iaTool != null)
                    iResult = iaTool.OnMouseDown(sender, e);
              
                //83撤销功能的参数初始化
                InitParam();
            }
            return iResult;
        }


        /// <summary>
        /// 初始化撤销的参数
        /// </summary>
        private void InitParam()
        {
            // Missing dictionaries are recreated. Both are then rebuilt with key 1 for skNodes2,
            // key 2 for skNode and key 3 for skNodes3, the same pairing that every undo and redo
            // method uses.
            if (this.dicEndIndex4Back == null)
            {
                this.dicEndIndex4Back = new Dictionary<int, List<int>>();
            }
            if (this.dicDots4Forward == null)
            {
                this.dicDots4Forward = new Dictionary<int, List<Dots3D>>();
            }

            this.dicEndIndex4Back.Clear();
            this.dicDots4Forward.Clear();

            // Each end-index list is seeded with 0. A list of Count 1 therefore holds no step, and
            // the seed keeps index 0, the first dot, out of every undo cut.
            dicEndIndex4Back.Add(1, new List<int>() { 0 });
            dicEndIndex4Back.Add(2, new List<int>() { 0 });
            dicEndIndex4Back.Add(3, new List<int>() { 0 });

            // The redo lists start empty; each undo pushes one point set per sketch.
            dicDots4Forward.Add(1, new List<Dots3D>());
            dicDots4Forward.Add(2, new List<Dots3D>());
            dicDots4Forward.Add(3, new List<Dots3D>());


        }

        /// <summary>
        /// 将当前地图跳转到所需的位置.
        /// </summary>
        private void Jump(Dot3D dotWp)
        {
            //如果点集为空,则不进行跳转.
            if (dotWp == null) { return; }


            //防止跳转用户看不到
            int width = mapControl.ViewWidth; ;
            // The view size and the window point go to InputPointOnEdge, which fills CProint by
            // reference.
            int height = mapControl.ViewHeight;

            Point CProint;
            CProint = new Point();


            MapLayer curLayers = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.GeoPoint);

            // When InputPointOnEdge returns 1, the window point is converted to a map point and
            // the view jumps there. Otherwise PickTool.JudgeBeyondMapcontrol picks a jump point
            // from LastCenterDot.
            if (1 == MapGIS.MapEditor.CommMethods.InputPointOnEdge((int)dotWp.X, (int)dotWp.Y, width, height, ref CProint))
            {

                // The active point layer, if any, gives the spatial reference.
                Dot ddp = CoordinateTran.WpToDp(this.transformation, curLayers != null ? curLayers.GetSrefInfo() : null, (int)dotWp.X, (int)dotWp.Y);
                mapControl.JumpTo(ddp);
            }
            else
            {
                Dot jumpPot = PickTool.JudgeBeyondMapcontrol(mapControl, this.LastCenterDot);
                mapControl.JumpTo(jumpPot);
            }

        }

        /// <summary>
        /// 撤销上一次解译
        /// </summary>
        private void CallBack()
        {
            // Undo needs at least one step beyond the seed, and only the key 1 list is checked.
            // For example, a center list [0, 5, 9] undoes center dots 6 to 9 and leaves [0, 5].
            if (this.dicEndIndex4Back[1].Count < 2) { return; }//至少有一个进入了记录.


            //列表中最下标中的记录值,存储的就是上次解译结束的最下标位置.
            //从草图结点中找出本次与上次解译区间段的点，转存到一个bakDots变量中。该变量的下标使用dicEndIndex4Back中记录的中心线、左线、右线结点下标
            List<int> endIndex1 = this.dicEndIndex4Back[1];
            List<int> endIndex2 = this.dicEndIndex4Back[2];
            List<int> endIndex3 = this.dicEndIndex4Back[3];
            // Each segment runs from one past the previous end index to the latest end index. It
            // is saved before deletion so that F9 can restore it.
            Dots3D bakDots1 = PickTool.GetDots3dFromSketch(skNodes2, endIndex1[endIndex1.Count - 2] + 1, endIndex1[endIndex1.Count - 1], NodeType.GeoCurve);
            Dots3D bakDots2 = PickTool.GetDots3dFromSketch(skNode, endIndex2[endIndex2.Count - 2] + 1, endIndex2[endIndex2.Count - 1], NodeType.GeoCurve);
            Dots3D bakDots3 = PickTool.GetDots3dFromSketch(skNodes3, endIndex3[endIndex3.Count - 2] + 1, endIndex3[endIndex3.Count - 1], NodeType.GeoCurve);


            //草图中的数据已经记录,可以删除后面草图要撤销的点了
            bool ok1 = PickTool.deleteSketchDot(skNode, endIndex2[endIndex2.Count - 2] + 1, endIndex2[endIndex2.Count - 1]);
            bool ok2 = PickTool.deleteSketchDot(skNodes2, endIndex1[endIndex1.Count - 2] + 1, endIndex1[endIndex1.Count - 1]);
            bool ok3 = PickTool.deleteSketchDot(skNodes3, endIndex3[endIndex3.Count - 2] + 1, endIndex3[endIndex3.Count - 1]);


            // All three deletes have already run, so a failure may leave the sketches partly cut.
            // The whole history is dropped rather than left out of step with them.
            if (!ok1 || !ok2 || !ok3)
            {
                DebugTool.yDebugStrTime("F8撤销失败,重置用于撤销/恢复撤销的记录.");
                //初始化
                InitParam();
                return;
            }

            //最后一次解译的点集可以从sketch中清除,所以可以维护一份sketch的索引续记录了.
            this.dicEndIndex4Back[1].RemoveAt(endIndex1.Count - 1);
            this.dicEndIndex4Back[2].RemoveAt(endIndex2.Count - 1);
            this.dicEndIndex4Back[3].RemoveAt(endIndex3.Count - 1);

            //把要恢复的点集存放到字典里面.
            if (bakDots1 != null && bakDots2 != null && bakDots3 != null)
            {

                // The three saved sets go onto the redo stacks as one step, under the same keys as
                // their sketches.
                this.dicDots4Forward[1].Add(bakDots1);
                this.dicDots4Forward[2].Add(bakDots2);
                this.dicDots4Forward[3].Add(bakDots3);

                // LastCenterDot moves to the center dot at the new last end index, which is index
                // 5 in the example above.
                this.LastCenterDot = PickTool.GetDot3dByIndex(this.skNode, this.dicEndIndex4Back[2][this.dicEndIndex4Back[2].Count - 1], NodeType.GeoCurve);


            }
            else
            {
                DebugTool.yDebugStrTime("F8撤销成功,但记录当前撤销信息失败,重置用于撤销/恢复撤销的记录.");
                InitParam();
            }



        }

        /// <summary>
        /// 撤销操作的意外值处理
        /// </summary>
        private void EscapeBack()
        {
            List<int> endIndex1 = this.dicEndIndex4Back[1];//主路 最后一个endIndex1.
            List<int> endIndex2 = this.dicEndIndex4Back[2];//中心路
            List<int> endIndex3 = this.dicEndIndex4Back[3];//次路
            // When the key 1 or key 2 list holds only the seed, or the center end index is 1 or
            // less, nothing lies past the first dot to cut. In that case only the history is
            // reset.
            if ((endIndex1.Count == 1 || endIndex2.Count == 1) || endIndex2[endIndex2.Count - 1] <= 1)
            {
                //记录数小于一条，则进行初始化
                InitParam();
                return;
            }

            //从草图结点中找出本次与上次解译区间段的点，转存到一个bakDots变量中。该变量的下标使用dicEndIndex4Back中记录的中心线、左线、右线结点下标
            Dots3D bakDots1 = PickTool.GetDots3dFromSketch(skNodes2, 1, endIndex1[endIndex1.Count - 1], NodeType.GeoCurve);
            Dots3D bakDots2 = PickTool.GetDots3dFromSketch(skNode, 1, endIndex2[endIndex2.Count - 1], NodeType.GeoCurve);
            Dots3D bakDots3 = PickTool.GetDots3dFromSketch(skNodes3, 1, endIndex3[endIndex3.Count - 1], NodeType.GeoCurve);


            //草图中的数据已经记录,可以删除后面草图要撤销的点了
            bool ok1 = PickTool.deleteSketchDot(skNode, 1, endIndex2[endIndex2.Count - 1]);
            bool ok2 = PickTool.deleteSketchDot(skNodes2, 1, endIndex1[endIndex1.Count - 1]);
            bool ok3 = PickTool.deleteSketchDot(skNodes3, 1, endIndex3[endIndex3.Count - 1]);


            //清空当前维护的记录信息,索引,可撤销的三条点集....
            InitParam();

            if (bakDots1 == null || bakDots2 == null || bakDots3 == null
                || ok1 == false || ok2 == false || ok3 == false
                )
            {
                // A failed save or delete returns here with an empty history.
                return;
            }

            //把要恢复的点集存放到字典里面.
            this.dicDots4Forward[1].Add(bakDots1);
            this.dicDots4Forward[2].Add(bakDots2);
            this.dicDots4Forward[3].Add(bakDots3);

            //此方法中不要置空
            this.LastCenterDot = PickTool.GetDot3dByIndex(this.skNode, this.dicEndIndex4Back[2][this.dicEndIndex4Back[2].Count - 1], NodeType.GeoCurve);



        }

        /// <summary>
        /// 恢复上次撤销
        /// </summary>
        private void Forward()
        {
            // Redo needs a saved step. Only the key 1 list is checked, because the three lists are
            // filled and emptied together.
            if (this.dicDots4Forward[1].Count < 1) { return; }

            //判断要添加的点集不能为空
            List<Dots3D> dotsL = this.dicDots4Forward[1];
            List<Dots3D> dotsM = this.dicDots4Forward[2];
            List<Dots3D> dotsR = this.dicDots4Forward[3];
            if (dotsL[dotsL.Count - 1] == null || dotsM[dotsM.Count - 1] == null || dotsR[dotsR.Count - 1] == null
                )
            {
                DebugTool.yDebugStrTime("获取最后一次点集为空,恢复撤销失败!");
                return;
            }


            //根据记录的索引从最后一次解译的位置,添加相关的点集.
            bool okR = PickTool.AppendDot3D2Sketch(this.skNodes2, dotsL[dotsL.Count - 1], 0);
            bool okM = PickTool.AppendDot3D2Sketch(this.skNode, dotsM[dotsM.Count - 1], 0);
            bool okL = PickTool.AppendDot3D2Sketch(this.skNodes3, dotsR[dotsR.Count - 1], 0);


            if (!okM || !okR || !okL)
            {

                DebugTool.yDebugStrTime("F9恢复失败,重置用于撤销/恢复撤销的记录.");
                InitParam();
                return;
            }

            //把添加后的点集在存储草图相应的索引记录到记录列表中去.
            int EI2 = PickTool.GetSknodeEndIndex(this.skNodes2, NodeType.GeoCurve);
            int EI = PickTool.GetSknodeEndIndex(this.skNode, NodeType.GeoCurve);
            int EI3 = PickTool.GetSknodeEndIndex(this.skNodes3, NodeType.GeoCurve);

            //用于撤销的记录重置.
            if (EI < 0 || EI2 < 0 || EI3 < 0)
            {
                DebugTool.yDebugStrTime("F9恢复失败,重置用于撤销/恢复撤销的记录.");
                InitParam();
                return;
            }

            //记录恢复之后的结束索引
            this.dicEndIndex4Back[1].Add(EI2);
            this.dicEndIndex4Back[2].Add(EI);
            this.dicEndIndex4Back[3].Add(EI3);

            //把恢复用的列表中的没有用的要恢复的点集亲空.
            this.dicDots4Forward[1].RemoveAt(dotsL.Count - 1);
            this.dicDots4Forward[2].RemoveAt(dotsM.Count - 1);
            this.dicDots4Forward[3].RemoveAt(dotsR.Count - 1);


            //重新赋值最后解译的中心线点集
            this.LastCenterDot = PickTool.GetDot3dByIndex(this.skNode, EI, NodeType.GeoCurve);



        }

        /// <summary>
        /// 撤销操作时,移除上次解译掺杂在这次的一部分入非其他3路的公共部分(暂时弃用)
        /// </summary>
        /// <returns></returns>
        private bool RemoveCurDraw()
        {
            // For each sketch, the dots past its last recorded end index are deleted, which are
            // points drawn since the last recorded step. A negative current end skips that sketch,
            // and the method always returns true.
            List<int> endIndex1 = this.dicEndIndex4Back[1];
            int endIndex3R = PickTool.GetSknodeEndIndex(this.skNodes2, NodeType.GeoCurve);
            if (endIndex3R > -1)
            {
                if (endIndex1[endIndex1.Count - 1] + 1 <= endIndex3R)
                    PickTool.deleteSketchDot(this.skNodes2, endIndex1[endIndex1.Count - 1] + 1, endIndex3R);
            }


            List<int> endIndex2 = this.dicEndIndex4Back[2];
            int endIndex3M = PickTool.GetSknodeEndIndex(this.skNode, NodeType.GeoCurve);
            if (endIndex3M > -1)
            {
                if (endIndex2[endIndex2.Count - 1] + 1 <= endIndex3M)
                    PickTool.deleteSketchDot(this.skNode, endIndex2[endIndex2.Count - 1] + 1, endIndex3M);
            }


            List<int> endIndex3 = this.dicEndIndex4Back[3];
            int endIndex3L = PickTool.GetSknodeEndIndex(this.skNodes3, NodeType.GeoCurve);

            if (endIndex3L > -1)
            {
                if (endIndex3[endIndex3.Count - 1] + 1 <= endIndex3L)
                    PickTool.deleteSketchDot(this.skNodes3, endIndex3[endIndex3.Count - 1] + 1, endIndex3L);
            }
            return true;




        }

        /// <summary>
        /// 记录结束索引
        /// </summary>
        /// <returns></returns>
        private bool RecordEndIndex()
        {
            // The current last index of each sketch is pushed as one undo step, in the order key 1
            // (skNodes2), key 2 (skNode), key 3 (skNodes3). The method always returns true.
            int EI2 = PickTool.GetSknodeEndIndex(this.skNodes2, NodeType.GeoCurve);
            this.dicEndIndex4Back[1].Add(EI2);

            int EI = PickTool.GetSknodeEndIndex(this.skNode, NodeType.GeoCurve);
            this.dicEndIndex4Back[2].Add(EI);

            int EI3 = PickTool.GetSknodeEndIndex(this.skNodes3, NodeType.GeoCurve);
            this.dicEndIndex4Back[3].Add(EI3);

            return true;
        }

        /// <summary>
        /// 处理鼠标移动消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {

            int iResult = 0;
            if (iaTool != null)
                iResult = iaTool.OnMouseMove(sender, e);
            return iResult;
        }

        /// <summary>
        /// 处理鼠标左键弹起消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (iaTool != null)
                return iaTool.OnMouseUp(sender, e);
            else
                return 0;
        }

        /// <summary>
        /// 处理鼠标滚轮消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel events are neither handled here nor passed to the helper.
            return 0;
        }
        #endregion
        #region 变换函数

        /// <summary>
        /// 平移，此功能已经取消
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override bool Move(int x, int y)
        {
            // Returning false declines the move; rotate and zoom below decline in the same way.
            return false;
        }

        /// <summary>
        /// 旋转，此功能已经取消
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public override bool Rotate(int x, int y, double angle)
        {
            return false;
        }

        /// <summary>
        /// 缩放，此功能已经取消
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public override bool Zoom(double scale)
        {
            return false;
        }
        #endregion
    }
}
