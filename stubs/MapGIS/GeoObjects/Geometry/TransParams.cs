// Stand-in for MapGIS: parameters of a coordinate transformation of a class's geometry (translation).
using System.Collections.Generic;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>变换类型</summary>
    public enum TransType
    {
        tsTranslation
    }

    /// <summary>变换参数</summary>
    public partial class TransParams
    {
        internal List<TransType> m_lstType = new List<TransType>();

        public double Dx { get; set; }
        public double Dy { get; set; }

        public void SetTransTypes(TransType[] types)
        {
            m_lstType = new List<TransType>(types);
        }
    }
}
