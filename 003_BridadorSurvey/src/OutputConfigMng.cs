/*
 * Keeps a static, lazily loaded cache of per-layer group-export settings read from an XML file
 * under the main configuration path, and writes single entries back to that file. GetGroupCfglst
 * parses each Root/Layer element into an OutputItem. GetConfigContent fills the cache on first use
 * and looks up one layer. SaveConfig replaces or adds that layer's element, saves the file and
 * then reloads the cache with bUpdate set, so later lookups see the new values. All three methods
 * share the static list and the file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 图层分组导出配置文件管理类
    /// </summary>
    public class OutputConfigMng
    {
        /// <summary>
        /// Shared cache for every caller. GetConfigContent can set it to null when the file is
        /// missing, so each method rechecks it before use.
        /// </summary>
        private static List<OutputItem> m_groupOutItmlst = new List<OutputItem>();

        /// <summary>
        /// Resolved once, when the class is first used, so a later change to the main configuration
        /// path is not picked up.
        /// </summary>
        private static string m_strFilePath = BaseOperate.GetMainConfigPath() + @"\CommSurvey\图层分组导出.xml";

        /// <summary>
        /// 获取图层分组导出的配置文件集合
        /// </summary>
        /// <param name="bUpdate"></param>
        /// <returns></returns>
        public static List<OutputItem> GetGroupCfglst(bool bUpdate=false)
        {
            // Without bUpdate, a non-empty cache is returned as is. An empty or null cache falls
            // through and is loaded from disk.
            if (!bUpdate)
            {
                if (m_groupOutItmlst!=null&&m_groupOutItmlst.Count>0)
                {
                    return m_groupOutItmlst;                
                }
            }

            // A missing file returns null but leaves the existing cache untouched.
            if (!File.Exists(m_strFilePath))
            {
                DebugTool.yDebugStr("图层分组导出配置文件不存在!");
                return null;
            }

            if (m_groupOutItmlst==null)
            {
                m_groupOutItmlst = new List<OutputItem>();
            }

            if (bUpdate)
            {
                // Clearing only on reload avoids duplicate entries. On a first load the list is
                // already empty.
                m_groupOutItmlst.Clear();
            }

            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(m_strFilePath);

                System.Xml.XmlNodeList rootnodelst = xmlDoc.SelectNodes("Root/Layer");

                if (rootnodelst!=null&&rootnodelst.Count>0)
                {
                    foreach (System.Xml.XmlNode itemxmlnode in rootnodelst)
                    {
                        // Elements that lack any of the four attributes are skipped. Attributes
                        // may be present but empty, and only the name must be non-blank.
                        if (itemxmlnode.Attributes["name"] == null || itemxmlnode.Attributes["GroupValFields"] == null || itemxmlnode.Attributes["OutRuleName"] == null || itemxmlnode.Attributes["Type"] == null)
                        {
                            continue;
                        }
                        string strLyrName = itemxmlnode.Attributes["name"].Value;

                        if (string.IsNullOrWhiteSpace(strLyrName))
                        {
                            continue;
                        }

                        string strGroupFlds = itemxmlnode.Attributes["GroupValFields"].Value;

                        string strRuleName = itemxmlnode.Attributes["OutRuleName"].Value;

                        string strType = itemxmlnode.Attributes["Type"].Value;

                        int iType = 0;

                        // Type falls back to 0 when it is not an integer or is negative: "abc" and
                        // "-3" both give 0, while "2" stays 2.
                        if (!int.TryParse(strType, out iType))
                        {
                            iType = 0;
                        }
                        else if (iType < 0)
                        {
                            iType = 0;
                        }

                        OutputItem item = new OutputItem()
                        {
                            strLyrName = strLyrName,
                            strGroupFlds = strGroupFlds,
                            strRuleName = strRuleName,
                            iType = iType
                        };

                        m_groupOutItmlst.Add(item);
                    }
                }  
            }
            catch(Exception ex)
            {
                // Errors are only logged. Items added before the failure stay in the list and are
                // returned.
                DebugTool.yDebugStr("图层分组导出配置文件读取错误");
                DebugTool.yDebugStr(ex.ToString());
            }

            return m_groupOutItmlst;
        }

        /// <summary>
        /// 根据图层获取配置
        /// </summary>
        /// <param name="strLyrname"></param>
        /// <returns></returns>
        public static OutputItem GetConfigContent(string strLyrname)
        {
            if (string.IsNullOrWhiteSpace(strLyrname))
            { 
                return null; 
            }

            if (m_groupOutItmlst == null || m_groupOutItmlst.Count == 0)
            {
                // Lazily loads the cache. If the file is missing, this stores null in the shared
                // field, which GetGroupCfglst recreates on its next load.
                m_groupOutItmlst = GetGroupCfglst();
            }

            if (m_groupOutItmlst == null || m_groupOutItmlst.Count == 0)
            {
                return null;
            }

            // Matching is an exact, case-sensitive comparison of the layer name. With duplicate
            // names, the first entry in file order is returned.
            List<OutputItem> outItmlst = (from x in m_groupOutItmlst
                                          where x.strLyrName.Equals(strLyrname)
                                          select x).ToList();

            if (outItmlst == null || outItmlst.Count == 0)
            {
                return null;
            }

            return outItmlst[0];
        }

        public static void SaveConfig(OutputItem item)
        {
            // Items without a layer name are ignored, because the name is the key that identifies
            // the Layer element in the file.
            if (item == null || string.IsNullOrWhiteSpace(item.strLyrName))
            {
                return;
            }
            try
            {
                DebugTool.yDebugStr("正在保存配置:" + item.strLyrName);
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;

                // A missing file is first created with a Root element holding one default Layer
                // entry ("地类图斑", type 0, empty fields and rule). The item is then merged in below,
                // the same way as for an existing file.
                if (!File.Exists(m_strFilePath))
                {
                    System.Xml.XmlElement root=xmlDoc.CreateElement("Root");
                    xmlDoc.AppendChild(root);

                    System.Xml.XmlElement layeritem = xmlDoc.CreateElement("Layer");
                    root.AppendChild(layeritem);

                    System.Xml.XmlAttribute attrName = xmlDoc.CreateAttribute("name");
                    attrName.InnerText = "地类图斑";

                    System.Xml.XmlAttribute attrGroupFld = xmlDoc.CreateAttribute("GroupValFields");
                    attrGroupFld.InnerText = "";

                    System.Xml.XmlAttribute attrOutRule = xmlDoc.CreateAttribute("OutRuleName");
                    attrOutRule.InnerText = "";

                    System.Xml.XmlAttribute attrType = xmlDoc.CreateAttribute("Type");
                    attrType.InnerText = "0";

                    layeritem.Attributes.Append(attrName);
                    layeritem.Attributes.Append(attrGroupFld);
                    layeritem.Attributes.Append(attrOutRule);
                    layeritem.Attributes.Append(attrType);

                    root.AppendChild(layeritem);

                    xmlDoc.Save(m_strFilePath);
                }
                else
                {
                    xmlDoc.Load(m_strFilePath);
                }

                // Root is looked up in the loaded document and created if it is absent.
                System.Xml.XmlNode curNode = xmlDoc.SelectSingleNode("Root");

                System.Xml.XmlElement curElement = null;

                if (curNode == null)
                {
                    curElement = xmlDoc.CreateElement("Root");
                    xmlDoc.AppendChild(curElement);
                }
                else
                {
                    curElement = curNode as System.Xml.XmlElement;
                }

                if (curElement == null)
                {
                    DebugTool.yDebugStr("保存失败:无法获取Root节点");
                    return;
                }

                System.Xml.XmlNode itemNode = null;

                // Finds the first Layer whose name matches the item exactly. Any later duplicates
                // are left in place.
                foreach (System.Xml.XmlNode layerNode in curElement.SelectNodes("Layer"))
                {
                    if (layerNode.Attributes != null && layerNode.Attributes["name"] != null && layerNode.Attributes["name"].Value == item.strLyrName)
                    {
                        itemNode = layerNode;
                        break;
                    }
                }

                System.Xml.XmlElement itemElement = null;

                if (itemNode != null)
                {
                    // The old entry is taken out of Root, so the updated entry ends up appended as
                    // the last Layer. When RemoveChild returns the node, a fresh element is
                    // created below.
                    System.Xml.XmlNode tmpNode = curElement.RemoveChild(itemNode);

                    if (tmpNode == null)
                    {
                        itemElement = itemNode as System.Xml.XmlElement;
                    }                
                }
                
                if (itemElement==null)
                {
                    itemElement = xmlDoc.CreateElement("Layer");   
                }

                // SetAttribute overwrites existing values, so the written element carries exactly
                // the item's four settings.
                itemElement.SetAttribute("name", item.strLyrName);
                itemElement.SetAttribute("GroupValFields", item.strGroupFlds);
                itemElement.SetAttribute("OutRuleName", item.strRuleName);
                itemElement.SetAttribute("Type", item.iType.ToString());

                curElement.AppendChild(itemElement);

                xmlDoc.Save(m_strFilePath);

                // Reloading with bUpdate clears and refills the shared cache, so GetConfigContent
                // returns the saved values.
                GetGroupCfglst(true);
                DebugTool.yDebugStr("保存成功!");
            }
            catch(Exception ex)
            {
                // Failures are only logged. The caller gets no indication, and the cache is not
                // reloaded.
                DebugTool.yDebugStr(ex.ToString());
                DebugTool.yDebugStr("保存配置文件失败!");
            }
        }
    }


    /// <summary>
    /// 配置项
    /// </summary>
    public class OutputItem
    {
        public string strLyrName = "";

        public string strGroupFlds = "";

        public string strRuleName = "";

        /// <summary>
        /// 0 is also the value GetGroupCfglst assigns when the Type attribute is not a non-negative
        /// integer.
        /// </summary>
        public int iType = 0;
    }
}
