namespace ManagedInterfaces
{
	/// <summary>
	/// Told when the sharing (Anywhere) info changed.
	/// </summary>
	public interface IAnywhereInfoChangedNotifier
	{
		void anywhereInfoChanged();
	}
}
