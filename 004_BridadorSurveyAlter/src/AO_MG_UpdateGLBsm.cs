/*
 * Fills a linking field on a target layer from values in an extraction layer. InitPara requires
 * the target layer and field, and defaults the extraction layer to 地类图斑, its field to 标识码 and the
 * delimiter to a full-width comma. Oper looks up both temporary layers, hands them with these
 * settings to EvaGLBsm.UpdateQt and then returns true.
 */
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    //标生工具和变更必须用的图形工具，赋 标识码 值类
    public class AO_MG_UpdateGLBsm : MG_AlterOper
    {
        protected MG_LayerInfo m_lyrInfo = null;
        /// <summary>
        /// Extraction layer, named after its default 地类图斑 but taken from 提取图层 when that parameter
        /// is given.
        /// </summary>
        protected MG_LayerInfo m_lyrInfoDLTB = null;
        protected string m_strLayerFrom = null;
        protected string m_strFldFrom = null;

        protected string m_strLayerName = null;
        protected string m_strLyrFld=null;

        /// <summary>
        /// Separator handed to EvaGLBsm; it defaults to the full-width comma "，".
        /// </summary>
        protected string m_strDelimiter = null;
        public AO_MG_UpdateGLBsm()
        {
            this.m_bShowProgress = false;
        }
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            if (!InitPara())
            {
                return false;
            }

            m_lyrInfo = mg_contextObj.GetTmpLayerInfo(m_strLayerName);
            if (m_lyrInfo == null)
            {
                 strErrorContent =  string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, m_strLayerName);
                return false;
            }

            m_lyrInfoDLTB = mg_contextObj.GetTmpLayerInfo(m_strLayerFrom);
            if (m_lyrInfoDLTB == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, m_strLayerFrom);
                return false;
            }

            EvaGLBsm evaGlBsm = new EvaGLBsm();
            // FromFld and Delimiter are set before UpdateQt runs, so the update uses this step's
            // values.
            evaGlBsm.FromFld = m_strFldFrom;
            evaGlBsm.Delimiter = m_strDelimiter;
            evaGlBsm.UpdateQt(m_lyrInfoDLTB.TmpSFCls, m_lyrInfo.TmpSFCls, m_strLyrFld);

            return true;
        }
        private bool InitPara()
        {
            if (!GetPara(OPER_PARNAME.strLyrName, out m_strLayerName))
            {
                return false;
            }

            if (!GetPara(OPER_PARNAME.strLyrFld, out m_strLyrFld))
            {
                return false;
            }

            // Optional parameters: a missing value comes back null and is replaced by its default.
            GetPara("提取图层", out m_strLayerFrom, false);
            if (m_strLayerFrom == null)
            {
                m_strLayerFrom = "地类图斑";
            }
            GetPara("提取字段", out m_strFldFrom, false);
            if (m_strFldFrom == null)
            {
                m_strFldFrom = "标识码";
            }
            GetPara("分隔符", out m_strDelimiter, false);
            if (m_strDelimiter == null)
            {
                m_strDelimiter = "，";
            }

            return true;
        }
    }
}
