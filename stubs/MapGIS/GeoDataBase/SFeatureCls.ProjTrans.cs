// Stand-in for MapGIS: projecting a feature class into another class.
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.GeoDataBase
{
    public partial class SFeatureCls
    {
        /// <summary>把全部要素投影到另一参照系，追加到 clsDes（属性按字段名、图形参数照旧）</summary>
        public bool ProjTrans(SRefData srefDes, SFeatureCls clsDes, ElpTransParam elpParam)
        {
            SRefData srefSrc = HasOpened ? m_db.SpatialRefMng.Get(SrID) : null;
            if (srefSrc == null || srefDes == null || clsDes == null || !clsDes.HasOpened)
            {
                return false;
            }
            clsDes.BeginBatch();
            RecordSet rs = Select(null);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                clsDes.Append(geom == null ? null : GeomUtil.Trans(geom, srefSrc, srefDes), rs.Att, rs.Info);
            }
            clsDes.EndBatch();
            return true;
        }
    }
}
