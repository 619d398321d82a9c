/*
 * Makes sure a change project with a given name exists and is the open project. OpenOrCreatePrj
 * looks the name up in ALTERPRJ through the current connection. A positive PrjID is opened through
 * GApp.g_alterManageObj, after an optional check of the selected item's strCalInfo, and the
 * project control is refreshed. When no id is found, including when the database does not open, a
 * new project is created and inserted into the control. The call succeeds only if the open project
 * object ends up carrying that id.
 */
using System;
using System.Linq;
using System.Data;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseAlter;
using Bridador.BaseRightManage;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 其他要素变更项目相关
    /// </summary>
    public class OtherFeaAlterMng
    {
        /// <summary>
        /// 打开或者新建项目
        /// </summary>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        public static bool OpenOrCreatePrj(string strPrjName)
        {
            if (string.IsNullOrWhiteSpace(strPrjName)) return false;

            bool bSucc = false;
            long lPrjId = 0;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            CBaseOleDb xyDb = new CBaseOleDb("ALTERPRJ", strConn);
            //打开成功 
            if (xyDb.m_bOpen)
            {
                // Single quotes in the name are doubled so that the name stays inside the SQL
                // string literal. Only the first matching row is used.
                DataRow[] drs = xyDb.GetDataRow(string.Format("select PrjID from ALTERPRJ where prjName='{0}'", strPrjName.Replace("'", "''")));
                if (drs != null && drs.Length > 0)
                {
                    long l = 0;
                    string strPrjID = string.Format("{0}", drs[0][0]);

                    // An unparsable or non-positive PrjID leaves lPrjId at 0, which falls through
                    // to creating a new project with the same name.
                    if (long.TryParse(strPrjID, out l) && l > 0)
                    {
                        string strCalInfo = GApp.g_alterManageObj.m_selItemInfo.strCalInfo;

                        if (!string.IsNullOrEmpty(strCalInfo))
                        {
                            //首先判断是否允许该方式调阅
                            if (!GApp.g_alterManageObj.IsAllowedOpenPrj(strCalInfo))
                            {
                                // A found project whose strCalInfo is not allowed ends the call
                                // with false, and no new project is created in that case.
                                DebugTool.yDebugStr(string.Format("{0}专题非调阅方式！", strCalInfo));
                                xyDb.Close();
                                return bSucc;
                            }
                        }
                        //直接打开该项目
                        if (GApp.g_alterManageObj.OpenPrj(l))
                        {
                            // Refreshes the project control for id l and marks it as the selected
                            // one.
                            GApp.g_ctrlAlter.RefreshAlterPrj(l);
                            //更新打开状态
                            GApp.g_ctrlAlter.UpdateSelInfo(l);

                            //赋值
                            lPrjId = l;
                        }
                        else
                        {
                            DebugTool.yDebugStr("打开项目失败！");
                            xyDb.Close();
                            return bSucc;
                        }
                    }
                }
                xyDb.Close(); ;
            }
            //没有获取项目,则创建项目 
            if (lPrjId == 0)
            {
                //当前工程信息
                PrjInfo curPrjInfo = BridadorDocOperator.CurSelectPrjInfo;

                // Missing current project info is only logged, and the new project is then created
                // without strCalInfo.
                if (curPrjInfo == null || string.IsNullOrEmpty(curPrjInfo.PrjName))
                {
                    DebugTool.yDebugStr("取当前专题信息失败，名称为空！判断当前为打开工程方式加载数据！");
                }

                //创建项目
                AlterPrj newAlterPrj = new AlterPrj();
                newAlterPrj.strName = strPrjName;
                // The new project gets fixed type 新测, the current login user, a fixed description,
                // an empty strBGJLH and the current time.
                newAlterPrj.strAlterType = "新测";
                newAlterPrj.CreateUser = User.GetCurLoginUser();

                newAlterPrj.prjDes = "其他要素变更自动创建项目";
                newAlterPrj.strBGJLH = "";
                newAlterPrj.CreateDate = DateTime.Now;

                if (curPrjInfo != null && !string.IsNullOrWhiteSpace(curPrjInfo.PrjName))
                {
                    newAlterPrj.strCalInfo = curPrjInfo.PrjName;
                }

                if (GApp.g_alterManageObj != null)
                {
                    // After NewPrj, m_openPrjObj is inserted at position 0 of the control, and it
                    // must carry lPrjId for the final check to pass.
                    lPrjId = GApp.g_alterManageObj.NewPrj(newAlterPrj);
                    if (lPrjId > 0)
                    {
                        GApp.g_ctrlAlter.InsPrj(GApp.g_alterManageObj.m_openPrjObj, 0);
                        //更新打开状态
                        GApp.g_ctrlAlter.UpdateSelInfo(lPrjId);
                    }
                }
            }

            if (!(lPrjId > 0))
            {
                DebugTool.yDebugStr("项目创建失败！");
                return bSucc;
            }

            // The final check covers both paths: the open project must be the one that was found
            // or created.
            if (GApp.g_alterManageObj.m_openPrjObj == null || GApp.g_alterManageObj.m_openPrjObj.lPrjID != lPrjId)
            {
                DebugTool.yDebugStr("打开项目失败！");
                return bSucc;
            }

            return true;
        }

    }
}
