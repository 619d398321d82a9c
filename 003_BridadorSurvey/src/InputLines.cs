/*
 * Interactive map tool for sketching several parallel lines at once, one center sketch node plus
 * two lists of side nodes, to be turned into adjacent strips. SetLinesWidth must run before the
 * tool is activated, because CreateIATool reads RegCount and the width lists it fills. Activation
 * creates the nodes and an IALinesEx tool and starts it. Keyboard, mouse and refresh events are
 * then forwarded to that inner tool. A right-click menu can finish input by raising InputFinished,
 * and Cancel removes the center node so the next activation builds everything afresh. Move, rotate
 * and zoom are declined.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;
using MapGIS.GeoObjects.Att;
using MapGIS.MapEditor;

using MapGIS.Desktop.UI.Controls;

namespace Bridador.Survey
{
    public class InputLines : MapGIS.GISControl.SketchTool
    {
        /// <summary>
        /// Inner tool that does the real sketching; it is null before activation and after Cancel,
        /// and every forwarding method checks for that.
        /// </summary>
        private IABasTool iaTool = null;
        /// <summary>
        /// Center sketch node; CreateIATool does nothing while it is non-null, so it must be
        /// cleared before the tool can be rebuilt.
        /// </summary>
        public  SketchNode skNode = null;
        private MapControl mapControl = null;
        private Transformation transformation   = null;
        /// <summary>
        /// Cumulative offsets of the side lines on each side, filled by SetLinesWidth and handed to
        /// IALinesEx.
        /// </summary>
        public List<double> widthUp = new List<double>();
        public List<double> widthLow = new List<double>();
        public List<double> allWidth = new List<double>();
        /// <summary>
        /// Number of strips requested; it sets how many side nodes CreateIATool creates.
        /// </summary>
        private int RegCount = 0;
        public List<SketchNode> skNodes2 = new List<SketchNode>();
        public List<SketchNode> skNodes3 = new List<SketchNode>();
        /// <summary>
        /// Set by a left click and reset when input is finished, cleared or canceled. It decides
        /// whether the context menu finishes input or is forwarded.
        /// </summary>
        private bool isFirst = false;
        public bool isMidLine = false;
        private bool isAllowMenu = true;
        private Point pointMove = new Point();
        private LinType linType = LinType.IALine;
        /// <summary>
        /// When no transformation is passed, the control's own transformation is used.
        /// </summary>
        public InputLines(MapGIS.GISControl.MapControl control, MapGIS.GeoMap.Transformation transformation, LinType linType)
            : base(control)
        {
            this.mapControl = control;
            this.transformation = transformation;
            this.linType = linType;
            if (this.transformation == null && this.mapControl != null)
                this.transformation = mapControl.Transformation;

            this.Active += new MapGIS.GeoMap.ToolEventHandler(this.InputLines_Active);
            this.Unactive += new MapGIS.GeoMap.ToolEventHandler(this.InputLines_Unactive);
            this.Cancel += new MapGIS.GeoMap.ToolEventHandler(this.InputLines_Cancel);
            this.PreRefresh += new MapGIS.GeoMap.ToolEventHandler(this.InputLines_PreRefresh);
            this.PostRefresh += new MapGIS.GeoMap.ToolEventHandler(this.InputLines_PostRefresh);
        }


        public event MapGIS.MapEditor.InputFinishedEventHandler InputFinished;
        public event System.EventHandler InputStarted;
        public event MapGIS.MapEditor.InputEndedEventHandler InputEnded;
        public event MapGIS.MapEditor.InputCanceledEventHandler InputCanceled;


        //激活
        private void InputLines_Active(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            StressMapItem.ClearStress(mapControl);
            mapControl.Cursor = Cursors.Cross;
            // Nodes and the inner tool are built only when one of them is missing, so reactivating
            // after a pause keeps the sketch in progress.
            if (iaTool == null || skNode == null)
                CreateIATool();
            if (iaTool != null)
                iaTool.Start();
        }

        //休眠
        private void InputLines_Unactive(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            mapControl.Cursor = System.Windows.Forms.Cursors.Default;

            // Deactivation pauses rather than cancels, so the dots drawn so far stay for the next
            // activation.
            if (iaTool != null)
                iaTool.Pause();
        }

        private void InputLines_Cancel(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.Cancel();

            // The center node is removed from the sketch list and nulled, and the side nodes are
            // only emptied. The next CreateIATool deletes the old side nodes from the list before
            // making new ones.
            if (skNode != null)
            {
                skNode.ClearDots();
                SketchList.DeleteNode(skNode);
                skNode = null;
            }
            if (skNodes2 != null)
            {
                for (int i = 0; i < skNodes2.Count; i++)
                {
                    skNodes2[i].ClearDots();
                }
            }
            if (skNodes3 != null)
            {
                for (int i = 0; i < skNodes3.Count; i++)
                {
                    skNodes3[i].ClearDots();
                }
            }
            // Dropping the inner tool makes the next activation call CreateIATool.
            iaTool = null;
            isFirst = false;
        }

        private void InputLines_PreRefresh(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
        }

        private void InputLines_PostRefresh(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {
            if (iaTool != null)
                iaTool.PostRefresh();
        }

        private void iaTool_Finish(object sender, MapGIS.GeoMap.ToolEventArgs e)
        {

        }

        /// <summary>
        /// Empties the dots of every node but keeps the nodes and the inner tool, so drawing can
        /// start again at once.
        /// </summary>
        private void ClearNode()
        {
            if (skNode != null)
            {
                skNode.ClearDots();
            }
            if (skNodes2 != null && skNodes2.Count > 0)
            {
                for (int i = 0; i < skNodes2.Count; i++)
                {
                    skNodes2[i].ClearDots();
                }
            }
            if (skNodes3 != null && skNodes3.Count > 0)
            {
                for (int i = 0; i < skNodes3.Count; i++)
                {
                    skNodes3[i].ClearDots();
                }
            }
        }

        private void CreateIATool()
        {
            if (skNode != null)
                return;

            if (iaTool != null)
            {
                iaTool.Dispose();
                iaTool = null;
            }

            // Every node is created as a curve, and the editor's reduce rate is applied to each
            // node once the inner tool exists.
            MapGIS.GeoMap.NodeType nodeType = NodeType.Curve;
            MapGIS.GeoMap.EditUtility.EditDefParam editDefParam = new MapGIS.GeoMap.EditUtility.EditDefParam();
            mapControl.GisEnvironment.GetEditParam(ref editDefParam);
            skNode = (SketchList == null) ? null : SketchList.CreateNode(nodeType);
            // Without a sketch list no nodes can be made, so the side lists are just emptied and
            // the center node stays null.
            if (SketchList == null)
            {
                skNodes2.Clear();
                skNodes3.Clear();
            }
            else
            {
                if (skNodes2 != null)
                {
                    foreach (MapGIS.GeoMap.SketchNode old in skNodes2)
                        SketchList.DeleteNode(old);
                    skNodes2.Clear();
                }
                if (skNodes3 != null)
                {
                    foreach (MapGIS.GeoMap.SketchNode old in skNodes3)
                        SketchList.DeleteNode(old);
                    skNodes3.Clear();
                }
                // The strip count is rounded up to an even number and split evenly between the two
                // side lists. RegCount 3 gives num 4 and two nodes in each list; RegCount 4 gives
                // two in each as well.
                int num = this.RegCount;
                if ((this.RegCount % 2) != 0)
                {
                    num++;
                }
                if (skNodes2 != null && RegCount > 0)
                {
                    for (int i = 0; i < (num / 2); i++)
                    {
                        MapGIS.GeoMap.SketchNode item = SketchList.CreateNode(nodeType);
                        skNodes2.Add(item);
                    }
                }
                if (skNodes3 != null && num > 0)
                {
                    for (int i = 0; i < (num / 2); i++)
                    {
                        MapGIS.GeoMap.SketchNode item = SketchList.CreateNode(nodeType);
                        skNodes3.Add(item);
                    }
                }
            }
            // The side node lists and the width lists are passed by reference, so their current
            // contents define the lines the inner tool draws.
            iaTool = new BridadorGISControlClr.IALinesEx(mapControl, skNode, skNodes2, skNodes3, widthLow, widthUp, isMidLine, true, transformation, SketchList, true);

            if (skNode != null)
                skNode.SetReduceRate(editDefParam.ReduceRate);
            
            if (skNodes2 != null && skNodes2.Count > 0)
            {
                for (int i = 0; i < skNodes2.Count; i++)
                {
                    skNodes2[i].SetReduceRate(editDefParam.ReduceRate);
                }
            }
            if (skNodes3 != null && skNodes3.Count > 0)
            {
                for (int i = 0; i < skNodes3.Count; i++)
                {
                    skNodes3[i].SetReduceRate(editDefParam.ReduceRate);
                }
            }
            // Stress highlighting is cleared before the inner tool starts, so earlier highlights
            // are not left on the map while drawing.
            if (iaTool != null)
            {
                StressMapItem.ClearStress(mapControl);
                iaTool.Start();
                iaTool.Finish += new MapGIS.GeoMap.ToolEventHandler(this.iaTool_Finish);
            }
        }

        public override int OnContextMenu(int X, int Y)
        {
            // While isAllowMenu is false, one context menu request is swallowed and the flag is
            // set back to true.
            if (!isAllowMenu)
            {
                isAllowMenu = true;
                return 1;
            }
            else if (InputFinished != null)
            {
                // With a listener attached, a right click after drawing has begun finishes input:
                // InputFinished is raised with false, the dots are cleared and the drawing flag
                // resets. Before any left click the request goes to the inner tool.
                if (isFirst)
                {
                    InputFinished(this, new MapGIS.MapEditor.InputFinishedEventArgs(false));
                    ClearNode();
                    isFirst = false;
                }
                else
                {
                    if (null != this.iaTool)
                        return this.iaTool.OnContextMenu(X, Y);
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

        public override int OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (iaTool != null)
                return iaTool.OnKeyDown(sender, e);
            else
                return 0;
        }

        public override int OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Stress on the selection is cleared on every key release, before the key is
            // forwarded.
            StressMapItem.StressSelectSet(mapControl, null, 0);
            if (this.iaTool != null)
                return this.iaTool.OnKeyUp(sender, e);
            else
                return 0;
        }

        public override int OnMouseDbClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// Returns the first editable layer of the given type among the visible layers of the
        /// active map, or null when there is no control, active map or such layer.
        /// </summary>
        private MapGIS.GeoMap.MapLayer GetAcitveLayer(MapGIS.GeoMap.EditLayerType dataType)
        {
            MapGIS.GeoMap.MapLayer layer = null;
            MapGIS.GeoMap.Map map = null;
            if (this.mapControl != null)
            {
                map = this.mapControl.ActiveMap;
                if (map != null)
                {
                    System.Collections.Generic.List<MapGIS.GeoMap.MapLayer> editLayer = map.GetEditLayer(dataType, MapGIS.GeoMap.SelectLayerControl.AllVisible);
                    if (editLayer != null && editLayer.Count > 0)
                        layer = editLayer[0];
                }
            }
            return layer;
        }

        public override int OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int rtn = 0;
            this.mapControl.Cursor = Cursors.Cross;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // A left click marks drawing as started, so a later context menu finishes input
                // instead of passing through.
                if (!isFirst)
                {
                    isFirst = true;
                }
                if (this.iaTool != null)
                {
                    rtn = this.iaTool.OnMouseDown(sender, e);

                    int nWidth = this.mapControl.ViewWidth; int nHeigth = this.mapControl.ViewHeight;

                    MapGIS.GeoMap.MapLayer lyrReg = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.Region);
                    Point pt = new Point();
                    // When the click falls on the view's edge, the window point is converted to
                    // map coordinates using the active region layer's spatial reference, and the
                    // map jumps there so drawing can go on past the visible area.
                    if (1 == MapGIS.MapEditor.CommMethods.InputPointOnEdge(e.X, e.Y, nWidth, nHeigth, ref pt))
                    {
                        MapGIS.GeoObjects.Geometry.Dot ptCur = MapGIS.Desktop.UI.Controls.CoordinateTran.WpToDp(transformation, lyrReg.GetSrefInfo(), e.Location);
                        mapControl.JumpTo(ptCur);
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // As in the left-button branch, the click goes to the inner tool when it exists.
                if (this.iaTool != null)
                    rtn = this.iaTool.OnMouseDown(sender, e);
            }
            return rtn;
        }

        public override int OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int rtn = 0;
            // The last cursor position is kept on every move, whether or not an inner tool exists.
            pointMove = e.Location;
            if (this.iaTool != null)
                rtn = this.iaTool.OnMouseMove(sender, e);
            return rtn;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (this.iaTool != null)
            {
                return this.iaTool.OnMouseUp(sender, e);
            }
            return 0;
        }

        public override int OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            return 0;
        }

        /// <summary>
        /// Move, rotate and zoom are refused with false, and the double-click and wheel handlers
        /// return 0.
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
        /// Reports the line type given to the constructor.
        /// </summary>
        public override int SubType
        {
            get
            {
                return (int)linType;
            }
        }

        /// <summary>
        /// Clears all dots and then, if an inner tool exists, cancels, refreshes and disposes it,
        /// disposes the center node and rebuilds both. skNode is nulled first because CreateIATool
        /// returns at once while it is set.
        /// </summary>
        private void ClearDraft()
        {
            skNode.ClearDots();
            if (skNodes2 != null)
            {
                for (int i = 0; i < skNodes2.Count; i++)
                {
                    skNodes2[i].ClearDots();
                }
            }
            if (skNodes3 != null)
            {
                for (int i = 0; i < skNodes3.Count; i++)
                {
                    skNodes3[i].ClearDots();
                }
            }
            isFirst = false;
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
            return;
        }

        /// <summary>
        /// A count that fails to parse becomes 3. A missing or unparsable width, or a width of 0,
        /// becomes 200, and text past the count is ignored. allWidth is replaced, while widthUp and
        /// widthLow receive new entries without being cleared here. A count of zero or less adds no
        /// entries.
        /// </summary>
        public void SetLinesWidth(string widthsTxt,string regCountStr)
        {
            int regCount = 0;
            if (!int.TryParse(regCountStr, out regCount))
            {
                regCount = 3;
            }
            RegCount = regCount;

            List<double> widths = new List<double>();
            string[] strWidths = widthsTxt.Split(new Char[] { ';' });
            if (strWidths == null || strWidths.Length < 1)
            {
                for (int i = 0; i < regCount; i++)
                {
                    widths.Add(200);
                }
            }
            for (int i = 0; i < regCount; i++)
            {
                //当前线宽
                double width = 0;
                if (i >= strWidths.Length)
                {
                    width = 200;
                }
                else
                {
                    if (!double.TryParse(strWidths[i],out width) || width == 0)
                    {
                        width = 200;
                    }
                }
                widths.Add(width);
            }
            allWidth = widths;
            // Odd count: the middle strip straddles the center line, so every offset starts from
            // half its width. For widths 10;20;30, half of 20 is 10, giving widthUp [20, 10] and
            // widthLow [10, 40].
            if (regCount % 2 == 1)
            {
                isMidLine = false;
                double width = widths[regCount / 2] / 2;
                for (int i = 0; i <= regCount / 2; i++)
                {
                    double upWidth = width;
                    for (int j = i; j < regCount / 2; j++)
                    {
                        upWidth += widths[j];
                    }
                    widthUp.Add(upWidth);
                }
                for (int i = regCount / 2; i <= regCount - 1; i++)
                {
                    double downweidth = width;
                    for (int j = regCount / 2 + 1; j <= i; j++)
                    {
                        downweidth += widths[j];
                    }
                    widthLow.Add(downweidth);
                }
            }
            // Even count: the center line is itself a boundary, so offsets start at 0. For widths
            // 10;20;30;40 this gives widthUp [30, 20] (sums from index i up to the middle) and
            // widthLow [30, 70] (running sums from the middle down).
            if (regCount % 2 == 0)
            {
                isMidLine = true;
                //中间线两边宽度之间有一半为0
                for (int i = 0; i < regCount / 2; i++)
                {
                    double upWidth = 0;
                    for (int j = i; j < regCount / 2; j++)
                    {
                        upWidth += widths[j];
                    }
                    widthUp.Add(upWidth);
                }
                for (int i = regCount / 2; i < regCount; i++)
                {
                    double downweidth = 0;
                    for (int j = regCount / 2; j <= i; j++)
                    {
                        downweidth += widths[j];
                    }
                    widthLow.Add(downweidth);
                }
            }
        }

    }
}
