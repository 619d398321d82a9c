// Stand-in for MapGIS: subtypes of an object class (code and name).
using System.Collections.Generic;

namespace MapGIS.GeoObjects.Att
{
    /// <summary>子类型</summary>
    public partial class SubType
    {
        /// <summary>普通字段（不属于子类型）</summary>
        public const int SUBTYPE_NORMAL = 0;

        public string name { get; set; }
        public int Code { get; set; }
    }

    /// <summary>子类型集合</summary>
    public partial class SubTypes
    {
        internal List<SubType> m_lstSub = new List<SubType>();

        public int Count
        {
            get { return m_lstSub.Count; }
        }

        public SubType GetItem(int i)
        {
            return i >= 0 && i < m_lstSub.Count ? m_lstSub[i] : null;
        }
    }

    public partial class ExtField
    {
        /// <summary>下拉列表：值 -> 名称</summary>
        public Dictionary<string, string> ComboItems { get; } = new Dictionary<string, string>();
    }
}
