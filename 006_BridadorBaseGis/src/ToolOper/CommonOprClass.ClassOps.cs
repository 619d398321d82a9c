/*
 * Works on whole feature classes. It builds a class with another's structure and can fill it,
 * overlays two polygon classes into a result class, spreads a numeric field from one class to
 * another by overlapping area, merges listed polygons, and reapplies legend graphics to a map
 * layer. The geometry work converts features to NetTopologySuite geometry with GeomUtil.ToNts,
 * computes there, and writes results back with FromNts. ReadNts, ResultFldName and AppendPiece
 * serve the overlay: they load a class into an id-keyed map, name result fields, and write one
 * piece with both sources' attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 工具的公共操作：建类复制、叠加、合并、按图例改参数
    /// </summary>
    public partial class CommonOprClass
    {
        /// <summary>
        /// 树节点某列的文字；无值为空串
        /// </summary>
        public static string GetColumnValueByColName(TreeListNode node, string strColName)
        {
            // A null node or an empty column name also yields the empty string.
            object obj = node == null || string.IsNullOrEmpty(strColName) ? null : node.GetValue(strColName);
            return obj == null ? "" : obj.ToString();
        }

        /// <summary>
        /// 按地址(GDBP://服务/库/.../sfcls/类名)建与源类同结构的类，bCopyData 时复制源类对象
        /// </summary>
        /// <param name="strFilter">复制的属性条件，空为全部</param>
        /// <param name="bOverwrite">已有同名类时删掉重建，否则失败</param>
        /// <param name="bKeepOpen">为假时建完即关闭 sfclsDes</param>
        public static bool CreateNewClsAndCopy(string strUrl, SFeatureCls sfclsSrc, ref SFeatureCls sfclsDes, bool bCopyData, string strFilter = null, bool bOverwrite = true, bool bKeepOpen = true)
        {
            string[] arrPart = (strUrl ?? "").Replace("GDBP://", "").Replace("gdbp://", "").Split('/');
            if (sfclsSrc == null || arrPart.Length < 3)
            {
                return false;
            }
            Server svr = new Server();
            if (!svr.Connect(arrPart[0], null, null))
            {
                return false;
            }
            DataBase db = svr.OpenGDB(arrPart[1]);
            string strName = arrPart[arrPart.Length - 1];
            if (db == null || string.IsNullOrEmpty(strName))
            {
                return false;
            }
            // An existing class of the same name is deleted only when overwriting is allowed. A
            // refusal or a failed delete ends the call before anything is created.
            int nOld = db.XClsIsExist(XClsType.SFCls, strName);
            if (nOld > 0 && (!bOverwrite || !db.DeleteXCls(XClsType.SFCls, nOld)))
            {
                return false;
            }
            sfclsDes = new SFeatureCls(db);
            // The new class takes the source's geometry type, spatial reference id and a clone of
            // its field list; a result of zero or less means failure.
            if (sfclsDes.Create(strName, sfclsSrc.GeomType, 0, sfclsSrc.SrID, sfclsSrc.Fields.Clone()) <= 0)
            {
                return false;
            }
            if (bCopyData)
            {
                SFeatureCls sfclsTo = sfclsDes;
                // Every matching source record is appended with its geometry, attributes and
                // graphic info unchanged.
                RecordSet rs = GetRecoreSetByFilterAndSpa(sfclsSrc, strFilter);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    sfclsTo.Append(rs.Geometry, rs.Att, rs.GeomInfo);
                }
                rs.Close();
            }
            if (!bKeepOpen)
            {
                sfclsDes.Close();
            }
            return true;
        }

        /// <summary>
        /// 两区类叠加写入结果类：每块带 GIS_FID_Class1、GIS_FID_Class2(不在该类中为 -1)及两类的属性(类2中与类1同名的字段名后加0)
        /// </summary>
        public static bool GetSpatialAnalyisResult(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls sfclsResult, OverlayType type, double dTolerance)
        {
            if (sfcls1 == null || sfcls2 == null || sfclsResult == null)
            {
                return false;
            }
            // Builds the result schema on a copy of its current fields, first from class 1 and
            // then from class 2. Names starting with mp are skipped, and a name already present is
            // not added twice.
            Fields flds = sfclsResult.Fields == null ? new Fields() : sfclsResult.Fields.Clone();
            Fields flds1 = sfcls1.Fields;
            foreach (Fields fldsSrc in new Fields[] { flds1, sfcls2.Fields })
            {
                for (int i = 0; fldsSrc != null && i < fldsSrc.Count; i++)
                {
                    // Comparing with flds1 passes null for class 1, so its names stay as they are,
                    // while class 2 names that clash get a 0 suffix. For example, if both classes
                    // have NAME, class 2's becomes NAME0.
                    string strName = ResultFldName(sfcls1, fldsSrc == flds1 ? null : sfcls2, fldsSrc[i].FieldName);
                    if (!strName.StartsWith("mp") && flds.FindField(strName) < 0)
                    {
                        Field fld = fldsSrc[i].Clone();
                        fld.FieldName = strName;
                        flds.AppendField(fld);
                    }
                }
            }
            // These two long fields carry the source object ids; AppendPiece writes -1 for the
            // side a piece does not come from.
            foreach (string strFld in new string[] { "GIS_FID_Class1", "GIS_FID_Class2" })
            {
                if (flds.FindField(strFld) < 0)
                {
                    flds.AppendField(new Field() { FieldName = strFld, FieldType = FieldType.Long });
                }
            }
            if (sfclsResult.UpdateFields(flds) <= 0)
            {
                return false;
            }
            // Pieces of area at or below the tolerance squared count as slivers and are dropped;
            // for example, tolerance 0.01 discards pieces of 0.0001 or less.
            double dMinArea = dTolerance * dTolerance;
            Dictionary<long, NtsGeometry> dic2 = ReadNts(sfcls2);
            // dicRest2 starts as a copy of class 2, and every overlap with a class 1 feature is
            // cut out of it. What remains is the class 2 area outside class 1.
            Dictionary<long, NtsGeometry> dicRest2 = new Dictionary<long, NtsGeometry>(dic2);
            foreach (KeyValuePair<long, NtsGeometry> kv1 in ReadNts(sfcls1))
            {
                NtsGeometry gRest1 = kv1.Value;
                // The envelope test skips pairs whose bounding boxes do not touch before the
                // costly intersection.
                foreach (KeyValuePair<long, NtsGeometry> kv2 in dic2.Where(k => k.Value.EnvelopeInternal.Intersects(kv1.Value.EnvelopeInternal)))
                {
                    NtsGeometry gInter = kv1.Value.Intersection(kv2.Value);
                    if (gInter.Area <= dMinArea)
                    {
                        continue;
                    }
                    // Each overlap larger than the sliver size is written whatever the overlay
                    // type. Only these overlaps are subtracted from the remainders.
                    AppendPiece(sfclsResult, gInter, sfcls1, kv1.Key, sfcls2, kv2.Key);
                    gRest1 = gRest1.Difference(kv2.Value);
                    dicRest2[kv2.Key] = dicRest2[kv2.Key].Difference(kv1.Value);
                }
                // Union, Identity and Erase also keep the part of the class 1 feature outside
                // every class 2 feature, with GIS_FID_Class2 -1.
                if ((type == OverlayType.Union || type == OverlayType.Identity || type == OverlayType.Erase) && gRest1.Area > dMinArea)
                {
                    AppendPiece(sfclsResult, gRest1, sfcls1, kv1.Key, null, -1);
                }
            }
            // Only Union adds the leftover class 2 parts, with GIS_FID_Class1 -1.
            if (type == OverlayType.Union)
            {
                foreach (KeyValuePair<long, NtsGeometry> kv2 in dicRest2.Where(k => k.Value.Area > dMinArea))
                {
                    AppendPiece(sfclsResult, kv2.Value, null, -1, sfcls2, kv2.Key);
                }
            }
            return true;
        }

        private static Dictionary<long, NtsGeometry> ReadNts(SFeatureCls sfcls)
        {
            Dictionary<long, NtsGeometry> dic = new Dictionary<long, NtsGeometry>();
            // Reads every feature with an empty query, keyed by object id. Features whose geometry
            // does not convert or is empty are left out, so later steps never see them.
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NtsGeometry g = GeomUtil.ToNts(rs.Geometry);
                if (g != null && !g.IsEmpty)
                {
                    dic[rs.CurrentID] = g;
                }
            }
            rs.Close();
            return dic;
        }

        /// <summary>
        /// 叠加结果中的字段名：类2(sfcls2非null)中与类1同名的字段名后加0
        /// </summary>
        private static string ResultFldName(SFeatureCls sfcls1, SFeatureCls sfcls2, string strName)
        {
            // For example, when class 1 has NAME, a NAME field from class 2 maps to NAME0, while
            // class 1's NAME stays NAME.
            return sfcls2 != null && sfcls1.Fields != null && sfcls1.Fields.FindField(strName) >= 0 ? strName + "0" : strName;
        }

        private static void AppendPiece(SFeatureCls sfclsResult, NtsGeometry g, SFeatureCls sfcls1, long lOid1, SFeatureCls sfcls2, long lOid2)
        {
            Record rcd = new Record();
            rcd.Fields = sfclsResult.Fields;
            // Class 2 is copied first and class 1 second. A null class, used for the side a piece
            // lacks, adds nothing, and only fields the result class has are filled.
            foreach (KeyValuePair<SFeatureCls, long> kv in new[] { new KeyValuePair<SFeatureCls, long>(sfcls2, lOid2), new KeyValuePair<SFeatureCls, long>(sfcls1, lOid1) })
            {
                Record rcdSrc = kv.Key == null ? null : kv.Key.GetAtt(kv.Value);
                for (int i = 0; rcdSrc != null && i < rcdSrc.Fields.Count; i++)
                {
                    string strName = ResultFldName(sfcls1, kv.Key == sfcls1 ? null : sfcls2, rcdSrc.Fields[i].FieldName);
                    if (rcd.Fields.FindField(strName) >= 0)
                    {
                        rcd.SetFldValByName(strName, rcdSrc.get_FldVal(i));
                    }
                }
            }
            rcd.SetFldValByName("GIS_FID_Class1", lOid1);
            rcd.SetFldValByName("GIS_FID_Class2", lOid2);
            // The piece is turned back into a MapGIS geometry and appended with no graphic info.
            sfclsResult.Append(GeomUtil.FromNts(g), rcd, null);
        }

        /// <summary>
        /// 按面积比例把源类字段值分到目标类：目标值 = Σ 源值 × 相交面积 / 源面积，保留 nDigit 位
        /// </summary>
        public static bool CalculateFldsBetweenTwoSfcls(SFeatureCls sfclsSrc, string strSrcFld, SFeatureCls sfclsDes, string strDesFld, string strWhere = "", int nDigit = 2)
        {
            if (sfclsSrc == null || sfclsDes == null || sfclsSrc.Fields.FindField(strSrcFld) < 0 || sfclsDes.Fields.FindField(strDesFld) < 0)
            {
                return false;
            }
            Dictionary<long, NtsGeometry> dicSrc = ReadNts(sfclsSrc);
            return SurveyAttOper.ForEach(sfclsDes, string.IsNullOrEmpty(strWhere) ? null : strWhere, (oid, rcd) =>
            {
                NtsGeometry gDes = GeomUtil.ToNts(sfclsDes.GetGeometry(oid));
                if (gDes == null)
                {
                    return false;
                }
                double dSum = 0;
                // Sources with zero area are skipped so the division below is safe, and the
                // envelope test skips sources far from the destination.
                foreach (KeyValuePair<long, NtsGeometry> kv in dicSrc.Where(k => k.Value.Area > 0 && k.Value.EnvelopeInternal.Intersects(gDes.EnvelopeInternal)))
                {
                    double dInter = kv.Value.Intersection(gDes).Area;
                    if (dInter > 0)
                    {
                        // For example, a source of area 100 with value 50 that overlaps 20 of the
                        // destination adds 50 × 20 / 100 = 10. A second source of area 40 with
                        // value 8 that overlaps 10 adds 2, giving 12.
                        dSum += SurveyAttOper.ToDouble(sfclsSrc.GetAtt(kv.Key).GetFldValByName(strSrcFld)) * dInter / kv.Value.Area;
                    }
                }
                // Rounding is half away from zero; for example, 12.5 with nDigit 0 gives 13, not
                // 12.
                return rcd.SetFldValByName(strDesFld, Math.Round(dSum, nDigit, MidpointRounding.AwayFromZero));
            }) >= 0;
        }

        /// <summary>
        /// 合并：每个键对象并入其列表中的对象(列表中的对象删去)，dicMerged 记录实际并入的对象
        /// </summary>
        public static bool MergePolygonsOfSfcls(SFeatureCls sfcls, Dictionary<long, List<long>> dicUnion, ref Dictionary<long, List<long>> dicMerged, double dTolerance)
        {
            if (sfcls == null || dicUnion == null)
            {
                return false;
            }
            // A null dicMerged is replaced with a new map. An existing one keeps its earlier
            // entries, and a repeated key is overwritten.
            dicMerged = dicMerged ?? new Dictionary<long, List<long>>();
            foreach (KeyValuePair<long, List<long>> kv in dicUnion)
            {
                NtsGeometry g = GeomUtil.ToNts(sfcls.GetGeometry(kv.Key));
                if (g == null)
                {
                    continue;
                }
                List<long> lstDone = new List<long>();
                foreach (long lOid in kv.Value ?? new List<long>())
                {
                    NtsGeometry gOther = GeomUtil.ToNts(sfcls.GetGeometry(lOid));
                    // Ids without geometry and the key's own id are skipped, so a feature is never
                    // merged into itself.
                    if (gOther == null || lOid == kv.Key)
                    {
                        continue;
                    }
                    // The neighbour is grown by the tolerance before the union and the result is
                    // shrunk back, so polygons separated by a gap up to the tolerance join into
                    // one shape.
                    g = g.Union(gOther.Buffer(dTolerance)).Buffer(-dTolerance);
                    lstDone.Add(lOid);
                }
                // Nothing is deleted unless at least one neighbour was merged and the key's new
                // geometry was stored. A failed update leaves every feature as it was and keeps
                // the key out of dicMerged.
                if (lstDone.Count == 0 || !sfcls.Update(kv.Key, GeomUtil.FromNts(g), null, null))
                {
                    continue;
                }
                foreach (long lOid in lstDone)
                {
                    // The merged neighbours are deleted only after the combined shape has been
                    // stored on the key.
                    sfcls.Delete(lOid);
                }
                dicMerged[kv.Key] = lstDone;
            }
            return true;
        }

        /// <summary>
        /// 按图例统改当前地图中该图层的图形参数；返回改动个数，无图层或无图例为 -1
        /// </summary>
        public static long ModifyLegend(string strLayerName)
        {
            MapLayer layer = BaseGlobalOper.bridadorMapCurGetLayer(strLayerName);
            if (layer == null)
            {
                return -1;
            }
            ClsInfoModifyTask task = new ClsInfoModifyTask(layer);
            // Without a legend file from the layer's class-info task there is nothing to copy, so
            // -1 is returned.
            if (string.IsNullOrEmpty(task.LegendLayerFile))
            {
                return -1;
            }
            // Legend entries are matched to features through the task's unique field, and the
            // count returned is the one CopyGeomInfoToVectorCls reports.
            return new BridadorLegendLayer(task.LegendLayerFile).CopyGeomInfoToVectorCls(layer.GetData() as IVectorCls, task.UniqueField, RegInfoOperType.LEGEND, false);
        }
    }
}
