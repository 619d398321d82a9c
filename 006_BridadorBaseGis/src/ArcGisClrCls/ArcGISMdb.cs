using System;
using System.Collections.Generic;
using Bridador.BaseOper;

namespace ArcGisClrCls
{
    /// <summary>
    /// ArcGIS个人地理数据库(.mdb)的版本
    /// </summary>
    public enum SDEVerSionType
    {
        Unknown = 0,
        UnKnown = Unknown,
        SDEVER_93 = 1,
        ArcGisVer93 = SDEVER_93,
        SDEVER_100 = 2,
        ArcGisVer10 = SDEVER_100
    }

    /// <summary>
    /// ArcGIS图层类型
    /// </summary>
    public enum ArcGISLayerTypeEx
    {
        /// <summary>不是点、线、区要素类(或无法判断)</summary>
        SDE_LYR_NONE = 0,
        SDE_LYR_FEATURE_POINT,
        SDE_LYR_FEATURE_LINE,
        SDE_LYR_FEATURE_REGION
    }

    /// <summary>
    /// 要取的数据集类型
    /// </summary>
    public enum SFilter
    {
        sfFeature = 1
    }

    /// <summary>
    /// 判断ArcGIS个人地理数据库。它是Access(Jet)库，这里没有Jet/ACE引擎，读不了，一律判为未知
    /// </summary>
    public static class ArcGISMdb
    {
        /// <summary>
        /// 判断版本；读不了库时eType为Unknown，返回false
        /// </summary>
        public static bool JudgeSDE10or93(string strMdbPath, ref SDEVerSionType eType)
        {
            eType = SDEVerSionType.Unknown;
            DebugTool.yDebugStr(string.Format("无法读取ArcGIS个人地理数据库{0}：没有Access(Jet/ACE)引擎", strMdbPath));
            return false;
        }

        /// <summary>
        /// 要素类的几何类型；读不了库时为SDE_LYR_NONE
        /// </summary>
        public static ArcGISLayerTypeEx JedgeSDEGeoType(string strMdbPath, string strClsName, SDEVerSionType eType)
        {
            return ArcGISLayerTypeEx.SDE_LYR_NONE;
        }
    }

    /// <summary>
    /// ArcGIS个人地理数据库转入MapGIS。同上，没有Access引擎时不能转换
    /// </summary>
    public static class ArcMdbToMapGIS
    {
        /// <summary>
        /// 库中某类数据集的名称；读不了库时为空表
        /// </summary>
        public static List<string> CLR_GetArcMDBClsNameList(string strMdbPath, short nFilter, int nVer)
        {
            return new List<string>();
        }

        /// <summary>
        /// 要素类转入hDb所指的库，返回新类ID；读不了库时返回-1
        /// </summary>
        public static int CLR_CvtArcMDBToMpSFCls(string strMdbPath, string strSrcName, IntPtr hDb, string strDsName, string strDesName, int nVer)
        {
            DebugTool.yDebugStr(string.Format("无法转换{0}中的{1}：没有Access(Jet/ACE)引擎", strMdbPath, strSrcName));
            return -1;
        }
    }
}

namespace ArcGisClrCls
{
    /// <summary>
    /// MapGIS类转出到ArcGIS个人地理数据库(.mdb)。要写Access库，这里没有Jet/ACE引擎，不能转换
    /// </summary>
    public static class MapGisToArcMdb
    {
        /// <summary>要素类转出，返回新类ID；不能转换时返回-1</summary>
        public static int CLR_CvtMpSFClsToArcMDB(string strMdbPath, System.IntPtr hCls, int nVer, string strDsName, string strDesName)
        {
            Bridador.BaseOper.DebugTool.yDebugStr(string.Format("无法转出到{0}：没有Access(Jet/ACE)引擎", strMdbPath));
            return -1;
        }

        /// <summary>对象类转出，返回新类ID；不能转换时返回-1</summary>
        public static int CLR_CvtMpObjClsToArcMDB(string strMdbPath, System.IntPtr hCls, int nVer, string strDesName)
        {
            Bridador.BaseOper.DebugTool.yDebugStr(string.Format("无法转出到{0}：没有Access(Jet/ACE)引擎", strMdbPath));
            return -1;
        }
    }
}
