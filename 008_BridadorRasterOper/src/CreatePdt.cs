/*
 * Builds a slope map from contour lines. Every contour vertex becomes a 3D point at its line's
 * elevation, and the points are Delaunay-triangulated. Each triangle is graded by the slope of its
 * plane, and the triangles of each grade are unioned into one region feature of a new class. The
 * contour class supplies the spatial reference and is closed before triangulation. The target
 * database is opened only to register that reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Triangulate;

namespace Bridador.RasterOper
{
    /// <summary>
    /// 由等高线生成坡度图（生成坡度图窗口按程序集名调用）
    /// </summary>
    public class CreatePdt
    {
        /// <summary>
        /// 坡度分级的界值（度）：0-2、2-6、6-15、15-25、25-90，级别代码1至5
        /// </summary>
        private static readonly double[] m_arrBreak = { 0, 2, 6, 15, 25, 90 };

        /// <summary>
        /// 等高线各节点带其高程构成三角网，按各三角形的坡度分为nClass级，同级的三角形合并成区，
        /// 写入新建的坡度图strPdtUrl（ID为级别代码，起始值、终止值为坡度范围，坡度级别；状态字段如程序的其他建类工具所加，
        /// 取其缺省值：现状 0/100000000），参照系同等高线
        /// </summary>
        public bool GetPdt(string strDgxUrl, string strGcFld, short nClass, string strPdtUrl)
        {
            SFeatureCls sfclsDgx = new SFeatureCls();
            if (!sfclsDgx.Open(strDgxUrl))
            {
                return false;
            }
            List<Coordinate> lstPnt = new List<Coordinate>();
            RecordSet rs = sfclsDgx.Select(null);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                double dZ = Convert.ToDouble(rs.Att.get_FldVal(strGcFld));
                // Every vertex of a contour takes that contour's elevation as Z, which Grade later
                // reads from the triangle corners.
                lstPnt.AddRange(GeomUtil.ToNts(rs.Geometry).Coordinates.Select(c => new CoordinateZ(c.X, c.Y, dZ)));
            }
            // 等高线的参照系在坡度图所在库中的ID
            MapGIS.GeoObjects.SpatialRef.SRefData sref = sfclsDgx.GDataBase.SpatialRefMng.Get(sfclsDgx.SrID);
            DataBase dbPdt = GDBURLHelp.OpenDataBase(strPdtUrl);
            // When either the contour reference or the target database is missing, the class is
            // created with reference ID 0.
            int iSrId = sref == null || dbPdt == null ? 0 : dbPdt.SpatialRefMng.AppendEx(sref);
            sfclsDgx.Close();

            DelaunayTriangulationBuilder builder = new DelaunayTriangulationBuilder();
            builder.SetSites(lstPnt);
            // The grade count is capped at the five ranges; for example, nClass 3 keeps grades 0
            // to 2, covering 0 to 15 degrees, and steeper triangles are left out of the map.
            int nGrade = Math.Min(nClass, m_arrBreak.Length - 1);
            List<Geometry>[] arrTri = new List<Geometry>[nGrade];
            foreach (Geometry tri in builder.GetTriangles(GeometryFactory.Default).Geometries)
            {
                int i = Grade(tri.Coordinates);
                if (i < nGrade)
                {
                    (arrTri[i] = arrTri[i] ?? new List<Geometry>()).Add(tri);
                }
            }

            Fields flds = new Fields();
            flds.AppendField(new Field { FieldName = "ID", FieldType = FieldType.Long });
            flds.AppendField(new Field { FieldName = "起始值", FieldType = FieldType.Double });
            flds.AppendField(new Field { FieldName = "终止值", FieldType = FieldType.Double });
            flds.AppendField(new Field { FieldName = "坡度级别", FieldType = FieldType.Str });
            flds.AppendField(BaseFldOper.FromStateID);
            flds.AppendField(BaseFldOper.ToStateID);
            SFeatureCls sfclsPdt = new SFeatureCls();
            // A non-positive result means creation failed; the database is closed first either
            // way.
            int nCreate = sfclsPdt.Create(strPdtUrl, GeomType.Reg, 0, iSrId, flds);
            if (dbPdt != null)
            {
                dbPdt.Close();
            }
            if (nCreate <= 0)
            {
                return false;
            }
            // One feature is written per grade that has triangles; grades with none are skipped,
            // so IDs can have gaps.
            for (int i = 0; i < nGrade; i++)
            {
                if (arrTri[i] == null)
                {
                    continue;
                }
                Record rcd = new Record();
                rcd.Fields = sfclsPdt.Fields;
                rcd.set_FldVal("ID", i + 1);
                rcd.set_FldVal("起始值", m_arrBreak[i]);
                rcd.set_FldVal("终止值", m_arrBreak[i + 1]);
                rcd.set_FldVal("坡度级别", (i + 1).ToString());
                sfclsPdt.Append(GeomUtil.FromNts(UnaryUnionOp.Union(arrTri[i])), rcd, null);
            }
            BaseClsOper.UpdateDefValueOfCls(sfclsPdt);
            sfclsPdt.Close();
            return true;
        }

        /// <summary>
        /// 三角形（带高程的三个顶点）所在平面的坡度级别（自0起）
        /// </summary>
        private static int Grade(Coordinate[] arrPt)
        {
            double dX1 = arrPt[1].X - arrPt[0].X, dY1 = arrPt[1].Y - arrPt[0].Y, dZ1 = arrPt[1].Z - arrPt[0].Z;
            double dX2 = arrPt[2].X - arrPt[0].X, dY2 = arrPt[2].Y - arrPt[0].Y, dZ2 = arrPt[2].Z - arrPt[0].Z;
            // The normal of the triangle's plane comes from the cross product of two edge vectors;
            // the slope is the angle between this normal and the vertical.
            double dNx = dY1 * dZ2 - dZ1 * dY2, dNy = dZ1 * dX2 - dX1 * dZ2, dNz = dX1 * dY2 - dY1 * dX2;
            double dSlope = Math.Atan2(Math.Sqrt(dNx * dNx + dNy * dNy), Math.Abs(dNz)) * 180 / Math.PI;
            int i = 0;
            // Example: corners (0,0,0), (1,0,0) and (0,1,1) give normal (0,-1,1) and a slope of 45
            // degrees, which passes 2, 6, 15 and 25 and stops at grade 4. The comparison is
            // strict, so exactly 2 degrees stays grade 0, and a degenerate triangle gives 0.
            while (i < m_arrBreak.Length - 2 && dSlope > m_arrBreak[i + 1])
            {
                i++;
            }
            return i;
        }
    }
}
