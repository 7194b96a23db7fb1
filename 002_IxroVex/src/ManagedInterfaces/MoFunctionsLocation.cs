namespace ManagedInterfaces
{
	/// <summary>
	/// The part of the organizer whose selection a tags menu acts on.
	/// </summary>
	public enum MoFunctionsLocation
	{
		MoTab,
		MiniPlayer
	}
}
