/*
 * Repairs every error row that shares the selected row's check function and layer, not just the
 * selected row. The OIDs of those rows are read from the error table, then the layer's features
 * are scanned. For each listed feature, the 扣除地类编码 field is set from its 扣除地类系数 field. After a
 * successful batch write, the repaired rows are deleted from the error table and the background
 * check-result list is reloaded. m_strTbl, m_errorPar and GetErrorDataTable come from the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.DataCheck;
using MapGIS.GeoDataBase;
using System.Data;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class AttGLRepair:CheckRepairTool
    {
        private string m_strMethod = "";
        public AttGLRepair(CheckErrorPar errorPar,string strMethod)
            : base(errorPar)
        {
            m_strMethod = strMethod;
        }


        /// <summary>
        /// 开始处理
        /// </summary>
        public override void Execute()
        {
            //得到一条被选择行记录
            if (null == m_errorPar.CurSelRow || null == m_errorPar.CurSelRow.Table || null == m_errorPar.CurSelRow.Table.Columns)
                return;

            DataColumnCollection vColumns = m_errorPar.CurSelRow.Table.Columns;
            // If any of these columns is absent, the repair does nothing and shows no message.
            if (!vColumns.Contains("tname") || !vColumns.Contains("oid") || !vColumns.Contains("x_c") || !vColumns.Contains("y_c")
                || !vColumns.Contains("bsm") || !vColumns.Contains("fldname") || !vColumns.Contains("tinn"))
                return;

            // The repair covers the whole group of errors with the same check function and layer
            // as the selected row.
            RepairKCDLBM();
        }

        private void RepairKCDLBM()
        {
            string tablename = m_errorPar.CurSelRow["tname"].ToString();
            if (tablename == null)
                return;

            // A blank check function leaves nothing to match error rows on, so the repair stops.
            string strCheckFun = m_errorPar.CurSelRow["checkfun"].ToString();
            if (string.IsNullOrWhiteSpace(strCheckFun))
                return;

            // The layer is found by name in the current map document.
            SFeatureCls cls = BaseGlobalOper.bridadorMapCurGetSfcls(tablename);
            if (cls == null)
            {
                DebugTool.yDebugStr(string.Format("当前文档中不存在图层【{0}】", tablename));
                return;
            }

            // Single quotes are doubled so the values can sit inside SQL string literals; for
            // example, a'b becomes a''b. The escaped forms are reused by the delete statements
            // further down.
            string strCheckFunSql = strCheckFun.Replace("'", "''");
            string tablenameSql = tablename.Replace("'", "''");

            // The result has the form: select oid from <table> where checkfun like '<fun>' and
            // tname = '<layer>'. No wildcards are added, so like matches the whole value unless it
            // contains % or _.
            string strTmp = string.Format("select {0} from {1} where {2} like '{3}'", "oid", m_strTbl, "checkfun", strCheckFunSql);
            strTmp = string.Format("{0} and {1} = '{2}'", strTmp, "tname", tablenameSql);
            DataTable dtData = GetErrorDataTable(strTmp);
            if (dtData == null || dtData.Rows.Count < 1)
                return;

            List<long> palstOIDs = new List<long>();
            long lTmp = 0;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                if (dtData.Rows[0] == null)
                {
                    continue;
                }
                string str = dtData.Rows[i][0].ToString();
                long.TryParse(str, out lTmp);
                palstOIDs.Add(lTmp);
            }

            // Both the coefficient field and the code field must exist on the layer, or nothing is
            // changed.
            int iFld = BaseFldOper.bridadorGetFieldNo(cls, "扣除地类系数", false);
            int iFld2 = BaseFldOper.bridadorGetFieldNo(cls, "扣除地类编码", false);
            if (iFld < 0 || iFld2 < 0)
            {
                return;
            }

            QueryDef vQueryDef = new QueryDef();
            vQueryDef.CursorType = SetCursorType.CursorTypeDynamic;
            RecordSet vRecordSet = cls.Select(vQueryDef);
            if (vRecordSet == null)
                return;

            MapGIS.GeoObjects.Att.Record record = null;
            string strVal = "";
            string strVal2 = "";
            double dVal = 0.0;
            // Maps feature OID to its new code; an empty string clears the code.
            Dictionary<long, string> needUpdate = new Dictionary<long, string>();
            // The loop stops when MoveFirst/MoveNext fails or the cursor is at BOF or EOF, so
            // an empty recordset ends at once. Every feature of the layer is read and filtered
            // against the OID list here, rather than by a query.
            for (bool bOp = vRecordSet.MoveFirst(); bOp && !vRecordSet.IsBOF && !vRecordSet.IsEOF; bOp = vRecordSet.MoveNext())
            {
                strVal = "";
                strVal2 = "";
                dVal = 0.0;
                lTmp = vRecordSet.CurrentID;
                record = vRecordSet.Att;

                // Features not named by an error row keep their values.
                if (!palstOIDs.Contains(lTmp))
                    continue;

                strVal = record.GetFldToStr(iFld);
                strVal2 = record.GetFldToStr(iFld2);
                // A coefficient that doesn't parse leaves dVal at 0. For example, "0" with code
                // "1203" gives "", "0.5" with code "" gives "1203", and a negative coefficient
                // changes nothing.
                double.TryParse(strVal, out dVal);
                if (dVal == 0.0)
                {
                    if (!string.IsNullOrWhiteSpace(strVal2))
                    {
                        if (!needUpdate.ContainsKey(lTmp))
                            needUpdate.Add(lTmp, "");
                    }
                }
                else if (dVal > 0)
                {
                    if (strVal2 != "1203")
                    {
                        if (!needUpdate.ContainsKey(lTmp))
                            needUpdate.Add(lTmp, "1203");
                    }
                }
            }
            // The read cursor is released before the batch update is opened on the same class.
            vRecordSet.Detach();
            vRecordSet.Dispose();
            vQueryDef.Dispose();

            if (needUpdate.Count <= 0)
                return;


            // Only the code field is written; the coefficient is left as it is.
            short[] FldIdxAry = new short[1];
            FldIdxAry[0] = (short)iFld2;
            UpdateBuffer pUpBuffer = cls.BatUpdateAtt(FldIdxAry);
            foreach (var kv in needUpdate)
            {
                object[] FldValAry = new object[1];
                FldValAry[0] = kv.Value;
                pUpBuffer.AddRow(kv.Key, FldValAry);
            }
            // If the flush fails, the error rows stay, so the errors are still listed.
            bool bRet = pUpBuffer.FlushBuff();
            if (!bRet)
                return;

            //删除界面打印相应行
            CBaseOleDb oleDb = new CBaseOleDb(m_strTbl, m_errorPar.StrConn);
            try
            {
                string strWhere2 = "";
                foreach (var kv in needUpdate)
                {
                    // One delete per repaired OID, matched on the same check function and layer as
                    // the select above.
                    strWhere2 = string.Format("{0}={1} and {2}='{3}' and {4}='{5}'", "oid", kv.Key, "checkfun", strCheckFunSql, "tname", tablenameSql);
                    string strCmd = string.Format("delete from {0} where {1}", m_strTbl, strWhere2);
                    oleDb.ExecSql(strCmd);
                }
                oleDb.Close();

                //更新界面数据 
                ResetCheckWindowForBg();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Looks up the background result dock window by its key, takes its list control and
        /// refills it. The list's current filter is kept, so the deleted rows drop out of view.
        /// </summary>
        private void ResetCheckWindowForBg()
        {
            MapGIS.PluginEngine.IDockWindow pWindow = null;
            MapGIS.PluginEngine.IApplication pApp = BaseGlobalOper.bridadorGetCurApplication();
            if (pApp == null)
            {
                // Used when the global lookup returns no application.
                pApp = DataChkItemUCtrl.m_app;
            }
            if (pApp == null)
                return;

            pApp.PluginContainer.DockWindows.TryGetValue("Dc.DataCheck.DockWndCheckResultForBg", out pWindow);
            if (pWindow == null)
            {
                DebugTool.yDebugStr("获得数据检查结果显示框失败");
                return;
            }

            UserControlChkRstListForBg vControl = pWindow.ChildHWND as UserControlChkRstListForBg;
            if (vControl == null)
            {
                DebugTool.yDebugStr("获取检查数据列表失败!");
                return;
            }

            vControl.FillGridThread(m_errorPar.StrConn, m_strTbl, vControl.StrWhere, false);
        }
    }
}
