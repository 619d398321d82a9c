/*
 * Reports the map data source type, which is always local whatever application is passed.
 */
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;

namespace Bridador.BaseGisOper
{
    public partial class BaseGlobalOper
    {
        /// <summary>
        /// 当前地图数据所在数据源类型：本地库
        /// </summary>
        public static ConnectType bridadorGetCurMapDbType(IApplication app)
        {
            return ConnectType.Local;
        }
    }
}
