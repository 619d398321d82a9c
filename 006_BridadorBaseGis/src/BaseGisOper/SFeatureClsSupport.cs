/*
 * Tells whether a MapGIS geometry type is the point, line or region type, each test comparing with
 * exactly one GeomType value.
 */
using MapGIS.GeoObjects;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 要素类几何类型判断
    /// </summary>
    public class SFeatureClsSupport
    {
        public static bool IsPointClass(GeomType type)
        {
            return type == GeomType.Pnt;
        }

        public static bool IsLineClass(GeomType type)
        {
            return type == GeomType.Lin;
        }

        public static bool IsAreaClass(GeomType type)
        {
            return type == GeomType.Reg;
        }
    }
}
