// Stand-in for MapGIS: raster analysis. No image analysis is done: the extractions prepare on an opened raster and
// extract nothing (0 points or regions); the other operations report failure (0).
using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.GeoRaster;
using MapGIS.GeoObjects.Geometry;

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

        /// <summary>计算地形因子到strUrl；无栅格数据时返回0</summary>
        public int RsCalTerrainFacter(string strUrl, int iType, double dZFactor)
        {
            return 0;
        }
    }

    /// <summary>栅格矢量化</summary>
    public class RasTrans
    {
        /// <summary>栅格转为区写入sfcls；无栅格数据时返回0</summary>
        public int ConvertRasDataSetToVector(RasterDataSet rds, int iBand, int iMinArea, bool bSmooth, double dTol, SFeatureCls sfcls, object reserved)
        {
            return 0;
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

        /// <summary>按值域重分类到新栅格；无栅格数据时返回0</summary>
        public int RsReClassDemToNewLayer(string strFld, MapGIS.RasCommonObj.TraceInfo_Stru[] scope, string strUrl, int iType)
        {
            return 0;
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
