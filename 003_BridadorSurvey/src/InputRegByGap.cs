/*
 * Lets the user click the map to add an area feature and records it as one undoable edit. The
 * constructor stores the map control and screen-to-map transformation, then hooks the tool's
 * lifecycle events. A left click goes from OnMouseDown to CrtRegByPoint. That method converts the
 * point to layer coordinates and passes it to a gap operation that returns a feature ID. It then
 * calculates the geometry, logs an add to the edit history, redraws and opens the attribute
 * editor. A key press opens the area graphics-parameter dialog when it matches the configured
 * hotkey.
 */
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using System.Drawing;
using System.Windows.Forms;

using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;

using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using ZCDataCheck;
using Bridador.BaseOper;
using MapGIS.Desktop.UI.Controls;


namespace Bridador.Survey
{
    /// <summary>
    /// 综合录入时，按间隙线生成区要素的工具类
    /// </summary>
    public class InputRegByGap : GISBasTool
    {
        private MapControl mapControl;
        private Transformation transformation;
        private MapGIS.MapEditor.Plugin.RegTipMessage tipMessage = null;//录入提示信息

        #region 构造函数
        /// <summary>
        /// 以控件Mapcontrol和屏幕输入坐标转平面坐标的对象为输入参数生成InputRegByGap类对象
        /// </summary>
        /// <param name="control">Mapcontrol对象</param>
        /// <param name="transformation">屏幕输入坐标转平面坐标的对象类</param>
        public InputRegByGap(MapControl control, Transformation transformation)
        {
            mapControl = control;
            this.transformation = transformation;

            // When no transformation is passed, the control's own transformation is used. If both
            // are null, the field stays null and OnMouseDown never creates features.
            if ((this.transformation == null) && (mapControl != null))
                this.transformation = mapControl.Transformation;

            this.Active += new ToolEventHandler(SelectData_Active);
            this.Unactive += new ToolEventHandler(SelectData_Unactive);
            this.Cancel += new ToolEventHandler(SelectData_Cancel);
            this.PreRefresh += new ToolEventHandler(SelectData_PreRefresh);
            this.PostRefresh += new ToolEventHandler(SelectData_PostRefresh);
            //界面上存储录入提示
            tipMessage = new MapGIS.MapEditor.Plugin.RegTipMessage(16, control);
            tipMessage.Process(false);
        }
        #endregion

        /// <summary>
        /// 按间隙线录入区要素
        /// </summary>
        /// <param name="pt"></param>
        private void CrtRegByPoint(Point pt)
        {
            if (mapControl!=null)
            {
                MapGIS.GeoMap.Map m = mapControl.ActiveMap;
                if (m!=null)
                {
                    // Only the first layer in the returned list is used. A null or empty list
                    // means the click adds nothing.
                    List<MapGIS.GeoMap.MapLayer> list = m.GetEditLayer(MapGIS.GeoMap.EditLayerType.aAssFeatureLayer, MapGIS.GeoMap.SelectLayerControl.aSelectableLayer);
                    if (list!=null&&list.Count>0)
                    {
                        MapGIS.GeoMap.MapLayer layer = list[0];
                        // The click arrives in window pixels and is converted into the layer's own
                        // spatial reference, so the gap operation receives layer coordinates.
                        MapGIS.GeoObjects.Geometry.Dot dot = MapGIS.Desktop.UI.Controls.CoordinateTran.WpToLp(transformation, layer.GetSrefInfo(), pt);
                        MapGIS.GeoDataBase.SFeatureCls fc = layer.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                        MapGIS.GeoObjects.Info.GeomInfo geomInfo = new MapGIS.GeoObjects.Info.RegInfo();
                        MapGIS.GeoObjects.Att.Record rd = new MapGIS.GeoObjects.Att.Record();
                        mapControl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref rd);

                        long nFID = 0;
                        GapOperCls gapOper = new GapOperCls();
                        // The returned ID decides everything that follows: a positive value means
                        // a feature was added, while zero or a negative value skips the geometry,
                        // history, redraw and attribute steps.
                        nFID = gapOper.ExcuteGapOper(mapControl, fc, dot);

                        if (nFID > 0)
                        {
                            // The feature's geometry values are calculated before the edit is
                            // logged, so the history entry refers to a finished feature.
                            fc.CalcGeomFeature(nFID);
                            // Start and End bracket one history transaction. The single atomic add
                            // operation logged inside it covers the new record, so one undo
                            // removes the whole feature.
                            mapControl.EditHistory.Start(this.ToString());
                            mapControl.EditHistory.AppendDevEnv(m.Handle);
                            MapGIS.GeoMap.VectorAtomOperData atomOper = new MapGIS.GeoMap.VectorAtomOperData();
                            atomOper.OperType = MapGIS.GeoMap.OperationType.aAdd;
                            atomOper.OperDataType = MapGIS.GeoMap.OperationDataType.aRecordSet;
                            atomOper.SetOperData(layer, nFID, true);
                            mapControl.EditHistory.Append(atomOper);

                            //将数据层在输出端的坐标转为输入端的坐标
                            TransParam transP = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(transformation, layer);

                            //重画，局部刷新
                            if (!(mapControl.TryRefresh() > 0))
                                MapGIS.GeoMap.EditUtility.EditXORDraw.DrawElem(mapControl.Display, layer, nFID, MapGIS.GeoMap.EditUtility.EditDrawMode.aDrawNewElem, true);

                            //最后回复坐标系
                            MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(transP);
                            // End must run after the redraw and the coordinate restore, which
                            // closes the transaction opened by Start.
                            mapControl.EditHistory.End();
                            // The attribute editor opens only after the history is closed, and it
                            // receives just the new feature's ID.
                            MapGIS.MapEditor.CommMethods.EditProperty(mapControl, layer, new long[] { nFID });
                        }
                    }
                }
            }
        }

        #region 事件响应
        /// <summary>
        /// On activation, highlighted map items are cleared and the arrow cursor is shown.
        /// Deactivation puts back the default cursor.
        /// </summary>
        private void SelectData_Active(object sender, ToolEventArgs e)
        {
            MapGIS.Desktop.UI.Controls.StressMapItem.ClearStress(mapControl);
            mapControl.Cursor = MapGIS.MapEditor.MyCursors.Arrow;
        }
        private void SelectData_Unactive(object sender, ToolEventArgs e)
        {
            mapControl.Cursor = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Cancel, PreRefresh and PostRefresh are wired in the constructor but have empty bodies,
        /// so those events change nothing.
        /// </summary>
        private void SelectData_Cancel(object sender, ToolEventArgs e)
        {
        }
        private void SelectData_PreRefresh(object sender, ToolEventArgs e)
        {
        }
        private void SelectData_PostRefresh(object sender, ToolEventArgs e)
        {
        }
        #endregion

        #region 鼠标响应函数

        /// <summary>
        /// Always returns 0. A feature is created only for the left button with a non-null
        /// transformation, but the tip message handles every button.
        /// </summary>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (transformation != null && e.Button == MouseButtons.Left)
            {
                //根据鼠标点击的坐标，按间隙线录入区数据
                DebugTool.yDebugStrTime("开始CrtRegByPoint");
                CrtRegByPoint(e.Location);
                DebugTool.yDebugStrTime("结束CrtRegByPoint");
            }

            if (tipMessage != null)
                tipMessage.Process(e.Button);
            // The arrow cursor is set again after a left click, because the creation steps above
            // may have changed it.
            if (e.Button == MouseButtons.Left)
                mapControl.Cursor = MapGIS.MapEditor.MyCursors.Arrow;
            return 0;
        }
        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            return 0;
        }
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            return 0;
        }

        public override int OnContextMenu(int X, int Y)
        {
            return 0;
        }

        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            int ret = 0;
            // A helper is built on each key press from the control's hotkey manager. The return
            // value stays 0 whether or not the key matches.
            MapGIS.MapEditor.HotKeyHelp keyHelp = new MapGIS.MapEditor.HotKeyHelp(mapControl.HotKeyManage);
            if (keyHelp.IsHotKey(keyHelp.InputEditGroup.AlterParam, e))
            {
                MapGIS.MapEditor.EditDefGraphParam.ShowGraphParam(mapControl, GeomType.aReg, true);
            }
            return ret;
        }
        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            return 0;
        }
        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            return 0;
        }
        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            return 0;
        }
        /// <summary>
        /// Reports subtype 0. The other mouse, context-menu and key-up handlers also return 0 and
        /// do nothing.
        /// </summary>
        public override int SubType
        {
            get { return 0; }
        }
        #endregion
    }
}
