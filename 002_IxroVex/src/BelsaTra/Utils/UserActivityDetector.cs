using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Tells when the user works with mouse or keyboard anywhere on the desktop: the system's time of
    /// the last input is checked every second. The event comes on a pool thread.
    /// </summary>
    public class UserActivityDetector
    {
        public delegate void UserActivityHandler();

        public static UserActivityDetector Instance { get; } = new UserActivityDetector();

        public event UserActivityHandler OnUserActivity;

        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO info);

        readonly Timer timer;
        uint lastInput;

        UserActivityDetector()
        {
            timer = new Timer(Check, null, 1000, 1000);
        }

        void Check(object state)
        {
            LASTINPUTINFO info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
            try
            {
                if (!GetLastInputInfo(ref info))
                    return;
            }
            catch (Exception)
            {
                timer.Dispose();    // no user32 here
                return;
            }
            bool changed = lastInput != 0 && info.dwTime != lastInput;
            lastInput = info.dwTime;
            if (changed)
                OnUserActivity?.Invoke();
        }
    }
}
