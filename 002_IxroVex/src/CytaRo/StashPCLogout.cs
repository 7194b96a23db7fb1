using System.Runtime.InteropServices;
using BelsaTra.Utils;
using CytaRo.TormeraJavaScript;

namespace CytaRo
{
    /// <summary>
    /// Logs the user off the Stash web page: the embedded browser's session is ended, so the page
    /// asks for the login again.
    /// </summary>
    public class StashPCLogout
    {
        public static void Logout()
        {
            if (!BrowserSession.End())
                Logger.Instance().WriteLog(LogLevels.WARN, "Stash logout: the browser session could not be ended (" + Marshal.GetLastWin32Error() + ")");
        }
    }
}
