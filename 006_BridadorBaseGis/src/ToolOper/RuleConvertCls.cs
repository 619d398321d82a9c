/*
 * Two small lookup tables that fall back to a default instead of throwing on unknown keys. The
 * first maps Chinese topology-rule display names to SPTopologyRuleType values. The second keeps an
 * output code for each field name of a layer-folder node.
 */
using System.Collections.Generic;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 拓扑规则名与规则类型的对应
    /// </summary>
    public class RuleConvertCls
    {
        /// <summary>
        /// Keys are exact display names. Lookup is case- and punctuation-sensitive; only the
        /// caller's surrounding spaces are removed before matching.
        /// </summary>
        private static readonly Dictionary<string, SPTopologyRuleType> s_dicRule = new Dictionary<string, SPTopologyRuleType>()
        {
            { "(区)必须被(区)包含", SPTopologyRuleType.PolygonInside },
            { "(点)必须与(点)重合", SPTopologyRuleType.enumSPRULE_POINT_MUST_COINCIDENT_WITH_POINT },
            { "(区)不能有岛", SPTopologyRuleType.emPolygonIsland },
            { "(区)不能自重叠", SPTopologyRuleType.RingSelfOverlapping },
            { "(区)不能相互重叠", SPTopologyRuleType.RingSelfOverlapping },
        };

        /// <summary>
        /// 规则名对应的规则；不认识的为 Undefined
        /// </summary>
        public static SPTopologyRuleType ConvertTopoRuleType(string strRuleName)
        {
            SPTopologyRuleType type;
            // A null name goes straight to Undefined. Otherwise the name is trimmed first, so "
            // (区)不能有岛 " still resolves to emPolygonIsland.
            return strRuleName != null && s_dicRule.TryGetValue(strRuleName.Trim(), out type) ? type : SPTopologyRuleType.Undefined;
        }
    }

    /// <summary>
    /// 产品树中的图层目录节点：按名称字段取输出代码
    /// </summary>
    public class LayerFolderNode
    {
        private Dictionary<string, string> m_dicOutputCode = new Dictionary<string, string>();

        /// <summary>
        /// 节点的名称字段
        /// </summary>
        public string StrFldName { get; set; }

        public void SetOutputCode(string strFldName, string strCode)
        {
            // A null field name is stored under the empty key, so null and "" share one code.
            // Setting the same name again overwrites the earlier code.
            m_dicOutputCode[strFldName ?? ""] = strCode;
        }

        /// <summary>
        /// 字段的输出代码；未设为空串
        /// </summary>
        public string GetOutputCodeByFldName(string strFldName)
        {
            string strCode;
            // A null name is looked up under the empty key, so it finds a code that was set with
            // null or "".
            return m_dicOutputCode.TryGetValue(strFldName ?? "", out strCode) ? strCode : "";
        }
    }
}
