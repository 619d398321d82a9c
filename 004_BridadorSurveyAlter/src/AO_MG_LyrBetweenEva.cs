/*
 * Copies attribute values from one temporary layer onto another according to how their features
 * lie in space. InitPara reads the target layer and fields, the source layer, optional conditions
 * for both sides, the extraction mode and the per-field rules. Oper checks that each target field
 * exists and pairs fields with rules by position. It then passes the target's temporary class, the
 * source's current class, both conditions, the field-rule pairs, the mode number and the clean
 * radius to SurveyAttOper.BridadorInputAccdPos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    public class AO_MG_LyrBetweenEva : MG_AlterOper
    {
        #region Field
        private string m_strEvaLayer = null;
        private string m_strEvaFld = null;
        private string m_strSqlDes = null;
        private string m_strPickLayer = null;
        private string m_strPickMode = null;
        private string m_strSqlSrc = null;
        private string m_strPickRule = null;
        /// <summary>
        /// Clean radius passed unchanged to BridadorInputAccdPos; no parameter overrides it.
        /// </summary>
        private double m_dCleanRadiu = 0.0001;
        private short m_shMethod = 2; // 1 边界提取 2 label提取 3 边界裁剪
        private short m_shRule = -1; // 1 sum 2 相同赋值

        #endregion

        public AO_MG_LyrBetweenEva()
        {
            this.m_bShowProgress = false;
        }
        public override bool Oper(int iOperCode)
        {
            if (!InitPara())
            {
                return false;
            }

            MG_LayerInfo lyrInfoDes = mg_contextObj.GetTmpLayerInfo(m_strEvaLayer);
            MG_LayerInfo lyrInfoSrc = mg_contextObj.GetTmpLayerInfo(m_strPickLayer);

            //验证字段
            string[] arrSrcFld = m_strEvaFld.Split('|');
            // Fields come as a '|'-separated list, and every one of them must exist in the target
            // temporary class before anything is written.
            foreach (string strFld in arrSrcFld)
            {
                int idx = BaseFldOper.bridadorGetFieldNo(lyrInfoDes.TmpSFCls, strFld, false);
                // A missing field records an error message and stops the step.
                if (idx < 0)
                {
                    this.strErrorContent = string.Format("图层[{0}]缺少[{1}]字段", lyrInfoDes.strLayerName, strFld);
                    return false;
                }
            }
            Dictionary<string,string> dicFld = new Dictionary<string,string>();
            string[] arrRule = m_strPickRule.Split('|');
            // Fields and rules are paired by position, and surplus fields without a rule are left
            // out: with fields A|B|C and rules SUM|相同, the map holds A→SUM and B→相同, and C is
            // skipped. A repeated field name makes Dictionary.Add throw ArgumentException.
            for (int i = 0; i < arrSrcFld.Length; i++)
            {
                if (i > arrRule.Length - 1)
                {
                    break;
                }
                dicFld.Add(arrSrcFld[i], arrRule[i]);
            }
            // The destination is read from TmpSFCls but the source from CurSFCls; the call's
            // result is not checked, so the step reports success once it returns.
            SurveyAttOper.BridadorInputAccdPos(lyrInfoDes.TmpSFCls, m_strSqlDes, lyrInfoSrc.CurSFCls, m_strSqlSrc, dicFld, m_shMethod, m_dCleanRadiu);
            return true;
        }

        private bool InitPara()
        {
            if (!this.dicPar.TryGetValue("赋值图层", out m_strEvaLayer))
            {
                this.strErrorContent = "获取参数【赋值图层】失败";
                return false;
            }

            if (!this.dicPar.TryGetValue("赋值字段", out m_strEvaFld))
            {
                this.strErrorContent = "获取参数【赋值字段】失败";
                return false;
            }

            // A missing condition becomes an empty string and is passed on as such.
            if (!this.dicPar.TryGetValue("赋值条件", out m_strSqlDes))
            {
                m_strSqlDes = "";
            }

            if (!this.dicPar.TryGetValue("提取图层", out m_strPickLayer))
            {
                this.strErrorContent = "获取参数【提取图层】失败";
                return false;
            }

            // Without a mode the default is Label提取, which is method 2; an unknown mode string
            // keeps m_shMethod at its previous value.
            if (!this.dicPar.TryGetValue("提取方式", out m_strPickMode))
            {
                m_strPickMode = "Label提取";
            }

            switch (m_strPickMode)
            {
                case "边界提取":
                    m_shMethod = 1;
                    break;
                case "Label提取":
                    m_shMethod = 2;
                    break;
                case "边界裁剪":
                    m_shMethod = 3;
                    break;
            }

            if (!this.dicPar.TryGetValue("提取条件", out m_strSqlSrc))
            {
                m_strSqlSrc = "";
            }

            if (!this.dicPar.TryGetValue("提取规则", out m_strPickRule))
            {
                this.strErrorContent = "获取参数【提取规则】失败";
                return false;
            }

            // A rule string containing SUM in any letter case, such as "sum|相同", gives rule 1;
            // anything else gives 2.
            if (m_strPickRule.ToUpper().Contains("SUM"))
            {
                m_shRule = 1;
            }
            else
            {
                m_shRule = 2;
            }

            return true;
        }

    }
}
