/*
 * Checks, in village-town alter mode only, that the changed features in the context's temporary
 * classes stay inside the town change range. Other modes pass without checking. In village-town
 * mode an empty layer list fails and layers with no temporary features are skipped. The first
 * layer that fails AlterTownHelper.CheckBoundary at tolerance 0.0001 sets a message naming it and
 * stops the loop.
 */
namespace Bridador.SurveyAlter
{
    public class AlterBoundaryCheckOper : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                base.strErrorContent = "获取变更上下文失败";
                return false;
            }
            EnumAlterMode alterMode = AlterModeCfg.GetAlterMode();
            if (alterMode != EnumAlterMode.VillTown)
            {
                return true;
            }
            MG_LayerInfo[] layerInfos = base.mg_contextObj.LayerInfos;
            if ((layerInfos == null) || (layerInfos.Length == 0))
            {
                return false;
            }
            bool flag = true;
            foreach (MG_LayerInfo info in layerInfos)
            {
                if ((info.TmpSFCls == null) || (info.TmpSFCls.Count == 0))
                {
                    continue;
                }
                flag = AlterTownHelper.CheckBoundary(info.TmpSFCls, 0.0001);
                if (!flag)
                {
                    base.strErrorContent = string.Format("图层[{0}]的变更图元超出了设置的变更乡镇范围", info.strLayerName);
                    break;
                }
            }
            return flag;
        }
    }
}
