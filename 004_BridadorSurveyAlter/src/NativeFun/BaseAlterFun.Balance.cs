/*
 * Adjusts an area field of region features so each group's areas add up to a control total. The
 * two public entry points take a native class handle and run the same Balance routine. Balance
 * computes every region's ellipsoid area in the requested unit and groups regions by a grouping
 * field. It sets the control total to the group's existing field values, counting pieces cut from
 * the same original feature only once. AlterCommonOper.BalanceArea then distributes the
 * difference, and the adjusted values are written back. With bSel only the features selected in
 * the current map are considered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter.NativeFun
{
    public static partial class BaseAlterFun
    {
        /// <summary>
        /// 西安80坐标系的类：按椭球面积调平面积字段（见 Balance）
        /// </summary>
        public static long BalanceEllipseArea(IntPtr ipFCDltb, string strFldName, string strGrpFldName, string strUnit, bool bSel)
        {
            // HandleTable.Get maps the handle to its managed object; anything that is not an
            // SFeatureCls becomes null, and Balance returns 0.
            return Balance(HandleTable.Get(ipFCDltb) as SFeatureCls, strFldName, strGrpFldName, strUnit, bSel);
        }

        /// <summary>
        /// 中国2000坐标系的类：按椭球面积调平面积字段（见 Balance）
        /// </summary>
        public static long Balance2000EllipseAreaN(IntPtr ipFCDltb, string strFldName, string strGrpFldName, string strUnit, bool bSel)
        {
            // Same routine as BalanceEllipseArea.
            return Balance(HandleTable.Get(ipFCDltb) as SFeatureCls, strFldName, strGrpFldName, strUnit, bSel);
        }

        /// <summary>
        /// 面积调平：区按分组字段分组，组的控制面积为组内面积字段之和（同一原图元即OLDOID相同的各块带同一原面积时只计一次），
        /// 组内各区按椭球面积（类的空间参照的椭球，单位 KM/千米、MU/亩、HM/公顷，其余平方米）分得控制面积，
        /// 差值按0.01逐块调到大块上（AlterCommonOper.BalanceArea）；分组值为空的区直接写椭球面积，控制面积为0的组不动。
        /// bSel为true时只调当前地图中选中的该类图元。返回写了面积的区个数
        /// </summary>
        private static long Balance(SFeatureCls sfcls, string strFldName, string strGrpFldName, string strUnit, bool bSel)
        {
            // A missing class or area field means nothing is written and the count is 0.
            if (sfcls == null || string.IsNullOrEmpty(strFldName) || sfcls.Fields.FindField(strFldName) < 0)
            {
                return 0;
            }
            // Without a usable grouping field all regions fall into the blank group and just get
            // their ellipsoid areas written.
            bool bGrp = !string.IsNullOrEmpty(strGrpFldName) && sfcls.Fields.FindField(strGrpFldName) >= 0;
            // With bSel the set may be empty (no map, nothing selected), and then no feature
            // passes the filter.
            HashSet<long> setSel = bSel ? SelectedIDs(sfcls) : null;
            double dUnit = UnitFactor(strUnit);
            Dictionary<string, List<long>> dicGrp = new Dictionary<string, List<long>>();
            Dictionary<long, double> dicArea = new Dictionary<long, double>();
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                long lOid = rs.CurrentID;
                // Only single GeoPolygon geometries are handled; other geometry types are skipped.
                if (!(rs.Geometry is GeoPolygon) || (setSel != null && !setSel.Contains(lOid)))
                {
                    continue;
                }
                // The area is converted to the unit, then rounded to 2 decimals. For example,
                // 6666.67 m² × 0.0015 gives 10.000005 mu, stored as 10.00.
                dicArea[lOid] = Math.Round(BaseGisFun.bridadorAreaCalcEllipseArea(sfcls, lOid) * dUnit, 2);
                // A null group value is treated as blank, the same as no grouping.
                string strKey = bGrp ? rs.Att.GetFldToStr(strGrpFldName) ?? "" : "";
                if (!dicGrp.ContainsKey(strKey))
                {
                    dicGrp[strKey] = new List<long>();
                }
                dicGrp[strKey].Add(lOid);
            }
            long nCount = 0;
            foreach (KeyValuePair<string, List<long>> g in dicGrp)
            {
                List<double> lstArea = g.Value.Select(l => dicArea[l]).ToList();
                // Blank-key groups skip balancing and go straight to writing their ellipsoid
                // areas.
                if (g.Key.Trim().Length > 0)
                {
                    // 同一原图元（OLDOID）切出的各块带同一原面积，只计一次
                    double dCtrl = g.Value.Select(l =>
                    {
                        Record rcd = sfcls.GetAtt(l);
                        string strOld = rcd.GetFldToStr(FN_COMM_MG.strOldOID) ?? "";
                        // A null field value counts as 0.
                        return new KeyValuePair<string, double>(strOld.Length > 0 ? strOld : "#" + l, Math.Round(Convert.ToDouble(rcd.GetFldValByName(strFldName) ?? 0.0), 2));
                    }).Distinct().Sum(p => p.Value);
                    // A group whose control total is about zero, or for which BalanceArea returns
                    // 0, is left unwritten.
                    if (Math.Abs(dCtrl) < 1e-7 || AlterCommonOper.BalanceArea(ref lstArea, dCtrl) == 0)
                    {
                        continue;
                    }
                }
                // The values in lstArea line up with g.Value by index; each is rounded again
                // before writing, and every written record is counted.
                for (int i = 0; i < g.Value.Count; i++)
                {
                    Record rcd = sfcls.GetAtt(g.Value[i]);
                    rcd.SetFldValByName(strFldName, Math.Round(lstArea[i], 2));
                    sfcls.UpdateAtt(g.Value[i], rcd);
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// 面积单位：平方米到该单位的系数
        /// </summary>
        private static double UnitFactor(string strUnit)
        {
            // The unit name is trimmed and compared case-insensitively; an empty or unknown unit
            // means square metres (factor 1).
            switch ((strUnit ?? "").Trim().ToUpperInvariant())
            {
                case "KM":
                case "千米":
                case "平方千米":
                    return 0.000001;
                case "MU":
                case "亩":
                    // For example, 1 m² becomes 0.0015 mu.
                    return 0.0015;
                case "HM":
                case "公顷":
                    return 0.0001;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// 当前地图的选择集中属于该类的图元
        /// </summary>
        private static HashSet<long> SelectedIDs(SFeatureCls sfcls)
        {
            HashSet<long> setID = new HashSet<long>();
            Map map = BaseGlobalOper.bridadorGetCurMap();
            // Without a current map the set is empty; with bSel this means no feature is
            // processed.
            if (map == null)
            {
                return setID;
            }
            foreach (SelectSetItem item in map.GetSelectSet().Get())
            {
                // Selection items whose layer is null or whose data is not a ClsStore are ignored.
                ClsStore cls = item.Layer == null ? null : item.Layer.GetData() as ClsStore;
                // A class matches either by reference or by URL, so the same class reached through
                // another layer object still counts.
                if (cls != null && (cls == sfcls || cls.URL == sfcls.URL))
                {
                    // The set union removes duplicate OIDs selected through several layers.
                    setID.UnionWith(item.IDList);
                }
            }
            return setID;
        }
    }
}
