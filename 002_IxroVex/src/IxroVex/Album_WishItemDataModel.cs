/*
 * Turns a wished album or compilation into a tree node for the wishes view, built from a local
 * wish, from server album data or from server compilation data. The type is Compilation when no
 * artist is given and ArtistAlbum otherwise, and most members branch on that choice. A local wish
 * adds one numbered track child per track and starts a background lookup that fills in the
 * importance and cover. Track children feed two album totals: locally available tracks, and a
 * fulfilled/total pair that the fulfillment state and the returned backend wish are derived from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using jData;
using jData.media;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// Describes the data of a given album.
	/// </summary>
	public class Album_WishItemDataModel : WishItemDataModel
	{
		#region Construction
		/// <summary>
		/// An empty or null artist makes this a compilation. The display name is the album title
		/// alone.
		/// </summary>
		public Album_WishItemDataModel(string artist, string album)
			: base(string.IsNullOrEmpty(artist) ? WishItemType.Compilation : WishItemType.ArtistAlbum, "UNDEFINED_WISH_UID")
		{
			Artist = artist;
			WishesListBoxDisplayName = Album = album;
		}

		/// <summary>
		/// Tracks are numbered from 1 in list order. The artist name is shown on each track only
		/// for compilations, where tracks can have different artists.
		/// </summary>
		public Album_WishItemDataModel(AlbumWish albumWish, WishesVisualTreeDataModel guiTree)
			: base(string.IsNullOrEmpty(albumWish.Artist) ? WishItemType.Compilation : WishItemType.ArtistAlbum, albumWish.WishUid, -1, guiTree)
		{
			Artist = albumWish.Artist;
			WishesListBoxDisplayName = Album = albumWish.Title;

			// Runs the server lookup on a background worker, so the constructor returns before
			// Likelyhood and the cover are known.
			getAlbumCoverAndLikelyhoodAsync();

			int trackIndex = 1;
			foreach (TrackWish track in albumWish.TrackWishes)
				AddWishItemChild(new ResultingTrackItem(track, trackIndex++, string.IsNullOrEmpty(albumWish.Artist), guiTree));
		}

		public Album_WishItemDataModel(jData.wishlist.Album serverData, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.ArtistAlbum, serverData.albumUID, serverData.itemID, guiTree)
		{
			Artist = serverData.albumArtist;
			Album = serverData.name;
			Likelyhood = serverData.importance;

			// A year is appended with no space in between, e.g. "X - Y" and year "1999" give "X -
			// Y(1999)".
			WishesListBoxDisplayName = Artist + " - " + Album;
			if (!string.IsNullOrEmpty(serverData.year))
			{
				WishesListBoxDisplayName += string.Format("({0})", serverData.year);
			}

			onCoverPathReceived(serverData.coverUrl);
		}
		public Album_WishItemDataModel(jData.wishlist.Compilation serverData, WishesVisualTreeDataModel guiTree)
			: base(WishItemType.Compilation, serverData.compilationUID, serverData.itemID, guiTree)
		{
			Artist = string.Empty;
			Album = serverData.compilation;
			Likelyhood = serverData.importance;

			WishesListBoxDisplayName = Album;

			onCoverPathReceived(serverData.coverUrl);

			updateWishItemState(serverData.clientState, serverData.fulfillmentState);
		}

		/// <summary>
		/// Takes the server object type that matches this node's kind. Any other object is ignored
		/// without error.
		/// </summary>
		public override void updateWishItem(object obj)
		{
			if (IsCompilationAlbum)
			{
				jData.wishlist.Compilation o = obj as jData.wishlist.Compilation;
				if (o != null)
					updateWishItemState(o.clientState, o.fulfillmentState);
			}
			else
			{
				jData.wishlist.Album o = obj as jData.wishlist.Album;
				if (o != null)
					updateWishItemState(o.clientState, o.fulfillmentState);
			}
		}
		#endregion


		/// <summary>
		/// Counts tracks that have at least one locally available file, not the files themselves.
		/// For example, 10 tracks of which 3 have local copies give 3.
		/// </summary>
		public override void onChildWasUpdated()
		{
			int uniqueFilesCount = 0;
			foreach (var track in Tracks)
			{
				if (track.LocallyAvailableCount > 0)
				{
					uniqueFilesCount++;
				}
			}
			AvailableTracksCount = uniqueFilesCount;
		}

		#region AvailableTracksCount
		private int availableTracksCount;
		public int AvailableTracksCount
		{
			get { return availableTracksCount; }
			set { SetAndNotify(ref availableTracksCount, value); }
		}
		#endregion


		#region Retrieve Album Cover & Likelyhood
		private void getAlbumCoverAndLikelyhoodAsync()
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += doWorkRetrieveAlbumCoverAndLikelyhood;
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker's thread. Only the first search hit (requested count 1) is used. The
		/// cover is updated only when that hit has a non-empty URL.
		/// </summary>
		private void doWorkRetrieveAlbumCoverAndLikelyhood(object sender, DoWorkEventArgs e)
		{
			string pictureUrl = null;
			if (IsCompilationAlbum)
			{
				SearchProposalResults rs = IxroVex.TormeraServerAPI.ArtistBrowserAPI.getProposalsByName(Album, 1,
					SearchMusic.Proposals.PROPOSAL_COMPILATIONS, true);

				if (rs != null)
				{
					if (rs.compilations != null && rs.compilations.Count > 0)
					{
						Likelyhood = rs.compilations[0].importance;
						pictureUrl = rs.compilations[0].coverUrl;
					}
				}
			}
			else
			{
				AlbumResultSet rs = TormeraServerAPI.ArtistBrowserAPI.getArtistAlbumsByName(Artist, Album, 1, "Wishlist");
				if (rs != null && rs.data != null && rs.data.Count > 0)
				{
					Likelyhood = rs.data[0].importance;
					pictureUrl = rs.data[0].coverUrl;
				}
			}

			if (!string.IsNullOrEmpty(pictureUrl))
				onCoverPathReceived(pictureUrl);
		}
		#endregion

		protected int fulfilledTracks;
		/// <summary>
		/// Key is the number of fulfilled tracks and value is the total track count, e.g. 4 of 12
		/// gives (4, 12).
		/// </summary>
		public KeyValuePair<int, int> FulfilledTracks
		{
			get { return new KeyValuePair<int, int>(fulfilledTracks, Tracks.Count); }
		}
		internal override void Reset()
		{
			fulfilledTracks = 0;
			base.Reset();
		}
		/// <summary>
		/// A track counts once it has any matching file. Its own files are added to the count only
		/// when includeOwnFiles is set. The explicit Notify is needed because FulfilledTracks has
		/// no setter of its own.
		/// </summary>
		protected override void updateFulfilledTracksCount()
		{
			fulfilledTracks = 0;
			foreach (WishItemDataModel track in Tracks)
			{
				int filesCount = track.FilesCount;
				if (includeOwnFiles)
					filesCount += track.OwnFilesCount;

				if (filesCount > 0)
					fulfilledTracks++;
			}
			Notify("FulfilledTracks");
		}

		/// <summary>
		/// An album with an artist adds only that one name. An artist-less compilation adds the
		/// artists of its tracks instead.
		/// </summary>
		public override void addAllArtistsTo(HashSet<string> allArtists)
		{
			if (string.IsNullOrEmpty(artist))
			{
				// im Falle einer anonymous Compilation haben wir keinen verknüpften Künstler für das Album insg; 
				foreach (WishItemDataModel track in Tracks)
					track.addAllArtistsTo(allArtists);
			}
			else
				allArtists.Add(artist);
		}

		protected override bool GetFulfilledState()
		{
			// With no tracks, All returns true, so an empty album counts as fulfilled.
			if (Tracks.All(t => (t as WishItemDataModel).IsFulfilled))
				return true;

			return base.GetFulfilledState();
		}

		#region Convert list of tracks to albums
		/// <summary>
		/// one instance for the "converted backend business logic wish" for this GUI album wish
		/// </summary>
		private BaseWish baseWish = null;

		/// <summary>
		/// Convert into WishList.dll / backend business logic "equivalent" album
		/// </summary>
		/// <returns>the converted album</returns>
		public override BaseWish convert2BaseWish()
		{
			// Built once on first call and cached. Tracks added or removed afterwards do not
			// change the returned wish.
			if (baseWish == null)
			{
				List<TrackWish> trackWishes = new List<TrackWish>();
				foreach (WishItem wishItem in Tracks)
					trackWishes.Add(new TrackWish(wishItem.WishUID, wishItem.Artist, wishItem.Title));

				if (this.IsCompilationAlbum == true)
					baseWish = new CompilationWish(WishUID, Album, trackWishes, this.WishUID);
				else
					baseWish = new ArtistAlbumWish(WishUID, this.Artist, Album, trackWishes, WishUID);
			}
			return baseWish;
		}
		#endregion

		#region isSameAlbumWishItem
		/// <summary>
		/// Comparison ignores case, and the caller is expected to pass values already in fuzzy
		/// form.
		/// </summary>
		public bool isSameAlbumWishItem(string fuzzyArtist, string fuzzyAlbum)
		{
			return
				String.Compare(getFuzzyArtist(), fuzzyArtist, true) == 0 &&
				String.Compare(getFuzzyAlbum(), fuzzyAlbum, true) == 0;
		}
		#endregion
	}
}
