/*
 * Drives one alteration action from its configuration through to commit. A caller names the action
 * through CheckEnv, go, goMulAct or multi_go; PrepareAct then reads the action's settings from the
 * XML file into m_AoInfo, and InitEngine builds a new engine from the configured class name. The
 * subclass's StartIATool runs the interactive tool, and when interaction ends the subclass calls
 * ExecuteAlter. ExecuteAlter runs RunAct: it initialises the context, copies data to temp, runs
 * the steps, records the action, commits and stores the relations, and on a failure after
 * CopyToTmp it unlocks the action without submitting. Return codes follow enumAlter_Err, where
 * positive means success, and the static m_strErrorContent can replace or suppress the default
 * message text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Bridador.BaseOper;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更驱动：按动作名读变更配置，创建引擎，启动交互工具，执行各步骤并提交为一个变更动作
    /// </summary>
    public abstract class AO_Driver
    {
        /// <summary>
        /// 最近一次失败的原因（"NONSHOW"为不显示）
        /// </summary>
        public static string m_strErrorContent = "";
        /// <summary>
        /// 变更成功后是否显示变更前后对比
        /// </summary>
        public static bool _bShowBGResult = true;
        /// <summary>
        /// 界面线程上的控件，工作线程经它刷新界面；未设时为首个创建的变更管理面板
        /// </summary>
        public static Control _fp = null;

        /// <summary>
        /// 变更配置文件
        /// </summary>
        public string m_xmlFilePath = "";
        /// <summary>
        /// 当前动作配置
        /// </summary>
        public AO_Info_Active m_AoInfo = null;
        /// <summary>
        /// 变更引擎
        /// </summary>
        public AlterEngine m_EngineObj = null;
        /// <summary>
        /// 变更管理对象
        /// </summary>
        public AlterManageObj m_alterManangeObj = null;
        /// <summary>
        /// 当前动作名
        /// </summary>
        public List<string> m_lstActName = new List<string>();
        /// <summary>
        /// 为真时变更必须在打开的变更项目中进行（批量变更在执行前按范围打开项目）
        /// </summary>
        public bool m_bAlterState = true;
        /// <summary>
        /// 本次执行的结果（交互工具结束后由ExecuteAlter写入）
        /// </summary>
        protected int m_iAlterRtn = 0;
        /// <summary>
        /// 本次执行失败时是否提示
        /// </summary>
        private bool m_bShowMsg = true;

        public AO_Driver()
        {
        }

        public AO_Driver(string strFilePath)
        {
            // A null path is stored as empty, so PrepareAct later rejects it with Err_NoAct
            // instead of throwing.
            m_xmlFilePath = strFilePath ?? "";
        }

        /// <summary>
        /// 设置变更管理对象
        /// </summary>
        public void SetAlterManageObj(AlterManageObj mObj)
        {
            m_alterManangeObj = mObj;
        }

        #region 由子类实现的界面部分
        /// <summary>
        /// 启动交互工具；交互结束时调ExecuteAlter
        /// </summary>
        public abstract void StartIATool();

        /// <summary>
        /// 批量变更，返回成功个数
        /// </summary>
        public virtual int StartMultiIATool()
        {
            // The base class has no batch tool and reports zero successes, so multi_go returns 0
            // unless a subclass overrides this.
            return 0;
        }

        /// <summary>
        /// 激活变更管理窗口
        /// </summary>
        public virtual void ActiveAlterWnd()
        {
        }

        /// <summary>
        /// 变更完成后的刷新
        /// </summary>
        public virtual void AfterFinishedAlter()
        {
        }

        /// <summary>
        /// 消息框
        /// </summary>
        public virtual DialogResult AlterMessageBox(string strMsg, string strTitle, MessageBoxButtons btns, MessageBoxIcon icon)
        {
            return MessageBox.Show(strMsg, strTitle, btns, icon);
        }
        #endregion

        #region 执行
        /// <summary>
        /// 检查能否执行动作strActName（配置与管理对象）；通过时记为当前动作
        /// </summary>
        public bool CheckEnv(string strActName)
        {
            // Checks only the configuration and the manage object; an open project and the engine
            // are not checked here. On success the name stays in m_lstActName for a later go
            // called with an empty name.
            int iRtn = PrepareAct(new List<string> { strActName });
            if (iRtn <= 0)
            {
                ShowErr(iRtn, enumErrType.ERR_TIP);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行变更动作；strActName为空时执行CheckEnv记下的动作。返回大于0为成功（或交互已开始）
        /// </summary>
        public virtual int go(string strActName, bool bShowMsg = true)
        {
            // An empty name reuses a copy of the last prepared action list. If nothing was
            // prepared, that list is empty and PrepareAct returns Err_NoAct.
            List<string> lstAct = string.IsNullOrEmpty(strActName) ? new List<string>(m_lstActName) : new List<string> { strActName };
            return Run(lstAct, bShowMsg);
        }

        /// <summary>
        /// 多个动作合为一次变更
        /// </summary>
        public virtual int goMulAct(List<string> lstActName)
        {
            // Errors are never shown for combined actions; the caller gets only the code, and can
            // pass it to GetErrMsg.
            return Run(lstActName, false);
        }

        /// <summary>
        /// 批量变更：按变更范围逐个执行动作，返回成功个数
        /// </summary>
        public virtual int multi_go(string strActName)
        {
            List<string> lstAct = string.IsNullOrEmpty(strActName) ? new List<string>(m_lstActName) : new List<string> { strActName };
            // Unlike Run, this path neither clears the old engine context nor requires an open
            // project, and it never shows a message.
            int iRtn = PrepareAct(lstAct);
            if (iRtn > 0)
            {
                iRtn = InitEngine() ? StartMultiIATool() : (int)enumAlter_Err.Err_NoEngine;
            }
            return iRtn;
        }

        /// <summary>
        /// 外部指令执行变更
        /// </summary>
        public virtual int ExcuteActOnline(string strActName, string strClassifyInfo)
        {
            return go(strActName, true);
        }

        private int Run(List<string> lstAct, bool bShowMsg)
        {
            // The previous engine's context is cleared before InitEngine replaces the engine, so
            // state left by the last run is released first.
            if (m_EngineObj != null)
            {
                m_EngineObj.ClearContext();
            }
            int iRtn = PrepareAct(lstAct);
            // m_alterManangeObj cannot be null here, because PrepareAct returns Err_NoManage in
            // that case. Each later check runs only while iRtn is still positive, so the first
            // failure's code is the one returned.
            if (iRtn > 0 && m_bAlterState && m_alterManangeObj.m_openPrjObj == null)
            {
                iRtn = (int)enumAlter_Err.Err_NoPrj;
            }
            if (iRtn > 0 && !InitEngine())
            {
                iRtn = (int)enumAlter_Err.Err_NoEngine;
            }
            // Any failure before the tool starts returns at once. For example, a missing project
            // returns -3 and, with bShowMsg, shows its message box.
            if (iRtn <= 0)
            {
                if (bShowMsg)
                {
                    ShowErr(iRtn, enumErrType.ERR_TIP);
                }
                return iRtn;
            }
            // Saved for ExecuteAlter, which shows an error only when both its own argument and
            // this flag are true.
            m_bShowMsg = bShowMsg;
            // Preset to success so that a tool that returns before interaction ends still yields a
            // positive "started" code. A tool that calls ExecuteAlter before returning overwrites
            // it with the real result.
            m_iAlterRtn = (int)enumAlter_Err.Err_Success;
            ActiveAlterWnd();
            StartIATool();
            return m_iAlterRtn;
        }

        /// <summary>
        /// 读动作配置到m_AoInfo
        /// </summary>
        private int PrepareAct(List<string> lstAct)
        {
            m_strErrorContent = "";
            // Rejects a missing or unset file, an empty or null list, and any list that contains
            // an empty name; one bad name fails the whole list.
            if (string.IsNullOrEmpty(m_xmlFilePath) || !File.Exists(m_xmlFilePath) || lstAct == null || lstAct.Count == 0 || lstAct.Exists(string.IsNullOrEmpty))
            {
                return (int)enumAlter_Err.Err_NoAct;
            }
            if (m_alterManangeObj == null)
            {
                return (int)enumAlter_Err.Err_NoManage;
            }
            AO_Info_Active aoInfo = new AO_Info_Active(m_xmlFilePath, lstAct);
            if (!aoInfo.bValid)
            {
                return (int)enumAlter_Err.Err_NoAct;
            }
            // The current action is replaced only after the configuration proves valid, so a
            // failed prepare leaves the previous action and its info in place.
            m_lstActName = new List<string>(lstAct);
            m_AoInfo = aoInfo;
            return (int)enumAlter_Err.Err_Success;
        }

        /// <summary>
        /// 按配置中的引擎类名为每次执行新建变更引擎（前一次在引擎上设的，如数据中心执行时的取图层方式，不带到下一次）
        /// </summary>
        public bool InitEngine()
        {
            // Fails without an engine class name. The engine file may be empty, and then
            // CreateObjByName searches only assemblies that are already loaded.
            if (m_AoInfo == null || string.IsNullOrEmpty(m_AoInfo.strEngineCls))
            {
                return false;
            }
            // The "as" cast treats an object of the wrong type as a failure. The old m_EngineObj
            // is overwritten, with null, even when creation fails.
            m_EngineObj = AlterCommFun.CreateObjByName(m_AoInfo.strEngineFile, m_AoInfo.strEngineCls) as AlterEngine;
            return m_EngineObj != null;
        }

        /// <summary>
        /// 交互结束后执行变更：初始化环境、取临时数据、依次执行步骤、记动作并提交
        /// </summary>
        public int ExecuteAlter(bool bShowMsg)
        {
            int iRtn = RunAct();
            // Stored so that Run, when the tool calls this before returning, returns the real
            // result instead of the preset success.
            m_iAlterRtn = iRtn;
            if (iRtn > 0)
            {
                // The post-alteration refresh runs only on success.
                AfterFinishedAlter();
            }
            else if (bShowMsg && m_bShowMsg)
            {
                ShowErr(iRtn, enumErrType.ERR_TIP);
            }
            return iRtn;
        }

        /// <summary>
        /// 批量变更中的一次执行；成功时环境变量SetMultiIATool为"1"
        /// </summary>
        public int ExecuteMultiAlter(string strText)
        {
            // These process-wide environment variables pass data to and from the batch tool.
            // ThreadStatus carries strText in, and SetMultiIATool reports "1" on success and is
            // cleared otherwise.
            Environment.SetEnvironmentVariable("ThreadStatus", strText);
            // Message boxes are suppressed for each batch item.
            int iRtn = ExecuteAlter(false);
            Environment.SetEnvironmentVariable("SetMultiIATool", iRtn > 0 ? "1" : "");
            return iRtn;
        }

        private int RunAct()
        {
            m_strErrorContent = "";
            // The preconditions are checked again because ExecuteAlter is public and can be
            // reached without going through Run.
            if (m_EngineObj == null || m_AoInfo == null)
            {
                return (int)enumAlter_Err.Err_NoEngine;
            }
            if (m_alterManangeObj == null)
            {
                return (int)enumAlter_Err.Err_NoManage;
            }
            if (m_bAlterState && m_alterManangeObj.m_openPrjObj == null)
            {
                return (int)enumAlter_Err.Err_NoPrj;
            }
            // Unlike the later failures, an IniContext failure returns without calling
            // UnLockCurActNoSubmit.
            if (!m_EngineObj.IniContext(m_AoInfo))
            {
                return (int)enumAlter_Err.Err_CreateMdl;
            }
            // Relations left from a previous run are cleared, so only this run's relations are
            // inserted after the commit.
            m_EngineObj.ActRelLst.Clear();
            if (!m_EngineObj.CopyToTmp())
            {
                // From here on, every failure calls UnLockCurActNoSubmit, which releases the
                // current action without submitting it.
                m_EngineObj.UnLockCurActNoSubmit();
                return (int)enumAlter_Err.Err_CopyTmp;
            }
            string strErr = "";
            int iRtn = m_EngineObj.RunSteps(m_AoInfo, ref strErr);
            if (iRtn <= 0)
            {
                // The engine's error text becomes m_strErrorContent, which GetErrMsg then shows in
                // place of the code's default text.
                m_strErrorContent = strErr ?? "";
                m_EngineObj.UnLockCurActNoSubmit();
                return iRtn;
            }
            AlterPrj prj = m_alterManangeObj.m_openPrjObj;
            AlterAct act = new AlterAct();
            // Without an open project, which passes the checks only when m_bAlterState is false,
            // the action is recorded with project ID 0 and an empty type.
            act.lPrjID = prj == null ? 0 : prj.lPrjID;
            act.strActName = m_AoInfo.m_strActName;
            act.strAlterType = prj == null ? "" : prj.strAlterType;
            act.strUser = Environment.UserName;
            act.ActDate = DateTime.Now;
            List<string> lstLyr = new List<string>();
            foreach (AO_Info_Layer lyr in m_AoInfo.aoLayers)
            {
                lstLyr.Add(lyr.strLayerName);
            }
            // Layer names are joined with "|"; for example, layers Road and River give
            // "Road|River".
            act.strLayerName = string.Join("|", lstLyr);
            // The action record is created before the engine commits because Commit needs its ID;
            // an ID of 0 or less counts as a commit failure.
            act.lActID = m_alterManangeObj.NewAct(act);
            if (act.lActID <= 0)
            {
                m_EngineObj.UnLockCurActNoSubmit();
                return (int)enumAlter_Err.Err_Commit;
            }
            if (!m_EngineObj.Commit(act.lActID))
            {
                // If the commit fails, the record just created is deleted, so no action record is
                // left without committed data.
                m_alterManangeObj.DeleteAct(act.lActID);
                m_EngineObj.UnLockCurActNoSubmit();
                return (int)enumAlter_Err.Err_Commit;
            }
            // Relations are inserted only after a successful commit, under the new action ID.
            m_alterManangeObj.InsActRel(act.lActID, m_EngineObj.ActRelLst);
            if (_bShowBGResult)
            {
                // While the static flag is true, the before-and-after comparison is shown for
                // every successful run, batch items included.
                m_alterManangeObj.ShowCompareAlter(act);
            }
            return (int)enumAlter_Err.Err_Success;
        }

        /// <summary>
        /// 返回码的说明文字
        /// </summary>
        public static string GetErrMsg(int iRtn, enumErrType errType)
        {
            // Custom text wins unless it is NONSHOW in any case. Because the field is static and
            // shared, the text comes from whichever driver ran last.
            if (!string.IsNullOrEmpty(m_strErrorContent) && m_strErrorContent.ToUpper() != "NONSHOW")
            {
                return m_strErrorContent;
            }
            return Alter_Err.GetShowErrString((enumAlter_Err)iRtn, errType);
        }

        private void ShowErr(int iRtn, enumErrType errType)
        {
            // Nothing is shown for success codes or when NONSHOW is set.
            if (iRtn > 0 || m_strErrorContent.ToUpper() == "NONSHOW")
            {
                return;
            }
            AlterMessageBox(GetErrMsg(iRtn, errType), "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion
    }
}
