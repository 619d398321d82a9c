/*
 * Subclasses implement Process. Execute wraps it in a new thread, hands that thread to a modal
 * FormProgress and returns only after the dialog closes. Exceptions inside Process are caught on
 * the worker thread, which marks the current flow as failed and logs the error.
 */
using System;
using System.Threading;
using Bridador.BaseOper;

namespace Bridador.GisOper
{
    /// <summary>
    /// 在工作线程上执行Process，执行时显示进度窗口，执行完才返回
    /// </summary>
    public abstract class ThreadAction
    {
        /// <summary>线程中执行的工作</summary>
        public abstract void Process(object arg);

        /// <summary>
        /// 执行Process(arg)：strTitle为进度窗口标题，strMsg为开始时的提示
        /// </summary>
        public void Execute(object arg, string strTitle, string strMsg)
        {
            // The starting message is stored in the process-wide ThreadStatus variable before the
            // worker is created.
            Environment.SetEnvironmentVariable("ThreadStatus", strMsg);
            Thread thread = new Thread(obj =>
            {
                try
                {
                    Process(obj);
                }
                catch (Exception ex)
                {
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                    DebugTool.yDebugStr(string.Format("{0}出错：{1}", strTitle, ex.Message));
                }
            });
            // The thread is not started here; it is passed to the dialog, and a null arg is
            // replaced with a new object.
            using (FormProgress form = new FormProgress(strTitle, thread, arg ?? new object()))
            {
                form.ShowDialog();
            }
        }
    }
}
