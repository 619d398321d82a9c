/*
 * Fills a name field from a code field on a layer's temporary feature class. Oper first requires
 * all four parameters through InitPara. It then looks up the layer by strLyrName and returns
 * whatever SurveyAttOper.UpdateMcByDm reports for the code field, name field and code type.
 */
using MapGIS.GeoDataBase;
using Bridador.MGBaseSurvey;
using Bridador.BaseSurveyAlter;




namespace Bridador.SurveyAlter
{
    /// <summary>
    ///  根据代码给名称赋值
    /// </summary>
    public class AO_MG_SetNameByCode : MG_AlterOper
    {
        #region Field
        /// <summary>
        /// Parameter keys read from dicPar; each of the three is required.
        /// </summary>
        private const string PARANAME_CODE_FLD = "代码字段";
        private const string PARANAME_NAME_FLD = "名称字段";
        private const string PARANAME_CODETYPE = "代码类型";
        private string m_strEvaLayer = null;
        private string m_strCodeFld = null;
        private string m_strNameFld = null;
        private string m_strCodeType = null;
        #endregion
        #region MapGIS
        public AO_MG_SetNameByCode()
        {
            this.m_bShowProgress = false;
        }
        #endregion
        #region Oper
        public override bool Oper(int iOperCode)
        {
            // A missing parameter stops this step.
            if (!InitPara())
                return false;
            MG_LayerInfo lyrInfo = mg_contextObj.GetTmpLayerInfo(strLyrName);
            if (lyrInfo == null)
            {
                this.strErrorContent = string.Format("获取图层{0}失败", strLyrName);
                return false;
            }
            // The step's result is the update's own boolean, so a failed update fails the step
            // without setting strErrorContent here.
            return SurveyAttOper.UpdateMcByDm(lyrInfo.TmpSFCls, m_strCodeFld, m_strNameFld,m_strCodeType);
        }
        #endregion
        #region Private
        //初始参数
        private bool InitPara()
        {
            // Parameters are read in order, and the first missing key sets strErrorContent naming
            // that key and ends the reading; later parameters are not read.
            if (!dicPar.TryGetValue(OPER_PARNAME.strLyrName, out m_strEvaLayer))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", OPER_PARNAME.strLyrName);
                return false;
            }

            if (!dicPar.TryGetValue(PARANAME_CODE_FLD, out m_strCodeFld))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", PARANAME_CODE_FLD);
                return false;
            }
            if (!dicPar.TryGetValue(PARANAME_NAME_FLD, out m_strNameFld))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", PARANAME_NAME_FLD);
                return false;
            }
            if (!dicPar.TryGetValue(PARANAME_CODETYPE, out m_strCodeType))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", PARANAME_CODETYPE);
                return false;
            }
            return true;
        }
        #endregion
    }
}
