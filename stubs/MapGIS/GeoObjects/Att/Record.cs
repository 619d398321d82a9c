// Stand-in for MapGIS: attribute record (field values by schema).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MapGIS.GeoObjects.Att
{
    /// <summary>属性记录</summary>
    public partial class Record : IDisposable
    {
        private Fields m_flds = new Fields();
        internal List<object> m_lstVal = new List<object>();

        public Fields Fields
        {
            get { return m_flds; }
            set
            {
                m_flds = value ?? new Fields();
                m_lstVal = new List<object>(new object[m_flds.Count]);
            }
        }

        private int Index(object fld)
        {
            if (fld is string)
            {
                return m_flds.FindField((string)fld);
            }
            return Convert.ToInt32(fld);
        }

        public object get_FldVal(object fld)
        {
            int i = Index(fld);
            return i >= 0 && i < m_lstVal.Count ? m_lstVal[i] : null;
        }

        public bool set_FldVal(object fld, object val)
        {
            int i = Index(fld);
            if (i < 0 || i >= m_flds.Count)
            {
                return false;
            }
            while (m_lstVal.Count < m_flds.Count)
            {
                m_lstVal.Add(null);
            }
            m_lstVal[i] = ToType(m_flds.GetItem(i).FieldType, val);
            return true;
        }

        public object GetValue(object fld)
        {
            return get_FldVal(fld);
        }

        public bool SetValue(object fld, object val)
        {
            return set_FldVal(fld, val);
        }

        public object get_Item(object fld)
        {
            return get_FldVal(fld);
        }

        public object GetFldValByName(string strName)
        {
            return get_FldVal(strName);
        }

        public bool SetFldValByName(string strName, object val)
        {
            return set_FldVal(strName, val);
        }

        public bool get_IsFldNULL(object fld)
        {
            object val = get_FldVal(fld);
            return val == null || val is DBNull;
        }

        public bool set_IsFldNULL(object fld, bool bNull)
        {
            return bNull ? set_FldVal(fld, null) : Index(fld) >= 0;
        }

        public Record Clone()
        {
            Record rcd = new Record();
            rcd.m_flds = m_flds.Clone();
            rcd.m_lstVal = new List<object>(m_lstVal);
            return rcd;
        }

        public void Dispose()
        {
        }

        public string GetFldToStr(object fld)
        {
            object val = get_FldVal(fld);
            if (val == null || val is DBNull)
            {
                return "";
            }
            if (val is double || val is float)
            {
                return Convert.ToDouble(val).ToString(CultureInfo.InvariantCulture);
            }
            return val.ToString();
        }

        public bool SetFldFromStr(object fld, string strVal)
        {
            return set_FldVal(fld, strVal);
        }

        /// <summary>把值转换为字段类型存储的值</summary>
        internal static object ToType(FieldType type, object val)
        {
            if (val == null || val is DBNull)
            {
                return null;
            }
            string s = val as string;
            if (s != null && s.Trim().Length == 0 && type != FieldType.Str)
            {
                return null;
            }
            try
            {
                switch (FieldKind.Canon(type))
                {
                    case FieldType.Short:
                    case FieldType.Long:
                    case FieldType.Int64:
                    case FieldType.Byte:
                        {
                            // 短整型为 short，长整型为 int，64位整型为 long，字节为 byte
                            long l = s != null ? (long)Math.Round(double.Parse(s, CultureInfo.InvariantCulture)) : Convert.ToInt64(val);
                            FieldType kind = FieldKind.Canon(type);
                            if (kind == FieldType.Short && l >= short.MinValue && l <= short.MaxValue)
                            {
                                return (short)l;
                            }
                            if (kind == FieldType.Byte && l >= byte.MinValue && l <= byte.MaxValue)
                            {
                                return (byte)l;
                            }
                            if (kind != FieldType.Int64 && l >= int.MinValue && l <= int.MaxValue)
                            {
                                return (int)l;
                            }
                            return l;
                        }
                    case FieldType.Float:
                    case FieldType.Double:
                        return s != null ? double.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDouble(val);
                    case FieldType.Bool:
                        return s != null ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToBoolean(val);
                    case FieldType.Date:
                    case FieldType.Time:
                    case FieldType.DateTime:
                        return s != null ? DateTime.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDateTime(val);
                    case FieldType.Blob:
                        return val;
                    default:
                        return Convert.ToString(val, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }
    }
}
