using System.Windows;
using System.Windows.Media;

namespace CytaRo.Views
{
	/// <summary>
	/// Finds the object a view shows for a control inside it: the nearest data context of the
	/// wanted type on the way up from the control.
	/// </summary>
	public static class ViewContext
	{
		public static T Of<T>(object control) where T : class
		{
			for (DependencyObject element = control as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
			{
				T found = element is FrameworkElement ? ((FrameworkElement)element).DataContext as T : null;
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
