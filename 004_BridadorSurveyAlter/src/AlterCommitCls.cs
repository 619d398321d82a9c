/*
 * Works out which features of a formal feature class must be deleted, and which features of an
 * edited temporary copy must be appended, when the edits are committed. GetAppendDelectID first
 * rebuilds the static field map m_dicFldRef through InitFldRef, which uses the field list read by
 * GetAlterField. It then caches the temporary features, grouped by their OLDOID attribute. Next it
 * walks the formal layer and keeps a feature only when exactly one temporary feature claims its
 * OLDOID and CompareGeometry, ComparePoly and CompareRecordAtt all report a match. Temporary
 * features not matched this way are queued for appending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更提交类
    /// </summary>
    public class AlterCommitCls
    {
        /// <summary>
        /// 筛选出即需要添加的图元，又需要删除的图元
        /// </summary>
        /// <param name="sfclsOriginal">正式库的缓存</param>
        /// <param name="sfclsTmp">变更后的临时库缓存</param>
        /// <param name="appendIDs">需要添加的图元</param>
        /// <param name="deleteIDs">需要删除的图元</param>
        /// <returns></returns>
        public static bool GetAppendDelectID(SFeatureCls sfclsOriginal, SFeatureCls sfclsTmp, ref long[] appendIDs, ref long[] deleteIDs)
        {
            DebugTool.yDebugStrTime("变更提交:进入获取要添加图元和要删除图元的OID列表");
            // Both layers must be non-empty and both output arrays supplied. On failure false is
            // returned before the counters in element 0 are reset, so the arrays keep whatever
            // they held.
            if (sfclsOriginal == null || sfclsOriginal.Count == 0 ||
                sfclsTmp == null || sfclsTmp.Count == 0 ||
                appendIDs == null || deleteIDs == null)
            {
                DebugTool.yDebugStrTime("获取失败!");
                return false;
            }
            //首先判断正式层和临时层的类型是否一致
            GeomType type = sfclsOriginal.GeomType;
            // CompareGeometry is later given one shared geometry type, so layers of different
            // geometry types are rejected outright.
            if (type != sfclsTmp.GeomType)
            {
                DebugTool.yDebugStrTime("获取失败:临时层和正式层的几何类型不同");
                return false;
            }
            //计算待对比的属性项
            InitFldRef(sfclsOriginal.Fields, sfclsTmp.Fields);

            //图形属性未发生变化的图元
            List<long> listSame = new List<long>();
            //已经删除的图元
            List<long> listDelete = new List<long>();

            // Element 0 of each output array is its entry count, and entries follow from index 1,
            // so resetting it starts an empty list.
            if (appendIDs != null) appendIDs[0] = 0;
            if (deleteIDs != null) deleteIDs[0] = 0;

            //缓存变更后的临时层数据
            DebugTool.yDebugStrTime("缓存变更后图形属性记录,图元个数:" + sfclsTmp.Count);
            // Maps an OLDOID value to every temporary feature carrying it. More than one entry
            // means several edited features claim the same formal feature, so it cannot be matched
            // one to one.
            Dictionary<long, List<GeometryCache>> tmpGeometryCache = null;
            SFeatureCls pSFeatureClassNew = sfclsTmp;
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.UpdateCursor;
            RecordSet pRecordSet = pSFeatureClassNew.Select(pQueryDef);

            // An empty temporary record set ends the call with false, and element 0 of both arrays
            // has already been reset to 0.
            if (pRecordSet == null || pRecordSet.Count == 0)
            {
                DebugTool.yDebugStrTime("缓存后变更图形失败!");
                return false;
            }
            //检索到待变更的图元,对比这些图元形体信息和属性集合
            tmpGeometryCache = new Dictionary<long, List<GeometryCache>>();
            pRecordSet.MoveFirst();
            while (!pRecordSet.IsEOF)
            {
                Record pRecordX = pRecordSet.Att;
                IGeometry pGeomX = pRecordSet.Geometry;
                long oid = pRecordSet.CurrentID;
                if (pRecordX == null || pGeomX == null)
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                // The cached attributes are a clone of the current record, while the geometry
                // reference is stored as the record set returned it.
                Record record = pRecordX.Clone();
                // 获取图元的变更前的图斑图元OID属性
                object oOldOid = pRecordX.get_FldVal("OLDOID");
                long oldOID = -1;
                // Only OLDOID values that parse as a long of at least 1 are cached. For example
                // "12" files the feature under key 12, while an empty value or "0" skips it, so
                // that feature is never matched and later lands in appendIDs.
                if (oOldOid == null || !(long.TryParse(oOldOid.ToString(), out oldOID) && oldOID >= 1))
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                GeometryCache gc = new GeometryCache() { oid = oid, geom = pGeomX, record = record };
                // Two temporary features with OLDOID 12 end up in one list of length 2, which the
                // second pass treats as unmatched.
                if (tmpGeometryCache.ContainsKey(oldOID))
                {
                    List<GeometryCache> listTmp = tmpGeometryCache[oldOID];
                    if (listTmp == null)
                    {
                        listTmp = new List<GeometryCache>();
                    }
                    listTmp.Add(gc);
                    tmpGeometryCache[oldOID] = listTmp;
                }
                else
                {
                    tmpGeometryCache.Add(oldOID, new List<GeometryCache>() { gc });
                }
                pRecordSet.MoveNext();
            }
            pRecordSet.Detach();
            pRecordSet.Dispose();

            DebugTool.yDebugStrTime("缓存结束");
            DebugTool.yDebugStrTime("开始对比变更前后图形属性:记录待删除和图形属性相同的图元");
            SFeatureCls pSFeatureClassOld = sfclsOriginal;
            pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.UpdateCursor;
            // Second pass over the formal layer: each feature is queued for deletion, marked
            // unchanged, or, lacking a valid OLDOID, left alone.
            pRecordSet = pSFeatureClassOld.Select(pQueryDef);

            if (pRecordSet == null || pRecordSet.Count == 0)
            {
                return false;
            }

            IGeometry geomOriginal = null;
            Record recordOriginal = null;
            pRecordSet.MoveFirst();
            while (!pRecordSet.IsEOF)
            {
                long oldOID = pRecordSet.CurrentID;
                Record pRecordX = pRecordSet.Att;

                IGeometry pGeomX = pRecordSet.Geometry;

                if (pRecordX == null || pGeomX == null)
                {
                    pRecordSet.MoveNext();
                    continue;
                }

                // The lookup key is the formal record's own OLDOID attribute, not its CurrentID. A
                // blank value becomes -1 and a value that fails to parse becomes 0, and both skip
                // the feature without queueing it for deletion.
                string strOldOid = pRecordX.GetFldToStr("OLDOID");
                if (string.IsNullOrWhiteSpace(strOldOid))
                    strOldOid = "-1";
                long old_OID = -1;
                long.TryParse(strOldOid, out old_OID);
                if (old_OID < 1)
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                long IDAltered = -1;
                int ret = 0;
                if (old_OID > 0)
                {
                    if (tmpGeometryCache != null && tmpGeometryCache.ContainsKey(old_OID))
                    {
                        List<GeometryCache> caches = tmpGeometryCache[old_OID];
                        if (caches == null) ret = 0;
                        else ret = caches.Count;
                        // A comparison partner is loaded only when a single temporary feature
                        // claims this OLDOID. In every other case geomOriginal, recordOriginal and
                        // IDAltered keep stale values, but those cases are routed to deletion just
                        // below.
                        if (ret == 1)
                        {
                            GeometryCache geomCache = caches[0];
                            recordOriginal = geomCache.record;
                            geomOriginal = geomCache.geom;
                            IDAltered = geomCache.oid;
                        }
                    }
                }
                if (ret == 0 || ret > 1)
                {
                    //正式层合并,未合并的图元待删除,已经合并到其他对应图元的待删除
                    if (deleteIDs != null)
                    {
                        // The compound assignment bumps the count and yields the new value as the
                        // index, so with a count of 0 the OID goes to index 1 and the count
                        // becomes 1. The caller must size the array for all entries plus the
                        // counter, or an IndexOutOfRangeException is thrown.
                        deleteIDs[deleteIDs[0] += 1] = old_OID;
                    }
                    pRecordSet.MoveNext();
                    continue;
                }

                //工作草图图形数据有变化,直接进入临时库执行添加
                if (!CompareGeometry(pGeomX, geomOriginal, type))
                {
                    if (deleteIDs != null)
                    {
                        deleteIDs[deleteIDs[0] += 1] = old_OID;
                    }
                    pRecordSet.MoveNext();
                    continue;
                    //图形相同的图元,还需要对图形属性进行对比
                }
                else
                {
                    //图形属性发生变化的图元
                    if (!CompareRecordAtt(pRecordX, recordOriginal))
                    {
                        if (deleteIDs != null)
                        {
                            deleteIDs[deleteIDs[0] += 1] = old_OID;
                        }
                        pRecordSet.MoveNext();
                        continue;
                    }
                    else
                    {
                        // An unchanged pair is neither deleted nor appended. The temporary OID
                        // goes to listSame so the append pass skips it, and the formal OID goes to
                        // listDelete, which only feeds the result table below.
                        listSame.Add(IDAltered);
                        //记录已经被挑选出来的图元,防止正式库重复项
                        if (!listDelete.Contains(old_OID))
                            listDelete.Add(old_OID);
                        pRecordSet.MoveNext();
                        continue;
                    }
                }
            }
            pRecordSet.Detach();
            pRecordSet.Dispose();
            DebugTool.yDebugStrTime("对比结束");
            DebugTool.yDebugStrTime("图形属性相同的图元个数为:" + listSame.Count);

            DebugTool.yDebugStrTime("开始获取需要追加的图元列表");
            //3.筛选出需要追加的图元ID集合
            SFeatureCls pSFeatureClass = sfclsTmp;
            pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.AppendCursor;
            // Third pass: every temporary feature except those in listSame is queued for
            // appending, including features whose OLDOID was invalid or shared with others. An
            // empty record set here returns false after deleteIDs has already been filled.
            pRecordSet = pSFeatureClass.Select(pQueryDef);
            if (pRecordSet == null || pRecordSet.Count == 0)
            {
                return false;
            }
            pRecordSet.MoveFirst();
            while (!pRecordSet.IsEOF)
            {
                long oid = pRecordSet.CurrentID;
                if (listSame.Contains(oid))
                {
                    pRecordSet.MoveNext();
                    continue;
                }
                appendIDs[appendIDs[0] += 1] = oid;
                pRecordSet.MoveNext();
            }
            pRecordSet.Detach();
            pRecordSet.Dispose();

            List<long> listBgfwOidProcess = new List<long>();
            // Reports unchanged features in the global result table, one row per background-range
            // feature. Each unchanged formal OID is mapped through GApp.g_dicDltbBGFWOid, and a
            // range OID that is not positive or was already reported is skipped.
            if (listDelete != null && listDelete.Count > 0 && GApp.g_resultDataTable != null && GApp.g_dicDltbBGFWOid != null && GApp.g_bgfwSfcls != null)
            {
                //遍历背景范围中的图斑ID
                foreach (long oldOID in listDelete)
                {
                    if (!GApp.g_dicDltbBGFWOid.ContainsKey(oldOID))
                        continue;
                    long bgfwOid = GApp.g_dicDltbBGFWOid[oldOID];
                    if (bgfwOid <= 0 || listBgfwOidProcess.Contains(bgfwOid))
                        continue;
                    listBgfwOidProcess.Add(bgfwOid);
                    string xmmc = "";
                    // The project-name field is read from the range feature's attributes, and a
                    // missing record or null value gives an empty name. The row holds the range
                    // OID, that name and a fixed note that the parcel matches its pre-change
                    // geometry and attributes.
                    Record attBgfwOid = GApp.g_bgfwSfcls.GetAtt(bgfwOid);
                    if (attBgfwOid != null)
                    {
                        xmmc = attBgfwOid.GetFldToStr("项目名称");
                        if (xmmc == null)
                            xmmc = "";
                    }
                    GApp.g_resultDataTable.Rows.Add(new object[] { bgfwOid, xmmc, "与变更前图斑图形属性一致" });
                }
            }

            DebugTool.yDebugStrTime("获取完成");
            return true;
        }

        /// <summary>
        /// 从源要素类中取临时表中属性和几何图形一样的图元oid
        /// </summary>
        /// <param name="sfclsTemp"></param>
        /// <param name="strFilter"></param>
        /// <param name="geom"></param>
        /// <param name="record"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        private static int GetTmpInfo(SFeatureCls sfclsTemp, string strFilter, ref IGeometry geom, ref Record record, ref long oid)
        {
            // Returns how many features of sfclsTemp pass strFilter, and fills geom, record and
            // oid only when that count is exactly 1; otherwise they are reset to null, null and
            // -1. A null class or blank filter returns 0 before the reset, so the ref arguments
            // keep their incoming values.
            if (sfclsTemp == null || string.IsNullOrWhiteSpace(strFilter))
                return 0;
            int ret = 0;
            geom = null;
            record = null;
            oid = -1;
            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.UpdateCursor;
            def.Filter = strFilter;
            RecordSet recordset = sfclsTemp.Select(def);
            if (recordset == null || recordset.Count == 0)
            {
            }
            else
            {
                ret = recordset.Count;
                if (ret == 1)
                {
                    recordset.MoveFirst();
                    oid = recordset.CurrentID;
                    geom = recordset.Geometry;
                    record = recordset.Att;
                }
            }
            def.Dispose();
            if (recordset != null)
            {
                recordset.Detach();
                recordset.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 在预先定义的属性字段间进行比较
        /// 1.都不存在该字段则相同
        /// 2.都存在该字段进行比较
        /// 3.只有一个存在放回失败
        /// </summary>
        /// <param name="recordOriginal"></param>
        /// <param name="recordAltered"></param>
        /// <returns></returns>
        private static bool CompareRecordAtt(Record recordOriginal, Record recordAltered)
        {
            // With either record missing or no field map, the attributes count as equal. Otherwise
            // each entry of m_dicFldRef pairs an index in the formal record with a position in the
            // temporary record, and the first field that differs under its type's rule returns
            // false.
            if (recordOriginal == null || recordAltered == null
                || m_dicFldRef == null || m_dicFldRef.Count == 0) return true;
            foreach (int indexOriginal in m_dicFldRef.Keys)
            {
                FieldNoType ftp = m_dicFldRef[indexOriginal];
                FieldType type = ftp.fieldType;
                int indexAltered = ftp.fieldNo;
                object valOriginal = recordOriginal.get_FldVal(indexOriginal);
                object valAltered = recordAltered.get_FldVal(indexAltered);
                switch (type)
                {
                    case FieldType.Text:
                        {
                            // Null is read as an empty string, so null and "" are equal. The
                            // strings are compared with String.CompareTo, which is
                            // culture-sensitive.
                            string str1 = "";
                            if (valOriginal != null) str1 = valOriginal.ToString();
                            string str2 = "";
                            if (valAltered != null) str2 = valAltered.ToString();
                            if (str1.CompareTo(str2) != 0)
                            {
                                return false;
                            }
                        }
                        break;
                    case FieldType.Blob:
                        {
                            // Blobs match when both are null, or when both are byte arrays of the
                            // same length. Content is not compared, so two 4-byte values with
                            // different bytes count as equal. The continue statements move on to
                            // the next field of the foreach.
                            if (valOriginal != null)
                            {
                                if (valAltered == null) return false;
                                byte[] byte1 = valOriginal as byte[];
                                byte[] byte2 = valAltered as byte[];
                                if (byte1 != null && byte2 != null && byte1.Length == byte2.Length) continue;
                                else return false;
                            }
                            else
                            {
                                if (valAltered != null) return false;
                                continue;
                            }
                        }
                    case FieldType.Byte:
                    case FieldType.Decimal:
                    case FieldType.Doub:
                    case FieldType.Float:
                    case FieldType.Int:
                    case FieldType.Short:
                        {
                            // Numeric fields are compared as doubles within 0.0001, and null or
                            // unparsable text becomes 0, so null equals 0. For example 2.50004
                            // equals 2.5 while 2.5002 does not.
                            double v1 = 0;
                            if (valOriginal != null) double.TryParse(valOriginal.ToString(), out v1);
                            double v2 = 0;
                            if (valAltered != null) double.TryParse(valAltered.ToString(), out v2);
                            if (Math.Abs(v1 - v2) >= 0.0001) return false;
                            break;
                        }
                    case FieldType.Long:
                        {
                            // Long fields must match exactly, and null or unparsable values become
                            // 0.
                            long v1 = 0;
                            long v2 = 0;
                            if (valOriginal != null) long.TryParse(valOriginal.ToString(), out v1);
                            if (valAltered != null) long.TryParse(valAltered.ToString(), out v2);
                            if (v1 != v2) return false;
                            break;
                        }
                    case FieldType.Date:
                        {
                            // A failed parse leaves DateTime.MinValue, the same as the default
                            // value, so null and unparsable dates equal each other. Field types
                            // absent from this switch are never compared.
                            DateTime v1 = new DateTime();
                            DateTime v2 = new DateTime();
                            if (valOriginal != null) DateTime.TryParse(valOriginal.ToString(), out v1);
                            if (valAltered != null) DateTime.TryParse(valAltered.ToString(), out v2);
                            if (v1.CompareTo(v2) != 0) return false;
                            break;
                        }
                }
            }
            return true;
        }
        /// <summary>
        /// 比较形体信息是否一致
        /// </summary>
        /// <param name="geomOriginal"></param>
        /// <param name="geomAltered"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool CompareGeometry(IGeometry geomOriginal, IGeometry geomAltered, GeomType type)
        {
            // Point and line layers pass as soon as both geometries share a type, since their
            // branches are empty. Polygon layers are compared part by part, and any other layer
            // type returns false.
            if (geomAltered == null || geomOriginal == null)
                return false;
            bool ret = true;
            //设点图层
            if (geomOriginal.Type != geomAltered.Type)
                return false;
            if (type == GeomType.GeomPoint)
            {
            }
            //设线图层
            else if (type == GeomType.GeomPline)
            {
            }
            //设面图层
            else if (type == GeomType.GeomPolygon)
            {
                //1.都是多多边形
                if (geomOriginal is GeoPolygons)
                {
                    if (geomAltered is GeoPolygons)
                    {
                        // Multi-polygons must have the same part count, and parts are paired by
                        // index through ComparePoly. Inside this branch both geometries are
                        // disposed on every exit, including a match, so callers must not use them
                        // afterwards.
                        GeoPolygons gpsOld = geomOriginal as GeoPolygons;
                        GeoPolygons gpsAlter = geomAltered as GeoPolygons;
                        if (gpsAlter == null || gpsOld == null)
                        {
                            if (gpsAlter != null)
                                gpsAlter.Dispose();
                            if (gpsOld != null)
                                gpsOld.Dispose();
                            return false;
                        }
                        int cntOrg = gpsOld.Count;
                        if (cntOrg != gpsAlter.Count)
                        {
                            if (gpsAlter != null)
                                gpsAlter.Dispose();
                            if (gpsOld != null)
                                gpsOld.Dispose();
                            return false;
                        }

                        for (int i = 0; i < cntOrg; i++)
                        {
                            bool bret = ComparePoly(gpsOld[i], gpsAlter[i]);
                            if (!bret)
                            {
                                if (gpsAlter != null)
                                    gpsAlter.Dispose();
                                if (gpsOld != null)
                                    gpsOld.Dispose();
                                return false;
                            }
                        }
                        if (gpsAlter != null)
                            gpsAlter.Dispose();
                        if (gpsOld != null)
                            gpsOld.Dispose();
                    }
                    else
                    {
                        return false;
                    }
                }
                //2.都是单多边形
                else if (geomOriginal is GeoPolygon)
                {
                    // A single polygon is compared directly and neither geometry is disposed here.
                    // A single polygon paired with a multi-polygon, or the reverse, is a mismatch.
                    if (geomAltered is GeoPolygon)
                    {
                        bool bret = ComparePoly(geomOriginal as GeoPolygon, geomAltered as GeoPolygon);
                        if (!bret)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return ret;
        }
        /// <summary>
        /// t图形信息相同的标准
        /// 1.最小外包矩形相同(精确度0.0001)
        /// 2.多边形面积相同(精确度0.0001)
        /// 3.点列个数相同(理论上还需要进一步比较坐标点,此处简化)
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="gpalter"></param>
        /// <param name="desp"></param>
        /// <returns></returns>
        private static bool ComparePoly(GeoPolygon gp, GeoPolygon gpalter, double desp = 0.0001)
        {
            // Tolerance desp applies to each bounding-box edge and to the area. For example XMin
            // values of 100.0 and 100.00005 differ by 0.00005 and pass with the default 0.0001.
            // After that the ring counts and the numbers of point strings must be equal, and each
            // pair of strings must hold the same number of points.
            bool bret = true;
            if (gp == null || gpalter == null)
                return false;
            //比较几何信息是否相同
            MapGIS.GeoObjects.Geometry.Rect rcOld = gp.CalRect();
            MapGIS.GeoObjects.Geometry.Rect rcAlter = gpalter.CalRect();
            if (rcOld != null && rcAlter != null)
            {
                double areaOriginal = gp.CalArea();
                double areaAltered = gpalter.CalArea();
                if (Math.Abs(rcAlter.XMin - rcOld.XMin) <= desp
                   && Math.Abs(rcAlter.XMax - rcOld.XMax) <= desp
                   && Math.Abs(rcAlter.YMin - rcOld.YMin) <= desp
                   && Math.Abs(rcAlter.YMax - rcOld.YMax) <= desp
                    && Math.Abs(areaAltered - areaOriginal) <= desp)
                {
                    if (gp.CircleNum == gpalter.CircleNum)
                    {
                        //全部的点串
                        Dots3D[] ddz = gp.Dots;
                        Dots3D[] ddzalter = gpalter.Dots;
                        if (ddz != null && ddzalter != null)
                        {
                            //点串个数必须相同
                            if (ddz.Length == ddzalter.Length)
                            {
                                int countDots = ddzalter.Length;
                                //逐一检查点串的个数
                                for (int j = 0; j < countDots; j++)
                                {
                                    // The loop does not stop at the first mismatch, so every pair
                                    // in which both point strings exist is visited and disposed.
                                    Dots3D dz = ddz[j];
                                    Dots3D dzAlter = ddzalter[j];
                                    if (dz != null && dzAlter != null)
                                    {
                                        if (dz.Count != dzAlter.Count)
                                        {
                                            bret = false;
                                        }
                                        dz.Dispose();
                                        dzAlter.Dispose();
                                    }
                                    else
                                    {
                                        bret = false;
                                    }
                                }
                            }
                            else
                            {
                                bret = false;
                            }
                        }
                        else
                        {
                            bret = false;
                        }
                    }
                    else
                    {
                        bret = false;
                    }
                }
                else
                {
                    bret = false;
                }
                rcOld.Dispose();
                rcAlter.Dispose();
            }
            return bret;
        }
        
        /// <summary>
        /// 获取需要比较的属性数组
        /// </summary>
        /// <param name="fldsOriginal">正式库中属性定义</param>
        /// <param name="fldsAlter">临时录中属性定义</param>
        private static void InitFldRef(MapGIS.GeoObjects.Att.Fields fldsOriginal, MapGIS.GeoObjects.Att.Fields fldsAlter)
        {
            // Rebuilds m_dicFldRef. Each key is a field's index in the formal field list, and each
            // value holds the PtcPosition of the temporary field with the same name plus the
            // formal field's type. If either list is null the method returns before clearing, so
            // the previous map stays in use.
            if (fldsOriginal == null || fldsAlter == null)
                return;
            //字段名称由配置文件提供,字段类型,长度尾随
            List<string> pSty = GetAlterField();
            // A null list from a parse error, a missing file or a file with no names all switch to
            // comparing every field present under the same name in both layers. With a list, only
            // the listed names are compared. For instance, formal fields A, B and C, a list of B
            // and C, and a temporary layer holding only C give one entry: index 2 mapped to C's
            // position.
            bool bConfig = true;
            if (pSty == null || pSty.Count == 0)
                bConfig = false;

            if (m_dicFldRef == null)
                m_dicFldRef = new Dictionary<int, FieldNoType>();
            m_dicFldRef.Clear();
            int count = fldsOriginal.Count;
            for (int i = 0; i < count; i++)
            {
                Field pField = fldsOriginal.GetItem(i);
                if (pField == null)
                {
                    continue;
                }
                string fldName = pField.FieldName;
                if (bConfig)
                {
                    if (!pSty.Contains(fldName))
                    {
                        // Each Field obtained from GetItem is disposed once used, on the skip path
                        // as well as the normal path.
                        pField.Dispose();
                        continue;
                    }
                }
                Field pFieldX = fldsAlter.GetItem(fldName);
                if (pFieldX != null)
                {
                    int pFieldAlterPos = pFieldX.PtcPosition;
                    FieldNoType ff = new FieldNoType() { fieldNo = pFieldAlterPos, fieldType = pField.FieldType };
                    if (!m_dicFldRef.ContainsKey(i))
                    {
                        m_dicFldRef.Add(i, ff);
                    }
                    pFieldX.Dispose();
                }
                pField.Dispose();
            }
        }

        /// <summary>
        /// 获取变更提交的字段控制字段
        /// </summary>
        /// <returns></returns>
        private static List<string> GetAlterField()
        {
            // Reads the Name attribute of every Fields/Field node in
            // Alter\IA_MultiplyAlterField.xml under the main configuration path, dropping blank
            // and repeated names. A missing file gives an empty list. Any exception, such as one
            // from a node lacking a Name attribute, is logged and gives null.
            List<string> flds = new List<string>();
            string path = string.Format("{0}\\Alter\\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());
            if (System.IO.File.Exists(path))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    XmlNodeList xnl = document.SelectNodes("Fields/Field");
                    if (xnl != null)
                    {
                        foreach (XmlNode node in xnl)
                        {
                            string name = node.Attributes["Name"].Value;
                            if (string.IsNullOrWhiteSpace(name))
                                continue;
                            if (flds.Contains(name))
                                continue;
                            flds.Add(name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return null;
                }
            }
            return flds;
        }

        //定义需要比较的属性
        private static Dictionary<int, FieldNoType> m_dicFldRef = null;
    }
}
