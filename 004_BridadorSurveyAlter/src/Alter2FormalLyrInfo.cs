/*
 * Holds, for one map layer, its change and formal vector classes and the lists of OIDs to delete
 * from each and to append. The lists start empty and the classes start null.
 */
using System.Collections.Generic;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更层转正式层的图层信息
    /// </summary>
    public class Alter2FormalLyrInfo
    {
        public MapLayer Maplyr = null;
        public IVectorCls vclsAlter = null;
        public IVectorCls vclsFormal = null;
        public List<long> LstOIDToDel_Alter = new List<long>();
        public List<long> LstOIDToDel_Fomal = new List<long>();
        public List<long> LstOIDToAppend = new List<long>();

        public Alter2FormalLyrInfo(MapLayer mapLyr)
        {
            Maplyr = mapLyr;
        }
    }
}
