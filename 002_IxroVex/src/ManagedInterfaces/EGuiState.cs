namespace ManagedInterfaces
{
	/// <summary>
	/// What the main window shows: tabs and item display, one of them, or the mini player.
	/// </summary>
	public enum EGuiState
	{
		Both,
		TabsMaximized,
		ItemDisplayOnly,
		MiniplayerOnly
	}
}
