/*
 * Holds process-wide wishlist state for binding: flags, counters, display options and snapshots of
 * the current wishes grouped by kind. One shared instance is created in the static constructor,
 * although the public constructor allows more. Two properties read and write the music-finder
 * configuration directly instead of keeping a field. updateAllWishes turns the given items into
 * backend wishes and replaces the three lists as a whole, so lists returned earlier are never
 * changed.
 */
using System.Collections.Generic;
using ManagedConfig;
using ManagedInterfaces;
using Wishlist;
using jData.media;

namespace IxroVex
{
	public class WishInformation : BindableObject
	{
		#region Singleton WishInformation.Instance
		public WishInformation()
		{
		}
		static WishInformation() { Instance = new WishInformation(); }
		public static WishInformation Instance { get; private set; }
		#endregion

		#region eWishCounterType WishCounterLimitsMode
		public enum eWishCounterType
		{
			cobiLimits,
			threeKingsLimits,
			coLimits
		}
		/// <summary>
		/// A plain field, so changing it raises no change notice.
		/// </summary>
		public eWishCounterType WishCounterLimitsMode;
		#endregion

		private bool isWishlistLimitedWithCounters;
		public bool IsWishlistLimitedWithCounters
		{
			get { return isWishlistLimitedWithCounters; }
			set { SetAndNotify(ref isWishlistLimitedWithCounters, value); }
		}

		private bool isWishlistLimitedCountersVisible;
		public bool IsWishlistLimitedCountersVisible
		{
			get { return isWishlistLimitedCountersVisible; }
			set { SetAndNotify(ref isWishlistLimitedCountersVisible, value); }
		}

		private int counterAlbumWishes;
		public int CounterAlbumWishes
		{
			get { return counterAlbumWishes; }
			set { SetAndNotify(ref counterAlbumWishes, value); }
		}

		private int counterTrackWishes;
		public int CounterTrackWishes
		{
			get { return counterTrackWishes; }
			set { SetAndNotify(ref counterTrackWishes, value); }
		}

		private int counterArtistWishes;
		public int CounterArtistWishes
		{
			get { return counterArtistWishes; }
			set { SetAndNotify(ref counterArtistWishes, value); }
		}

		public bool IsDisplayingOwnTracks
		{
			get
			{
				// On a stash PC the getter always returns true, whatever the stored configuration
				// says.
				if (TormeraInfo.Instance.IsStashPC)
					return true;
				else
					return CMusicFinderConfig.Instance.DisplayOwnTracksTooChecked;
			}
			set
			{
				// Writes the configuration and raises the notice only on a real change. On a stash
				// PC the stored value changes but the getter still returns true.
				if (CMusicFinderConfig.Instance.DisplayOwnTracksTooChecked != value)
				{
					CMusicFinderConfig.Instance.DisplayOwnTracksTooChecked = value;
					Notify("IsDisplayingOwnTracks");
				}
			}
		}

		private bool showAlbumCoversForTrackWishes = true;
		public bool ShowAlbumCoversForTrackWishes
		{
			get { return showAlbumCoversForTrackWishes; }
			set { SetAndNotify(ref showAlbumCoversForTrackWishes, value); }
		}

		/// <summary>
		/// Reads and writes the AutoShowSmartPlaylists configuration value and keeps no field of
		/// its own.
		/// </summary>
		public bool SwitchRecordingSessionsAutomatically
		{
			get { return CMusicFinderConfig.Instance.AutoShowSmartPlaylists; }
			set
			{
				if (CMusicFinderConfig.Instance.AutoShowSmartPlaylists != value)
				{
					CMusicFinderConfig.Instance.AutoShowSmartPlaylists = value;
					Notify("SwitchRecordingSessionsAutomatically");
				}
			}
		}

		private int supressedSearchResults;
		public int SupressedSearchResults
		{
			get { return supressedSearchResults; }
			set { SetAndNotify(ref supressedSearchResults, value); }
		}


		private IList<BaseWish> AllWishedArtists = new List<BaseWish>();
		private IList<BaseWish> AllWishedAlbums = new List<BaseWish>();
		private IList<BaseWish> AllWishedTracks = new List<BaseWish>();


		/// <summary>
		/// These return the current list objects themselves, not copies. After updateAllWishes they
		/// refer to the replaced snapshot.
		/// </summary>
		public IList<BaseWish> RetrieveWishedArtists()
		{
			return AllWishedArtists;
		}

		public IList<BaseWish> RetrieveWishedAlbums()
		{
			return AllWishedAlbums;
		}

		public IList<BaseWish> RetrieveWishedTracks()
		{
			return AllWishedTracks;
		}

		public IList<BaseWish> RetrieveWishedArtists_and_Albums()
		{
			// A new list with albums first and then artists.
			var ret = new List<BaseWish>();
			ret.AddRange(AllWishedAlbums);
			ret.AddRange(AllWishedArtists);
			return ret;
		}

		public void updateAllWishes(List<WishItem> wishes)
		{
			var allWishedArtists = new List<BaseWish>();
			var allWishedAlbums = new List<BaseWish>();
			var allWishedTracks = new List<BaseWish>();

			// Each item is checked against artist, track and album types in that order. Items of
			// any other type are skipped.
			foreach (var wish in wishes)
			{
				if (wish is Artist_WishItemDataModel)
				{
					allWishedArtists.Add(wish.convert2BaseWish());
				}
				else
					if (wish is Track_WishItemDataModel)
					{
						allWishedTracks.Add(wish.convert2BaseWish());
					}
					else
						if (wish is Album_WishItemDataModel)
						{
							allWishedAlbums.Add(wish.convert2BaseWish());
						}
			}
			// The three lists are replaced only after all items have been converted.
			AllWishedArtists = allWishedArtists;
			AllWishedAlbums = allWishedAlbums;
			AllWishedTracks = allWishedTracks;
		}
	}
}
