/*
 * Holds a GeoPolygon, a Record and a GeomInfo together as one object, each read and set by callers
 * without any checks.
 */
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;

namespace Bridador.Survey
{
    public class EntityInfo
    {
        public GeoPolygon geomPoly
        {
            get;
            set;
        }
        public Record rcd
        {
            get;
            set;
        }
        public GeomInfo info
        {
            get;
            set;
        }
    }
}
