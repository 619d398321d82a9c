/*
 * Holds the inputs for an alter-merge run in public fields: a flag, a double, field, layer and
 * directory names, layer info, two split feature classes and several OID lists. It has no logic;
 * callers fill and read the fields directly.
 */
using MapGIS.GeoDataBase;
using System.Collections.Generic;

namespace Bridador.SurveyAlter
{
    // 参与变更结合的参数
    public class AlterParamer
    {
        public bool _bUnionZd;
        public double dEsp;
        public string strFldGrp;
        public string strFldArea;
        public string strFldBal;
        public string strTwoDotLin;

        public string StrZDName;
        public string StrJZXName;
        public string StrJZDName;
        public string strDir;

        public MG_LayerInfo lyrRegInfo;
        public MG_LayerInfo lyrArcInfo;
        public MG_LayerInfo lyrNodInfo;

        public SFeatureCls sfclsSplitLin;
        public SFeatureCls sfclsSplitReg;

        /// <summary>
        /// No constructor runs here, so these lists stay null until a caller assigns them.
        /// </summary>
        public List<long> arrlNullZddmOIDs;
        // 主控里有带有zddm的村级面的，填充为最后一个
        public List<List<long>> arrArrFzOIDs;
        // 主控
        public List<List<long>> arrArrNoFzOIDs;
        // 非主控

        public long[] m_lResLst;
    }
}
