/*
 * Turns a track that fulfils a wish into a tree node, built from a local track wish or from server
 * data. The display name can include the artist and a track-number prefix. Whether the track
 * belongs to an album decides which configured track limit InitLimit applies; outside an album,
 * top hits and other tracks get different limits.
 */
using jData;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// Describes the data of one of the result tracks = tracks fulfilling some wish.
	/// </summary>
	public class ResultingTrackItem : WishItemDataModel
	{
		private bool isAlbumChild;

		protected ResultingTrackItem()
			: base(WishItemType.ResultTrack, "UNDEFINED_WISH_UID")
		{
		}
		/// <summary>
		/// Convert a WishList.dll track into a result track item
		/// </summary>
		/// <param name="trackWish"></param>
		/// <param name="trackIndex"></param>
		public ResultingTrackItem(TrackWish trackWish, int trackIndex, bool displayArtistName, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.ResultTrack, trackWish.WishUid, -1, guiTree)
		{
			Artist = trackWish.Artist;
			Title = trackWish.Title;

			// Positive indexes become a two-digit prefix: 3 gives "03 ", which
			// initTrackDisplayName then joins to the name with one more space. Zero or negative
			// indexes give no prefix.
			initTrackDisplayName(displayArtistName, (trackIndex > 0 ? string.Format("{0:00} ", trackIndex) : string.Empty));
			isAlbumChild = trackIndex > 0;
		}

		/// <summary>
		/// Convert a server track into a result track item.
		/// </summary>
		/// <param name="trackInfo"></param>
		public ResultingTrackItem(jData.wishlist.ResultingTrack trackInfo, bool displayArtistName, bool isAlbumChild, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.ResultTrack, trackInfo.trackUID, trackInfo.itemID, guiTree)
		{
			Artist = trackInfo.artist;
			Title = trackInfo.title;
			this.isAlbumChild = isAlbumChild;

			// Server tracks use the server's track number text as the prefix, and only when the
			// track belongs to an album.
			initTrackDisplayName(displayArtistName, (isAlbumChild ? trackInfo.trackNr : string.Empty));

			updateWishItemState(trackInfo.clientState, trackInfo.fulfillmentState);
		}

		protected void initTrackDisplayName(bool displayArtistName, string trackIndex)
		{
			WishesListBoxDisplayName = displayArtistName ? Artist + " - " + Title :  Title;

			if (!string.IsNullOrEmpty(trackIndex))
			{
				WishesListBoxDisplayName = trackIndex + " " + WishesListBoxDisplayName;
			}
		}


		public override void updateWishItem(object obj)
		{
			jData.wishlist.ResultingTrack o = obj as jData.wishlist.ResultingTrack;
			if (o != null)
				updateWishItemState(o.clientState, o.fulfillmentState);
		}

		/// <summary>
		/// Album tracks use the track-and-album limit. Other tracks are split by IsTopHit into the
		/// top-hit and non-top-hit limits.
		/// </summary>
		protected override void InitLimit()
		{
			if (this.isAlbumChild)
			{
				Limit = GetLimit(config.HasTrackLimitForTracksAndAlbums, config.CountTrackLimitForTracksAndAlbums);
			}
			else
				if (IsTopHit)
				{
					Limit = GetLimit(config.HasTrackLimitForTopHits, config.CountTrackLimitForTopHits);
				}
				else
				{
					Limit = GetLimit(config.HasTrackLimitForNotTopHits, config.CountTrackLimitForNotTopHits);
				}
		}
	}
}
