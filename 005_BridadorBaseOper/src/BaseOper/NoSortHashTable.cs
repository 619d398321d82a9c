/*
 * A Hashtable that also records the order in which keys were added, in a parallel list, so Keys
 * lists them in that order instead of hash order. Add, the indexer setter, Remove and Clear each
 * update both the table and the list so the two stay in step.
 */
using System.Collections;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 按加入顺序列出键的哈希表
    /// </summary>
    public class NoSortHashTable : Hashtable
    {
        private readonly ArrayList m_lstKeys = new ArrayList();

        public override void Add(object key, object value)
        {
            // base.Add runs first, so a duplicate key throws before the list gets a second copy of
            // it.
            base.Add(key, value);
            m_lstKeys.Add(key);
        }

        public override object this[object key]
        {
            get { return base[key]; }
            set
            {
                // Only a new key is appended to the list; overwriting an existing key keeps its
                // original position.
                if (!ContainsKey(key))
                {
                    m_lstKeys.Add(key);
                }
                base[key] = value;
            }
        }

        public override void Remove(object key)
        {
            base.Remove(key);
            m_lstKeys.Remove(key);
        }

        public override void Clear()
        {
            base.Clear();
            m_lstKeys.Clear();
        }

        /// <summary>
        /// 按加入顺序的键
        /// </summary>
        public override ICollection Keys
        {
            // The read-only wrapper reflects the live list, so later additions show up through a
            // Keys object obtained earlier.
            get { return ArrayList.ReadOnly(m_lstKeys); }
        }
    }
}
