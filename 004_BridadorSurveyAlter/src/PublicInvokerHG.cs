/*
 * Shows a modal region-tree dialog, optionally pre-focusing one region code. Returns the checked
 * regions, or null unless the user confirms.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Bridador.BaseOneMap;

namespace Bridador.SurveyAlter
{
    internal class PublicInvokerHG
    {
        /// <summary>
        /// 选择行政区划
        /// </summary>
        /// <param name="levelDepth">行政区划级数</param>
        /// <param name="strCodeCanlst">可选取的区划编码集合</param>
        public static List<BaseRegionObject> SelectRegion(string rootRegionCode, int levelDepth, bool bMulSel, List<string> strCodeCanlst = null, bool hasYear = true, string strSelRegionCode = "")
        {
            var formRegion = new FormRegionTreeHG(rootRegionCode, levelDepth, bMulSel, strCodeCanlst, hasYear);
            //是否指定区划选中
            if (!string.IsNullOrEmpty(strSelRegionCode))
            {
                // Runs before ShowDialog so the requested node is already focused when the dialog
                // opens.
                BasePublicUIOper.SetFocusedRegionNode(formRegion.CurRegionTree, strSelRegionCode);
            }
            // Any result other than OK, such as Cancel or closing the window, yields null rather
            // than an empty list.
            if (formRegion.ShowDialog() == DialogResult.OK)
                return formRegion.ArrCheckedNode;
            else
                return null;
        }
    }
}
