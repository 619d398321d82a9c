/*
 * Walks the template tree and matches each leaf to a source class. The result is written onto the
 * leaf's XML element as attributes HasMatched, DestName and SrcUrl.
 */
using System.Xml;

namespace Bridador.SurveyAlter
{
    public partial class CreatePrj
    {
        /// <summary>
        /// 将模板树的每个叶子与Hdf中同名、同几何类型的类匹配，结果写入节点属性HasMatched、DestName、SrcUrl
        /// </summary>
        private void MatchCls(MatchInfo matchInfo)
        {
            if (matchInfo == null)
            {
                return;
            }
            // Inner nodes only recurse and are never matched themselves; only leaves reach the
            // matching below.
            if (matchInfo.Children != null && matchInfo.Children.Count > 0)
            {
                foreach (MatchInfo child in matchInfo.Children)
                {
                    MatchCls(child);
                }
                return;
            }
            XmlElement xmlEle = matchInfo.Obj as XmlElement;
            // Leaves without an XML element or without a template class name are left untouched,
            // with no attributes written.
            if (xmlEle == null || string.IsNullOrEmpty(matchInfo.StrTemplateSfclsName))
            {
                return;
            }
            string strUrl = "";
            // The leaf's geometryType attribute and the template name select the candidate; an
            // empty or null name means no match.
            string strName = GetMatchClsName(xmlEle.GetAttribute("geometryType"), matchInfo.StrTemplateSfclsName, ref strUrl);
            bool bMatched = !string.IsNullOrEmpty(strName);
            matchInfo.StrMatchSfclsName = strName;
            xmlEle.SetAttribute("HasMatched", bMatched ? "true" : "false");
            // Without a match DestName falls back to the template name, so every processed leaf
            // gets a destination name.
            xmlEle.SetAttribute("DestName", bMatched ? strName : matchInfo.StrTemplateSfclsName);
            if (bMatched)
            {
                // SrcUrl is only written on a match, as target database URL / XClsType attribute /
                // matched name. A leaf that was matched on an earlier pass and not on this one
                // keeps its old SrcUrl.
                xmlEle.SetAttribute("SrcUrl", string.Format("{0}/{1}/{2}", m_strDesGdbUrl, xmlEle.GetAttribute("XClsType"), strName));
            }
        }
    }
}
