// Stand-in for MapGIS: graphic parameters of points, lines, regions and annotations (plain holders).
using System;

namespace MapGIS.GeoObjects.Info
{
    /// <summary>图形参数基类</summary>
    public partial class GeomInfo : IDisposable
    {
        public GeomInfo Clone()
        {
            return (GeomInfo)MemberwiseClone();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>点图形参数</summary>
    public partial class PntInfo : GeomInfo
    {
    }

    /// <summary>线图形参数</summary>
    public partial class LinInfo : GeomInfo
    {
        public int[] OutClr { get; set; } = new int[3];
        public float[] OutPenW { get; set; } = new float[3];
    }

    /// <summary>区图形参数</summary>
    public partial class RegInfo : GeomInfo
    {
        public int FillClr { get; set; }
    }

    /// <summary>注记图形参数</summary>
    public partial class AnnInfo : GeomInfo
    {
    }

    /// <summary>版面注记参数</summary>
    public partial class ArcAnnInfo : AnnInfo
    {
    }

    /// <summary>文字倾斜方式</summary>
    public enum TextItalicType
    {
        NoItalic,
        LeftSlant,
        RightSlant,
        LeftTilt,
        RightTilt
    }

    /// <summary>文本注记参数</summary>
    public partial class TextAnnInfo : AnnInfo
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public double Angle { get; set; }
        public double Space { get; set; }
        public int Color { get; set; }
        public int Ifnt { get; set; }
        public int Chnt { get; set; }
        public bool Bold { get; set; }
        public bool Shadow { get; set; }
        public bool UnderLine { get; set; }
        public bool StrikeOut { get; set; }
        public bool IsHzpl { get; set; }
        public bool Hollow { get; set; }
        public bool Back { get; set; }
        public TextItalicType ItalicType { get; set; }
    }
}
