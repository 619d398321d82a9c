/*
 * Groups objects by the normalized values of chosen attribute fields. It also finds sets of
 * same-valued polygons that touch along a shared edge, which are candidates for merging. Both rely
 * on AttKey, which joins field values with | after NormVal treats null, empty and zero alike.
 * Group loads keys for the filtered records, joins neighbours with a union-find over object IDs,
 * and keeps components of at least two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.MGBaseSurvey;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 按属性分组、找需合并的相邻区
    /// </summary>
    public class PolyState
    {
        /// <summary>
        /// 按字段值分组：键为各字段值以|相连
        /// </summary>
        public static Dictionary<string, List<long>> StateSameAttOids(IVectorCls cls, string[] arrFld, string strWhere)
        {
            Dictionary<string, List<long>> dic = new Dictionary<string, List<long>>();
            if (cls == null || arrFld == null || arrFld.Length == 0)
            {
                return dic;
            }
            // The callback returns false because it only reads; each object ID is appended to its
            // key's list in read order.
            SurveyAttOper.ForEach(cls, strWhere, (oid, rcd) =>
            {
                string strKey = AttKey(rcd, arrFld);
                List<long> lst;
                if (!dic.TryGetValue(strKey, out lst))
                {
                    lst = new List<long>();
                    dic.Add(strKey, lst);
                }
                lst.Add(oid);
                return false;
            });
            return dic;
        }

        /// <summary>
        /// 满足条件、字段值相同且有公共边的区连成组，返回两个以上的组(字段以|分隔)
        /// </summary>
        public static List<List<long>> StateNeedUnionOids(SFeatureCls sfcls, string strFlds, string strWhere)
        {
            return Group(sfcls, strFlds, strWhere, null);
        }

        /// <summary>
        /// 同上，只返回含给定对象的组
        /// </summary>
        public static List<List<long>> StateNeedUnionOids(SFeatureCls sfcls, string strFlds, List<long> lstOid)
        {
            return Group(sfcls, strFlds, null, lstOid);
        }

        private static string AttKey(Record rcd, string[] arrFld)
        {
            // A field missing from the record contributes an empty value; for example, fields A,B
            // with values "011" and 0 give the key "011|".
            return string.Join("|", arrFld.Select(f => NormVal(rcd.Fields.FindField(f) < 0 ? null : rcd.GetFldValByName(f))));
        }

        /// <summary>
        /// 空串、空值、0 视为同值
        /// </summary>
        private static string NormVal(object obj)
        {
            // Null, DBNull, blank, "0" and "0.00" all become "", while "011" stays "011" because
            // it parses as 11, not zero.
            string str = obj == null || obj == DBNull.Value ? "" : obj.ToString().Trim();
            double d;
            return double.TryParse(str, out d) && d == 0 ? "" : str;
        }

        private static List<List<long>> Group(SFeatureCls sfcls, string strFlds, string strWhere, List<long> lstOid)
        {
            List<List<long>> lstOut = new List<List<long>>();
            if (sfcls == null || string.IsNullOrEmpty(strFlds))
            {
                return lstOut;
            }
            // Field names may be separated by | or by commas; empty entries are dropped.
            string[] arrFld = strFlds.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<long, string> dicKey = new Dictionary<long, string>();
            SurveyAttOper.ForEach(sfcls, strWhere, (oid, rcd) =>
            {
                dicKey[oid] = AttKey(rcd, arrFld);
                return false;
            });
            // Every loaded object starts as its own root in the union-find.
            Dictionary<long, long> dicParent = dicKey.Keys.ToDictionary(k => k, k => k);
            Func<long, long> find = null;
            // Recursive find with path compression: each visited node is repointed to its root.
            find = x => dicParent[x] == x ? x : (dicParent[x] = find(dicParent[x]));
            foreach (long lOid in dicKey.Keys)
            {
                GeoPolygon poly = sfcls.GetGeometry(lOid) as GeoPolygon;
                if (poly == null)
                {
                    continue;
                }
                QueryDef def = new QueryDef();
                // Neighbours are queried with the same where clause, and the key check below also
                // drops anything outside the loaded set.
                def.Filter = strWhere;
                def.SetSpatial(poly, SpaQueryMode.Intersect);
                RecordSet rs = sfcls.Select(def);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    long lOther = rs.CurrentID;
                    if (lOther == lOid || !dicKey.ContainsKey(lOther) || dicKey[lOther] != dicKey[lOid])
                    {
                        continue;
                    }
                    if (CommonOprClass.HasCommonEdgeBetweenTwoGeopolygons(poly, rs.Geometry as GeoPolygon))
                    {
                        // Roots are linked rather than the two nodes themselves, so whole
                        // components join.
                        dicParent[find(lOther)] = find(lOid);
                    }
                }
                rs.Close();
            }
            // Components are collected by root and their members sorted by object ID. Single
            // objects are dropped, and when lstOid is given, a component is kept only if it
            // contains one of those IDs.
            foreach (IGrouping<long, long> grp in dicKey.Keys.GroupBy(k => find(k)))
            {
                List<long> lst = grp.OrderBy(k => k).ToList();
                if (lst.Count >= 2 && (lstOid == null || lst.Any(k => lstOid.Contains(k))))
                {
                    lstOut.Add(lst);
                }
            }
            return lstOut;
        }
    }
}
