// Stand-in for MapGIS: raster dataset. The stand-in's geodatabase holds no rasters: a raster dataset is an image file
// (its URL is the file's path) read through System.Drawing, one band per byte of its pixels; other URLs fail to open.
using System;
using System.Drawing;
using System.IO;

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

        private int m_iBandNum;

        /// <summary>打开栅格：URL为影像文件时打开，记其波段数；否则（本替身的库不存栅格）返回 false</summary>
        public bool Open(string strUrl, RasAccessType type)
        {
            Close();
            if (string.IsNullOrEmpty(strUrl) || !File.Exists(strUrl))
            {
                return false;
            }
            try
            {
                using (Image img = Image.FromFile(strUrl))
                {
                    m_iBandNum = Image.GetPixelFormatSize(img.PixelFormat) / 8;
                }
            }
            catch (OutOfMemoryException)
            {
                // 不是影像文件
                return false;
            }
            URL = strUrl;
            return true;
        }

        public bool OpenByURL(string strUrl, RasAccessType type)
        {
            return Open(strUrl, type);
        }

        /// <summary>波段数：没有打开的栅格时为0</summary>
        public int GetBandNum()
        {
            return m_iBandNum;
        }

        public void Close()
        {
            URL = null;
            m_iBandNum = 0;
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
