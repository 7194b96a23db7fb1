namespace ManagedInterfaces
{
	/// <summary>
	/// Told when the MBS info changed.
	/// </summary>
	public interface IMBSInfoChangedNotifier
	{
		void mbsInfoChanged(string a, string b);
	}
}
