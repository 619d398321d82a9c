/*
 * Opens the attribute dialog for the records of a configured temporary layer that lie under the
 * points held in GApp.g_iaTool._sfclsPnt. Oper reads the layer name, the jump-to-record flag and
 * an optional precision from the step parameters. For each point, it queries the temporary layer
 * within ±precision of the point and keeps the OID of the first record found. Those OIDs become
 * one LyrParm page of AttForm_ZD. Cancelling the dialog sets an error message, clears
 * AO_Driver._bShowBGResult and returns false.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Geometry;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class AO_MG_ShowAttDlgOnAddPnt : MG_AlterOper
    {
        public AO_MG_ShowAttDlgOnAddPnt()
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
            string s = null;
            // This is the default tolerance; it is replaced only by a precision parameter that
            // parses as a double, so "0.001" gives 0.001 while "abc" keeps 0.0000001.
            double precision = 0.0000001;
            base.GetPara(OPER_PARNAME.strLyrName, out strLayerName, false);
            base.GetPara(OPER_PARNAME.strJumpToRcd, out str2, false);
            base.GetPara(OPER_PARNAME.strPrecision, out s, false);
            if (!string.IsNullOrWhiteSpace(s))
            {
                double num2 = 0.0;
                if (double.TryParse(s, out num2))
                {
                    precision = num2;
                }
            }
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
            // Without any points to match, the step ends with false and no error message.
            if ((GApp.g_iaTool._sfclsPnt == null) || (GApp.g_iaTool._sfclsPnt.Count == 0))
            {
                return false;
            }
            List<long> ids = new List<long>();
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UpdateCursor;
            RecordSet set = GApp.g_iaTool._sfclsPnt.Select(queryDef);
            if ((set != null) && (set.Count > 0))
            {
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    Dot3D point = null;
                    // For a multi-point geometry, only the first dot is used as its location.
                    if (set.Geometry is GeoPoint)
                    {
                        point = (set.Geometry as GeoPoint).Get();
                    }
                    else
                    {
                        if (set.Geometry is GeoPoints)
                        {
                            point = (set.Geometry as GeoPoints).GetDots().GetItem(0);
                        }
                    }
                    if (point != null)
                    {
                        QueryDef def2 = new QueryDef();
                        def2.CursorType = SetCursorType.UpdateCursor;
                        def2.SetRect(new Rect(point.X - precision, point.Y - precision, point.X + precision, point.Y + precision), SpaQueryMode.AreaIntersect);
                        RecordSet set2 = tmpLayerInfo.TmpSFCls.Select(def2);
                        if ((set2 != null) && (set2.Count > 0))
                        {
                            set2.MoveFirst();
                            // Only the first record under each point is taken; the list is not
                            // deduplicated, so two points over the same record add its OID twice.
                            ids.Add(set2.CurrentID);
                        }
                    }
                    set.MoveNext();
                }
            }
            // The dialog is built and shown even when no point matched a record and the OID list
            // is empty.
            LyrParm parm = new LyrParm(strLayerName, tmpLayerInfo.TmpSFCls, ids, null, "", "", "");
            List<LyrParm> list = new List<LyrParm>();
            list.Add(parm);
            // Only a parameter value of exactly "1" turns on jumping to the record; a null or any
            // other value turns it off.
            var fzd = new AttForm_ZD(list, str2 == "1", null);
            fzd.SetPageCaption(0, strLayerName);
            if (fzd.ShowDialog() == DialogResult.Cancel)
            {
                base.strErrorContent = "操作取消";
                // Clearing this static driver flag is the only effect of a cancel outside this
                // step.
                BaseAlter.AO_Driver._bShowBGResult = false;
                return false;
            }
            return true;
        }
    }
}
