// Stand-in for MapGIS: raster dataset. A raster dataset of a geodatabase (URL gdbp://server/database/ras/name) is a grid
// of cell values in the geodatabase's SQLite file: a catalog row of kind Raster (its size, lower-left corner, cell size and
// no-data value, and its spatial reference) and a table of the same name holding one line of values a row, top row first.
// An image file (the URL is the file's path) is read through System.Drawing, one band per byte of its pixels, without
// cell values; other URLs fail to open.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using MapGIS.GeoObjects.SpatialRef;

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

        /// <summary>列数、行数</summary>
        internal int Cols { get; private set; }
        internal int Rows { get; private set; }

        /// <summary>左下角坐标与像元边长</summary>
        internal double XMin { get; private set; }
        internal double YMin { get; private set; }
        internal double Cell { get; private set; }

        /// <summary>无值像元的值</summary>
        internal double NoData { get; private set; }

        /// <summary>像元值[行, 列]，第0行在上；影像文件没有</summary>
        internal double[,] Values { get; private set; }

        /// <summary>参照系（没有时为null）</summary>
        internal SRefData Sref { get; private set; }

        /// <summary>打开栅格：地理数据库中的栅格数据集读入其像元值；URL为影像文件时打开，记其波段数；否则返回 false</summary>
        public bool Open(string strUrl, RasAccessType type)
        {
            Close();
            string[] arrUrl = MapGIS.UI.Controls.GDBURLHelp.SplitUrl(strUrl);
            if (arrUrl != null && arrUrl[2].ToLowerInvariant() == "ras")
            {
                return OpenGrid(strUrl, arrUrl[3]);
            }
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
            Values = null;
            Sref = null;
        }

        /// <summary>读入库中的栅格数据集strName（一个波段）</summary>
        private bool OpenGrid(string strUrl, string strName)
        {
            DataBase db = DataBase.OpenByURL(strUrl);
            if (db == null)
            {
                return false;
            }
            try
            {
                int iId = db.XClsIsExist(XClsType.Raster, strName);
                if (iId <= 0)
                {
                    return false;
                }
                string[] arrHead = ((string)db.Scalar("SELECT fields FROM gdb_xcls WHERE id=@p0", iId)).Split('\t');
                Cols = int.Parse(arrHead[0], CultureInfo.InvariantCulture);
                Rows = int.Parse(arrHead[1], CultureInfo.InvariantCulture);
                XMin = double.Parse(arrHead[2], CultureInfo.InvariantCulture);
                YMin = double.Parse(arrHead[3], CultureInfo.InvariantCulture);
                Cell = double.Parse(arrHead[4], CultureInfo.InvariantCulture);
                NoData = double.Parse(arrHead[5], CultureInfo.InvariantCulture);
                Values = new double[Rows, Cols];
                using (SQLiteCommand cmd = db.Cmd("SELECT 行, 值 FROM " + ClsStore.Quote(strName)))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        double[] arrRow = reader.GetString(1).Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                        for (int j = 0; j < Cols; j++)
                        {
                            Values[reader.GetInt32(0), j] = arrRow[j];
                        }
                    }
                }
                Sref = db.SpatialRefMng.Get(System.Convert.ToInt32(db.Scalar("SELECT srid FROM gdb_xcls WHERE id=@p0", iId)));
                m_iBandNum = 1;
                URL = strUrl;
                return true;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// 在地理数据库中建栅格数据集strUrl（gdbp://服务器/库/ras/名称，已有时失败）：nCols列nRows行，左下角(dXMin, dYMin)，像元边长dCell，
        /// 像元值arrVal[行, 列]（第0行在上，dNoData为无值），参照系sref（可为null）
        /// </summary>
        public static bool Create(string strUrl, int nCols, int nRows, double dXMin, double dYMin, double dCell, double dNoData, double[,] arrVal, SRefData sref)
        {
            string[] arrUrl = MapGIS.UI.Controls.GDBURLHelp.SplitUrl(strUrl);
            DataBase db = arrUrl == null || arrUrl[2].ToLowerInvariant() != "ras" ? null : DataBase.OpenByURL(strUrl);
            if (db == null)
            {
                return false;
            }
            try
            {
                return Create(db, arrUrl[3], nCols, nRows, dXMin, dYMin, dCell, dNoData, arrVal, sref);
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>在打开的地理数据库db中建栅格数据集strName（同上）</summary>
        public static bool Create(DataBase db, string strName, int nCols, int nRows, double dXMin, double dYMin, double dCell, double dNoData, double[,] arrVal, SRefData sref)
        {
            if (db == null || !db.HasOpened || db.Scalar("SELECT id FROM gdb_xcls WHERE name=@p0", strName) != null)
            {
                return false;
            }
            int iSrId = sref == null ? 0 : db.SpatialRefMng.AppendEx(sref);
            string strHead = string.Join("\t", new object[] { nCols, nRows, dXMin, dYMin, dCell, dNoData }.Select(o => System.Convert.ToString(o, CultureInfo.InvariantCulture)));
            db.BeginTrans();
            db.Exec("INSERT INTO gdb_xcls (name, xtype, geomtype, alias, dsid, srid, fields) VALUES (@p0, @p1, 0, @p0, 0, @p2, @p3)", strName, (int)XClsType.Raster, iSrId, strHead);
            db.Exec("CREATE TABLE " + ClsStore.Quote(strName) + " (行 INTEGER PRIMARY KEY, 值 TEXT)");
            for (int i = 0; i < nRows; i++)
            {
                db.Exec("INSERT INTO " + ClsStore.Quote(strName) + " (行, 值) VALUES (@p0, @p1)", i,
                    string.Join(" ", Enumerable.Range(0, nCols).Select(j => arrVal[i, j].ToString("R", CultureInfo.InvariantCulture))));
            }
            db.CommitTrans();
            return true;
        }

        /// <summary>在与本栅格同样的格网上建栅格数据集strUrl，像元值为arrVal</summary>
        internal bool CreateLike(string strUrl, double[,] arrVal)
        {
            return Create(strUrl, Cols, Rows, XMin, YMin, Cell, NoData, arrVal, Sref);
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
