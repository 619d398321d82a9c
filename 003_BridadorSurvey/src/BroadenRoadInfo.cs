/*
 * Plain data holder that pairs a 64-bit record OID with a double broaden radius; the class has no
 * behaviour of its own.
 */
using System;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GISControl;

namespace Bridador.Survey
{
    public class BroadenRoadInfo
    {
        /// <summary>
        /// 记录OID
        /// </summary>
        public Int64 OID { get; set; }
        public double BroadenRadius { get; set; }
    }
}
