using System.Windows;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Reads and sets a window's place and size as one rectangle (in device-independent units).
    /// </summary>
    public static class ChromeCorrectionHelper
    {
        /// <summary> The window's rectangle; before it is shown, the size it asks for. </summary>
        public static Rect GetWndRect(Window wnd)
        {
            double width = wnd.ActualWidth > 0 ? wnd.ActualWidth : wnd.Width;
            double height = wnd.ActualHeight > 0 ? wnd.ActualHeight : wnd.Height;
            return new Rect(wnd.Left, wnd.Top, double.IsNaN(width) ? 0 : width, double.IsNaN(height) ? 0 : height);
        }

        public static void SetWindowPosition(Window wnd, Rect rect)
        {
            wnd.Left = rect.Left;
            wnd.Top = rect.Top;
            wnd.Width = rect.Width;
            wnd.Height = rect.Height;
        }

        /// <summary> Gives the window the size and centres it on the owner, or on the desktop's work area when there is none. </summary>
        public static void CenterWindowOnWindow(Window wnd, Window owner, Size size)
        {
            Rect area = owner != null ? GetWndRect(owner) : SystemParameters.WorkArea;
            SetWindowPosition(wnd, new Rect(area.Left + (area.Width - size.Width) / 2, area.Top + (area.Height - size.Height) / 2, size.Width, size.Height));
        }
    }
}
