/*
 * Plain data holders for relations between lines: distance statistics between two lines, left and
 * right neighbours with their distances, and grouped line sets keyed by position. ComparerDL_KD
 * orders the neighbour records by their code's place in a shared order list, then by width value.
 */
using System;
using System.Collections.Generic;

namespace Bridador.Survey
{
    public class Lin2LinInfo
    {
        public double dMaxDis;
        public double dMinDis;
        public double dAvgDis;
        public int iDir;
    }

    /// <summary>
    /// Links a line to its left and right neighbours by object id and distance, with its code and
    /// width value.
    /// </summary>
    public class LRLinInfo
    {
        public long lOid;
        public long rOid;
        public double disL;
        public double disR;
        public string strDLBM = "";
        public double dKD = 0;
        public bool bInFHDM = false;
    }

    public class ComparerDL_KD : IComparer<LRLinInfo>
    {
        /// <summary>
        /// Sorts ascending by the index of strDLBM in CvtXwAndLwOper.LST_DLBM_ORDER. When the
        /// indexes are equal, the larger dKD comes first, so dKD 5 sorts before 3.
        /// </summary>
        public int Compare(LRLinInfo lrLinInfo1, LRLinInfo lrLinInfo2)
        {
            int idx1 = CvtXwAndLwOper.LST_DLBM_ORDER.IndexOf(lrLinInfo1.strDLBM);
            int idx2 = CvtXwAndLwOper.LST_DLBM_ORDER.IndexOf(lrLinInfo2.strDLBM);
            if (idx1 > idx2)
                return 1;
            else if (idx1 < idx2)
                return -1;
            else
            {
                if (lrLinInfo1.dKD > lrLinInfo2.dKD)
                    return -1;
                else if (lrLinInfo1.dKD < lrLinInfo2.dKD)
                    return 1;
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Groups a main line with its related lines, keyed by position in dicRelLine, together with
    /// counts on each side.
    /// </summary>
    public class FHDMObj
    {
        public long lOIDMain;
        public string strDLBMMain;
        public double dMainKD;
        public int iLLinCount;
        public int iRLinCount;
        public Dictionary<int, FHDMLine> dicRelLine;
    }

    /// <summary>
    /// One related line within a group: its geometry, its position, and its left and right
    /// neighbour ids and distances.
    /// </summary>
    public class FHDMLine
    {
        public int iPos;
        public long lOID;
        public string strDLBM;
        public double dMainKD;
        public MapGIS.GeoObjects.Geometry.GeoVarLine varLine;
        public long lOID_L = 0;
        public long lOID_R = 0;
        public double dis_L = 0;
        public double dis_R = 0;
        public bool bUpdated = false;
    }
}
