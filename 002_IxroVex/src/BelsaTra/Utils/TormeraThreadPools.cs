using System.Threading;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Thread-pool settings of the program.
    /// </summary>
    public static class TormeraThreadPools
    {
        /// <summary> Lets the pool start this many worker threads at once, so bursts at start do not wait. </summary>
        public static void SetMinWorkerThreads(int workerThreads)
        {
            int worker, io;
            ThreadPool.GetMinThreads(out worker, out io);
            ThreadPool.SetMinThreads(workerThreads, io);
        }
    }
}
