/*
 * Classifies change records between a historical and a current land-parcel layer, and tests
 * whether a geometry being edited overlaps or coincides with features already in a layer.
 * ModifyBgxwAndBsm walks every record of the change-process layer, compares the history and
 * current features it points to by OID, writes a change-behaviour code, and assigns identifier
 * codes from a counter the caller passes by reference. HasOverLap and HasCoincideOrNot pick a
 * region, line, point or annotation helper from the target layer's geometry type, and each helper
 * returns the OID of the first matching feature. GetAnnAppendDelectID and GetOClsAppendDelectID
 * compare two layers in both directions to build count-prefixed lists of appended and deleted
 * OIDs.
 */
using System;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 设置变更行为 及 变更标识码
        /// </summary>
        public static short ModifyBgxwAndBsm(SFeatureCls sfclsHis, SFeatureCls sfclsGx, SFeatureCls sfclsGxgc,
                                            string[] strsGraFld, double[] dTolLst, string[] strsAttFld, 
                                            string strYsdm, string strBgrq, ref long m_lStartBsm)
        {
            // Returns 0 if any of the three layers is null, and 1 after all process records are
            // handled. strsGraFld and dTolLst are read by the same index, so dTolLst needs at
            // least as many entries as strsGraFld.
            if (sfclsGx == null || sfclsHis == null || sfclsGxgc == null)
            {
                return 0;
            }

            Record attTmp = null;
            long lSrcGrid = 0;
            Record attDlbTmp = null;
            long lDltbOid = 0;
            Record attGcgcTmp = null;
            long lGcgcOid = 0;

            // Both compared layers get their default recalculation before any field positions or
            // values are read.
            BaseToolOper.bridadorClsRecalcDefault(sfclsHis);
            BaseToolOper.bridadorClsRecalcDefault(sfclsGx);

            //更新过程字段名定义位置
            int iSrcBsmFld = BaseFldOper.bridadorGetFieldNo(sfclsHis, "标识码");
            // Field positions are looked up once by name, so the history, current and process
            // layers must all carry these field names.
            int iDltbBsmFld = BaseFldOper.bridadorGetFieldNo(sfclsGx, "标识码");
            int iGcgcBsmFld = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "更新过程标识码");
            int iGcgcBsmFld0 = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "标识码0");
            int iGcgcBgxwFld = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "变更行为");
            int iGcgcDltbOid = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "OLDOID");
            int iGcgcDltbOid0 = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "OLDOID0");
            int iGcgcGxsjFld = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "更新时间");
            int iGcgcYsdmFld = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, "要素代码");

            //图层图形数据字段定义
            int[] iLocGrafFldLst = new int[strsGraFld.Length];
            // Each graphic field gets two positions, one in the history layer and one in the
            // current layer, because the same field name may sit at different positions in each.
            int[] iVectGrafFldLst = new int[strsGraFld.Length];

            //图层属性字段判断条件定义位置
            int[] iLocAttStrLst = new int[strsAttFld.Length];
            int[] iVectAttStrLst = new int[strsAttFld.Length];

            //定义临时变量
            long iTempOid1 = 0;
            long iTempOid2 = 0;
            long iGraFldNum = strsGraFld.Length;
            long iAttFldNum = strsAttFld.Length;
            long iGraTmpI = 0;
            int iBgxwTemp = -1;
            string strBgjf1 = "";
            string strBgjf2 = "";
            string strBgjf3 = "";
            object pField = null;

            //获取图层图形数据字段所在位置
            for (iGraTmpI = 0; iGraTmpI < iGraFldNum; iGraTmpI++)
            {
                iLocGrafFldLst[iGraTmpI] = BaseFldOper.bridadorGetFieldNo(sfclsHis, strsGraFld[iGraTmpI]);
                iVectGrafFldLst[iGraTmpI] = BaseFldOper.bridadorGetFieldNo(sfclsGx, strsGraFld[iGraTmpI]);
            }

            //获取图层属性字段所在位置
            for (iGraTmpI = 0; iGraTmpI < iAttFldNum; iGraTmpI++)
            {
                iLocAttStrLst[iGraTmpI] = BaseFldOper.bridadorGetFieldNo(sfclsHis, strsAttFld[iGraTmpI]);
                iVectAttStrLst[iGraTmpI] = BaseFldOper.bridadorGetFieldNo(sfclsGx, strsAttFld[iGraTmpI]);
            }

            //更新栅格边界线图层属性字段的判断性质和更新时间
            ModifyBgrqAndYsdm(sfclsGx, strYsdm, strBgrq);
            // ModifyBgrqAndYsdm runs on the current layer before this loop, so anything it writes
            // there is already in the attributes fetched below. The query without conditions
            // visits every process record.
            RecordSet pRset = sfclsGxgc.Select(new QueryDef());
            pRset.MoveFirst();

            while (pRset.IsEOF == false)
            {
                iBgxwTemp = -1;
                lGcgcOid = pRset.CurrentID;

                attGcgcTmp = pRset.Att;
                attGcgcTmp.SetFldFromStr(iGcgcGxsjFld, strBgrq);
                attGcgcTmp.SetFldFromStr(iGcgcYsdmFld, strYsdm);

                // OLDOID points into the history layer and OLDOID0 into the current layer; an OID
                // of 0 means that side has no feature.
                lSrcGrid = Convert.ToInt64(attGcgcTmp.get_FldVal(iGcgcDltbOid));
                lDltbOid = Convert.ToInt64(attGcgcTmp.get_FldVal(iGcgcDltbOid0));
                attTmp = sfclsHis.GetAtt(lSrcGrid);
                attDlbTmp = sfclsGx.GetAtt(lDltbOid);

                // Missing features are classified first. With no history feature the code is 3,
                // and with no current feature it is 0. When both OIDs are 0, the second check wins
                // and the code is 0.
                if (lSrcGrid == 0)
                {
                    iBgxwTemp = 3;
                }
                if (lDltbOid == 0)
                {
                    iBgxwTemp = 0;
                }

                if (iBgxwTemp == -1)
                {
                    for (iGraTmpI = 0; iGraTmpI < iGraFldNum; iGraTmpI++)
                    {
                        strBgjf1 = "0";
                        pField = attTmp.get_FldVal(iLocGrafFldLst[iGraTmpI]);
                        if (pField != null)
                        {
                            strBgjf1 = pField.ToString();
                        }

                        strBgjf2 = "0";
                        pField = attDlbTmp.get_FldVal(iVectGrafFldLst[iGraTmpI]);
                        if (pField != null)
                        {
                            strBgjf2 = pField.ToString();
                        }

                        // The zero-area cases are tested before the tolerance. History 0 with
                        // current 12.5 gives 3, and history 12.5 with current 0 gives 0. The first
                        // field that decides ends the loop.
                        if (Math.Abs(Convert.ToDouble(strBgjf1)) <= 0.000001 && Convert.ToDouble(strBgjf2) > 0)    // 面积为0，对应面积大于0
                        {
                            iBgxwTemp = 3;
                            break;
                        }
                        else if (Convert.ToDouble(strBgjf1) > 0 && Math.Abs(Convert.ToDouble(strBgjf2)) <= 0.000001)// 面积大于0，对应面积为0
                        {
                            iBgxwTemp = 0;
                            break;
                        }

                        // Otherwise a difference at or above the field's tolerance gives 2. With
                        // 100.0 against 100.3, a tolerance of 0.5 moves on to the next field,
                        // while a tolerance of 0.2 gives 2.
                        if (Math.Abs(Convert.ToDouble(strBgjf1) - Convert.ToDouble(strBgjf2)) >= dTolLst[iGraTmpI])
                        {
                            iBgxwTemp = 2;
                            break;
                        }
                    }
                }

                if (iBgxwTemp == -1)
                {
                    // The attribute fields are compared as text only when no graphic field
                    // decided. A null value becomes the empty string, so null and empty count as
                    // equal.
                    for (iGraTmpI = 0; iGraTmpI < iAttFldNum; iGraTmpI++)
                    {
                        strBgjf1 = "";
                        pField = attTmp.get_FldVal(iLocAttStrLst[iGraTmpI]);
                        if (pField != null)
                        {
                            strBgjf1 = pField.ToString();
                        }

                        strBgjf2 = "";
                        pField = attDlbTmp.get_FldVal(iVectAttStrLst[iGraTmpI]);
                        if (pField != null)
                        {
                            strBgjf2 = pField.ToString();
                        }

                        // The comparison ignores case. The first attribute that differs gives 1.
                        if (string.Compare(strBgjf1, strBgjf2, true) != 0)
                        {
                            iBgxwTemp = 1;
                            break;
                        }
                    }

                    // Code 4 means both features exist and no graphic or attribute field differed.
                    if (iBgxwTemp == -1)
                    {
                        iBgxwTemp = 4;
                    }
                }

                strBgjf3 = iBgxwTemp.ToString();

                //--对临时图层属性字段赋值
                attGcgcTmp.SetFldFromStr(iGcgcBgxwFld, strBgjf3);//设置变更行为

                // For code 0, 标识码0 is set to "0" and a new 更新过程标识码 is taken by pre-incrementing
                // the shared counter. A start of 1000 writes 1001 and leaves the caller holding
                // 1001.
                if (iBgxwTemp == 0)//删除地块
                {
                    attGcgcTmp.SetFldFromStr(iGcgcBsmFld0, "0");
                    attGcgcTmp.set_FldVal(iGcgcBsmFld, ++m_lStartBsm);                   
                }
                else if (iBgxwTemp == 1 || iBgxwTemp == 4)//属性地块
                {
                    // For codes 1 and 4 the history feature keeps its identity. Its 标识码 is copied
                    // into the current feature and into both identifier fields of the process
                    // record, and no new number is used.
                    iTempOid1 = Convert.ToInt64(attTmp.get_FldVal(iSrcBsmFld));
                    attDlbTmp.set_FldVal(iDltbBsmFld, iTempOid1);
                    attGcgcTmp.set_FldVal(iGcgcBsmFld0, iTempOid1);
                    attGcgcTmp.set_FldVal(iGcgcBsmFld,iTempOid1 );
                }
                else if (iBgxwTemp == 2 || iBgxwTemp == 3)//更新地块
                {
                    // For codes 2 and 3 the current feature's existing 标识码 goes into 标识码0, and the
                    // process record gets a freshly incremented code.
                    iTempOid2 = Convert.ToInt64(attDlbTmp.get_FldVal(iDltbBsmFld));
                    attGcgcTmp.set_FldVal(iGcgcBsmFld0, iTempOid2);
                    attGcgcTmp.set_FldVal(iGcgcBsmFld, ++m_lStartBsm);
                }

                //----对图层数据库边界线图层进行更新
                if (lDltbOid > 0)
                    sfclsGx.UpdateAtt(lDltbOid, attDlbTmp);
                // The current feature is written back only when its OID is positive, but every
                // process record is written, including its update time and feature code.
                sfclsGxgc.UpdateAtt(lGcgcOid, attGcgcTmp);

                pRset.MoveNext();
            }

            return 1;
        }

        /// <summary>
        /// 获取一个区对象所包含另一个区对象OID
        /// </summary>
        public static long GetRegContainIn(SFeatureCls sfclsRegA, long nOidA, SFeatureCls sfclsRegB, double dEsp)
        {
            // Returns -1 for null layers, a negative OID, a layer that is not a region layer, a
            // geometry that is not a single GeoPolygon, or no hit. lRetID is only returned after a
            // hit.
            long lRetID = 0;
            if (sfclsRegA == null || sfclsRegB == null || nOidA < 0)
            {
                return -1;
            }

            if (!(sfclsRegA.GeomType == GeomType.geomRegion && sfclsRegB.GeomType == GeomType.geomRegion))
            {
                return -1;
            }

            IGeometry iGeoA = sfclsRegA.GetGeometry(nOidA);
            if (iGeoA != null)
            {
                if (iGeoA is GeoPolygon)
                {
                    GeoPolygon gePoly = (iGeoA as GeoPolygon);

                    // The polygon is reduced to its label point. Feature B is found by searching
                    // near that point, not by testing the whole outline.
                    Dot dLabel = gePoly.CaculateLabel();

                    QueryDef qDef = new QueryDef();
                    // The search box reaches dEsp on each axis around the label point, and the
                    // first record of the result is returned.
                    qDef.SetNear(dLabel, dEsp, dEsp);
                    RecordSet rSet = sfclsRegB.Select(qDef);
                    if (rSet != null && rSet.Count > 0)
                    {
                        rSet.MoveFirst();
                        lRetID = rSet.CurrentID;
                        return lRetID;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Check geometries overlap or conincide
        /// </summary>
        public static long HasOverLap(IVectorCls vectClsTo, IGeometry iGeoTmp, double dEsp)
        {
            // The result stays -1 when the geometry type does not fit the layer's type. A layer
            // that is not an SFeatureCls is handled as an annotation layer.
            long lRetID = -1;

            GeomType geoType = GeomType.geomNotset;
            if (vectClsTo is SFeatureCls)
            {
                geoType = ((SFeatureCls)vectClsTo).GeomType;
            }
            else
            {
                geoType = GeomType.geomAnnotation;
            }
            // Regions and lines use the overlap helpers. Points and annotations share the
            // coincidence helpers with HasCoincideOrNot, and those two return 0 rather than -1 for
            // null input.
            switch (geoType)
            {
                case GeomType.geomRegion:
                    if (iGeoTmp.Type == GeometryType.geoPolygon || iGeoTmp.Type == GeometryType.geoComplexPolygon)
                    {
                        lRetID = RegHasOverLap(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomLine:
                    if (iGeoTmp.Type == GeometryType.geoVarLine || iGeoTmp.Type == GeometryType.geoCircle || iGeoTmp.Type == GeometryType.geoArc)//.Check iGeoTmp with variable line or Circle, Arc
                    {
                        lRetID = LineHasOverLap(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomPoint:
                    if (iGeoTmp.Type == GeometryType.geoPoint || iGeoTmp.Type == GeometryType.geoPoints)//.Check iGeoTmp with point or group points
                    {
                        lRetID = PntHasCoincideOrNot(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomAnnotation:
                    if (iGeoTmp.Type == GeometryType.geoAnno)
                    {
                        // A layer that is not an SFeatureCls but also not an AnnotationCls is
                        // passed as null here, so the helper returns 0.
                        lRetID = AnnHasCoincideOrNot(vectClsTo as AnnotationCls, iGeoTmp, dEsp);
                    }
                    break;
            }
            return lRetID;
        }

        /// <summary>
        /// 修测库中判断变更面对象拖到其他对象内部产生压盖的情形
        /// </summary>
        public static long RegHasOverLap(SFeatureCls sfclsTo, IGeometry iGeoFrom, double dEsp)
        {
            //-----外部图层正在编辑要素的几何体对象为空或者非法，返回重合失败
            if (!(iGeoFrom != null))
            {
                // Every guard returns -1: null or zero-length input geometry, a null target layer,
                // or an empty target layer.
                return -1;
            }

            if (!(iGeoFrom.Length > 0))
            {
                return -1;
            }

            if (!(sfclsTo != null))
            {
                return -1;
            }

            //目标图层对象不存在任何要素
            if (!(sfclsTo.Count > 0))
            {
                return -1;
            }

            // For a GeoPolygons input only its first polygon is used, both for the spatial query
            // and for the difference test.
            GeoPolygon gePolyFrom = null;
            GeoPolygon gePolyTo = null;
            GeoPolygons geMPolyFrom = null;
            //Declare variables and geometry from comand args
            if (iGeoFrom is GeoPolygon)
            {
                gePolyFrom = iGeoFrom as GeoPolygon;
            }
            else if (iGeoFrom is GeoPolygons)
            {
                geMPolyFrom = iGeoFrom as GeoPolygons;
                gePolyFrom = (GeoPolygon)geMPolyFrom[0];
            }

            // Only features that the engine reports as overlapping the input polygon are fetched,
            // which narrows the candidates before the costlier difference test.
            QueryDef qCurDef = new QueryDef();
            qCurDef.CursorType = SetCursorType.edit;
            qCurDef.SetSpatial(gePolyFrom, SpaQueryMode.SpaOverlap);

            RecordSet rTo = sfclsTo.Select(qCurDef);
            if (rTo == null || rTo.Count < 1)
            {
                return -1;
            }

            // Target features are also reduced to their first polygon when they are multi-part.
            rTo.MoveFirst();
            while (!rTo.IsEOF)
            {
                IGeometry iGeoTo = rTo.Geometry;
                if (iGeoTo is GeoPolygon)
                {
                    gePolyTo = iGeoTo as GeoPolygon;
                }
                else if (iGeoTo is GeoPolygons)
                {
                    geMPolyFrom = iGeoTo as GeoPolygons;
                    gePolyTo = (GeoPolygon)geMPolyFrom[0];
                }
                // The input polygon is subtracted from the target. If the result is null or is not
                // a single GeoPolygon, that target's OID is returned at once; otherwise the scan
                // moves to the next candidate.
                IGeometry geoDiff = gePolyTo.Difference(gePolyFrom);
                GeoPolygon gePolyDiff = geoDiff as GeoPolygon;
                if (gePolyDiff == null)
                {
                    return rTo.CurrentID;
                }

                rTo.MoveNext();
            }

            return -1;
        }

        /// <summary>
        /// Check geometries overlap or conincide
        /// </summary>
        public static long HasCoincideOrNot(IVectorCls vectClsTo, IGeometry iGeoTmp, double dEsp)
        {
            // Same dispatch as HasOverLap, except that regions and lines use the coincidence
            // helpers, which use containment, intersection or line overlap instead of difference
            // or vertex matching.
            long lRetID = -1;

            GeomType geoType = GeomType.geomNotset;
            if (vectClsTo is SFeatureCls)
            {
                geoType = ((SFeatureCls)vectClsTo).GeomType;
            }
            else
            {
                geoType = GeomType.geomAnnotation;
            }
            switch (geoType)
            {
                case GeomType.geomRegion:
                    if (iGeoTmp.Type == GeometryType.geoPolygon || iGeoTmp.Type == GeometryType.geoComplexPolygon)
                    {
                        lRetID = RegHasCoincideOrNot(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomLine:
                    if (iGeoTmp.Type == GeometryType.geoVarLine || iGeoTmp.Type == GeometryType.geoCircle || iGeoTmp.Type == GeometryType.geoArc)//.Check iGeoTmp with variable line or Circle, Arc
                    {
                        lRetID = LineHasCoincideOrNot(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomPoint:
                    if (iGeoTmp.Type == GeometryType.geoPoint || iGeoTmp.Type == GeometryType.geoPoints)//.Check iGeoTmp with point or group points
                    {
                        lRetID = PntHasCoincideOrNot(vectClsTo as SFeatureCls, iGeoTmp, dEsp);
                    }
                    break;
                case GeomType.geomAnnotation:
                    if (iGeoTmp.Type == GeometryType.geoAnno)
                    {
                        lRetID = AnnHasCoincideOrNot(vectClsTo as AnnotationCls, iGeoTmp, dEsp);
                    }
                    break;
            }
            return lRetID;
        }



        /// <summary>
        /// 判断点是否重合
        /// </summary>
        public static long PntHasCoincideOrNot(SFeatureCls sfclsTo, IGeometry iGeoTmp, double dEsp)
        {
            // Returns 0 for null input, the OID of the first feature in the search box, or -1 when
            // none is found.
            if (sfclsTo == null || iGeoTmp == null)
            {
                return 0;
            }

            // For a point group only its first point is tested.
            Dot3D docLab = new Dot3D();
            GeoPoint gePoint = new GeoPoint();
            GeoPoints geMPoints = new GeoPoints();
            if (iGeoTmp.Type == GeometryType.geoPoint)
            {
                gePoint = iGeoTmp as GeoPoint;
                docLab = gePoint.Get();
            }
            else if (iGeoTmp.Type == GeometryType.geoPoints)
            {
                geMPoints = iGeoTmp as GeoPoints;
                docLab = geMPoints.GetItem(0);
            }
            QueryDef pQfclsDef = new QueryDef();
            //点线压盖检查的时候要做正式图层，临时图层
            if (sfclsTo.Fields.GetItem("from_stateid") != null)
            {
                // Only layers that have a from_stateid field read Flag.ini under the main
                // configuration path. A missing file, or the value "否" for key 是否采用临时层变更 in
                // section 变更层, limits the search to records whose from_stateid is 0. Any other
                // value, an empty one included, leaves the query without a filter.
                string sMainPath = BaseOperate.GetMainConfigPath();
                string sFlagPath = sMainPath + "\\template\\Flag.ini";
                if (!(System.IO.File.Exists(sFlagPath)))
                {
                    DebugTool.yDebugStr("Flag未配置[变更层]信息 !" + sFlagPath);
                    pQfclsDef.Filter = "from_stateid = 0";
                }
                else
                {
                    StringBuilder strMarker = new StringBuilder("");
                    BaseOperate.GetPrivateProfileString("变更层", "是否采用临时层变更", "", strMarker, 256, sFlagPath);
                    String sValue = strMarker.ToString();
                    if (!string.IsNullOrEmpty(sValue) && sValue == "否")
                    {
                        pQfclsDef.Filter = "from_stateid = 0";
                    }

                }
            }
            // The search box is a square of half-width dEsp around the point. The point (100, 200)
            // with dEsp 0.5 searches from (99.5, 199.5) to (100.5, 200.5).
            Rect rect = new Rect(docLab.X - dEsp, docLab.Y - dEsp, docLab.X + dEsp, docLab.Y + dEsp);
            pQfclsDef.SetRect(rect,SpaQueryMode.RectIntersect );

            // Any feature whose shape intersects the box counts, and the first one in the result
            // set is returned.
            RecordSet clsRset = sfclsTo.Select(pQfclsDef);
            if (clsRset != null && clsRset.Count > 0)
            {
                clsRset.MoveFirst();
                return clsRset.CurrentID;
            }

            return -1;
        }

        /// <summary>
        /// Check lines coincide or not
        /// </summary>
        public static long LineHasCoincideOrNot(SFeatureCls sfclsTo, IGeometry iGeoTmp, double dEsp)
        {
            //-----外部图层正在编辑要素的几何体对象为空或者非法，返回重合失败
            if (!(iGeoTmp != null))
            {
                // The guards match those of the region helpers and all return -1.
                return -1;
            }

            if (!(iGeoTmp.Length > 0))
            {
                return -1;
            }

            if (!(sfclsTo != null))
            {
                return -1;
            }

            //目标图层对象不存在任何要素
            if (!(sfclsTo.Count > 0))
            {
                return -1;
            }
            //圆，弧等图元没有点个数 dotNum
            GeoVarLine geVarLineFrom = null;
            GeoVarLine geVarLineTo = null;
            //Declare variables and geometry from comand args
            if (iGeoTmp is GeoVarLine)
            {
                geVarLineFrom = iGeoTmp as GeoVarLine;
            }
            // Only variable lines get a From geometry; the search rectangle is taken from the
            // input geometry itself, so a circle or arc is searched by its own extent.
            bool bCompare = false;

            //筛选目标图层符合要求的对象
            Rect recTef = iGeoTmp.CalRect();
            // The bounding rectangle of the input limits the candidates, and a read cursor is used
            // because nothing is written.
            QueryDef qCurDef = new QueryDef();
            qCurDef.SetRect(recTef, SpaQueryMode.SpaOverlap);
            qCurDef.CursorType = SetCursorType.read;

            RecordSet rTo = sfclsTo.Select(qCurDef);

            rTo.MoveFirst();
            while (rTo.Att != null)   //修改循环条件，防止出现rTo.next() null情况
            {
                IGeometry iGeoTo = rTo.Geometry;     //遍历compare对象
                //圆，弧等图元没有点个数 dotNum
                geVarLineTo = iGeoTo as GeoVarLine;
                // Target features that are not GeoVarLine, such as circles and arcs, are skipped.
                if (geVarLineTo == null)
                {
                    rTo.MoveNext();
                    continue;
                }
                // The overlap test with tolerance dEsp runs inside try. An exception is logged and
                // ends the whole scan with -1 instead of skipping that one feature.
                try
                {
                    bCompare = geVarLineTo.Overlaps(geVarLineFrom, dEsp);
                }
                catch (Exception dErr)
                {
                    DebugTool.yDebugStr(dErr.Message);
                    return -1;
                }

                //------返回重合的要素的OID
                if (bCompare)// 压盖检查应该交叉也需要检测
                {
                    return rTo.CurrentID;
                }
                rTo.MoveNext();
            }

            return -1;
        }

        /// <summary>
        /// Check lines coincide or not
        /// </summary>
        public static long LineHasOverLap(SFeatureCls sfclsTo, IGeometry iGeoTmp, double dEsp)
        {
            //-----外部图层正在编辑要素的几何体对象为空或者非法，返回重合失败
            if (!(iGeoTmp != null))
            {
                return -1;
            }

            if (!(iGeoTmp.Length > 0))
            {
                return -1;
            }

            if (!(sfclsTo != null))
            {
                return -1;
            }

            //目标图层对象不存在任何要素
            if (!(sfclsTo.Count > 0))
            {
                return -1;
            }
            //圆，弧等图元没有点个数 dotNum
            GeoVarLine geVarLineFrom = null;
            GeoVarLine geVarLineTo = null;
            //Declare variables and geometry from comand args
            if (iGeoTmp is GeoVarLine)
            {
                geVarLineFrom = iGeoTmp as GeoVarLine;
            }
            // This method differs from LineHasCoincideOrNot only in the test: two lines match only
            // if they have the same vertex count and each pair of vertices lies within dEsp.
            bool bCompare = false;

            //筛选目标图层符合要求的对象
            Rect recTef = iGeoTmp.CalRect();
            QueryDef qCurDef = new QueryDef();
            qCurDef.SetRect(recTef, SpaQueryMode.SpaOverlap);
            qCurDef.CursorType = SetCursorType.read;

            RecordSet rTo = sfclsTo.Select(qCurDef);

            rTo.MoveFirst();
            while (rTo.Att != null)   //修改循环条件，防止出现rTo.next() null情况
            {
                IGeometry iGeoTo = rTo.Geometry;     //遍历compare对象
                //圆，弧等图元没有点个数 dotNum
                geVarLineTo = iGeoTo as GeoVarLine;
                if (geVarLineTo == null)
                {
                    rTo.MoveNext();
                    continue;
                }
                try
                {
                    // Lines with different vertex counts never match, even when they follow the
                    // same course.
                    if (geVarLineFrom.DotNum != geVarLineTo.DotNum)
                    {
                        bCompare = false;
                    }
                    else
                    {
                        bCompare = true;
                        Dots doFrom = geVarLineFrom.Get2Dots();
                        Dots doTo = geVarLineTo.Get2Dots();
                        int i = 0;
                        // Vertices are paired by index, so the same line stored in the opposite
                        // direction does not match.
                        while (i < geVarLineFrom.DotNum)
                        {
                            Dot dotFrom = doFrom.GetItem(i);
                            Dot dotTo = doTo.GetItem(i);
                            // This is the plain Euclidean distance. From (0,0),(10,0) and to
                            // (0,0.3),(10,0.4) with dEsp 0.5 give 0.3 and 0.4, both within
                            // tolerance, so the lines match.
                            double dLength = Math.Pow(Math.Pow((dotFrom.X - dotTo.X), 2) + Math.Pow((dotFrom.Y - dotTo.Y), 2), 0.5);
                            if (dLength > dEsp)
                            {
                                bCompare = false;
                                break;
                            }
                            i++;
                        }
                    }
                }
                catch (Exception itemErr)
                {
                    // Any exception while reading the vertices is logged and returns -1 for the
                    // whole scan.
                    DebugTool.yDebugStr(itemErr.Message);
                    return -1;
                }

                //------返回重合的要素的OID
                if (bCompare)// 压盖检查应该交叉也需要检测
                {
                    return rTo.CurrentID;
                }
                rTo.MoveNext();
            }

            return -1;
        }

        /// <summary>
        /// 判断区1是否包含整个区2
        /// </summary>
        public static bool IsRegContainsReg(IGeometry geoPolyA, IGeometry geoPolyB)
        {
            // Returns true only when A is a polygon or complex polygon that contains B, and B is
            // itself a polygon or complex polygon.
            if (geoPolyA == null || geoPolyB == null)
            {
                return false;
            }

            GeometryType geoTypeA = geoPolyA.Type;
            GeometryType geoTypeB = geoPolyB.Type;

            if (geoTypeB != GeometryType.geoPolygon && geoTypeB != GeometryType.geoComplexPolygon)
            {
                return false;
            }

            try
            {
                // Each polygon type has its own Contains call, so A is cast to the matching class.
                switch (geoTypeA)
                {
                    case GeometryType.geoPolygon:
                        return (geoPolyA as GeoPolygon).Contains(geoPolyB);
                    case GeometryType.geoComplexPolygon:
                        return (geoPolyA as GeoPolygons).Contains(geoPolyB);
                    default:
                        return false;
                }
            }
            catch (Exception dErr)
            {
                // An exception from the containment test is logged and treated as "not contained".
                DebugTool.yDebugStr(dErr.Message);
                return false;
            }
        }

        /// <summary>
        /// Check lines coincide or not
        /// </summary>
        public static long RegHasCoincideOrNot(SFeatureCls sfclsTo, IGeometry iGeoTmp, double dEsp)
        {
            //-----外部图层正在编辑要素的几何体对象为空或者非法，返回重合失败
            if (!(iGeoTmp != null))
            {
                return -1;
            }

            if (!(iGeoTmp.Length > 0))
            {
                return -1;
            }

            if (!(sfclsTo != null))
            {
                return -1;
            }

            //目标图层对象不存在任何要素
            if (!(sfclsTo.Count > 0))
            {
                return -1;
            }

            // Multi-part input and targets are both reduced to their first polygon before testing.
            GeoPolygon gePolyFrom = null;
            GeoPolygon gePolyTo = null;
            GeoPolygons geMPolyFrom = null;
            //Declare variables and geometry from comand args
            if (iGeoTmp is GeoPolygon)
            {
                gePolyFrom = iGeoTmp as GeoPolygon;
            }
            else if (iGeoTmp is GeoPolygons)
            {
                geMPolyFrom = iGeoTmp as GeoPolygons;
                gePolyFrom = (GeoPolygon)geMPolyFrom[0];
            }

            // Candidates are limited to features whose extent overlaps the input's bounding
            // rectangle.
            Rect recTef = iGeoTmp.CalRect();
            QueryDef qCurDef = new QueryDef();
            qCurDef.SetRect(recTef, SpaQueryMode.SpaOverlap);
            qCurDef.CursorType = SetCursorType.read;

            RecordSet rTo = sfclsTo.Select(qCurDef);
            rTo.MoveFirst();
            // The loop runs while the cursor still has attributes, so it stops after the last
            // record.
            while (rTo.Att != null)
            {
                IGeometry iGeoTo = rTo.Geometry;
                if (iGeoTo is GeoPolygon)
                {
                    gePolyTo = iGeoTo as GeoPolygon;
                }
                else if (iGeoTo is GeoPolygons)
                {
                    geMPolyFrom = iGeoTo as GeoPolygons;
                    gePolyTo = (GeoPolygon)geMPolyFrom[0];
                }

                //判断包含的情况
                bool bfrom = IsRegContainsReg(gePolyTo, gePolyFrom);
                if (!bfrom)
                {
                    // Containment is checked in both directions, so a target inside the input and
                    // an input inside a target both count.
                    bfrom = IsRegContainsReg(gePolyFrom, gePolyTo);
                }
                if (bfrom)
                {
                    return rTo.CurrentID;
                }
                // If neither contains the other, the intersection test with tolerance dEsp
                // decides. The first feature that passes any of the three tests is returned.
                bool bCompare = BaseGeometryOper.IsRegInterReg(gePolyTo, gePolyFrom, dEsp);
                if (bCompare)
                {
                    return rTo.CurrentID;
                }
                rTo.MoveNext();
            }

            return -1;
        }

        /// <summary>
        /// 判断点是否重合
        /// </summary>
        public static long AnnHasCoincideOrNot(AnnotationCls sfclsTo, IGeometry iGeoTmp, double dEsp)
        {
            // Returns 0 for null input or a geometry that is not an annotation, the first
            // annotation near the anchor, or -1 when nothing is near.
            if (sfclsTo == null || iGeoTmp == null)
            {
                return 0;
            }

            GeoAnno geoAnno = null;
            if (iGeoTmp is GeoAnno)
            {
                geoAnno = (GeoAnno)iGeoTmp;
            }
            else
            {
                return 0;
            }

            Dot geoAnchor = geoAnno.AnchorDot;
            QueryDef pQfclsDef = new QueryDef();
            // Only the anchor dot is compared, within dEsp on each axis. Text, angle and size play
            // no part.
            pQfclsDef.SetNear(geoAnchor, dEsp, dEsp);
            RecordSet clsRset = sfclsTo.Select(pQfclsDef);
            if (clsRset != null)
            {
                clsRset.MoveFirst();
                if (clsRset.Count > 0)
                {
                    return clsRset.CurrentID;
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取注记数据的添加和删除数据
        /// </summary>
        public static long GetAnnAppendDelectID(AnnotationCls pCurAnnCls, AnnotationCls pTmpAnnCls, long[] appendIDs, long[] deleteIDs)
        {
            // Slot 0 of each array holds the count and entries start at index 1. The caller must
            // size each array for the largest possible count plus one, or the increments below run
            // past its end.
            deleteIDs[0] = 0;
            appendIDs[0] = 0;

            // First pass: each current annotation is looked up in the temporary class.
            RecordSet pRset = pCurAnnCls.Select(null);
            pRset.MoveFirst();

            //定义变量
            long lOidCur;   //定义当前图层是否修改
            long lOidTmp = 0;
            bool bCompare;

            while (pRset.Att != null)
            {
                lOidCur = pRset.CurrentID;
                lOidTmp = 0;
                // When the lookup fails, the current OID becomes a deletion. If a temporary OID
                // came back through lOidTmp, it becomes an addition at the same time, so it is
                // treated as a replacement.
                bCompare = CompareFrom2ToVect(pCurAnnCls, lOidCur, pTmpAnnCls, ref lOidTmp);
                if (!(bCompare))
                {
                    deleteIDs[++deleteIDs[0]] = lOidCur;
                    if (lOidTmp > 0)
                    {
                        appendIDs[++appendIDs[0]] = lOidTmp;
                    }
                }
                pRset.MoveNext();
            }

            // Second pass: temporary annotations are checked back against the current class.
            pRset = pTmpAnnCls.Select(null);
            pRset.MoveFirst();
            while (pRset.Att != null)
            {
                long lTmpOid = pRset.CurrentID;
                bool bExit = false;
                // Temporary OIDs already listed as additions in the first pass are skipped, so
                // none is listed twice.
                for (int j = 1; j <= appendIDs[0]; j++)
                {
                    if (appendIDs[j] == lTmpOid)
                    {
                        bExit = true;
                        break;
                    }
                }
                if (bExit)
                {
                    pRset.MoveNext();
                    continue;
                }
                long lCurOid2 = 0;
                // A temporary annotation with no match in the current class is a pure addition.
                // The matched OID returned in lCurOid2 is not used.
                bCompare = CompareFrom2ToVect(pTmpAnnCls, lTmpOid, pCurAnnCls, ref lCurOid2);
                if (!bCompare)
                {
                    appendIDs[++appendIDs[0]] = lTmpOid;
                }
                pRset.MoveNext();
            }

            // Always returns 0. The results come only through the two arrays.
            return 0;
        }

        /// <summary>
        /// 获取图层的添加数据和删除数据
        /// </summary>
        public static long GetOClsAppendDelectID(ObjectCls pCurOCls, ObjectCls pTmpOCls, long[] appendIDs, long[] deleteIDs)
        {
            // Same two-pass algorithm as GetAnnAppendDelectID applied to plain object classes,
            // with the same count-in-slot-0 layout and sizing rule for both arrays.
            deleteIDs[0] = 0;
            appendIDs[0] = 0;

            RecordSet pRset = pCurOCls.Select(null);
            pRset.MoveFirst();

            //定义变量
            long lOidCur;   //定义当前图层是否修改
            long lOidTmp = 0;
            bool bCompare;

            while (pRset.Att != null)
            {
                lOidCur = pRset.CurrentID;
                lOidTmp = 0;
                // A failed comparison adds a deletion, plus an addition when the comparison
                // returned a positive temporary OID.
                bCompare = CompareFrom2ToVect(pCurOCls, lOidCur, pTmpOCls, ref lOidTmp);
                if (!(bCompare))
                {
                    deleteIDs[++deleteIDs[0]] = lOidCur;
                    if (lOidTmp > 0)
                    {
                        appendIDs[++appendIDs[0]] = lOidTmp;
                    }
                }
                pRset.MoveNext();
            }

            // Temporary records are compared back against the current class, skipping those
            // already listed as additions.
            pRset = pTmpOCls.Select(null);
            pRset.MoveFirst();
            while (pRset.Att != null)
            {
                long lTmpOid = pRset.CurrentID;
                bool bExit = false;
                for (int j = 1; j <= appendIDs[0]; j++)
                {
                    if (appendIDs[j] == lTmpOid)
                    {
                        bExit = true;
                        break;
                    }
                }
                if (bExit)
                {
                    pRset.MoveNext();
                    continue;
                }
                long lCurOid2 = 0;
                bCompare = CompareFrom2ToVect(pTmpOCls, lTmpOid, pCurOCls, ref lCurOid2);
                if (!bCompare)
                {
                    appendIDs[++appendIDs[0]] = lTmpOid;
                }

                pRset.MoveNext();
            }

            // Always returns 0. Callers read the counts from appendIDs[0] and deleteIDs[0].
            return 0;
        }
    }
}
