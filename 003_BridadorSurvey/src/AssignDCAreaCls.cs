/*
 * Fills the survey-area field of a polygon layer by summing parcel areas from the land-parcel
 * layer whose location code starts with each feature's own code. The caller checks that both
 * layers and the needed fields exist. It then clears the TDQSQMJFZ environment variable and hands
 * a worker thread and its arguments to a progress dialog. The worker runs one query per target
 * feature and writes the sums inside an update batch. It reports failure only by setting TDQSQMJFZ
 * to a message, and the caller reads that message after the dialog closes.
 */
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 为土地权属区调查面积赋值
    /// </summary>
    public class AssignDCAreaCls
    {
        /// <summary>
        /// Entry point. Each failed precondition shows a message box and returns before any thread
        /// or dialog is created.
        /// </summary>
        public static void AssignDCArea(string strLyrName = "土地权属区")
        {
            var sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfcls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strLyrName + "图层不存在!");
                return;
            }
            // The index is used only as a presence check and is overwritten by the later lookups.
            var nIndex = BaseFldOper.bridadorGetFieldNo(sfcls, "调查面积", false);
            if (nIndex < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strLyrName + "图层缺少调查面积字段!");
                return;
            }

            var sfDlTbCls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfDlTbCls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("必要图层地类图斑不存在");
                return;
            }

            // The layer named 行政区 is matched by 行政区代码, and every other layer name by 座落单位代码.
            var strCodeDisickFld = strLyrName == "行政区" ? "行政区代码" : "座落单位代码";
            nIndex = BaseFldOper.bridadorGetFieldNo(sfcls, strCodeDisickFld, false);
            if (nIndex < 0)
            {
                // The alternate spelling 坐落单位代码 is tried only for 土地权属区. Any other layer that
                // lacks the code field gets the 行政区 message.
                if (strLyrName == "土地权属区")
                {
                    strCodeDisickFld = "坐落单位代码";
                    nIndex = BaseFldOper.bridadorGetFieldNo(sfcls, strCodeDisickFld, false);
                    if (nIndex < 0)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("土地权属区图层缺少坐落单位代码字段!");
                        return;
                    }
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("行政区图层缺少行政区代码字段!");
                    return;
                }
            }


            // This checks 图斑地类面积 on the parcel layer, while the worker reads 图斑面积.
            nIndex = BaseFldOper.bridadorGetFieldNo(sfDlTbCls, "图斑地类面积", false);
            if (nIndex < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("地类图斑图层缺少图斑地类面积字段!");
                return;
            }


            // Cleared first so that a message left by an earlier run cannot make this run look
            // failed. The worker writes the variable only when something goes wrong.
            Environment.SetEnvironmentVariable("TDQSQMJFZ", "");
            Thread pThread = new Thread(new ParameterizedThreadStart(assgin_area_tdqsq));
            // The order must match what assgin_area_tdqsq unpacks: target class, parcel class,
            // code field name, layer name.
            var pargs = new object[] { sfcls, sfDlTbCls, strCodeDisickFld, strLyrName };
            Bridador.BaseOper.FormProgress formProgress11 = new Bridador.BaseOper.FormProgress(strLyrName + "调查面积赋值", pThread, pargs);
            formProgress11.ShowDialog();
            // A null, empty or whitespace value means success.
            var strInfo = Environment.GetEnvironmentVariable("TDQSQMJFZ");
            if (string.IsNullOrWhiteSpace(strInfo))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strLyrName + "调查面积赋值完成");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("调查面积赋值失败");
                BaseOper.DebugTool.yDebugStr(strInfo);
            }
        }

        /// <summary>
        /// Worker body, taking the four-element array built by AssignDCArea. A wrong count, a wrong
        /// type or a blank code field name sets TDQSQMJFZ and returns without touching data.
        /// </summary>
        public static void assgin_area_tdqsq(object objData)
        {
            var args = objData as object[];
            if (args == null || args.Length != 4)
            {
                Environment.SetEnvironmentVariable("TDQSQMJFZ", "参数不足");
                return;
            }
            
            var strLyrName = args[3] as string;
            var sfLyrCls = args[0] as SFeatureCls;
            if (sfLyrCls == null)
            {
                Environment.SetEnvironmentVariable("TDQSQMJFZ", string.Format("获取{0}图层失败",strLyrName));
                return;
            }
            var sfDlTbCls = args[1] as SFeatureCls;
            if (sfDlTbCls == null)
            {
                Environment.SetEnvironmentVariable("TDQSQMJFZ", "获取地类图斑图层失败");
                return;
            }

            var strCodeDisickFld = args[2] as string;
            if (string.IsNullOrWhiteSpace(strCodeDisickFld))
            {
                Environment.SetEnvironmentVariable("TDQSQMJFZ", strLyrName+"图层获取相关代码失败");
                return;
            }
            

            // Declared outside the loop so the cleanup at the end can dispose both.
            QueryDef qdef = null;
            RecordSet pqrs = null;
            //////////////////////////////////////////////////////////////////////////遍历权属区图层
            qdef = new QueryDef();
            qdef.CursorType = SetCursorType.CursorType_Dynamic | SetCursorType.CursorType_ReadOnly;
            pqrs = sfLyrCls.Select(qdef);
            // An empty target layer counts as a failure, and the query objects are released before
            // returning.
            if (pqrs == null || pqrs.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("赋值失败");
                Environment.SetEnvironmentVariable("TDQSQMJFZ", "调查面积赋值失败!");
                qdef.Dispose();
                if (pqrs != null)
                {
                    pqrs.Detach();
                    pqrs.Dispose();
                }
                return;
            }
            Bridador.BaseOper.DebugTool.yDebugStr("开始进行土地权属区调查面积赋值");

            // All UpdateAtt calls in the loop fall inside this batch, and the result of EndBatch
            // decides success.
            sfLyrCls.BeginBatch(BatchType.BatchType_Update);
            pqrs.MoveFirst();
            while (!pqrs.IsBOF && !pqrs.IsEOF)
            {
                var rcd = pqrs.Att;
                if (rcd != null)
                {
                    //////////////////////////////////////////////////////////////////////////获取代码
                    var strLyrCode = rcd.GetFldToStr(strCodeDisickFld);
                    // Features with a blank code are skipped and keep their current survey area.
                    if (!string.IsNullOrWhiteSpace(strLyrCode))
                    {
                        double dlyrArea = 0;
                        //////////////////////////////////////////////////////////////////////////遍历基础地类
                        QueryDef qdef2 = new QueryDef();
                        qdef2.CursorType = SetCursorType.CursorType_Dynamic | SetCursorType.CursorType_ReadOnly;
                        // Prefix match on the parcel layer's fixed field 座落单位代码, whatever the
                        // target's code field is. Example: code 420102 matches 420102 and
                        // 420102001. Single quotes are doubled so that a code containing one stays
                        // a literal.
                        qdef2.Filter = string.Format("{0} like '{1}%'", "座落单位代码", strLyrCode.Replace("'", "''"));
                        var prs = sfDlTbCls.Select(qdef2);
                        if (prs != null && prs.Count > 0)
                        {
                            //多条记录
                            prs.MoveFirst();
                            while (!prs.IsBOF && !prs.IsEOF)
                            {
                                var rc = prs.Att;
                                if (rc != null)
                                {
                                    //暂时默认条件满足获取面积属性
                                    double db = 0;
                                    var strDB = rc.GetFldToStr("图斑面积");
                                    // Unparsable, zero and negative values are dropped. Example:
                                    // "12.5", "abc" and "-3" add up to 12.5.
                                    if (double.TryParse(strDB, out db) && db > 0)
                                    {
                                        dlyrArea += db;
                                    }
                                }
                                prs.MoveNext();
                            }
                        }
                        // The per-feature query is released on every iteration, whether or not it
                        // found rows.
                        qdef2.Dispose();
                        if (prs != null)
                        {
                            prs.Detach();//分离数据库
                            prs.Dispose();
                        }

                        //////////////////////////////////////////////////////////////////////////更新
                        rcd.SetFldFromStr("调查面积", dlyrArea.ToString());
                        sfLyrCls.UpdateAtt(pqrs.CurrentID, rcd);
                    }
                }
                pqrs.MoveNext();
            }//while权属区文件
            // EndBatch returns false when the write-back fails, and that sets the failure message.
            var f = sfLyrCls.EndBatch();
            if (f)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("土地权属区调查面积赋值成功");
            }

            if (f == false)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("赋值失败");
                Environment.SetEnvironmentVariable("TDQSQMJFZ", "调查面积回写失败!");
            }
            // Reached on both success and failure, so the outer query objects are always released
            // here.
            if (qdef != null)
            {
                qdef.Dispose();
            }
            if (pqrs != null)
            {
                pqrs.Detach();
                pqrs.Dispose();
            }

        }
    }
}
