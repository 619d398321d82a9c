/*
 * Converts between geometries and WKT text. A missing geometry becomes an empty string, and blank
 * or unparseable text becomes null instead of raising an error.
 */
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyMobile
{
    /// <summary>
    /// 几何与WKT文本的互转（调查成果导出为db、由db导入时按程序集名反射调用）
    /// </summary>
    public class WKTFormat
    {
        /// <summary>
        /// 几何转WKT；几何为空时为空串
        /// </summary>
        public static string Encode_(IGeometry geom)
        {
            return geom == null ? "" : geom.ToWkt();
        }

        /// <summary>
        /// WKT转几何；文本为空或不可解析时为null
        /// </summary>
        public static IGeometry Parse_(string strWKT)
        {
            if (string.IsNullOrWhiteSpace(strWKT))
            {
                return null;
            }
            // A parse error of any kind ends as null, the same result as blank input.
            try
            {
                return GeomUtil.FromWkt(strWKT);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
