using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyMobile
{
    /// <summary>
    /// 几何与WKT文本的互转（导出、导入Db时由文件名反射调用）
    /// </summary>
    public static class WKTFormat
    {
        /// <summary>
        /// 几何转为WKT，几何为空时返回空串
        /// </summary>
        public static string Encode_(IGeometry geom)
        {
            return geom == null ? "" : geom.ToWkt();
        }

        /// <summary>
        /// WKT转为几何，文本为空时返回null
        /// </summary>
        public static IGeometry Parse_(string strWKT)
        {
            return GeomUtil.FromWkt(strWKT);
        }
    }
}
