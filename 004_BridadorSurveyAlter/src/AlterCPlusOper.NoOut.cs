/*
 * Overload of UnionRegAndArcByAtt for callers that don't need output OIDs: it forwards every
 * argument and passes null as the last one.
 */
using System;

namespace Bridador.SurveyAlter
{
    public partial class AlterCPlusOper
    {
        /// <summary>
        /// 按属性合并区与弧段，不取输出OID
        /// </summary>
        public static Int64 UnionRegAndArcByAtt(IntPtr pSfclsReg, Int64[] InOid, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp, string strFldList, string strAreaFldList)
        {
            return UnionRegAndArcByAtt(pSfclsReg, InOid, pSfclsArc, pSfclsNod, dEsp, strFldList, strAreaFldList, null);
        }
    }
}
