// Stand-in for MapGIS: the kinds of data source a geodatabase server connects to.
namespace MapGIS.GeoDataBase
{
    public enum ConnectType
    {
        Local = 0,
        Oracle = 1,
        SQLOracle = 2,
    }
}
