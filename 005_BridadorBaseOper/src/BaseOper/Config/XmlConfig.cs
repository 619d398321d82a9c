/*
 * Holds string settings for a derived class in an ordered KeyValueStore and moves them to and from
 * an XML file of Item elements under a Config root. The indexer reads and writes memory only, so
 * changes reach disk only when Save is called. Load clears the store before reading, so values set
 * in memory but absent from the file are lost. Save writes every key in insertion order, plus the
 * Caption attribute. Both file methods catch exceptions, log them through DebugTool and return
 * false.
 */
using System;
using System.IO;
using System.Xml;
using Bridador.BaseOper.DataStore;

namespace Bridador.BaseOper.Config
{
    /// <summary>
    /// 键值配置文件：&lt;Config&gt;&lt;Item Key="键" Value="值"/&gt;...&lt;/Config&gt;，派生类给出文件地址与标题
    /// </summary>
    public abstract class XmlConfig
    {
        private readonly KeyValueStore m_store = new KeyValueStore();

        /// <summary>
        /// 配置文件地址
        /// </summary>
        public abstract string XmlPath { get; }

        /// <summary>
        /// 配置的标题
        /// </summary>
        public abstract string Caption { get; }

        /// <summary>
        /// 配置项的值，没有时为空串；赋值在Save时写入文件
        /// </summary>
        public string this[string strKey]
        {
            // Get returns null both for a missing key and for a null key, so callers here always
            // get a string: an unknown key reads as "".
            get { return m_store.Get(strKey) ?? ""; }
            set { m_store.Set(strKey, value); }
        }

        /// <summary>
        /// 从XmlPath读入全部配置项，文件不存在或读失败时返回false
        /// </summary>
        public bool Load()
        {
            // Clearing first means a missing or unreadable file leaves an empty store rather than
            // the previous values.
            m_store.Clear();
            if (string.IsNullOrEmpty(XmlPath) || !File.Exists(XmlPath))
            {
                DebugTool.yDebugStrTime("配置文件不存在:" + XmlPath);
                return false;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources such as a referenced DTD are not fetched
                // while parsing.
                doc.XmlResolver = null;
                doc.Load(XmlPath);
                // Only Item elements directly under the Config root are read. A missing Key
                // attribute reads as "". A repeated key keeps its first position but takes the
                // last value.
                foreach (XmlElement item in doc.SelectNodes("/Config/Item"))
                {
                    m_store.Set(item.GetAttribute("Key"), item.GetAttribute("Value"));
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("读配置失败:" + XmlPath + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 把全部配置项写到XmlPath
        /// </summary>
        public bool Save()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement root = doc.CreateElement("Config");
                // Caption is written as a root attribute, but Load never reads it back.
                root.SetAttribute("Caption", Caption);
                doc.AppendChild(root);
                foreach (string strKey in m_store.Keys)
                {
                    XmlElement item = doc.CreateElement("Item");
                    item.SetAttribute("Key", strKey);
                    item.SetAttribute("Value", m_store.Get(strKey));
                    root.AppendChild(item);
                }
                // The whole file is rewritten, so its content is exactly the keys now in memory.
                doc.Save(XmlPath);
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("写配置失败:" + XmlPath + " " + ex.Message);
                return false;
            }
        }
    }
}
