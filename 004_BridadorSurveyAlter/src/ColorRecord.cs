/*
 * Holds one layer's colouring settings: name, key field, feature class and two colour numbers read
 * from Flag.ini.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 专门用来存储颜色信息
    /// </summary>
    public class ColorRecord
    {
        public string strLayerName;
        /// <summary>
        /// -1 means no colour was configured; only values of 0 or more are applied.
        /// </summary>
        public int RegistedColorID = -1;
        public int UnRegisteColorID = -1;
        public string strKeyFld;

        public MapGIS.GeoDataBase.SFeatureCls Sfcls;

        public ColorRecord(){ }
    }
}
