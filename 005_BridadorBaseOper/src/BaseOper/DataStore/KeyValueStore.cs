/*
 * Keeps string pairs in a dictionary for lookup, plus a list recording each key once in the order
 * it was first added. Updating an existing key therefore changes its value but not its place in
 * the enumeration.
 */
using System.Collections.Generic;

namespace Bridador.BaseOper.DataStore
{
    /// <summary>
    /// 按加入顺序保存的键值表（配置项等）
    /// </summary>
    public class KeyValueStore
    {
        private readonly List<string> m_lstKeys = new List<string>();
        private readonly Dictionary<string, string> m_dicValues = new Dictionary<string, string>();

        /// <summary>
        /// 按加入顺序的键
        /// </summary>
        public IList<string> Keys
        {
            // The read-only wrapper views the live list, so it reflects later Set and Clear calls.
            get { return m_lstKeys.AsReadOnly(); }
        }

        /// <summary>
        /// 键的值，没有时为null
        /// </summary>
        public string Get(string strKey)
        {
            string strValue;
            // A null key returns null here instead of letting the dictionary throw.
            return strKey != null && m_dicValues.TryGetValue(strKey, out strValue) ? strValue : null;
        }

        /// <summary>
        /// 设置键的值，新键加在末尾
        /// </summary>
        public void Set(string strKey, string strValue)
        {
            // A new key goes to the end of the list. Re-setting an existing key skips this, so the
            // list never holds duplicates.
            if (!m_dicValues.ContainsKey(strKey))
            {
                m_lstKeys.Add(strKey);
            }
            m_dicValues[strKey] = strValue;
        }

        public void Clear()
        {
            m_lstKeys.Clear();
            m_dicValues.Clear();
        }
    }
}
