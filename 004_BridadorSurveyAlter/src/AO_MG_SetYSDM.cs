/*
 * Sets a feature code on a layer's temporary feature class. Oper looks up the layer and gets the
 * code configured for its layer name from BaseCfgOper. It returns success early when the temporary
 * class is absent or empty, requires a 要素代码 field, and then writes the code through a batch
 * attribute setter using that field's index.
 */
using MapGIS.GeoDataBase;
using Bridador.MGBaseSurvey;
using Bridador.BaseGisOper;
using Bridador.BaseSurvey;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 赋要素代码操作类
    /// </summary>
    public class AO_MG_SetYSDM : MG_AlterOper
    {
        protected MG_LayerInfo lyrInfo = null;
        public AO_MG_SetYSDM()
        {
            this.m_bShowProgress = false;
        }
        /// <summary>
        /// 赋要素代码操作类方法
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            //获取参数
            string strLayerName = null;
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLayerName);
            if (strLayerName == null)
            {
                strErrorContent = string.Format("未配置操作图层名");
                return false;
            }
            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLayerName);
            if (lyrInfo == null)
            {
                strErrorContent = string.Format("获取图层{0}失败", strLayerName);
                return false;
            }
            // The code is looked up by the layer info's own strLayerName rather than by the
            // parameter value.
            string strYSDM = BaseCfgOper.GetYSDMBylyrName(lyrInfo.strLayerName);
            if (strYSDM == null)
            {
                this.strErrorContent = string.Format("图层【{0}]】获取要素代码失败",lyrInfo.strLayerName);
                return false;
            }

            // An absent or empty temporary class counts as success, since there is nothing to set.
            if (lyrInfo.TmpSFCls == null || lyrInfo.TmpSFCls.Count == 0)
            {
                return true;
            }
            DebugTool.yDebugStr("要素代码="+strYSDM);

            int idx = BaseFldOper.bridadorGetFieldNo(lyrInfo.TmpSFCls, "要素代码", false);
            if (idx < 0)
            {
                strErrorContent = string.Format("图层【{0}]】缺少要素代码字段",lyrInfo.strLayerName);
                return false;
            }
            // The field index is narrowed to short for the setter.
            SurveyAttOper.bridadorSFClsAttSetBat(lyrInfo.TmpSFCls,(short)idx,strYSDM);
            return true;
        }
    }
}
