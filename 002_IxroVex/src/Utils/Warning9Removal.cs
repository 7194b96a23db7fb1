using System.Diagnostics;

namespace Utils
{
	/// <summary>
	/// Keeps the data-binding warnings WPF writes to the trace (e.g. "System.Windows.Data Warning: 9")
	/// out of the log; binding errors still come through.
	/// </summary>
	public static class Warning9Removal
	{
		public static void RemoveWarning9()
		{
			PresentationTraceSources.Refresh();
			PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
		}
	}
}
