using System;
using System.Runtime.InteropServices;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Calls into user32.dll.
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
