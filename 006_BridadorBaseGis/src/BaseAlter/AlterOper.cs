/*
 * Runs an activity's steps through pluggable operations. For each configured step, an engine
 * creates an AlterOper, gives it the step's name, layer and parameters, and calls Oper on it.
 * RunSteps is the only driver; it walks the steps in order and stops at the first failure, copying
 * that operation's error text back to the caller. Subclasses supply operations through
 * GetAlterObj, and those operations read their inputs with GetPara. Context setup, the temp copy,
 * export, unlocking and commit are left wholly to concrete engines.
 */
using System.Collections.Generic;

namespace Bridador.BaseAlter
{
    /// <summary>
    /// 变更操作基类：一个变更步骤，参数来自变更配置
    /// </summary>
    public abstract class AlterOper
    {
        /// <summary>
        /// 步骤参数（参数名-值）
        /// </summary>
        public Dictionary<string, string> dicPar = new Dictionary<string, string>();
        /// <summary>
        /// 步骤名称
        /// </summary>
        public string strStepName = "";
        /// <summary>
        /// 步骤所在图层
        /// </summary>
        public string strLyrName = "";
        /// <summary>
        /// 失败原因
        /// </summary>
        public string strErrorContent = "";
        /// <summary>
        /// 执行时是否显示进度
        /// </summary>
        public bool m_bShowProgress = true;

        /// <summary>
        /// 执行操作：iOperCode为0正常处理，-1撤销处理
        /// </summary>
        public abstract bool Oper(int iOperCode);

        /// <summary>
        /// 取必需参数，缺少时写strErrorContent并返回false
        /// </summary>
        protected bool GetPara(string strParaName, out string strParaVal)
        {
            // TryGetValue leaves strParaVal null when the key is absent, so callers must test the
            // returned bool before using the value.
            if (!dicPar.TryGetValue(strParaName, out strParaVal))
            {
                // The message names both the step and the parameter, so strStepName must already
                // be set, as RunSteps does before calling Oper.
                strErrorContent = string.Format("变更操作【{0}】获取参数【{1}】失败", strStepName, strParaName);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 变更引擎基类：环境、临时数据、按名称创建变更操作与提交
    /// </summary>
    public abstract class AlterEngine
    {
        /// <summary>
        /// 引擎名称
        /// </summary>
        public string StrEngineName { get; set; }
        /// <summary>
        /// 本次提交所关联的历史动作ID
        /// </summary>
        public List<long> ActRelLst = new List<long>();

        public abstract bool IniContext(AO_Info_Active aoinfo);
        public abstract bool ClearContext();
        /// <summary>
        /// 按类名与文件创建变更操作
        /// </summary>
        public abstract AlterOper GetAlterObj(string strLayerName, string strOperType, string strOperFileName);
        public abstract bool CopyToTmp();
        public abstract bool LeadingOut(string strPrjPath, enumImportPrjType enumImportPrjType);
        public abstract bool UnLockCurAct();
        public abstract bool UnLockCurActNoSubmit();
        /// <summary>
        /// 提交，lStateID为动作ID
        /// </summary>
        public abstract bool Commit(long lStateID);
        public abstract bool CommitOffLine(long lStateID, Dictionary<string, List<long>> dicOldID, Dictionary<string, List<long>> dicNewID);

        /// <summary>
        /// 依次执行动作的各步骤；失败时strErr为原因
        /// </summary>
        public int RunSteps(AO_Info_Active aoinfo, ref string strErr)
        {
            // A null activity or null step list ends the run before any operation is created, and
            // strErr is left untouched.
            if (aoinfo == null || aoinfo.aoSteps == null)
            {
                return (int)enumAlter_Err.Err_NoAct;
            }
            foreach (AO_Info_Step step in aoinfo.aoSteps)
            {
                // A fresh operation is created for each step, so nothing carries over between
                // steps through the AlterOper fields.
                AlterOper oper = GetAlterObj(step.strLayerName, step.strOperCls, step.strFileName);
                if (oper == null)
                {
                    strErr = string.Format("变更操作【{0}】创建失败:{1}", step.strStepName, step.strOperCls);
                    return (int)enumAlter_Err.Err_Oper;
                }
                oper.strStepName = step.strStepName;
                oper.strLyrName = step.strLayerName;
                // The parameters are copied into a new dictionary, so an operation that changes
                // dicPar leaves the step's configuration as it was.
                oper.dicPar = new Dictionary<string, string>(step.dicPar);
                // Steps that already ran are not undone here when a later one fails; the method
                // just returns Err_Oper with that step's error text.
                if (!oper.Oper(step.iOperCode))
                {
                    strErr = oper.strErrorContent;
                    return (int)enumAlter_Err.Err_Oper;
                }
            }
            // strErr is written only on failure, so on success it keeps whatever the caller passed
            // in.
            return (int)enumAlter_Err.Err_Success;
        }
    }
}
