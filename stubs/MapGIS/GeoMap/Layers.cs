// Stand-in for MapGIS: document, maps and layers; a layer holds its class and its state.
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.GeoMap
{
    /// <summary>文档项：地图、图层的共同基类</summary>
    public class DocumentItem
    {
        private static long s_lNextHandle = 1;
        private readonly Dictionary<string, string> m_dicProperty = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DocumentItem()
        {
            Handle = new IntPtr(System.Threading.Interlocked.Increment(ref s_lNextHandle));
        }

        public string Name { get; set; }
        public IntPtr Handle { get; private set; }
        public DocumentItem Parent { get; internal set; }
        public virtual DocItemType DocItemType { get { return DocItemType.Layer; } }

        public virtual void Dispose()
        {
        }

        public string GetPropertyEx(string strKey)
        {
            string strValue;
            return m_dicProperty.TryGetValue(strKey, out strValue) ? strValue : null;
        }

        public bool SetPropertyEx(string strKey, string strValue)
        {
            m_dicProperty[strKey] = strValue;
            return true;
        }

        /// <summary>全部扩展属性（文档存盘时写出）</summary>
        internal Dictionary<string, string> Properties { get { return m_dicProperty; } }
    }

    /// <summary>图层：持有其数据类和状态</summary>
    public class MapLayer : DocumentItem
    {
        protected IBasCls m_data;

        public MapLayer()
        {
            State = LayerState.Visible;
        }

        public LayerState State { get; set; }
        public virtual LayerType Type { get { return LayerType.VectorLayer; } }
        public string URL { get; set; }
        public object Label { get; set; }

        public IBasCls GetData()
        {
            return m_data;
        }

        public virtual bool AttachData(IBasCls data)
        {
            m_data = data;
            if (data != null)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Name = data.Name;
                }
            }
            return data != null;
        }

        public IBasCls DetachData()
        {
            IBasCls data = m_data;
            m_data = null;
            return data;
        }

        /// <summary>按URL打开数据</summary>
        public bool ConnectData()
        {
            if (m_data != null)
            {
                return true;
            }
            if (string.IsNullOrEmpty(URL))
            {
                return false;
            }
            IBasCls data = MapGIS.UI.Controls.GDBURLHelp.OpenXCls(URL);
            if (data == null)
            {
                return false;
            }
            m_data = data;
            return true;
        }

        /// <summary>图层有数据；只设了URL时按URL打开（如设URL后即查有效的调用者所期待）</summary>
        public bool IsValid { get { return m_data != null || ConnectData(); } }

        public XClsType ClsType
        {
            get
            {
                if (m_data is SFeatureCls)
                {
                    return XClsType.SFCls;
                }
                if (m_data is AnnotationCls)
                {
                    return XClsType.ACls;
                }
                return m_data is ObjectCls ? XClsType.OCls : XClsType.Unknown;
            }
        }

        public GeomType GeometryType
        {
            get
            {
                ClsStore cls = m_data as ClsStore;
                return cls == null ? GeomType.Unknown : cls.GeomType;
            }
        }

        private SRefData m_sref;

        /// <summary>图层的空间参考：所设的，否则其类的</summary>
        public SRefData GetSrefInfo()
        {
            ClsStore cls = m_data as ClsStore;
            return m_sref ?? (cls == null ? null : SRefOf(cls));
        }

        public bool SetSrefInfo(SRefData sref)
        {
            m_sref = sref;
            return true;
        }

        private ElpTransParam m_elpSrc;
        private ElpTransParam m_elpDes;

        /// <summary>图层投影变换所用的椭球变换参数（源、目的）</summary>
        public void GetSRSIndex(ref ElpTransParam src, ref ElpTransParam des)
        {
            src = m_elpSrc ?? src;
            des = m_elpDes ?? des;
        }

        public void SetSRSIndex(ElpTransParam src, ElpTransParam des)
        {
            m_elpSrc = src;
            m_elpDes = des;
        }

        internal static SRefData SRefOf(ClsStore cls)
        {
            return cls.GDataBase == null || cls.SrID <= 0 ? null : cls.GDataBase.SpatialRefMng.Get(cls.SrID);
        }

        public Rect Range
        {
            get
            {
                ClsStore cls = m_data as ClsStore;
                return cls == null ? new Rect() : cls.Range;
            }
        }
    }

    /// <summary>矢量图层</summary>
    public class VectorLayer : MapLayer
    {
        public VectorLayer()
        {
        }

        public VectorLayer(VectorLayerType type)
        {
            VectorLayerType = type;
        }

        private QueryDef m_dispCondition;

        public VectorLayerType VectorLayerType { get; set; }
        public bool SymbolShow { get; set; } = true;
        public bool ShowRegBorder { get; set; } = true;
        public bool RegBorderSymbolShow { get; set; }
        public bool FillReg { get; set; } = true;
        public int FillType { get; set; }
        public bool FollowZoom { get; set; }
        public MapGIS.GeoObjects.Info.LinInfo BorderLinInfo { get; set; }

        /// <summary>显示条件（只显示满足条件的对象）</summary>
        public QueryDef GetDispCondition()
        {
            return m_dispCondition ?? new QueryDef();
        }

        public bool SetDispCondition(QueryDef def)
        {
            m_dispCondition = def;
            return true;
        }

        public void ClearDispCondition()
        {
            m_dispCondition = null;
        }

        public override LayerType Type
        {
            get { return m_data is AnnotationCls || VectorLayerType == VectorLayerType.AnnLayer ? LayerType.AnnotationLayer : LayerType.VectorLayer; }
        }
    }

    /// <summary>属性表图层</summary>
    public class ObjectLayer : MapLayer
    {
        public override LayerType Type
        {
            get { return LayerType.ObjectLayer; }
        }
    }

    /// <summary>组图层</summary>
    public class GroupLayer : MapLayer
    {
        private readonly List<MapLayer> m_lstLayer = new List<MapLayer>();

        public override LayerType Type { get { return LayerType.GroupLayer; } }

        public int Count { get { return m_lstLayer.Count; } }

        [System.Runtime.CompilerServices.IndexerName("Layer")]
        public MapLayer this[int index] { get { return Item(index); } }

        public MapLayer Item(int index)
        {
            return index >= 0 && index < m_lstLayer.Count ? m_lstLayer[index] : null;
        }

        /// <summary>追加图层；返回其序号（失败为-1）</summary>
        public int Append(MapLayer layer)
        {
            return Insert(m_lstLayer.Count, layer) ? m_lstLayer.Count - 1 : -1;
        }

        public bool Insert(int index, MapLayer layer)
        {
            if (layer == null)
            {
                return false;
            }
            layer.Parent = this;
            m_lstLayer.Insert(Math.Max(0, Math.Min(index, m_lstLayer.Count)), layer);
            return true;
        }

        public bool Remove(MapLayer layer)
        {
            return m_lstLayer.Remove(layer);
        }

        public bool Dragout(MapLayer layer)
        {
            return Remove(layer);
        }
    }
}
