using System.Diagnostics;
using BelsaTra.Utils;

namespace Utils
{
    /// <summary>
    /// Checks of the program's own assumptions.
    /// </summary>
    public static class DebugUtil
    {
        /// <summary> A failed check is logged, and stops a debug build. </summary>
        public static void Assert(bool condition, string message)
        {
            if (condition)
                return;
            Logger.Instance().WriteLog(LogLevels.ERROR, "Assertion failed: " + message);
            Debug.Assert(false, message);
        }
    }
}
