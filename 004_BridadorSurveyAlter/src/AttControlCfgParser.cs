/*
 * Loads per-layer attribute-control settings from an XML file into the XmlSerializer-mapped
 * classes below and answers lookups on them. GetSingleAttLayer deserializes the whole file on
 * every call and picks the first layer whose name and type match. It then splits that layer's
 * pipe-separated "values" and "relateFld" strings into lists, which the other lookups read.
 * GetDefauleVal keeps the last loaded layer in the shared static m_attLayer and reloads only when
 * a different layer name is asked for. GetSingleAttLayer also overwrites that cache and the static
 * path. GetRelatedFldlst and GetAreaValuesFldlst read only those derived lists, so they expect an
 * AttCodeItem that went through GetSingleAttLayer.
 */
using Bridador.BaseOper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Bridador.SurveyAlter
{
    public class AttControlCfgParser
    {
        /// <summary>
        /// Path of the settings file. Every GetSingleAttLayer call resets it, either to the file
        /// passed in or back to this default, so it always reflects the last call.
        /// </summary>
        static string m_strPath = BaseOperate.GetMainConfigPath() + @"\Alter\AttControl.xml";
        /// <summary>
        /// Last layer loaded, shared by GetDefauleVal (as a cache) and GetSingleAttLayer (which
        /// overwrites it on every successful lookup).
        /// </summary>
        static AttLayer m_attLayer = null;
        /// <summary>
        /// 获取配置的字段默认值
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="strDefaultKey">字段名称</param>
        /// <returns></returns>
        public static string GetDefauleVal(string strLyrName, string strDefaultKey)
        {
            // Blank arguments return "" without touching the cached layer.
            if (string.IsNullOrWhiteSpace(strLyrName) || string.IsNullOrWhiteSpace(strDefaultKey))
            {
                return "";
            }

            String strRtnVal = "";
            // The cache is checked by name only. A layer stored by an earlier GetSingleAttLayer
            // call with a non-empty type and the same name is therefore reused here as it is.
            if (m_attLayer == null || m_attLayer.name != strLyrName)
            {
                // This can store null when the file is missing or has no matching layer, so the
                // next call loads again.
                m_attLayer = GetSingleAttLayer(strLyrName);
            }
            if (m_attLayer != null)
            {
                if (m_attLayer.defaultKeys != null)
                {
                    try
                    {
                        // Field names are matched exactly and case-sensitively. The first
                        // DefaultKey wins over later duplicates, and no match leaves the result
                        // "".
                        var tempDefauleKeys = m_attLayer.defaultKeys.Where(x => x.strkey == strDefaultKey).ToList();
                        if (tempDefauleKeys != null && tempDefauleKeys.Count > 0)
                        {
                            strRtnVal = tempDefauleKeys[0].strVal;
                        }
                    }
                    catch
                    {
                        strRtnVal = "";
                    }
                }
            }

            return strRtnVal;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="strLyrName"></param>
        /// <param name="strAttControlXmlFilePath"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        public static AttLayer GetSingleAttLayer(string strLyrName, string strAttControlXmlFilePath = "", string strType = "")
        {
            // A blank layer name returns null before the path or the cache is changed.
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                DebugTool.yDebugStr("获取属性控制相关配置文件失败:传入图层名为空");
                return null;
            }
            // A given path is used only if that file exists; otherwise the default path is used
            // without notice.
            if (!string.IsNullOrEmpty(strAttControlXmlFilePath) && System.IO.File.Exists(strAttControlXmlFilePath))
            {
                m_strPath = strAttControlXmlFilePath;
            }
            else
            {
                m_strPath = BaseOperate.GetMainConfigPath() + @"\Alter\AttControl.xml";
            }

            if (!System.IO.File.Exists(m_strPath))
            {
                DebugTool.yDebugStr("获取属性控制相关配置文件失败:文件不存在");
                return null;
            }

            // The file is read and deserialized again on every call; only the chosen layer is
            // kept, in m_attLayer.
            var tempAttControllor = SerializeOper.DeSerialize(typeof(AttControllor), m_strPath) as AttControllor;
            // A file without any Layer element is treated the same as a file that fails to
            // deserialize.
            if (tempAttControllor == null || tempAttControllor.layers == null || 0 == tempAttControllor.layers.Count)
            {
                DebugTool.yDebugStr("获取属性控制相关配置文件失败,配置文件中可能存在错误!");
                return null;
            }
            List<AttLayer> attlayers = null;
            try
            {
                // Both the name and the type must match exactly. With the default type "", only
                // layers whose type attribute is missing or equals "" are found.
                attlayers = tempAttControllor.layers.Where(x => x.name == strLyrName && (x.strType ?? "") == (strType ?? "")).ToList();
            }
            catch
            {
                attlayers = null;
            }

            if (attlayers == null || 0 == attlayers.Count)
            {
                DebugTool.yDebugStr("不存在当前图层的属性配置文件:" + strLyrName);
                return null;
            }
            // Among duplicate name/type pairs the first in file order is used, and it also
            // replaces the shared cache.
            m_attLayer = attlayers[0];
            if (m_attLayer != null)
            {
                if (m_attLayer.filterFields != null)
                {
                    if (!string.IsNullOrWhiteSpace(m_attLayer.filterFields.values))
                    {
                        // String.Split keeps empty entries, so "A||B" gives ["A", "", "B"].
                        var strFldlst = m_attLayer.filterFields.values.Split(new char[] { '|' });
                        if (strFldlst != null && strFldlst.Length > 0)
                        {
                            // The list is built fresh because every call deserializes a new
                            // AttLayer object.
                            m_attLayer.strFilterFldlst = new List<string>();
                            foreach (var strFld in strFldlst)
                            {
                                m_attLayer.strFilterFldlst.Add(strFld);
                            }
                        }
                    }
                }
                if (m_attLayer.attCodeItems != null)
                {
                    foreach (var attCodeItem in m_attLayer.attCodeItems)
                    {
                        // A code item with blank values keeps strValuelst null, and its FldName
                        // settings are not split either, because continue skips the whole item.
                        if (string.IsNullOrWhiteSpace(attCodeItem.values))
                        {
                            continue;
                        }
                        var strValuelst = attCodeItem.values.Split(new char[] { '|' });
                        if (strValuelst == null || strValuelst.Length == 0)
                        {
                            continue;
                        }
                        attCodeItem.strValuelst = strValuelst.ToList();
                        if (attCodeItem.fldNameCfgs != null && attCodeItem.fldNameCfgs.Count > 0)
                        {
                            foreach (var fldNameCfg in attCodeItem.fldNameCfgs)
                            {
                                if (!string.IsNullOrWhiteSpace(fldNameCfg.values))
                                {
                                    // strValuelst is reused as scratch space for each nested
                                    // split.
                                    strValuelst = fldNameCfg.values.Split(new char[] { '|' });
                                    if (strValuelst == null || strValuelst.Length == 0)
                                    {
                                        continue;
                                    }
                                    fldNameCfg.strVallst = strValuelst.ToList();
                                }

                                // For example relateFld="B|C" becomes strRelateFlds ["B", "C"],
                                // which GetRelatedFldlst reads.
                                if (!string.IsNullOrWhiteSpace(fldNameCfg.relatedFld))
                                {
                                    strValuelst = fldNameCfg.relatedFld.Split(new char[] { '|' });
                                    if (strValuelst == null || strValuelst.Length == 0)
                                    {
                                        continue;
                                    }
                                    fldNameCfg.strRelateFlds = strValuelst.ToList();
                                }

                                if (fldNameCfg.wheres != null && fldNameCfg.wheres.Count > 0)
                                {
                                    foreach (var where in fldNameCfg.wheres)
                                    {
                                        if (string.IsNullOrWhiteSpace(where.values))
                                        {
                                            continue;
                                        }

                                        strValuelst = where.values.Split(new char[] { '|' });
                                        if (strValuelst == null || strValuelst.Length == 0)
                                        {
                                            continue;
                                        }
                                        where.strValuelst = strValuelst.ToList();
                                    }
                                }

                            }

                        }

                    }
                }
            }

            return m_attLayer;
        }

        /// <summary>
        /// 获取关联性字段集合
        /// </summary>
        /// <param name="attCodeItem"></param>
        /// <returns></returns>
        public static List<AttFldNameCfg> GetRelatedFldlst(AttCodeItem attCodeItem)
        {
            // Missing input gives null, not an empty list.
            if (attCodeItem == null || attCodeItem.fldNameCfgs == null || attCodeItem.fldNameCfgs.Count == 0)
            {
                return null;
            }
            // Gathers every field name that any FldName of this item names in its relateFld.
            List<string> strRelatedFldlst = new List<string>();
            foreach (var item in attCodeItem.fldNameCfgs)
            {
                var relatedFldlst = item.strRelateFlds;
                if (relatedFldlst == null || relatedFldlst.Count == 0)
                {
                    continue;
                }
                strRelatedFldlst.AddRange(relatedFldlst);
            }
            List<AttFldNameCfg> attFldNameCfgs = null;
            try
            {
                // Returns the field settings whose own name is referenced, in fldNameCfgs order,
                // each at most once. Example: a with relateFld="b|c", plus b and c, returns [b,
                // c].
                attFldNameCfgs = attCodeItem.fldNameCfgs.Where(x => strRelatedFldlst.Contains(x.name)).ToList();
            }
            catch
            {
                attFldNameCfgs = null;
            }

            return attFldNameCfgs;
        }

        /// <summary>
        /// 获取面积计算规则配置相关数据
        /// </summary>
        /// <param name="attCodeItem"></param>
        /// <returns></returns>
        public static List<AttFldNameCfg> GetAreaValuesFldlst(AttCodeItem attCodeItem)
        {
            // Missing input gives null, not an empty list.
            if (attCodeItem == null || attCodeItem.fldNameCfgs == null || attCodeItem.fldNameCfgs.Count == 0)
            {
                return null;
            }

            List<AttFldNameCfg> attFldNameCfgs = null;
            try
            {
                // Keeps only field settings whose strVallst was filled by GetSingleAttLayer; a raw
                // values string alone does not count.
                attFldNameCfgs = attCodeItem.fldNameCfgs.Where(x => x.strVallst != null && x.strVallst.Count > 0).ToList();
            }
            catch
            {
                attFldNameCfgs = null;
            }

            return attFldNameCfgs;
        }

    }

    /// <summary>
    /// 属性约束总配置类
    /// </summary>
    [XmlRoot("AttAlterController")]
    public class AttControllor
    {
        /// <summary>
        /// Layer elements sit directly under the root with no wrapper element; each one becomes one
        /// list entry.
        /// </summary>
        [XmlElement("Layer")]
        public List<AttLayer> layers;

    }

    /// <summary>
    /// 属性约束图层参数
    /// </summary>
    [Serializable]
    public class AttLayer
    {
        [XmlAttribute("name")]
        public string name;

        [XmlAttribute("key")]
        public string strKey;

        /// <summary>
        /// A missing type attribute deserializes to null, which GetSingleAttLayer compares as "".
        /// </summary>
        [XmlAttribute("type")]
        public string strType;

        [XmlElement("FilterFields")]
        public FilterFields filterFields;

        /// <summary>
        /// DefaultKey elements repeat directly under Layer; GetDefauleVal reads them.
        /// </summary>
        [XmlElement("DefaultKey")]
        public List<DefaultKey> defaultKeys;


        [XmlElement("CodeItem")]
        public List<AttCodeItem> attCodeItems;

        /// <summary>
        /// Filled from filterFields.values by GetSingleAttLayer; the XML attributes themselves do
        /// not fill it.
        /// </summary>
        public List<string> strFilterFldlst;
    }

    /// <summary>
    /// 过滤其他字段，即比较独立的非关联性字段
    /// </summary>
    [Serializable]
    public class FilterFields
    {

        [XmlAttribute("values")]
        public string values;
    }

    /// <summary>
    /// 默认值配置
    /// </summary>
    [Serializable]
    public class DefaultKey
    {
        [XmlAttribute("fieldname")]
        public string strkey;

        [XmlAttribute("fieldvalue")]
        public string strVal;
    }
    /// <summary>
    /// 编码约束
    /// </summary>
    [Serializable]
    public class AttCodeItem
    {
        [XmlAttribute("values")]
        public string values;

        [XmlElement("FldName")]
        public List<AttFldNameCfg> fldNameCfgs;

        /// <summary>
        /// Filled from values by GetSingleAttLayer; stays null when values is blank.
        /// </summary>
        public List<string> strValuelst = null;

    }

    /// <summary>
    /// 属性字段约束
    /// </summary>
    [Serializable]
    public class AttFldNameCfg
    {

        [XmlAttribute("name")]
        public string name;

        /// <summary>
        /// For must and editable, a missing attribute deserializes to false.
        /// </summary>
        [XmlAttribute("must")]
        public bool must;

        [XmlAttribute("relateFld")]
        public string relatedFld;

        /// <summary>
        /// Filled from relatedFld by GetSingleAttLayer and read by GetRelatedFldlst.
        /// </summary>
        public List<string> strRelateFlds;

        [XmlAttribute("default")]
        public string strDefVal;

        [XmlAttribute("editable")]
        public bool editable;

        [XmlAttribute("values")]
        public string values;

        [XmlElement("where")]
        public List<AttWhere> wheres;


        /// <summary>
        /// Filled from values by GetSingleAttLayer and used by GetAreaValuesFldlst as its filter.
        /// </summary>
        public List<string> strVallst = null;
    }

    /// <summary>
    /// where条件，也即当where条件满足时,父级的配置将无效
    /// </summary>
    [Serializable]
    public class AttWhere
    {
        /// <summary>
        /// 判断是否成立的条件;格式为Field={values}
        /// </summary>
        [XmlAttribute]
        public string name = "";

        /// <summary>
        /// Unlike AttFldNameCfg, values, default and editable are mapped here as child elements,
        /// not attributes.
        /// </summary>
        [XmlElement("values")]
        public string values;

        [XmlElement("default")]
        public string defVal;

        [XmlElement("editable")]
        public bool editable;

        /// <summary>
        /// Filled from values by GetSingleAttLayer when values is not blank.
        /// </summary>
        public List<string> strValuelst = null;
    }
}
