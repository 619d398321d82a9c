/*
 * Defines the contract between tool forms and their background logic, plus a form base that drives
 * it. FormBase fills its controls from the constructor's object through InitFrmInfo. On OK it runs
 * CheckGUILogicLegal, then ConstructFrmInfo, then DealWithLogicOfFrm on the logic object set with
 * SetDealWithLogicOfFrm. The logic base appends timestamped lines to LogOper.txt and LogError.txt
 * in the program directory, remembers whether an error was logged, and reports through
 * ActionMethod.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 窗体后台逻辑的接口
    /// </summary>
    public interface ICommonDealWithLogicOfFrm
    {
        /// <summary>
        /// 后台向窗体回报信息
        /// </summary>
        Action<object> ActionMethod { get; set; }

        /// <summary>
        /// 处理窗体传入的参数
        /// </summary>
        bool DealWithLogicOfFrm(object obj);
    }

    /// <summary>
    /// 后台逻辑基类：操作日志 LogOper.txt、错误日志 LogError.txt(程序目录)
    /// </summary>
    public abstract class BaseCommonDealWithLogicOfFrm : ICommonDealWithLogicOfFrm, IDisposable
    {
        /// <summary>
        /// 本次处理写过错误日志
        /// </summary>
        protected bool m_bHasMistake = false;

        /// <summary>
        /// Callback the logic uses to pass messages back to the form; when it is null,
        /// CheckHasMistakes reports nothing.
        /// </summary>
        public Action<object> ActionMethod { get; set; }

        public abstract bool DealWithLogicOfFrm(object obj);

        /// <summary>
        /// 解析参数并处理
        /// </summary>
        public abstract bool AnalysisObj(object obj);

        protected void WriteOperLog(string strMsg, bool bTime = true)
        {
            WriteLog("LogOper.txt", strMsg, bTime);
        }

        protected void WriteErrorLog(string strMsg, bool bTime = true)
        {
            // The flag is set before the write, so the error is still reported later even if
            // appending to the file throws.
            m_bHasMistake = true;
            WriteLog("LogError.txt", strMsg, bTime);
        }

        private static void WriteLog(string strFile, string strMsg, bool bTime)
        {
            // Each call appends one line, prefixed by local time as yyyy-MM-dd HH:mm:ss unless
            // bTime is false; File.AppendAllText creates the file on first use.
            string strLine = (bTime ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") : "") + strMsg + Environment.NewLine;
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFile), strLine);
        }

        /// <summary>
        /// 有错误时经 ActionMethod 告知窗体；bReportOk 为真时无错误也告知
        /// </summary>
        protected void CheckHasMistakes(bool bReportOk)
        {
            if (ActionMethod == null)
            {
                return;
            }
            if (m_bHasMistake)
            {
                ActionMethod("处理中有错误，详见程序目录下的LogError.txt");
            }
            else if (bReportOk)
            {
                ActionMethod("处理完成");
            }
        }

        /// <summary>
        /// 结束一次处理，复位状态以便再用
        /// </summary>
        public virtual void Dispose()
        {
            // Only clears the error flag, so the same logic object can run another job without
            // reporting the previous job's errors.
            m_bHasMistake = false;
        }
    }

    /// <summary>
    /// 工具窗体基类：确定时检查界面、组织参数并交后台逻辑处理
    /// </summary>
    public class FormBase : XtraForm
    {
        private ICommonDealWithLogicOfFrm m_dealWithLogic = null;
        private object m_objInit = null;

        public FormBase()
        {
        }

        public FormBase(string strTitle, object obj = null)
        {
            Text = strTitle;
            m_objInit = obj;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Controls are filled before base.OnLoad raises the Load event, so Load handlers
            // already see the initial values.
            InitFrmInfo(m_objInit);
            base.OnLoad(e);
        }

        protected virtual void InitFrmInfo(object obj)
        {
        }

        /// <summary>
        /// 界面输入是否合法
        /// </summary>
        protected virtual bool CheckGUILogicLegal()
        {
            return true;
        }

        /// <summary>
        /// 由界面组织交后台处理的参数
        /// </summary>
        protected virtual object ConstructFrmInfo()
        {
            return null;
        }

        protected void SetDealWithLogicOfFrm(ICommonDealWithLogicOfFrm dealWithLogic)
        {
            m_dealWithLogic = dealWithLogic;
        }

        protected void btnOk_ClickBase(object sender, EventArgs e)
        {
            if (!CheckGUILogicLegal())
            {
                return;
            }
            object objInfo = ConstructFrmInfo();
            // A false result from the logic keeps the form open for correction. With no logic set,
            // the form closes with OK after validation alone.
            if (m_dealWithLogic != null && !m_dealWithLogic.DealWithLogicOfFrm(objInfo))
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        protected void btnCancel_ClickBase(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
