using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace RSControls.DialogHelperWnd
{
    /// <summary>
    /// Helpers for dialog windows: owner, bringing to the front, flashing, work area.
    /// </summary>
    public static class GUIUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        const uint FLASHW_ALL = 3, FLASHW_TIMERNOFG = 12;

        [DllImport("user32.dll")]
        static extern bool FlashWindowEx(ref FLASHWINFO info);

        /// <summary> Makes the main window the owner of the dialog (not when the dialog is the main window). </summary>
        public static void SetWindowOwner_MainWnd(Window wnd)
        {
            Window main = Application.Current != null ? Application.Current.MainWindow : null;
            if (main != null && main != wnd && main.IsLoaded)
                wnd.Owner = main;
        }

        /// <summary> Restores the window when minimized and brings it in front of the others. </summary>
        public static void PopWindowToFront(Window wnd)
        {
            if (wnd.WindowState == WindowState.Minimized)
                wnd.WindowState = WindowState.Normal;
            wnd.Activate();
            bool topmost = wnd.Topmost;
            wnd.Topmost = true;
            wnd.Topmost = topmost;
        }

        /// <summary> Flashes the window's task-bar button until the user comes to it. </summary>
        public static void FlashWindow(Window wnd)
        {
            FLASHWINFO info = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                hwnd = new WindowInteropHelper(wnd).Handle,
                dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
            };
            FlashWindowEx(ref info);
        }

        /// <summary> The desktop's work area (without the task bar). </summary>
        public static Rect GetMyWorkArea(Window wnd)
        {
            return SystemParameters.WorkArea;
        }
    }
}
