/*
 * Plain data holders for building regions from two lines: OverlapRegInfo describes one piece where
 * the new region overlaps an original patch or blank space, and RegEntityObj holds a region ready
 * to be written.
 */
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace Bridador.Survey
{
    /// <summary>
    /// 双线构面时新区与一个原图斑(或空白处)的相交块
    /// </summary>
    public class OverlapRegInfo
    {
        /// <summary>相交块</summary>
        public GeoPolygon poly = null;

        /// <summary>面积(保留2位)</summary>
        public double dArea = 0;

        /// <summary>原图斑OID，0 为空白处</summary>
        public long lOidOrg = 0;

        /// <summary>沿线顺序，-1 为未排到</summary>
        public int index = -1;

        /// <summary>是否以新区覆盖</summary>
        public bool bCover = true;

        /// <summary>
        /// The New fields hold the new region's DLBM, DLMC and XXTBKD values; the Org fields below
        /// hold those of the original patch.
        /// </summary>
        public string strDLBMNew = null;
        public string strDLMCNew = null;
        public double dXXTBKDNew = 0;

        public string strDLBMOrg = null;
        public string strDLMCOrg = null;
        public double dXXTBKDOrg = 0;
    }

    /// <summary>
    /// 待写入的区：几何、属性与图形参数
    /// </summary>
    public class RegEntityObj
    {
        public GeoPolygon poly = null;
        public Record rcd = null;
        public GeomInfo info = null;
    }
}
