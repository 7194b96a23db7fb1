using System.Collections.Generic;

namespace ManagedInterfaces
{
	/// <summary>
	/// The music organizer as the other tabs see it.
	/// </summary>
	public interface IMusicOrganizerManaged
	{
		List<string> getMusicArtists();

		/// <summary>
		/// Marks the tracks found in the music collection.
		/// </summary>
		void markTracksAvailableInMO(IEnumerable<IArtistTrackInMO> tracks);

		bool hasWishlistSession(string sessionId);

		void switchToWishlistSession(string sessionId, bool b);
	}
}
