/*
 * Merges small unattributed regions, caches layer attributes, and moves attributes between MapGIS
 * simple-feature layers. UnionSmallReg picks, for each small region whose 地类编码 is null, an
 * attributed region whose bounding rectangle overlaps it. It uses GetSameDotNum to rank several
 * candidates and UnionRegionBySFeatureCls to replace the pair with one polygon that carries the
 * chosen region's record. AttToDic, DLTBAttToDic, XZDWAttToDic and RefAttToDic each walk a layer
 * once with an attribute cursor and return a map from feature OID to attribute values. OverlayXZQ
 * and ClipByXZQ combine a buffer layer with sfclsXZQ into sfclsSaveTo, and EvaAttBetweenLyrs
 * copies a reference region's record onto each feature found under its label point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// 合并缓冲结果中无地类属性的碎小区：找出与其外接矩形相交且有地类属性的区，只有一个时直接合并；有多个时合并到与碎小区公共点最多的区中
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="dSmallRegArea"></param>
        /// <returns></returns>
        public bool UnionSmallReg(SFeatureCls sfcls, double dSmallRegArea)
        {
            DebugTool.yDebugStrTime(String.Format("开始合并缓冲结果中间碎区,合并前图元个数:{0}", sfcls.Count));
            Environment.SetEnvironmentVariable("ThreadStatus", "开始合并缓冲结果中间碎区");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(String.Format("开始合并缓冲结果中间碎区,合并前图元个数:{0}", sfcls.Count), m_logPath, true);
            }
            DebugTool.yDebugStrTime("开始重算默认字段");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("开始重算默认字段", m_logPath, true);
            }
            // Default fields are recalculated before the mpArea filter below, so the filter reads
            // the values left by this recalculation.
            Bridador.BaseGisOper.BaseToolOper.bridadorClsRecalcDefault(sfcls, false);
            DebugTool.yDebugStrTime("结束重算默认字段");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束重算默认字段", m_logPath, true);
            }

            // With dSmallRegArea = 10 the expression becomes "地类编码 is NULL and mpArea <10", so
            // only regions with no 地类编码 and an area under the threshold are selected.
            String sExp = String.Format("{0} is NULL and mpArea <{1}", "地类编码", dSmallRegArea);
            DebugTool.yDebugStrTime("开始筛选无属性的碎小区");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("开始筛选无属性的碎小区", m_logPath, true);
            }
            // The OID list is fetched once before the loop; merges inside the loop delete and
            // append features but do not change this list.
            List<long> lstOidsNoAttSmall = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, sExp);
            DebugTool.yDebugStrTime(String.Format("结束筛选无属性的碎小区,个数为:{0}", lstOidsNoAttSmall.Count));
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(String.Format("结束筛选无属性的碎小区,个数为:{0}", lstOidsNoAttSmall.Count), m_logPath, true);
            }

            DebugTool.yDebugStrTime("开始逐个判断合并碎小区");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("开始逐个判断合并碎小区", m_logPath, true);
            }
            foreach (long lOID_NoAttSmall in lstOidsNoAttSmall)
            {
                MapGIS.GeoObjects.Geometry.IGeometry poly_NoAttSmall = sfcls.GetGeometry(lOID_NoAttSmall);
                // Only polygon geometries are handled; any other geometry type is skipped without
                // merging.
                if (!(poly_NoAttSmall is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    continue;
                }
                MapGIS.GeoObjects.Geometry.GeoPolygon polyNoAttSmall = (MapGIS.GeoObjects.Geometry.GeoPolygon)poly_NoAttSmall;
                MapGIS.GeoObjects.Geometry.Rect rgt_Poly_NoAttSmall = polyNoAttSmall.CalRect();
                // Candidates are the features whose bounding rectangle intersects the small
                // region's rectangle, so they are not guaranteed to touch it. The small region can
                // itself be among them.
                List<long> lstOidsOverlap = Bridador.BaseGisOper.BaseGeometryOper.RectAskList(sfcls, rgt_Poly_NoAttSmall, SpaQueryMode.Rel_MBRInterset);
                if (lstOidsOverlap == null || lstOidsOverlap.Count == 0)
                {
                    continue;
                }
                List<long> lstOIDOverlapHasAtt = new List<long>();
                foreach (long oidOverlap in lstOidsOverlap)
                {
                    MapGIS.GeoObjects.Att.Record attOidOverlap = sfcls.GetAtt(oidOverlap);
                    if (attOidOverlap == null)
                    {
                        continue;
                    }
                    // A candidate counts as attributed only when 地类编码 is neither null nor an empty
                    // string. This keeps the small region and other unattributed regions out of
                    // the list.
                    object objDLBMOverlap = attOidOverlap.get_FldVal("地类编码");
                    if (objDLBMOverlap == null || objDLBMOverlap.ToString() == "")
                    {
                        continue;
                    }
                    lstOIDOverlapHasAtt.Add(oidOverlap);
                }
                if (lstOIDOverlapHasAtt.Count == 0)
                {
                    continue;
                }
                // Zero marks "no target chosen"; the merge below runs only when a positive OID has
                // been picked.
                long lOIDNeed2Union = 0;
                if (lstOIDOverlapHasAtt.Count == 1)
                {
                    // With a single attributed candidate no shared-dot test is made; if the two
                    // shapes do not join into one polygon, UnionRegionBySFeatureCls returns 0 and
                    // nothing changes.
                    lOIDNeed2Union = lstOIDOverlapHasAtt[0];
                }
                else
                {
                    //重叠碎小区的边界多余1个，选择最长边界的碎小区合并
                    Dictionary<long, MapGIS.GeoObjects.Geometry.GeoPolygon> dicOIDPoly = new Dictionary<long, MapGIS.GeoObjects.Geometry.GeoPolygon>();
                    foreach (long l_oidHasAtt in lstOIDOverlapHasAtt)
                    {
                        MapGIS.GeoObjects.Geometry.IGeometry geomRcd = sfcls.GetGeometry(l_oidHasAtt);
                        if (!(geomRcd is MapGIS.GeoObjects.Geometry.GeoPolygon))
                        {
                            continue;
                        }
                        dicOIDPoly.Add(l_oidHasAtt, (MapGIS.GeoObjects.Geometry.GeoPolygon)geomRcd);
                    }
                    Dictionary<long, int> dicOIDLen = new Dictionary<long, int>();
                    foreach (KeyValuePair<long, MapGIS.GeoObjects.Geometry.GeoPolygon> kvp in dicOIDPoly)
                    {
                        // The candidate is passed as poly0, so the count is how many of the
                        // candidate's dots the small region contains within tolerance.
                        int iSameDotNum = GetSameDotNum(kvp.Value, polyNoAttSmall);
                        dicOIDLen.Add(kvp.Key, iSameDotNum);
                    }
                    // Starting at 1 with a strict greater-than means a candidate needs at least
                    // two shared dots to win. Ties go to the first one enumerated. For example,
                    // with A=3 and B=5 the maximum moves 1→3→5 and B is chosen; if every count is
                    // 0 or 1, no merge happens.
                    int maxLen = 1;
                    foreach (KeyValuePair<long, int> kvp2 in dicOIDLen)
                    {
                        if (kvp2.Value > maxLen)
                        {
                            maxLen = kvp2.Value;
                            lOIDNeed2Union = kvp2.Key;
                        }
                    }
                }
                if (lOIDNeed2Union > 0)
                {
                    List<long> lstOid = new List<long>();
                    lstOid.Add(lOIDNeed2Union);
                    lstOid.Add(lOID_NoAttSmall);
                    // The chosen region's OID is passed as the record source, so the merged
                    // polygon keeps the attributed region's attributes, not the small region's.
                    UnionRegionBySFeatureCls(sfcls, lstOid, lOIDNeed2Union);
                }
            }
            DebugTool.yDebugStrTime("结束逐个判断合并碎小区");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束逐个判断合并碎小区", m_logPath, true);
            }
            DebugTool.yDebugStrTime(String.Format("结束合并缓冲结果中间碎区,合并后图元个数:{0}", sfcls.Count));
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(String.Format("结束合并缓冲结果中间碎区,合并后图元个数:{0}", sfcls.Count), m_logPath, true);
            }

            return true;
        }

        /// <summary>
        /// Reads every feature of sfcls through one attribute cursor and maps each CurrentID to a
        /// clone of its full attribute record.
        /// </summary>
        public Dictionary<long, MapGIS.GeoObjects.Att.Record> AttToDic(SFeatureCls sfcls)
        {
            Dictionary<long, MapGIS.GeoObjects.Att.Record> dicOIDAtt = new Dictionary<long, MapGIS.GeoObjects.Att.Record>();
            QueryDef userDef1 = new QueryDef();
            userDef1.CursorType = SetCursorType.CursorInsertable | SetCursorType.CursorWithAtt;
            RecordSet rset1 = sfcls.Select(userDef1);
            int iCtHasCached = 0;
            rset1.MoveFirst();
            while (!rset1.IsEOF)
            {
                iCtHasCached += 1;
                // Progress is logged for the first feature, every 10000th feature and the last
                // one. With 25000 features that gives 1, 10000, 20000 and 25000.
                if (iCtHasCached == 1 || iCtHasCached % 10000 == 0 || iCtHasCached == sfcls.Count)
                {
                    DebugTool.yDebugStrTime(String.Format("正在缓存第{0}个图元的属性", iCtHasCached));
                }
                // Each entry stores a clone of the cursor's current record, whereas the other
                // caching methods only copy string values out of rset1.Att.
                MapGIS.GeoObjects.Att.Record att1 = rset1.Att.Clone();
                // Dictionary.Add throws ArgumentException if the same CurrentID appears twice.
                dicOIDAtt.Add(rset1.CurrentID, att1);
                rset1.MoveNext();
            }
            return dicOIDAtt;
        }

        /// <summary>
        /// Builds a Hashtable from each feature's CurrentID to a DLTBAtt holding the 图斑编号 and
        /// 座落单位代码 values as strings.
        /// </summary>
        public Hashtable DLTBAttToDic(SFeatureCls sfcls)
        {
            // Field numbers are resolved once before the loop and then used for every record,
            // which avoids a name lookup per feature.
            int iTBBHFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "图斑编号", false);
            int iZLDWDMFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
            Hashtable ht = new Hashtable();
            QueryDef userDef1 = new QueryDef();
            userDef1.CursorType = SetCursorType.CursorInsertable | SetCursorType.CursorWithAtt;
            RecordSet rset1 = sfcls.Select(userDef1);
            int iCtHasCached = 0;
            rset1.MoveFirst();
            while (!rset1.IsEOF)
            {
                iCtHasCached += 1;
                if (iCtHasCached == 1 || iCtHasCached % 1000 == 0 || iCtHasCached == sfcls.Count)
                {
                    DebugTool.yDebugStrTime(String.Format("正在缓存第{0}个图元的属性", iCtHasCached));
                }
                MapGIS.GeoObjects.Att.Record att1 = rset1.Att;
                String sTBBH = att1.GetFldToStr(iTBBHFldNo);
                String sZLDWDM = att1.GetFldToStr(iZLDWDMFldNo);
                DLTBAtt dltbatt = new DLTBAtt();
                dltbatt.TBBH = sTBBH;
                dltbatt.ZLDWDM = sZLDWDM;
                // Keys are boxed CurrentID values, so lookups must use the same numeric type.
                // Hashtable.Add throws if a key repeats.
                ht.Add(rset1.CurrentID, dltbatt);
                rset1.MoveNext();
            }
            return ht;
        }

        /// <summary>
        /// Maps each feature's CurrentID to its 地类编码 string, read by field name for every record.
        /// </summary>
        public Dictionary<long, string> XZDWAttToDic(SFeatureCls sfcls)
        {
            Dictionary<long, string> dicOIDDLBM = new Dictionary<long, string>();
            QueryDef userDef1 = new QueryDef();
            userDef1.CursorType = SetCursorType.CursorInsertable | SetCursorType.CursorWithAtt;
            RecordSet rset1 = sfcls.Select(userDef1);
            int iCtHasCached = 0;
            rset1.MoveFirst();
            while (!rset1.IsEOF)
            {
                iCtHasCached += 1;
                if (iCtHasCached == 1 || iCtHasCached % 1000 == 0 || iCtHasCached == sfcls.Count)
                {
                    DebugTool.yDebugStrTime(String.Format("正在缓存第{0}个图元的属性", iCtHasCached));
                }
                MapGIS.GeoObjects.Att.Record att1 = rset1.Att;
                String sDLBM = att1.GetFldToStr("地类编码");
                dicOIDDLBM.Add(rset1.CurrentID, sDLBM);
                rset1.MoveNext();
            }
            return dicOIDDLBM;
        }

        /// <summary>
        /// 缓存参考线状地物图层属性，用于分配权属
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        public Dictionary<long, RefAtt> RefAttToDic(SFeatureCls sfcls)
        {
            // All field numbers are resolved once; the three numeric values further down are read
            // by field name instead.
            int iDLBMFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "地类编码", false);
            int iDLMCFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "地类名称", false);
            int iQSXZFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "权属性质", false);
            int iZLDWDMFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
            int iZLDWMCFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位名称", false);
            int iQSDWDMFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位代码", false);
            int iQSDWMCFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位名称", false);
            int iTBBHFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "图斑编号", false);
            int iKDFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "线状地物面积", false);
            int iXXTBKDFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, "线状地物宽度", false);
            int iXZDWOIDFldNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, CvtXwAndLwOper.FLD_BUFF_XZDWOID, false);

            Dictionary<long, RefAtt> dicOIDRefAtt = new Dictionary<long, RefAtt>();
            QueryDef userDef1 = new QueryDef();
            userDef1.CursorType = SetCursorType.CursorInsertable | SetCursorType.CursorWithAtt;
            RecordSet rset1 = sfcls.Select(userDef1);
            int iCtHasCached = 0;
            rset1.MoveFirst();
            while (!rset1.IsEOF)
            {
                iCtHasCached += 1;
                if (iCtHasCached == 1 || iCtHasCached % 1000 == 0 || iCtHasCached == sfcls.Count)
                {
                    DebugTool.yDebugStrTime(String.Format("正在缓存第{0}个图元的属性", iCtHasCached));
                }
                MapGIS.GeoObjects.Att.Record att1 = rset1.Att;
                RefAtt refAtt1 = new RefAtt();
                refAtt1.DLBM = att1.GetFldToStr(iDLBMFldNo);
                refAtt1.DLMC = att1.GetFldToStr(iDLMCFldNo);
                refAtt1.QSXZ = att1.GetFldToStr(iQSXZFldNo);
                refAtt1.ZLDWDM = att1.GetFldToStr(iZLDWDMFldNo);
                refAtt1.ZLDWMC = att1.GetFldToStr(iZLDWMCFldNo);
                refAtt1.QSDWDM = att1.GetFldToStr(iQSDWDMFldNo);
                refAtt1.QSDWMC = att1.GetFldToStr(iQSDWMCFldNo);
                refAtt1.TBBH = att1.GetFldToStr(iTBBHFldNo);

                object objKD = att1.GetFldToStr("线状地物面积");
                if (objKD != null)
                {
                    double dKD = 0;
                    try
                    {
                        dKD = Convert.ToDouble(objKD);
                    }
                    catch { }
                    refAtt1.KD = dKD;
                }
                // The raw value is read with get_FldVal here rather than as a string. A null value
                // leaves XXTBKD unassigned, and a failed conversion stores 0.
                object objXXTBKD = att1.get_FldVal("线状地物宽度");
                if (objXXTBKD != null)
                {
                    Double dXXTBKD = 0;
                    try
                    {
                        dXXTBKD = Convert.ToDouble(objXXTBKD);
                    }
                    catch { }
                    refAtt1.XXTBKD = dXXTBKD;
                }
                // When the FLD_BUFF_XZDWOID value does not convert to Int64, XZDWOID is left
                // unassigned rather than set to 0, unlike KD and XXTBKD.
                object objXZDWOID = att1.GetFldToStr(CvtXwAndLwOper.FLD_BUFF_XZDWOID);
                if (objXZDWOID != null)
                {
                    try
                    {
                        Int64 iXZDWOID = Convert.ToInt64(objXZDWOID);
                        refAtt1.XZDWOID = iXZDWOID;
                    }
                    catch
                    {
                    }
                }
                dicOIDRefAtt.Add(rset1.CurrentID, refAtt1);

                rset1.MoveNext();
            }
            return dicOIDRefAtt;
        }

        /// <summary>
        /// Replaces the features in lstOidToUnion with one merged polygon that carries lOIDRcd's
        /// record. Returns 1 on success and 0 when input is missing, fewer than two polygons are
        /// found, or the merge does not give exactly one polygon.
        /// </summary>
        private long UnionRegionBySFeatureCls(SFeatureCls sfcls, List<long> lstOidToUnion, long lOIDRcd)
        {
            if (sfcls == null || lstOidToUnion == null || lOIDRcd <= 0)
            {
                return 0;
            }
            // The record is read before any deletion, because lOIDRcd is one of the features
            // deleted below.
            MapGIS.GeoObjects.Att.Record attRcd = sfcls.GetAtt(lOIDRcd);
            if (attRcd == null)
            {
                return 0;
            }
            MapGIS.GeoObjects.Geometry.GeoPolygons polys = new MapGIS.GeoObjects.Geometry.GeoPolygons();
            foreach (long lOID in lstOidToUnion)
            {
                MapGIS.GeoObjects.Geometry.IGeometry geomRcd = sfcls.GetGeometry(lOID);
                if (!(geomRcd is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    continue;
                }
                polys.Append(geomRcd as MapGIS.GeoObjects.Geometry.GeoPolygon);
            }
            // At least two polygons are needed for a merge; with one or none the layer is left
            // unchanged.
            if (polys.Count < 2)
            {
                return 0;
            }
            MapGIS.GeoObjects.Geometry.GeoPolygon pPolyToSave = null;
            // Merge can return a polygon collection or a single polygon. A collection is accepted
            // only when it holds exactly one polygon, so regions that stay apart after merging are
            // not joined.
            MapGIS.GeoObjects.Geometry.IGeometry geomMerged = polys.Merge();
            if (geomMerged is MapGIS.GeoObjects.Geometry.GeoPolygons)
            {
                MapGIS.GeoObjects.Geometry.GeoPolygons polysMerge = geomMerged as MapGIS.GeoObjects.Geometry.GeoPolygons;
                if (polysMerge.Count != 1)
                {
                    return 0;
                }
                pPolyToSave = polysMerge[0];
            }
            if (geomMerged is MapGIS.GeoObjects.Geometry.GeoPolygon)
            {
                pPolyToSave = geomMerged as MapGIS.GeoObjects.Geometry.GeoPolygon;
            }
            if (pPolyToSave != null)
            {
                // Every listed OID is deleted before the merged polygon is appended. The appended
                // feature gets a new OID, which this method does not return.
                foreach (long lOID in lstOidToUnion)
                {
                    sfcls.Delete(lOID);
                }
                sfcls.Append(pPolyToSave, attRcd, null);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 统计poly0有多少个点在poly1中
        /// </summary>
        /// <param name="poly0"></param>
        /// <param name="poly1"></param>
        /// <returns></returns>
        public static int GetSameDotNum(MapGIS.GeoObjects.Geometry.GeoPolygon poly0, MapGIS.GeoObjects.Geometry.GeoPolygon poly1)
        {
            int iSameDotNum = 0;
            MapGIS.GeoObjects.Geometry.Dots3D[] dots30 = poly0.Dots;
            MapGIS.GeoObjects.Geometry.Dots[] dots0 = null;
            // The polygon's 3D dot arrays are converted to 2D dots, one Dots entry per part,
            // before the containment test.
            Bridador.BaseGisOper.BaseGeometryOper.Convert3DTo2D(dots30, ref dots0);
            for (int iPartNo = 0; iPartNo < dots0.Length; iPartNo++)
            {
                // Each part stops one short of its last dot, so when a ring's last dot repeats its
                // first, that repeat is not counted twice.
                for (int iDot = 0; iDot < dots0[iPartNo].Count - 1; iDot++)
                {
                    long lPartNo = 0, lIndex = 0;
                    // A dot counts when IsRegContainCoord accepts it for poly1 with a tolerance of
                    // 0.0001. The part and index it reports back are not used.
                    if (Bridador.ToolOper.BridadorUseExportAPI.IsRegContainCoord(poly1, dots0[iPartNo].GetItem(iDot),
                        ref lPartNo, ref lIndex, 0.0001))
                    {
                        iSameDotNum++;
                    }
                }
            }
            return iSameDotNum;
        }

        /// <summary>
        /// Returns false only when sfclsBuff or sfclsXZQ is null; otherwise it returns true
        /// whatever the steps below produce.
        /// </summary>
        public bool OverlayXZQ(SFeatureCls sfclsBuff, SFeatureCls sfclsXZQ, SFeatureCls sfclsSaveTo, double dSmallRegArea)
        {
            DebugTool.yDebugStrTime("OverlayXZQ Start");
            if (sfclsBuff == null || sfclsXZQ == null)
            {
                return false;
            }

            //以行政区打断图斑或线状地物缓冲区
            BreakRegByXZQ(sfclsBuff, sfclsXZQ, sfclsSaveTo, false);

            //分析每个行政区的图斑，先合并附近的碎小图斑
            string sWhereClause = string.Format("mpArea <{0}", dSmallRegArea);
            // BreakRegByXZQ is called first and its result is not checked. The small-area filter
            // then runs on sfclsSaveTo; with dSmallRegArea = 50 the clause is "mpArea <50".
            DebugTool.yDebugStrTime(string.Format("开始筛选碎小图斑:{0}", sWhereClause));
            List<long> lstOidsSmall = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfclsSaveTo, sWhereClause);
            DebugTool.yDebugStrTime(string.Format("完成筛选碎小图斑,共有{0}个碎小图斑", lstOidsSmall.Count));

            // These two field names are passed to CLR_UnionSame together with the small-region
            // OIDs.
            string[] fldsNames = new string[2];
            fldsNames[0] = "座落单位代码";
            fldsNames[1] = "地类编码";

            DebugTool.yDebugStrTime(string.Format("开始合并碎图斑,图层原有图元共{0}个", sfclsSaveTo.Count));
            // The layer is passed by handle with an empty Hashtable and false; the returned list
            // is not used, and only the feature counts before and after are logged.
            System.Collections.Generic.List<object> lst = BridadorBaseClrCls.UnionSame.CLR_UnionSame(sfclsSaveTo.Handle,
                lstOidsSmall, fldsNames, new Hashtable(), false);
            DebugTool.yDebugStrTime(string.Format("结束合并碎图斑,图层有图元共{0}个", sfclsSaveTo.Count));

            DebugTool.yDebugStrTime("OverlayXZQ End");

            return true;
        }

        /// <summary>
        /// Clips sfclsBuff by sfclsXZQ into a temporary class, then copies into sfclsSaveTo only
        /// the clipped features that pass a field comparison. Returns false when either input is
        /// null, the temporary class cannot be opened, or the overlay fails.
        /// </summary>
        public bool ClipByXZQ(SFeatureCls sfclsBuff, SFeatureCls sfclsXZQ, SFeatureCls sfclsSaveTo)
        {
            if (sfclsBuff == null || sfclsXZQ == null)
            {
                return false;
            }
            DataBase databaseTemp = null;
            SFeatureCls sfclsTempBuffClip = null;
            // The temporary class is opened from sfclsBuff and receives the overlay result;
            // databaseTemp is returned by ref along with it.
            IVectorCls vTempBuffClip = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(sfclsBuff, ref databaseTemp);

            if (vTempBuffClip == null)
            {
                return false;
            }
            sfclsTempBuffClip = vTempBuffClip as SFeatureCls;
            // A clip overlay with the SMinusC attribute and info options.
            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption option = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            option.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.OT_Clip;
            option.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OAT_SMinusC;
            option.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.OIT_SMinusC;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            spatialAnalysis.ShowBar = false;
            // ShowBar is set to false above so that no progress bar is shown during the overlay.
            if (!spatialAnalysis.SP_OverLay(sfclsBuff, sfclsXZQ, sfclsTempBuffClip, option))
            {
                return false;
            }
            if (option != null)
            {
                option.Dispose();
            }
            if (spatialAnalysis != null)
            {
                spatialAnalysis.Dispose();
            }
            // The clause keeps features whose first 12 characters of 座落单位代码 equal 行政区代码.
            string sWhereClause = String.Format("left({0},12) ={1}", "座落单位代码", "行政区代码");
            Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsSaveTo, sfclsTempBuffClip, sWhereClause, true, false);
            return true;
        }

        /// <summary>
        /// For each feature of sfcls, finds the sfclsRef regions under its label point and
        /// overwrites the feature's attributes with the record of the region that ChooseOID
        /// selects.
        /// </summary>
        public bool EvaAttBetweenLyrs(SFeatureCls sfcls, SFeatureCls sfclsRef, OverlapAttType overlapAttType)
        {
            // The region index over sfclsRef is built once and reused for every label-point lookup
            // in the loop.
            Bridador.BaseGisOper.RegIndex ri = new Bridador.BaseGisOper.RegIndex(sfclsRef);
            QueryDef queryDef1 = new QueryDef();
            queryDef1.CursorType = SetCursorType.CursorUpdatable;
            RecordSet rset1 = sfcls.Select(queryDef1);
            // A null cursor is treated as nothing to do and still returns true.
            if (rset1 == null)
            {
                return true;
            }
            long lOID = 0;
            MapGIS.GeoObjects.Geometry.Dot dotLabel = null;
            rset1.MoveFirst();
            // Every branch of the loop must call MoveNext before continue, otherwise the cursor
            // would stay on the same feature and the loop would not end.
            while (!rset1.IsBOF && !rset1.IsEOF)
            {
                lOID = rset1.CurrentID;
                Bridador.BaseGisOper.BaseGeometryOper.bridadorSFClsGetLabel(sfcls, lOID, ref dotLabel);
                List<long> lstOidsOverlapped = ri.SeekRegs(dotLabel);
                // Features with no or only one reference region under the label point keep their
                // own attributes; a choice is made only among two or more.
                if (lstOidsOverlapped == null || lstOidsOverlapped.Count < 2)
                {
                    rset1.MoveNext();
                    continue;
                }
                Dictionary<long, string> dicDLBM = new Dictionary<long, string>();
                Dictionary<long, MapGIS.GeoObjects.Att.Record> dicAtt = new Dictionary<long, MapGIS.GeoObjects.Att.Record>();
                Dictionary<long, double> dicXXTBKD = new Dictionary<long, double>();
                foreach (long oidOverlap in lstOidsOverlapped)
                {
                    MapGIS.GeoObjects.Att.Record attCur = sfclsRef.GetAtt(oidOverlap);
                    String sDLBM = attCur.GetFldToStr("地类编码");
                    // 线状地物面积 is read as a string and parsed; a parse failure stores 0. The entry
                    // is added only when the value is not null, so dicXXTBKD may hold fewer OIDs
                    // than dicDLBM.
                    Object objXZDWKD = attCur.GetFldToStr("线状地物面积");
                    if (objXZDWKD != null)
                    {
                        Double dXZDWKD = 0;
                        try
                        {
                            dXZDWKD = Convert.ToDouble(objXZDWKD);
                        }
                        catch { }
                        dicXXTBKD.Add(oidOverlap, dXZDWKD);
                    }
                    dicDLBM.Add(oidOverlap, sDLBM);
                    dicAtt.Add(oidOverlap, attCur);
                }
                // ChooseOID picks one of the overlapped OIDs from their 地类编码 values and the parsed
                // numbers, using LST_DLBM_ORDER and overlapAttType.
                Int64 iLyrLocalLargestTBOid = ChooseOID(dicDLBM, dicXXTBKD, CvtXwAndLwOper.LST_DLBM_ORDER, overlapAttType);
                MapGIS.GeoObjects.Att.Record attTowRcd = null;
                // If the chosen OID is not one of the collected keys, TryGetValue leaves the
                // record null and the feature is skipped.
                dicAtt.TryGetValue(iLyrLocalLargestTBOid, out attTowRcd);
                if (attTowRcd == null)
                {
                    rset1.MoveNext();
                    continue;
                }
                // The whole record of the chosen reference region replaces the feature's record,
                // not just selected fields.
                sfcls.UpdateAtt(lOID, attTowRcd);
                rset1.MoveNext();
            }
            return true;
        }
    }
}
