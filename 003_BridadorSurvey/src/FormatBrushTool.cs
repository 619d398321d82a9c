/*
 * Implements a map "format brush" that copies the graphic parameters and/or attribute values of
 * one source feature onto features picked with a polygon selection. Activating the tool reads the
 * source into a FormatInfo, either from the single feature currently selected or from the legend
 * board defaults, and builds a SelectTool limited to the matching data type. Each completed
 * selection runs Format, which records the edits in the edit history, writes to every selected
 * simple-feature object, re-selects the source feature and refreshes or redraws the map.
 * FormatParam.Option, a static setting shared by every tool, decides what is copied, and
 * FormatInfo filters the copied fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;
using MapGIS.MapEditor;
using MapGIS.MapEditor.Plugin;

namespace Bridador.Survey
{
    /// <summary>
    /// Mouse input is forwarded to an inner SelectTool only while formatInfo is set, so formatInfo
    /// being null means the tool is idle.
    /// </summary>
    public class FormatBrushTool : GISBasTool
    {
        /// <summary>
        /// Rebuilt whenever the source data type changes, and its Selected handler is unhooked
        /// before disposal so an old tool cannot trigger Format.
        /// </summary>
        SelectTool selTool;

        /// <summary>
        /// Passed to every SelectTool that is created.
        /// </summary>
        Transformation trans;

        MapControl mapControl;

        /// <summary>
        /// Current brush source; null means not brushing, and Cancel, a right click or an empty
        /// legend change set it back to null.
        /// </summary>
        FormatInfo formatInfo;

        //格式刷图形后刷新图例面板
        ComOperTipMessage operComTipMessage;

        /// <summary>
        /// The tool keeps the given control and transformation for its lifetime and wires the
        /// base-tool events to the handlers below.
        /// </summary>
        public FormatBrushTool(MapControl control, Transformation trans)
        {
            mapControl = control;
            this.trans = trans;

            Active += new ToolEventHandler(FormatBrushTool_Active);
            Unactive += new ToolEventHandler(FormatBrushTool_Unactive);
            Cancel += new ToolEventHandler(FormatBrushTool_Cancel);
            PreRefresh += new ToolEventHandler(FormatBrushTool_PreRefresh);
            PostRefresh += new ToolEventHandler(FormatBrushTool_PostRefresh);

            //格式刷图形后刷新图例面板
            operComTipMessage = new ComOperTipMessage(10, control);
            // Runs the tip message once at construction; it runs again after each successful
            // format.
            operComTipMessage.Process();
        }

        /// <summary>
        /// 数据改变事件
        /// </summary>
        public event DataChangedHandler DataChanged;

        /// <summary>
        /// 是否正在刷图形，取值：true-格式刷激活（鼠标显示为刷子）并开始刷图形，false-格式刷未激活或完成关闭
        /// </summary>
        public bool IsBrushing
        {
            // Derived from formatInfo, so it turns false as soon as any path clears the source.
            get { return formatInfo != null; }
        }

        /// <summary>
        /// Reads the source on activation; when no source can be found, the cursor and selection
        /// tool are left untouched and all mouse input is ignored.
        /// </summary>
        void FormatBrushTool_Active(object sender, ToolEventArgs e)
        {
            // Lets a legend pick replace the source while the tool is active.
            LegendBoardUC.SelectedLegendChanged += new SelectedLegendChangedHandler(LegendBoardUC_SelectedLegendChanged);

            formatInfo = GetFormatInfo();
            if (formatInfo != null)
            {
                mapControl.Cursor = MyCursors.Brush;

                // Any earlier selection tool is torn down first so only one tool answers to
                // selections.
                if (selTool != null)
                {
                    selTool.Selected -= selTool_Selected;
                    selTool.Cancel();
                    selTool.Dispose();
                }

                // Selection by polygon that intersects features, restricted to editable layers and
                // to the source's data type, so a line source only ever picks lines. The same
                // settings are built again in the legend handler and the two must stay alike.
                SelectOption selOpt = new SelectOption();
                selOpt.DataType = formatInfo.GetFormatDataType();
                selOpt.SelMode = SelectMode.SelModeIntersect;
                selOpt.LayerCtrl = SelectLayerControl.SelOnlyEditableLayer;
                selOpt.UnMode = UnionMode.UnModeNull;
                selTool = new SelectTool(mapControl, SelectType.SelPolygon, selOpt,
                    SpaQueryMode.SpaQueryIntersect, trans);
                selTool.Selected += new SelectTool.SelectHandler(selTool_Selected);
                selTool.Start();
            }
        }

        /// <summary>
        /// Pausing keeps the selection tool and formatInfo, so reactivation can resume; Cancel
        /// below discards the source as well.
        /// </summary>
        void FormatBrushTool_Unactive(object sender, ToolEventArgs e)
        {
            if (selTool != null) selTool.Pause();
            mapControl.Cursor = Cursors.Default;
        }

        void FormatBrushTool_Cancel(object sender, ToolEventArgs e)
        {
            if (selTool != null) selTool.Cancel();
            mapControl.Cursor = Cursors.Default;
            formatInfo = null;
        }

        void FormatBrushTool_PreRefresh(object sender, ToolEventArgs e)
        {
        }

        /// <summary>
        /// The selection tool's rubber-band drawing has to be repainted after each map refresh.
        /// </summary>
        void FormatBrushTool_PostRefresh(object sender, ToolEventArgs e)
        {
            if (selTool != null) selTool.PostRefresh();
        }

        /// <summary>
        /// Called by the selection tool when a pick ends; a null select set means nothing was
        /// picked and nothing is formatted.
        /// </summary>
        void selTool_Selected(object sender, SelectEventArgs e)
        {
            if (e.SelSet != null)
            {
                // A point click that hits several features is narrowed through SingleSelect, so
                // one click formats one feature.
                if (e.IsPoint && e.SelSet.GetSelectCount() > 1)
                {
                    MapLayer layer; long id;
                    e.SelSet.SingleSelect(mapControl, true, out layer, out id);
                }
                // The tip message is rerun only when Format reports success, and that result
                // reflects the last feature written.
                bool isFormatSucceed = Format();

                //格式刷图形后刷新图例面板
                if(null!=operComTipMessage&&isFormatSucceed)
                    operComTipMessage.Process();
            }
        }

        /// <summary>
        /// A legend pick while brushing re-reads the source through GetFormatInfo, which still
        /// prefers a single selected feature over legend defaults; a null legend item ends
        /// brushing.
        /// </summary>
        void LegendBoardUC_SelectedLegendChanged(object sender, SelectedLegendChangedEventArgs e)
        {
            if (e.LegendItem != null && formatInfo != null)
            {
                // The previous type is kept so the selection tool is rebuilt only when the source
                // switches between point, line, region or text.
                MapGIS.GeoMap.SelectDataType lastDataType = formatInfo.GetFormatDataType();
                formatInfo = GetFormatInfo();
                if (lastDataType != formatInfo.GetFormatDataType())
                {
                    if (selTool != null)
                    {
                        selTool.Selected -= selTool_Selected;
                        selTool.Cancel();
                        selTool.Dispose();
                    }

                    SelectOption selOpt = new SelectOption();
                    selOpt.DataType = formatInfo.GetFormatDataType();
                    selOpt.SelMode = SelectMode.SelModeIntersect;
                    selOpt.LayerCtrl = SelectLayerControl.SelOnlyEditableLayer;
                    selOpt.UnMode = UnionMode.UnModeNull;
                    selTool = new SelectTool(mapControl, SelectType.SelPolygon, selOpt,
                        SpaQueryMode.SpaQueryIntersect, trans);
                    selTool.Selected += new SelectTool.SelectHandler(selTool_Selected);
                    selTool.Start();
                }
            }
            else
                formatInfo = null;
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // A left click clears the highlighted features before the new pick starts.
            if (e.Button == MouseButtons.Left)
                mapControl.ClearStress();
            else if (e.Button == MouseButtons.Right)
            {
                // A right click ends brushing: the source is dropped, the pick is cancelled and
                // the tool detaches itself from the control.
                formatInfo = null;
                if (selTool != null) selTool.Cancel();
                mapControl.ClearStress();
                mapControl.SetBasTool(null);
            }

            // Runs after either button, so after a right click the cursor resets and the click is
            // not forwarded.
            if (formatInfo != null)
            {
                mapControl.Cursor = MyCursors.Brush;
                if (selTool != null) selTool.OnMouseDown(sender, e);
            }
            else
                mapControl.Cursor = Cursors.Default;

            return 0;
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (selTool != null && formatInfo != null)
                selTool.OnMouseMove(sender, e);

            return 0;
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            if (selTool != null && formatInfo != null)
                selTool.OnMouseUp(sender, e);

            return 0;
        }

        /// <summary>
        /// Returns 0 without showing anything, so no context menu is offered from this tool.
        /// </summary>
        public override int OnContextMenu(int X, int Y)
        {
            return 0;
        }

        public override int SubType
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null when there is no active map, no single-feature selection, and the legend
        /// board is disabled.
        /// </summary>
        FormatInfo GetFormatInfo()
        {
            FormatInfo formatInfo = null;
            //1. 获取当前文档选中的要素信息
            if (mapControl != null)
            {
                Map map = mapControl.ActiveMap;
                if (map != null)
                {
                    SelectSet selSet = map.GetSelectSet();
                    if (selSet != null)
                    {
                        List<SelectSetItem> items = selSet.Get();
                        // Only a selection of exactly one layer holding exactly one id counts as a
                        // source; two selected features fall through to the legend defaults.
                        if (items != null && items.Count == 1)
                        {
                            SelectSetItem item = items[0];
                            MapGIS.GeoMap.MapLayer lyr = item.Layer;
                            List<long> idList = item.IDList;
                            if (lyr != null && idList != null && idList.Count == 1)
                            {
                                long oid = idList[0];
                                MapGIS.GeoDataBase.IVectorCls vCls = lyr.GetData() as MapGIS.GeoDataBase.IVectorCls;
                                if (vCls != null)
                                {
                                    MapGIS.GeoObjects.Att.Record rcd = vCls.GetAtt(oid);
                                    // Simple features supply a GeomInfo and annotations supply
                                    // their GeoAnno geometry; any other vector class yields no
                                    // source from the selection.
                                    if (vCls is SFeatureCls)
                                        formatInfo = new FormatInfo(rcd, vCls.GetInfo(oid), lyr, oid);
                                    else if (vCls is AnnotationCls)
                                        formatInfo = new FormatInfo(rcd, vCls.GetGeometry(oid) as GeoAnno, lyr, oid);
                                }
                            }
                        }
                    }
                }

                //2. 获取默认参数
                if (formatInfo == null)
                {
                    // Legend defaults carry no layer and an oid of -1, so ResetSelectSet skips
                    // them later.
                    if (mapControl.EnableLegendBoard)
                    {
                        MapGIS.GeoObjects.GeomType dType = mapControl.LegendBoardType;
                        // The point parameters are the fallback for any legend type that is not
                        // line, region or annotation.
                        MapGIS.GeoObjects.Info.GeomInfo gInfo = new MapGIS.GeoObjects.Info.PntInfo();
                        if (dType == MapGIS.GeoObjects.GeomType.GeomTypeLine)
                            gInfo = new MapGIS.GeoObjects.Info.LinInfo();
                        else if (dType == MapGIS.GeoObjects.GeomType.GeomTypeRegion)
                            gInfo = new MapGIS.GeoObjects.Info.RegInfo();
                        else if (dType == MapGIS.GeoObjects.GeomType.GeomTypeAnno)
                            gInfo = new MapGIS.GeoObjects.Info.TextAnnInfo();

                        MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record();
                        // Fills both the empty geometry info and the empty record with the
                        // environment's defaults for that type.
                        mapControl.GisEnvironment.GetDefGeomInfo(gInfo, rcd);
                        if (dType != MapGIS.GeoObjects.GeomType.GeomTypeAnno)
                            formatInfo = new FormatInfo(rcd, gInfo, null);
                        else
                        {
                            // Annotation defaults are wrapped in a TextAnno carrying the default
                            // annotation info.
                            MapGIS.GeoObjects.Geometry.TextAnno geoAnno = new MapGIS.GeoObjects.Geometry.TextAnno();
                            geoAnno.SetAnnInfo(gInfo as MapGIS.GeoObjects.Info.AnnInfo);
                            formatInfo = new FormatInfo(rcd, geoAnno, null);
                        }
                    }
                }
            }
            return formatInfo;
        }

        /// <summary>
        /// Returns the update result of the last feature written; it stays false when the option is
        /// FormatNone, nothing is selected, or no selected layer is a simple feature class.
        /// </summary>
        private bool Format()
        {
            bool flag = false;

            // Read once so the whole batch uses one option even if the shared setting changes.
            FormatParam.FormatOption formatOption = FormatParam.Option;
            if (formatOption != FormatParam.FormatOption.FormatNone && mapControl != null &&
                formatInfo != null && mapControl.EditHistory != null)
            {
                Map map = mapControl.ActiveMap;
                if (map != null)
                {
                    SelectSet selset = map.GetSelectSet();
                    if (selset != null)
                    {
                        // Opens one history batch named after the tool, so all features brushed by
                        // one pick are grouped together.
                        mapControl.EditHistory.Start(ToString());
                        mapControl.EditHistory.AppendDevEnv(map.Handle);

                        List<SelectSetItem> list = selset.Get();
                        foreach (SelectSetItem item in list)
                        {
                            foreach (long id in item.IDList)
                            {
                                // Each feature's update is recorded in the history before its data
                                // is changed.
                                VectorAtomOperData operData = new VectorAtomOperData();
                                operData.OperType = OperationType.OperUpdate;
                                operData.OperDataType = OperationDataType.OperDependNull;
                                operData.SetOperData(item.Layer, id, true);
                                mapControl.EditHistory.Append(operData);

                                // Layers that are not simple feature classes, such as annotation
                                // layers, are recorded in the history but never written.
                                SFeatureCls data = item.Layer.GetData() as SFeatureCls;
                                if (data == null)
                                    continue;
                                // FormatInfo copies only graphic parameters, FormatAttr copies
                                // only attributes, and FormatBoth, the last branch, writes both in
                                // one Update call.
                                if (formatOption == FormatParam.FormatOption.FormatInfo)
                                {
                                    flag = data.UpdateInfo(id, formatInfo.GeoInfo);
                                    if (!flag)
                                    {
                                        Bridador.BaseOper.DebugTool.yDebugStr("更新图形参数失败");
                                    }
                                }

                                else if (formatOption == FormatParam.FormatOption.FormatAttr)
                                {
                                    // 获取原有的字段值
                                    MapGIS.GeoObjects.Att.Record rcd = data.GetAtt(id);
                                    // The target's own record is the base, so fields the source
                                    // lacks keep their values. For example, a source with fields A
                                    // and B brushed onto a target with B and C overwrites only B.
                                    for (int j = 0; j < formatInfo.Record.Fields.Count; j++)
                                    {
                                        object val = formatInfo.Record.get_FldVal(j);//格式刷获取的相应字段的值
                                        string fldName = formatInfo.Record.Fields[j].FieldName;//格式刷获取的的字段名
                                        int index = rcd.Fields.IndexOf(fldName);//选中的
                                        // Each Record read reruns ProcessRecord, so the loop works
                                        // on the filtered source fields.
                                        if (index >= 0 && formatInfo.Record.Fields[j].Editable == 0)
                                        {
                                            rcd.set_FldVal(index, val);
                                        }
                                    }
                                    flag = data.UpdateAtt(id, rcd);
                                    if (!flag)
                                    {
                                        Bridador.BaseOper.DebugTool.yDebugStr("更新属性失败");
                                    }
                                }
                                else
                                {
                                    // 获取原有的字段值
                                    MapGIS.GeoObjects.Att.Record rcd = data.GetAtt(id);
                                    for (int j = 0; j < formatInfo.Record.Fields.Count; j++)
                                    {
                                        object val = formatInfo.Record.get_FldVal(j);//格式刷获取的相应字段的值
                                        string fldName = formatInfo.Record.Fields[j].FieldName;//格式刷获取的的字段名
                                        int index = rcd.Fields.IndexOf(fldName);//选中的
                                        if (index >= 0 && formatInfo.Record.Fields[j].Editable == 0)
                                        {
                                            rcd.set_FldVal(index, val);
                                        }
                                    }
                                    // Geometry is passed as null; attributes and graphic
                                    // parameters are written together.
                                    flag = data.Update(id, null, rcd, formatInfo.GeoInfo);
                                }

                            }
                        }
                        // Closes the batch even when individual updates failed.
                        mapControl.EditHistory.End();

                        // The select set then holds only the source feature again, so the next
                        // pick starts from the brush source.
                        ResetSelectSet();

                        if (DataChanged != null)
                            DataChanged(this, new EventArgs());

                        // When the control does not refresh, each selected element is redrawn
                        // directly with the display.
                        if (mapControl.TryRefresh() <= 0)
                        {
                            List<SelectSetItem> setItems = selset.Get();
                            if (setItems != null)
                            {
                                foreach (SelectSetItem setItem in setItems)
                                {
                                    if (setItem.Layer != null && setItem.IDList != null)
                                    {
                                        // The transformation is switched to each layer's reference
                                        // for drawing and restored afterwards with the returned
                                        // parameter.
                                        TransParam para = null;
                                        if (mapControl.Transformation != null)
                                            para = mapControl.Transformation.SetSourceSRef(setItem.Layer);

                                        foreach (long id in setItem.IDList)
                                        {
                                            // DrawElem takes an int element id, so the long id is
                                            // narrowed here.
                                            int eid = (int)id;
                                            EditXORDraw.DrawElem(mapControl.Display, setItem.Layer, eid,
                                                EditDrawMode.EditDrawModeNormal, true);
                                        }

                                        if (mapControl.Transformation != null)
                                        {
                                            mapControl.Transformation.ResumeSourceSRef(para);
                                        }
                                    }
                                }

                                // Redraws the selection tool's overlay after the manual drawing.
                                if (selTool != null) selTool.PostRefresh();
                            }
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Does nothing for legend-default sources, which have no layer.
        /// </summary>
        void ResetSelectSet()
        {
            if (formatInfo != null && formatInfo.Layer != null && mapControl != null)
            {
                Map map = mapControl.ActiveMap;
                if (map != null)
                {
                    SelectSet selSet = map.GetSelectSet();
                    if (selSet != null)
                    {
                        // Clearing before appending leaves exactly one selected feature.
                        selSet.Clear();
                        selSet.Append(formatInfo.Layer, new List<long>() { formatInfo.OID });
                    }
                }
            }
        }
    }

    // 格式刷信息
    public class FormatInfo
    {
        /// <summary>
        /// Defaults to -1 when the source is not a stored feature.
        /// </summary>
        private long oid;
        private MapGIS.GeoObjects.Att.Record rcd;   // 格式刷属性
        private MapGIS.GeoMap.MapLayer layer;   // 格式刷来源图层
        private MapGIS.GeoObjects.Info.GeomInfo gInfo;  // 格式刷图形图形参数
        private MapGIS.GeoObjects.Geometry.GeoAnno geoAnn;  // 格式刷图形注记
        public FormatInfo()
        {
        }

        /// <summary>
        /// Used for point, line and region sources; geoAnn stays null.
        /// </summary>
        public FormatInfo(MapGIS.GeoObjects.Att.Record rcd, MapGIS.GeoObjects.Info.GeomInfo gInfo,
            MapGIS.GeoMap.MapLayer layer = null, long oid = -1)
        {
            this.rcd = rcd;
            this.gInfo = gInfo;
            this.layer = layer;
            this.oid = oid;
        }

        /// <summary>
        /// Used for annotation sources; gInfo stays null, which GetFormatDataType relies on to
        /// answer SelDataText.
        /// </summary>
        public FormatInfo(MapGIS.GeoObjects.Att.Record rcd, MapGIS.GeoObjects.Geometry.GeoAnno geoAnn,
            MapGIS.GeoMap.MapLayer layer = null, long oid = -1)
        {
            this.rcd = rcd;
            this.geoAnn = geoAnn;  // 考虑到图形注记没有图形参数（AnnInfo）
            this.layer = layer;
            this.oid = oid;
        }

        /// <summary>
        /// 来源图层
        /// </summary>
        public MapGIS.GeoMap.MapLayer Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        /// <summary>
        /// 来源要素ID
        /// </summary>
        public long OID
        {
            get { return oid; }
            set { oid = value; }
        }

        /// <summary>
        /// 格式刷的属性
        /// </summary>
        public MapGIS.GeoObjects.Att.Record Record
        {
            // The getter filters the record before returning it, so callers never see the
            // unfiltered fields.
            get
            {
                ProcessRecord();
                return rcd;
            }
            set { rcd = value; }
        }

        /// <summary>
        /// 格式刷的图形参数
        /// </summary>
        public MapGIS.GeoObjects.Info.GeomInfo GeoInfo
        {
            get { return gInfo; }
            set { gInfo = value; }
        }

        /// <summary>
        /// 格式刷的图形注记
        /// </summary>
        public MapGIS.GeoObjects.Geometry.GeoAnno GeoAnn
        {
            get { return geoAnn; }
            set { geoAnn = value; }
        }

        /// <summary>
        /// 获取要素类的数据类型
        /// </summary>
        /// <returns></returns>
        public MapGIS.GeoMap.SelectDataType GetFormatDataType()
        {
            // SelDataAttr is returned only when neither geometry info nor annotation is present.
            MapGIS.GeoMap.SelectDataType dataType = MapGIS.GeoMap.SelectDataType.SelDataAttr;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = gInfo;
            if (geomInfo is MapGIS.GeoObjects.Info.PntInfo)
                dataType = MapGIS.GeoMap.SelectDataType.SelDataPoint;
            else if (geomInfo is MapGIS.GeoObjects.Info.LinInfo)
                dataType = MapGIS.GeoMap.SelectDataType.SelDataLine;
            else if (geomInfo is MapGIS.GeoObjects.Info.RegInfo)
                dataType = MapGIS.GeoMap.SelectDataType.SelDataRegion;
            else if (geoAnn != null)
                dataType = MapGIS.GeoMap.SelectDataType.SelDataText;

            return dataType;
        }

        /// <summary>
        /// Keeps fields whose Editable flag is EditableYes or EditableNo, plus any field named
        /// "mplayer" in any letter case, deletes the rest, and fills null values with the field's
        /// default where one is defined.
        /// </summary>
        void ProcessRecord()
        {
            if (rcd != null)
            {
                MapGIS.GeoObjects.Att.Fields fields = rcd.Fields;
                if (fields != null)
                {
                    // Walking backwards keeps the indexes of fields not yet visited valid after a
                    // deletion.
                    for (int i = fields.Count - 1; i >= 0; i--)
                    {
                        MapGIS.GeoObjects.Att.Field fld = fields.GetItem(i);
                        if (fld != null)
                        {
                            bool st = fld.Editable == MapGIS.GeoObjects.Att.NumberEditable.EditableYes ||
                                fld.Editable == MapGIS.GeoObjects.Att.NumberEditable.EditableNo ||
                                fld.FieldName.ToLower() == "mplayer";
                            if (!st)
                                fields.DeleteField(i);
                            else if (rcd.get_FldVal(i) == null)
                            {
                                MapGIS.GeoObjects.Att.ExtField extFld = fld.GetExtField();
                                if (extFld != null && extFld.HasDefVal)
                                    rcd.set_FldVal(i, extFld.DefVal);
                            }
                        }
                    }

                    // When the field collection count no longer matches the record's fields, a new
                    // record is built over the kept fields.
                    if (fields.Count != rcd.Fields.Count)
                    {
                        // Values are copied by field name, not position, so deletions cannot shift
                        // them onto the wrong field.
                        MapGIS.GeoObjects.Att.Record nRcd = new MapGIS.GeoObjects.Att.Record();
                        nRcd.Fields = fields;
                        for (int i = 0; i < fields.Count; i++)
                        {
                            MapGIS.GeoObjects.Att.Field fld = fields.GetItem(i);
                            if (fld != null)
                                nRcd.set_FldVal(i, rcd.get_FldVal(fld.FieldName));
                        }
                        rcd = nRcd;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the brush mode as static state, shared by all brush tools in the process.
    /// </summary>
    class FormatParam
    {
        public enum FormatOption
        {
            FormatNone,
            FormatInfo,     // 参数格式刷
            FormatAttr,     // 属性格式刷
            FormatBoth,      // 全格式刷
        }

        /// <summary>
        /// FormatBoth by default, so a new tool copies both parameters and attributes until the
        /// option is changed.
        /// </summary>
        static FormatOption option = FormatOption.FormatBoth;

        internal static FormatOption Option
        {
            get { return option; }
            set { option = value; }
        }
    }
}
