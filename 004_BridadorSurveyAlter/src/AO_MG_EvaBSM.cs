/*
 * Assigns identification codes to the records of a layer's temporary feature class that match an
 * optional filter. Oper reads the layer name, the field and the filter in InitPara and selects the
 * matching records. For each record it asks BaseDistributeNum.DistributeBSM for a code, checks its
 * shape and writes it into the FN_COMM_MG.strBsm field before moving on. The first code that is
 * empty, not 18 characters long or above the limit ends the loop with false, and records already
 * updated keep their new codes.
 */
using System.Linq;
using Bridador.GeoSqlite3;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.MGBaseSurvey;
using MapGIS.GeoObjects;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 赋标识码操作类
    /// </summary>
    public class AO_MG_EvaBSM : MG_AlterOper
    {

        protected MG_LayerInfo m_lyrInfo = null;
        protected string m_strLayerName = null;
        protected string m_strLyrFld = null;
        protected string m_strQueryDef = null;

        public AO_MG_EvaBSM()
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
            QueryDef qDef = new QueryDef();
            qDef.Filter = m_strQueryDef;
            qDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ArrayAll;

            RecordSet recSet = m_lyrInfo.TmpSFCls.Select(qDef);

            BaseDistributeNum baseDisNum = new BaseDistributeNum();

            recSet.MoveFirst();

            while (!recSet.IsEOF)
            {

                long id = recSet.CurrentID;
                Record rd = recSet.Att;

                // A code is requested anew for every record, with the layer name as the only
                // input.
                string strMaxBSM = baseDisNum.DistributeBSM(m_lyrInfo.strLayerName);

                //修改图元
                if (string.IsNullOrWhiteSpace(strMaxBSM))
                {
                    DebugTool.yDebugStrTime(string.Format("获取最大标识码失败，请统赋标识码！"));
                    return false;
                }
                if (strMaxBSM.Length != 18)
                {
                    DebugTool.yDebugStrTime(string.Format("最大标识码{0}不为18位，请统赋标识码！",strMaxBSM));
                    return false;
                }
                long maxNum = 0;
                try
                {
                    // Only the tail from index 10, the last 8 characters, is parsed: a code ending
                    // in 00000123 gives 123, while a non-numeric tail leaves maxNum at 0 and
                    // passes the range check.
                    long.TryParse(strMaxBSM.Substring(10), out maxNum);
                }
                catch
                {
                }
                // Upper limit for the parsed 8-character tail, 99999999.
                long currentID = 99999999;
                if (maxNum> currentID )
                {
                    DebugTool.yDebugStrTime(string.Format("最大标识码大于{0},新增图元失败", currentID));
                    return false;

                }
                rd.set_FldVal(FN_COMM_MG.strBsm,strMaxBSM);
                // UpdateAtt writes the changed record back by its ID before the cursor advances.
                m_lyrInfo.TmpSFCls.UpdateAtt(id, rd);
                recSet.MoveNext();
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

            // Without a filter, m_strQueryDef stays null and Oper assigns null to qDef.Filter.
            if (!GetPara("过滤条件", out m_strQueryDef,false))
            {
                m_strQueryDef = null;
            }

            return true;
        }
    }
}
