namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Told by PlaylistsSynchronizer when the playlists changed or came from another account.
	/// </summary>
	public interface IPlaylistSynchronizerNotifier
	{
		void playlistSynchronizerRefresh();
		void playlistSynchronizerAccountChanged();
	}
}
