// Stand-in for MapGIS: a map holds its layers, its spatial reference and its selection.
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.GeoMap
{
    /// <summary>地图</summary>
    public class Map : DocumentItem
    {
        private readonly List<MapLayer> m_lstLayer = new List<MapLayer>();
        private readonly SelectSet m_selectSet = new SelectSet();
        private SRefData m_projTrans;

        public SRefData SRSInfo { get; set; }
        public override DocItemType DocItemType { get { return DocItemType.Map; } }

        /// <summary>是否动态投影</summary>
        public bool IsProjTrans { get; set; }

        public SRefData GetProjTrans()
        {
            return m_projTrans ?? SRSInfo;
        }

        public bool SetProjTrans(SRefData sref)
        {
            m_projTrans = sref;
            return true;
        }

        public int LayerCount { get { return m_lstLayer.Count; } }

        public MapLayer get_Layer(int index)
        {
            return index >= 0 && index < m_lstLayer.Count ? m_lstLayer[index] : null;
        }

        public MapLayer this[int index] { get { return get_Layer(index); } }

        /// <summary>加到最后；成功返回1</summary>
        public int Append(MapLayer layer)
        {
            return Insert(m_lstLayer.Count, layer) ? 1 : 0;
        }

        public bool Insert(int index, MapLayer layer)
        {
            if (layer == null)
            {
                return false;
            }
            layer.Parent = this;
            m_lstLayer.Insert(Math.Max(0, Math.Min(index, m_lstLayer.Count)), layer);
            if (SRSInfo == null)
            {
                SRSInfo = layer.GetSrefInfo();
            }
            return true;
        }

        public bool Remove(MapLayer layer)
        {
            return m_lstLayer.Remove(layer);
        }

        public bool Remove(int index)
        {
            if (index < 0 || index >= m_lstLayer.Count)
            {
                return false;
            }
            m_lstLayer.RemoveAt(index);
            return true;
        }

        public bool Dragout(MapLayer layer)
        {
            return Remove(layer);
        }

        public void Clear()
        {
            m_lstLayer.Clear();
        }

        public int IndexOf(MapLayer layer)
        {
            return m_lstLayer.IndexOf(layer);
        }

        /// <summary>按名称找图层的序号，无则-1</summary>
        public int IndexOf(string strName)
        {
            return m_lstLayer.FindIndex(x => x.Name == strName);
        }

        /// <summary>所有图层，组图层展开</summary>
        public List<MapLayer> GetAllLayers()
        {
            List<MapLayer> lstLayer = new List<MapLayer>();
            AddLayers(m_lstLayer, lstLayer);
            return lstLayer;
        }

        private static void AddLayers(IEnumerable<MapLayer> src, List<MapLayer> lstDes)
        {
            foreach (MapLayer layer in src)
            {
                GroupLayer group = layer as GroupLayer;
                if (group == null)
                {
                    lstDes.Add(layer);
                    continue;
                }
                List<MapLayer> lstChild = new List<MapLayer>();
                for (int i = 0; i < group.Count; i++)
                {
                    lstChild.Add(group.Item(i));
                }
                AddLayers(lstChild, lstDes);
            }
        }

        /// <summary>可编辑（或可选、可见）的图层</summary>
        public List<MapLayer> GetEditLayer(EditLayerType type, SelectLayerControl ctrl)
        {
            List<MapLayer> lstLayer = new List<MapLayer>();
            foreach (MapLayer layer in GetAllLayers())
            {
                if (!layer.IsValid || !MatchState(layer.State, ctrl) || !MatchType(layer, type))
                {
                    continue;
                }
                lstLayer.Add(layer);
            }
            return lstLayer;
        }

        private static bool MatchState(LayerState state, SelectLayerControl ctrl)
        {
            switch (ctrl)
            {
                case SelectLayerControl.Editable:
                    return state == LayerState.Editable || state == LayerState.Active;
                case SelectLayerControl.Selectable:
                    return state == LayerState.Selectable || state == LayerState.Editable || state == LayerState.Active;
                default:
                    return true;
            }
        }

        private static bool MatchType(MapLayer layer, EditLayerType type)
        {
            MapGIS.GeoObjects.GeomType geomType = layer.GeometryType;
            switch (type)
            {
                case EditLayerType.EditLayerPnt:
                    return geomType == MapGIS.GeoObjects.GeomType.Pnt;
                case EditLayerType.EditLayerLin:
                    return geomType == MapGIS.GeoObjects.GeomType.Lin;
                case EditLayerType.EditLayerReg:
                    return geomType == MapGIS.GeoObjects.GeomType.Reg;
                case EditLayerType.EditLayerAnn:
                    return layer.Type == LayerType.AnnotationLayer;
                default:
                    return true;
            }
        }

        public SelectSet GetSelectSet()
        {
            return m_selectSet;
        }

        public bool SetSelectSet(SelectSet selSet)
        {
            m_selectSet.Clear();
            if (selSet != null)
            {
                foreach (SelectSetItem item in selSet.Get())
                {
                    m_selectSet.Append(item);
                }
            }
            return true;
        }

        /// <summary>所有有效图层的外包矩形（空类与对象类没有范围，不计）</summary>
        public Rect GetRange()
        {
            Rect rect = null;
            foreach (MapLayer layer in GetAllLayers())
            {
                ClsStore cls = layer.GetData() as ClsStore;
                if (!layer.IsValid || cls == null || cls is ObjectCls || cls.Count == 0)
                {
                    continue;
                }
                Rect r = layer.Range;
                if (r == null)
                {
                    continue;
                }
                rect = rect == null ? new Rect(r.XMin, r.YMin, r.XMax, r.YMax)
                    : new Rect(Math.Min(rect.XMin, r.XMin), Math.Min(rect.YMin, r.YMin), Math.Max(rect.XMax, r.XMax), Math.Max(rect.YMax, r.YMax));
            }
            return rect ?? new Rect();
        }
    }

    /// <summary>文档中的地图集合</summary>
    public class Maps
    {
        private readonly List<Map> m_lstMap = new List<Map>();

        /// <summary>所属文档：加入的地图以它为父</summary>
        internal Document m_doc;

        public int Count { get { return m_lstMap.Count; } }

        public Map GetMap(int index)
        {
            return index >= 0 && index < m_lstMap.Count ? m_lstMap[index] : null;
        }

        public Map this[int index] { get { return GetMap(index); } }

        public bool Append(Map map)
        {
            if (map == null)
            {
                return false;
            }
            m_lstMap.Add(map);
            map.Parent = m_doc;
            return true;
        }

        public bool Remove(int index)
        {
            if (index < 0 || index >= m_lstMap.Count)
            {
                return false;
            }
            m_lstMap.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            m_lstMap.Clear();
        }
    }

    /// <summary>版面</summary>
    public class PageLayout
    {
        public double Width { get; set; }
        public double Height { get; set; }

        public void GetLayoutSize(ref double dWidth, ref double dHeight)
        {
            dWidth = Width;
            dHeight = Height;
        }

        /// <summary>版面输出为栅格图片：本替身不绘制地图，返回false</summary>
        public bool OutputToRasterFile(string strFile, double dWidth, double dHeight, int iDpi, FileMode mode)
        {
            return false;
        }
    }

    /// <summary>输出图片格式</summary>
    public enum FileMode
    {
        jpg
    }

    /// <summary>地图文档：地图和图层（名称、URL、状态）存为XML文件</summary>
    public class Document : DocumentItem
    {
        private readonly Maps m_maps = new Maps();

        public Document()
        {
            m_maps.m_doc = this;
        }

        public string Title { get; set; }

        /// <summary>版面；文档无版面时为null</summary>
        public PageLayout GetLayout()
        {
            return m_layout;
        }

        private PageLayout m_layout;

        public string GetFilePath()
        {
            return m_strPath;
        }

        private string m_strPath;

        public Maps GetMaps()
        {
            return m_maps;
        }

        public bool New()
        {
            m_maps.Clear();
            Properties.Clear();
            m_strPath = null;
            return true;
        }

        public bool Close(bool bSave)
        {
            if (bSave && m_strPath != null)
            {
                Save();
            }
            return New();
        }

        /// <summary>打开文档；返回地图数，失败为0</summary>
        public int Open(string strPath)
        {
            if (string.IsNullOrEmpty(strPath) || !System.IO.File.Exists(strPath))
            {
                return 0;
            }
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load(strPath);
            New();
            if (root.Name == "datacenter")
            {
                return OpenDataCenter(root, strPath);
            }
            Title = (string)root.Attribute("title");
            foreach (System.Xml.Linq.XElement xProp in root.Elements("Property"))
            {
                SetPropertyEx((string)xProp.Attribute("key"), (string)xProp.Attribute("value"));
            }
            foreach (System.Xml.Linq.XElement xMap in root.Elements("Map"))
            {
                Map map = new Map { Name = (string)xMap.Attribute("name") };
                foreach (System.Xml.Linq.XElement xLayer in xMap.Elements("Layer"))
                {
                    // 对象类（表）的图层为对象图层，如打开工作空间时所建
                    string strUrl = (string)xLayer.Attribute("url");
                    MapLayer layer = strUrl != null && strUrl.Contains("/ocls/") ? (MapLayer)new ObjectLayer()
                        : new VectorLayer(strUrl != null && strUrl.Contains("/acls/") ? VectorLayerType.AnnLayer : VectorLayerType.SFclsLayer);
                    layer.Name = (string)xLayer.Attribute("name");
                    layer.URL = strUrl;
                    LayerState state;
                    if (Enum.TryParse((string)xLayer.Attribute("state"), out state))
                    {
                        layer.State = state;
                    }
                    layer.ConnectData();
                    map.Append(layer);
                }
                m_maps.Append(map);
            }
            m_strPath = strPath;
            return Math.Max(1, m_maps.Count);
        }

        /// <summary>
        /// 数据中心式的地图文档（datacenter/root/subnode 树，如专题的地图模板）：root 下的每个 subnode 为一幅地图，其中带 url 的 subnode
        /// 为图层（名称为其 name，地址为 url 的文本）
        /// </summary>
        private int OpenDataCenter(System.Xml.Linq.XElement xDc, string strPath)
        {
            System.Xml.Linq.XElement xRoot = xDc.Element("root");
            Title = xRoot == null ? null : (string)xRoot.Attribute("title");
            foreach (System.Xml.Linq.XElement xMap in xRoot == null ? new System.Xml.Linq.XElement[0] : xRoot.Elements("subnode"))
            {
                Map map = new Map { Name = (string)xMap.Attribute("name") };
                foreach (System.Xml.Linq.XElement xLayer in xMap.Descendants("subnode"))
                {
                    System.Xml.Linq.XElement xUrl = xLayer.Element("url");
                    if (xUrl == null)
                    {
                        continue;
                    }
                    MapLayer layer = xUrl.Value.Contains("/ocls/") ? (MapLayer)new ObjectLayer()
                        : new VectorLayer(xUrl.Value.Contains("/acls/") ? VectorLayerType.AnnLayer : VectorLayerType.SFclsLayer);
                    layer.Name = (string)xLayer.Attribute("name");
                    layer.URL = xUrl.Value;
                    layer.ConnectData();
                    map.Append(layer);
                }
                m_maps.Append(map);
            }
            m_strPath = strPath;
            return Math.Max(1, m_maps.Count);
        }

        public bool Save()
        {
            return m_strPath != null && SaveAs(m_strPath);
        }

        public bool SaveAs(string strPath)
        {
            System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("Document", new System.Xml.Linq.XAttribute("title", Title ?? ""));
            foreach (KeyValuePair<string, string> kv in Properties)
            {
                root.Add(new System.Xml.Linq.XElement("Property", new System.Xml.Linq.XAttribute("key", kv.Key), new System.Xml.Linq.XAttribute("value", kv.Value ?? "")));
            }
            for (int i = 0; i < m_maps.Count; i++)
            {
                Map map = m_maps.GetMap(i);
                System.Xml.Linq.XElement xMap = new System.Xml.Linq.XElement("Map", new System.Xml.Linq.XAttribute("name", map.Name ?? ""));
                foreach (MapLayer layer in map.GetAllLayers())
                {
                    xMap.Add(new System.Xml.Linq.XElement("Layer", new System.Xml.Linq.XAttribute("name", layer.Name ?? ""),
                        new System.Xml.Linq.XAttribute("url", layer.URL ?? ""), new System.Xml.Linq.XAttribute("state", layer.State.ToString())));
                }
                root.Add(xMap);
            }
            root.Save(strPath);
            m_strPath = strPath;
            return true;
        }

        public override void Dispose()
        {
            New();
        }
    }
}
