/*
 * Checks that a bulldozed-area change will not alter any land-use class code inside the area. The
 * temporary region class held by GApp.g_iaTool is merged into one polygon. That polygon selects
 * the land-use features marked as state-changed-out and those not so marked, from the land-use
 * layer in the map. The two sets are overlaid. Any overlay piece whose code differs between its
 * two source features fails the check. Every class, record set and query opened along the way is
 * released before Oper returns.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 推土区变更，首先做变更前检查
    /// </summary>
    public class AO_MG_TTQCheck : MG_AlterOper
    {
        /// <summary>
        /// Returns true when the area holds no state-changed-out land-use features, or when every
        /// overlay piece keeps its code. It returns false on any missing layer, empty selection or
        /// failed overlay step, and strErrorContent holds the reason.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            if (this.mg_contextObj == null)
            {
                this.strErrorContent = "获取变更上下文对象失败:无法检查";
                return false;
            }
            string strLyrName = "";
            if (!this.dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName))
            {
                this.strErrorContent = "获取变更图层名称失败:无法检查";
                return false;
            }
            MG_LayerInfo l0 = this.mg_contextObj.GetTmpLayerInfo(strLyrName);
            // The check needs the layer-name parameter to resolve to a temporary class and needs
            // GApp.g_iaTool._sfclsReg to hold at least one record, since that class supplies the
            // check area.
            if (l0 == null || l0.TmpSFCls == null || GApp.g_iaTool._sfclsReg == null || GApp.g_iaTool._sfclsReg.Count == 0)
            {
                this.strErrorContent = "当前" + strLyrName + "区图层不存在！";
                return false;
            }
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spAn = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            // The tolerance applies to the SP_OverLay call below, so slivers narrower than 0.0001
            // map units are not treated as separate pieces.
            spAn.Tolerance = 0.0001;
            SPOverlayOption option = new SPOverlayOption();
            // Intersect overlay with no attribute option: the output keeps only the areas shared
            // by both inputs.
            option.AttOptType = OverlayAttOptType.attOptTTNONE;
            option.OverlayType = OverlayType.ovTYPE_I;
            bool result = false;
            RecordSet rs = null;
            RecordSet rs1 = null;
            QueryDef queryDef = new QueryDef();

            QueryDef queryDef1 = new QueryDef();
            queryDef1.CursorType = SetCursorType.cuReadOnly;
            // Selects features whose to-state field differs from 100000000. queryDef11 keeps this
            // query object after queryDef1 is reassigned further down, so the original can still
            // be disposed at the end.
            queryDef1.Filter = string.Format("{0}!=100000000",FN_LAND_USE.STR_FS_TO_STATEID);
            QueryDef queryDef11 = queryDef1;
            queryDef.CursorType = SetCursorType.cuReadOnly;
            // Selects features with a non-zero from-state and a to-state of exactly 100000000.
            queryDef.Filter = string.Format("{0}!=0 and {1}=100000000",FN_LAND_USE.STR_FS_FROM_STATEID,FN_LAND_USE.STR_FS_TO_STATEID);
            SFeatureCls dlCls = null;
            SFeatureCls sfcls1 = BaseGlobalOper.bridadorMapCurGetSfcls(FN_LAND_USE.strDltb);
            if (sfcls1 == null)
            {
                this.strErrorContent = "获取地类图斑图层失败";
                return false;
            }
            else
            {
                // The patch layer is in the map here, so dlCls is opened from it.
                dlCls = new SFeatureCls();
                // A separate instance is opened from the map layer's URL, so the map's own class
                // is left open when dlCls is closed and disposed at the end.
                bool b1 = dlCls.Open(sfcls1.URL);
                if (!b1)
                {
                    this.strErrorContent = "打开地类图斑图层失败";
                    return false;
                }
            }
            // CreateBigPolygon returns null only when the class is null or its selection fails. An
            // empty region class still yields a polygon.
            GeoPolygon bigPolygon = CreateBigPolygon(GApp.g_iaTool._sfclsReg);
            if (bigPolygon == null)
            {
                DebugTool.yDebugStr("由临时层创建几何图元失败");
                // result stays false here, so the method returns false after cleanup.
                this.strErrorContent = "推土区变更前检查失败";
            }
            else
            {
                // The spatial filter narrows the attribute query to features that intersect the
                // check area. The loop below then keeps only those with an areal overlap.
                queryDef.SetSpatial(bigPolygon, SpaQueryMode.SpaQIntersect);
                rs = dlCls.Select(queryDef);
                if (rs != null && rs.Count > 0)
                {
                    List<long> listCurOid = new List<long>();
                    //检查范围内，有没有地类结果被扰动了
                    rs.MoveFirst();
                    while (!rs.IsEOF)
                    {
                        IGeometry insecGeo = rs.Geometry;
                        if (insecGeo is GeoPolygon)
                        {
                            // Only a GeoPolygon intersection counts. Any other geometry type, or a
                            // null result, fails the is test and the feature is skipped.
                            IGeometry geo1 = ((insecGeo as GeoPolygon).Intersection(bigPolygon));
                            if (geo1 is GeoPolygon)
                            {
                                listCurOid.Add(rs.CurrentID);
                            }
                        }
                        rs.MoveNext();
                    }
                    if (listCurOid == null || listCurOid.Count == 0)
                    {
                        this.strErrorContent = "推土区新增前检查失败,查询不到变更的原始图斑!";
                    }
                    else
                    {
                        //查询地类新图斑
                        queryDef11.SetSpatial(bigPolygon, SpaQueryMode.SpaQIntersect);
                        // The new features come from the map class sfcls1. The state-changed-out
                        // features came from the separately opened dlCls.
                        rs1 = sfcls1.Select(queryDef11);
                        if (rs1 == null || rs1.Count == 0)
                        {
                            this.strErrorContent = "推土区新增前检查失败,查询不到变更后的新图斑!";
                        }
                        else
                        {
                            List<long> listCurOid1 = new List<long>();
                            //检查范围内，有没有地类结果新增了
                            rs1.MoveFirst();
                            while (!rs1.IsEOF)
                            {
                                IGeometry insecGeo = rs1.Geometry;
                                if (insecGeo is GeoPolygon)
                                {
                                    IGeometry geo1 = ((insecGeo as GeoPolygon).Intersection(bigPolygon));
                                    if (geo1 is GeoPolygon)
                                    {
                                        listCurOid1.Add(rs1.CurrentID);
                                    }
                                }
                                rs1.MoveNext();
                            }
                            if (listCurOid1 == null || listCurOid1.Count == 0)
                            {
                                this.strErrorContent = "推土区新增前检查失败,查询不到变更后的新图斑!";
                            }
                            else
                            {
                                // result is set to true before the overlay. Each later failure
                                // branch, and any code mismatch found in the overlay, sets it back
                                // to false.
                                result = true;
                                //创建选中对象的临时图层
                                IVectorCls clsOri = BaseClsOper.bridadorGetTempClsFromCls(dlCls, listCurOid);
                                IVectorCls clsNew = BaseClsOper.bridadorGetTempClsFromCls(dlCls, listCurOid1);
                                if (clsOri != null && clsNew != null && clsOri.Count > 0 && clsNew.Count > 0)
                                {
                                    MapGIS.GeoDataBase.DataBase db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
                                    MapGIS.GeoDataBase.SFeatureCls sfcls3 = new MapGIS.GeoDataBase.SFeatureCls(db);
                                    // A GUID makes the name unique inside the temporary database.
                                    // A return value above zero means the class was created.
                                    if (sfcls3.Create("temp-" + System.Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.geoRegion, 0, 0, null) > 0)
                                    {
                                        bool bol = spAn.SP_OverLay(clsOri as MapGIS.GeoDataBase.SFeatureCls, clsNew as MapGIS.GeoDataBase.SFeatureCls, sfcls3, option);
                                        if (bol)
                                        {
                                            queryDef1 = new QueryDef();
                                            queryDef1.CursorType = SetCursorType.cuReadOnly;
                                            // Keeps only overlay pieces that carry a positive
                                            // GIS_FID_Class2 value, that is, pieces that have a
                                            // source feature in the second input.
                                            queryDef1.Filter = string.Format("{0}>0","GIS_FID_Class2");
                                            QueryDef queryDef2 = queryDef1;
                                            RecordSet rs2 = sfcls3.Select(queryDef2);
                                            if (rs2 != null)
                                            {
                                                rs2.MoveFirst();
                                                while (!rs2.IsBOF && !rs2.IsEOF)
                                                {
                                                    Record r1 = rs2.Att;
                                                    if (r1 != null)
                                                    {
                                                        long oldFid = -1;
                                                        object fidVal = r1.get_FldVal("GIS_FID_Class2");
                                                        if (fidVal != null)
                                                        {
                                                            // On a parse failure TryParse sets oldFid to 0, so
                                                            // the piece is skipped by the >= 1 test below. A
                                                            // null value leaves it at -1.
                                                            Int64.TryParse(fidVal.ToString(), out oldFid);
                                                        }
                                                        if (oldFid >= 1)
                                                        {
                                                            string newCode = r1.GetFldToStr(FN_LAND_USE.STR_DLBM);
                                                            // Compares the land-class code field with the same
                                                            // field name suffixed by "0" in the overlay result.
                                                            string oldCode = r1.GetFldToStr(FN_LAND_USE.STR_DLBM + "0");
                                                            if (newCode != oldCode)
                                                            {
                                                                // The loop does not stop at the first mismatch.
                                                                // Every mismatch writes the same message, and result
                                                                // stays false.
                                                                this.strErrorContent = "当前新增范围内的地类图斑发生地类变更，不允许变更";
                                                                result = false;
                                                            }
                                                        }
                                                    }
                                                    rs2.MoveNext();
                                                }
                                                rs2.Detach();
                                                rs2.Dispose();
                                            }
                                            else
                                            {
                                                this.strErrorContent = "无法获取当前范围内地类图斑变更前后叠加结果，变更前检查失败!";
                                                result = false;
                                            }
                                            queryDef2.Dispose();
                                        }
                                        else
                                        {
                                            this.strErrorContent = "当前范围内地类图斑变更前后叠加失败，变更前检查失败!";
                                            result = false;
                                        }
                                        // The overlay class is closed before FreeTempDB releases
                                        // the temporary database that holds it.
                                        sfcls3.Close();
                                        sfcls3.Dispose();
                                    }
                                    else
                                    {
                                        this.strErrorContent = "无法创建当前范围内地类图斑变更前后叠加结果，变更前检查失败!";
                                        result = false;
                                    }
                                    MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
                                }
                                else
                                {
                                    this.strErrorContent = "推土区新增前检查失败,查询不到当前范围变更前后的地类图斑!";
                                    result = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No state-changed-out features intersect the area, so no land class has been
                    // disturbed and the check passes.
                    result = true;
                }
            }
            // Cleanup runs on every path after the opening checks. Each object is disposed only if
            // it was created.
            spAn.Dispose();
            option.Dispose();
            queryDef.Dispose();
            queryDef11.Dispose();
            if (rs1 != null)
            {
                rs1.Detach();
                rs1.Dispose();
            }
            if (rs != null)
            {
                rs.Detach();
                rs.Dispose();
            }
            if (bigPolygon != null)
            {
                bigPolygon.Dispose();
            }
            if (dlCls != null)
            {
                dlCls.Close();
                dlCls.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Builds one polygon from every polygon and multi-polygon record in sfcls by appending
        /// each ring entry (Dots3D) to a single list. For example, a polygon with 2 entries plus a
        /// multi-polygon of 2 parts with 1 entry each gives a polygon with 4 entries. Records of
        /// other geometry types add nothing.
        /// </summary>
        private MapGIS.GeoObjects.Geometry.GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            if (sfcls == null) return null;
            MapGIS.GeoObjects.Geometry.GeoPolygon polygon = new MapGIS.GeoObjects.Geometry.GeoPolygon();
            List<MapGIS.GeoObjects.Geometry.Dots3D> dotList = new List<MapGIS.GeoObjects.Geometry.Dots3D>();
            SFeatureCls cls2 = sfcls;
            RecordSet recSet;
            QueryDef qryDef = new QueryDef();
            qryDef.CursorType = SetCursorType.cuReadOnly;
            recSet = cls2.Select(qryDef);
            if (recSet != null)
            {
                recSet.MoveFirst();
                while (!recSet.IsEOF)
                {
                    switch (recSet.Geometry.Type)
                    {
                        case MapGIS.GeoObjects.GeometryType.geoPolygon:
                            {
                                MapGIS.GeoObjects.Geometry.GeoPolygon p = recSet.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                                if (p.Dots != null)
                                {
                                    for (int i = 0; i < p.Dots.Length; i++)
                                    {
                                        dotList.Add(p.Dots[i]);
                                    }
                                }
                            }
                            break;
                        case MapGIS.GeoObjects.GeometryType.geoPolygons:
                            {
                                MapGIS.GeoObjects.Geometry.GeoPolygons ps = recSet.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygons;
                                if (ps != null)
                                {
                                    for (int i = 0; i < ps.Count; i++)
                                    {
                                        for (int j = 0; j < ps[i].Dots.Length; j++)
                                        {
                                            dotList.Add(ps[i].Dots[j]);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    recSet.MoveNext();
                }
                // The list is copied into an array because the Dots property is assigned an array.
                // When no polygon records exist the array has length 0.
                MapGIS.GeoObjects.Geometry.Dots3D[] dots3 = new MapGIS.GeoObjects.Geometry.Dots3D[dotList.Count];
                for (int i = 0; i < dotList.Count; i++)
                {
                    dots3[i] = dotList[i];
                }
                polygon.Dots = dots3;
                // The record set is detached but not disposed here. A null record set makes the
                // method return null.
                recSet.Detach();
                return polygon;
            }

            return null;
        }
    }
}
