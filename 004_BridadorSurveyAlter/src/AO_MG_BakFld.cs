/*
 * Backs up fields of one temporary layer as a single alteration step. Oper reads a layer name and
 * a comma-separated field list from dicPar, finds the layer among the shared context's temporary
 * layers, and passes its feature class, the split names and the FN_COMM_MG.strAltPre prefix to
 * AlterCommonOper.BackUpFields. A missing context, parameter dictionary, layer or temporary
 * feature class sets strErrorContent and returns false; otherwise the step returns true without
 * checking the backup's outcome.
 */
using System.Collections.Generic;
using Bridador.BaseAlter;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{

    /// <summary>
    /// 图层字段备份
    /// </summary>
    public class AO_MG_BakFld : MG_AlterOper
    {
        /// <summary>
        /// 图层字段备份
        /// </summary>
        /// <param name="iOperCode"></param>
        public override bool Oper(int iOperCode)
        {

            List<string> nLstLog = new List<string>();
            nLstLog.Add(" ");
            nLstLog.Add(string.Format("【{0}】", strStepName));
            DebugTool.yDebugStrTime("AO_MG_BakFld start");
            if (mg_contextObj == null)
            {
                DebugTool.yDebugStr("mg_contextObj = null");
                strErrorContent = "mg_contextObj = null";
                nLstLog.Add(strErrorContent);
                return false;
            }

            if (dicPar == null)
            {
                DebugTool.yDebugStr("dicPar = null");
                strErrorContent = "dicPar = null";
                nLstLog.Add(strErrorContent);
                return false;
            }

            string lyrName = "";
            string strBakFlds = "";
            string strPre = FN_COMM_MG.strAltPre;

            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out lyrName);
            // The list is split on commas only, so "A,B" backs up A and B, and "A, B" keeps the
            // space in " B".
            dicPar.TryGetValue(OPER_PARNAME.strBakFld, out strBakFlds);

            // Only layers already held in the context's temporary set are found; a name with no
            // match ends the step as false.
            MG_LayerInfo lyrObj = mg_contextObj.GetTmpLayerInfo(lyrName);
            if (lyrObj == null || lyrObj.TmpSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", lyrName));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", lyrName);
                return false;
            }

            nLstLog.Add(string.Format("备份图层：{0}", lyrName));
            nLstLog.Add(string.Format("备份字段：{0}", strBakFlds));

            //备份字段
            AlterCommonOper.BackUpFields(lyrObj.TmpSFCls, strBakFlds.Split(','), strPre);
            nLstLog.Add("状态：成功");
            return true;
        }
    }
}
