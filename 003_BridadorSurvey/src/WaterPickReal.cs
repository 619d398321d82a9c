/*
 * Extracts water-body polygons from the raster layer that is in edit mode into the region layer
 * that is in edit mode, seeded by a point or a two-point line the user draws on the map.
 * GetWaterTool returns one shared instance with its fields reset. StartOper then opens the raster,
 * initialises the extractor, creates a temporary point or line class with an input tool drawing
 * into it, and shows the image-type window, whose selection re-initialises the extractor. Each
 * finished input clears the helper geometry and runs Extract over the visible map rectangle; when
 * something is extracted, SetLegend writes style, area, perimeter and width onto the last record
 * of the region class. Clear releases what StartOper built; it runs on every failed step and
 * whenever the map tool changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bridador.JxEdit;

using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.GeoRaster;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.InterExtraction;
using MapGIS.MapEditor;
using Bridador.DcMainUI;
using Bridador.BaseGisOper;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
using System.Drawing;

namespace Bridador.Survey
{
    public partial class WaterPickReal
    {
        /// <summary>
        /// 交互方式：1为画线，其他为画点
        /// </summary>
        int pntOrLine = 1;

        /// <summary>
        /// Used when pntOrLine is 1; created in StartOper, disposed and nulled in Clear.
        /// </summary>
        InputLineEx m_LineTool = null;        //交互线工具

        /// <summary>
        /// Used when pntOrLine is anything other than 1; created in StartOper, disposed and nulled
        /// in Clear.
        /// </summary>
        InputPntEx m_PointTool = null;//交互点工具

        /// <summary>
        /// Overwritten by every GetWaterTool call; StartOper stops at once when it is null.
        /// </summary>
        MapControl m_MapCtl = null;             //控件

        /// <summary>
        /// Temporary database opened in StartOper that holds sfclsLin; Clear hands it back with
        /// DataBase.FreeTempDB after sfclsLin is closed.
        /// </summary>
        DataBase m_tmpDataBase = null;//数据库

        /// <summary>
        /// Region layer active when StartOper ran; its feature class becomes desResSfcls, the
        /// extraction target.
        /// </summary>
        MapLayer maplyrReg = null;          //当前区图层

        //交互用的临时图层
        MapLayer layer = null;

        /// <summary>
        /// Shared instance handed out by GetWaterTool; created on first use and reused after that.
        /// </summary>
        private static WaterPickReal waterTool = null;

        #region 区提取用

        //遥感影像水体自动提取工具
        private RasWaterExtractTool waterExt = null;
        //已经打开的栅格数据
        private RasterDataSet rasData = null;

        //输入最小面积
        private double m_minArea = 5;
        //最大节点数量
        private int m_MaxPnts = 400;

        //影像类型选择窗口
        public static Form_MSType form_MsType = null;

        /// <summary>
        /// 退出的模式
        /// </summary>
        int formCloseType = 1;

        //点、线DLG矢量数据库
        SFeatureCls sfclsLin = null;

        //处理矢量数据库
        SFeatureCls desResSfcls = null;

        //正在编辑的栅格图层
        MapLayer rdsCurLyr = null;

        #endregion

        #region 静态方法

        /// <summary>
        /// Returns the shared instance, creating it on the first call. Every call then sets the map
        /// control and input mode and resets formCloseType to 1.
        /// </summary>
        public static WaterPickReal GetWaterTool(MapControl mapCtl, int PntOrLine = 1)
        {
            if (waterTool == null)
            {
                waterTool = new WaterPickReal();
            }
            waterTool.m_MapCtl = mapCtl;
            waterTool.pntOrLine = PntOrLine;
            // New extractor and raster set objects are required here because Clear sets both
            // fields to null; without them, StartOper after an earlier Clear would use null
            // objects.
            waterTool.waterExt = new RasWaterExtractTool();
            waterTool.rasData = new RasterDataSet();
            waterTool.formCloseType = 1;
           
            return waterTool;
        }

        #endregion

        /// <summary>
        /// 开始提取
        /// </summary>
        public void StartOper()
        {
            if (m_MapCtl == null)
            {
                XtraMessageBox.Show("当前图层为空!");
                Clear();
                return;
            }

           

            //获得当前正在编辑的栅格图层
            rdsCurLyr = GetRdsMapLayer();
            // The active region layer is where extracted polygons end up; its spatial reference is
            // also used for the helper class below.
            maplyrReg = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.enumREGION);
            if (rdsCurLyr == null)
            {
                XtraMessageBox.Show("请选择栅格图像并设置其为正在编辑状态!");
                Clear();
                return;
            }

            if (maplyrReg == null)
            {
                XtraMessageBox.Show("不存在正在编辑的区图层!");
                Clear();
                
                return;
            }

            // A layer whose data is not an SFeatureCls gives null here and ends the session
            // through Clear.
            desResSfcls = maplyrReg.GetData() as SFeatureCls;
            if (desResSfcls == null || !desResSfcls.HasOpen())
            {
                XtraMessageBox.Show("正在编辑的区图层无法打开");
                Clear();
                return;
            }

            //栅格数据
            Boolean bret = rasData.OpenByURL(rdsCurLyr.URL, RasAccessType.rasRead);
            // rasData was opened read-only from the URL of the editable raster layer; on failure
            // nothing else has been created yet, so Clear only drops the extractor and raster set.
            if (!bret)
            {
                XtraMessageBox.Show("栅格影像数据打开失败!");
                Clear();
                return;
            }


            // Starts with the mctHJ classification whatever the band count. The type window's
            // selection, once the window is shown and on every change, calls InitEnv again with
            // the chosen type. A false result here is logged as most likely an image without a
            // near-infrared band.
            bret = waterExt.InitEnv(rasData, desResSfcls, MSImgClassifyType.mctHJ);
            if (!bret)
            {
                XtraMessageBox.Show("初始化解译参数失败!");
                DebugTool.yDebugStr("初始化解译参数失败,可能原因:水体提取暂不支持不含近红外波段的影像");
                Clear();
                return;
            }

            // Sets the extraction target type to water on the extractor.
            waterExt.Type = MSWaterType.mwtWater;


            m_tmpDataBase = DataBase.OpenTempDB();

            // The helper class holds only the user's seed geometry, not the extraction result.
            sfclsLin = new SFeatureCls(m_tmpDataBase);

            // Geometry type follows the input mode. A new GUID names each session's class, and the
            // region layer's SRSID gives the drawn seed the same spatial reference as the target
            // layer.
            if (pntOrLine == 1)
                sfclsLin.Create(Guid.NewGuid().ToString(), GeomType.enumLINE, 0, maplyrReg.GetSrefInfo().SRSID);
            else
                sfclsLin.Create(Guid.NewGuid().ToString(), GeomType.enumPOINT, 0, maplyrReg.GetSrefInfo().SRSID);
            if (!sfclsLin.HasOpen())
            {
                XtraMessageBox.Show("打开交互工具失败");
                Clear();
                return;
            }
           

         
            // Vector layer over the helper class; both input tools draw into this layer.
            layer = new VectorLayer(VectorLayerType.vltSfeaturecls);
            layer.AttachData(sfclsLin);

            // The handler of a session still open is removed, and the current tool is dropped
            // before the new one is set. Setting a tool afterwards raises BasToolChanged, but the
            // handler is subscribed again only at the end of this method, so the tool installed
            // here does not trigger Clear().
            m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged;
            m_MapCtl.SetBasTool((GISBasTool)null);
            if (pntOrLine == 1)
            {
                // Each finished line is handed to tool_InputFinishedEvent.
                m_LineTool = new InputLineEx(m_MapCtl, layer, null, LinType.LT_FW, -1);
                m_LineTool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
                m_MapCtl.SetBasTool(m_LineTool);
                m_MapCtl.Focus();
            }
            else
            {
                // Each finished point is handed to pntTool_InputFinishedEvent as a seed.
                m_PointTool = new InputPntEx(m_MapCtl, layer, null);
                m_PointTool.InputFinishedEvent += new InputFinishedHandler(pntTool_InputFinishedEvent);
                m_MapCtl.SetBasTool(m_PointTool);
                m_MapCtl.Focus();
            }

            //界面赋值
            if (form_MsType == null)
            {
                // The window is built only while the static field is null; Clear closes it and
                // nulls the field, so each new session after a Clear builds a fresh one.
                form_MsType = new Form_MSType();
                // The default selection follows the band count: 3 bands give index 0 (TM), 4 give
                // 1 (HJ) and 7 give 3 (SPOT). Any other count keeps the combo's own default. These
                // assignments run before this class subscribes to SelectedIndexChanged, so they do
                // not call InitEnv themselves.
                if (rasData.GetBandNum() == 3)
                {
                    form_MsType.Cmb_Type.SelectedIndex = 0;
                }

                if (rasData.GetBandNum() == 4)
                {
                    form_MsType.Cmb_Type.SelectedIndex = 1;
                }

                if (rasData.GetBandNum() == 7)
                {
                    form_MsType.Cmb_Type.SelectedIndex = 3;
                }

                // Puts the window 300 pixels left of the primary screen's right edge and 150
                // pixels down, and keeps it above other windows.
                int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                form_MsType.Location = new System.Drawing.Point(screenWidth - 300, 150);
                form_MsType.FormClosed += new FormClosedEventHandler(MsForm_Closed);
                form_MsType.TopMost = true;
            }

            form_MsType.Show();

            form_MsType.Cmb_Type.SelectedIndexChanged += new EventHandler(Cmb_Type_SelectedIndexChanged);
            // Called directly so the extractor matches the shown selection; for example, a 4-band
            // image selects index 1 and is initialised with mctHJ again.
            Cmb_Type_SelectedIndexChanged(form_MsType.Cmb_Type, EventArgs.Empty);

            // Subscribed last, so only later tool changes made by the user end the session.
            m_MapCtl.BasToolChanged += this.MapcontrolToolChanged;


            
        }

        /// <summary>
        /// Maps the combo index to a classification: 0 to TM, 1 to HJ, 2 to LandSat8 and 3 to SPOT.
        /// Any other index leaves the extractor as it is.
        /// </summary>
        private void Cmb_Type_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (form_MsType.Cmb_Type.SelectedIndex)
            {
                case 0:
                    waterExt.InitEnv(rasData, desResSfcls, MSImgClassifyType.mctTM);
                    break;
                case 1:
                    waterExt.InitEnv(rasData, desResSfcls, MSImgClassifyType.mctHJ);
                    break;
                case 2:
                    waterExt.InitEnv(rasData, desResSfcls, MSImgClassifyType.mctLandSat8);
                    break;
                case 3:
                    waterExt.InitEnv(rasData, desResSfcls, MSImgClassifyType.mctSPOT);
                    break;
            }
        }

        /// <summary>
        /// Any change of map tool during a session ends it. The handler unsubscribes after Clear,
        /// so later tool changes do not call Clear again.
        /// </summary>
        private void MapcontrolToolChanged(object sender, BasToolChangedEventArgs e)
        {
            if (m_MapCtl != null)
            {
                Clear();
                
                m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged;
            }
        }

        /// <summary>
        /// Releases in dependency order. The window closes first with formCloseType set to 2. The
        /// extractor's environment is closed before the extractor is disposed. The layer is
        /// detached from sfclsLin before the class is closed, and the temp database is freed last
        /// because sfclsLin lives in it. Each field is nulled, so a second call does nothing.
        /// </summary>
        private void Clear()
        {
            formCloseType = 2;
            if (form_MsType != null)
            {
                form_MsType.Close();
                form_MsType = null;
            }
            if (waterExt != null)
            {
                waterExt.CloseEnv();
                waterExt.Dispose();
                waterExt = null;
            }

            if (rasData != null)
            {
                rasData.Close();
                rasData = null;
            }

            if (m_LineTool != null)
            {
                m_LineTool.Dispose();
                m_LineTool = null;
            }

            if (m_PointTool != null)
            {
                m_PointTool.Dispose();
                m_PointTool = null;
            }

            if (layer != null)
            {
                layer.DetachData();
                layer.Dispose();
                layer = null;
            }
            
            if (sfclsLin != null)
            {
                sfclsLin.Close();
                sfclsLin.Dispose();
                sfclsLin = null;
            }
            if (m_tmpDataBase != null)
            {
                DataBase.FreeTempDB(m_tmpDataBase);
                m_tmpDataBase = null;
            }
        }

        /// <summary>
        /// 交互点时触发，画线DLG事件还未考虑周全,需要点交互后触发自动提取提取事件
        /// </summary>
        /// <param name="saveLayer"></param>
        /// <param name="oids"></param>
        private void pntTool_InputFinishedEvent(MapGIS.GeoMap.MapLayer saveLayer, List<long> oids)
        {
            //屏蔽影像类型
            if (form_MsType != null)
            {
                // After the first seed arrives, the image type can no longer be changed in this
                // session.
                form_MsType.Cmb_Type.Enabled = false;
            }

            // With no new object ids there is no seed, and nothing is extracted.
            if (oids == null || oids.Count == 0)
            {
                return;
            }

            //获取提取种子点
            GeoPoints point = sfclsLin.GetGeometry(oids[0]) as GeoPoints;
            // A geometry that is not GeoPoints is ignored, and the helper class keeps it.
            if (point == null)
            {
                return;
            }

            //清除辅助线
            sfclsLin.Clear();

            // The minimum area (5) and maximum point count (400) are applied again before every
            // extraction.
            waterExt.MinArea = m_minArea;
            waterExt.MaxPnts = m_MaxPnts;
            DebugTool.yDebugStrTime("当前提取参数:最小面积" + waterExt.MinArea.ToString() + ",最大点集数量:" + waterExt.MaxPnts.ToString());

            // Only the visible map rectangle is searched. A count above zero leads to SetLegend,
            // which styles the last record of desResSfcls.
            int num = waterExt.Extract(m_MapCtl.DispRect, point);

            if (num > 0)
            {
                //赋属性
                SetLegend();
                DebugTool.yDebugStrTime(string.Format("提取成功"));
            }

            m_MapCtl.TryRefresh();
           
        }

        /// <summary>
        /// 绘制提取范围
        /// </summary>
        /// <param name="saveLayer"></param>
        /// <param name="oids"></param>
        private void tool_InputFinishedEvent(MapGIS.GeoMap.MapLayer saveLayer, List<long> oids)
        {
            if (form_MsType != null)
            {
                form_MsType.Cmb_Type.Enabled = false;
            }
            // Empty input clears any partial helper geometry before returning.
            if (oids == null || oids.Count == 0 || m_MapCtl == null)
            {
                if (sfclsLin != null)
                {
                    sfclsLin.Clear();
                }
                m_MapCtl.TryRefresh();
                return;
            }

            GeoVarLine geoBLine = null;

            GeoVarLine line = sfclsLin.GetGeometry(oids[0]) as GeoVarLine;
            // A line with fewer than two vertices is ignored, and the helper line stays in place.
            if (line == null || line.DotNum < 2)
            {
                return;
            }
            // A polyline cancels the input: three clicked vertices give DotNum 3, so the message
            // is logged and nothing is extracted. Exactly two vertices go on to extraction.
            if (line.DotNum > 2)
            {
                DebugTool.yDebugStrTime("请绘制线段提取,绘制折线表示取消当前交互操作");
                return;
            }

            geoBLine = line;
            //清除辅助线
            sfclsLin.Clear();

            waterExt.MinArea = m_minArea;
            waterExt.MaxPnts = m_MaxPnts;
            DebugTool.yDebugStrTime("当前提取参数:最小面积" + waterExt.MinArea.ToString() + ",最大点集数量:" + waterExt.MaxPnts.ToString());

            // The two-point segment is the seed, and the search is limited to the visible map
            // rectangle.
            int num = waterExt.Extract(m_MapCtl.DispRect, geoBLine);

            if (num > 0)
            {
                //赋属性
                SetLegend();
                DebugTool.yDebugStrTime(string.Format("提取成功"));
            }

            m_MapCtl.TryRefresh();
        }

        /// <summary>
        /// 获取当前legend属性设置
        /// </summary>
        /// <param name="mapControl"></param>
        /// <returns></returns>
        public static FormatInfo GetFormatInfo(MapControl mapControl)
        {
            // With no control passed in, the current map control is used instead; null is returned
            // if there is none.
            if (mapControl == null)
            {
                mapControl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            }

            if (mapControl == null)
            {
                return null;
            }

            FormatInfo result = null;

            if (result == null)
            {
                // A style is returned only while the legend board is on for regions. PntInfo is the fallback
                // for any geometry type not listed. Text types are wrapped in a TextAnno instead
                // of the bare info.
                if (mapControl.EnableLegendBoard && mapControl.LegendBoardType == GeomType.enumREGION)
                {
                    GeomType geomType2 = mapControl.LegendBoardType;
                    GeomInfo geomInfo = new PntInfo();
                    if (geomType2 == GeomType.enumLINE) geomInfo = new LinInfo();
                    else if (geomType2 == GeomType.enumREGION) geomInfo = new RegInfo();
                    else if (geomType2 == GeomType.enumTEXT) geomInfo = new TextAnnInfo();
                    Record record2 = new Record();
                    // GetDefGeomInfo fills both the info and the record with the environment's
                    // defaults, and these become the returned style.
                    mapControl.GisEnvironment.GetDefGeomInfo(geomInfo, record2);
                    if (geomType2 != GeomType.enumTEXT) result = new FormatInfo(record2, geomInfo, null);
                    else
                    {
                        MapGIS.GeoObjects.Geometry.TextAnno anno4 = new MapGIS.GeoObjects.Geometry.TextAnno();
                        anno4.SetAnnInfo(geomInfo as AnnInfo);
                        result = new FormatInfo(record2, anno4, null);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 设置图例属性
        /// </summary>
        private void SetLegend()
        {
            if (desResSfcls == null || m_MapCtl == null)
            {
                return;
            }

            // Returns the legend style only while the legend board is set to regions; otherwise
            // fmtInfo is null and the else branch supplies defaults.
            FormatInfo fmtInfo = GetFormatInfo(m_MapCtl);

            // The record uses the target class's schema, so only legend fields with a matching
            // name are carried over.
            Record rd = new Record();
            rd.Fields = desResSfcls.Fields;

            GeomInfo geoInfo = null;
            if (fmtInfo != null)
            {
                // Values are copied by field name. A legend field missing from desResSfcls gives
                // index -1 and is skipped.
                for (int i = 0; i < fmtInfo.Record.Fields.Count; i++)
                {
                    object val = fmtInfo.Record.get_FldVal(i);
                    string name = fmtInfo.Record.Fields[i].FieldName;
                    int index = rd.Fields.IndexOf(name);
                    if (index < 0)
                    {
                        continue;
                    }
                    else
                    {
                        rd.set_FldVal(index, val);
                    }
                }
                geoInfo = fmtInfo.GeoInfo;
            }
            else
            {
                // Fallback: default region object info and attributes from the current map
                // control. If that yields no fields, the class schema is put back so the field
                // lookups below still work.
                MapControl ctrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
                if (ctrl != null)
                {
                    geoInfo = new RegInfo();
                    ctrl.GisEnvironment.GetDefObjInfo(ref geoInfo, ref rd);
                    if (rd.Fields == null || rd.Fields.Count == 0)
                    {
                        rd.Fields = desResSfcls.Fields;
                    }
                }
            }

            QueryDef qdef = new QueryDef();
            // An update cursor over the whole class, with no filter, is used to reach the last
            // record.
            qdef.CursorType = MapGIS.GeoDataBase.SetCursorType.UpdateCursor;

            RecordSet rs = desResSfcls.Select(qdef);
            if (rs != null && rs.Count != 0)
            {
                // The last record in the set is taken to be the polygon just extracted.
                rs.MoveLast();

                long curOID = rs.CurrentID;
                if (curOID >= 0)
                {
                    double area = 0;
                    double Perimeter = 0;
                    // A single polygon or the sum over a multi-polygon's parts; any other geometry
                    // leaves area and perimeter at 0.
                    if (rs.Geometry is GeoPolygon)
                    {
                        area = (rs.Geometry as GeoPolygon).CalArea();
                        Perimeter = (rs.Geometry as GeoPolygon).CalPerimeter();
                    }
                    else if (rs.Geometry is GeoPolygons)
                    {
                        GeoPolygons ions = rs.Geometry as GeoPolygons;
                        for (int j = 0; j < ions.Count; j++)
                        {
                            area += ions[j].CalArea();
                            Perimeter += ions[j].CalPerimeter();
                        }
                    }

                    // Both values are rounded to two decimals, so 123.456 becomes 123.46.
                    area = Math.Round(area, 2);
                    Perimeter = Math.Round(Perimeter, 2);

                    // Area and perimeter are written only when the class has these fields.
                    int iArea = rd.Fields.IndexOf("mpArea");
                    if (iArea >= 0)
                    {
                        rd.set_FldVal(iArea, area);
                    }
                    int iPerimeter = rd.Fields.IndexOf("mpPerimeter");
                    if (iPerimeter >= 0)
                    {
                        rd.set_FldVal(iPerimeter, Perimeter);
                    }

                    //属性赋值
                    int indexWidth = rd.Fields.IndexOf("线状地物宽度");
                    if (indexWidth >= 0)
                    {
                        // The width is derived from the rounded perimeter and area by
                        // PickTool.CalWidth.
                        double wid = PickTool.CalWidth(Perimeter, area);
                        rd.set_FldVal(indexWidth, wid);
                    }

                    // The geometry is written back unchanged together with the filled record and
                    // style.
                    bool bret = desResSfcls.Update(rs.CurrentID, rs.Geometry, rd, geoInfo);
                }
            }

            if (rs != null)
            {
                // The record set and query definition are released even when no record was found.
                rs.Detach();
                rs.Dispose();
            }
            if (qdef != null)
            {
                qdef.Dispose();
            }
        }

        /// <summary>
        /// 获取当前正在编辑的栅格图层
        /// </summary>
        private MapLayer GetRdsMapLayer()
        {
            // Walks the active map's top-level layers in order, searching groups through the
            // overload. It returns the first layer that is both a raster class and editable, or
            // null when there is none.
            MapLayer resMapLayer = null;

            if (m_MapCtl == null)
            {
                return null;
            }

            MapLayer mapLayerTemp = null;
            for (int i = 0; i < m_MapCtl.ActiveMap.LayerCount; i++)
            {
                mapLayerTemp = m_MapCtl.ActiveMap.get_Layer(i);
                if (mapLayerTemp == null)
                {
                    continue;
                }

                if (mapLayerTemp is GroupLayer)
                {
                    GroupLayer glTemp = m_MapCtl.ActiveMap.get_Layer(i) as GroupLayer;
                    if (glTemp != null)
                    {
                        resMapLayer = GetRdsMapLayer(glTemp);
                        if (resMapLayer != null)
                        {
                            break;//为空继续循环
                        }
                    }
                }
                else
                {
                    //判断类型是否为栅格数据且处于编辑状态
                    mapLayerTemp = m_MapCtl.ActiveMap.get_Layer(i);
                    // Only a raster layer in Editable state counts; any other layer is skipped.
                    if (mapLayerTemp.ClsType != MapGIS.GeoDataBase.XClsType.GeoRasterCls
                        || mapLayerTemp.State != MapGIS.GeoMap.LayerState.Editable)
                    {
                        continue;
                    }

                    resMapLayer = mapLayerTemp;
                    if (resMapLayer != null)
                    {
                        break;//为空继续循环
                    }
                }

            }

            return resMapLayer;
        }

        /// <summary>
        /// 获取当前正在编辑的栅格图层
        /// </summary>
        /// <param name="gl"></param>
        /// <returns></returns>
        private MapLayer GetRdsMapLayer(GroupLayer gl)
        {
            // Searches the group's children depth-first in order, so a match in a nested group
            // wins over later siblings. It returns null for a null group or when nothing matches.
            if (gl == null)
            {
                return null;
            }

            MapLayer resMapLayer = null;
            for (int i = 0; i < gl.Count; i++)
            {
                MapLayer curMapLayer = gl[i];
                if (curMapLayer is GroupLayer)
                {
                    resMapLayer = GetRdsMapLayer(curMapLayer as GroupLayer);
                    if (resMapLayer != null)
                    {
                        break;//为空继续循环
                    }
                }
                else
                {
                    string url = curMapLayer.URL;
                    //判断类型是否为栅格数据且处于编辑状态
                    if (curMapLayer.ClsType != MapGIS.GeoDataBase.XClsType.GeoRasterCls
                       || curMapLayer.State != MapGIS.GeoMap.LayerState.Editable)
                    {
                        continue;
                    }

                    resMapLayer = curMapLayer;
                    break;
                }

            }
            return resMapLayer;
        }
    }
}
