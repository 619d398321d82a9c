/*
 * Simulates user input by handing Win32 messages straight to a control's WndProc through
 * reflection, so the control's own handlers run as if the messages came from the message loop.
 * Click, ClickRow and Type all build on Send. Key first offers each message to the control's
 * preprocessing. Each entry point pumps Application.DoEvents afterwards so queued work runs before
 * the test goes on.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// These are the standard Win32 message codes used by the helpers below.
        /// </summary>
        private const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_RBUTTONDOWN = 0x204, WM_RBUTTONUP = 0x205, WM_CHAR = 0x102,
            WM_KEYDOWN = 0x100, WM_KEYUP = 0x101;

        /// <summary>
        /// 如用户在控件ctrl的点pt处点鼠标左键（移到、按下、松开）：由控件自己的消息处理（WndProc）处理
        /// </summary>
        public static void Click(Control ctrl, Point pt)
        {
            // The point is packed with Y in the high word and X in the low word, so (5, 7) gives
            // 0x00070005. Masking X keeps a negative X from spilling into the Y bits.
            IntPtr lParam = (IntPtr)((pt.Y << 16) | (pt.X & 0xFFFF));
            Send(ctrl, WM_MOUSEMOVE, IntPtr.Zero, lParam);
            // A wParam of 1 marks the left button as held during the button-down message.
            Send(ctrl, WM_LBUTTONDOWN, (IntPtr)1, lParam);
            Send(ctrl, WM_LBUTTONUP, IntPtr.Zero, lParam);
            Application.DoEvents();
        }

        /// <summary>
        /// 如用户在工具条或弹出菜单上点项的链接link：由菜单条自己的鼠标处理
        /// </summary>
        public static void Click(DevExpress.XtraBars.BarItemLink link)
        {
            // The bar item link's non-public StripItem gives the ToolStripItem drawn for it. The
            // click goes to the item's owner strip, 5 pixels inside the item's corner.
            ToolStripItem item = (ToolStripItem)typeof(DevExpress.XtraBars.BarItemLink).GetProperty("StripItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(link);
            Click(item.Owner, item.Bounds.Location + new Size(5, 5));
        }

        /// <summary>
        /// 如用户在表格grid中点第iRow行（先滚动到该行）
        /// </summary>
        public static void ClickRow(DevExpress.XtraGrid.GridControl grid, int iRow)
        {
            DataGridView dgv = grid.Controls.OfType<DataGridView>().Single();
            // Scrolling first matters because GetCellDisplayRectangle returns an empty rectangle
            // for rows that are not displayed.
            dgv.FirstDisplayedScrollingRowIndex = iRow;
            Click(dgv, dgv.GetCellDisplayRectangle(0, iRow, false).Location + new Size(5, 5));
        }

        /// <summary>
        /// 如用户在控件ctrl中键入strText：逐字交给控件自己的消息处理
        /// </summary>
        public static void Type(Control ctrl, string strText)
        {
            foreach (char ch in strText)
            {
                // Each character goes as its own WM_CHAR message with the character code as
                // wParam.
                Send(ctrl, WM_CHAR, (IntPtr)ch, IntPtr.Zero);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// 如用户在控件ctrl上按下并松开键key：如消息循环，先交给控件的预处理（对话框键在其中移动焦点），未处理时交给控件自己的消息处理
        /// </summary>
        public static void Key(Control ctrl, Keys key)
        {
            foreach (int iMsg in new[] { WM_KEYDOWN, WM_KEYUP })
            {
                Message msg = Message.Create(ctrl.Handle, iMsg, (IntPtr)key, IntPtr.Zero);
                // A message goes to WndProc only when preprocessing does not report it as
                // processed, so dialog keys such as Tab or Enter are not handled twice.
                if (ctrl.PreProcessControlMessage(ref msg) != PreProcessControlState.MessageProcessed)
                {
                    Send(ctrl, iMsg, (IntPtr)key, IntPtr.Zero);
                }
            }
            Application.DoEvents();
        }

        private static void Send(Control ctrl, int iMsg, IntPtr wParam, IntPtr lParam)
        {
            object[] args = { Message.Create(ctrl.Handle, iMsg, wParam, lParam) };
            try
            {
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl, args);
            }
            catch (TargetInvocationException ex)
            {
                // The inner exception is rethrown with its original stack, so a test sees the
                // control's own error instead of TargetInvocationException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}
