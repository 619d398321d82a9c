/*
 * Writes one building change action as a row in the BDC_LPBLOG table over OLE DB, tagged with the
 * login user and the local time. Failures past the user lookup are reported through
 * DebugTool.yDebugStr rather than thrown.
 */
using Bridador.BaseOper;
using Bridador.BaseRightManage;
using System;
using System.Data.OleDb;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 楼盘变更日志。
    /// </summary>
    public class WriteToBlog
    {
        public void WriteActInfoToDataBase(string strZrzh, string strBdcdyh, string strZbm, string strActType)
        {
            string strLogName = "";//用户民
            string strOperateTime = "";
            string strActionType = "";//动作类型
            string strActionNamePassword = "";
            // Both strings are filled by reference.
            bool blistUser = User.GetCurLoginUserInfo(ref strActionType, ref strActionNamePassword);
            //用户登陆
            if (!blistUser)
            {
                // The operator name is set only when the lookup returns false, from the first ref
                // value; otherwise the operator column gets an empty string.
                strLogName = strActionType;
            }
            //系统时间
            string strTime = "";//时间
            // DateTime.ToString() uses the current culture, so the stored time text depends on the
            // machine's locale settings.
            strTime = System.DateTime.Now.ToString();
            strOperateTime = strTime;//系统时间
            try
            {
                string connStr = AlterCommonOper.GetOfficeConnStr();
                OleDbConnection myCon = new OleDbConnection(connStr);//连接到数据库
                try
                {
                myCon.Open();
                }
                catch (Exception ex7)
                {
                DebugTool.yDebugStr(ex7.Message);
                    // If the connection cannot open, the method returns without writing a row.
                    return;
                }
                OleDbCommand myCmd = new OleDbCommand();
                //给表BDC_LPBLOG插入记录
                string strCmd = "";
                // With a null or empty strZrzh no SQL is set, so ExecuteNonQuery fails on the
                // empty command and the outer catch logs it.
                if (!string.IsNullOrEmpty(strZrzh))//原始图形修改
                {
                    strCmd =
                        "insert into BDC_LPBLOG (自然幢号,不动产单元号,幢编码,操作动作,操作人,操作时间) VALUES (?,?,?,?,?,?)";
                    // OLE DB binds ? placeholders by position, so these calls must follow the
                    // column order; the @p names are only labels.
                    myCmd.Parameters.AddWithValue("@p1", strZrzh);
                    myCmd.Parameters.AddWithValue("@p2", strBdcdyh ?? "");
                    myCmd.Parameters.AddWithValue("@p3", strZbm ?? "");
                    myCmd.Parameters.AddWithValue("@p4", strActType ?? "");
                    myCmd.Parameters.AddWithValue("@p5", strLogName ?? "");
                    myCmd.Parameters.AddWithValue("@p6", strOperateTime ?? "");
                }
                myCmd.CommandText = strCmd;
                myCmd.Connection = myCon;
                int count = 0;
                count = myCmd.ExecuteNonQuery();
                // ExecuteNonQuery returns the number of rows affected, which is 1 for a successful
                // single insert.
                if (count > 0)
                {
                    DebugTool.yDebugStr("写入日志信息成功！");
                }
                else
                {
                    DebugTool.yDebugStr("写入日志信息失败！");
                }
                myCon.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }

        }
    }
}
