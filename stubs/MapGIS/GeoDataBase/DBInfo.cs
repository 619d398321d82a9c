// Stand-in for MapGIS: information on a geodatabase's file, result holder of database operations, and class geometry transformation.
using System.Collections.Generic;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.GeoDataBase
{
    /// <summary>库文件类型</summary>
    public enum HDFType
    {
        LocalHDF
    }

    /// <summary>库文件信息</summary>
    public partial class DataBaseFileInfo
    {
        public string FilePath { get; set; }
    }

    /// <summary>库信息</summary>
    public partial class DBInfo
    {
        public DataBaseFileInfo DataBaseFileInfo { get; set; }
    }

    /// <summary>库操作结果</summary>
    public partial class DataBaseOperateResult
    {
        public string Message { get; set; }
    }

    public partial class DataBase
    {
        /// <summary>库的文件信息（本地库为一个文件）</summary>
        public List<DBInfo> GetDBInfo(HDFType type)
        {
            return new List<DBInfo> { new DBInfo { DataBaseFileInfo = new DataBaseFileInfo { FilePath = System.IO.Path.GetFullPath(FilePath) } } };
        }

        /// <summary>库中是否有此名的要素类、注记类或对象类</summary>
        public bool ExistCls(string strName, DataBaseOperateResult res)
        {
            bool bExist = XClsIsExist(XClsType.SFCls, strName) > 0 || XClsIsExist(XClsType.ACls, strName) > 0 || XClsIsExist(XClsType.OCls, strName) > 0;
            if (res != null)
            {
                res.Message = bExist ? "" : strName;
            }
            return bExist;
        }
    }

    public abstract partial class ClsStore
    {
        /// <summary>按参数平移全部对象的几何</summary>
        public bool Transfrom(TransParams trans, Dot dotOrigin, bool bReserved)
        {
            if (!HasOpened || trans == null)
            {
                return false;
            }
            BeginBatch();
            RecordSet rs = Select(null);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rs.Geometry);
                if (g == null)
                {
                    continue;
                }
                g = new NetTopologySuite.Geometries.Utilities.AffineTransformation().SetToTranslation(trans.Dx, trans.Dy).Transform(g);
                UpdateObj(rs.CurrentID, GeomUtil.FromNts(g), null, null);
            }
            return EndBatch();
        }
    }
}

namespace MapGIS.GeoDataBase
{
    /// <summary>游标类型常量</summary>
    public static partial class CursorTypeConst
    {
        public const SetCursorType CURSOR_SEL_NONE = SetCursorType.ForwardOnly;
        public const SetCursorType CURSOR_SEL_ALL = SetCursorType.Static;
    }

    /// <summary>查询结果存入类的选项</summary>
    public enum SelToClsType
    {
        Append,
        EN_SAVE_CLIP_GEOM,
        SELTOCLS_BY_LOCATE
    }

    /// <summary>查询结果存入类的选项集</summary>
    public partial class SelectToClsOption
    {
        internal System.Collections.Generic.Dictionary<SelToClsType, int> m_dicOpt = new System.Collections.Generic.Dictionary<SelToClsType, int>();

        public void SetOption(SelToClsType type, int iVal)
        {
            m_dicOpt[type] = iVal;
        }

        public void Dispose()
        {
            m_dicOpt.Clear();
        }
    }
}
