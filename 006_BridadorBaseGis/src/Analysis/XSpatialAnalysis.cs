/*
 * Provides a timestamp helper and a polygon overlay that intersects each feature of one class with
 * every feature of a second class it touches. SP_OverLay first widens the output class's schema
 * with the first class's fields and three result fields. It then walks the first class, spatially
 * queries the second for each feature, and appends every piece with a positive area, carrying
 * copied attributes and both object IDs.
 */
using System;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Analysis
{
    /// <summary>
    /// 分析公用
    /// </summary>
    public class BaseAnalysis
    {
        /// <summary>
        /// 时间串 yyyyMMddHHmmss，用作历史目录名
        /// </summary>
        public static string GetTimeString()
        {
            // Uses local time to the second, so two calls within the same second return the same
            // name.
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }
    }

    /// <summary>
    /// 空间叠加
    /// </summary>
    public class XSpatialAnalysis
    {
        /// <summary>
        /// 两区类求交写入结果类：每块带第一类的属性、GIS_FID_Class1、GIS_FID_Class2(两类的对象号)与 MPAREA(块面积)
        /// </summary>
        public bool SP_OverLay(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls sfclsOut)
        {
            if (sfcls1 == null || sfcls2 == null || sfclsOut == null)
            {
                return false;
            }
            // The work is done on a copy of the output fields. Existing fields are kept, and a
            // field of the first class is added only when no field with that name exists yet.
            Fields flds = sfclsOut.Fields == null ? new Fields() : sfclsOut.Fields.Clone();
            Fields flds1 = sfcls1.Fields;
            for (int i = 0; i < flds1.Count; i++)
            {
                if (flds.FindField(flds1.GetItem(i).FieldName) < 0)
                {
                    flds.AppendField(flds1.GetItem(i).Clone());
                }
            }
            foreach (string strFld in new string[] { "GIS_FID_Class1", "GIS_FID_Class2" })
            {
                if (flds.FindField(strFld) < 0)
                {
                    flds.AppendField(new Field() { FieldName = strFld, FieldType = FieldType.Long });
                }
            }
            if (flds.FindField("MPAREA") < 0)
            {
                flds.AppendField(new Field() { FieldName = "MPAREA", FieldType = FieldType.Double });
            }
            // The widened schema must be applied before any append, because records below take
            // their fields from sfclsOut. A non-positive result stops before anything is written.
            if (sfclsOut.UpdateFields(flds) <= 0)
            {
                return false;
            }
            RecordSet rs1 = sfcls1.Select(new QueryDef());
            for (rs1.MoveFirst(); !rs1.IsEOF; rs1.MoveNext())
            {
                GeomBase g1 = rs1.Geometry as GeomBase;
                if (g1 == null)
                {
                    continue;
                }
                QueryDef def = new QueryDef();
                // The Intersect query only selects candidates; Intersection on the next lines
                // gives the actual piece.
                def.SetSpatial(g1, SpaQueryMode.Intersect);
                RecordSet rs2 = sfcls2.Select(def);
                for (rs2.MoveFirst(); !rs2.IsEOF; rs2.MoveNext())
                {
                    IGeometry gInter = g1.Intersection(rs2.Geometry);
                    double dArea = gInter == null ? 0 : gInter.CalArea();
                    // Pieces with no area, such as shared edges or point contacts, are not
                    // written.
                    if (dArea <= 0)
                    {
                        continue;
                    }
                    Record rcd = new Record();
                    // The record uses the updated output schema, so all of the added fields exist
                    // on it.
                    rcd.Fields = sfclsOut.Fields;
                    for (int i = 0; i < flds1.Count; i++)
                    {
                        // Only the first class's attributes are copied; the second class is
                        // identified solely by GIS_FID_Class2.
                        rcd.SetFldValByName(flds1.GetItem(i).FieldName, rs1.Att.GetFldValByName(flds1.GetItem(i).FieldName));
                    }
                    rcd.SetFldValByName("GIS_FID_Class1", rs1.CurrentID);
                    rcd.SetFldValByName("GIS_FID_Class2", rs2.CurrentID);
                    rcd.SetFldValByName("MPAREA", dArea);
                    // Each overlapping pair becomes its own output feature, so one feature of the
                    // first class can yield many pieces.
                    sfclsOut.Append(gInter, rcd, null);
                }
                rs2.Close();
            }
            rs1.Close();
            return true;
        }
    }
}
