/*
 * Runs one topology rule over a feature class, optionally against a second reference class, and
 * returns the filled error manager, which the caller then owns and must dispose.
 */
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 拓扑检查
    /// </summary>
    public class MapGisTopoChecker
    {
        /// <summary>
        /// 按一条规则检查类(sfcls2 为参照类，可空)，返回错误集；检查失败为 null
        /// </summary>
        public static SPTopologyErrorManager GetTopoError(SPTopologyChecker checker, SPTopologyCheckParameter para, SPTopologyRuleType ruleType, SFeatureCls sfcls1, SFeatureCls sfcls2)
        {
            if (checker == null || para == null || sfcls1 == null || !checker.SetCheckSfcls(sfcls1, sfcls2))
            {
                return null;
            }
            checker.AddTopologyRule(ruleType);
            SPTopologyErrorManager errMgr = new SPTopologyErrorManager();
            // On a failed check the new error manager is disposed here and null is returned.
            if (!checker.CheckTopology(para, errMgr))
            {
                errMgr.Dispose();
                return null;
            }
            return errMgr;
        }
    }
}
