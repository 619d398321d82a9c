/*
 * Fills a numbering field on every record of a layer's temporary feature class. Oper reads the
 * layer, field and type parameters in InitPara and selects all records with an unfiltered ArrayAll
 * query. For each record it asks BaseDistributeNum.DistributeMaxBH for a number, computed from the
 * layer name, the layer's current class, the field and the type. It then stores that number as
 * text in the record and updates it.
 */
using System.Linq;
using Bridador.GeoSqlite3;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;   
using Bridador.MGBaseSurvey;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 赋图斑编号操作类
    /// </summary>
    public class AO_MG_EvaTBBH : MG_AlterOper
    {

        protected string m_strLayerName = null;
        protected string m_strLyrFld = null;
        protected string m_strType = null;
        protected MG_LayerInfo m_lyrInfo = null;
        protected string strFilter = null;
        public AO_MG_EvaTBBH()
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

                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, m_strLayerName);
                return false;
            }
          
            BaseDistributeNum baseDisNum = new BaseDistributeNum();

            QueryDef qDef = new QueryDef();
            // No Filter is set, so every record in the temporary class is visited.
            qDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ArrayAll;

            RecordSet recSet = m_lyrInfo.TmpSFCls.Select(qDef);
            Record rd = null;

            recSet.MoveFirst();

            for (; !recSet.IsEOF; recSet.MoveNext())
            {
                rd = recSet.Att;

                // Numbers are taken against CurSFCls, while the values are written to TmpSFCls.
                string strMaxBH = baseDisNum.DistributeMaxBH(m_lyrInfo.strLayerName, m_lyrInfo.CurSFCls, m_strLyrFld, 
                    m_strType);

                rd.SetFldFromStr(m_strLyrFld, strMaxBH);
                m_lyrInfo.TmpSFCls.UpdateAtt(recSet.CurrentID,rd);
            }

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
            // All three parameters are required; a missing 类型 ends the step with false.
            if (!GetPara("类型", out m_strType))
            {
                return false;
            }
            return true;
        }

       
    }
}
