using System;
using System.Data;
using System.Data.SQLite;
using Bridador.BaseDC.DC;

namespace Bridador.BaseRightManage
{
    /// <summary>
    /// 当前登录用户：本机登录的系统用户，无口令
    /// </summary>
    public class User
    {
        public static string GetCurLoginUser()
        {
            return Environment.UserName ?? "";
        }

        /// <summary>
        /// 取用户名与口令；返回是否无人登录
        /// </summary>
        public static bool GetCurLoginUserInfo(ref string strName, ref string strPwd)
        {
            strName = GetCurLoginUser();
            strPwd = "";
            return string.IsNullOrEmpty(strName);
        }
    }

    /// <summary>
    /// 用户可见的数据中心数据
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// 对命令对应的表执行查询(strSql 为 SELECT 子句，表由命令定)，结果表名为级别号
        /// </summary>
        public static bool GetUserData(string strUser, string strCmd, string strSql, long nLevel, ref DataTable dt)
        {
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = nLevel.ToString();
            string strTable = Bridador.DC.DcCommand.GetTable(strCmd);
            if (string.IsNullOrEmpty(strTable) || string.IsNullOrEmpty(strSql))
            {
                return false;
            }
            using (SQLiteConnection conn = DcDataBase.Open())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql + " FROM " + strTable, conn))
            {
                adapter.Fill(dt);
            }
            return true;
        }
    }
}
