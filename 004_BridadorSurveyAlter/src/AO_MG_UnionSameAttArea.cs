/*
 * Sums area attribute values of the current 地类图斑 parcels into the merged features of the context's
 * temporary class. Oper reads comma-separated area field names, defaulting to 图斑面积. It needs
 * TmpSFCls to already hold merged features, such as the dissolve output of AO_MG_UnionSameAtt.
 * OverlapUnionArea intersects CurSFCls with TmpSFCls in a temporary database and builds a total
 * for each area field per merged feature ID. Oper then writes those totals into TmpSFCls in one
 * batch under an update cursor.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseOper;
    using MapGIS.Analysis.SpatialAnalysis;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects;
    using MapGIS.GeoObjects.Att;
    using MapGIS.GeoObjects.Geometry;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Recomputes area fields of merged parcels as the sum of the source parcels' areas that
    /// lie mostly within each merged feature.
    /// </summary>
    public class AO_MG_UnionSameAttArea : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            string dicExpression = "";
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out dicExpression);
            if (string.IsNullOrWhiteSpace(dicExpression))
            {
                dicExpression = "图斑面积";
            }
            if (base.mg_contextObj == null)
            {
                base.strErrorContent = "取变更上下文信息失败!";
                return false;
            }
            MG_LayerInfo layerInfo = base.mg_contextObj.GetLayerInfo("地类图斑");
            if ((layerInfo == null) || (layerInfo.TmpSFCls == null))
            {
                base.strErrorContent = "取地类图斑变更信息失败";
                return false;
            }
            if (layerInfo.TmpSFCls.Count == 0)
            {
                base.strErrorContent = "取地类图斑变更信息失败";
                return false;
            }
            List<string> strAreaFlds = new List<string>();
            // Names are split on ',' only and are not trimmed, so each must match a field name
            // exactly. With "图斑面积, X", the lookup is for " X" with its leading space.
            string[] strArray = dicExpression.Split(new char[] { ',' });
            if ((strArray == null) || (strArray.Length == 0))
            {
                base.strErrorContent = "获取要累计的面积字段失败";
                return false;
            }
            foreach (string str2 in strArray)
            {
                strAreaFlds.Add(str2);
            }
            // Example: merged feature 7 holds all of parcel A (图斑面积 120.5) and 70% of parcel B
            // (80), and touches parcel C with a 5% sliver. The result is {7: {图斑面积: 200.5}}. B
            // counts at its full attribute value, not the 56 that lies inside 7, and C adds
            // nothing.
            Dictionary<long, Dictionary<string, double>> overlapUnionArea = this.OverlapUnionArea(layerInfo.TmpSFCls, layerInfo.CurSFCls, strAreaFlds);
            if ((overlapUnionArea == null) || (overlapUnionArea.Count == 0))
            {
                base.strErrorContent = "合并图元失败:获取合并前图斑面积失败";
                return false;
            }
            bool flag = false;
            QueryDef qDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            RecordSet set = layerInfo.TmpSFCls.Select(qDef);
            if ((set == null) || (set.Count == 0))
            {
                flag = false;
            }
            else
            {
                layerInfo.TmpSFCls.BeginBatch(BatchType.EditString);
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    long currentID = set.CurrentID;
                    // Merged features with no entry keep their existing area values.
                    if (overlapUnionArea.ContainsKey(currentID))
                    {
                        Record att = set.Att;
                        if (att != null)
                        {
                            Dictionary<string, double> dictionary2 = overlapUnionArea[currentID];
                            if ((dictionary2 != null) && (dictionary2.Count > 0))
                            {
                                foreach (string str3 in dictionary2.Keys)
                                {
                                    double num2 = dictionary2[str3];
                                    att.SetFldFromStr(str3, num2.ToString());
                                }
                                layerInfo.TmpSFCls.UpdateAtt(currentID, att);
                            }
                        }
                    }
                    set.MoveNext();
                }
                flag = layerInfo.TmpSFCls.EndBatch();
                DebugTool.yDebugStrTime("更新面积字段值完毕");
            }
            qDef.Dispose();
            if (set != null)
            {
                set.Detach();
                set.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Returns null when either class is empty or the overlay cannot be built or read;
        /// otherwise it returns a map keyed by merged feature ID. The overlay uses sfclsSrcTemp as
        /// the base layer with base-layer attributes only, so each intersection record carries the
        /// source parcel's own attribute values. The code reads GIS_FID_Class1 as the source ID and
        /// GIS_FID_Class2 as the merged feature ID.
        /// </summary>
        private Dictionary<long, Dictionary<string, double>> OverlapUnionArea(SFeatureCls sfclsDltbTemp, SFeatureCls sfclsSrcTemp, List<string> strAreaFlds)
        {
            if (((sfclsDltbTemp == null) || (sfclsDltbTemp.Count == 0)) || ((sfclsSrcTemp == null) || (sfclsSrcTemp.Count == 0)))
            {
                return null;
            }
            // An empty field list falls back to 图斑面积, the same default that Oper uses.
            if ((strAreaFlds == null) || (strAreaFlds.Count == 0))
            {
                List<string> list = new List<string> { 
                    "图斑面积"
                 };
                strAreaFlds = list;
            }
            Dictionary<long, Dictionary<string, double>> dictionary = null;
            SpatialAnalysis analysis = new SpatialAnalysis();
            SPOverlayOption option = new SPOverlayOption {
                AttOptType = OverlayAttOptType.BaseLayerOnly,
                OverlayType = OverlayType.Intersect
            };
            DataBase base2 = DataBase.OpenTempDB();
            SFeatureCls cls = new SFeatureCls(base2);
            // The result class gets a fresh GUID name on each call, so repeated runs in the
            // temporary database get distinct names. A Create result of zero or less means
            // failure.
            if (cls.Create(Guid.NewGuid().ToString(), GeomType.GeoPolygon, 0, 0, null) <= 0)
            {
                return dictionary;
            }
            if (!analysis.SP_OverLay(sfclsSrcTemp, sfclsDltbTemp, cls, option) || ((cls == null) || (cls.Count <= 0)))
            {
                return dictionary;
            }
            QueryDef qDef = new QueryDef {
                CursorType = SetCursorType.ReadOnlyCursor
            };
            RecordSet set = cls.Select(qDef);
            if (set == null)
            {
                return dictionary;
            }
            if (set.Count == 0)
            {
                return dictionary;
            }
            dictionary = new Dictionary<long, Dictionary<string, double>>();
            string str = "GIS_FID_Class2";
            set.MoveFirst();
            while ((!set.IsBOF && !set.IsEOF) && (set.Att != null))
            {
                Record att = set.Att;
                object obj2 = att.get_FldVal(str);
                long result = -1L;
                // A record is skipped when its merged ID is missing, is not a whole number, or is
                // below 1.
                if ((obj2 != null) && long.TryParse(obj2.ToString(), out result) && (result >= 1L))
                {
                    Dictionary<string, double> dictionary2 = null;
                    if (dictionary.ContainsKey(result))
                    {
                        dictionary2 = dictionary[result];
                        if (dictionary2 == null)
                        {
                            dictionary2 = new Dictionary<string, double>();
                        }
                    }
                    else
                    {
                        dictionary2 = new Dictionary<string, double>();
                    }
                    // A source parcel counts only toward the merged feature that holds more than half
                    // of it, so a tolerance sliver or the smaller part of a parcel split across two
                    // merged features adds nothing.
                    IGeometry geoSrc = sfclsSrcTemp.GetGeometry(Convert.ToInt64(att.get_FldVal("GIS_FID_Class1")));
                    bool bMost = (geoSrc == null) || (set.Geometry.CalArea() * 2.0 > geoSrc.CalArea());
                    foreach (string str2 in strAreaFlds)
                    {
                        double num2 = 0.0;
                        object obj3 = att.get_FldVal(str2);
                        if ((obj3 != null) && bMost)
                        {
                            // An unparsable value leaves num2 at 0 and a negative one is clamped
                            // to 0, so neither adds anything to the sum.
                            double.TryParse(obj3.ToString(), out num2);
                            if (num2 < 0.0)
                            {
                                num2 = 0.0;
                            }
                            if (dictionary2.ContainsKey(str2))
                            {
                                // Each source parcel's full area is added once, to the merged
                                // feature that holds most of it.
                                dictionary2[str2] += num2;
                            }
                            else
                            {
                                dictionary2.Add(str2, num2);
                            }
                        }
                    }
                    // When a new merged ID is touched only by a sliver, dictionary2 stays empty,
                    // so that merged feature gets no entry.
                    if (dictionary2.Count > 0)
                    {
                        if (!dictionary.ContainsKey(result))
                        {
                            dictionary.Add(result, dictionary2);
                        }
                        else
                        {
                            dictionary[result] = dictionary2;
                        }
                    }
                }
                set.MoveNext();
            }
            qDef.Dispose();
            if (set != null)
            {
                set.Detach();
                set.Dispose();
            }
            option.Dispose();
            analysis.Dispose();
            DataBase.FreeTempDB(base2);
            return dictionary;
        }
    }
}
