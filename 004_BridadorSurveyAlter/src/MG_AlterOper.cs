/*
 * Abstract base for map change operations, adding a shared MG_Context and a lookup over the
 * inherited dicPar parameters.
 */
using Bridador.BaseAlter;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 地图变更工具类
    /// </summary>
    public abstract class MG_AlterOper : AlterOper
    {
        public MG_Context mg_contextObj = null;
        /// <summary>
        /// 空间数据获得 
        /// </summary>
        public void AlterInit()
        {
        }
        /// <summary>
        /// A missing optional parameter still returns true, so callers must check strParaVal
        /// themselves; only a missing required one records the step and parameter names in
        /// strErrorContent and returns false.
        /// </summary>
        protected bool GetPara(string strParaName, out string strParaVal, bool bMust)
        {
            if (!dicPar.TryGetValue(strParaName, out strParaVal))
            {
                if (bMust)
                {
                    strErrorContent = string.Format("变更操作【{0}】获取参数【{1}】失败", strStepName, strParaName);
                    return false;
                }
            }

            return true;
        }
    }
}
