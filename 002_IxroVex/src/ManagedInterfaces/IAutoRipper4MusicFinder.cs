using System.Collections.Generic;
using Wishlist;

namespace ManagedInterfaces
{
	/// <summary>
	/// Hunts the wishes on radio stations (the radio component's recorder does it).
	/// </summary>
	public interface IAutoRipper4MusicFinder
	{
		/// <summary>
		/// True when the hunt started; its end is reported with the session id through
		/// CurrentWishingSessionNotifier.
		/// </summary>
		bool startMusicFinder(IEnumerable<BaseWish> wishes, int sessionId);

		void stopMusicFinder();
	}
}
