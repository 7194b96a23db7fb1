using System;
using System.Runtime.InteropServices;
using BelsaTra.Utils;

namespace CytaRo
{
    /// <summary>
    /// Logs the user off the Stash web page: the embedded browser's session (its session cookies)
    /// is ended, so the page asks for the login again.
    /// </summary>
    public class StashPCLogout
    {
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        public static void Logout()
        {
            if (!InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0))
                Logger.Instance().WriteLog(LogLevels.WARN, "Stash logout: the browser session could not be ended (" + Marshal.GetLastWin32Error() + ")");
        }
    }
}
