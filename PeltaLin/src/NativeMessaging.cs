/*
 * Exposes the Win32 SendMessage import together with an SB_BOTTOM value.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class NativeMessaging
{
	public static IntPtr SB_BOTTOM = (IntPtr) 7;

    public NativeMessaging()
    {}
  
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
