// Stand-in for MapGIS: raster dataset. The stand-in's geodatabase holds no rasters, so opening one fails.
using System;

namespace MapGIS.GeoDataBase.GeoRaster
{
    /// <summary>栅格访问方式</summary>
    public enum RasAccessType
    {
        OpenOnly,
        rasRead,
        enumRasDatasetUpdate
    }

    /// <summary>栅格数据集</summary>
    public partial class RasterDataSet : IDisposable
    {
        public string URL { get; private set; }

        /// <summary>打开栅格：本替身的库不存栅格，返回 false</summary>
        public bool Open(string strUrl, RasAccessType type)
        {
            URL = null;
            return false;
        }

        public bool OpenByURL(string strUrl, RasAccessType type)
        {
            return Open(strUrl, type);
        }

        /// <summary>波段数：没有打开的栅格时为0</summary>
        public int GetBandNum()
        {
            return 0;
        }

        public void Close()
        {
            URL = null;
        }

        /// <summary>设置栅格的参照系：没有打开的栅格时返回 false</summary>
        public bool SetProj(MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
            return URL != null && sref != null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
