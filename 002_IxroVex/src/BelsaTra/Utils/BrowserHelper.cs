/*
 * Hands a URL to the shell so the user's default browser opens it. A null or empty URL is ignored,
 * and a failed start is logged rather than thrown.
 */
using System;
using System.Diagnostics;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Opens web pages in the user's default browser.
    /// </summary>
    public static class BrowserHelper
    {
        public static void OpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "OpenUrl " + url + ": " + ex.Message);
            }
        }
    }
}
