using System.Windows;
using System.Windows.Input;

namespace Utils
{
	/// <summary>
	/// The cursors shown while dragging, put into the application's resources for the views.
	/// </summary>
	public static class CursorUtils
	{
		public static void InitDragCursors()
		{
			if (Application.Current == null)
				return;
			Application.Current.Resources["DragCopyCursor"] = Cursors.Arrow;
			Application.Current.Resources["DragMoveCursor"] = Cursors.Hand;
			Application.Current.Resources["DragNoneCursor"] = Cursors.No;
		}
	}
}
