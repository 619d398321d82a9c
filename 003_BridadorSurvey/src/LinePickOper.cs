/*
 * Lets the user draw a line or place points on the map, then copies the polygons found under that
 * input from a configured pick feature class into the region layer being edited. StartOper must
 * run first. It finds an editable raster layer and the active region layer, opens the pick class
 * from the URL in a config XML, opens the region layer as the result class, and installs an input
 * tool that draws into a temporary feature class. When input finishes, a handler looks up a
 * polygon near each drawn vertex or point. It appends that polygon with legend-board or default
 * styling and the 线状地物宽度 attribute; in line mode it also merges the appended polygons and
 * recomputes their width. The map may then jump to an end of the polygon's extracted medial axis.
 */
using System;
using System.IO;
using System.Xml;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using System.Collections.Generic;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseOper;
using Bridador.JxEdit;
using Bridador.BaseGisOper;
using MapGIS.Desktop.UI.Controls;
namespace Bridador.Survey
{
    /// <summary>
    /// The layers, feature classes and tools held in these fields are set up by StartOper and
    /// shared by both input handlers, which read pickSfcls, desResSfcls, sfclsLin and maplyrReg
    /// without reopening them.
    /// </summary>
    public class LinePickOper
    {
        /// <summary>
        /// 线编辑工具
        /// </summary>
        private InputLineEx m_LineTool = null;
        /// <summary>
        /// 点编辑工具
        /// </summary>
        private InputPntEx m_PointTool = null;
        /// <summary>
        /// 地图控件
        /// </summary>
        private MapControl m_MapCtl = null;
        /// <summary>
        /// 临时数据空间
        /// </summary>
        private DataBase tmpDataBase = null;
        /// <summary>
        /// 提取区要素类
        /// </summary>
        private MapLayer maplyrReg = null;
        /// <summary>
        /// 临时的要素类
        /// </summary>
        private SFeatureCls sfclsLin = null;
        /// <summary>
        /// 拾取要素类
        /// </summary>
        private SFeatureCls pickSfcls = null;
        /// <summary>
        /// 结果要素类
        /// </summary>
        private SFeatureCls desResSfcls = null;
        /// <summary>
        /// 参考图层
        /// </summary>
        private MapLayer rdsCurLyr = null;
        private string sqlWhere = "";
        //拾取方式 1为线拾取 其他为点拾取
        private int pntOrLine = 1;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="mapCtl">地图控件</param>
        public LinePickOper(MapControl mapCtl,int PntOrLine = 1)
        {
            // pntOrLine selects both the tool in StartOper and the land-class test in
            // QueryPolygonByPoint. The default value 1 draws lines and keeps only class 1006
            // polygons; any other value places points and keeps only polygons that are not 1006.
            m_MapCtl = mapCtl;
            pntOrLine = PntOrLine;
        }

        /// <summary>
        /// 预处理
        /// </summary>
        public void StartOper()
        {
            // Each failed check shows a message and returns before any tool is installed, so the
            // control keeps whatever tool it had.
            if(m_MapCtl==null)
            {
                XtraMessageBox.Show("当前图层为空!");
                return;
            }
             rdsCurLyr = GetRdsMapLayer();
             maplyrReg = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapGetCurActiveLayer(GeomType.GeomRegion);

            if(rdsCurLyr==null)
            {
                XtraMessageBox.Show("请选择栅格图像并设置其为正在编辑状态!");
                return;
            }
            if(maplyrReg==null)
            {
                XtraMessageBox.Show("不存在正在编辑的区图层!");
                return;
            }
            //读取路径
            this.ReadPathAndSetSfcls();


            // ReadPathAndSetSfcls has just opened pickSfcls from the config URL, and both handlers
            // query it. desResSfcls is a separate handle on the region layer's data, which the
            // line handler uses to merge and update features.
            desResSfcls = new SFeatureCls();
            desResSfcls.Open(maplyrReg.URL);

            #region 创建线状物要素类

            tmpDataBase = DataBase.OpenTempDB();
            // The temporary class takes the region layer's SRSID, so drawn coordinates share the
            // region layer's spatial reference.
            sfclsLin = new SFeatureCls(tmpDataBase);
            //根据干方法的要求，需要创建一个普通的要素类，要素类名称给个GUID，如果创建的是注记要素类，存取使用会有不兼容的情况
            if(pntOrLine==1)
            {
                sfclsLin.Create(Guid.NewGuid().ToString(), GeomType.GeomLine, 0, maplyrReg.GetSrefInfo().SRSID, null);
            }

            else
            {
                sfclsLin.Create(Guid.NewGuid().ToString(), GeomType.GeomPoint, 0, maplyrReg.GetSrefInfo().SRSID, null);
            }
            // Wrapping the temporary class in an in-memory vector layer gives the input tool a
            // layer to draw into; the handlers later read the drawn geometry back from sfclsLin by
            // OID.
            MapLayer tmpLayer = new VectorLayer(VectorLayerType.MemSFCls);
            tmpLayer.AttachData(sfclsLin);

            #endregion

            m_MapCtl.SetBasTool(null);

            // The tool and its finish handler follow pntOrLine. Lines go to
            // tool_InputFinishedEvent, which merges its results; points go to
            // pntTool_InputFinishedEvent, which stores each polygon on its own.
            if(pntOrLine==1)
            {
                m_LineTool = new InputLineEx(m_MapCtl, tmpLayer, null, MapGIS.MapEditor.LinType.CommonType, -1);
                m_LineTool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
                m_MapCtl.SetBasTool(m_LineTool);
                m_MapCtl.Focus();
            }


            else
            {
                m_PointTool = new InputPntEx(m_MapCtl, tmpLayer, null, MapGIS.MapEditor.CrtPntType.CommonType);
                m_PointTool.InputFinishedEvent += new InputFinishedHandler(pntTool_InputFinishedEvent);
                m_MapCtl.SetBasTool(m_PointTool);
                m_MapCtl.Focus();
            }

            
        }
        /// <summary>
        /// 查找一个点所在多边形
        /// </summary>
        /// <param name="dot">空间点</param>
        /// <param name="sfcls">多边形要素类</param>
        /// <returns></returns>
        private long QueryPolygonByPoint(Dot dot, SFeatureCls sfcls , string sql, out string xxtbkd)
        {
            // Returns -1 in several cases: dot or sfcls is null, the class is not a region class,
            // nothing lies near the dot, no land-class field exists, or the first hit fails the
            // mode's 1006 test.
            long oid = -1;
            xxtbkd = "";
            if (dot != null && sfcls != null)
            {
                if(sfcls.GeomType!=GeomType.GeomRegion)
                {
                    return oid;
                }
                QueryDef qd = new QueryDef();
                qd.CursorType = SetCursorType.CursorAtt |SetCursorType.CursorGeo;
                // SetNear with both values 1 selects records near the dot. Only the first record
                // of the set is examined, because every pass through the loop ends in a break.
                qd.SetNear(dot, 1, 1);
                RecordSet rSet = sfcls.Select(qd);
                if (rSet != null && rSet.Count > 0)
                {
                    rSet.MoveFirst();
                    while (!rSet.IsEOF)
                    {
                        // The width text is read before the land-class test, so xxtbkd can be
                        // filled even when -1 is returned.
                        Record rd = rSet.Att;

                        //这个pKitXXTBKD为 线状地物宽度
                        xxtbkd = rd.GetFldToStr("线状地物宽度");
                        // DLBM is tried first and 地类编码 second; when neither field exists, the loop
                        // breaks and oid stays -1.
                        int fieldindex = rd.Fields.IndexOf("DLBM");
                        if (fieldindex < 0)
                        {
                            fieldindex = rd.Fields.IndexOf("地类编码");
                        }
                        if (fieldindex < 0)
                        {
                            break;
                        }
                        string fieldvalue = rd.GetFldToStr(fieldindex);
                        // For example, a first hit with DLBM 1006 yields its OID in line mode and
                        // -1 in point mode.
                        if(pntOrLine==1)
                        {
                            if (fieldvalue.Equals("1006"))
                            {
                                oid = rSet.CurrentID;
                            }
                        }
                        else
                        {
                            if (!fieldvalue.Equals("1006"))
                            {
                                oid = rSet.CurrentID;
                            }
                        }
                        break;
                    }
                }

            }
            return oid;
        }

        /// <summary>
        /// Each drawn point picks at most one polygon, which is appended to the region layer with
        /// its own width text and is not merged. The map jumps after each successful append, so the
        /// last one sets the final view.
        /// </summary>
        private void pntTool_InputFinishedEvent(MapLayer saveLayer ,List<long> oids)
        {
            //拾取线的集合，防止同一图斑被拾取两次
            List<long> pickedLineIds = new List<long>();
            // A null oid list clears the drawn features and ends the handler without storing
            // anything.
            if (oids == null || m_MapCtl == null)
            {
                if (sfclsLin != null)
                {
                    bool ok = sfclsLin.Clear();
                }
                m_MapCtl.TryRefresh();
                return;
            }



            //获取格式刷格式
            FormatInfo finfo = GetFormatInfo(m_MapCtl);
            // kitRd is one template record shaped like the result class and is reused for every
            // append; StoreResultByLyr2 restores its width field after each append so that one
            // polygon's width does not carry over.
            Record kitRd = new Record();
            kitRd.Fields = desResSfcls.Fields;
            GeomInfo gInfo = null;
            if (finfo != null)
            {
                // Format-brush values are copied by field name. Fields the result class lacks are
                // skipped, so only fields present in both records reach kitRd.
                for (int i = 0; i < finfo.Record.Fields.Count; i++)
                {
                    //操作对象
                    object objVal = finfo.Record.get_FldVal(i);
                    //操作对象的属性值
                    string objFldName = finfo.Record.Fields[i].FieldName;
                    //目标对象对应属性的索引
                    int destIndex = kitRd.Fields.IndexOf(objFldName);
                    if (destIndex < 0)
                    {
                        continue;
                    }
                    kitRd.set_FldVal(destIndex, objVal);
                }
                gInfo = finfo.GeoInfo;
            }
            // Without a legend-board format, styling falls back to the environment's default
            // region info.
            if (gInfo == null)
            {
                gInfo = this.GetMapDefInfo();
            }
            for (int i = 0; i < oids.Count; i++)
            {
                // The drawn geometry may come back as GeoPoints or as GeoPoint; only the first
                // item of GeoPoints is used as the pick position.
                MapGIS.GeoObjects.Geometry.GeoPoints Gps = sfclsLin.GetGeometry(oids[i]) as MapGIS.GeoObjects.Geometry.GeoPoints;
                MapGIS.GeoObjects.Geometry.GeoPoint Gp = sfclsLin.GetGeometry(oids[i]) as MapGIS.GeoObjects.Geometry.GeoPoint;
                if (Gps == null && Gp == null)
                {
                    m_MapCtl.TryRefresh();
                    continue;
                }
                Dot pntSrc = null;
                if(Gps!=null)
                {
                    Dot3D Gp1= Gps.GetItem(0);
                    if (Gp1 != null)
                    {
                        pntSrc = new Dot(Gp1.X, Gp1.Y);
                    }
                }
                else 
                {
                    Dot3D Gp1 = Gp.Get();
                    if(Gp1!=null)
                    {
                        pntSrc = new Dot(Gp1.X, Gp1.Y);
                    }

                }
                if (pntSrc == null)
                {
                    m_MapCtl.TryRefresh();
                    continue;
                }
                string xxtbkd = null;
                // The width text is passed on unparsed, so a blank width leaves kitRd's own width
                // value on the appended polygon.
                long tempOID = QueryPolygonByPoint(pntSrc, pickSfcls, sqlWhere, out xxtbkd);

                //判断拾取的地物是否已经被拾取过
                if (pickedLineIds.Contains(tempOID) || tempOID < 0)
                {
                    continue;
                }
               
                pickedLineIds.Add(tempOID);
                IGeometry geom = pickSfcls.GetGeometry(tempOID);

                // Anything that is not a GeoPolygon is skipped, since the result class holds
                // regions.
                if (geom == null || !(geom is GeoPolygon))
                {
                    m_MapCtl.TryRefresh();
                    continue;
                }

                long tempResuleOID = StoreResultByLyr2(maplyrReg, geom, gInfo, kitRd, xxtbkd);
                if (tempResuleOID >= 0)
                {
                    // The jump position comes from the source polygon's medial axis and may be
                    // null, in which case the view does not move.
                    Dot jump = GetJumpByBaseGen(geom);
                    if (jump != null)
                    {
                        m_MapCtl.JumpTo(jump);
                    }
                }
            }
            m_MapCtl.TryRefresh();
            
        }

        /// <summary>
        /// Every vertex of every drawn line picks at most one class 1006 polygon. All picked
        /// polygons are appended to the region layer, merged, given a width, and then the drawn
        /// lines are cleared.
        /// </summary>
        private void tool_InputFinishedEvent(MapLayer saveLayer, List<long> oids)
        {
            //拾取线的集合，防止同一图斑被拾取两次
            List<long> pickedLineIds = new List<long>();
            //拾取活动图层的几何要素
            IGeometry geom = null;
            //拾取数据线幅属性
            double xxtb = 0;

            if (oids == null || m_MapCtl == null)
            {
                if (sfclsLin != null)
                {
                    bool ok = sfclsLin.Clear();
                }
                m_MapCtl.TryRefresh();
                return;
            }

            //遍历拾取地图
            for (int i = 0; i < oids.Count; i++)
            {
                    // Only the vertices of each drawn line are tested, not the segments between
                    // them, so a polygon crossed between two vertices is not picked.
                    GeoVarLine Gp = sfclsLin.GetGeometry(oids[i]) as GeoVarLine;
                    if (Gp == null)
                    {
                        m_MapCtl.TryRefresh();
                        continue;
                    }
                    for (int j = 0; j < Gp.DotNum; j++)
                    {
                        string xxtbkd = "";
                        long tempOID = QueryPolygonByPoint(Gp.Get2Dots().GetItem(j), pickSfcls, sqlWhere, out xxtbkd);
                        double TBKD = 0.0;
                        // Width text that does not parse leaves TBKD at 0, which later counts as
                        // no width.
                        Double.TryParse(xxtbkd, out TBKD);
                        //判断拾取的地物是否已经被拾取过
                        if (pickedLineIds.Contains(tempOID) || tempOID < 0)
                        {
                            continue;
                        }
                        pickedLineIds.Add(tempOID);
                        // xxtb and geom keep the values of the last newly picked polygon. For
                        // example, picking polygons with widths 3 and then 5 leaves xxtb at 5, and
                        // that single value is written to every appended polygon.
                        xxtb = TBKD;
                        geom = pickSfcls.GetGeometry(tempOID);
                    }
            }
            //拾取的图斑为0个
            if (pickedLineIds.Count == 0)
            {
                // When nothing was picked, the drawing is cleared and no format lookup, append or
                // merge takes place.
                if (sfclsLin != null)
                {
                    bool ok = sfclsLin.Clear();
                }
                m_MapCtl.TryRefresh();
                return;
            }
            //获取格式刷格式
            FormatInfo finfo = GetFormatInfo(m_MapCtl);
            // Same template and styling setup as the point handler; this one kitRd is shared by
            // every append below.
            Record kitRd = new Record();
            kitRd.Fields = desResSfcls.Fields;
            GeomInfo gInfo = null;
            if (finfo != null)
            {
                for (int i = 0; i < finfo.Record.Fields.Count; i++)
                {
                    //操作对象
                    object objVal = finfo.Record.get_FldVal(i);
                    //操作对象的属性值
                    string objFldName = finfo.Record.Fields[i].FieldName;
                    //目标对象对应属性的索引
                    int destIndex = kitRd.Fields.IndexOf(objFldName);
                    if (destIndex < 0)
                    {
                        continue;
                    }
                    kitRd.set_FldVal(destIndex, objVal);
                }
                gInfo = finfo.GeoInfo;
            }
            if (gInfo == null)
            {
                gInfo = this.GetMapDefInfo();
            }
            //将拾取到的图面 添加到合并的区图层中
            //储存结果的图斑的ID
            List<long> resOIDs = new List<long>();
            if (pickedLineIds != null && pickedLineIds.Count > 0)
            {
                for (int i = 0; i < pickedLineIds.Count; i++)
                {
                    IGeometry gmoappend = pickSfcls.GetGeometry(pickedLineIds[i]);
                    if (gmoappend == null || !(gmoappend is GeoPolygon))
                    {
                        continue;
                    }
                    // xxtb is passed as text, so a zero width becomes "0", which is not blank and
                    // overwrites the template width; merged features get their width set again
                    // below.
                    long tempResuleOID = StoreResultByLyr2(maplyrReg, gmoappend, gInfo, kitRd, xxtb.ToString());
                    // Distinct result OIDs are collected so each newly appended polygon is handed
                    // to the merge once.
                    if (tempResuleOID >= 0 && !resOIDs.Contains(tempResuleOID))
                    {
                        resOIDs.Add(tempResuleOID);
                    }
                }
            }

            //合并结果数据
            SPTopologyEditor tool = new SPTopologyEditor(desResSfcls);
            // Merges the newly appended polygons in the result class with a 0.0001 tolerance;
            // resIDs receives the OIDs that Merge returns.
            tool.Tolerance = 0.0001;
            ObjectID id = new ObjectID();
            ObjectIDs oidss = new ObjectIDs();
            foreach (long Id in resOIDs)
            {
                id.Int64Val = Id;
                oidss.Append(id);
            }
            ObjectIDs resIDs = null;
            int result = tool.Merge(oidss, ref resIDs);
            if (resIDs != null && resIDs.Count > 0)
            {
                for (int i = 0; i < resIDs.Count; i++)
                {
                    Record rdTemp = desResSfcls.GetAtt(resIDs.GetItem(i).Int64Val);
                    
                    // With a single picked polygon, its parsed width is kept, or written as empty
                    // text when it is 0. With several, the width is recomputed from the merged
                    // shape.
                    if (pickedLineIds.Count == 1)
                    {
                        if (xxtb != 0)
                        {
                            rdTemp.SetFldFromStr("线状地物宽度", xxtb.ToString());
                        }
                        else
                        {
                            rdTemp.SetFldFromStr("线状地物宽度", "");
                        }
                    }
                    else
                    {
                        // A single merged polygon uses GetWidth directly, while a multipart result
                        // sums GetWidth over its parts; for example, two separate 10 by 2 parts
                        // give 2 + 2 = 4.
                        double wid = 0;
                        IGeometry gm =  desResSfcls.GetGeometry(resIDs.GetItem(i).Int64Val);
                        GeoPolygon gp = gm as GeoPolygon;
                        if(gp==null)
                        {
                            GeoPolygons gps = gm as GeoPolygons;
                            if(gps!=null)
                            {
                                for(int j=0;j<gps.Count;j++)
                                {
                                    wid+=this.GetWidth(gps[j]);
                                }
                            }

                        }
                        else
                        {
                            wid=GetWidth(gp);
                        }
                        // A zero width is written as empty text rather than "0".
                        string pHDKD = "";
                        if (wid != 0)
                        {
                            pHDKD = wid.ToString();
                        }
                        rdTemp.SetFldFromStr("线状地物宽度", pHDKD);
                    }
                    // Each merged feature is restyled with gInfo and gets its updated record
                    // written back.
                    bool reProInfo = desResSfcls.UpdateInfo(resIDs.GetItem(i).Int64Val, gInfo);
                    bool reUpAtt = desResSfcls.UpdateAtt(resIDs.GetItem(i).Int64Val, rdTemp);
                }
            }

            // The jump uses the last picked polygon's source geometry, not the merged result.
            if (geom != null)
            {
                Dot jump = GetJumpByBaseGen(geom);
                if (jump != null)
                {
                    m_MapCtl.JumpTo(jump);
                }
            }
            // The topology editor is closed and the drawn lines are cleared, so the next drawing
            // starts from an empty temporary class.
            tool.Close();
            if (sfclsLin != null)
            {
                bool ok = sfclsLin.Clear();
            }

            m_MapCtl.TryRefresh();
        }
        #region 存储拾取结果

        /// <summary>
        /// 使用图层存储结果图面
        /// </summary>
        /// <param name="map">存储结果的图层</param>
        /// <param name="polygon">存储的图形</param>
        /// <param name="regInfo">存储的图形几何信息</param>
        /// <param name="rd">对象属性</param>
        /// <param name="xxtbkd">线状地物宽度</param>
        private long StoreResultByLyr2(MapLayer map, MapGIS.GeoObjects.Geometry.IGeometry polygon, GeomInfo regInfo, Record rd, string xxtbkd)
        {
            // Appends through a new handle opened on maplyrReg's URL for each call. Returns the
            // appended OID, or -1 when maplyrReg is null or the class does not open.
            long oid = -1;
            if (maplyrReg != null)
            {
                MapGIS.GeoDataBase.SFeatureCls sfCls = new SFeatureCls();
                if (sfCls.Open(maplyrReg.URL))
                {
                    if (rd == null)
                    {
                        rd = new Record();
                        rd.Fields = sfCls.Fields;
                    }
                    // The template's width is saved before the append and restored after it. For
                    // example, a template width of 4 with xxtbkd 6 appends 6 and leaves rd at 4.
                    string tplKd = rd.GetFldToStr("线状地物宽度");
                    if (!string.IsNullOrWhiteSpace(xxtbkd))
                    {
                        rd.SetFldFromStr("线状地物宽度", xxtbkd);
                    }
                    oid = sfCls.Append(polygon, rd, regInfo);
                    if (!string.IsNullOrWhiteSpace(xxtbkd))
                    {
                        rd.SetFldFromStr("线状地物宽度", tplKd);
                    }
                }
                // The handle is closed and disposed whether or not Open succeeded.
                sfCls.Close();
                sfCls.Dispose();
                
            }
            return oid;
        }
        #endregion
        /// <summary>
        /// 获取格式刷属性
        /// </summary>
        /// <param name="mapControl">地图控件</param>
        /// <returns></returns>
        public static FormatInfo GetFormatInfo(MapControl mapControl)
        {
            // Falls back to the globally current map control when none is passed; if that is also
            // null, the result is null.
            if (mapControl == null)
            {
                mapControl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
            }
            if (mapControl == null)
            {
                return null;
            }
            FormatInfo fInfo = null;
            if (fInfo == null)
            {
                // A format is returned only while the legend board is enabled for regions;
                // otherwise null is returned and callers fall back to default info.
                if (mapControl.EnableLegendBoard && mapControl.LegendBoardType == GeomType.GeomRegion)
                {
                    GeomType geomType = mapControl.LegendBoardType;
                    GeomInfo geomInfo = new PntInfo();
                    if (geomType == GeomType.GeomLine)
                        geomInfo = new LinInfo();
                    else if (geomType == GeomType.GeomRegion)
                        geomInfo = new RegInfo();
                    else if (geomType == GeomType.GeomVText)
                        geomInfo = new TextAnnInfo();
                    Record geomRec = new Record();
                    // Default styling and the matching attribute record come from the GIS
                    // environment for the chosen geometry type.
                    mapControl.GisEnvironment.GetDefGeomInfo(geomInfo, geomRec);
                    if (geomType != GeomType.GeomVText)
                        fInfo = new FormatInfo(geomRec, geomInfo, null, -1);
                    else
                    {
                        GeoAnno anno = new TextAnno();
                        anno.SetAnnInfo(geomInfo as AnnInfo);
                        fInfo = new FormatInfo(geomRec, anno, null, -1);
                    }
                }
            }
            return fInfo;
        }

        #region 获取活动图层
        /// <summary>
        /// 得到栅格图层
        /// </summary>
        /// <returns></returns>
        private MapLayer GetRdsMapLayer()
        {
            // Scans top-level layers and the direct children of group layers. When several
            // editable raster layers exist, the last one in layer order wins; null means none was
            // found.
            MapLayer activeLayer = null;
            if (m_MapCtl == null)
            {
                return null;
            }
            MapLayer pLayer = null;
            //遍历图层并得到目标图层:栅格图层
            for (int i = 0; i < m_MapCtl.ActiveMap.LayerCount; i++)
            {
                pLayer = m_MapCtl.ActiveMap.get_Layer(i);
                if (pLayer == null)
                {
                    continue;
                }
                if (pLayer is MapGIS.GeoMap.GroupLayer)
                {
                    MapGIS.GeoMap.GroupLayer gLayer = m_MapCtl.ActiveMap.get_Layer(i) as MapGIS.GeoMap.GroupLayer;
                    if (gLayer != null)
                    {
                        for (int j = 0; j < gLayer.Count; j++)
                        {
                            pLayer = gLayer[j];
                            if (pLayer.ClsType == XClsType.Raster && pLayer.State == LayerState.editable) 
                            {
                                activeLayer = pLayer;
                            }
                        }
                    }
                }
                else
                {
                    pLayer = m_MapCtl.ActiveMap.get_Layer(i);

                    if (pLayer.ClsType == XClsType.Raster &&  pLayer.State == LayerState.editable)
                    {
                        activeLayer = pLayer;
                    }
                }
            }
            return activeLayer;
        }
        #endregion
        #region  读取配置文件
        /// <summary>
        /// The config file lives in the main config folder. A missing file is first created by
        /// CreateConfigXML, and if that fails, pickSfcls is left as it was.
        /// </summary>
        private void ReadPathAndSetSfcls()
        {
            //读取xml拿到工作区的url地址
            string xmlPath = BaseOperate.GetMainConfigPath() + "\\url配置.xml";

            if (!System.IO.File.Exists(xmlPath))
            {
                bool result = CreateConfigXML();
                if (!result)
                    return;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            // A file without a Config root also leaves pickSfcls unchanged.
            XmlElement rootElement = doc.SelectSingleNode("Config") as XmlElement;
            if (rootElement == null)
            {
                return;
            }
            string url = "";
            // Only the Url attribute of the first item element is read.
            XmlNodeList nl = rootElement.SelectNodes("item");
            foreach (XmlNode node in nl)
            {
                XmlElement element = node as XmlElement;
                //工作空间url
                url = element.GetAttribute("Url");
                break;
            }

            // A new SFeatureCls replaces pickSfcls on each call, so every StartOper reopens the
            // pick class.
            pickSfcls = new SFeatureCls();
            bool open = pickSfcls.Open(url);
            return;
        }

        /// <summary>
        /// Writes a Config root holding one item element with a Url attribute. Appending the same
        /// node a second time moves it rather than copying it, so the file has a single item; any
        /// exception makes the method return false.
        /// </summary>
        private bool CreateConfigXML()
        {
            bool bret = false;
            string xmlPath = "";
            xmlPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath() + "\\url配置.xml";
            try
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement("Config");
                document.AppendChild(root);
                
                XmlElement Item = document.CreateElement("item");
                root.AppendChild(Item);

                XmlAttribute Att_DSJURL = document.CreateAttribute("Url");
                Att_DSJURL.InnerText = "可以包含中文";
                Item.Attributes.Append(Att_DSJURL);
                root.AppendChild(Item);
                document.Save(xmlPath);

                bret = true;
            }
            catch
            {
                bret = false;
            }
            return bret;
        }
        #endregion


        /// <summary>
        /// 根据默认属性获取区要素信息
        /// </summary>
        /// <returns></returns>
        private GeomInfo GetMapDefInfo()
        {
            // Builds a FormatInfo from the environment's default region styling and returns its
            // GeoInfo; the handlers use this when the legend board gives no format.
            GeomInfo pLinInfo = new RegInfo();
            Record rd = new Record();
            m_MapCtl.GisEnvironment.GetDefGeomInfo(pLinInfo, rd);
            FormatInfo fInfo = new FormatInfo(rd, pLinInfo, null, -1);
            pLinInfo = fInfo.GeoInfo;
            return pLinInfo;
        }
        #region 坐标转换

        private Dot MpToWp(Dot tranDot)
        {
            Dot wDot = null;

            // Returns null when the control has no transformation or the dot is null; otherwise it
            // converts the dot with the active map's spatial reference.
            var transInfo = m_MapCtl.Transformation;
            if (transInfo == null || tranDot == null)
            {
                return null;
            }

            SRefData mapSrefData = null;
            mapSrefData = m_MapCtl.ActiveMap.SRSInfo;
            wDot = CoordinateTran.MpToWp(transInfo, mapSrefData, tranDot);
            return wDot;
        }

        private Dot WpToDp(Dot tranDot)
        {
            Dot dDot = null;

            var transInfo = m_MapCtl.Transformation;
            if (transInfo == null || tranDot == null)
            {
                return null;
            }

            SRefData mapSrefData = null;
            mapSrefData = m_MapCtl.ActiveMap.SRSInfo;
            // X and Y are truncated to int before conversion, so 120.9 becomes 120.
            dDot = CoordinateTran.WpToDp(transInfo, mapSrefData, (int)tranDot.X, (int)tranDot.Y);
            return dDot;

        }

        #endregion
        /// <summary>
        /// 获取拾取区域中轴线的端点
        /// </summary>
        /// <param name="geom"></param>
        /// <returns></returns>
        private Dot GetJumpByBaseGen(IGeometry geom)
        {
            // Copies the polygon into a temporary region class and extracts its medial axis into a
            // temporary line class. Returns an axis end converted by WpToDp, or null when the
            // polygon is null, extraction fails, or both ends are already in view.
            Dot dot = null;
            if (geom == null)
            {
                return null;
            }
            bool result = false;
            DataBase db = DataBase.OpenTempDB();
            SFeatureCls linesfcls = new SFeatureCls(db);
            // One GUID suffix names both temporary classes in the same temp database, which is
            // freed after use.
            string Fix = Guid.NewGuid().ToString();
            linesfcls.Create("LIN_" + Fix, GeomType.GeomLine, 0, maplyrReg.GetSrefInfo().SRSID, null);
            SFeatureCls regionsfcls = new SFeatureCls(db);
            regionsfcls.Create("Reg_" + Fix, GeomType.GeomRegion, 0, maplyrReg.GetSrefInfo().SRSID, null);
            try
            {
                long oid = regionsfcls.Append(geom, null, null);
                BaseGenOper genTool = new BaseGenOper();
                AggregateParamInfo info = new AggregateParamInfo();
                string resultStr = null;
                genTool.GetGenParam("三角网加密步长", out resultStr);
                info.Step = Convert.ToDouble(resultStr);
                genTool.GetGenParam("边界曲线化简弯曲深度", out resultStr);
                info.MinMedgeDis = Convert.ToDouble(resultStr);
                info.MinMedgeDis = 2;
                int DenoiseArea = 0;

                DebugTool.yDebugStrTime("正在生成中轴线");
                result = BaseGenOper.GenExtractMidAxisOfPolygon(regionsfcls, linesfcls, ref DenoiseArea, info, null);
                DebugTool.yDebugStrTime("生成中轴线结束");
            }
            catch
            {
                result = false;
            }
            if (result)
            {
                QueryDef qd = new QueryDef();
                qd.CursorType = (SetCursorType.CursorGeo | SetCursorType.CursorAtt);
                RecordSet rSet = linesfcls.Select(qd);
                double maxLength = 0;
                GeoVarLine Gp1 = null;
                if (rSet != null && rSet.Count > 0)
                {
                    rSet.MoveFirst();
                    while (!rSet.IsEOF)
                    {
                        GeoVarLine var = rSet.Geometry as GeoVarLine;
                        Gp1 = var;
                        if (var != null)
                        {
                            if (maxLength < var.CalLength())
                            {
                                Gp1 = var;
                                maxLength = var.CalLength();
                            }
                        }
                        rSet.MoveNext();
                    }

                }
                // A one-vertex axis returns that vertex; otherwise both ends are tested against
                // the current view.
                if (Gp1 != null)
                {
                    if (Gp1.Get2Dots().Count == 1)
                    {
                        dot = Gp1.Get2D(0);
                    }
                    else
                    {
                        Dot dot1 = Gp1.Get2D(0);
                        Dot dot2 = Gp1.Get2D(Gp1.Get2Dots().Count - 1);
                        Rect rect = GetCurMapCtlRange();
                        // The comparisons are strict, so an end lying exactly on the view edge
                        // counts as outside. Only when both ends are strictly inside is no jump
                        // made.
                        if ((dot1.X > rect.XMin) && dot1.X < rect.XMax && dot1.Y > rect.YMin && dot1.Y < rect.YMax &&
                            (dot2.X > rect.XMin) && dot2.X < rect.XMax && dot2.Y > rect.YMin && dot2.Y < rect.YMax)
                        {
                            dot = null;
                        }
                        else
                        {
                            // Both ends are converted with MpToWp and measured against the view
                            // centre, and the farther one is chosen; ends 300 and 120 units from
                            // the centre pick the first.
                            dot1 = MpToWp(dot1);
                            dot2 = MpToWp(dot2);
                            Dot centerDot = new Dot(m_MapCtl.ViewWidth / 2, m_MapCtl.ViewHeight / 2);
                            double length1 = MapGIS.GeoMap.EditUtility.GisMath.DistanceOf2Pnt(dot1.X, dot1.Y, centerDot.X, centerDot.Y);
                            double length2 = MapGIS.GeoMap.EditUtility.GisMath.DistanceOf2Pnt(dot2.X, dot2.Y, centerDot.X, centerDot.Y);
                            if (length1 > length2)
                            {
                                dot = dot1;
                            }
                            else
                            {
                                dot = dot2;
                            }
                        }
                    }
                }
            }
            DataBase.FreeTempDB(db);
            if (dot != null)
            {
                dot = WpToDp(dot);
            }
            return dot;
        }

        /// <summary>
        /// 获取当前地图窗口的地理空间范围
        /// </summary>
        /// <returns></returns>
        private Rect GetCurMapCtlRange()
        {
            // Returns null without a map control. Otherwise it converts window points (1,1) and
            // (Width-1,Height-1), such as (799,599) on an 800 by 600 control, to map coordinates,
            // setting the source spatial reference before and restoring it afterwards.
            Rect rect = null;
            if (m_MapCtl != null)
            {
                var trans = m_MapCtl.Transformation;
                var spaRef = m_MapCtl.ActiveMap.SRSInfo;
                TransParam sourceTransParam = OperTransformation.SetSourceSRef(m_MapCtl.Transformation, spaRef);

                double mpXMin = 0.0;
                double mpXMax = 0.0;
                double mpYMin = 0.0;
                double mpYMax = 0.0;
                double width = m_MapCtl.Width;
                double height = m_MapCtl.Height;

                CoordinateTran.WpToMp(trans, spaRef, 1, 1, ref mpXMin, ref mpYMin);
                CoordinateTran.WpToMp(trans, spaRef, width - 1, height - 1, ref mpXMax, ref mpYMax);

                rect = new Rect(mpXMin, mpYMax, mpXMax, mpYMin);
                OperTransformation.ResumeSourceSRef(sourceTransParam);
            }
            return rect;
        }

        /// <summary>
        /// 获取多边形宽度
        /// </summary>
        /// <param name="Gp"></param>
        /// <returns></returns>
        private double GetWidth(MapGIS.GeoObjects.Geometry.GeoPolygon Gp)
        {
            // Treats the polygon as a rectangle with the same area A and perimeter P, whose sides
            // are the roots of x² − (P/2)x + A = 0. For example, a 10 by 2 polygon gives P 24 and
            // A 20, so the roots are 10 and 2 and the width is 2.
            if(Gp==null)
            {
                return 0;
            }
            //面积
            double area = Gp.CalArea();
            //周长
            double Perimeter = Gp.CalPerimeter();
            double result = 0;
            double result1 = 0;
            double result2 = 0;
            // A zero perimeter returns 0.
            if (Perimeter != 0)
            {
                // When P² < 16A, as for a circle, no such rectangle exists, and A/P is returned
                // instead; a unit circle gives π/2π = 0.5.
                if (Perimeter * Perimeter / 4 - 4 * area >= 0)
                {
                    result1 = (Perimeter / 2 + Math.Sqrt(Perimeter * Perimeter / 4 - 4 * area)) / 2;
                    result2 = (Perimeter / 2 - Math.Sqrt(Perimeter * Perimeter / 4 - 4 * area)) / 2;
                    // result2 takes the minus root, so it never exceeds result1. A square of side
                    // 3 (P 12, A 9) gives a zero discriminant and both roots equal 3.
                    if (result1 < result2)
                    {
                        if (result1 > 0)
                        {
                            result = result1;
                        }
                    }
                    else
                    {
                        if (result2 > 0)
                        {
                            result = result2;
                        }
                    }
                }
                else
                {
                    result = area / Perimeter;
                }
            }
            return result;
        }
    }
}
