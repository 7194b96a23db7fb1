/*
 * Turns a wished artist into a tree node for the wishes view, built either from a local wish or
 * from server data. A local wish starts an asynchronous artist-data request whose callback sets
 * the importance and downloads the picture. Track children are created on demand by title and
 * drive the count of albums with local tracks. A list of titles currently downloading is kept, and
 * Reset clears all children before the base reset.
 */
using System.Linq;
using Wishlist;
using jData;
using NewArtistBrowser;
using System.Collections.Generic;
using System.Text;
using jData.media;
using System;

namespace IxroVex
{
	/// <summary>
	/// Describes the data of a given artist.
	/// </summary>
	public class Artist_WishItemDataModel : WishItemDataModel
	{
		#region Construction
		public Artist_WishItemDataModel(string artist)
			: base(WishItemType.Artist, "UNDEFINED_WISH_UID")
		{
			WishesListBoxDisplayName = Artist = artist;
		}

		/// <summary>
		/// Convert a WishList.dll artist into a GUI artist
		/// </summary>
		/// <param name="artistWish">WishList.dll artist to convert into UI artist</param>
		public Artist_WishItemDataModel(ArtistWish artistWish, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.Artist, artistWish.WishUid, -1, guiTree)
		{
			WishesListBoxDisplayName = Artist = artistWish.Artist;

			// Uses the artist field already set through Artist on the line above. The result
			// arrives later through onArtistDataReceivedFromServer.
			ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistDataByName_Asynchronously(artist, onArtistDataReceivedFromServer);
		}

		/// <summary>
		/// Convert a server artist into a GUI artist
		/// </summary>
		/// <param name="serverData">Server info about the artist</param>
		public Artist_WishItemDataModel(jData.wishlist.Artist serverData, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.Artist, serverData.artistUID, serverData.itemID, guiTree)
		{
			WishesListBoxDisplayName = Artist = serverData.artist;
			Likelyhood = serverData.importance;

			onCoverPathReceived(serverData.coverUrl);

			updateWishItemState(serverData.clientState, serverData.fulfillmentState);
		}

		public override void updateWishItem(object obj)
		{
			jData.wishlist.Artist o = obj as jData.wishlist.Artist;
			if (o != null)
				updateWishItemState(o.clientState, o.fulfillmentState);
		}
		#endregion


		/// <summary>
		/// Counts distinct album names among tracks with local files. For example, five local
		/// tracks from two albums give 2.
		/// </summary>
		public override void onChildWasUpdated()
		{
			HashSet<string> albumsWithTracks = new HashSet<string>();
			foreach (var track in Tracks)
			{
				if (track.LocallyAvailableCount > 0)
				{
					albumsWithTracks.Add(track.Album);
				}
			}
			AlbumsCount = albumsWithTracks.Count;
		}

		#region AlbumsCount
		private int albumsCount;
		public int AlbumsCount
		{
			get { return albumsCount; }
			set { SetAndNotify(ref albumsCount, value); }
		}
		#endregion

		private void onArtistDataReceivedFromServer(ArtistData artistData)
		{
			Likelyhood = artistData.OriginalWeight;

			artistData.downloadArtistImage(onPrimaryPictureDownloaded);
		}

		#region Downloading tracks => current recording sessions
		private string downloadingTracksTitles = string.Empty;
		public string DownloadingTracksTitles
		{
			get { return downloadingTracksTitles; }
			protected set { SetAndNotify(ref downloadingTracksTitles, value); }
		}
		/// <summary>
		/// Titles are copied under the lock and joined outside it, so other users of
		/// allDownloadingTracks wait only for the copy. The HashSet drops duplicate titles, e.g.
		/// two versions of "A" plus "B" give "A, B".
		/// </summary>
		protected override void updateDownloadingTracksTitles()
		{
			HashSet<string> trackTitles = new HashSet<string>();
			lock (allDownloadingTracks)
			{
				foreach (Track track in allDownloadingTracks.Keys)
					trackTitles.Add(track.title);
			}

			StringBuilder str = new StringBuilder();
			foreach (string title in trackTitles)
			{
				if (str.Length > 0)
					str.Append(", ");

				str.Append(title);
			}

			DownloadingTracksTitles = str.ToString();
		}
		#endregion

		protected override void InitLimit()
		{
			// Artists use the limit for the whole artist rather than the per-track or per-album
			// limits.
			Limit = GetLimit(config.HasTrackLimitForWholeArtist, config.CountTrackLimitForWholeArtist);
		}

		internal override void Reset()
		{
			// Children go first, so the base reset starts from a node with no tracks.
			RemoveChildren();
			base.Reset();
		}

		/// <summary>
		/// Convert into WishList.dll artist
		/// </summary>
		/// <returns>the converted artist</returns>
		public override BaseWish convert2BaseWish()
		{
			return new ArtistWish(WishUID, Artist);
		}

		public bool isSameArtistWishItem(string fuzzyArtist)
		{
			return String.Compare(getFuzzyArtist(), fuzzyArtist, true) == 0;
		}


		#region getOrCreateArtistChild
		public WishItemDataModel getOrCreateArtistChild(string title)
		{
			// Title matching here uses String.Compare without ignoring case, unlike the fuzzy
			// comparisons.
			var ret = Tracks.FirstOrDefault(track => String.Compare(title, track.Title) == 0) as WishItemDataModel;
			if (ret == null)
			{
				// Index -1 marks the new track as not belonging to an album, so it gets the
				// top-hit or non-top-hit limit. The artist name is not shown.
				ret = new ResultingTrackItem(new TrackWish(createValidUid(), Artist, title), -1, false, guiTree);
				AddWishItemChild(ret);
				// The visible tree is refreshed only when the new child can be seen.
				if (IsExpanded)
					guiTree.UpdateVisibleItems();
			}
			return ret;
		}
		#endregion
	}
}
