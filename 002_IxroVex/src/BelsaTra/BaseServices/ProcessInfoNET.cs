using System.Diagnostics;

namespace BelsaTra.BaseServices
{
    /// <summary>
    /// Facts about the running process.
    /// </summary>
    public class ProcessInfoNET
    {
        /// <summary> The virtual memory the process uses, in KB. </summary>
        public long GetVirtualMemoryKB()
        {
            using (Process process = Process.GetCurrentProcess())
                return process.VirtualMemorySize64 / 1024;
        }
    }
}
