/*
 * Merges small polygon fragments in a MapGIS polygon class into a neighbouring polygon whose
 * selected attribute fields hold the same string values. ExcuteUnionSame turns field names into
 * field indices and hands them to UnionSameOne. For each fragment, UnionSameOne runs an intersect
 * query, keeps neighbours that pass the vertex-contact test in CalRegRegPntOfIntersect and the
 * attribute check in isFldValueEqual, and picks one target by land-class priority or by area.
 * Targets and their fragments are grouped in a dictionary first, then each group is merged in one
 * SPTopologyEditor.Merge call, and the OIDs that Merge deletes are reported back.
 */
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using System;
using System.Collections.Generic;

namespace Bridador.Survey
{
    public class RegUnionOper
    {
        /// <summary>
        /// 融合相同图斑
        /// </summary>
        /// <param name="sfClsReg"></param>
        /// <param name="unionRegOIDs"></param>
        /// <param name="lstEqualFlds"></param>
        /// <param name="bAreaMax"></param>
        /// <param name="strUnionDes"></param>
        /// <param name="lstDLPriority"></param>
        /// <returns></returns>
        public  bool ExcuteUnionSame(SFeatureCls sfClsReg, List<long> unionRegOIDs, List<string> lstEqualFlds, bool bAreaMax = false, string strUnionDes = "", List<string> lstDLPriority = null)
        {
            // Only polygon classes are handled. Any other geometry type, or an empty fragment
            // list, ends the call with false before any query runs.
            if (sfClsReg == null || sfClsReg.GeomType != GeomType.GeomPolygon || unionRegOIDs == null || unionRegOIDs.Count <= 0)
            {
                DebugTool.yDebugStr("ExcuteUnionSame入口参数无效...");
                return false;
            }
            List<int> lstFldNo = new List<int>();
            List<long> lstUpdateOIDs = new List<long>();
            MapGIS.GeoObjects.Att.Field Field = null;
            int iFldNo = -1;

            Fields oFields = sfClsReg.Fields;
            if (oFields == null)
            {
                return false;
            }

            // Names that do not exist in the class are skipped without notice. If none exist,
            // lstFldNo stays empty, UnionSameOne rejects it, and the result is false.
            foreach (var item in lstEqualFlds)
            {
                Field = oFields.GetItem(item);
                if (Field == null)
                {
                    continue;
                }

                iFldNo = oFields.IndexOf(item);
                lstFldNo.Add(iFldNo);
            }
            // lstUpdateOIDs comes back holding the OIDs that Merge reported as deleted.
            UnionSameOne(sfClsReg, unionRegOIDs, lstFldNo, ref lstUpdateOIDs, bAreaMax, strUnionDes, lstDLPriority);
            int iNum = lstUpdateOIDs.Count;
            DebugTool.yDebugStr(string.Format("合并后图元个数:{0}", iNum));
            // Success is judged by deleted OIDs, not by UnionSameOne's return value. UnionSameOne
            // returns true once it reaches the merge phase, even if no merge deletes anything, and
            // in that case this still returns false.
            return iNum > 0;
        }

        /// <summary>
        /// 融合相同图斑
        /// </summary>
        /// <param name="sfClsReg"></param>
        /// <param name="unionRegOIDs">碎片id</param>
        /// <param name="lstFldNo">用来判断融合图斑的属性索引集合</param>
        /// <param name="lstUpdateOIDs">融合的主图斑id</param>
        /// <param name="bAreaMax"></param>
        /// <param name="strUnionDes"></param>
        /// <param name="lstDLPriority">以什么地类为基础参照，如果不指定将直接取其中一个面积最大的图斑</param>
        /// <returns></returns>
        private bool UnionSameOne(SFeatureCls sfClsReg, List<long> unionRegOIDs, List<int> lstFldNo, ref List<long> lstUpdateOIDs, bool bAreaMax = false, string strUnionDes = "", List<string> lstDLPriority = null)
        {
            if (sfClsReg == null || sfClsReg.GeomType != GeomType.GeomPolygon || unionRegOIDs == null || unionRegOIDs.Count <= 0|| lstFldNo == null || lstFldNo.Count <= 0)
            {
                DebugTool.yDebugStr("UnionSameOne入口参数无效...");
                return false;
            }
            // The list is replaced, so anything the caller passed in is dropped.
            lstUpdateOIDs = new List<long>();

            // The key is the OID of the chosen target polygon and the value holds every fragment
            // OID that chose it. Grouping this way lets each target be merged once together with
            // all of its fragments.
            Dictionary<long, List<long>> dicMerge = new Dictionary<long, List<long>>();

            Record RecordUnion = null;
            GeoPolygon PolyUpReg = null;

            string temp = null;  // 用于临时存储字符串值的变量
            double dAreaUnion = 0.0;     // 融合图斑面积
            string strDL_Union = null;      // 融合图斑地类

            QueryDef oQueryDef = new QueryDef();
            // strUnionDes is the attribute filter combined with the spatial condition set for each
            // fragment below, so only records passing it can become targets. The same QueryDef is
            // reused and only its spatial part changes on each pass.
            oQueryDef.Filter = strUnionDes;
            oQueryDef.CursorType = SetCursorType.ForwardReadOnly;
            int i = 0;

            //查找和碎区相邻且属性相同的块并放在dicMerge中
            foreach (long unionID in unionRegOIDs)
            {
                i++;
                // Progress text is published through a process environment variable named
                // ThreadStatus.
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在分析第{0}个碎区...", i));
                // Fragments that cannot be read as polygons are skipped. Otherwise PolyUpReg and
                // RecordUnion hold this fragment for the neighbour loop below.
                if (!GetUnionPolygon(sfClsReg, unionID, ref PolyUpReg, ref RecordUnion))
                {
                    continue;
                }
                //查找相邻的图斑
                oQueryDef.SetSpatial(PolyUpReg, SpaQueryMode.SpaIntersect);
                RecordSet oRecordSet = sfClsReg.Select(oQueryDef);
                if (oRecordSet == null || oRecordSet.Count <= 0)
                {
                    // An empty intersect result skips this one fragment; the remaining fragments
                    // are still analysed and merges already collected are still performed.
                    continue;
                }

                //变量初始化
                long iResultID = 0;
                Record recordInOrNot = null;
                GeoPolygon polyMergeSrc = null;

                int iMaxOrFirst = -1;
                double dAreaMax = 0.0;
                List<long> oValue = new List<long>();
                List<long> lstInter = new List<long>();
               
                Record orcd = null;
                long osrcID = 0;
                // 9999 means no priority match has been found yet, since any list index is lower.
                int priorityTemp = 9999;
               
                oRecordSet.MoveFirst();
                while (!oRecordSet.IsBOF && !oRecordSet.IsEOF)
                {
                    iResultID = oRecordSet.CurrentID;
                    // The fragment intersects itself, so it appears in its own query result and
                    // must be passed over.
                    if (iResultID == unionID)
                    {
                        oRecordSet.MoveNext();
                        continue;
                    }
                    if(!GetUnionPolygon(sfClsReg, iResultID, ref polyMergeSrc, ref recordInOrNot))
                    {
                        oRecordSet.MoveNext();
                        continue;
                    }
                    // Intersecting alone is not enough. Only a result of 2, meaning more than one
                    // vertex of one polygon got position code 1 against the other, counts as a
                    // neighbour.
                    if (CalRegRegPntOfIntersect(PolyUpReg, polyMergeSrc, 0.00001) < 2)
                    {
                        oRecordSet.MoveNext();
                        continue;
                    }
                    // Area and land-class code are read by field name. An empty or non-numeric
                    // area parses to 0, and such a neighbour can never win the area comparison
                    // because dAreaMax starts at 0.
                    temp = recordInOrNot.GetFldToStr("mpArea");
                    strDL_Union = recordInOrNot.GetFldToStr("地类编码");
                    double.TryParse(temp, out dAreaUnion);

                    //融合图斑存在
                    if (isFldValueEqual(RecordUnion, recordInOrNot, lstFldNo))
                    {
                        //优先线的确定
                        if (!string.IsNullOrEmpty(strDL_Union) && lstDLPriority!=null&&lstDLPriority.Count>0)
                        {
                            // Example with priority ["0101","0201"]: a neighbour coded 0201 gets
                            // index 1, which beats 9999, so it becomes the target. A later
                            // neighbour coded 0101 gets index 0, which is below 1, so it replaces
                            // the first. A code not in the list gives -1 and changes nothing.
                            iMaxOrFirst = lstDLPriority.IndexOf(strDL_Union);
                            
                            if (iMaxOrFirst >= 0)
                            {
                                if(iMaxOrFirst < priorityTemp)
                                {
                                    priorityTemp = iMaxOrFirst;
                                    orcd = recordInOrNot;
                                    dAreaMax = dAreaUnion;
                                    osrcID = iResultID;
                                }
                            }
                        }
                       
                        // The area rule runs only while no target has been set. Once osrcID is
                        // positive, only a better priority index can replace the target. For
                        // example, with no target yet, a neighbour of area 50 is taken because 50
                        // - 0 > 0.
                        if (osrcID <= 0)
                        {
                            if ((dAreaUnion - dAreaMax) > 0)
                            {
                                orcd = recordInOrNot;
                                dAreaMax = dAreaUnion;
                                osrcID = iResultID;
                            }
                            else
                            {
                                oRecordSet.MoveNext();
                                continue;
                            }
                        }
                    }
                    oRecordSet.MoveNext();
                }

                // A fragment with no qualifying neighbour is left unmerged.
                if (osrcID <= 0)
                {
                    continue;
                }

                // Several fragments may choose the same target, so their OIDs accumulate under one
                // key.
                if (dicMerge.ContainsKey(osrcID))
                {
                    dicMerge[osrcID].Add(unionID);
                }
                else
                {
                    dicMerge.Add(osrcID, new List<long>() { unionID });
                }
            }
            System.Environment.SetEnvironmentVariable("ThreadStatus", "碎区分析完毕，进行合并处理...");
            // If no fragment found a target, nothing is edited and the call fails.
            if (dicMerge.Count <= 0)
            {
                DebugTool.yDebugStr("获取合并目标与碎图斑OID集合失败");
                return false;
            }

            //另一种合并算法图斑
            SPTopologyEditor OSPTopologyEditor = new SPTopologyEditor(sfClsReg);
            // Merge uses a tolerance of 0.0001, separate from the 0.00001 used by the adjacency
            // test above.
            OSPTopologyEditor.Tolerance = 0.0001;
            ObjectID srcOID = new ObjectID();
            ObjectIDs mergeOIDs = new ObjectIDs();
            foreach (KeyValuePair<long, List<long>> de in dicMerge)
            {
                // The list is cleared for each group. The target OID is appended first, followed
                // by its fragments.
                mergeOIDs.RemoveAll();
                srcOID.Int64Val = de.Key;
                mergeOIDs.Append(srcOID);
                foreach (var item in de.Value)
                {
                    srcOID.Int64Val = item;
                    mergeOIDs.Append(srcOID);
                }

                //过成功融合后返回被删除的图斑OID
                ObjectIDs oDelOIDs = null;
                // Merge fills oDelOIDs with the OIDs it removed. Those OIDs are what
                // ExcuteUnionSame counts.
                OSPTopologyEditor.Merge(mergeOIDs, ref oDelOIDs);

                if (oDelOIDs != null)
                {
                    for (int j = 0, iNum = oDelOIDs.Count; j < iNum; j++)
                    {
                        lstUpdateOIDs.Add(oDelOIDs.GetItem(j).Int64Val);
                    }
                }
            }
            // The editor is closed and disposed only after every group has been processed.
            OSPTopologyEditor.Close();
            OSPTopologyEditor.Dispose();
            return true;
        }

        /// <summary>
        /// 获取记录内图斑
        /// </summary>
        /// <param name="sfClsReg"></param>
        /// <param name="lOID"></param>
        /// <param name="geoPoly"></param>
        /// <param name="rcd"></param>
        /// <returns></returns>
        public static bool GetUnionPolygon(SFeatureCls sfClsReg, long lOID, ref GeoPolygon geoPoly, ref Record rcd)
        {
            // OIDs of 0 or below are rejected, which matches UnionSameOne's use of 0 to mean no
            // target.
            if (sfClsReg == null || lOID <= 0)
            {
                DebugTool.yDebugStr("GetUnionPolygon入口参数无效...");
                return false;
            }

            bool bIsValid = false;
            IGeometry outGeom = null;
            MapGIS.GeoObjects.Info.GeomInfo oGeomInfo = null;
            // rcd is filled by Get. True is returned only when the geometry is a GeoPolygon. If
            // Get fails, geoPoly keeps whatever value the caller passed in.
            if (sfClsReg.Get(lOID, out outGeom, out rcd, out oGeomInfo))
            {
                if (outGeom is GeoPolygon)
                {
                    geoPoly = outGeom as GeoPolygon;
                    bIsValid = true;
                }
                else
                {
                    geoPoly = null;
                }
            }

            return bIsValid;
        }

        /// <summary>
        /// 面面相交情况  1：拉花或碎片  2：一个图斑作为另一个图斑的接边
        /// </summary>
        /// <param name="pPolygonSrc">源图斑</param>
        /// <param name="pPolygonDes">目标图斑</param>
        /// <param name="dTolerance">面面距离误差，即认为相邻多少误差以内（单位米）</param>
        /// <returns></returns>
        public static int CalRegRegPntOfIntersect(GeoPolygon pPolygonSrc, GeoPolygon pPolygonDes, double dTolerance)
        {
            // Returns 0 when an input is missing. Callers treat anything below 2 as not adjacent.
            if (pPolygonSrc == null || pPolygonDes == null)
            {
                return 0;
            }

            Dots3D[] pDots3Dsrc = null;
            Dots3D[] pDots3Ddes = null;

            int iLRingSrc = 0;
            int iLRingDst = 0;

            int iPntCntSrc = 0;
            int iPntCntDst = 0;
            int iPntCntRS = 0;
            int iPntCntRD = 0;

            long iLinkIDS = 0;
            long iLinkIDD = 0;
            long iPositionInDcotID = 0;

            Dot pCurrentDot = new Dot();
            Dot pPreDot = new Dot();

            Dots[] pDots2DSrc = null;
            Dots[] pDots2DDes = null;

            //图斑坐标去重
            DelOverlapCoordinate(ref pPolygonSrc);
            DelOverlapCoordinate(ref pPolygonDes);

            pDots3Dsrc = pPolygonSrc.Dots;
            pDots3Ddes = pPolygonDes.Dots;
            iLRingSrc = pDots3Dsrc.Length;
            iLRingDst = pDots3Ddes.Length;
            if (pDots3Dsrc == null || pDots3Ddes == null || iLRingSrc <= 0 || iLRingDst <= 0)
            {
                return 0;
            }

            //统计原图斑的节点数
            for (int i = 0; i < iLRingSrc; i++)
            {
                iPntCntSrc += pDots3Dsrc[i].Count;
            }

            //统计报告图斑的节点数
            for (int i = 0; i < iLRingDst; i++)
            {
                iPntCntDst += pDots3Ddes[i].Count;
            }


            iLinkIDS = 0;
            iLinkIDD = 0;
            iPositionInDcotID = 0;

            Dots3D pRingDotsSrc = null;

            int iPntCntSrcR = 0;
            pCurrentDot.X = 0.0;
            pCurrentDot.Y= 0.0;
            pPreDot.X = 0.0;
            pPreDot.Y = 0.0;

            // Each ring set is converted to 2D so that vertices of one polygon can be tested
            // against the other with IsDotInReg0.
            BaseGeometryOper.Convert3DTo2D(pDots3Ddes, ref pDots2DDes);
            BaseGeometryOper.Convert3DTo2D(pDots3Dsrc, ref pDots2DSrc);

            //统计源图斑在报告图斑内部的点数
            for (int i = 0; i < iLRingSrc; i++)
            {
                bool bFindLinkDot = false;
                pRingDotsSrc = pDots3Dsrc[i];
                iPntCntSrcR = pRingDotsSrc.Count;

                // The last vertex of each ring is never tested, because the loop stops at Count -
                // 1.
                for (int j = 0; j < iPntCntSrcR - 1; j++)
                {
                    pCurrentDot.X = pRingDotsSrc.GetItem(j).X;
                    pCurrentDot.Y = pRingDotsSrc.GetItem(j).Y;

                    if (j > 0)
                    {
                        pPreDot.X = pRingDotsSrc.GetItem(j - 1).X;
                        pPreDot.Y = pRingDotsSrc.GetItem(j - 1).Y;

                        // A vertex within dTolerance of its predecessor is skipped, so
                        // near-duplicate points are counted only once.
                        if (BaseGeometryOper.DistanceOf2Pnt(pPreDot, pCurrentDot) <= dTolerance)
                        {
                            continue;
                        }

                    }
                    iPositionInDcotID = BaseGeometryOper.IsDotInReg0(pCurrentDot, pDots2DDes, dTolerance);

                    if (iPositionInDcotID == 1)
                    {
                        // The counter is not reset per ring, so hits add up across rings. Scanning
                        // stops at 2 because only a count above 1 matters.
                        iLinkIDS++;

                        if (iLinkIDS > 1)
                        {
                            bFindLinkDot = true;
                            break;
                        }
                    }
                }

                if (bFindLinkDot)
                {
                    break;
                }
            }

            Dots3D pRingDotsDst = null;

            int iPntCntDesR = 0;
            pCurrentDot.X = 0.0;
            pCurrentDot.Y = 0.0;
            pPreDot.X = 0.0;
            pPreDot.Y = 0.0;

            //统计报告图斑在源图斑内部的点数
            for (int i = 0; i < iLRingDst; i++)
            {
                bool bFindLinkDot = false;
                pRingDotsDst = pDots3Ddes[i];
                iPntCntDesR = pRingDotsDst.Count;
                for (int j = 0; j < iPntCntDesR - 1; j++)
                {
                    pCurrentDot.X = pRingDotsDst.GetItem(j).X;
                    pCurrentDot.Y = pRingDotsDst.GetItem(j).Y;
                    if (j > 0)
                    {
                        pPreDot.X = pRingDotsDst.GetItem(j - 1).X;
                        pPreDot.Y = pRingDotsDst.GetItem(j - 1).Y;

                        if (BaseGeometryOper.DistanceOf2Pnt(pPreDot, pCurrentDot) <= dTolerance)
                        {
                            continue;
                        }

                    }
                    // This is the same test in reverse: destination vertices are checked against
                    // the source polygon.
                    iPositionInDcotID = BaseGeometryOper.IsDotInReg0(pCurrentDot, pDots2DSrc, dTolerance);
                    if (iPositionInDcotID == 1)
                    {
                        iLinkIDD++;
                        if (iLinkIDD > 1)
                        {
                            bFindLinkDot = true;
                            break;
                        }
                    }
                }

                if (bFindLinkDot)
                {
                    break;
                }
            }

            // Example: one source vertex and two destination vertices with code 1 give iLinkIDS 1
            // and iLinkIDD 2, so the result is 2. One hit on each side gives 1.
            if (iLinkIDS > 1 || iLinkIDD > 1)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        #region 其他方法
        /// <summary>
        /// 判断2个图斑的属性是否相等
        /// </summary>
        /// <param name="uRegRcd"></param>
        /// <param name="rRegRcd"></param>
        /// <param name="lstFldNo"></param>
        private bool isFldValueEqual(Record uRegRcd, Record rRegRcd, List<int> lstFldNo)
        {
            // Missing records or an empty index list count as equal, so the attribute check then
            // accepts any neighbour.
            if (uRegRcd == null || rRegRcd == null || lstFldNo == null || lstFldNo.Count <= 0)
            {
                return true;
            }
            string strUFld = "";
            string strRFld = "";

            bool bEqual = true;

            foreach (var item in lstFldNo)
            {
                strUFld = uRegRcd.GetFldToStr(item);
                strRFld = rRegRcd.GetFldToStr(item);
                // Values are compared as their string forms with the default culture-sensitive,
                // case-sensitive comparison, so "1.0" and "1" are unequal.
                if (string.Compare(strUFld, strRFld) != 0)
                {
                    bEqual = false;
                    break;
                }
            }

            return bEqual;
        }

        /// <summary>
        /// 去点 去重复的坐标
        /// </summary>
        /// <param name="geoPoly"></param>
        /// <returns></returns>
        private static void DelOverlapCoordinate(ref GeoPolygon geoPoly)
        {
            if (geoPoly == null)
            {
                return;
            }

            Dots3D[] pRings = geoPoly.Dots;
            double dTolerance = 0.0001;
            Dots3D pDots3D = null;
            int iPCnt = 0;

            for (int i = 0; i < pRings.Length; i++)
            {
                pDots3D = pRings[i];
                iPCnt = pDots3D.Count;

                // Rings with three or fewer points are left untouched.
                if (iPCnt <= 3)
                {
                    continue;
                }

                Dots3D pDots3DNoDupulic = new Dots3D();

                Dot3D pDot3DTemp = pDots3D.GetItem(0);
                pDots3DNoDupulic.Append(pDot3DTemp);

                for (int j = 1; j < iPCnt; j++)
                {
                    // Each point is compared with the previous original point, not the previous
                    // kept one. So (0,0), (0.00005,0), (0.0001,0) collapse to (0,0), because each
                    // step is under 0.0001 even though the total drift is not.
                    pDot3DTemp = pDots3D.GetItem(j - 1);
                    var thisPnt = pDots3D.GetItem(j);

                    if ((Math.Abs(pDot3DTemp.X - thisPnt.X) < dTolerance) && (Math.Abs(pDot3DTemp.Y - thisPnt.Y) < dTolerance))
                    {
                        continue;
                    }
                    pDots3DNoDupulic.Append(thisPnt);
                }


                pRings[i] = pDots3DNoDupulic;
            }

            // The rebuilt ring array is assigned back onto the polygon, replacing its rings in
            // place.
            geoPoly.Dots = pRings;

            return;
        }
        #endregion
    }
}
