/*
 * Registers the feature in OtherFeaAlterInfo.lCurOid as a current feature of the named layer, so
 * later deletion steps can read it. Oper first copies the batch display flag into AO_Driver, then
 * checks the context, the layer name, lCurOid being at least 1, and the layer's temporary class.
 */
using Bridador.BaseAlter;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 其他要素删除图元获取对应临时图层中间结果
    /// </summary>
    public class OtherFeaAlterDelGetTmp : MG_AlterOper
    {
        private string strLyrName = "";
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

            if (OtherFeaAlterInfo.lCurOid < 1)
            {
                strErrorContent = "获取"+strLyrName+"数据失败!";
                DebugTool.yDebugStr("获取"+strLyrName+"数据失败!");
                return false;
            }

            MG_LayerInfo itmlayer = mg_contextObj.GetLayerInfo(strLyrName);
            if (itmlayer == null || itmlayer.TmpSFCls == null)
            {
                strErrorContent = "获取变更图层信息失败";
                return false;
            }

            // The id is appended without clearing CurIDS, and inhreitOldAtt in OtherFeaAlter reads
            // CurIDS[0].
            itmlayer.CurIDS.Add(OtherFeaAlterInfo.lCurOid);
          
            return true;
        }
    }
}
