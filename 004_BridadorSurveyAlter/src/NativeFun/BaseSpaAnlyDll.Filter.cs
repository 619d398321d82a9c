/*
 * Selects features of one class by an attribute condition and a spatial relation to a second
 * class, and copies features between classes. Filter unions the matching base geometries into one
 * NetTopologySuite geometry and derives inner, outer and edge bands at tolerance dEsp. It then
 * tests each candidate from Select against those bands. The public entry points either write the
 * hit IDs to a native array or also pass them to CopyObj. CopyObj appends the features to a target
 * class and can record each source ID in an old-ID field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;

namespace Bridador.SurveyAlter.NativeFun
{
    public static partial class BaseSpaAnlyDll
    {
        /// <summary>
        /// 按属性条件与空间条件筛选：FromCls中满足strAttCond1的图元，与BaseCls中满足strAttCond2的图元（合成一个基底）
        /// 满足空间条件iSpaCond（enumSelType：1 包含，即在基底内；2 被包含，即图元包含某个基底图元；3 相邻；4 重叠；
        /// 16 在基底的边界上；其余为相交），比较误差dEsp。copyList得[0]个数与其后的ID（调用方按FromCls的图元数加2分配）
        /// </summary>
        public static bool bridadorFilterCommFun(IntPtr FromCls, IntPtr BaseCls, string strAttCond1, string strAttCond2, int iSpaCond, double dEsp, IntPtr copyList)
        {
            SFeatureCls sfclsFrom = HandleTable.Get(FromCls) as SFeatureCls;
            SFeatureCls sfclsBase = HandleTable.Get(BaseCls) as SFeatureCls;
            // Unlike bridadorFilterAndCopy, this entry point requires copyList, because writing
            // the result is its only output.
            if (sfclsFrom == null || sfclsBase == null || copyList == IntPtr.Zero)
            {
                return false;
            }
            WriteIDs(Filter(sfclsFrom, sfclsBase, strAttCond1, strAttCond2, iSpaCond, dEsp), copyList);
            return true;
        }

        /// <summary>
        /// 同 bridadorFilterCommFun 筛选，再把筛出的图元拷贝到ToCls（记原ID于OLDOID字段），copyList得筛出的ID
        /// </summary>
        public static bool bridadorFilterAndCopy(IntPtr FromCls, IntPtr ToCls, IntPtr BaseCls, string strAttCond1, string strAttCond2, int iSpaCond, double dEsp, IntPtr copyList)
        {
            SFeatureCls sfclsFrom = HandleTable.Get(FromCls) as SFeatureCls;
            SFeatureCls sfclsTo = HandleTable.Get(ToCls) as SFeatureCls;
            SFeatureCls sfclsBase = HandleTable.Get(BaseCls) as SFeatureCls;
            if (sfclsFrom == null || sfclsTo == null || sfclsBase == null)
            {
                return false;
            }
            List<long> lstID = Filter(sfclsFrom, sfclsBase, strAttCond1, strAttCond2, iSpaCond, dEsp);
            CopyObj(sfclsFrom, sfclsTo, lstID, null, "OLDOID");
            if (copyList != IntPtr.Zero)
            {
                WriteIDs(lstID, copyList);
            }
            return true;
        }

        /// <summary>
        /// 把FromCls中fromOids（ObjectIDs句柄）所列图元（图形、属性、图形信息）拷贝到BaseCls，
        /// 原ID记于字段strOldOID（BaseCls没有时先追加，没有拷贝的图元时也追加）；newOids（ObjectIDs句柄，可为空）依次得新ID
        /// </summary>
        public static bool bridadorAlterCopyObj(IntPtr FromCls, IntPtr BaseCls, IntPtr fromOids, IntPtr newOids, string strOldOID)
        {
            SFeatureCls sfclsFrom = HandleTable.Get(FromCls) as SFeatureCls;
            SFeatureCls sfclsTo = HandleTable.Get(BaseCls) as SFeatureCls;
            ObjectIDs oidsFrom = HandleTable.Get(fromOids) as ObjectIDs;
            if (sfclsFrom == null || sfclsTo == null || oidsFrom == null)
            {
                return false;
            }
            List<long> lstID = new List<long>();
            // oidsFrom is read in order, so newOids receives the new IDs in the same order as
            // fromOids.
            for (int i = 0; i < oidsFrom.Count; i++)
            {
                lstID.Add(oidsFrom.GetItem(i).Int64Val);
            }
            return CopyObj(sfclsFrom, sfclsTo, lstID, HandleTable.Get(newOids) as ObjectIDs, strOldOID);
        }

        internal static bool CopyObj(SFeatureCls sfclsFrom, SFeatureCls sfclsTo, List<long> lstID, ObjectIDs oidsNew, string strOldOID)
        {
            // The old-ID field is filled only when a name is given and bridadorAppendFld returns a
            // non-negative value for it on the target class.
            bool bOld = !string.IsNullOrEmpty(strOldOID) && Bridador.BaseGisOper.BaseFldOper.bridadorAppendFld(sfclsTo, strOldOID, FieldType.enumFldTypeL) >= 0;
            foreach (long lOid in lstID)
            {
                IGeometry geom;
                Record rcdFrom;
                GeomInfo info;
                // At the first ID that cannot be read or appended, the copy stops and returns
                // false. Features appended before that point stay in the target.
                if (!sfclsFrom.Get(lOid, out geom, out rcdFrom, out info))
                {
                    return false;
                }
                // Values are matched by field name. Target fields absent from the source keep the
                // new record's default, and fields only in the source are not carried over.
                Record rcd = new Record { Fields = sfclsTo.Fields };
                for (int i = 0; i < sfclsTo.Fields.Count; i++)
                {
                    string strFld = sfclsTo.Fields.GetItem(i).FieldName;
                    if (rcdFrom != null && rcdFrom.Fields.FindField(strFld) >= 0)
                    {
                        rcd.set_FldVal(i, rcdFrom.get_FldVal(strFld));
                    }
                }
                if (bOld)
                {
                    rcd.set_FldVal(strOldOID, lOid);
                }
                long lNew = sfclsTo.Append(geom, rcd, info);
                if (lNew <= 0)
                {
                    return false;
                }
                if (oidsNew != null)
                {
                    oidsNew.Append(lNew);
                }
            }
            return true;
        }

        /// <summary>
        /// 满足属性条件的图元：ID与图形
        /// </summary>
        internal static List<KeyValuePair<long, Geometry>> Select(SFeatureCls sfcls, string strCond)
        {
            List<KeyValuePair<long, Geometry>> lst = new List<KeyValuePair<long, Geometry>>();
            QueryDef def = new QueryDef();
            // An empty or whitespace condition means no filter, so every feature is selected.
            def.Filter = string.IsNullOrWhiteSpace(strCond) ? null : strCond;
            RecordSet rs = sfcls.Select(def);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Geometry g = GeomUtil.ToNts(rs.Geometry);
                // Null and empty geometries are left out, so they never match any spatial test or
                // reach any output.
                if (g != null && !g.IsEmpty)
                {
                    lst.Add(new KeyValuePair<long, Geometry>(rs.CurrentID, g));
                }
            }
            return lst;
        }

        private static List<long> Filter(SFeatureCls sfclsFrom, SFeatureCls sfclsBase, string strAttCond1, string strAttCond2, int iSpaCond, double dEsp)
        {
            List<Geometry> lstBase = Select(sfclsBase, strAttCond2).Select(p => p.Value).ToList();
            List<long> lstID = new List<long>();
            // With no base geometry nothing can match, so the spatial tests are skipped entirely.
            if (lstBase.Count == 0)
            {
                return lstID;
            }
            Geometry gBase = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(lstBase);
            // 面状基底向内收缩误差：只在边界上接触的不算相交
            Geometry gInner = gBase is IPolygonal ? gBase.Buffer(-dEsp) : null;
            // Example with a base square 0–10 and dEsp 0.1: the inner band is 0.1–9.9, the outer
            // band is the square grown by 0.1, and the edge band is a 0.2-wide ring around the
            // outline.
            Geometry gOuter = gBase.Buffer(dEsp);
            Geometry gEdge = gBase.Dimension == Dimension.Surface ? gBase.Boundary.Buffer(dEsp) : null;
            foreach (KeyValuePair<long, Geometry> p in Select(sfclsFrom, strAttCond1))
            {
                Geometry g = p.Value;
                // bInner means real overlap rather than mere contact. For a polygon base it tests
                // against the shrunken base; otherwise it tests distance within dEsp. A polygon
                // base narrower than twice dEsp shrinks to empty, so nothing counts as inside.
                bool bInner = gInner != null ? gInner.Intersects(g) : g.Distance(gBase) <= dEsp;
                bool bHit;
                switch (iSpaCond)
                {
                    case 1:
                        bHit = gOuter.Covers(g);
                        break;
                    case 2:
                        // Each base feature is tested separately. The feature, grown by dEsp, must
                        // cover at least one whole base feature, not the unioned base.
                        bHit = lstBase.Any(b => g.Buffer(dEsp).Covers(b));
                        break;
                    case 3:
                        // Touching means within dEsp of the base without reaching its shrunken
                        // interior. Example: square 10–20 against base 0–10 is at distance 0 and
                        // misses 0.1–9.9.
                        bHit = !bInner && g.Distance(gBase) <= dEsp;
                        break;
                    case 4:
                        // Overlap means reaching the interior yet extending past the outer band.
                        // Example: square 5–15 against base 0–10.
                        bHit = bInner && !gOuter.Covers(g);
                        break;
                    case 16:
                        // Case 16 applies only to a surface base; for a line or point base it
                        // never matches.
                        bHit = gEdge != null && gEdge.Covers(g);
                        break;
                    default:
                        bHit = bInner;
                        break;
                }
                if (bHit)
                {
                    lstID.Add(p.Key);
                }
            }
            return lstID;
        }

        /// <summary>
        /// ID写入结果数组：[0]为个数，其后为ID
        /// </summary>
        private static void WriteIDs(List<long> lstID, IntPtr pIDs)
        {
            // Uses the same layout as the input arrays: the count at offset 0, then each ID at an
            // 8-byte step.
            Marshal.WriteInt64(pIDs, lstID.Count);
            for (int i = 0; i < lstID.Count; i++)
            {
                Marshal.WriteInt64(pIDs, (i + 1) * 8, lstID[i]);
            }
        }
    }
}
