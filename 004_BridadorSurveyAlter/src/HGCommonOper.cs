/*
 * Decides whether a pair of line features in a feature class differs by comparing their attribute
 * records field by field. The first two OIDs in the array name the pair, and a non-positive OID
 * means that side is absent. One absent side counts as a change, while two absent sides count as
 * no change.
 */
using MapGIS.GeoDataBase;
using System;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 红线需要操作的通过类
    /// </summary>
    public class HGCommonOper
    {
        /// <summary>
        /// 判断地图要素图层的要素是否需要更新
        /// </summary>
        /// <param name="sfcls">操作的要素图层</param>
        /// <param name="aryOids">传入UpdateDLG方法的OidArray</param>
        /// <param name="aryFldName">判断的字段集合</param>
        public static bool IsLineUpdate(SFeatureCls sfcls, long[] aryOids, string[] aryFldName)
        {
            if (aryOids[0] <= 0 && aryOids[1] <= 0)
            {
                return false;
            }

            // Only the first two elements are read, so the array needs at least two entries or
            // indexing throws.
            if (aryOids[0] > 0 && aryOids[1] > 0)
            {
                #region 判断线图层属性

                object valOld1;
                object valOld2;
                string strVal1;
                string strVal2;

                var recOld1 = sfcls.GetAtt(aryOids[0]);
                var recOld2 = sfcls.GetAtt(aryOids[1]);
                // Returns on the first differing field. Values are compared as trimmed strings, so
                // "5 " equals "5", and both being null counts as equal.
                foreach (var fldName in aryFldName)
                {
                    valOld1 = recOld1.get_FldVal(fldName);
                    valOld2 = recOld2.get_FldVal(fldName);

                    if (valOld1 != null || valOld2 != null)
                    {
                        if (valOld1 != null && valOld2 != null)
                        {
                            strVal1 = valOld1.ToString().Trim();
                            strVal2 = valOld2.ToString().Trim();
                            if (strVal1 != strVal2)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Null on only one side counts as a difference and returns true.
                            return true;
                        }
                        
                    }
                }

                #endregion
            }
            else
            {
                // Exactly one positive OID, such as {12, 0}, counts as a change.
                return true;
            }

            // Reached when every listed field matched, or when the field list is empty.
            return false;
        }
    }
}
