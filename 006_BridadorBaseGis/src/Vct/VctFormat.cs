/*
 * Shared text conventions of the VCT format for both directions. Field types map to and from VCT
 * type words and widths, and attribute values are written and parsed in the invariant culture.
 * Rows are split with quote handling, and longitudes convert between decimal degrees and packed
 * DDDMMSS numbers. VctReader relies on ToFieldType, ParseValue, SplitRow and DegToDms. Changing
 * one side of a pair must keep its round trip intact.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MapGIS.GeoObjects.Att;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// VCT文本格式的共用部分：字段类型、属性值、椭球和经度的写法
    /// </summary>
    internal static class VctFormat
    {
        /// <summary>要素类自带的系统字段，不写入VCT</summary>
        public static readonly string[] arySysFld = { "mpLayer", "mpArea", "mpPerimeter", "mpLength" };

        /// <summary>椭球名、长半轴、扁率倒数，次序同参照系的Spheroid(0 CGCS2000，1 西安80，2 北京54)</summary>
        public static readonly string[] arySpheroid = { "CGCS2000,6378137,298.257222101", "Xian1980,6378140,298.257", "Beijing54,6378245,298.3" };

        /// <summary>
        /// The R format in the invariant culture gives text that parses back to the same double and
        /// always uses '.' as the decimal point, whatever the machine locale.
        /// </summary>
        public static string Num(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Surrounding spaces are tolerated. Other bad text throws FormatException, which
        /// VctReader.Read turns into a failed read.
        /// </summary>
        public static double ToNum(string s)
        {
            return double.Parse(s.Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>字段类型的VCT写法：Char、Int、Float、Date、Time、Datetime、Varbin</summary>
        /// <summary>字段宽度的VCT写法：整型为其位数(长整型10，64位19)</summary>
        public static int Width(Field fld)
        {
            // Only integer kinds are adjusted; every other type reports its mask length unchanged.
            if (TypeName(fld.FieldType) != "Int")
            {
                return fld.MskLength;
            }
            // Int64 always reports 19, so ToFieldType reads it back as Int64. Other integers are
            // capped at 10 and read back as Long; a Short with mask length 5 writes 5 and returns
            // as Long.
            return fld.FieldType == FieldType.Int64 ? 19 : Math.Min(fld.MskLength, 10);
        }

        /// <summary>
        /// Byte and Bool are written as Int. Anything not listed, string types included, falls
        /// through to Char.
        /// </summary>
        public static string TypeName(FieldType type)
        {
            switch (type)
            {
                case FieldType.Short:
                case FieldType.Long:
                case FieldType.Int64:
                case FieldType.Int:
                case FieldType.Byte:
                case FieldType.Bool:
                    return "Int";
                case FieldType.Float:
                case FieldType.Double:
                    return "Float";
                case FieldType.Date:
                    return "Date";
                case FieldType.Time:
                    return "Time";
                case FieldType.DateTime:
                    return "Datetime";
                case FieldType.Blob:
                    return "Varbin";
                default:
                    return "Char";
            }
        }

        public static FieldType ToFieldType(string strType, int nWidth)
        {
            // Type words are compared trimmed and lower-cased, so " Datetime" and "datetime"
            // match. Unknown words become Str.
            switch (strType.Trim().ToLower())
            {
                case "int":
                    // A width above 10 selects Int64, matching the 19 that Width writes for Int64.
                    // A width of 10 or less, or 0 when the width is missing, gives Long.
                    return nWidth > 10 ? FieldType.Int64 : FieldType.Long;
                case "float":
                    return FieldType.Double;
                case "date":
                    return FieldType.Date;
                case "time":
                    return FieldType.Time;
                case "datetime":
                    return FieldType.DateTime;
                case "varbin":
                    return FieldType.Blob;
                default:
                    return FieldType.Str;
            }
        }

        private static string DateFormat(FieldType type)
        {
            // Date uses yyyyMMdd and Time uses HHmmss; every other type, DateTime included, uses
            // yyyyMMddHHmmss. FormatValue and ParseValue share this format, so a written value
            // parses back.
            return type == FieldType.Date ? "yyyyMMdd" : (type == FieldType.Time ? "HHmmss" : "yyyyMMddHHmmss");
        }

        /// <summary>属性值的写法：空值为空，字符串加双引号(内部双引号成对)，日期为yyyyMMdd等</summary>
        public static string FormatValue(FieldType type, object val)
        {
            if (val == null || val is DBNull)
            {
                return "";
            }
            // A DateTime is formatted by the field's type, not by the value, so a Date field drops
            // the time part.
            if (val is DateTime)
            {
                return ((DateTime)val).ToString(DateFormat(type), CultureInfo.InvariantCulture);
            }
            // Floats and doubles go through Num. Decimals and integers fall through to the
            // invariant ToString at the end.
            if (val is double || val is float)
            {
                return Num(Convert.ToDouble(val));
            }
            // Binary values become Base64, which ParseValue decodes again for Varbin fields.
            if (val is byte[])
            {
                return Convert.ToBase64String((byte[])val);
            }
            if (TypeName(type) == "Char")
            {
                // Quotes are doubled and line breaks turned into spaces so the value stays on one
                // line that SplitRow can read. For example, a"b is written as "a""b".
                return "\"" + Convert.ToString(val, CultureInfo.InvariantCulture).Replace("\"", "\"\"").Replace("\r", " ").Replace("\n", " ") + "\"";
            }
            return Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        /// <summary>读属性值：空值(字符串以外的空串)为null，日期按写法解析，其余为字符串交记录转换</summary>
        public static object ParseValue(FieldType type, string strVal)
        {
            // An empty string means null for every type except Char, where it stays an empty
            // string.
            if (strVal == null || (strVal.Length == 0 && TypeName(type) != "Char"))
            {
                return null;
            }
            switch (TypeName(type))
            {
                case "Date":
                case "Time":
                case "Datetime":
                    DateTime dt;
                    // Text that does not match the exact format becomes null instead of throwing.
                    return DateTime.TryParseExact(strVal, DateFormat(type), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? (object)dt : null;
                case "Varbin":
                    // Invalid Base64 throws FormatException here.
                    return Convert.FromBase64String(strVal);
                default:
                    return strVal;
            }
        }

        /// <summary>按分隔符拆一行属性，双引号内的分隔符不拆；值为null表示空值</summary>
        public static List<string> SplitRow(string strLine, char cSep)
        {
            List<string> lstVal = new List<string>();
            StringBuilder sb = new StringBuilder();
            // bQuoted remembers that the current value had quotes. An empty quoted value "" is
            // therefore kept as an empty string, while an empty unquoted one becomes null.
            bool bQuoted = false, bInQuote = false;
            for (int i = 0; i < strLine.Length; i++)
            {
                char c = strLine[i];
                if (bInQuote)
                {
                    // Inside quotes, a doubled quote adds one literal quote and skips the second
                    // character. A single quote ends the quoted part.
                    if (c == '"' && i + 1 < strLine.Length && strLine[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        bInQuote = false;
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                else if (c == '"')
                {
                    bInQuote = bQuoted = true;
                }
                else if (c == cSep)
                {
                    lstVal.Add(bQuoted || sb.Length > 0 ? sb.ToString() : null);
                    sb.Clear();
                    bQuoted = false;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // The last value is added after the loop, so a line ending in the separator yields a
            // trailing null and an empty line yields a single null.
            lstVal.Add(bQuoted || sb.Length > 0 ? sb.ToString() : null);
            return lstVal;
        }

        /// <summary>DDDMMSS形式的经度转度</summary>
        public static double DmsToDeg(double dDms)
        {
            // Works on the absolute value and restores the sign at the end. 1173030 splits into
            // 117 degrees, 30 minutes and 30 seconds, giving about 117.508333.
            double d = Math.Abs(dDms);
            double dDeg = Math.Floor(d / 10000);
            double dMin = Math.Floor((d - dDeg * 10000) / 100);
            return Math.Sign(dDms) * (dDeg + dMin / 60 + (d - dDeg * 10000 - dMin * 100) / 3600);
        }

        /// <summary>度转DDDMMSS形式</summary>
        public static double DegToDms(double dDeg)
        {
            double d = Math.Abs(dDeg);
            double dD = Math.Floor(d);
            double dM = Math.Floor((d - dD) * 60);
            // Seconds are rounded to six decimals. 117.5 gives 117, 30 and 0, packed as 1173000,
            // the inverse of DmsToDeg.
            double dS = Math.Round(((d - dD) * 60 - dM) * 60, 6);
            return Math.Sign(dDeg) * (dD * 10000 + dM * 100 + dS);
        }
    }
}
