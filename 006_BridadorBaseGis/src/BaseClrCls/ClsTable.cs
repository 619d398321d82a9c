/*
 * Provides two read helpers over MapGIS classes. ThemeCalculator scans every record of a feature
 * class once and collects the distinct string forms of one field. ToDataTable resolves a class
 * from a handle through HandleTable and copies all its records into a DataTable. Column types come
 * from ColType, with an optional WKT geometry column at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// 专题计算：字段的唯一值
    /// </summary>
    public static class ThemeCalculator
    {
        /// <summary>
        /// 要素类strFld字段的不同取值(按字符串，升序)；字段不存在时返回false
        /// </summary>
        public static bool CalculateUniqueValues(SFeatureCls sfcls, string strFld, out List<string> lstValue)
        {
            lstValue = new List<string>();
            if (sfcls == null || sfcls.Fields == null || sfcls.Fields.FindField(strFld) < 0)
            {
                return false;
            }
            // Ordinal comparison sorts by character code, so "10" comes before "9" and "B" before
            // "a".
            SortedSet<string> setVal = new SortedSet<string>(StringComparer.Ordinal);
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                // A null field value is stored as the empty string, so all nulls collapse into one
                // "" entry.
                setVal.Add(rs.Att.GetFldToStr(strFld) ?? "");
            }
            lstValue.AddRange(setVal);
            return true;
        }
    }

    /// <summary>
    /// 类的属性转为DataTable
    /// </summary>
    public static class ToDataTable
    {
        /// <summary>
        /// 句柄所指的类转为表：OID列和各属性字段；bGeom时加几何(WKT)列Geometry
        /// </summary>
        public static DataTable SfclsConvert(IntPtr hCls, bool bGeom)
        {
            IVectorCls cls = HandleTable.Get(hCls) as IVectorCls;
            if (cls == null)
            {
                return null;
            }
            DataTable dt = new DataTable(cls.ClsName);
            // OID is column 0, so field i lives in column i + 1, which the row loop relies on.
            dt.Columns.Add("OID", typeof(long));
            Fields flds = cls.Fields;
            for (int i = 0; i < flds.Count; i++)
            {
                dt.Columns.Add(flds.GetItem(i).FieldName, ColType(flds.GetItem(i).FieldType));
            }
            if (bGeom)
            {
                dt.Columns.Add("Geometry", typeof(string));
            }
            RecordSet rs = cls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                DataRow row = dt.NewRow();
                row["OID"] = rs.CurrentID;
                Record rcd = rs.Att;
                for (int i = 0; i < flds.Count; i++)
                {
                    object val = rcd.get_FldVal(i);
                    // ChangeType converts each value to its column's type from ColType: a Short 5
                    // becomes the long 5, and a Float becomes a double. A null value becomes
                    // DBNull.
                    row[i + 1] = val == null ? DBNull.Value : Convert.ChangeType(val, dt.Columns[i + 1].DataType);
                }
                if (bGeom)
                {
                    IGeometry geom = rs.Geometry;
                    // Geometry is stored as WKT text, or as DBNull when the record has none.
                    row["Geometry"] = geom == null ? (object)DBNull.Value : geom.ToWkt();
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        private static Type ColType(FieldType type)
        {
            // All integer types widen to long and both floating types to double; every other field
            // type is carried as a string.
            switch (type)
            {
                case FieldType.Short:
                case FieldType.Long:
                case FieldType.Int64:
                case FieldType.Int:
                case FieldType.Byte:
                    return typeof(long);
                case FieldType.Float:
                case FieldType.Double:
                    return typeof(double);
                default:
                    return typeof(string);
            }
        }
    }
}
