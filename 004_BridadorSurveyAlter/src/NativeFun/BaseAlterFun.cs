/*
 * Compares a copy of the current features with their edited versions and fills two native ID
 * arrays, one for features to add and one for features to delete. Both classes carry the OLDOID
 * field. The old features are first collected into a map keyed by it, then each new feature is
 * matched against that map through Same, and every old feature left unmatched is listed for
 * deletion. Both lists go out through Write, with the count first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter.NativeFun
{
    /// <summary>
    /// 变更基础函数库 BaseAlterFun 的实现：库的导出函数（native/BaseAlterFun.c）转到这里的同名方法。
    /// 类以句柄传入；结果数组以指向首元素的指针传入，[0]为个数，其后为ID，调用方按两类中较大的图元数加余量分配
    /// </summary>
    public static partial class BaseAlterFun
    {
        /// <summary>
        /// 比较变更前（pTmp2SFCls，当前图元的副本）与变更后（pTmpSFCls）的类，得出要新增与要删除的图元：两类的图元都带OLDOID
        /// （原图层中的ID）；变更后的图元与同一OLDOID的变更前图元图形和共有字段都相同时不动，否则新增变更后的图元；
        /// 变更前没有不动的对应图元的都删除（ID为变更前类中的ID）
        /// </summary>
        public static bool GetAppendDelectID(IntPtr pTmp2SFCls, IntPtr pTmpSFCls, IntPtr appendIDS, IntPtr deleteIDs)
        {
            SFeatureCls sfclsOld = HandleTable.Get(pTmp2SFCls) as SFeatureCls;
            SFeatureCls sfclsNew = HandleTable.Get(pTmpSFCls) as SFeatureCls;
            if (sfclsOld == null || sfclsNew == null)
            {
                return false;
            }
            // Maps OLDOID to the ID in the old class. When several old features share an OLDOID,
            // or several have none (all of these map to -1), the last one read wins.
            Dictionary<long, long> dicOld = new Dictionary<long, long>();
            RecordSet rs = sfclsOld.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                dicOld[OldOid(rs.Att)] = rs.CurrentID;
            }
            List<string> lstFld = new List<string>();
            for (int i = 0; i < sfclsOld.Fields.Count; i++)
            {
                string strFld = sfclsOld.Fields.GetItem(i).FieldName;
                // Only fields of the old class that also exist in the new class are compared.
                // Names starting with "mp" are skipped, and the match is ordinal, so it is
                // case-sensitive.
                if (!strFld.StartsWith("mp", StringComparison.Ordinal) && sfclsNew.Fields.FindField(strFld) >= 0)
                {
                    lstFld.Add(strFld);
                }
            }
            List<long> lstAppend = new List<long>();
            HashSet<long> setSame = new HashSet<long>();
            rs = sfclsNew.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                long lOld;
                // Example: old IDs 1 and 2 carry OLDOID 5 and 6, and new IDs 10 and 11 carry
                // OLDOID 5 unchanged and 6 edited. ID 10 matches and marks 1 as kept, 11 is
                // appended, and 2 is deleted. The arrays become [1, 11] and [1, 2].
                if (dicOld.TryGetValue(OldOid(rs.Att), out lOld) && Same(sfclsOld, lOld, rs, lstFld))
                {
                    setSame.Add(lOld);
                }
                else
                {
                    lstAppend.Add(rs.CurrentID);
                }
            }
            List<long> lstDelete = new List<long>();
            foreach (long lOld in dicOld.Values)
            {
                if (!setSame.Contains(lOld))
                {
                    lstDelete.Add(lOld);
                }
            }
            Write(lstAppend, appendIDS);
            Write(lstDelete, deleteIDs);
            return true;
        }

        private static long OldOid(Record rcd)
        {
            long lOid;
            // A missing or non-numeric OLDOID gives -1, so such a feature can only match an old
            // feature that also lacks one.
            return long.TryParse(rcd.GetFldToStr("OLDOID"), out lOid) ? lOid : -1;
        }

        /// <summary>
        /// 变更前类中图元lOld与变更后记录集的当前图元：图形与字段lstFld的值都相同
        /// </summary>
        private static bool Same(SFeatureCls sfclsOld, long lOld, RecordSet rsNew, List<string> lstFld)
        {
            IGeometry geomOld = sfclsOld.GetGeometry(lOld);
            IGeometry geomNew = rsNew.Geometry;
            // Geometries are compared by their WKT text. Two nulls count as equal; one null counts
            // as different.
            if (geomOld == null || geomNew == null ? geomOld != geomNew : geomOld.ToWkt() != geomNew.ToWkt())
            {
                return false;
            }
            Record rcdOld = sfclsOld.GetAtt(lOld);
            Record rcdNew = rsNew.Att;
            return lstFld.TrueForAll(f => rcdOld.GetFldToStr(f) == rcdNew.GetFldToStr(f));
        }

        /// <summary>
        /// ID写入结果数组：[0]为个数，其后为ID
        /// </summary>
        private static void Write(List<long> lstID, IntPtr pIDs)
        {
            // The count is inserted in front of the list itself, so after the call lstID holds the
            // count followed by the IDs, copied out as 8-byte values.
            lstID.Insert(0, lstID.Count);
            Marshal.Copy(lstID.ToArray(), 0, pIDs, lstID.Count);
        }

    }
}
