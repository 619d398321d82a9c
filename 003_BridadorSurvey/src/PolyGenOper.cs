/*
 * Builds new region features from the strip between two sketch nodes' lines and writes them into
 * the region layer currently being edited. The first dot run of one node, followed by the other
 * node's run reversed, forms a closed ring. That ring serves both as a polyline (GeoVarLine) and
 * as a polygon. If existing regions intersect the ring, the region-to-line conversion, arc
 * clipping and line-to-region rebuild are done in scratch feature classes inside a temporary
 * database. Otherwise the ring itself is the only result. Each result polygon is then appended
 * with attributes from the legend board or the environment defaults, plus its area, perimeter and
 * the given width. TopoRebuild sets m_ResultSfcls, and the later steps read it. Close must be
 * called to release the scratch classes and the temporary database.
 */
namespace Bridador.Survey
{
    using MapGIS.Analysis.SpatialAnalysis;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoMap;
    using MapGIS.GeoObjects;
    using MapGIS.GeoObjects.Att;
    using MapGIS.GeoObjects.Geometry;
    using MapGIS.GeoObjects.Info;
    using MapGIS.GISControl;
    using System;
    using System.Collections.Generic;

    internal class PolyGenOper
    {
        private DataBase m_TmpDatabase = null;
        private SFeatureCls m_tmpLinSfcls = null;
        private SFeatureCls m_tmpSfcls = null;
        public MapControl m_mapCtrl = null;
        public Map m_map = null;

        public PolyGenOper(MapControl m_ctr, Map map)
        {
            this.m_mapCtrl = m_ctr;
            this.m_map = map;
            // The temporary database holds only scratch data for TopoRebuild. Each instance
            // creates its region class and its line class under fresh GUID names, so the names
            // differ from any other class in that database.
            this.m_TmpDatabase = DataBase.OpenTempDB();
            this.m_tmpSfcls = new SFeatureCls(this.m_TmpDatabase);
            // The return value of Create is kept in m_tag. AppendPolygen runs only while it is
            // zero or more.
            this.m_tag = this.m_tmpSfcls.Create(Guid.NewGuid().ToString(), GeomType.GeomType_Region, 0, 0, null);
            this.m_tmpLinSfcls = new SFeatureCls(this.m_TmpDatabase);
            this.m_tmpLinSfcls.Create(Guid.NewGuid().ToString(), GeomType.GeomType_Line, 0, 0, null);
        }

        /// <summary>
        /// Does nothing unless the scratch classes were created, GetVarLin yields a ring, and
        /// TopoRebuild returns at least one polygon. One Record object is reused for every polygon.
        /// Format values are copied into it once, and the area, perimeter and width fields are
        /// overwritten on each pass of the loop.
        /// </summary>
        public void AppendPolygen(SketchNode node1, SketchNode node2, double width)
        {
            if ((this.m_tag >= 0) && this.m_tmpLinSfcls.HasOpen())
            {
                GeoPolygon geoPoly = null;
                GeoVarLine varLin = this.GetVarLin(node1, node2, out geoPoly);
                if (((varLin != null) && (varLin.DotNum >= 1)) && (geoPoly != null))
                {
                    // TopoRebuild also sets m_ResultSfcls and may delete existing features, so it
                    // has to run before the record is built from m_ResultSfcls.Fields.
                    List<GeoPolygon> list = this.TopoRebuild(varLin, geoPoly);
                    if ((list != null) && (list.Count != 0))
                    {
                        FormatInfo formatInfo = this.GetFormatInfo(this.m_mapCtrl);
                        Record record = new Record {
                            Fields = this.m_ResultSfcls.Fields
                        };
                        GeomInfo geoInfo = null;
                        if (formatInfo != null)
                        {
                            // Values are matched by field name, so format fields that the target
                            // class lacks are skipped.
                            for (int i = 0; i < formatInfo.Record.Fields.Count; i++)
                            {
                                object fldVal = formatInfo.Record.get_FldVal(i);
                                string fieldName = formatInfo.Record.Fields[i].FieldName;
                                int fldIndex = record.Fields.IndexOf(fieldName);
                                if (fldIndex >= 0)
                                {
                                    record.set_FldVal(fldIndex, fldVal);
                                }
                            }
                            geoInfo = formatInfo.GeoInfo;
                        }
                        else
                        {
                            // If there is no legend format, the environment's default region info
                            // and record are used. If the defaults bring no fields, the target
                            // class's own fields are put back so that the IndexOf lookups below
                            // still work. If no map control is found, geoInfo stays null.
                            MapControl mapCtrl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
                            if (mapCtrl != null)
                            {
                                geoInfo = new RegInfo();
                                mapCtrl.GisEnvironment.GetDefObjInfo(ref geoInfo, ref record);
                                if ((record.Fields == null) || (record.Fields.Count == 0))
                                {
                                    record.Fields = this.m_ResultSfcls.Fields;
                                }
                            }
                        }
                        for (int j = 0; j < list.Count; j++)
                        {
                            GeoPolygon poly = list[j];
                            double dArea = poly.CalArea();
                            double dPerimeter = poly.CalPerimeter();
                            // Each field is written only if the target class has it; a missing
                            // field is skipped without error.
                            int index = record.Fields.IndexOf("mpArea");
                            if (index >= 0)
                            {
                                record.set_FldVal(index, dArea);
                            }
                            int perimeterIndex = record.Fields.IndexOf("mpPerimeter");
                            if (perimeterIndex >= 0)
                            {
                                record.set_FldVal(perimeterIndex, dPerimeter);
                            }
                            int widthIndex = record.Fields.IndexOf("线状地物宽度");
                            if (widthIndex >= 0)
                            {
                                record.set_FldVal(widthIndex, width);
                            }
                            this.m_ResultSfcls.Append(poly, record, geoInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each resource is released only if it is non-null, so this is safe to call after a partly
        /// failed constructor.
        /// </summary>
        public void Close()
        {
            if (this.m_tmpSfcls != null)
            {
                this.m_tmpSfcls.Close();
            }
            if (this.m_tmpLinSfcls != null)
            {
                this.m_tmpLinSfcls.Close();
            }
            if (this.m_TmpDatabase != null)
            {
                DataBase.FreeTempDB(this.m_TmpDatabase);
            }
        }

        /// <summary>
        /// Deletes every existing result feature that the spatial query with each given polygon
        /// selects. Nothing happens if the list is null or empty, or if TopoRebuild has not set
        /// m_ResultSfcls.
        /// </summary>
        private void deletePolyContained(List<GeoPolygon> GeoPolygonLst)
        {
            if (((GeoPolygonLst != null) && (GeoPolygonLst.Count != 0)) && (this.m_ResultSfcls != null))
            {
                for (int i = 0; i < GeoPolygonLst.Count; i++)
                {
                    DeleteContainGeomtry(GeoPolygonLst[i], this.m_ResultSfcls);
                }
            }
        }

        private static void DeleteContainGeomtry(GeoPolygon gp, SFeatureCls sfcls)
        {
            if (((sfcls != null) && (gp != null)) && (sfcls.Count >= 1))
            {
                long id;
                QueryDef def = new QueryDef {
                    CursorType = (SetCursorType)0x41
                };
                def.SetSpatial(gp, (SpaQueryMode)3);
                RecordSet set = sfcls.Select(def);
                if ((set != null) && (set.Count != 0))
                {
                    set.MoveFirst();
                    // Each record's ID is deleted as the cursor walks the selection.
                    while (!set.IsEOF)
                    {
                        id = set.CurrentID;
                        sfcls.Delete(id);
                        set.MoveNext();
                    }
                }
                def.Dispose();
                if (set != null)
                {
                    set.Detach();
                    set.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true when the near query around the polygon's label point, with both distances
        /// set to 1.0, finds any feature. Returns false for null input, an empty class, or a
        /// polygon without a label point.
        /// </summary>
        private static bool ExistGeometryInCurPolgon(GeoPolygon gp, SFeatureCls sfcls)
        {
            if ((sfcls == null) || (gp == null))
            {
                return false;
            }
            bool flag = false;
            if (sfcls.Count < 1)
            {
                return flag;
            }
            Dot dot = gp.CaculateLabel();
            if (dot == null)
            {
                return flag;
            }
            QueryDef def = new QueryDef {
                CursorType = (SetCursorType)0x41
            };
            def.SetNear(dot, 1.0, 1.0);
            RecordSet set = sfcls.Select(def);
            if ((set == null) || (set.Count < 1))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            def.Dispose();
            if (set != null)
            {
                set.Detach();
                set.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Returns a FormatInfo only when a map control is found and its legend board is enabled
        /// with region type. In every other case it returns null, and AppendPolygen then falls back
        /// to the environment defaults.
        /// </summary>
        private FormatInfo GetFormatInfo(MapControl mapControl)
        {
            if (mapControl == null)
            {
                mapControl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
            }
            if (mapControl == null)
            {
                return null;
            }
            FormatInfo infoObj = null;
            if (infoObj == null)
            {
                if (mapControl.EnableLegendBoard && (mapControl.LegendBoardType == GeomType.GeomType_Region))
                {
                    GeomType legendBoardType = mapControl.LegendBoardType;
                    GeomInfo defGeoInfo = new PntInfo();
                    if (legendBoardType == GeomType.GeomType_Line)
                    {
                        defGeoInfo = new LinInfo();
                    }
                    else if (legendBoardType == GeomType.GeomType_Region)
                    {
                        defGeoInfo = new RegInfo();
                    }
                    else if (legendBoardType == GeomType.GeomType_Text)
                    {
                        defGeoInfo = new TextAnnInfo();
                    }
                    Record record = new Record();
                    mapControl.GisEnvironment.GetDefGeomInfo(defGeoInfo, record);
                    if (legendBoardType == GeomType.GeomType_Text)
                    {
                        TextAnno anno = new TextAnno();
                        anno.SetAnnInfo((defGeoInfo as AnnInfo));
                        infoObj = new FormatInfo(record, anno, null, -1L);
                        return infoObj;
                    }
                    infoObj = new FormatInfo(record, defGeoInfo, null, -1L);
                }
            }
            return infoObj;
        }

        /// <summary>
        /// Reads every region geometry that matches the filter; an empty filter selects them all. A
        /// GeoPolygons is flattened into its parts. Returns null if the class is not an open region
        /// class or if no records match.
        /// </summary>
        private List<GeoPolygon> GetPolyGon(SFeatureCls sfcls, string filter = "")
        {
            if (((sfcls == null) || !sfcls.HasOpen()) || (sfcls.GeomType != GeomType.GeomType_Region))
            {
                return null;
            }
            List<GeoPolygon> list = null;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = (SetCursorType) 0x11;
            queryDef.Filter = filter;
            RecordSet set = sfcls.Select(queryDef);
            if ((set != null) && (set.Count != 0))
            {
                list = new List<GeoPolygon>();
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    IGeometry Geometry = set.Geometry;
                    if (Geometry is GeoPolygon)
                    {
                        list.Add(Geometry as GeoPolygon);
                    }
                    if (Geometry is GeoPolygons)
                    {
                        GeoPolygons polygons = Geometry as GeoPolygons;
                        for (int i = 0; i < polygons.Count; i++)
                        {
                            list.Add(polygons[i]);
                        }
                    }
                    set.MoveNext();
                }
            }
            if (queryDef != null)
            {
                queryDef.Dispose();
            }
            if (set != null)
            {
                set.Detach();
                set.Dispose();
            }
            return list;
        }

        /// <summary>
        /// Builds the closed ring from the first Dots of each node. For example, if node 1 has
        /// A0,A1,A2 and node 2 has B0,B1, the line becomes A0,A1,A2,B1,B0,A0. The polygon gets the
        /// same ring with z set to 0. Returns null if either node is null, has no dot runs, or has
        /// a first run of fewer than two dots.
        /// </summary>
        private GeoVarLine GetVarLin(SketchNode skNode1, SketchNode skNode2, out GeoPolygon geoPoly)
        {
            NodeType type;
            NodeType type2;
            List<Dots> dotsLst = new List<Dots>();
            List<Dots> list2 = new List<Dots>();
            // geoPoly is assigned before the checks below, so callers receive a non-null polygon
            // even when null is returned. AppendPolygen therefore checks varLin first.
            geoPoly = new GeoPolygon();
            if ((skNode1 == null) || (skNode2 == null))
            {
                return null;
            }
            skNode1.GetDots(out dotsLst, out type);
            skNode2.GetDots(out list2, out type2);
            if ((((dotsLst == null) || (dotsLst.Count == 0)) || (list2 == null)) || (list2.Count == 0))
            {
                return null;
            }
            Dots dots = dotsLst[0];
            Dots dots2 = list2[0];
            if ((dots.Count < 2) || (dots2.Count < 2))
            {
                return null;
            }
            GeoVarLine line = new GeoVarLine();
            Dots3D dotsd = new Dots3D();
            for (int i = 0; i < dots.Count; i++)
            {
                Dot item = dots.GetItem(i);
                dotsd.Append(new Dot3D(item.X, item.Y, 0.0));
                line.Append(item);
            }
            // The second run is walked backwards so that the ring continues from the end of the
            // first run instead of crossing itself.
            for (int j = dots2.Count - 1; j >= 0; j--)
            {
                Dot dot2 = dots2.GetItem(j);
                dotsd.Append(new Dot3D(dot2.X, dot2.Y, 0.0));
                line.Append(dot2);
            }
            Dot dot3 = dots.GetItem(0);
            Dot3D rdd2 = dotsd.GetItem(0);
            // Repeating the first point closes the polygon ring. The line is closed the same way
            // below.
            dotsd.Append(new Dot3D(rdd2.X, rdd2.Y, 0.0));
            geoPoly.Dots = new Dots3D[] { dotsd };
            line.Append(dot3);
            return line;
        }

        /// <summary>
        /// Keeps only the polygons whose label point has no result feature near it (see
        /// ExistGeometryInCurPolgon). Returns null when the input is empty or m_ResultSfcls is
        /// unset, and AppendPolygen treats that as no result.
        /// </summary>
        private List<GeoPolygon> SpatialFilter(List<GeoPolygon> GeoPolygonLst)
        {
            if (((GeoPolygonLst == null) || (GeoPolygonLst.Count == 0)) || (this.m_ResultSfcls == null))
            {
                return null;
            }
            List<GeoPolygon> list = new List<GeoPolygon>();
            List<int> oidLst = new List<int>();
            for (int i = 0; i < GeoPolygonLst.Count; i++)
            {
                GeoPolygon item = GeoPolygonLst[i];
                if (!ExistGeometryInCurPolgon(GeoPolygonLst[i], this.m_ResultSfcls))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Sets m_ResultSfcls to the data of the current active region layer, then finds the
        /// existing regions that intersect the ring. If none intersect, the ring is returned as the
        /// only polygon. Otherwise, the intersecting regions that the ring does not contain are
        /// converted to lines, the ring line is added, the arcs are clipped at a tolerance of
        /// 0.0001, and the regions are rebuilt. Existing features selected by the rebuilt polygons
        /// are then deleted, and the rebuilt polygons are filtered against what remains.
        /// </summary>
        private List<GeoPolygon> TopoRebuild(GeoVarLine lin, GeoPolygon polygen)
        {
            MapLayer layer = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapGetCurActiveLayer(GeomType.GeomType_Region);
            if (layer == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("没有获取到正在编辑的区图层");
                return null;
            }
            this.m_ResultSfcls = layer.GetData() as SFeatureCls;
            if ((this.m_ResultSfcls == null) || !this.m_ResultSfcls.HasOpen())
            {
                Bridador.BaseOper.DebugTool.yDebugStr("打开简单要素类失败:" + layer.URL);
                return null;
            }
            List<GeoPolygon> list = new List<GeoPolygon>();
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = (SetCursorType)0x251;
            queryDef.SetSpatial(polygen, SpaQueryMode.SpaQueryMode_Intersect);
            RecordSet set = this.m_ResultSfcls.Select(queryDef);
            if ((set == null) || (set.Count == 0))
            {
                list.Add(polygen);
            }
            else
            {
                // Both scratch classes are cleared first, because they keep their contents from
                // any earlier call.
                this.m_tmpSfcls.Clear();
                this.m_tmpLinSfcls.Clear();
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    IGeometry Geometry = set.Geometry;
                    // Regions that lie completely inside the ring are left out of the rebuild.
                    if (!polygen.Contains(Geometry))
                    {
                        this.m_tmpSfcls.Append(Geometry, null, null);
                    }
                    set.MoveNext();
                }
                TopoOperation operation = new TopoOperation();
                if (operation.SRegToSLin(this.m_tmpSfcls, this.m_tmpLinSfcls))
                {
                    // The ring line is added after the conversion, so that clipping splits it
                    // against the existing boundaries.
                    this.m_tmpLinSfcls.Append(lin, null, null);
                    // The region class is emptied so that LinArc2Reg writes only the rebuilt
                    // regions into it.
                    this.m_tmpSfcls.Clear();
                    if (((this.m_tmpLinSfcls != null) && (this.m_tmpLinSfcls.Count >= 0)) && Bridador.MGBaseSurvey.SurveyTopoOper.AutoClipArc(this.m_tmpLinSfcls, 0.0001))
                    {
                        // The rebuild range is taken from the extent of the clipped lines.
                        Rect range = this.m_tmpLinSfcls.Range;
                        TopoSFCls cls = new TopoSFCls(this.m_tmpSfcls, range);
                        cls.SetTolerace(0.0001);
                        cls.LinArc2Reg(this.m_tmpLinSfcls);
                        cls.Close();
                        cls.Dispose();
                        // If clipping fails, this block is skipped and list stays empty, so
                        // AppendPolygen writes nothing.
                        list = this.GetPolyGon(this.m_tmpSfcls, "");
                        this.deletePolyContained(list);
                        list = this.SpatialFilter(list);
                    }
                }
                else
                {
                    // If the region-to-line conversion fails, the plain ring is used, and the
                    // existing features it selects are deleted first.
                    list.Add(polygen);
                    this.deletePolyContained(list);
                }
            }
            if (set != null)
            {
                set.Detach();
                set.Dispose();
            }
            if (queryDef != null)
            {
                queryDef.Dispose();
            }
            return list;
        }

        /// <summary>
        /// Set in the constructor from the result of creating the scratch region class.
        /// </summary>
        private int m_tag = -1;
        /// <summary>
        /// The data of the active region layer at the last TopoRebuild call. AppendPolygen writes
        /// its output here, and the delete and filter steps query it.
        /// </summary>
        private SFeatureCls m_ResultSfcls = null;
    }
}
