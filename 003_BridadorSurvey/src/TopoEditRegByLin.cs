/*
 * Splits existing region features along a hand-drawn line and returns the new pieces that do not
 * already exist in the target layer. MakeRegByLine closes the line into a polygon and uses it to
 * find the administrative-region polygons and target-layer features that intersect it. For each
 * administrative polygon, TopoByXzqSfcls turns that polygon's boundary, the nearby region
 * boundaries and the line into arcs, then rebuilds regions from them in a temporary database. The
 * rebuilt regions are filtered by PolyInXZQ and ExistGeometryInCurPolgon, which both test a
 * polygon's label point with a near query. The temporary arc and region classes are shared by all
 * iterations and are cleared at the start of each.
 */
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.Survey
{
    /// <summary>
    /// Has no state: all members are static and every call makes its own temporary database.
    /// </summary>
    public class TopoEditRegByLin
    {
        /// <summary>
        /// 根据手绘线生成的面要素
        /// </summary>
        /// <param name="regLyr">面图层</param>
        /// <param name="lin">传入线要素（必须是手绘线0.06有这要求）传入lin要素必须是0.06的</param>
        /// <param name="Radius">缓冲半径</param>
        /// <param name="plygonsList">生成的面要素集合</param>
        /// <param name="strXzqLyrName">行政区图层名称，默认是行政区</param>
        public static bool MakeRegByLine(MapLayer regLyr, GeoVarLine lin,
            double Radius,
            out List<GeoPolygons> plygonsList
            , string strXzqLyrName = "行政区")
        {
            // Never set to true, so every path returns false and the result is carried only by
            // plygonsList.
            bool bSmallBuff = false;//缓存带
            // Stays null on the early returns before the administrative polygons are read; from
            // then on it is at least an empty list.
            plygonsList = null;
            // The administrative-region class is looked up by layer name in the current map; if no
            // such layer exists the method returns before any work.
            SFeatureCls sfclsXzq = BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strXzqLyrName);
            if (regLyr == null || lin == null || regLyr.GetData() == null || sfclsXzq == null)
            {
                return bSmallBuff;
            }
            SFeatureCls savesfcls = regLyr.GetData() as SFeatureCls;
            if (savesfcls == null)
            {
                return bSmallBuff;
            }
            GeoPolygon gpBuffer = new GeoPolygon();//视为带状的缓存面

            // Copies the line's vertices and repeats the first one at the end, so the ring is
            // closed even when the drawn line is not; for vertices A,B,C the ring is A,B,C,A.
            GeoVarLine gvlBuff = new GeoVarLine();
            for (int i = 0; i < lin.DotNum; i++)
            {
                gvlBuff.Append(lin.Get2D(i));
            }
            gvlBuff.Append(lin.Get2D(0));

            GeoLines gls = new GeoLines();
            gls.Append(gvlBuff);
            gpBuffer.Append(gls);

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.StaticReadOnly;
            queryDef.SetSpatial(gpBuffer, SpaQueryMode.SpaIntersect);
            RecordSet rs1 = null;
            // Administrative polygons intersecting the closed line's polygon; only these are
            // split.
            RecordSet rs2 = sfclsXzq.Select(queryDef);

            DataBase db = DataBase.OpenTempDB();
            SFeatureCls sfcls1 = new SFeatureCls(db);
            // A fresh GUID in the class names keeps repeated calls from colliding in the temporary
            // database.
            string guid = Guid.NewGuid().ToString();
            int val = sfcls1.Create("Lin_" + guid, GeomType.Arc, 0, regLyr.GetSrefInfo().SRSID, null);
            SFeatureCls sfcls2 = new SFeatureCls(db);
            int val2 = sfcls2.Create("Reg_" + guid, GeomType.Region, 0, regLyr.GetSrefInfo().SRSID, null);
            // Checks both creations; on failure the temporary classes and database are released
            // before returning.
            if (val < 0 || val2 < 0 || sfcls2.GeomType != GeomType.Region)
            {
                sfcls1.Close();
                sfcls2.Close();
                DataBase.FreeTempDB(db);
                return bSmallBuff;
            }

            List<GeoPolygon> xzqList = null;
            // Reduces each administrative feature to one or two polygons; see AddGeomtry2xzqList.
            AddGeomtry2xzqList(rs2, out xzqList);
            plygonsList = new List<GeoPolygons>();
            if (xzqList == null || xzqList.Count < 1)
            {
                sfcls1.Close();
                sfcls2.Close();
                DataBase.FreeTempDB(db);
                return bSmallBuff;
            }

            List<GeoPolygon> gpListRe = new List<GeoPolygon>();

            QueryDef queryDef2 = new QueryDef();
            queryDef2.CursorType = SetCursorType.StaticReadOnly;
            queryDef2.SetSpatial(gpBuffer, SpaQueryMode.SpaIntersect);

            // One split per administrative polygon; the pieces from all of them are gathered into
            // gpListRe.
            for (int i = 0; i < xzqList.Count; i++)
            {
                List<GeoPolygon> gps = new List<GeoPolygon>();
                // Both temporary classes are reused, so leftovers from the previous administrative
                // polygon must be cleared first.
                sfcls2.Clear();
                sfcls1.Clear();
                // The same spatial query is rerun each pass because sfcls2 was cleared; the
                // target-layer features intersecting the closed line's polygon are copied in so
                // their boundaries take part in the split.
                rs1 = savesfcls.Select(queryDef2);//选择相交
                sfcls2.AddSet(rs1);
                TopoByXzqSfcls(xzqList[i], sfcls2, sfcls1, lin);

                QueryDef queryDef3 = new QueryDef();
                queryDef3.CursorType = SetCursorType.StaticReadOnly;
                RecordSet rs3 = sfcls2.Select(queryDef3);
                // An empty result happens when arc clipping fails in TopoByXzqSfcls, which leaves
                // sfcls2 cleared.
                if (rs3 == null || rs3.Count < 1)
                {
                    continue;
                }
                rs3.MoveFirst();
                while (!rs3.IsEOF)
                {
                    if (rs3.Geometry is GeoPolygon)
                    {
                        GeoPolygon gp = rs3.Geometry as GeoPolygon;
                        // Keeps only pieces whose label point lies in the current administrative
                        // polygon, dropping regions built from boundaries outside it.
                        if (PolyInXZQ(xzqList[i], gp, db, regLyr.GetSrefInfo().SRSID))
                        {
                            if (!gps.Contains(gp))
                            {
                                gps.Add(gp);
                            }
                        }
                    }
                    if (rs3.Geometry is GeoPolygons)
                    {
                        GeoPolygons gpss = rs3.Geometry as GeoPolygons;
                        for (int ix = 0; ix < gpss.Count; ix++)
                        {
                            if (PolyInXZQ(xzqList[i], gpss[ix], db, regLyr.GetSrefInfo().SRSID))
                            {
                                if (!gps.Contains(gpss[ix]))
                                {
                                    gps.Add(gpss[ix]);
                                }
                            }
                        }
                    }
                    rs3.MoveNext();
                }

                #region 取最大区域，并且保证没有不同于现有几何
                // The strict comparison keeps the first polygon on ties; areas 4, 10, 7 give
                // jIndex 1.
                int jIndex = 0;
                for (int j = 0; j < gps.Count; j++)
                {
                    double dArea = gps[j].CalArea();
                    if (dArea > gps[jIndex].CalArea())
                    {
                        jIndex = j;
                    }
                }
                // Every piece except the largest is kept unless its label point hits an existing
                // feature in the target layer; with areas 4, 10, 7 the pieces of area 4 and 7 are
                // the candidates.
                for (int j = 0; j < gps.Count; j++)
                {
                    if (jIndex == j)
                    {
                        continue;
                    }
                    if (ExistGeometryInCurPolgon(gps[j], savesfcls))
                    {
                        continue;
                    }
                    gpListRe.Add(gps[j]);
                }

                #endregion


            }
            // Each resulting polygon is wrapped in its own GeoPolygons, one entry per new region.
            for (int i = 0; i < gpListRe.Count; i++)
            {
                GeoPolygons gpgs = new GeoPolygons();
                gpgs.Append(gpListRe[i]);
                plygonsList.Add(gpgs);
            }
            // The temporary classes are closed before the temporary database is freed.
            sfcls1.Close();
            sfcls2.Close();
            DataBase.FreeTempDB(db);
            return bSmallBuff;
        }

        /// <summary>
        /// 添加集合所有几何到行政区单元到集合
        /// </summary>
        private static void AddGeomtry2xzqList(RecordSet rs2, out List<GeoPolygon> listxzq)
        {
            // Always assigned, so the caller gets an empty list when the record set is null or
            // empty.
            listxzq = new List<GeoPolygon>();
            if (rs2 == null)
            {
                return;
            }
            if (rs2 != null && rs2.Count > 0)
            {
                rs2.MoveFirst();
                while (!rs2.IsEOF)
                {
                    if (rs2.Geometry is GeoPolygon)
                    {
                        GeoPolygon gp = (rs2.Geometry as GeoPolygon);
                        listxzq.Add(gp);
                    }
                    if (rs2.Geometry is GeoPolygons)
                    {
                        GeoPolygons gps = rs2.Geometry as GeoPolygons;
                        // For a two-part feature, each part is added when IsRegInReg, with
                        // tolerance 0.001, holds for it against the other part, so zero, one or
                        // both parts can be added.
                        if (gps.Count == 2)
                        {
                            if (MapGIS.GeoMap.EditUtility.GisMath.IsRegInReg(gps[0], gps[1], 0.001))
                            {
                                listxzq.Add(gps[0]);
                            }
                            if (MapGIS.GeoMap.EditUtility.GisMath.IsRegInReg(gps[1], gps[0], 0.001))
                            {
                                listxzq.Add(gps[1]);
                            }
                        }
                        else
                        {
                            // Any other part count keeps only the largest-area part; areas 5, 12,
                            // 3 keep the part at index 1.
                            int jIndex = 0;
                            for (int j = 0; j < gps.Count; j++)
                            {
                                double dArea = gps[j].CalArea();
                                if (dArea > gps[jIndex].CalArea())
                                {
                                    jIndex = j;
                                }
                            }
                            listxzq.Add(gps[jIndex]);
                        }
                    }
                    rs2.MoveNext();
                }
            }
        }

        /// <summary>
        /// 面是否在行政区
        /// </summary>
        /// <param name="xzqGeo"></param>
        /// <param name="gp"></param>
        /// <param name="db"></param>
        /// <param name="SrId"></param>
        private static bool PolyInXZQ(GeoPolygon xzqGeo, GeoPolygon gp, DataBase db, int SrId = 0)
        {
            if (xzqGeo == null || gp == null)
            {
                return false;
            }
            bool bret = false;
            if (db == null)
            {
                return false;
            }
            // A new GUID-named region class in the given temporary database holds only the
            // administrative polygon for this one test.
            SFeatureCls sfclsTmpReg = new SFeatureCls(db);
            string strGuid = Guid.NewGuid().ToString();
            int val2xzq = sfclsTmpReg.Create("RegXzq_" + strGuid, GeomType.Region, 0, SrId, null);
            if (val2xzq < 0)
            {
                return false;
            }
            // The label point stands in for the whole polygon, so a piece counts as inside when
            // that point is.
            Dot d = gp.CaculateLabel();
            if (d == null)
            {
                return false;
            }
            //建模块
            sfclsTmpReg.Append(xzqGeo, null, null);
            QueryDef queSelect = new QueryDef();
            queSelect.CursorType = SetCursorType.StaticReadOnly;
            // Near query around the label point with arguments 1 and 1; any hit on the single
            // administrative polygon means true.
            queSelect.SetNear(d, 1, 1);
            RecordSet rsIn = sfclsTmpReg.Select(queSelect);
            if (rsIn == null || rsIn.Count < 1)
            {
                sfclsTmpReg.Close();
                return bret;
            }
            sfclsTmpReg.Close();
            bret = true;
            return bret;
        }

        /// <summary>
        /// 几何是否已存在于当前面图层
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="sfcls"></param>
        private static bool ExistGeometryInCurPolgon(GeoPolygon gp, SFeatureCls sfcls)
        {
            if (sfcls == null || gp == null)
            {
                return false;
            }
            bool bret = false;
            // An empty class can hold no match, so the query is skipped.
            if (sfcls.Count < 1)
            {
                return bret;
            }
            Dot d = gp.CaculateLabel();
            if (d == null)
            {
                return bret;
            }
            QueryDef queSelect = new QueryDef();
            queSelect.CursorType = SetCursorType.StaticReadOnly;
            // Same label-point near test as PolyInXZQ, but against the whole target class; a hit
            // means the piece is treated as already present.
            queSelect.SetNear(d, 1, 1);
            RecordSet rsIn = sfcls.Select(queSelect);
            if (rsIn == null || rsIn.Count < 1)
            {
                return bret;
            }
            bret = true;
            return bret;
        }

        /// <summary>
        /// 根据行政区与线构建拓扑区域
        /// </summary>
        /// <param name="xzqGeom"></param>
        /// <param name="sfclsTmpReg"></param>
        /// <param name="sfclsTmpLin"></param>
        /// <param name="lin"></param>
        private static void TopoByXzqSfcls(IGeometry xzqGeom,
            SFeatureCls sfclsTmpReg, SFeatureCls sfclsTmpLin, GeoVarLine lin)
        {
            if (xzqGeom == null || sfclsTmpLin == null || sfclsTmpReg == null || lin == null)
                return;
            //建模块
            MapGIS.Analysis.SpatialAnalysis.TopoOperation top = new MapGIS.Analysis.SpatialAnalysis.TopoOperation();
            // The administrative polygon is added to the region class, which already holds the
            // copied target features, so all their boundaries become arcs together.
            sfclsTmpReg.Append(xzqGeom, null, null);
            top.SRegToSLin(sfclsTmpReg, sfclsTmpLin);
            // The drawn line is added after the conversion so it is clipped along with the
            // boundaries.
            sfclsTmpLin.Append(lin, null, null);
            // Cleared so the same class can receive the rebuilt regions; if a later step fails it
            // is left empty.
            sfclsTmpReg.Clear();

            if (sfclsTmpLin == null || sfclsTmpLin.Count < 0)
            {
                return;
            }
            // Splits arcs at their intersections with tolerance 0.0001; on failure no regions are
            // built.
            bool bRe = SurveyTopoOper.AutoClipArc(sfclsTmpLin, 0.0001);
            if (bRe == false) return;
            if (sfclsTmpLin == null || sfclsTmpLin.Count < 0)
            {
                return;
            }
            // The extent of all arcs bounds the topology build.
            Rect rect2 = sfclsTmpLin.Range;
            //构建拓扑区域
            MapGIS.Analysis.SpatialAnalysis.TopoSFCls tTopoSFCls = new MapGIS.Analysis.SpatialAnalysis.TopoSFCls(sfclsTmpReg, rect2);
            tTopoSFCls.SetTolerace(0.0001);
            // Rebuilds regions from the clipped arcs into sfclsTmpReg, where the caller reads
            // them.
            var bLin2 = tTopoSFCls.LinArc2Reg(sfclsTmpLin);
            tTopoSFCls.Close();
            // Closed and disposed here; the two temporary classes stay open for the caller.
            tTopoSFCls.Dispose();
        }
    }
}
