namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Told by LastPlaylistSynchronizer when the last playlist changed or came from another account.
	/// </summary>
	public interface ILastPlaylistSynchronizerNotifier
	{
		void lastplaylistSynchronizerRefresh();
		void lastplaylistSynchronizerAccountChanged();
	}
}
