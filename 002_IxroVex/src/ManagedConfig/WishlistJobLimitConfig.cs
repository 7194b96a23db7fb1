/*
 * Registers defaults for ten wish-hunting keys and exposes them as read-only properties; this
 * class has no setters, so the values change only through Config itself. Four wish kinds (tracks
 * and albums, whole artist, top hits, not top hits) each get a Has flag and a Count. Unlike
 * PostProcessingConfig, every getter looks up Config.Instance on each call instead of holding a
 * reference.
 */
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	/// <summary>
	/// The limits of the local wish hunting: how many files each kind of wish may get, how many
	/// stations may hunt at once, and whether fulfilled wishes leave the wishlist. Every read and
	/// write goes straight to Config.
	/// </summary>
	public class WishlistJobLimitConfig
	{
		/// <summary>
		/// The keys are public so other code can write these entries through Config, since the
		/// properties here only read them.
		/// </summary>
		public const string key_IsRemovingFulfiledFromWishList = "USER.WishlistJobLimits.IsRemovingFulfiledFromWishList";
		public const string key_ValueMaxWishServers = "USER.WishlistJobLimits.ValueMaxWishServers";
		public const string key_HasTrackLimitForTracksAndAlbums = "USER.WishlistJobLimits.HasTrackLimitForTracksAndAlbums";
		public const string key_CountTrackLimitForTracksAndAlbums = "USER.WishlistJobLimits.CountTrackLimitForTracksAndAlbums";
		public const string key_HasTrackLimitForWholeArtist = "USER.WishlistJobLimits.HasTrackLimitForWholeArtist";
		public const string key_CountTrackLimitForWholeArtist = "USER.WishlistJobLimits.CountTrackLimitForWholeArtist";
		public const string key_HasTrackLimitForTopHits = "USER.WishlistJobLimits.HasTrackLimitForTopHits";
		public const string key_CountTrackLimitForTopHits = "USER.WishlistJobLimits.CountTrackLimitForTopHits";
		public const string key_HasTrackLimitForNotTopHits = "USER.WishlistJobLimits.HasTrackLimitForNotTopHits";
		public const string key_CountTrackLimitForNotTopHits = "USER.WishlistJobLimits.CountTrackLimitForNotTopHits";

		public static WishlistJobLimitConfig Instance { get; private set; }

		/// <summary>
		/// Runs once before Instance is first read; the private setter keeps this the only instance
		/// handed out.
		/// </summary>
		static WishlistJobLimitConfig()
		{
			Instance = new WishlistJobLimitConfig();
		}

		/// <summary>
		/// Each track once, at most 50 tracks of a wished artist, 7 hunting stations.
		/// </summary>
		public void RegisterConfigValues()
		{
			// Removing fulfilled wishes is off by default, so a met wish stays on the list.
			Config.Instance.Register(key_IsRemovingFulfiledFromWishList, false);
			Config.Instance.Register(key_ValueMaxWishServers, 7);
			Config.Instance.Register(key_HasTrackLimitForTracksAndAlbums, true);
			// Each Count default is registered right after its Has flag, so a Count is there to
			// read even while its flag is switched off.
			Config.Instance.Register(key_CountTrackLimitForTracksAndAlbums, 1);
			Config.Instance.Register(key_HasTrackLimitForWholeArtist, true);
			Config.Instance.Register(key_CountTrackLimitForWholeArtist, 50);
			Config.Instance.Register(key_HasTrackLimitForTopHits, true);
			Config.Instance.Register(key_CountTrackLimitForTopHits, 1);
			Config.Instance.Register(key_HasTrackLimitForNotTopHits, true);
			Config.Instance.Register(key_CountTrackLimitForNotTopHits, 1);
		}

		public bool IsRemovingFulfiledFromWishList
		{
			get { return Config.Instance.Is(key_IsRemovingFulfiledFromWishList); }
		}

		public int ValueMaxWishServers
		{
			get { return Config.Instance.GetInt(key_ValueMaxWishServers); }
		}

		public bool HasTrackLimitForTracksAndAlbums
		{
			get { return Config.Instance.Is(key_HasTrackLimitForTracksAndAlbums); }
		}

		/// <summary>
		/// Returns the stored count whatever HasTrackLimitForTracksAndAlbums holds; checking the
		/// flag first is up to the caller, and the same holds for each Count property below.
		/// </summary>
		public int CountTrackLimitForTracksAndAlbums
		{
			get { return Config.Instance.GetInt(key_CountTrackLimitForTracksAndAlbums); }
		}

		public bool HasTrackLimitForWholeArtist
		{
			get { return Config.Instance.Is(key_HasTrackLimitForWholeArtist); }
		}

		public int CountTrackLimitForWholeArtist
		{
			get { return Config.Instance.GetInt(key_CountTrackLimitForWholeArtist); }
		}

		public bool HasTrackLimitForTopHits
		{
			get { return Config.Instance.Is(key_HasTrackLimitForTopHits); }
		}

		public int CountTrackLimitForTopHits
		{
			get { return Config.Instance.GetInt(key_CountTrackLimitForTopHits); }
		}

		public bool HasTrackLimitForNotTopHits
		{
			get { return Config.Instance.Is(key_HasTrackLimitForNotTopHits); }
		}

		public int CountTrackLimitForNotTopHits
		{
			get { return Config.Instance.GetInt(key_CountTrackLimitForNotTopHits); }
		}
	}
}
