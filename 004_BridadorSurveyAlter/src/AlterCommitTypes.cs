/*
 * Small data holders: a cached temporary-layer feature (OID, geometry and attributes), a field's
 * number and type in the temporary layer, and a code–name pair.
 */
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 缓存的临时层图元：OID、图形与属性
    /// </summary>
    public class GeometryCache
    {
        public long oid;
        public IGeometry geom;
        public Record record;
    }

    /// <summary>
    /// 临时层中对应字段的序号与类型
    /// </summary>
    public class FieldNoType
    {
        public int fieldNo;
        public FieldType fieldType;
    }

    /// <summary>
    /// 代码与名称
    /// </summary>
    public struct sutCodeName
    {
        public string strCode;
        public string strName;
    }
}
