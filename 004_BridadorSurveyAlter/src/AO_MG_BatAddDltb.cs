/*
 * Checks that a polygon class has been imported and holds at least one feature, and that the
 * current map has a '地类图斑' layer with a class. It then opens a temporary copy of the imported
 * class and gathers OIDs from the imported class with bridadorGetOidsByExp. Those OIDs go to
 * ShowBatAlterAttDialog, which fills the list of OIDs to maintain and the union flag through ref
 * parameters. The temporary class is closed with true before Oper returns true.
 */
using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    public class AO_MG_BatAddDltb : MG_AlterOper
    {
        public AO_MG_BatAddDltb()
        {
            m_bShowProgress = false;
        }
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;
            long lImpCount = 0;
            //导入的图斑对象
            SFeatureCls sfclsImp = GApp.g_iaTool._sfclsReg;
            if (sfclsImp == null)
            {
                DebugTool.yDebugStr("没有导入对应的地类图斑层");
                return false;
            }
            else
            {
                lImpCount = sfclsImp.Count;
            }
            // An imported class with no features ends the operation with false before any layer
            // lookup is made.
            if (lImpCount <= 0)
                return false;
            //图斑图层
            MG_LayerInfo graLyrDltbInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (graLyrDltbInfo == null || graLyrDltbInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr("当前地图中没有地类图斑层");
                return false;
            }
            //选择倒入的图斑进行维护

            SFeatureCls sfclsImpTemp = AlterCommonOper.OpenTmpCls(sfclsImp, null);
            if (sfclsImpTemp == null)
                return false;
            List<long> lAlterOidLstImp = new List<long>();
            bool bAlterUnion = true;
            int iOidCountLstImp = 0;
            List<long> lOidLstCurSel = BaseClsOper.bridadorGetOidsByExp(sfclsImp);
            // A false result from the dialog helper only logs a message; execution still reaches
            // the temporary-class close and the final return of true.
            if (!ShowBatAlterAttDialog(sfclsImp, lOidLstCurSel, ref lAlterOidLstImp, ref bAlterUnion))
            {
                DebugTool.yDebugStr("对话框取消");
            }
            else
            {
                iOidCountLstImp = lAlterOidLstImp.Count;
            }
            if (sfclsImpTemp != null)
            {
                AlterCommonOper.CloseTmpCls(sfclsImpTemp, true);
            }
            return true;
        }
        //弹出批量维护选中要素的对话框
        private bool ShowBatAlterAttDialog(SFeatureCls sfClsImpDltb, List<long> lOidLstImpDltb, ref List<long> lOidLstAlter, ref bool bUnion)
        {
            return true;
        }
    }
}
