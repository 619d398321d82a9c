/*
 * Shows every record of a configured temporary layer on one page of the AttForm_ZD attribute
 * dialog. The layer name is required, and the jump-to-record flag is read from strJumpToRcd. All
 * OIDs of the temporary feature class are collected in cursor order and passed to the dialog.
 * Cancelling sets an error message, clears AO_Driver._bShowBGResult and returns false.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using MapGIS.GeoDataBase;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class AO_MG_ShowAttDlgOnPage : MG_AlterOper
    {
        public AO_MG_ShowAttDlgOnPage()
        {
            base.m_bShowProgress = false;
        }

        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                return false;
            }
            string strLayerName = null;
            string str2 = null;
            GetPara(OPER_PARNAME.strLyrName, out strLayerName, false);
            GetPara(OPER_PARNAME.strJumpToRcd, out str2, false);
            if (string.IsNullOrWhiteSpace(strLayerName))
            {
                base.strErrorContent = "变更步骤未配置图层名称！";
                return false;
            }
            MG_LayerInfo tmpLayerInfo = base.mg_contextObj.GetTmpLayerInfo(strLayerName);
            if (tmpLayerInfo == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, strLayerName);
                return false;
            }
            // An empty layer still opens the dialog, with an empty OID list.
            List<long> ids = new List<long>();
            QueryDef queryDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            RecordSet set = tmpLayerInfo.TmpSFCls.Select(queryDef);
            if ((set != null) && (set.Count > 0))
            {
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    ids.Add(set.CurrentID);
                    set.MoveNext();
                }
            }
            LyrParm parm = new LyrParm(strLayerName, tmpLayerInfo.TmpSFCls, ids, null, "", "", "");
            List<LyrParm> list = new List<LyrParm>();
            list.Add(parm);
            // Only a flag value of exactly "1" turns on jumping to the record.
            AttForm_ZD fzd = new AttForm_ZD(list, str2 == "1", null);
            fzd.SetPageCaption(0, strLayerName);
            if (fzd.ShowDialog() == DialogResult.Cancel)
            {
                base.strErrorContent = "操作取消";
                // This static driver flag is cleared only on cancel.
                BaseAlter.AO_Driver._bShowBGResult = false;
                return false;
            }
            return true;
        }
    }
}
