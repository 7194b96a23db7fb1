using System;
using System.Diagnostics;
using BelsaTra.Utils;

namespace BelsaTra.BaseServices.DebugUtils
{
    /// <summary>
    /// Logs the start and the end of a scope with the time it took: using (new ScopedTraceNET("name")) { ... }
    /// </summary>
    public class ScopedTraceNET : IDisposable
    {
        readonly string scopeName;
        readonly Stopwatch watch = Stopwatch.StartNew();
        bool disposed;

        public ScopedTraceNET(string scopeName)
        {
            this.scopeName = scopeName;
            Logger.Instance().WriteLog(LogLevels.DEBUG, "> " + scopeName);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            Logger.Instance().WriteLog(LogLevels.DEBUG, "< " + scopeName + " (" + watch.ElapsedMilliseconds + " ms)");
        }
    }
}
