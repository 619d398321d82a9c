// Stand-in for MapGIS: attribute field, its extended part and the field list (the schema of a class).
using System;
using System.Collections.Generic;

namespace MapGIS.GeoObjects.Att
{
    /// <summary>字段取值方式</summary>
    public enum FieldShape
    {
        Normal,
        List,
        Range
    }

    /// <summary>字段可编辑标志取值</summary>
    public static partial class NumberEditable
    {
        public const int EditableNo = 0;
        public const int EditableYes = 1;
    }

    /// <summary>字段可编辑标志（枚举形式）</summary>
    public enum FieldEditable
    {
        enumFldEditNotEdit = NumberEditable.EditableNo
    }

    /// <summary>字段读写属性</summary>
    public enum FieldAttribute
    {
        ATT_BOTH = NumberEditable.EditableYes
    }

    /// <summary>字段扩展信息（别名、缺省值等）</summary>
    public partial class ExtField : IDisposable
    {
        public ExtField()
        {
        }

        /// <summary>按字段类型和缺省值构造</summary>
        public ExtField(FieldType type, object defVal)
        {
            DefVal = Record.ToType(type, defVal);
        }

        /// <summary>别名：没有时为空串</summary>
        public string Alias { get; set; } = "";
        public object DefVal { get; set; }
        public bool IsNull { get; set; } = true;
        public FieldShape Shape { get; set; }
        public string Message { get; set; }

        public bool HasDefVal
        {
            get { return DefVal != null && !(DefVal is string && ((string)DefVal).Length == 0); }
        }

        public ExtField Clone()
        {
            return (ExtField)MemberwiseClone();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>属性字段</summary>
    public partial class Field : IDisposable
    {
        private ExtField m_ext;

        public string FieldName { get; set; }
        public FieldType FieldType { get; set; } = FieldType.Str;
        public int MskLength { get; set; } = 255;
        public int PointLength { get; set; }
        public int FieldLength { get; set; } = 255;
        public int FieldOffset { get; set; }
        public int PtcPosition { get; set; }
        /// <summary>在类的字段集中替换了的原字段名：改结构时接过原字段的值</summary>
        internal string FromName { get; set; }
        public int Editable { get; set; } = 1;
        public bool PtFlag { get; set; }

        public bool HasExtField
        {
            get { return m_ext != null; }
        }

        public ExtField GetExtField()
        {
            return m_ext ?? new ExtField();
        }

        public void SetExtField(ExtField ext)
        {
            m_ext = ext;
        }

        /// <summary>别名（无扩展信息时为字段名）</summary>
        internal string Alias
        {
            get { return m_ext == null || string.IsNullOrEmpty(m_ext.Alias) ? null : m_ext.Alias; }
            set
            {
                if (value != null)
                {
                    m_ext = m_ext ?? new ExtField();
                    m_ext.Alias = value;
                }
            }
        }

        public Field Clone()
        {
            Field fld = (Field)MemberwiseClone();
            fld.m_ext = m_ext == null ? null : m_ext.Clone();
            return fld;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>字段集合</summary>
    public partial class Fields : IDisposable
    {
        internal List<Field> m_lstFld = new List<Field>();

        public short Count
        {
            get { return (short)m_lstFld.Count; }
        }

        public Field this[int i]
        {
            get { return GetItem(i); }
            set { SetItem(i, value); }
        }

        /// <summary>按字段名取字段；没有时为null</summary>
        public Field this[string strName]
        {
            get { return GetItem(strName); }
        }

        public Field GetItem(int i)
        {
            return i >= 0 && i < m_lstFld.Count ? m_lstFld[i] : null;
        }

        public Field GetItem(string strName)
        {
            return GetItem(FindField(strName));
        }

        public Field GetItemByName(string strName)
        {
            return GetItem(FindField(strName));
        }

        public short FindField(string strName)
        {
            for (int i = 0; i < m_lstFld.Count; i++)
            {
                if (string.Equals(m_lstFld[i].FieldName, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return (short)i;
                }
            }
            return -1;
        }

        public int IndexOf(string strName)
        {
            return FindField(strName);
        }

        public int AppendField(Field fld)
        {
            m_lstFld.Add(fld);
            return m_lstFld.Count - 1;
        }

        public bool DeleteField(int i)
        {
            if (i < 0 || i >= m_lstFld.Count)
            {
                return false;
            }
            m_lstFld.RemoveAt(i);
            return true;
        }

        public bool DeleteField(string strName)
        {
            return DeleteField(FindField(strName));
        }

        public bool SetItem(int i, Field fld)
        {
            if (i < 0 || i >= m_lstFld.Count)
            {
                return false;
            }
            Field fldNew = fld.Clone();
            fldNew.FromName = m_lstFld[i].FromName ?? m_lstFld[i].FieldName;
            m_lstFld[i] = fldNew;
            return true;
        }

        public bool SetItem(string strName, Field fld)
        {
            int i = FindField(strName);
            // 由GetItem取出、就地改了名的字段：仍是原名strName那一个
            if (i < 0 && fld != null && m_lstFld.Contains(fld))
            {
                i = m_lstFld.IndexOf(fld);
                fld.FromName = fld.FromName ?? strName;
            }
            return SetItem(i, fld);
        }

        /// <summary>把第iFrom个字段移到第iTo个位置</summary>
        public bool Move(int iFrom, int iTo)
        {
            if (iFrom < 0 || iFrom >= m_lstFld.Count || iTo < 0 || iTo >= m_lstFld.Count)
            {
                return false;
            }
            Field fld = m_lstFld[iFrom];
            m_lstFld.RemoveAt(iFrom);
            m_lstFld.Insert(iTo, fld);
            return true;
        }

        /// <summary>按字段长度重算各字段的偏移</summary>
        public void CalLengthOffset()
        {
            int iOffset = 0;
            foreach (Field fld in m_lstFld)
            {
                fld.FieldOffset = iOffset;
                iOffset += fld.FieldLength;
            }
        }

        public Fields Clone()
        {
            Fields flds = new Fields();
            foreach (Field fld in m_lstFld)
            {
                flds.m_lstFld.Add(fld.Clone());
            }
            return flds;
        }

        public void Dispose()
        {
        }
    }
}
