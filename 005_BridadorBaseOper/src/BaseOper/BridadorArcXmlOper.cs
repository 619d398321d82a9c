/*
 * Wraps XmlElement lookups so that a null element or an empty path gives null, an empty string or
 * a default instead of an exception, and collects the leaf elements of a subtree.
 */
using System.Collections.Generic;
using System.Xml;

namespace Bridador.BaseOper
{
    /// <summary>
    /// XML节点与属性的读取
    /// </summary>
    public class BridadorArcXmlOper
    {
        /// <summary>
        /// 按XPath在节点下找元素，找不到返回null
        /// </summary>
        public static XmlElement xmlFindElement(XmlElement elem, string strXPath, XmlNamespaceManager nsmgr)
        {
            if (elem == null || string.IsNullOrEmpty(strXPath))
            {
                return null;
            }
            // Without a namespace manager the XPath cannot use prefixes. A match that is not an
            // element, such as an attribute or a text node, also gives null.
            return (nsmgr == null ? elem.SelectSingleNode(strXPath) : elem.SelectSingleNode(strXPath, nsmgr)) as XmlElement;
        }

        /// <summary>
        /// 元素的属性值，没有时返回空串
        /// </summary>
        public static string xmlGetAtt(XmlElement elem, string strAttName)
        {
            // GetAttribute returns an empty string for an absent attribute, so an absent attribute
            // and a null element look the same to callers.
            return elem == null ? "" : elem.GetAttribute(strAttName);
        }

        /// <summary>
        /// 元素的整数属性值，没有或不是整数时返回nDefault
        /// </summary>
        public static int xmlGetAttInt(XmlElement elem, string strAttName, int nDefault)
        {
            int nValue;
            // For example, "12" gives 12, while "" or "1.5" gives nDefault.
            return int.TryParse(xmlGetAtt(elem, strAttName), out nValue) ? nValue : nDefault;
        }

        /// <summary>
        /// 按文档顺序收集elem之下（含elem）没有子元素的元素
        /// </summary>
        public static void FindInnerMostNodeList(XmlElement elem, ref List<XmlElement> lstNodes)
        {
            if (elem == null)
            {
                return;
            }
            // A null list is created here and handed back through ref, so callers may pass null.
            if (lstNodes == null)
            {
                lstNodes = new List<XmlElement>();
            }
            bool bHasChild = false;
            foreach (XmlNode node in elem.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null)
                {
                    bHasChild = true;
                    FindInnerMostNodeList(child, ref lstNodes);
                }
            }
            // Only element children count, so an element holding only text is a leaf. Recursing
            // before adding keeps the leaves in document order.
            if (!bHasChild)
            {
                lstNodes.Add(elem);
            }
        }
    }
}
