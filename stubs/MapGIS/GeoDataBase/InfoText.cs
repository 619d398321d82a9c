// Stand-in for MapGIS: graphic parameters and annotation text kept as text in a class table's mpInfo column.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GeoDataBase
{
    /// <summary>Writes and reads "Kind|Prop=Value|..." (annotation text and size as Prop @Text, @Width, @Height).</summary>
    internal static class InfoText
    {
        private const char Sep = '\u001F';

        internal static string Write(GeoAnno anno, GeomInfo info)
        {
            if (anno == null && info == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(info == null ? "" : info.GetType().Name);
            if (info != null)
            {
                foreach (PropertyInfo prop in info.GetType().GetProperties())
                {
                    object val = prop.GetValue(info, null);
                    if (val is Array)
                    {
                        string[] parts = new string[((Array)val).Length];
                        for (int i = 0; i < parts.Length; i++)
                        {
                            parts[i] = System.Convert.ToString(((Array)val).GetValue(i), CultureInfo.InvariantCulture);
                        }
                        val = string.Join(",", parts);
                    }
                    sb.Append(Sep).Append(prop.Name).Append('=').Append(System.Convert.ToString(val, CultureInfo.InvariantCulture));
                }
            }
            TextAnno ta = anno as TextAnno;
            if (ta != null)
            {
                sb.Append(Sep).Append("@Text=").Append(ta.Text).Append(Sep).Append("@Width=").Append(ta.Width.ToString(CultureInfo.InvariantCulture))
                    .Append(Sep).Append("@Height=").Append(ta.Height.ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        internal static GeomInfo ReadInfo(string strText)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return null;
            }
            string[] parts = strText.Split(Sep);
            Type type = parts[0].Length == 0 ? null : typeof(GeomInfo).Assembly.GetType("MapGIS.GeoObjects.Info." + parts[0]);
            if (type == null)
            {
                return null;
            }
            GeomInfo info = (GeomInfo)Activator.CreateInstance(type);
            for (int i = 1; i < parts.Length; i++)
            {
                int iEq = parts[i].IndexOf('=');
                PropertyInfo prop = type.GetProperty(parts[i].Substring(0, iEq));
                if (prop == null || !prop.CanWrite)
                {
                    continue;
                }
                prop.SetValue(info, Parse(prop.PropertyType, parts[i].Substring(iEq + 1)), null);
            }
            return info;
        }

        private static object Parse(Type type, string strVal)
        {
            if (type.IsArray)
            {
                string[] items = strVal.Length == 0 ? new string[0] : strVal.Split(',');
                Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    arr.SetValue(Parse(type.GetElementType(), items[i]), i);
                }
                return arr;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, strVal);
            }
            return type == typeof(string) ? strVal : System.Convert.ChangeType(strVal, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The annotation of a stored point and its text.</summary>
        internal static IGeometry ReadAnno(IGeometry geom, string strText)
        {
            GeoPoint pnt = geom as GeoPoint;
            if (pnt == null)
            {
                return geom;
            }
            TextAnno ta = new TextAnno();
            ta.AnchorDot = new Dot(pnt.Get().X, pnt.Get().Y);
            ta.SetAnnInfo(ReadInfo(strText) as AnnInfo);
            foreach (string strPart in (strText ?? "").Split(Sep))
            {
                if (strPart.StartsWith("@Text=", StringComparison.Ordinal))
                {
                    ta.Text = strPart.Substring(6);
                }
                else if (strPart.StartsWith("@Width=", StringComparison.Ordinal))
                {
                    ta.Width = float.Parse(strPart.Substring(7), CultureInfo.InvariantCulture);
                }
                else if (strPart.StartsWith("@Height=", StringComparison.Ordinal))
                {
                    ta.Height = float.Parse(strPart.Substring(8), CultureInfo.InvariantCulture);
                }
            }
            return ta;
        }
    }
}
