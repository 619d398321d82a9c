// Stand-in for MapGIS: the selection of a map, per layer a list of object ids.
using System.Collections.Generic;

namespace MapGIS.GeoMap
{
    /// <summary>选择集中一个图层的选中对象</summary>
    public class SelectSetItem
    {
        public SelectSetItem()
        {
            IDList = new List<long>();
        }

        public SelectSetItem(MapLayer layer, List<long> lstID)
        {
            Layer = layer;
            IDList = lstID ?? new List<long>();
        }

        public MapLayer Layer { get; set; }
        public List<long> IDList { get; set; }
        public string Name { get { return Layer == null ? null : Layer.Name; } }
        public int Count { get { return IDList.Count; } }
    }

    /// <summary>选择集</summary>
    public class SelectSet
    {
        private readonly List<SelectSetItem> m_lstItem = new List<SelectSetItem>();

        public List<SelectSetItem> Get()
        {
            return new List<SelectSetItem>(m_lstItem);
        }

        public SelectSetItem Get(MapLayer layer)
        {
            return m_lstItem.Find(x => x.Layer == layer);
        }

        public bool Append(SelectSetItem item)
        {
            if (item == null)
            {
                return false;
            }
            return Append(item.Layer, item.IDList);
        }

        public bool Append(MapLayer layer, List<long> lstID)
        {
            SelectSetItem item = Get(layer);
            if (item == null)
            {
                item = new SelectSetItem(layer, null);
                m_lstItem.Add(item);
            }
            foreach (long id in lstID ?? new List<long>())
            {
                if (!item.IDList.Contains(id))
                {
                    item.IDList.Add(id);
                }
            }
            return true;
        }

        public bool Append(MapLayer layer, long id)
        {
            return Append(layer, new List<long> { id });
        }

        public bool Remove(MapLayer layer)
        {
            return m_lstItem.RemoveAll(x => x.Layer == layer) > 0;
        }

        public bool Remove(MapLayer layer, List<long> lstID)
        {
            SelectSetItem item = Get(layer);
            return item != null && lstID != null && item.IDList.RemoveAll(lstID.Contains) > 0;
        }

        public bool Remove(MapLayer layer, long id)
        {
            SelectSetItem item = Get(layer);
            return item != null && item.IDList.Remove(id);
        }

        public void Clear()
        {
            m_lstItem.Clear();
        }

        public int Length { get { return m_lstItem.Count; } }

        /// <summary>只选中一个对象时给出其图层和ID</summary>
        public bool SingleSelect(object control, bool bTip, out MapLayer layer, out long lOid)
        {
            layer = null;
            lOid = 0;
            if (GetSelectCount() != 1)
            {
                return false;
            }
            SelectSetItem item = m_lstItem.Find(x => x.IDList.Count == 1);
            layer = item.Layer;
            lOid = item.IDList[0];
            return true;
        }

        public int GetSelectCount()
        {
            int nCount = 0;
            m_lstItem.ForEach(x => nCount += x.IDList.Count);
            return nCount;
        }
    }

    /// <summary>选择选项</summary>
    public class SelectOption
    {
        public SelectMode SelMode { get; set; }
        public SelectDataType DataType { get; set; }
        public UnionMode UnMode { get; set; }
        public SelectLayerControl LayerCtrl { get; set; }
    }
}
