/*
 * Turns a wished single track into a tree node, built from an artist and title, a local track wish
 * or server data. Each form shows "Artist - Title", or just the title when the artist is empty.
 * The wish and server forms start a background lookup of the album containing the track, but only
 * when both artist and title are given. That lookup supplies the node's importance and cover. The
 * node turns back into a fresh backend track wish on every call and uses the track-and-album
 * limit.
 */
using System;
using System.ComponentModel;
using jData;
using jData.media;
using Wishlist;
using Media = jData.media;

namespace IxroVex
{
	/// <summary>
	/// Describes the data of a "wished" track.
	/// </summary>
	public class Track_WishItemDataModel : WishItemDataModel
	{
		#region Construction
		/// <summary>
		/// Construct given album with given title
		/// </summary>
		/// <param name="artist">artist to be looked for</param>
		/// <param name="title">title to be looked for</param>
		public Track_WishItemDataModel(string artist, string title)
			: base(WishItemType.WishedTrack, "UNDEFINED_WISH_UID")
		{
			Artist = artist;
			Title = title;
			// This constructor never starts the cover lookup and leaves Likelyhood unset.
			WishesListBoxDisplayName = string.IsNullOrEmpty(Artist) ? Title : Artist + " - " + Title;
		}

		/// <summary>
		/// Convert given WishList.dll track to UI track
		/// </summary>
		/// <param name="trackWish">WishList.dll track</param>
		public Track_WishItemDataModel(TrackWish trackWish, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.WishedTrack, trackWish.WishUid, -1, guiTree)
		{
			Artist = trackWish.Artist;
			Title = trackWish.Title;
			WishesListBoxDisplayName = string.IsNullOrEmpty(Artist) ? Title : Artist + " - " + Title;

			if (!string.IsNullOrEmpty(Artist) && !string.IsNullOrEmpty(Title))
			{
				getTrackCoverAndLikelyhoodAsync();
			}
		}

		public Track_WishItemDataModel(jData.wishlist.Track serverData, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.WishedTrack, serverData.trackUID, serverData.itemID, guiTree)
		{
			Artist = serverData.artist;
			Title = serverData.title;
			Likelyhood = serverData.importance;
			WishesListBoxDisplayName = string.IsNullOrEmpty(Artist) ? Title : Artist + " - " + Title;

			if (!string.IsNullOrEmpty(Artist) && !string.IsNullOrEmpty(Title))
			{
				// The server importance set above is replaced if the background lookup finds an
				// album.
				getTrackCoverAndLikelyhoodAsync();
			}

			updateWishItemState(serverData.clientState, serverData.fulfillmentState);
		}

		public override void updateWishItem(object obj)
		{
			jData.wishlist.Track o = obj as jData.wishlist.Track;
			if (o != null)
				updateWishItemState(o.clientState, o.fulfillmentState);
		}
		#endregion

		#region Retrieve Track Cover & Likelyhood
		private void getTrackCoverAndLikelyhoodAsync()
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += doWorkRetrieveTrackCoverAndLikelyhood;
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker's thread. Importance comes from the album the server finds for this
		/// track, and the cover is updated only when that album has a non-empty URL.
		/// </summary>
		private void doWorkRetrieveTrackCoverAndLikelyhood(object sender, DoWorkEventArgs e)
		{
			Media.Album rs = TormeraServerAPI.ArtistBrowserAPI.getAlbumOfArtistTrack(Artist, Title, "Wishlist");
			if (rs != null)
			{
				Likelyhood = rs.importance;

				string pictureUrl = rs.coverUrl;
				if (!string.IsNullOrEmpty(pictureUrl))
					onCoverPathReceived(pictureUrl);
			}
		}
		#endregion

		public override BaseWish convert2BaseWish()
		{
			// A new wish object is created on each call, unlike the album node's cached one.
			return new TrackWish(WishUID, Artist, Title);
		}

		protected override void InitLimit()
		{
			Limit = GetLimit(config.HasTrackLimitForTracksAndAlbums, config.CountTrackLimitForTracksAndAlbums);
		}


		#region isSameTrackWishItem
		public bool isSameTrackWishItem(string fuzzyArtist, string fuzzyTitle)
		{
			// Both parts are compared ignoring case, and the caller is expected to pass fuzzy
			// forms.
			return
				String.Compare(getFuzzyArtist(), fuzzyArtist, true) == 0 &&
				String.Compare(getFuzzyTitle(), fuzzyTitle, true) == 0;
		}
		#endregion
	}
}
