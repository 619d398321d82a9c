/*
 * Mouse capture for the alter tools, implemented with WinForms Control.Capture instead of native
 * calls. SetCapture remembers the one control it captured, so ReleaseCapture can undo it later
 * without a handle.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更交互工具用到的窗口接口：鼠标捕获
    /// </summary>
    public static class MGAlter_InterAPI
    {
        /// <summary>
        /// Only one control is tracked; a second SetCapture overwrites it without releasing the
        /// first.
        /// </summary>
        private static Control m_ctrlCapture = null;

        /// <summary>
        /// 让窗口捕获鼠标(拖动到窗口外仍收到移动和抬起消息)
        /// </summary>
        public static bool SetCapture(HandleRef hWnd)
        {
            // FromHandle returns null for a handle that is not a WinForms control of this process;
            // then nothing is captured.
            Control ctrl = Control.FromHandle(hWnd.Handle);
            if (ctrl == null)
            {
                return false;
            }
            ctrl.Capture = true;
            m_ctrlCapture = ctrl;
            return true;
        }

        /// <summary>
        /// 释放鼠标捕获
        /// </summary>
        public static bool ReleaseCapture()
        {
            // Returns false when nothing was captured through SetCapture, so calling it twice is
            // harmless.
            if (m_ctrlCapture == null)
            {
                return false;
            }
            m_ctrlCapture.Capture = false;
            // Cleared so a later release does not touch a control that may have been disposed.
            m_ctrlCapture = null;
            return true;
        }
    }
}
