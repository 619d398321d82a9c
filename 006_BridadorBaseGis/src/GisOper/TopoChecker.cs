/*
 * ClipType names how a cutting region treats overlap with existing inner regions. SelfCrossCheck
 * converts every geometry of a feature class to NTS through WKT. It flags each line that is not
 * simple, and each pair whose shared part is linear. The flagged OIDs are returned through the out
 * parameter.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.IO;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Bridador.GisOper
{
    /// <summary>
    /// 裁切区与已有内部区相交时的处理方式
    /// </summary>
    public enum ClipType
    {
        /// <summary>未定</summary>
        None = 0,
        /// <summary>相交部分归裁切区自身</summary>
        Self,
        /// <summary>相交部分归已有区</summary>
        Other
    }

    /// <summary>
    /// 拓扑检查
    /// </summary>
    public class TopoChecker
    {
        /// <summary>
        /// 线的自相交与重叠检查：自身不简单(自交)或与另一条线有重叠段的线，其OID放入oids；有错返回false
        /// </summary>
        public bool SelfCrossCheck(SFeatureCls sfcls, out ObjectIDs oids)
        {
            // oids is always non-null; a null class is reported as having no errors.
            oids = new ObjectIDs();
            if (sfcls == null)
            {
                return true;
            }
            WKTReader reader = new WKTReader();
            List<KeyValuePair<long, NtsGeometry>> lstGeom = new List<KeyValuePair<long, NtsGeometry>>();
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                if (geom != null)
                {
                    // Records without geometry are skipped and never checked.
                    lstGeom.Add(new KeyValuePair<long, NtsGeometry>(rs.CurrentID, reader.Read(geom.ToWkt())));
                }
            }
            HashSet<long> setErr = new HashSet<long>();
            for (int i = 0; i < lstGeom.Count; i++)
            {
                NtsGeometry g = lstGeom[i].Value;
                // A line that crosses or touches itself in its interior is not simple and is
                // flagged alone.
                if (!g.IsSimple)
                {
                    setErr.Add(lstGeom[i].Key);
                }
                for (int j = i + 1; j < lstGeom.Count; j++)
                {
                    NtsGeometry g2 = lstGeom[j].Value;
                    // The bounding-box test is a cheap filter, so the costly Intersection runs
                    // only for boxes that meet. A result of dimension Curve means the two lines
                    // share a segment; a crossing at a single point has dimension Point and is not
                    // flagged. Every pair is compared, so the work grows with the square of the
                    // count.
                    if (g.EnvelopeInternal.Intersects(g2.EnvelopeInternal) && g.Intersection(g2).Dimension == NetTopologySuite.Geometries.Dimension.Curve)
                    {
                        setErr.Add(lstGeom[i].Key);
                        setErr.Add(lstGeom[j].Key);
                    }
                }
            }
            // The set stores each OID once, even when a line is part of several overlaps.
            foreach (long lOid in setErr)
            {
                oids.Append(lOid);
            }
            return setErr.Count == 0;
        }
    }
}
