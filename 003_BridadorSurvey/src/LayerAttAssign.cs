/*
 * Fills two attribute fields on layers of the current map: '飞入地标识' on '地类图斑' features, and '城镇村代码'
 * on '城镇村等用地' features, built from the '座落单位代码' of a matching '地类图斑' feature. Each public method
 * asks for confirmation, hands its private worker method to a FormProgress dialog as a Thread, and
 * after ShowDialog returns reads the process environment variable "RtnValle" to report success or
 * failure and set the flow status. Each worker first sets "RtnValle" to "0" and sets it to "1"
 * only after its write loop completes, so every early return is reported as failure. Progress goes
 * through the static FormProgress.SetCurPerc.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using System.Threading;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;
namespace Bridador.Survey
{
    public class LayerAttAssign
    {
        /// <summary>
        /// 地类图斑飞入地标识赋值
        /// </summary>
        public static void assign_dltb_frdbs()
        {
            DialogResult dresult = XtraMessageBox.Show("是否重新对地类图斑'飞入地标识'赋值？", "提示", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Asterisk);
            if (dresult == DialogResult.OK)
            {
                // The worker and this method share no object; the only result passed back is the
                // process-wide environment variable "RtnValle", read once the dialog returns.
                Thread po_thread = new Thread(assign_dltb_frdbs_thread);
                FormProgress po_progress = new FormProgress("飞入地标识赋值..", po_thread, null, false);
                po_progress.ShowDialog();

                string strRtn = Environment.GetEnvironmentVariable("RtnValle");
                if (strRtn == "1")
                {
                    XtraMessageBox.Show("飞入地标识赋值成功！");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                }
                else
                {
                    XtraMessageBox.Show("飞入地标识赋值失败！");
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                }
            }
        }

        /// <summary>
        /// 城镇村等用地赋值
        /// </summary>
        public static void assign_Czcdyddm_czcdm()
        {
            DialogResult dresult = XtraMessageBox.Show("是否重新对城镇村等用地'城镇村代码'赋值？", "提示", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Asterisk);
            if (dresult == DialogResult.OK)
            {
                Thread po_thread = new Thread(assign_Czcdyddm_czcdm_thread);
                FormProgress po_progress = new FormProgress("城镇村代码赋值..", po_thread, null, false);
                po_progress.ShowDialog();
                string strRtn = Environment.GetEnvironmentVariable("RtnValle");
                if (strRtn == "1")
                {
                    XtraMessageBox.Show("城镇村代码赋值成功！");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                }
                else
                {
                    XtraMessageBox.Show("城镇村代码赋值失败！");
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                }
            }
        }
        private static void assign_dltb_frdbs_thread()
        {
            Environment.SetEnvironmentVariable("ThreadStatus", "正在对[飞入地标识]赋值..");
            Environment.SetEnvironmentVariable("RtnValle", "0");//初始化处理状态为失败
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            if(curMap!=null)
            {
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(curMap, "地类图斑", true);
                if(sfcls!=null)
                {
                    // Returning here leaves "RtnValle" at "0", so the caller reports failure; the
                    // check also keeps icount non-zero for the progress division below.
                    if(sfcls.Count == 0)
                    {
                        XtraMessageBox.Show("地类图斑数据为空！");
                        return;
                    }
                    // 获取地类图斑图层字段的索引号
                    int iZldwdmFld = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
                    int iQsdwdmFld = BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位代码", false);
                    int iQsxzFld = BaseFldOper.bridadorGetFieldNo(sfcls, "权属性质", false);
                    int iFrdbsFld = BaseFldOper.bridadorGetFieldNo(sfcls, "飞入地标识", false);
                    // A negative index means the field was not found; any missing source field
                    // aborts before anything is written.
                    if (iZldwdmFld < 0 || iQsdwdmFld < 0 || iQsxzFld<0)
                    {
                        XtraMessageBox.Show("当前地类图斑图层缺失判定字段！");
                        return;
                    }
                    if(iFrdbsFld<0)
                    {
                        XtraMessageBox.Show("当前地类图斑图层不含有'飞入地标识'字段！");
                        return;
                    }
                    // The update buffer is created for this single field, so each AddRow below
                    // passes exactly one value.
                    short[] fld = new short[] { (short)iFrdbsFld };
                    QueryDef qd = new QueryDef();
                    qd.CursorType = SetCursorType.UpdateCursor;
                    RecordSet rs = sfcls.Select(qd);
                    if(rs!=null)
                    {
                        int i = 0;
                        int icount = sfcls.Count;
                        UpdateBuffer ub = sfcls.BatUpdateAtt(fld);
                        rs.MoveFirst();
                        while(!rs.IsEOF)
                        {
                            // Integer percentage of rows done, e.g. i = 50 of icount = 200 gives
                            // 25; 100 is set explicitly after the loop.
                            int iProgress = i++ * 100 / icount;
                            FormProgress.SetCurPerc(iProgress);
                            Record att = rs.Att;
                            string szZldwdm = att.GetFldToStr(iZldwdmFld);
                            string szQsdwdm = att.GetFldToStr(iQsdwdmFld);
                            string szQsxz = att.GetFldToStr(iQsxzFld);
                            // Turns a null or blank '权属性质' into "" so the StartsWith calls below
                            // never run on null.
                            if (string.IsNullOrWhiteSpace(szQsxz)) szQsxz = "";
                            // Stays "" when either code is blank or shorter than 12 characters, so
                            // such features get an empty value rather than "0".
                            string szFrdbs = "";
                            if(!string.IsNullOrWhiteSpace(szZldwdm) && szZldwdm.Length>=12 && 
                                !string.IsNullOrWhiteSpace(szQsdwdm) && szQsdwdm.Length>=12)
                            {
                                // Different first 6 characters give "1": '座落单位代码' 110101001001
                                // against '权属单位代码' 110102001001 compares 110101 with 110102.
                                if(szZldwdm.Substring(0,6)!=szQsdwdm.Substring(0, 6))
                                {
                                    szFrdbs = "1";
                                }
                                else if (szZldwdm.Substring(0, 12) != szQsdwdm.Substring(0, 12) &&
                                    (szQsxz.StartsWith("3") || szQsxz.StartsWith("4")))
                                {
                                    szFrdbs = "1";
                                }
                                else
                                {
                                    szFrdbs = "0";
                                }
                            }
                            object[] objs = new object[] { szFrdbs };
                            // Values are keyed by the record ID and only buffered here; nothing
                            // reaches the layer until FlushBuff.
                            ub.AddRow(rs.CurrentID, objs);
                            rs.MoveNext();
                        }
                        // All buffered values are written in one batch, and only then are the
                        // buffer and the record set released.
                        bool bResult = ub.FlushBuff();
                        ub.Dispose();

                        rs.Detach();
                        rs.Dispose();
                        Environment.SetEnvironmentVariable("RtnValle", "1");
                        FormProgress.SetCurPerc(100);
                    }
                    qd.Dispose();
                }
            }
        }
        private static void assign_Czcdyddm_czcdm_thread()
        {
            Environment.SetEnvironmentVariable("ThreadStatus", "正在对[城镇村代码]赋值..");
            Environment.SetEnvironmentVariable("RtnValle", "0");//初始化处理状态为失败
            DataBase tDataBase = DataBase.OpenTempDB();
            SFeatureCls tempSFeatureCls = new SFeatureCls(tDataBase);
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (curMap != null)
            {
                SFeatureCls czcdyddmCls = BaseMapOper.bridadorMapGetsfcls(curMap, "城镇村等用地", true);
                SFeatureCls dltbCls = BaseMapOper.bridadorMapGetsfcls(curMap, "地类图斑", true);
                // Both layers are needed: '城镇村等用地' receives the code and '地类图斑' supplies '座落单位代码'.
                if (czcdyddmCls != null && dltbCls!=null)
                {
                    if (czcdyddmCls.Count == 0)
                    {
                        XtraMessageBox.Show("城镇村等用地图层数据为空！");
                        return;
                    }
                    // Fields are checked by name here because the loop below also reads and writes
                    // them by name, not by index.
                    if(czcdyddmCls.Fields.GetItem("城镇村代码")==null)
                    {
                        XtraMessageBox.Show("当前城镇村等用地图层不含有'城镇村代码'字段！");
                        return;
                    }
                    if (dltbCls.Fields.GetItem("座落单位代码") == null)
                    {
                        XtraMessageBox.Show("当前地类图斑图层不含有'坐落单位代码'字段！");
                        return;
                    }

                    QueryDef qd = new QueryDef();
                    qd.CursorType = SetCursorType.UpdateCursor;
                    RecordSet rs = czcdyddmCls.Select(qd);
                    if (rs != null)
                    {
                        int i = 0;
                        int icount = czcdyddmCls.Count;
                        // Updates up to EndBatch are grouped; the continue paths inside the loop
                        // stay within the batch, which is closed only after the loop.
                        czcdyddmCls.BeginBatch(BatchType.UpdateAtt);
                        rs.MoveFirst();
                        while (!rs.IsEOF)
                        {
                            int iProgress = i++ * 100 / icount;
                            FormProgress.SetCurPerc(iProgress);
                            Record att = rs.Att;

                            MapGIS.GeoObjects.Geometry.GeoPolygon geopoly = rs.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                            // Non-polygon records keep their old code; MoveNext must come before
                            // continue or the loop would revisit the same record forever.
                            if (geopoly == null) { rs.MoveNext(); continue; }
                            QueryDef qd1 = new QueryDef();
                            // Spatial query on '地类图斑' with this polygon in Contain mode; when
                            // nothing matches, the record is skipped and keeps its old value.
                            qd1.SetSpatial(geopoly, SpaQueryMode.Contain);
                            RecordSet rs1 = dltbCls.Select(qd1);
                            if (rs1 == null || rs1.Count == 0)
                            {
                                if (rs1 != null) { rs1.Detach(); rs1.Dispose(); }
                                qd1.Dispose();
                                rs.MoveNext();
                                continue;
                            }

                            // Only the first match is used, so if several features with different
                            // '座落单位代码' match, the result depends on the order the query returns
                            // them in.
                            rs1.MoveFirst();
                            string szCzcdm = "";
                            string szZldwdm = rs1.Att.GetFldToStr("座落单位代码");
                            rs1.Detach();
                            rs1.Dispose();
                            qd1.Dispose();
                            // '城镇村等用地类型' is coalesced to "" so the StartsWith checks below never
                            // see null.
                            string szCzcdyddmlx = att.GetFldToStr("城镇村等用地类型") ?? "";
                            // Each branch pads a prefix of '座落单位代码' with zeros to 19 characters:
                            // type 201 keeps 6 plus 13 zeros, 202 keeps 9 plus 10, any other keeps
                            // 12 plus 7; 110101001001 with type 203 gives 1101010010010000000.
                            if (szCzcdyddmlx.StartsWith("201"))
                            {
                                if (!string.IsNullOrWhiteSpace(szZldwdm) && szZldwdm.Length >= 6)
                                {
                                    szCzcdm = string.Format("{0}0000000000000", szZldwdm.Substring(0,6));
                                }
                            }
                            else if (szCzcdyddmlx.StartsWith("202"))
                            {
                                if (!string.IsNullOrWhiteSpace(szZldwdm) && szZldwdm.Length >= 9)
                                {
                                    szCzcdm = string.Format("{0}0000000000", szZldwdm.Substring(0, 9));
                                }
                            }
                            else
                            {
                                // A blank type, or a '座落单位代码' too short for its branch, leaves
                                // szCzcdm empty, and that empty string is still written.
                                if (!string.IsNullOrWhiteSpace(szCzcdyddmlx))
                                {
                                    if (!string.IsNullOrWhiteSpace(szZldwdm) && szZldwdm.Length >= 12)
                                    {
                                        szCzcdm = string.Format("{0}0000000", szZldwdm.Substring(0, 12));
                                    }
                                }
                            }
                            att.SetFldFromStr("城镇村代码", szCzcdm);
                            // Writes the changed record back by its ID inside the open batch.
                            czcdyddmCls.UpdateAtt(rs.CurrentID, att);
                            rs.MoveNext();
                        }
                        czcdyddmCls.EndBatch();
                        rs.Detach();
                        rs.Dispose();
                        Environment.SetEnvironmentVariable("RtnValle", "1");
                        FormProgress.SetCurPerc(100);
                    }
                    qd.Dispose();
                }
                else
                {
                    XtraMessageBox.Show("请确保当前地图还有'城镇村等用地'图层和'行政区'图层！");
                }
            }
        }
    }
}
