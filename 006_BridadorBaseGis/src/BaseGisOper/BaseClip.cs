/*
 * Compares two spatial references field by field ahead of clipping.
 */
using MapGIS.GeoObjects.SpatialRef;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 裁剪前的空间参照比较
    /// </summary>
    public class BaseClip
    {
        /// <summary>
        /// 两空间参照是否相同(投影、椭球、中央经线、带号与偏移一致)；都为空视为相同
        /// </summary>
        public static bool isSameSRef(SRefData sref1, SRefData sref2)
        {
            if (sref1 == null || sref2 == null)
            {
                // Exactly one null gives false; two nulls give true.
                return sref1 == sref2;
            }
            // Null projection names count as empty; every other property must be exactly equal.
            return string.Equals(sref1.ProjName ?? "", sref2.ProjName ?? "") && sref1.Spheroid == sref2.Spheroid
                && sref1.Lon == sref2.Lon && sref1.Zone == sref2.Zone && sref1.ZoneType == sref2.ZoneType
                && sref1.X == sref2.X && sref1.Y == sref2.Y;
        }
    }
}
