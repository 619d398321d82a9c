/*
 * Computes the map sheets that cover a feature class and stores them in the data-center database.
 * Sheets come either from the national standard latitude/longitude grid or from a metric
 * rectangular grid. MapSheetTool.GetRelatedSheets walks a grid over the class range with the
 * subclass's Step and asks CreateMapSheet for the sheet at each point. It drops repeated codes
 * and, on request, keeps only sheets whose outline meets an object. Subclasses choose the
 * coordinate space through SheetSpaceRange and SheetGeometryInCls; the static helpers build
 * outlines, parse standard codes and insert sheets into DC_MAPSHEET.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseDC.DC;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 矩形分幅的图幅尺寸：50×50 厘米或 50×40 厘米
    /// </summary>
    public enum RectScale
    {
        FiveFive = 0,
        FiveFour,
    }

    /// <summary>
    /// 一个图幅：编号、比例尺、左下角与跨度(标准分幅为秒，矩形分幅为米)
    /// </summary>
    public class MapSheetObject
    {
        public MapSheetObject(string strCode, string strOldCode, string strScale, double dXMin, double dYMin, double dXSpan, double dYSpan, double dAngle)
        {
            sheetCode = strCode;
            sheetOldCode = strOldCode;
            sheetScale = strScale;
            XMin = dXMin;
            YMin = dYMin;
            XSpan = dXSpan;
            YSpan = dYSpan;
            Angle = dAngle;
        }

        public string sheetCode { get; private set; }
        public string sheetOldCode { get; private set; }
        /// <summary>
        /// 比例尺代码(标准分幅为字母)
        /// </summary>
        public string sheetScale { get; private set; }
        /// <summary>
        /// Units follow the grid: seconds of arc for standard sheets, metres for rectangular ones.
        /// GetGeomertyOfSheet tells them apart by a scale string starting with "1:".
        /// </summary>
        public double XMin { get; private set; }
        public double YMin { get; private set; }
        public double XSpan { get; private set; }
        public double YSpan { get; private set; }
        public double Angle { get; private set; }
    }

    /// <summary>
    /// 图幅集合
    /// </summary>
    public class MapSheetObjects : List<MapSheetObject>
    {
    }

    /// <summary>
    /// 分幅工具
    /// </summary>
    public abstract class MapSheetTool
    {
        /// <summary>
        /// 比例尺字母 A..K 的图幅经差、纬差(秒)
        /// </summary>
        protected static readonly double[,] s_arrSpan = { { 21600, 14400 }, { 10800, 7200 }, { 5400, 3600 }, { 1800, 1200 }, { 900, 600 },
            { 450, 300 }, { 225, 150 }, { 112.5, 75 }, { 37.5, 25 }, { 18.75, 12.5 }, { 9.375, 6.25 } };

        /// <summary>
        /// 含该点的图幅
        /// </summary>
        public abstract MapSheetObject CreateMapSheet(double dX, double dY, int nScaleIndex, char chScale);

        /// <summary>
        /// 与类的范围(bIntersect 为真时与类中对象)相交的图幅，追加到 sheets
        /// </summary>
        public virtual bool GetRelatedSheets(SFeatureCls sfcls, bool bIntersect, ref MapSheetObjects sheets, char chScale)
        {
            // A null class or list returns false. Sheets are appended and the list is never
            // cleared, so the caller's existing entries remain.
            if (sfcls == null || sheets == null)
            {
                return false;
            }
            SRefData sref = sfcls.GDataBase == null ? null : sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID);
            Rect rc = SheetSpaceRange(sfcls.Range, sref);
            HashSet<string> setCode = new HashSet<string>();
            double dx, dy;
            Step(chScale, out dx, out dy);
            if (rc == null || dx <= 0 || dy <= 0)
            {
                return false;
            }
            // The loops run one step past the maximum and clamp each sample to it, so the far edge
            // is always sampled. Example: X from 100 to 110 with step 6 samples 100, 106 and 110
            // (112 is clamped).
            for (double y = rc.YMin; y < rc.YMax + dy; y += dy)
            {
                for (double x = rc.XMin; x < rc.XMax + dx; x += dx)
                {
                    // chScale - 'A' gives the table index, for example 'C' → 2; MapSheetRect
                    // ignores it.
                    MapSheetObject sheet = CreateMapSheet(Math.Min(x, rc.XMax), Math.Min(y, rc.YMax), chScale - 'A', chScale);
                    // Neighbouring sample points often fall in the same sheet, so a repeated code
                    // is skipped before the spatial query runs.
                    if (sheet == null || !setCode.Add(sheet.sheetCode))
                    {
                        continue;
                    }
                    if (bIntersect && !HasFeature(sfcls, SheetGeometryInCls(sheet, sref)))
                    {
                        continue;
                    }
                    sheets.Add(sheet);
                }
            }
            return true;
        }

        /// <summary>
        /// 分幅所在坐标空间中的范围
        /// </summary>
        protected virtual Rect SheetSpaceRange(Rect rc, SRefData sref)
        {
            return rc;
        }

        protected virtual IGeometry SheetGeometryInCls(MapSheetObject sheet, SRefData sref)
        {
            return GetGeomertyOfSheet(sheet, null);
        }

        protected abstract void Step(char chScale, out double dx, out double dy);

        private static bool HasFeature(SFeatureCls sfcls, IGeometry geom)
        {
            QueryDef def = new QueryDef();
            def.SetSpatial(geom, SpaQueryMode.Intersect);
            RecordSet rs = sfcls.Select(def);
            // A sheet counts as related when the intersect query returns any record; the record
            // set is closed before returning.
            bool bHas = rs != null && rs.Count > 0;
            if (rs != null)
            {
                rs.Close();
            }
            return bHas;
        }

        /// <summary>
        /// 图幅的图廓(区，标准分幅为经纬度)；给参照系时由经纬度转到该参照系
        /// </summary>
        public static IGeometry GetGeomertyOfSheet(MapSheetObject sheet, SRefData sref)
        {
            if (sheet == null)
            {
                return null;
            }
            // Sheets with a "1:" scale are rectangular and already in metres; the others are in
            // seconds and are divided by 3600 to get degrees.
            double d = sheet.sheetScale.StartsWith("1:") ? 1 : 3600;
            double x0 = sheet.XMin / d, y0 = sheet.YMin / d, x1 = (sheet.XMin + sheet.XSpan) / d, y1 = (sheet.YMin + sheet.YSpan) / d;
            // Invariant culture keeps the WKT decimal points independent of regional settings, and
            // the ring is closed by repeating the first corner.
            IGeometry geom = GeomUtil.FromWkt(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "POLYGON(({0} {1},{2} {1},{2} {3},{0} {3},{0} {1}))", x0, y0, x1, y1));
            // Geographic or missing references keep degree coordinates. For a projected reference,
            // the outline is transformed into it from a geographic reference built from its GCS
            // name and spheroid.
            if (sref != null && !sref.IsGeographic)
            {
                geom = geom.TransSRS(new SRefData() { GCSName = sref.GCSName, Spheroid = sref.Spheroid }, sref);
            }
            return geom;
        }

        /// <summary>
        /// 由标准图幅编号得图幅；编号不合法为 null
        /// </summary>
        public static MapSheetObject GetMapSheetObj(string strCode)
        {
            // A code needs a row letter from A to V followed by a two-digit column.
            if (string.IsNullOrEmpty(strCode) || strCode.Length < 3 || strCode[0] < 'A' || strCode[0] > 'V')
            {
                return null;
            }
            int nCol1M;
            if (!int.TryParse(strCode.Substring(1, 2), out nCol1M))
            {
                return null;
            }
            // Example "J50": J is row 9, so latitude starts at 36°, and column 50 gives (50−31)×6
            // = 114° longitude.
            double dLat0 = (strCode[0] - 'A') * 4.0, dLon0 = (nCol1M - 31) * 6.0;
            if (strCode.Length == 3)
            {
                // A three-character code is an index-0 sheet of 21600×14400 seconds, that is
                // 6°×4°.
                return new MapSheetObject(strCode, "", "A", dLon0 * 3600, dLat0 * 3600, 21600, 14400, 0);
            }
            char chScale = strCode[3];
            // The characters after the scale letter are split into equal row and column halves.
            // Only B to K are accepted, and each half needs at least three digits.
            int nIdx = chScale - 'A', nDigit = (strCode.Length - 4) / 2, nRow, nCol;
            if (nIdx < 1 || nIdx > 10 || nDigit < 3 || !int.TryParse(strCode.Substring(4, nDigit), out nRow) || !int.TryParse(strCode.Substring(4 + nDigit, nDigit), out nCol))
            {
                return null;
            }
            // Rows count from the north edge. Example "J50B001002" with B spans 10800×7200 s: XMin
            // = 114×3600 + 1×10800 = 421200 s (117°) and YMin = 40×3600 − 1×7200 = 136800 s (38°).
            return new MapSheetObject(strCode, "", chScale.ToString(), dLon0 * 3600 + (nCol - 1) * s_arrSpan[nIdx, 0], (dLat0 + 4) * 3600 - nRow * s_arrSpan[nIdx, 1], s_arrSpan[nIdx, 0], s_arrSpan[nIdx, 1], 0);
        }

        /// <summary>
        /// 图幅索引表(数据中心库 DC_MAPSHEET)可用
        /// </summary>
        public static bool CheckBreadthIndexTable()
        {
            using (SQLiteConnection conn = DcDataBase.Open())
            {
                // Opening runs the create statements; the result reports only whether the
                // connection opened.
                return conn.State == System.Data.ConnectionState.Open;
            }
        }

        /// <summary>
        /// 图幅写入索引表，返回写入个数
        /// </summary>
        public static int InsertMapSheetToTbl(MapSheetObjects sheets)
        {
            int nCount = 0;
            using (SQLiteConnection conn = DcDataBase.Open())
            using (SQLiteTransaction trans = conn.BeginTransaction())
            {
                // A null list inserts nothing and returns 0.
                foreach (MapSheetObject sheet in sheets ?? new MapSheetObjects())
                {
                    SQLiteCommand cmd = new SQLiteCommand("INSERT INTO DC_MAPSHEET ([图幅编号],[旧图幅编号],[比例尺],[左下角经度],[左下角纬度],[经向跨度],[纬向跨度]) VALUES (@c,@o,@s,@x,@y,@dx,@dy)", conn, trans);
                    cmd.Parameters.AddWithValue("@c", sheet.sheetCode);
                    cmd.Parameters.AddWithValue("@o", sheet.sheetOldCode);
                    cmd.Parameters.AddWithValue("@s", sheet.sheetScale);
                    cmd.Parameters.AddWithValue("@x", sheet.XMin);
                    cmd.Parameters.AddWithValue("@y", sheet.YMin);
                    cmd.Parameters.AddWithValue("@dx", sheet.XSpan);
                    cmd.Parameters.AddWithValue("@dy", sheet.YSpan);
                    // Each insert adds one row; Angle is not written.
                    nCount += cmd.ExecuteNonQuery();
                }
                // Commit comes after all inserts. If one throws, the transaction is disposed
                // uncommitted and none of the rows are kept.
                trans.Commit();
            }
            return nCount;
        }
    }

    /// <summary>
    /// 国家基本比例尺地形图标准分幅(经纬度)
    /// </summary>
    public class MapSheetStandard : MapSheetTool
    {
        public override MapSheetObject CreateMapSheet(double dLon, double dLat, int nScaleIndex, char chScale)
        {
            if (nScaleIndex < 0 || nScaleIndex > 10)
            {
                return null;
            }
            // Example: lon 116.5, lat 39.9 gives row 9 → 'J' and column floor(19.4)+31 = 50, so
            // the code is "J50".
            int nRow1M = (int)Math.Floor(dLat / 4), nCol1M = (int)Math.Floor(dLon / 6) + 31;
            double dLat0 = nRow1M * 4.0, dLon0 = (nCol1M - 31) * 6.0;
            string strCode = string.Format("{0}{1:00}", (char)('A' + nRow1M), nCol1M);
            if (nScaleIndex == 0)
            {
                return new MapSheetObject(strCode, "", "A", dLon0 * 3600, dLat0 * 3600, 21600, 14400, 0);
            }
            // Spans are turned into degrees for the position arithmetic.
            double dx = s_arrSpan[nScaleIndex, 0] / 3600, dy = s_arrSpan[nScaleIndex, 1] / 3600;
            // 图幅含其西、南图廓(左下角)：行号自北向南、列号自西向东
            int nRow = (int)Math.Round(4 / dy) - (int)Math.Floor((dLat - dLat0) / dy + 1e-9), nCol = (int)Math.Floor((dLon - dLon0) / dx + 1e-9) + 1;
            // Clamps the row into 1..rows, where rows = 4/dy is the number of sheet rows in a 4°
            // band, for example 2 for B.
            nRow = Math.Max(1, Math.Min(nRow, (int)Math.Round(4 / dy)));
            string strFmt = nScaleIndex >= 8 ? "{0:0000}{1:0000}" : "{0:000}{1:000}";
            // Continuing the example at B: dy is 2°, so row = 2 − floor(3.9/2) = 1, column =
            // floor(2.5/3)+1 = 1, and the code is "J50B001001".
            strCode += chScale + string.Format(strFmt, nRow, nCol);
            return new MapSheetObject(strCode, "", chScale.ToString(), dLon0 * 3600 + (nCol - 1) * s_arrSpan[nScaleIndex, 0], (dLat0 + 4) * 3600 - nRow * s_arrSpan[nScaleIndex, 1], s_arrSpan[nScaleIndex, 0], s_arrSpan[nScaleIndex, 1], 0);
        }

        protected override void Step(char chScale, out double dx, out double dy)
        {
            // Out-of-range letters are clamped to A or K, so the step is always positive.
            int nIdx = Math.Max(0, Math.Min(10, chScale - 'A'));
            dx = s_arrSpan[nIdx, 0] / 3600;
            dy = s_arrSpan[nIdx, 1] / 3600;
        }

        protected override Rect SheetSpaceRange(Rect rc, SRefData sref)
        {
            if (sref == null || sref.IsGeographic)
            {
                return rc;
            }
            IGeometry g = GeomUtil.FromWkt(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "POLYGON(({0} {1},{2} {1},{2} {3},{0} {3},{0} {1}))", rc.XMin, rc.YMin, rc.XMax, rc.YMax));
            // A projected range is made into a polygon and transformed to the geographic reference
            // of its datum. Its bounding rectangle then replaces the range, so the grid walk runs
            // in degrees.
            return g.TransSRS(sref, new SRefData() { GCSName = sref.GCSName, Spheroid = sref.Spheroid }).CalRect();
        }

        protected override IGeometry SheetGeometryInCls(MapSheetObject sheet, SRefData sref)
        {
            // Passing sref projects the degree outline into the class coordinates before the
            // intersect query.
            return GetGeomertyOfSheet(sheet, sref);
        }
    }

    /// <summary>
    /// 矩形分幅(投影坐标，按比例尺分母定图幅大小；编号为西南角纵横坐标公里数)
    /// </summary>
    public class MapSheetRect : MapSheetTool
    {
        private double m_dWidth;
        private double m_dHeight;
        private int m_nScale;

        public MapSheetRect(RectScale rectScale, int nScale)
        {
            m_nScale = nScale;
            m_dWidth = 0.5 * nScale;
            // The sheet is 50 cm wide and 50 or 40 cm high on paper, times the scale denominator
            // in ground metres; for example 1:2000 gives 1000 m × 1000 m or 1000 m × 800 m.
            m_dHeight = (rectScale == RectScale.FiveFive ? 0.5 : 0.4) * nScale;
        }

        public override MapSheetObject CreateMapSheet(double dX, double dY, int nScaleIndex, char chScale)
        {
            // A zero or negative scale gives no sheet.
            if (m_dWidth <= 0 || m_dHeight <= 0)
            {
                return null;
            }
            // Floor snaps the point to the south-west corner of its sheet, also for negative
            // coordinates.
            double x0 = Math.Floor(dX / m_dWidth) * m_dWidth, y0 = Math.Floor(dY / m_dHeight) * m_dHeight;
            // The code is Y then X of that corner in km with one decimal; for example (502345,
            // 3456789) at 1:2000 gives "3456.0-502.0".
            string strCode = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}-{1:0.0}", y0 / 1000, x0 / 1000);
            return new MapSheetObject(strCode, "", "1:" + m_nScale, x0, y0, m_dWidth, m_dHeight, 0);
        }

        protected override void Step(char chScale, out double dx, out double dy)
        {
            // Steps equal the sheet size in metres, the class's own units.
            dx = m_dWidth;
            dy = m_dHeight;
        }
    }
}
