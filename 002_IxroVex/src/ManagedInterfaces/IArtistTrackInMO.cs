namespace ManagedInterfaces
{
	/// <summary>
	/// A track that may already be in the music collection.
	/// </summary>
	public interface IArtistTrackInMO
	{
		string getArtist();

		string getTitle();

		void setIsAlreadyInMO();
	}
}
