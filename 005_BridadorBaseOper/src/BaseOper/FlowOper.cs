/*
 * Keeps one process-wide status code that a background step sets to Success or Fail. FormProgress
 * resets it to Success when shown and reads it once the worker thread has ended.
 */
namespace Bridador.BaseOper
{
    /// <summary>
    /// 当前流程（后台线程中的一步操作）的执行状态
    /// </summary>
    public class FlowOper
    {
        /// <summary>
        /// 执行成功
        /// </summary>
        public const int Success = 1;

        /// <summary>
        /// 执行失败
        /// </summary>
        public const int Fail = 0;

        /// <summary>
        /// Volatile so the UI thread reads the value last written by the worker thread without a
        /// lock.
        /// </summary>
        private static volatile int m_nCurFlowStatus = Success;

        /// <summary>
        /// 设置当前流程的执行状态（Success或Fail）
        /// </summary>
        public static void SetCurFlowStatus(int nStatus)
        {
            m_nCurFlowStatus = nStatus;
        }

        internal static int CurFlowStatus
        {
            get { return m_nCurFlowStatus; }
        }
    }
}
