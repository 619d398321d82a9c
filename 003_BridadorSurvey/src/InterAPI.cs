using System;
using System.Runtime.InteropServices;

namespace Bridador.Survey
{
	/// <summary>
	/// Holds user32 and Gdi32 P/Invoke declarations together with the TagRect and POINTAPI structs
	/// used to marshal them.
	/// </summary>
	internal class InterAPI
	{
		#region win32 API
		/// <summary>
	/// 函数将鼠标从指定的窗口中独立出来
	/// HANDLE SetCapture( HWND hWnd);
	/// hWnd：将接收鼠标消息的窗口句柄
	/// 返回值：不为NULL时，函数调用成功，返回值是前一个将接收鼠标消息的句柄
	/// 为NULL时，返回不成功，GetLastError()用于取得更多的错误信息
	/// </summary>
	[DllImport("user32.dll")]
	public static extern IntPtr SetCapture(HandleRef hwnd);
	/// <summary>
	/// 函数用于从当前进程中释放鼠标
	/// BOOL ReleaseCapture( VOID );
	/// 成功返回TRUE,不成功返回FALSE
	/// </summary>
	[DllImport("user32.dll")]
	public static extern bool ReleaseCapture();
		#endregion

		#region API 函数
		/// <summary>
		/// 改变子窗体的父窗体
		/// 其中hWndNewParent新的父窗体
		/// </summary>
		[DllImport("User32.dll")]
		public static extern IntPtr SetParent(IntPtr hWnd, IntPtr hPtWnd);
		/// <summary>
		/// DrawTextW is bound with CharSet.Unicode so the string is marshalled as UTF-16 to match
		/// the wide entry point.
		/// </summary>
		[DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern int DrawTextW(IntPtr hdc, string lpstr, int count, TagRect rect, uint uformat);
		/// <summary>
		/// Sequential layout keeps the four ints in RECT order (left, top, right, bottom), so the
		/// class can be marshalled as a Win32 RECT.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class TagRect
		{
			public int left = 0;
			public int top = 0;
			public int right = 0;
			public int bottom = 0;

			public TagRect(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}
		[DllImport("Gdi32.dll")]
		internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("Gdi32.dll")]
		internal static extern int DeleteObject(IntPtr objHandle);
		[DllImport("Gdi32.dll")]
		internal static extern int SetBkMode(IntPtr hdc, int iBkMode);
		#endregion
		#region Windows 中转换坐标系统的函数
		/// <summary>
		/// Converts the screen coordinates of a specified point on the screen to client-area coordinates.
		/// HWND Handle to the window whose client area will be used for the conversion.
		/// 返回值：Int， 成功：非零值；失败：零
		/// </summary>
		[DllImport("user32", SetLastError = true)]
		public static extern int ScreenToClient(IntPtr hwnd, ref POINTAPI lpPoint);
		#endregion
		#region 结构体
		/// <summary>
		/// Two ints in declaration order, x then y, matching the Win32 POINT passed by ref to
		/// ScreenToClient.
		/// </summary>
		public struct POINTAPI
		{
			public int x;
			public int y;
		}
		#endregion
	}
}
