/*
 * Builds a closed region from two sketched lines and appends it, with attributes, to a region
 * feature class held by the tool. SetCurRegLayer must be called first with a region layer, because
 * AppendRegBy2Line writes into the feature class it stores. AppendRegBy2Line gets its polygon from
 * DoubleLin2Poly. It fills a record from the legend board format returned by GetFormatInfo, or
 * from the environment defaults when that is null, and then sets area, perimeter and width fields
 * before appending. DoubleLin2Poly can also rebuild topology and keep only the pieces lying close
 * to both lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;

using System.Drawing;

using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;

using Bridador.BaseGisOper;
using MapGIS.PluginEngine;

using MapGIS.Desktop.UI.Controls;

namespace Bridador.Survey
{
    internal class DrawRegTool
    {
        public MapGIS.GISControl.MapControl m_mapCtrl = null;
        public MapGIS.GeoMap.Map m_map = null;

        private MapGIS.GeoMap.MapLayer m_lyrReg = null;//当前图元图层
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsReg = null;//当前图元接口

        public DrawRegTool(MapGIS.GISControl.MapControl m_ctr, MapGIS.GeoMap.Map map)
        {
            this.m_mapCtrl = m_ctr;
            this.m_map = map;
        }

        /// <summary>
        /// Stores the layer and the feature class behind it. A null layer returns early and leaves
        /// m_sfclsReg as it was; a layer whose data is not of region geometry leaves m_sfclsReg
        /// null.
        /// </summary>
        public void SetCurRegLayer(MapGIS.GeoMap.MapLayer regLayer)
        {
            this.m_lyrReg = regLayer;
            if (this.m_lyrReg == null)
                return;

            this.m_lyrReg = regLayer;

            this.m_sfclsReg = this.m_lyrReg.GetData() as MapGIS.GeoDataBase.SFeatureCls;

            if (this.m_sfclsReg.GeomType != MapGIS.GeoObjects.GeomType.Region)
                this.m_sfclsReg = null;
        }

        /// <summary>
        /// Precondition: SetCurRegLayer has set a region feature class, because m_sfclsReg is used
        /// without a check. Returns false when DoubleLin2Poly yields nothing (a null node or a node
        /// without dots), and true only when Append reports a positive result.
        /// </summary>
        public bool AppendRegBy2Line(SketchNode node1, SketchNode node2, double width, bool bTopo = true)
        {
            bool rt = false;

            MapGIS.GeoObjects.Geometry.GeoPolygon polyDraw = DoubleLin2Poly(node1, node2, width, bTopo);
            if (polyDraw == null)
                return false;

            FormatInfo fmt = GetFormatInfo(m_mapCtrl);
            MapGIS.GeoObjects.Att.Record rec = new Record();
            // The record starts with the target layer's fields, so values copied below land at
            // indexes valid for this feature class.
            rec.Fields = m_sfclsReg.Fields;

            MapGIS.GeoObjects.Info.GeomInfo oGeoInfo = null;
            if (fmt != null)
            {
                // Legend values are copied by field name; legend fields that the target layer
                // lacks are skipped rather than failing.
                for (int i = 0; i < fmt.Record.Fields.Count; i++)
                {
                    object oValue = fmt.Record.get_FldVal(i);
                    string fldName = fmt.Record.Fields[i].FieldName;
                    int idx = rec.Fields.IndexOf(fldName);
                    if (idx < 0)
                        continue;

                    rec.set_FldVal(idx, oValue);
                }

                oGeoInfo = fmt.GeoInfo;
            }
            else
            {
                // Without a legend format, RegInfo and the record are filled from the current map
                // control's default object info. If there is no current control, oGeoInfo stays
                // null and the record keeps only the layer's fields.
                MapControl mapCtr = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);

                if (mapCtr != null)
                {
                    oGeoInfo = new RegInfo();
                    mapCtr.GisEnvironment.GetDefObjInfo(ref oGeoInfo, ref rec);

                    // The defaults may return a record with no fields, so the layer's fields are
                    // put back to keep the lookups below valid.
                    if (rec.Fields == null || rec.Fields.Count == 0)
                        rec.Fields = m_sfclsReg.Fields;
                }
            }

            //为面赋面积
            double dArea = 0, dPerimeter = 0;
            // Area and perimeter are measured on the polygon actually appended, which is the
            // topology-trimmed result when bTopo is set.
            dArea = polyDraw.CalArea();
            dPerimeter = polyDraw.CalPerimeter();
            // Each computed field is written only if the layer has it, so layers without these
            // fields still take the polygon.
            int idxArea = rec.Fields.IndexOf("mpArea");
            if (idxArea >= 0)
                rec.set_FldVal(idxArea, dArea);

            int idxPerimeter = rec.Fields.IndexOf("mpPerimeter");
            if (idxPerimeter >= 0)
                rec.set_FldVal(idxPerimeter, dPerimeter);
            // The width the caller passed is stored in the layer's width field when that field
            // exists.
            int idxWidth = rec.Fields.IndexOf("线状地物宽度");
            if (idxWidth >= 0)
                rec.set_FldVal(idxWidth, width);

            if (m_sfclsReg.Append(polyDraw, rec, oGeoInfo) > 0)
                rt = true;

            return rt;
        }

        /// <summary>
        /// 生成两条线的拓扑面
        /// </summary>
        /// <param name="skNode1"></param>
        /// <param name="skNode2"></param>
        /// <param name="dWidth"></param>
        /// <param name="bTopo"></param>
        /// <returns></returns>
        public static MapGIS.GeoObjects.Geometry.GeoPolygon DoubleLin2Poly(SketchNode skNode1, SketchNode skNode2, double dWidth, bool bTopo)
        {
            List<MapGIS.GeoObjects.Geometry.Dots> scDots = new List<MapGIS.GeoObjects.Geometry.Dots>();//获得sketchNode1点串
            NodeType nodeType1 = default(NodeType);//sketchNode1的类型
            List<MapGIS.GeoObjects.Geometry.Dots> scDots2 = new List<MapGIS.GeoObjects.Geometry.Dots>();//获得sketchnode2点串
            NodeType nodeType2 = default(NodeType);//sketchNode2的类型
            if (skNode1 == null || skNode2 == null)
                return null;
            // Each node may yield several dot runs; only the first run of each is used below.
            skNode1.GetDots(out scDots, out nodeType1);
            skNode2.GetDots(out scDots2, out nodeType2);

            if (scDots == null || scDots.Count == 0 || scDots2 == null || scDots2.Count == 0)
                return null;
            MapGIS.GeoObjects.Geometry.Dots dts1 = scDots[0];
            MapGIS.GeoObjects.Geometry.Dots dts2 = scDots2[0];

            MapGIS.GeoObjects.Geometry.GeoPolygon polyDraw = new MapGIS.GeoObjects.Geometry.GeoPolygon();
            MapGIS.GeoObjects.Geometry.Dots3D dots3DWork = new MapGIS.GeoObjects.Geometry.Dots3D();

            for (int i = 0; i < dts1.Count; i++)
            {
                MapGIS.GeoObjects.Geometry.Dot dt = dts1.GetItem(i);
                dots3DWork.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dt.X, dt.Y, 0));
            }
            for (int i = dts2.Count - 1; i >= 0; i--)
            {
                MapGIS.GeoObjects.Geometry.Dot dt = dts2.GetItem(i);
                dots3DWork.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dt.X, dt.Y, 0));
            }
            // The first vertex is repeated at the end so the ring is closed: A, B, D, C, A.
            MapGIS.GeoObjects.Geometry.Dot3D dt3d = dots3DWork.GetItem(0);
            dots3DWork.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dt3d.X, dt3d.Y, 0));

            polyDraw.Dots = new MapGIS.GeoObjects.Geometry.Dots3D[] { dots3DWork };

            // Without topology the raw ring is returned even if the two lines cross each other.
            if (!bTopo)
                return polyDraw;
            MapGIS.GeoObjects.Geometry.GeoPolygons polysRes = new MapGIS.GeoObjects.Geometry.GeoPolygons();
            // The ring is rebuilt with a 0.0001 tolerance. A single resulting piece means the ring
            // is already simple, and it is returned unchanged.
            CPlusOper.SP_TopoRebuild_atom(polyDraw.Handle, polysRes.Handle, 0.0001);
            if (polysRes.Count == 1)
                return polyDraw;

            MapGIS.GeoObjects.Geometry.GeoPolygons polysFlt = new MapGIS.GeoObjects.Geometry.GeoPolygons();
            for (int i = 0; i < polysRes.Count; i++)
            {
                Dot dtCen = polysRes[i].CaculateLabel();
                double dis1 = Bridador.BaseGisOper.BaseGeometryOper.DistancePnt2Lin(dtCen, dts1);
                double dis2 = Bridador.BaseGisOper.BaseGeometryOper.DistancePnt2Lin(dtCen, dts2);
                if (dis1 < dWidth && dis2 < dWidth)
                    polysFlt.Append(polysRes[i]);
            }

            // The kept pieces are merged. A single polygon is returned as it is; a collection
            // yields only its first polygon; any other result falls back to the raw ring.
            IGeometry geoRes = polysFlt.Merge();

            if (geoRes is MapGIS.GeoObjects.Geometry.GeoPolygon)
                return geoRes as MapGIS.GeoObjects.Geometry.GeoPolygon;
            MapGIS.GeoObjects.Geometry.GeoPolygons polyReses = geoRes as MapGIS.GeoObjects.Geometry.GeoPolygons;
            if (polyReses != null && polyReses.Count > 0)
                return polyReses[0];

            return polyDraw;
        }

        /// <summary>
        /// Builds default attributes and graphic info from the map control's legend board. Returns
        /// null when there is no map control or the legend board is off or not set to regions;
        /// callers then use the environment defaults instead.
        /// </summary>
        public FormatInfo GetFormatInfo(MapGIS.GISControl.MapControl mapControl)
        {
            if (mapControl == null)
            {
                mapControl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
            }

            if (mapControl == null)
                return null;

            FormatInfo fmt = null;
            if (fmt != null) return fmt;

            // Format info is built only when the legend board is enabled and set to regions. In
            // every other case fmt stays null and the caller uses the environment defaults.
            if (mapControl.EnableLegendBoard && mapControl.LegendBoardType == GeomType.Region)
            {
                GeomType type = mapControl.LegendBoardType;
                // The info object is chosen to match the legend type and then filled, together
                // with the record, by GetDefGeomInfo. Text annotations are wrapped in a TextAnno
                // because FormatInfo takes the annotation rather than bare info.
                MapGIS.GeoObjects.Info.GeomInfo pInfo = new MapGIS.GeoObjects.Info.PntInfo();
                if (type == GeomType.Line)
                {
                    pInfo = new MapGIS.GeoObjects.Info.LinInfo();
                }
                else if (type == GeomType.Region)
                {
                    pInfo = new MapGIS.GeoObjects.Info.RegInfo();
                }
                else if (type == GeomType.TextAnnotation)
                {
                    pInfo = new MapGIS.GeoObjects.Info.TextAnnInfo();
                }
                MapGIS.GeoObjects.Att.Record record = new MapGIS.GeoObjects.Att.Record();
                mapControl.GisEnvironment.GetDefGeomInfo(pInfo, record);
                if (type != GeomType.TextAnnotation)
                {
                    fmt = new FormatInfo(record, pInfo, null, -1);
                }
                else
                {
                    MapGIS.GeoObjects.Geometry.TextAnno anno = new TextAnno();
                    anno.SetAnnInfo(pInfo as AnnInfo);
                    fmt = new FormatInfo(record, anno, null, -1);
                }
            }
            return fmt;
        }

    }
}
