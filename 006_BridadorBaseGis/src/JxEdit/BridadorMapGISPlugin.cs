/*
 * Fetches the selection set of the host's current map, returning null when there is no current
 * map.
 */
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;

namespace Bridador.JxEdit
{
    /// <summary>
    /// 取MapGIS宿主中的对象
    /// </summary>
    public static class BridadorMapGISPlugin
    {
        /// <summary>
        /// 当前地图视图的选择集，没有地图时为null
        /// </summary>
        public static SelectSet GetCurDwViewSelectSet(IApplication app)
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(app);
            return map == null ? null : map.GetSelectSet();
        }
    }
}
