using System;
using System.Windows.Threading;

namespace BelsaTra.Utils
{
    /// <summary>
    /// The UI thread's dispatcher, captured at start, and the ways to run code on that thread.
    /// </summary>
    public static class UIDispatcher
    {
        public static Dispatcher Dispatcher { get; private set; }

        /// <summary> Captures the dispatcher of the calling thread; call it on the UI thread. </summary>
        public static void Initialize()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary> Queues the action on the UI thread and returns at once. </summary>
        public static void BeginInvoke(Action action)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        /// <summary> Runs the action on the UI thread and waits; inline when already there. </summary>
        public static void Invoke(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }
    }
}
