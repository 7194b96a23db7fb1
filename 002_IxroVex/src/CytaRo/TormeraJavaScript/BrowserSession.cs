using System;
using System.Runtime.InteropServices;

namespace CytaRo.TormeraJavaScript
{
    /// <summary>
    /// The session of the embedded browser that shows the program's web pages.
    /// </summary>
    public static class BrowserSession
    {
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        /// <summary>
        /// Drops the session cookies, so the pages ask for their login again; false (see
        /// Marshal.GetLastWin32Error) when the browser refused.
        /// </summary>
        public static bool End()
        {
            return InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }
    }
}
