/*
 * Helpers for attribute control. GetWidth estimates a polygon's width from its area and perimeter
 * by treating it as a rectangle, and its oid overload first fetches the polygon from a feature
 * class. GetFrdbs returns "1", "0" or "" by comparing the prefixes of two unit codes together with
 * the ownership nature. GetXzqCode reads the first six characters of a region code from the "行政区"
 * layer and caches them in a static field. It also subscribes to AfterViewData so that the cache
 * is cleared when the viewed data changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 属性控制相关辅助工具类
    /// </summary>
    public class AttControlTool
    {
        /// <summary>
        /// 获取当前参照物对应的里面图斑的相交宽度
        /// </summary>
        /// <param name="sFeatureCls"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static double GetWidth(IVectorCls sFeatureCls, long oid)
        {
            // Object ids below 1 are treated as invalid and give width 0.
            if (sFeatureCls == null || oid < 1)
            {
                return 0;
            }

            var tGeometry = sFeatureCls.GetGeometry(oid);
            if (tGeometry == null)
            {
                return 0;
            }

            // Geometries that are not polygons give width 0.
            var tGeoPolygon = tGeometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
            if (tGeoPolygon == null)
            {
                return 0;
            }

            return GetWidth(tGeoPolygon);
        }

        /// <summary>
        /// 获取当前参照物对应的里面图斑的相交宽度
        /// </summary>
        /// <param name="geoPolygon"></param>
        /// <returns></returns>
        public static double GetWidth(MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon)
        {
            if (geoPolygon == null)
            {
                return 0;
            }

            // Rectangle model: sides a and b satisfy a + b = P/2 and a·b = A, so they are the
            // roots of x² − (P/2)x + A = 0. tmp1 and tmp2 are these two roots.
            var area = geoPolygon.CalArea();
            var dLength = geoPolygon.CalPerimeter();
            double dWidth = 0;
            double tmp1 = 0, tmp2 = 0;
            if (dLength != 0)
            {
                // Worked example for a 10×2 rectangle: P=24 and A=20, so the discriminant is 144 −
                // 80 = 64 and its square root is 8. That gives tmp1 = (12+8)/2 = 10 and tmp2 =
                // (12−8)/2 = 2, so the width is 2.
                if (dLength * dLength / 4 - 4 * area >= 0)
                {
                    tmp1 = (dLength / 2 + Math.Sqrt(dLength * dLength / 4 - 4 * area)) / 2;
                    tmp2 = (dLength / 2 - Math.Sqrt(dLength * dLength / 4 - 4 * area)) / 2;
                    // The smaller root, if positive, is taken as the width.
                    if (tmp1 < tmp2)
                    {
                        if (tmp1 > 0)
                        {
                            dWidth = tmp1;
                        }
                    }
                    else
                    {
                        if (tmp2 > 0)
                        {
                            dWidth = tmp2;
                        }
                    }
                }
                else
                {
                    // A negative discriminant means no rectangle has this area and perimeter, as
                    // with a round shape, so area/perimeter is used. For a unit circle that is
                    // π/2π = 0.5.
                    dWidth = area / dLength;
                }
            }

            // Rounded to one decimal place; a zero perimeter gives 0.
            return Math.Round(dWidth, 1);
        }

        /// <summary>
        /// 获取图斑是否含附带属性
        /// </summary>
        /// <param name="dic">编码对应的记录字段字典</param>
        /// <returns></returns>
        public static string GetFrdbs(Dictionary<string, object> dic)
        {
            if (dic == null)
            {
                return "";
            }
            // All three fields must be present as keys, otherwise the result is "".
            if (!dic.ContainsKey("座落单位代码") || !dic.ContainsKey("权属单位代码") || !dic.ContainsKey("权属性质"))
            {
                return "";
            }
            var strZldwdmVal = dic["座落单位代码"] == null ? "" : dic["座落单位代码"].ToString();
            var strQsdwdmVal = dic["权属单位代码"] == null ? "" : dic["权属单位代码"].ToString();
            var strQsxzVal = dic["权属性质"] == null ? "" : dic["权属性质"].ToString();
            if (string.IsNullOrWhiteSpace(strQsxzVal))
            {
                strQsxzVal = "";
            }
            string strRtnVal = "";

            // Both codes need at least 12 characters; otherwise the result stays "" rather than
            // "0".
            if (!string.IsNullOrWhiteSpace(strZldwdmVal) && strZldwdmVal.Length >= 12 && !string.IsNullOrWhiteSpace(strQsdwdmVal) && strQsdwdmVal.Length >= 12)
            {
                // Codes that differ in their first six characters always give "1".
                if (strZldwdmVal.Substring(0, 6) != strQsdwdmVal.Substring(0, 6))
                {
                    strRtnVal = "1";
                }
                else if (strZldwdmVal.Substring(0, 12) != strQsdwdmVal.Substring(0, 12) && (strQsxzVal.StartsWith("3") || strQsxzVal.StartsWith("4")))
                {
                    // Same first six but different first twelve gives "1" only when the ownership
                    // nature starts with 3 or 4. Example: 110101001001 vs 110101002001 with nature
                    // "30" gives "1", with "10" gives "0".
                    strRtnVal = "1";
                }
                else
                {
                    strRtnVal = "0";
                }
            }

            return strRtnVal;
        }

        /// <summary>
        /// 获取行政区编码
        /// </summary>
        /// <returns></returns>
        public static string GetXzqCode()
        {
            // The layer is read only while the cache is empty. If no code is found, nothing is
            // stored and the next call queries again.
            if (string.IsNullOrWhiteSpace(m_strXzqCode))
            {
                //数据切换时，及时清空
                Bridador.BaseDC.BridadorDocOperator.AfterViewData -= BridadorDocOperator_AfterViewData;
                Bridador.BaseDC.BridadorDocOperator.AfterViewData += BridadorDocOperator_AfterViewData;

                var tFeatureCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
                if (tFeatureCls != null && tFeatureCls.Count > 0)
                {
                    MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
                    queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ForwardOnly | SetCursorType.Records;
                    var tRecordSet = tFeatureCls.Select(queryDef);
                    if (tRecordSet != null)
                    {
                        tRecordSet.MoveFirst();
                        // Stops at the first record whose code is longer than six characters;
                        // codes of six or fewer are skipped.
                        for (; !tRecordSet.IsBOF && !tRecordSet.IsEOF; tRecordSet.MoveNext())
                        {
                            var rd = tRecordSet.Att;
                            var xzqdm = rd.GetFldToStr("行政区代码");
                            if (xzqdm != null && xzqdm.Length > 6)
                            {
                                m_strXzqCode = xzqdm.Substring(0, 6);
                                break;
                            }
                        }
                        // The record set is detached and disposed whether or not a code was found.
                        tRecordSet.Detach();
                        tRecordSet.Dispose();
                    }
                    queryDef.Dispose();
                }
            }
            return m_strXzqCode;
        }

        /// <summary>
        /// Clearing the code makes the next GetXzqCode call read it again for the new data.
        /// </summary>
        private static void BridadorDocOperator_AfterViewData(Bridador.BaseDC.ViewDataInfo viewDataInfo)
        {
            m_strXzqCode = "";
        }

        private static string m_strXzqCode = "";
    }

}
