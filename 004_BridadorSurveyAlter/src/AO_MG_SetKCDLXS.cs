/*
 * Recomputes 扣除地类系数 values in the temp class of the layer named by strLyrName. It passes that
 * class, together with the lookup table from SurveyDictOper.GetDicXZQ_GDLX_TKXS, to
 * MultiAlterOperNew.ReCalKcdlxs. A missing context, a missing layer or a failed recalculation sets
 * strErrorContent and returns false.
 */
using System.Collections.Generic;
using Bridador.BaseAlter;
using Bridador.Subject;
using Bridador.SurveyAlter;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using System.Windows.Forms;
using Bridador.JxEdit;
using MapGIS.GeoMap;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 修改扣除地类系数
    /// </summary>
   public class AO_MG_SetKCDLXS : MG_AlterOper
   {
       public AO_MG_SetKCDLXS()
       {
           // Turns off the progress display for this operation.
           this.m_bShowProgress = false;//不显示进度
       }

       /// <summary>
       /// 添加自动强制赋值扣除地类系数逻辑
       /// </summary>
       /// <param name="iOperCode"></param>
       /// <returns></returns>
       public override bool Oper(int iOperCode)
       {
           if (this.mg_contextObj == null)
           {
               this.strErrorContent = "获取变更上下文对象失败";
               return false;
           }
           MG_LayerInfo lyrInfo = this.mg_contextObj.GetLayerInfo(strLyrName);
           if (lyrInfo == null || lyrInfo.TmpSFCls == null)
           {
               strErrorContent = "获取变更图层信息失败";
               return false;
           }

           Dictionary<string, Dictionary<string, float>> dicXZQ_GDLX_XS = SurveyDictOper.GetDicXZQ_GDLX_TKXS();
           if (!MultiAlterOperNew.ReCalKcdlxs(lyrInfo.TmpSFCls, dicXZQ_GDLX_XS))
           {
               strErrorContent = "扣除地类系数赋值失败!";
               return false;
           }
           return true;

       }
    }
}
