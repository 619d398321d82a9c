/*
 * Looks up the 地类图斑 layer in the shared context and passes its temporary feature class to
 * SurveyAttOper.CalBridadorUSeArea, returning false when the context, layer or temporary class is
 * missing.
 */
using MapGIS.GeoDataBase;
using Bridador.MGBaseSurvey;
using Bridador.BaseAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    ///  计算地类图斑图层的面积属性
    /// </summary>
    public class AO_MG_DltbAtt : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            MG_LayerInfo gLayerInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (gLayerInfo == null|| gLayerInfo.TmpSFCls == null)
                return false;

            return SurveyAttOper.CalBridadorUSeArea(gLayerInfo.TmpSFCls);
        }
    }
}
