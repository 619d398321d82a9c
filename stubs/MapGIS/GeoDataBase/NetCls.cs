// Stand-in for MapGIS: network, relation and CAD classes. The stand-in's geodatabase stores none of them, so there is none to remove.
namespace MapGIS.GeoDataBase.Net
{
    /// <summary>网络类</summary>
    public static partial class NetCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return db != null && db.HasOpened && db.DeleteXCls(XClsType.Other, iClsId);
        }
    }

    /// <summary>关系类</summary>
    public static partial class RelationCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return db != null && db.HasOpened && db.DeleteXCls(XClsType.Other, iClsId);
        }
    }

    /// <summary>CAD类</summary>
    public static partial class CADCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return db != null && db.HasOpened && db.DeleteXCls(XClsType.Other, iClsId);
        }
    }
}
