/*
 * Fills a layer's temporary class with the features that one change works on, and publishes the
 * change range for later steps. Oper mirrors the batch display flag into AO_Driver and checks the
 * context and layer. It then stores OtherFeaAlterInfo.sfclsInputReg in GApp.g_iaTool._sfclsReg,
 * which OtherFeaAlter reads. A positive lCurOid copies just that feature into TmpSFCls; otherwise,
 * features of CurSFCls filtered against the range are copied and their ids collected in CurIDS.
 */
using System;
using System.Linq;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using Bridador.BaseAlter;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 其他要素变更获取对应变更临时图层
    /// </summary>
    public class OtherFeaAlterGetTmpOper : MG_AlterOper
    {
        private string strLyrName = "";
        private int iFlg = 0;

        public override bool Oper(int iOperCode)
        {
            if (OtherFeaAlterInfo.bShowBGResult)
            {
                AO_Driver._bShowBGResult = true;
            }
            else
            {
                AO_Driver._bShowBGResult = false;
            }

            if (mg_contextObj == null || dicPar == null)
            {
                strErrorContent = "获取变更上下文失败或参数失败!";
                return false;
            }
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out  strLyrName);

            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                strErrorContent = "获取当前图层名称失败!";
                return false;
            }

            MG_LayerInfo itinfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (itinfo == null || itinfo.TmpSFCls == null)
            {
                strErrorContent = "获取变更图层信息失败";
                return false;
            }
            //变更区域
            GApp.g_iaTool._sfclsReg = OtherFeaAlterInfo.sfclsInputReg;

            //变更区域错误
            if (GApp.g_iaTool._sfclsReg == null || GApp.g_iaTool._sfclsReg.Count == 0)
            {
                strErrorContent = "获取变更范围失败!";
                return false;
            }
            string stril = "";
            int iFlag = 0;

            dicPar.TryGetValue("变更标识", out stril);
            if (stril != null)
            {
                int.TryParse(stril, out iFlag);
                if (iFlag < 0) iFlag = 0;
                iFlg = iFlag;
            }
            FormProgress.SetTipInfo("正在执行其他要素变更,当前动作:" + mg_contextObj.strActName);

            bool bSucc = true;
            // _curOid_6x takes lCurOid and is reset to -1 after the single-feature copy, so the id
            // does not carry over into later calls.
            GApp.g_iaTool._curOid_6x = OtherFeaAlterInfo.lCurOid;

            if (GApp.g_iaTool._curOid_6x > 0)
            {
                // CurIDS is cleared so that it holds only the chosen id, for example [lCurOid],
                // both for the copy and for later steps.
                itinfo.CurIDS.Clear();

                itinfo.CurIDS.Add(GApp.g_iaTool._curOid_6x);

                // If this copy fails, the step returns false, but _curOid_6x is still reset.
                bool bR = BaseClsOper.bridadorClsCopy(itinfo.TmpSFCls, itinfo.CurSFCls, itinfo.CurIDS, true, false);

                if (!bR)
                {
                    strErrorContent = string.Format("获取对应的[{0}]图元失败!", strLyrName);
                    DebugTool.yDebugStr(string.Format("从图层{0}中拷贝数据到临时层失败,OID:{1}", strLyrName, GApp.g_iaTool._OperIDs));
                    bSucc = false;
                }

                GApp.g_iaTool._curOid_6x = -1;
            }
            else
            {
                //过滤范围对象添加到新图层
                bool bR = AlterCommonOper.bridadorFilterAndCopy_OPT(itinfo.CurSFCls, itinfo.TmpSFCls, GApp.g_iaTool._sfclsReg,0.0001, ref itinfo.CurIDS);

                // Finding no features is an error only for flag 0. With a nonzero flag the step
                // succeeds with an empty temporary class, which OtherFeaAlter.UnionAlter handles
                // by copying the range in directly.
                if (!(bR && itinfo.TmpSFCls != null && itinfo.TmpSFCls.Count > 0) || itinfo.CurIDS.Count < 1)
                {
                    if (iFlg == 0)
                    {
                        strErrorContent = string.Format("获取对应的[{0}]图元失败!", strLyrName);
                        DebugTool.yDebugStr(string.Format("从图层{0}中拷贝数据到临时层失败", strLyrName));
                        bSucc = false;
                    }
                }
            }

            return bSucc;
        }
    }
}
