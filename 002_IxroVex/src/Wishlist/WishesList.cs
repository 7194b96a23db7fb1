using System.Collections.Generic;
using System.Linq;
using IxroVex;
using jData;
using log4net;

namespace Wishlist
{
	/// <summary>
	/// The wishes of the current wishlist, built from the server's entries, with the bookkeeping
	/// the fulfilling engines ask for. The engines call from their own threads, so every access
	/// holds the lock on the list.
	/// </summary>
	public class WishesList
	{
		static ILog logger = LogManager.GetLogger("Wishlists");
		readonly List<WishItemDataModel> wishItems = new List<WishItemDataModel>();
		readonly WishesVisualTreeDataModel guiTree;

		public WishesList(WishesVisualTreeDataModel guiTree)
		{
			this.guiTree = guiTree;
		}

		/// <summary>
		/// An entry whose group is a wish already in the list becomes that wish's child; an entry
		/// already in the list or of an unknown kind is skipped. Returns the new items, children
		/// included.
		/// </summary>
		public List<WishItem> addWishItemsFromServer(List<ListItem> serverItems)
		{
			var added = new List<WishItem>();
			if (serverItems == null)
				return added;

			lock (wishItems)
			{
				foreach (ListItem serverItem in serverItems)
				{
					if (findItem(serverItem.itemID) != null)
						continue;
					WishItemDataModel parent = serverItem.groupID == serverItem.itemID ? null : wishItems.FirstOrDefault(item => item.ItemId == serverItem.groupID);
					WishItemDataModel wish = createWishItem(serverItem, parent);
					if (wish == null)
						continue;
					if (parent != null)
						parent.AddWishItemChild(wish);
					else
						wishItems.Add(wish);
					added.Add(wish);
				}
			}
			return added;
		}

		WishItemDataModel createWishItem(ListItem serverItem, WishItemDataModel parent)
		{
			if (serverItem is jData.wishlist.Artist)
				return new Artist_WishItemDataModel(serverItem as jData.wishlist.Artist, guiTree);
			if (serverItem is jData.wishlist.Album)
				return new Album_WishItemDataModel(serverItem as jData.wishlist.Album, guiTree);
			if (serverItem is jData.wishlist.Compilation)
				return new Album_WishItemDataModel(serverItem as jData.wishlist.Compilation, guiTree);
			if (serverItem is jData.wishlist.Track)
				return new Track_WishItemDataModel(serverItem as jData.wishlist.Track, guiTree);
			if (serverItem is jData.wishlist.ResultingTrack)
				return new ResultingTrackItem(serverItem as jData.wishlist.ResultingTrack, parent == null || parent.IsCompilationAlbum, parent is Album_WishItemDataModel, guiTree);
			return null;
		}

		WishItemDataModel findItem(int itemId)
		{
			return wishItems.Concat(wishItems.SelectMany(item => item.Tracks)).FirstOrDefault(item => item.ItemId == itemId);
		}

		/// <summary>
		/// Removes the wishes (or children) with these server ids and returns them.
		/// </summary>
		public List<WishItem> removeWishItems(List<int> itemIds)
		{
			var removed = new List<WishItem>();
			lock (wishItems)
			{
				foreach (int itemId in itemIds ?? new List<int>())
				{
					WishItemDataModel wish = findItem(itemId);
					if (wish == null)
						continue;
					if (wish.ParentWishItem != null)
						wish.ParentWishItem.Tracks.Remove(wish);
					else
						wishItems.Remove(wish);
					removed.Add(wish);
				}
			}
			return removed;
		}

		public List<WishItem> removeAllWishItems()
		{
			lock (wishItems)
			{
				var removed = new List<WishItem>(wishItems);
				wishItems.Clear();
				return removed;
			}
		}

		/// <summary>
		/// False when no wish has the entry's server id.
		/// </summary>
		public bool updateWishItems(ListItem serverItem)
		{
			lock (wishItems)
			{
				WishItemDataModel wish = findItem(serverItem.itemID);
				if (wish != null)
					wish.updateWishItem(serverItem);
				return wish != null;
			}
		}

		/// <summary>
		/// The wishes themselves, without their children.
		/// </summary>
		public List<WishItem> getAllWishItems()
		{
			lock (wishItems)
				return new List<WishItem>(wishItems);
		}

		/// <summary>
		/// Looks among the wishes and their children.
		/// </summary>
		public WishItem findWish(string wishUid)
		{
			lock (wishItems)
				return wishItems.Concat(wishItems.SelectMany(item => item.Tracks)).FirstOrDefault(item => item.WishUID == wishUid);
		}

		/// <summary>
		/// True when every wish is fulfilled.
		/// </summary>
		public bool IsFulfilled()
		{
			lock (wishItems)
				return wishItems.All(item => item.IsFulfilled);
		}

		public void Reset()
		{
			lock (wishItems)
			{
				foreach (WishItemDataModel item in wishItems)
					item.Reset();
			}
		}

		public void dumpWishlist(string message)
		{
			lock (wishItems)
			{
				logger.Debug(message);
				foreach (WishItemDataModel item in wishItems.Concat(wishItems.SelectMany(wish => wish.Tracks)))
					logger.Debug(string.Format("  {0}: files={1} own={2} limit={3} fulfilled={4}", item, item.FilesCount, item.OwnFilesCount, item.Limit, item.IsFulfilled));
			}
		}

		public void onTrackDownloadStarted(string wishUid, string artist, string title)
		{
			WishItemDataModel wish = findWish(wishUid) as WishItemDataModel;
			if (wish != null)
				wish.onTrackDownloadChanged(artist, title, true);
		}

		public void onTrackDownloadEnded(string wishUid, string artist, string title)
		{
			WishItemDataModel wish = findWish(wishUid) as WishItemDataModel;
			if (wish != null)
				wish.onTrackDownloadChanged(artist, title, false);
		}

		/// <summary>
		/// A wish no longer on the list counts as fulfilled, so nothing more is got for it.
		/// </summary>
		public bool isWishFulfilled(string wishUid)
		{
			WishItemDataModel wish = findWish(wishUid) as WishItemDataModel;
			return wish == null || wish.IsFulfilled;
		}

		/// <summary>
		/// A child track takes its album from the album wish it belongs to. Null for an unknown
		/// wish.
		/// </summary>
		public WishedItemTags getWishedItemTags(string wishUid)
		{
			WishItemDataModel wish = findWish(wishUid) as WishItemDataModel;
			if (wish == null)
				return null;
			WishItemDataModel parent = wish.ParentWishItem;
			return new WishedItemTags
			{
				Artist = wish.Artist,
				Title = wish.Title,
				Album = parent is Album_WishItemDataModel ? parent.Album : wish.Album
			};
		}

		/// <summary>
		/// Keyed by wish UID, for the wishes and their children.
		/// </summary>
		public Dictionary<string, WishLimitInfo> getWishLimitInfos()
		{
			var infos = new Dictionary<string, WishLimitInfo>();
			lock (wishItems)
			{
				foreach (WishItemDataModel item in wishItems.Concat(wishItems.SelectMany(wish => wish.Tracks)))
					infos[item.WishUID] = new WishLimitInfo { Limit = item.Limit, FilesCount = item.FilesCount };
			}
			return infos;
		}

		/// <summary>
		/// For an artist wish, the UID of its child track with this title (made when missing);
		/// for any other wish, the UID itself.
		/// </summary>
		public string getWishIdOfTrackOrArtistChild(string wishUid, string title, string artist)
		{
			Artist_WishItemDataModel artistWish = findWish(wishUid) as Artist_WishItemDataModel;
			if (artistWish == null)
				return wishUid;
			lock (wishItems)
				return artistWish.getOrCreateArtistChild(title).WishUID;
		}

		/// <summary>
		/// Like getWishIdOfTrackOrArtistChild, and marks the child as a top hit or not, which
		/// picks its limit.
		/// </summary>
		public string createTitleOfArtistWish(string artistWishUid, string title, bool isHit)
		{
			Artist_WishItemDataModel artistWish = findWish(artistWishUid) as Artist_WishItemDataModel;
			if (artistWish == null)
				return artistWishUid;
			lock (wishItems)
			{
				WishItemDataModel child = artistWish.getOrCreateArtistChild(title);
				child.IsTopHit = isHit;
				return child.WishUID;
			}
		}
	}
}
