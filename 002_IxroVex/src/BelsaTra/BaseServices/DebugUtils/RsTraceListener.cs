using System.Diagnostics;
using System.Text;
using BelsaTra.Utils;

namespace BelsaTra.BaseServices.DebugUtils
{
    /// <summary>
    /// Sends Debug and Trace output into the program's log, one log line per written line.
    /// </summary>
    public class RsTraceListener : TraceListener
    {
        readonly StringBuilder pending = new StringBuilder();

        public override void Write(string message)
        {
            lock (pending)
                pending.Append(message);
        }

        public override void WriteLine(string message)
        {
            string line;
            lock (pending)
            {
                line = pending.Append(message).ToString();
                pending.Clear();
            }
            Logger.Instance().WriteLog(LogLevels.DEBUG, line);
        }
    }
}
