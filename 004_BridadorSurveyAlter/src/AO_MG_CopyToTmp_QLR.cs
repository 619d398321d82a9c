/*
 * Collects the distinct 标识码 values of the temporary "宗地" layer and uses them to pick the working
 * records of the current "权利人扩展表" table. Oper gets both temporary layer infos from the shared
 * context and scans every record of the temporary feature class. It then builds an OR expression
 * on 宗地标识码, limited to FROM_STATEID=0, and writes the matching OIDs into CurIDS of the "权利人扩展表"
 * layer info.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using Bridador.BaseGisOper;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Att;
    using System;
    using System.Collections.Generic;

    public class AO_MG_CopyToTmp_QLR : MG_AlterOper
    {
        protected MG_LayerInfo m_lyrInfo = null;
        protected MG_LayerInfo m_lyrInfoQLR = null;
        /// <summary>
        /// The layer name is fixed here; Oper reads no step parameter that could replace it.
        /// </summary>
        protected string m_strLayerName = "宗地";

        public AO_MG_CopyToTmp_QLR()
        {
            base.m_bShowProgress = false;
        }

        public override bool Oper(int iOperCode)
        {
            this.m_lyrInfo = base.mg_contextObj.GetTmpLayerInfo(this.m_strLayerName);
            if (this.m_lyrInfo == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, this.m_strLayerName);
                return false;
            }
            this.m_lyrInfoQLR = base.mg_contextObj.GetTmpLayerInfo("权利人扩展表");
            if (this.m_lyrInfoQLR == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "权利人扩展表");
                return false;
            }
            // Holds each 标识码 once, in first-seen order; records with a null 标识码 are left out.
            List<string> list = new List<string>();
            QueryDef queryDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            RecordSet set = this.m_lyrInfo.TmpSFCls.Select(queryDef);
            set.MoveFirst();
            while (!set.IsEOF)
            {
                string fldToStr = set.Att.GetFldToStr("标识码");
                if ((fldToStr != null) && !list.Contains(fldToStr))
                {
                    list.Add(fldToStr);
                }
                set.MoveNext();
            }
            string str2 = "";
            foreach (string str3 in list)
            {
                if (str2.Length > 0)
                {
                    str2 = str2 + " or ";
                }
                // Example: values A and O'B give "(宗地标识码='A') or (宗地标识码='O''B')"; doubling the
                // quote keeps an apostrophe inside its literal.
                str2 = str2 + string.Format("({0}='{1}')", "宗地标识码", str3.Replace("'", "''"));
            }
            string exp = string.Format("(FROM_STATEID=0) AND ({0})", str2);
            // The OIDs found here replace whatever CurIDS held before rather than being added to
            // it.
            this.m_lyrInfoQLR.CurIDS = BaseClsOper.bridadorGetOidsByExp(this.m_lyrInfoQLR.CurOCls, exp);
            return true;
        }
    }
}
