// Stand-in for MapGIS: raster analysis. On the cell values of a geodatabase's raster dataset the slope, the reclassing
// by value ranges and the conversion into regions are computed; on an image no image analysis is done: the extractions
// prepare on an opened raster and extract nothing (0 points or regions), the other operations report failure (0).
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.GeoRaster;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;

namespace MapGIS.RasCommonObj
{
    /// <summary>值域分级：[MinValue, MaxValue)记为Code</summary>
    public class TraceInfo_Stru
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public int Code { get; set; }
    }
}

namespace MapGIS.RasAnalysis
{
    /// <summary>栅格表面分析（坡度等）</summary>
    public class RasSurfaceAnalysis
    {
        private readonly RasterDataSet m_rds;

        public RasSurfaceAnalysis(RasterDataSet rds, int iBand)
        {
            m_rds = rds;
            Band = iBand;
        }

        public int Band { get; private set; }

        /// <summary>
        /// 计算地形因子到新栅格strUrl：iType 0 为坡度（度），按各像元与其八邻（边上取自身一侧的值）的高程差乘dZFactor
        /// 以三阶差分（Horn）求出；无值的邻像元取中心的值。成功返回1，没有像元值或其他因子返回0
        /// </summary>
        public int RsCalTerrainFacter(string strUrl, int iType, double dZFactor)
        {
            if (m_rds == null || m_rds.Values == null || iType != 0)
            {
                return 0;
            }
            int nRows = m_rds.Rows, nCols = m_rds.Cols;
            double[,] arrZ = m_rds.Values;
            double[,] arrSlope = new double[nRows, nCols];
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    double dCenter = arrZ[i, j];
                    if (dCenter == m_rds.NoData)
                    {
                        arrSlope[i, j] = m_rds.NoData;
                        continue;
                    }
                    Func<int, int, double> z = (di, dj) =>
                    {
                        double d = arrZ[Math.Min(Math.Max(i + di, 0), nRows - 1), Math.Min(Math.Max(j + dj, 0), nCols - 1)];
                        return d == m_rds.NoData ? dCenter : d;
                    };
                    double dDx = (z(-1, 1) + 2 * z(0, 1) + z(1, 1) - z(-1, -1) - 2 * z(0, -1) - z(1, -1)) / (8 * m_rds.Cell);
                    double dDy = (z(1, -1) + 2 * z(1, 0) + z(1, 1) - z(-1, -1) - 2 * z(-1, 0) - z(-1, 1)) / (8 * m_rds.Cell);
                    arrSlope[i, j] = Math.Atan(dZFactor * Math.Sqrt(dDx * dDx + dDy * dDy)) * 180 / Math.PI;
                }
            }
            return m_rds.CreateLike(strUrl, arrSlope) ? 1 : 0;
        }
    }

    /// <summary>栅格矢量化</summary>
    public class RasTrans
    {
        /// <summary>
        /// 栅格转为区写入sfcls：值（取整）相同、边相邻的像元连成一区，像元数不过iMinArea的区并入与它相邻最长的区；
        /// 每区一个图元，其值写入字段ID（类没有时加上），区界沿像元边（不做光滑，去掉偏离不过dTol的节点）；类没有参照系时取栅格的。
        /// 返回写入的区数，没有像元值时为0
        /// </summary>
        public int ConvertRasDataSetToVector(RasterDataSet rds, int iBand, int iMinArea, bool bSmooth, double dTol, SFeatureCls sfcls, object reserved)
        {
            if (rds == null || rds.Values == null || sfcls == null || !sfcls.HasOpened)
            {
                return 0;
            }
            int nRows = rds.Rows, nCols = rds.Cols;
            long?[,] arrCode = new long?[nRows, nCols];
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    arrCode[i, j] = rds.Values[i, j] == rds.NoData ? (long?)null : (long)Math.Round(rds.Values[i, j]);
                }
            }
            List<List<int[]>> lstZone = Zones(arrCode);
            // 小区合并：逐个并入其相邻最长的区，直到没有可并的小区
            bool bMerged = true;
            while (bMerged)
            {
                bMerged = false;
                foreach (List<int[]> lstCell in lstZone.Where(z => z.Count <= iMinArea))
                {
                    long lCode = arrCode[lstCell[0][0], lstCell[0][1]].Value;
                    Dictionary<long, int> dicBorder = new Dictionary<long, int>();
                    foreach (int[] arrCell in lstCell)
                    {
                        foreach (int[] arrStep in m_arrStep)
                        {
                            int i = arrCell[0] + arrStep[0], j = arrCell[1] + arrStep[1];
                            if (i >= 0 && i < nRows && j >= 0 && j < nCols && arrCode[i, j].HasValue && arrCode[i, j].Value != lCode)
                            {
                                dicBorder[arrCode[i, j].Value] = (dicBorder.ContainsKey(arrCode[i, j].Value) ? dicBorder[arrCode[i, j].Value] : 0) + 1;
                            }
                        }
                    }
                    if (dicBorder.Count > 0)
                    {
                        long lTo = dicBorder.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key).First().Key;
                        lstCell.ForEach(c => arrCode[c[0], c[1]] = lTo);
                        bMerged = true;
                        break;
                    }
                }
                if (bMerged)
                {
                    lstZone = Zones(arrCode);
                }
            }
            Fields flds = sfcls.Fields;
            if (flds.FindField("ID") < 0)
            {
                flds.AppendField(new Field { FieldName = "ID", FieldType = FieldType.Long });
                sfcls.Fields = flds;
            }
            if (sfcls.SrID <= 0 && rds.Sref != null)
            {
                sfcls.SrID = sfcls.GDataBase.SpatialRefMng.AppendEx(rds.Sref);
                sfcls.GDataBase.Exec("UPDATE gdb_xcls SET srid=@p0 WHERE id=@p1", sfcls.SrID, sfcls.ClsID);
            }
            GeometryFactory factory = GeometryFactory.Default;
            foreach (List<int[]> lstCell in lstZone)
            {
                NetTopologySuite.Geometries.Geometry geom = UnaryUnionOp.Union(lstCell.Select(c => factory.ToGeometry(new Envelope(
                    rds.XMin + c[1] * rds.Cell, rds.XMin + (c[1] + 1) * rds.Cell, rds.YMin + (nRows - c[0] - 1) * rds.Cell, rds.YMin + (nRows - c[0]) * rds.Cell))).ToList());
                geom = NetTopologySuite.Simplify.TopologyPreservingSimplifier.Simplify(geom, dTol);
                Record rcd = new Record();
                rcd.Fields = sfcls.Fields;
                rcd.set_FldVal("ID", arrCode[lstCell[0][0], lstCell[0][1]].Value);
                sfcls.Append(GeomUtil.FromNts(geom), rcd, null);
            }
            return lstZone.Count;
        }

        /// <summary>边相邻的四个方向</summary>
        private static readonly int[][] m_arrStep = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };

        /// <summary>值相同、边相邻的像元连成的区（各区的像元[行, 列]），按首个像元自上而下、自左而右</summary>
        private static List<List<int[]>> Zones(long?[,] arrCode)
        {
            int nRows = arrCode.GetLength(0), nCols = arrCode.GetLength(1);
            bool[,] arrSeen = new bool[nRows, nCols];
            List<List<int[]>> lstZone = new List<List<int[]>>();
            for (int i0 = 0; i0 < nRows; i0++)
            {
                for (int j0 = 0; j0 < nCols; j0++)
                {
                    if (arrSeen[i0, j0] || !arrCode[i0, j0].HasValue)
                    {
                        continue;
                    }
                    List<int[]> lstCell = new List<int[]>();
                    Stack<int[]> stack = new Stack<int[]>();
                    stack.Push(new[] { i0, j0 });
                    arrSeen[i0, j0] = true;
                    while (stack.Count > 0)
                    {
                        int[] arrCell = stack.Pop();
                        lstCell.Add(arrCell);
                        foreach (int[] arrStep in m_arrStep)
                        {
                            int i = arrCell[0] + arrStep[0], j = arrCell[1] + arrStep[1];
                            if (i >= 0 && i < nRows && j >= 0 && j < nCols && !arrSeen[i, j] && arrCode[i, j] == arrCode[i0, j0])
                            {
                                arrSeen[i, j] = true;
                                stack.Push(new[] { i, j });
                            }
                        }
                    }
                    lstZone.Add(lstCell);
                }
            }
            return lstZone;
        }
    }
}

namespace MapGIS.RasStatistic
{
    /// <summary>栅格重分类</summary>
    public class RasReClass
    {
        private readonly RasterDataSet m_rds;

        public RasReClass(RasterDataSet rds, int iBand)
        {
            m_rds = rds;
        }

        /// <summary>按值域重分类到新栅格strUrl：像元值落在某一值域[MinValue, MaxValue)的记为其Code（取先列出的），都不在的为无值；成功返回1，没有像元值时返回0</summary>
        public int RsReClassDemToNewLayer(string strFld, MapGIS.RasCommonObj.TraceInfo_Stru[] scope, string strUrl, int iType)
        {
            if (m_rds == null || m_rds.Values == null || scope == null)
            {
                return 0;
            }
            double[,] arrCode = new double[m_rds.Rows, m_rds.Cols];
            for (int i = 0; i < m_rds.Rows; i++)
            {
                for (int j = 0; j < m_rds.Cols; j++)
                {
                    double d = m_rds.Values[i, j];
                    MapGIS.RasCommonObj.TraceInfo_Stru range = d == m_rds.NoData ? null : scope.FirstOrDefault(r => r != null && d >= r.MinValue && d < r.MaxValue);
                    arrCode[i, j] = range == null ? m_rds.NoData : range.Code;
                }
            }
            return m_rds.CreateLike(strUrl, arrCode) ? 1 : 0;
        }
    }
}

namespace MapGIS.InterExtraction
{
    /// <summary>影像道路跟踪提取</summary>
    public class RsRoadExtract
    {
        public double Width { get; set; }
        public double MaxLength { get; set; }
        public double Angle { get; set; }
        public double Step { get; set; }
        public double StepAngle { get; set; }
        public double Skip { get; set; }

        /// <summary>按影像准备提取；影像未打开时返回false</summary>
        public bool InitEnv(RasterDataSet rds)
        {
            m_rds = rds;
            return rds != null && rds.URL != null;
        }

        public void CloseEnv()
        {
            m_rds = null;
        }

        public void Dispose()
        {
            CloseEnv();
        }

        private RasterDataSet m_rds;

        /// <summary>从种子点沿道路跟踪；返回提取的点数（无影像数据时为0）</summary>
        public int Extract(GeoPoints seeds, ref GeoPoints leftPnts, ref GeoPoints rightPnts)
        {
            leftPnts = new GeoPoints();
            rightPnts = new GeoPoints();
            return 0;
        }
    }

    /// <summary>多光谱影像类型</summary>
    public enum MSImgClassifyType
    {
        mctTM,
        mctHJ,
        mctLandSat8,
        mctSPOT
    }

    /// <summary>提取的地物类型</summary>
    public enum MSWaterType
    {
        mwtWater
    }

    /// <summary>影像水体提取</summary>
    public class RasWaterExtractTool : System.IDisposable
    {
        private RasterDataSet m_rds;
        private SFeatureCls m_sfclsRes;

        public MSWaterType Type { get; set; }
        public MSImgClassifyType ImgType { get; private set; }
        public double MinArea { get; set; }
        public int MaxPnts { get; set; }

        /// <summary>按影像、结果类和影像类型准备提取；影像未打开或没有结果类时返回false</summary>
        public bool InitEnv(RasterDataSet rds, SFeatureCls sfclsRes, MSImgClassifyType type)
        {
            m_rds = rds;
            m_sfclsRes = sfclsRes;
            ImgType = type;
            return rds != null && rds.URL != null && sfclsRes != null;
        }

        /// <summary>在范围内从种子点提取水体区写入结果类；返回提取的区数（无影像数据时为0）</summary>
        public int Extract(Rect rect, GeoPoints seeds)
        {
            return 0;
        }

        /// <summary>在范围内沿画出的线提取水体区；返回提取的区数（无影像数据时为0）</summary>
        public int Extract(Rect rect, GeoVarLine line)
        {
            return 0;
        }

        public void CloseEnv()
        {
            m_rds = null;
            m_sfclsRes = null;
        }

        public void Dispose()
        {
            CloseEnv();
        }
    }
}
