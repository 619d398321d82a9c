/*
 * Runs one MapGIS spatial query on the target class for each feature of the query class, then
 * merges the OIDs that were hit.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 类与类之间的空间查询
    /// </summary>
    public class SpecialQuery
    {
        /// <summary>
        /// 目标类中与查询类任一图元满足空间关系的图元 OID(去重、升序)
        /// </summary>
        public static List<long> Query(SFeatureCls sfclsQuery, SFeatureCls sfclsTarget, SpaQueryMode mode)
        {
            SortedSet<long> setOid = new SortedSet<long>();
            if (sfclsQuery == null || sfclsTarget == null)
            {
                // A null class on either side gives an empty list.
                return new List<long>();
            }
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfclsQuery, ""))
            {
                QueryDef qd = new QueryDef();
                qd.SetSpatial(sfclsQuery.GetGeometry(lOid), mode);
                RecordSet rs = sfclsTarget.Select(qd);
                if (rs == null)
                {
                    // A null record set counts as no hits for that feature.
                    continue;
                }
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    // The SortedSet drops OIDs hit by several query features and keeps them in
                    // ascending order.
                    setOid.Add(rs.CurrentID);
                }
                rs.Dispose();
            }
            return new List<long>(setOid);
        }
    }
}
