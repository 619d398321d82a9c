/*
 * Spatial operations on objects passed as handles, which HandleTable resolves. SP_TopoRebuild
 * reads all polygons of a class into NetTopologySuite and unions their boundaries so lines split
 * at every crossing. It polygonizes the result and matches each face to the originals covering its
 * interior point. It then deletes the originals and appends the faces. SP_TopoRebuild_atom does
 * the same for one polygon into a collection. The area and batch-assign methods only forward to
 * other classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// 以句柄传入类或几何的空间处理：拓扑重建、椭球面积、字段批量赋值
    /// </summary>
    public class CPlusOper
    {
        #region 拓扑重建
        /// <summary>
        /// 区类拓扑重建：全部区的边界在交点处打断后重新构区，重叠部分成为单独的区，原区删除；
        /// 每个新区的 shOidFld 字段写入覆盖它的原区OID(逗号相接，如 "12,40")
        /// </summary>
        /// <param name="hSfcls">区类句柄</param>
        /// <param name="dTolerance">容差，面积不大于容差平方的碎区舍去</param>
        /// <param name="shOidFld">记录原区OID的字段序号，小于0时不记</param>
        /// <param name="bKeepAtt">新区是否取第一个原区的属性，否则属性为空</param>
        /// <returns>新区个数，失败为 -1</returns>
        public static long SP_TopoRebuild(IntPtr hSfcls, double dTolerance, short shOidFld, bool bKeepAtt)
        {
            // A handle that does not resolve to a feature class returns -1.
            SFeatureCls sfcls = HandleTable.Get(hSfcls) as SFeatureCls;
            if (sfcls == null)
            {
                return -1;
            }
            List<long> lstOid = new List<long>();
            List<NtsGeometry> lstGeom = new List<NtsGeometry>();
            List<Record> lstRcd = new List<Record>();
            List<GeomInfo> lstInfo = new List<GeomInfo>();
            RecordSet rs = sfcls.Select(new QueryDef());
            if (rs != null)
            {
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    NtsGeometry g = GeomUtil.ToNts(rs.Geometry);
                    // Non-polygonal or empty geometries are skipped, and since only collected OIDs
                    // are deleted later, they stay in the class untouched.
                    if (!(g is IPolygonal) || g.IsEmpty)
                    {
                        continue;
                    }
                    lstOid.Add(rs.CurrentID);
                    lstGeom.Add(g);
                    // Attributes are cloned so they stay usable after the record set is closed.
                    lstRcd.Add(rs.Att.Clone());
                    lstInfo.Add(rs.Info);
                }
                rs.Close();
            }
            if (lstGeom.Count == 0)
            {
                return 0;
            }

            Polygonizer polygonizer = new Polygonizer();
            // Unioning all boundaries nodes the linework at every intersection. The Polygonizer
            // needs noded lines to form a separate face for each overlap.
            polygonizer.Add(UnaryUnionOp.Union(lstGeom.Select(g => g.Boundary).ToList()));
            Fields flds = sfcls.Fields;
            List<IGeometry> lstPiece = new List<IGeometry>();
            List<Record> lstPieceRcd = new List<Record>();
            List<GeomInfo> lstPieceInfo = new List<GeomInfo>();
            foreach (NtsGeometry piece in polygonizer.GetPolygons())
            {
                // Example: with a tolerance of 0.1, pieces of area 0.01 or less are dropped.
                if (piece.Area <= dTolerance * dTolerance)
                {
                    continue;
                }
                // Faces never cross an original boundary, so one interior point tells which
                // originals cover the whole face.
                Point pntIn = piece.InteriorPoint;
                List<int> lstSrc = new List<int>();
                for (int i = 0; i < lstGeom.Count; i++)
                {
                    // The envelope test is a cheap filter before the exact Covers test.
                    if (lstGeom[i].EnvelopeInternal.Contains(pntIn.Coordinate) && lstGeom[i].Covers(pntIn))
                    {
                        lstSrc.Add(i);
                    }
                }
                // 不在任何原区内的是洞，不构区
                if (lstSrc.Count == 0)
                {
                    continue;
                }
                // Attributes and geometry info come from the first covering original in read
                // order.
                Record rcd = bKeepAtt ? lstRcd[lstSrc[0]].Clone() : new Record() { Fields = flds };
                if (shOidFld >= 0)
                {
                    // Example: a face lying inside originals 12 and 40 gets "12,40", in read
                    // order.
                    rcd.set_FldVal((int)shOidFld, string.Join(",", lstSrc.Select(i => lstOid[i].ToString())));
                }
                lstPiece.Add(GeomUtil.FromNts(piece));
                lstPieceRcd.Add(rcd);
                lstPieceInfo.Add(lstInfo[lstSrc[0]]);
            }

            // Every collected original is deleted before any face is appended. This includes
            // originals whose faces were all dropped as too small, so such a polygon disappears.
            foreach (long lOid in lstOid)
            {
                sfcls.Delete(lOid);
            }
            long lCount = 0;
            for (int i = 0; i < lstPiece.Count; i++)
            {
                // Only successful appends are counted, so the result can be below the number of
                // faces.
                if (sfcls.Append(lstPiece[i], lstPieceRcd[i], lstPieceInfo[i]) > 0)
                {
                    lCount++;
                }
            }
            return lCount;
        }

        /// <summary>
        /// 单个区的拓扑重建：自相交的区按边界交点分成简单区，追加到 hPolys
        /// </summary>
        /// <param name="hPoly">区(GeoPolygon)句柄</param>
        /// <param name="hPolys">接收结果的区集合(GeoPolygons)句柄</param>
        /// <param name="dTolerance">容差，面积不大于容差平方的碎区舍去</param>
        /// <returns>结果区个数，失败为 -1</returns>
        public static int SP_TopoRebuild_atom(IntPtr hPoly, IntPtr hPolys, double dTolerance)
        {
            GeoPolygon poly = HandleTable.Get(hPoly) as GeoPolygon;
            GeoPolygons polys = HandleTable.Get(hPolys) as GeoPolygons;
            NtsGeometry g = poly == null ? null : GeomUtil.ToNts(poly);
            if (g == null || polys == null)
            {
                return -1;
            }
            Polygonizer polygonizer = new Polygonizer();
            // Unioning the single boundary nodes it at its self-intersections, so each loop
            // becomes a face.
            polygonizer.Add(g.Boundary.Union());
            int nCount = 0;
            foreach (NtsGeometry piece in polygonizer.GetPolygons())
            {
                // A conversion that does not give a GeoPolygon is skipped like a small piece.
                GeoPolygon polyPiece = piece.Area > dTolerance * dTolerance ? GeomUtil.FromNts(piece) as GeoPolygon : null;
                if (polyPiece != null)
                {
                    // Results are added after whatever the collection already holds.
                    polys.Append(polyPiece);
                    nCount++;
                }
            }
            return nCount;
        }
        #endregion

        #region 面积与属性
        /// <summary>
        /// 满足条件的对象计算椭球面积写入字段，保留 nDigit 位小数；返回写入个数，失败为 -1
        /// </summary>
        public static long BridadorCalcEllipseArea(IntPtr hSfcls, string strWhere, string strFld, int nDigit)
        {
            return ExCuteTool.BridadorCalcEllipseArea(HandleTable.Get(hSfcls) as SFeatureCls, strWhere, strFld, nDigit);
        }

        /// <summary>
        /// 要素类全部对象的某字段赋同一值
        /// </summary>
        public static bool bridadorSFClsAttSetBat(IntPtr hSfcls, short shFld, string strVal)
        {
            return SurveyAttOper.bridadorSFClsAttSetBat(hSfcls, shFld, strVal);
        }
        #endregion
    }
}
