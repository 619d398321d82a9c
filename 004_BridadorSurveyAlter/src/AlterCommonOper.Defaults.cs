/*
 * Convenience overloads of AlterCommonOper that supply a default for the trailing argument and
 * forward to the longer overload of the same name. They add no logic of their own and return
 * whatever that overload returns. The defaults are true for CloseTmpCls, null for CopySfcls,
 * PickCur2Tmp and GetPrjActLst, and a tolerance of 0.0001 for HasOverLap. GetMainConfigPath passes
 * straight through to BaseOperate.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 调用方省略参数时的重载
    /// </summary>
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 关闭临时类并将其从临时库中删除
        /// </summary>
        public static void CloseTmpCls(IVectorCls vctcls)
        {
            CloseTmpCls(vctcls, true);
        }

        /// <summary>
        /// 整类拷贝
        /// </summary>
        public static void CopySfcls(SFeatureCls sfclsFrom, SFeatureCls sfclsTo)
        {
            CopySfcls(sfclsFrom, sfclsTo, null);
        }

        /// <summary>
        /// 按拾取方式将当前层图元拷入临时层，不取拷贝的OID
        /// </summary>
        public static bool PickCur2Tmp(SFeatureCls sfclsCur, SFeatureCls sfclsTmp, SFeatureCls sfclsIA, string strPickMethod)
        {
            return PickCur2Tmp(sfclsCur, sfclsTmp, sfclsIA, strPickMethod, null);
        }

        /// <summary>
        /// 项目所有图层的动作ID
        /// </summary>
        public static List<long> GetPrjActLst(long lPrjID)
        {
            return GetPrjActLst(lPrjID, null);
        }

        /// <summary>
        /// 按默认容差0.0001检查重叠
        /// </summary>
        public static long HasOverLap(IVectorCls vectClsTo, IGeometry iGeoTmp)
        {
            return HasOverLap(vectClsTo, iGeoTmp, 0.0001);
        }

        /// <summary>
        /// 主配置目录
        /// </summary>
        public static string GetMainConfigPath()
        {
            return BaseOperate.GetMainConfigPath();
        }
    }
}
