/*
 * Decides whether a line feature counts as updated by comparing the attribute records of two
 * object IDs in the same feature class. There is one static method and no shared state. The caller
 * passes the two IDs in the first two slots of aryOids, along with the fields to compare.
 */
using System;
using System.Windows.Forms;
using Bridador.BaseSurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.BaseDC;
using Bridador.IntegrityCheck;
using Bridador.BaseGisOper;
using Bridador.Code;
using Bridador.GisOper;
using MapGIS.MapEditor.Plugin;
using Bridador.SurveyAlter;

namespace Bridador.SurveyAlter
{
    public class DOCommonOper
    {
        /// <summary>
        /// 线对象是否更新
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="aryOids"></param>
        /// <param name="aryFldName"></param>
        /// <returns></returns>
        public static bool IsLineUpdate(SFeatureCls sfcls, long[] aryOids, string[] aryFldName)
        {
            // Only the first two entries of aryOids are read, so the array needs at least two
            // elements. When neither ID is positive, there is nothing to compare and the result is
            // false.
            if (aryOids[0] <= 0 && aryOids[1] <= 0)
            {
                return false;
            }

            if (aryOids[0] > 0 && aryOids[1] > 0)
            {
                Object fldValue1 = null;
                Object fldValue2 = null;
                string val1 = null;
                string val2 = null;

                Record rd1 = sfcls.GetAtt(aryOids[0]);
                Record rd2 = sfcls.GetAtt(aryOids[1]);

                foreach (var fld in aryFldName)
                {
                    fldValue1 = rd1.get_FldVal(fld);
                    fldValue2 = rd2.get_FldVal(fld);
                    // A field that is null on both records is treated as equal and skipped.
                    if (fldValue1 == null && fldValue2 == null)
                    {
                        continue;
                    }
                    if (fldValue1 != null && fldValue2 != null)
                    {
                        // Values are compared as trimmed strings, so "A " and "A" count as
                        // unchanged.
                        val1 = fldValue1.ToString().Trim();
                        val2 = fldValue2.ToString().Trim();
                        if (val1 != val2)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // A value on only one side counts as a change.
                        return true;
                    }
                }
                return false;
            }
            // Exactly one positive ID means one side exists and the other does not, and this
            // counts as an update.
            return true;
        }
    }
}
