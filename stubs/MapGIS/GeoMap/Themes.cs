// Stand-in for MapGIS: labels and unique-value themes that layers hold, and the group layer of a 6x file.
using System.Collections.Generic;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GeoMap
{
    public enum LabelGeomType
    {
        LabelGeomParallel = 0,
        eFreeRegion = 1,
    }

    /// <summary>简单标注：按表达式（字段）标注图层</summary>
    public class SimpleLabel
    {
        public bool Visible { get; set; }
        public int Priority { get; set; }
        public int HighlightClr { get; set; }
        public string LabelExpression { get; set; }
        public LabelGeomType LabelGeomType { get; set; }
    }

    /// <summary>单值专题图的一项：值及其图形信息</summary>
    public class UniqueThemeInfo
    {
        public string Value { get; set; }
        public GeomInfo GeoInfo { get; set; }
    }

    /// <summary>单值专题图</summary>
    public class UniqueTheme
    {
        private readonly List<UniqueThemeInfo> m_lstItem = new List<UniqueThemeInfo>();

        public string Expression { get; set; }

        public int Count { get { return m_lstItem.Count; } }

        public UniqueThemeInfo GetItem(int index)
        {
            return index >= 0 && index < m_lstItem.Count ? m_lstItem[index] : null;
        }

        public void Append(UniqueThemeInfo info)
        {
            m_lstItem.Add(info);
        }
    }

    /// <summary>6x文件图层（其中的各类为子图层）</summary>
    public class FileLayer6x : GroupLayer
    {
    }
}
