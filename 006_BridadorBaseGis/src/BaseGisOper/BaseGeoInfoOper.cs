/*
 * Sets the graphic info of the listed features, or of all features when the list is null, to one
 * GeomInfo, keeping each feature's geometry and attributes.
 */
using System.Collections.Generic;
using Bridador.BaseDC;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Info;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 图元图形参数操作
    /// </summary>
    public class BaseGeoInfoOper
    {
        /// <summary>
        /// 把图元(lstOid 为空时全部图元)的图形参数改为 info；返回修改个数
        /// </summary>
        public static int UpdateGeomInfo(SFeatureCls sfcls, List<long> lstOid, GeomInfo info, RegInfoOperType type)
        {
            if (sfcls == null || info == null)
            {
                return 0;
            }
            int iCount = 0;
            foreach (long lOid in lstOid ?? BaseClsOper.bridadorGetOidsByExp(sfcls, ""))
            {
                // Each feature receives its own clone of info; only updates that succeed are
                // counted.
                if (sfcls.Update(lOid, sfcls.GetGeometry(lOid), sfcls.GetAtt(lOid), info.Clone()))
                {
                    iCount++;
                }
            }
            return iCount;
        }
    }
}
