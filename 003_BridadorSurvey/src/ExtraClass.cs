/*
 * Plain data holders for area totals and spatial overlay results; every field and property starts
 * at zero and there is no logic, so callers fill and read them directly.
 */
using System.Collections.Generic;

namespace Bridador.Survey
{
    #region 统计
    public class StruJBNTMJ
    {
        /// <summary>图斑面积</summary>
        public double dTBMJ = 0;
        /// <summary>地类图斑面积</summary>
        public double dTBDLMJ = 0;

        public StruJBNTMJ()
        { }
    }
    #endregion
    #region 空间叠加分析用到的实体类
    /// <summary>
    /// One record per feature keyed by DltbID, pairing its area values with the IDs collected in
    /// pTempLst.
    /// </summary>
    public class RegSameInfo
    {
        public long DltbID { get; set; }
        /// <summary>
        /// 底图地面
        /// </summary>
        public double dDltbmpArea { get; set; }
        /// <summary>
        /// 图斑面积
        /// </summary>
        public double dDltbTbArea { get; set; }
        /// <summary>
        /// 临时满足条件的图斑ID（里面是图斑相交的ID） 
        /// </summary>
        public List<long> pTempLst { get; set; }
        /// <summary>
        /// 图斑
        /// </summary>
        public double dSmpArea { get; set; }

        public double dSTbArea { get; set; }

        public RegSameInfo()
        {
            DltbID = 0;
            dDltbmpArea = 0;
            dDltbTbArea = 0;
            // The list is created here so callers can add IDs without a null check.
            pTempLst = new List<long>();
            dSmpArea = 0;
            dSTbArea = 0;
        }

    }

    #endregion
}
