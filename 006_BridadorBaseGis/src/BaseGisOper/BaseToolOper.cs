/*
 * Recomputes geometry-derived attribute fields and default values for features of a simple feature
 * class, and sets one field to one value across a class. For each feature, the recalculation reads
 * the geometry and record and writes area and length into mpArea, mpPerimeter and mpLength when
 * those fields exist. It saves the record, then passes the same OID list to
 * BaseFldOper.CalFldDefaultVal. The overloads differ only in how the class and the OID list are
 * obtained.
 */
using System.Collections.Generic;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 类工具：重算缺省(计算)字段、批量赋值
    /// </summary>
    public static class BaseToolOper
    {
        /// <summary>
        /// 重算图元的计算字段(mpArea、mpPerimeter、mpLength 取自几何)并给空值字段填缺省值；返回处理个数
        /// </summary>
        public static int bridadorClsRecalcDefault(SFeatureCls sfcls, List<long> lstOid, bool bLog = false)
        {
            if (sfcls == null)
            {
                return 0;
            }
            Fields flds = sfcls.Fields;
            // FindField gives a negative index for a missing field, and each of the three fields
            // is handled independently.
            int iArea = flds.FindField("mpArea");
            int iPerimeter = flds.FindField("mpPerimeter");
            int iLength = flds.FindField("mpLength");
            int iCount = 0;
            // A null list means every feature returned for an empty expression.
            List<long> lstAll = lstOid ?? BaseClsOper.bridadorGetOidsByExp(sfcls, "");
            // If none of the three fields exists, the geometry loop is skipped and the returned
            // count is 0, though the default-value pass still runs.
            if (iArea >= 0 || iPerimeter >= 0 || iLength >= 0)
            {
                foreach (long lOid in lstAll)
                {
                    IGeometry geom = sfcls.GetGeometry(lOid);
                    Record rcd = sfcls.GetAtt(lOid);
                    if (geom == null || rcd == null)
                    {
                        continue;
                    }
                    if (iArea >= 0)
                    {
                        rcd.set_FldVal(iArea, geom.CalArea());
                    }
                    if (iPerimeter >= 0)
                    {
                        // Perimeter and length are both written from CalLength.
                        rcd.set_FldVal(iPerimeter, geom.CalLength());
                    }
                    if (iLength >= 0)
                    {
                        rcd.set_FldVal(iLength, geom.CalLength());
                    }
                    // Only features whose update succeeded are counted. Features without a
                    // geometry or record are skipped without notice.
                    if (sfcls.UpdateAtt(lOid, rcd))
                    {
                        iCount++;
                    }
                }
            }
            BaseFldOper.CalFldDefaultVal(sfcls, lstAll, false);
            if (bLog)
            {
                DebugTool.yDebugStrTime(string.Format("重算缺省值:{0} {1}个图元", sfcls.ClsName, iCount));
            }
            return iCount;
        }

        /// <summary>
        /// 重算全部图元，类为空时失败
        /// </summary>
        public static bool bridadorClsRecalcDefault(this SFeatureCls sfcls, bool bLog = false)
        {
            if (sfcls == null)
            {
                return false;
            }
            // Returns true for any non-null class, however many features were updated.
            bridadorClsRecalcDefault(sfcls, null, bLog);
            return true;
        }

        /// <summary>
        /// 按类地址打开后重算
        /// </summary>
        public static int bridadorClsRecalcDefaultByURL(string strUrl, bool bLog = false)
        {
            SFeatureCls sfcls = new SFeatureCls();
            if (string.IsNullOrEmpty(strUrl) || !sfcls.Open(strUrl))
            {
                return 0;
            }
            int iCount = bridadorClsRecalcDefault(sfcls, null, bLog);
            // The class opened here is closed once the recalculation finishes.
            sfcls.Close();
            return iCount;
        }

        /// <summary>
        /// 全部图元的某字段赋同一值
        /// </summary>
        public static bool bridadorSfclsAttSetBat(SFeatureCls sfcls, string strFldName, string strVal)
        {
            if (sfcls == null || sfcls.Fields.FindField(strFldName) < 0)
            {
                return false;
            }
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfcls, ""))
            {
                Record rcd = sfcls.GetAtt(lOid);
                // Stops at the first record that cannot be read, converted or saved; earlier
                // records keep the new value.
                if (rcd == null || !rcd.SetFldFromStr(strFldName, strVal) || !sfcls.UpdateAtt(lOid, rcd))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
