// Plain stand-in for Talrilia.CALLAREL_GeneralSupport.Win32Support: Windows window messages are not
// on this machine, so SendMessage delivers nothing and answers zero.
using System;

namespace Talrilia.CALLAREL_GeneralSupport
{
	public class Win32Support
	{
		/// <summary>
		/// Windows API SendMessage; here no window receives it
		/// </summary>
		public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			return IntPtr.Zero;
		}
	}
}
