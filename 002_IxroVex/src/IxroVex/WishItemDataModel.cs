using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using jData.media;
using ManagedConfig;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// A node of the wishes tree: a wish (artist, album, compilation, track) or one of its tracks.
	/// It counts the files got for it and judges from its limit whether it is fulfilled; a
	/// change is passed up to the parent.
	/// </summary>
	public abstract class WishItemDataModel : WishItem
	{
		/// <summary>
		/// Limit of a wish that may get any number of files.
		/// </summary>
		public const int NoLimit = -1;

		protected WishlistJobLimitConfig config = WishlistJobLimitConfig.Instance;
		protected WishesVisualTreeDataModel guiTree;
		/// <summary>
		/// Files already in the own music collection count towards the limit.
		/// </summary>
		protected bool includeOwnFiles;
		/// <summary>
		/// Tracks being recorded for this wish, with the number of recordings running for each.
		/// </summary>
		protected Dictionary<Track, int> allDownloadingTracks = new Dictionary<Track, int>();

		protected WishItemDataModel(WishItemType type, string wishUid)
			: this(type, wishUid, -1, null)
		{
		}

		protected WishItemDataModel(WishItemType type, string wishUid, int itemId, WishesVisualTreeDataModel guiTree)
			: base(wishUid)
		{
			ItemType = type;
			this.guiTree = guiTree;
			ItemId = itemId;
			Tracks = new ObservableCollection<WishItemDataModel>();
			Limit = NoLimit;
			includeOwnFiles = WishlistJobSettingsConfig.Instance.CountInExistingVersionsFromMusicCollection;
		}

		public WishItemType ItemType { get; private set; }

		/// <summary>
		/// The server's id of the list entry; -1 when the item was not built from the server.
		/// </summary>
		public int ItemId { get; private set; }

		private string album;
		public string Album
		{
			get { return album; }
			set { SetAndNotify(ref album, value); }
		}

		private double likelyhood;
		public double Likelyhood
		{
			get { return likelyhood; }
			set { SetAndNotify(ref likelyhood, value); }
		}

		private string wishesListBoxDisplayName;
		public string WishesListBoxDisplayName
		{
			get { return wishesListBoxDisplayName; }
			set { SetAndNotify(ref wishesListBoxDisplayName, value); }
		}

		private string coverPath;
		public string CoverPath
		{
			get { return coverPath; }
			private set { SetAndNotify(ref coverPath, value); }
		}

		private object primaryPicture;
		public object PrimaryPicture
		{
			get { return primaryPicture; }
			private set { SetAndNotify(ref primaryPicture, value); }
		}

		private string clientState;
		public string ClientState
		{
			get { return clientState; }
			private set { SetAndNotify(ref clientState, value); }
		}

		/// <summary>
		/// Showing or hiding the children rebuilds the visible tree.
		/// </summary>
		private bool isExpanded;
		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				if (SetAndNotify(ref isExpanded, value) && guiTree != null)
					guiTree.UpdateVisibleItems();
			}
		}

		private bool isSelected;
		public bool IsSelected
		{
			get { return isSelected; }
			set { SetAndNotify(ref isSelected, value); }
		}

		public bool IsCompilationAlbum
		{
			get { return ItemType == WishItemType.Compilation; }
		}

		/// <summary>
		/// A top hit of an artist has a limit of its own.
		/// </summary>
		private bool isTopHit;
		public bool IsTopHit
		{
			get { return isTopHit; }
			set
			{
				if (SetAndNotify(ref isTopHit, value))
					InitLimit();
			}
		}

		private int limit;
		public int Limit
		{
			get { return limit; }
			protected set { SetAndNotify(ref limit, value); }
		}

		public ObservableCollection<WishItemDataModel> Tracks { get; private set; }

		public WishItemDataModel ParentWishItem { get; private set; }

		private int filesCount;
		/// <summary>
		/// Files got for this wish in the current fulfilment.
		/// </summary>
		public int FilesCount
		{
			get { return filesCount; }
			set { SetAndNotify(ref filesCount, value); }
		}

		private int ownFilesCount;
		/// <summary>
		/// Files of this wish already in the own music collection.
		/// </summary>
		public int OwnFilesCount
		{
			get { return ownFilesCount; }
			set { SetAndNotify(ref ownFilesCount, value, "OwnFilesCount", "LocallyAvailableCount"); }
		}

		public int LocallyAvailableCount
		{
			get { return ownFilesCount; }
		}

		public bool IsFulfilled
		{
			get { return GetFulfilledState(); }
		}

		public void AddWishItemChild(WishItemDataModel child)
		{
			child.ParentWishItem = this;
			child.InitLimit();
			Tracks.Add(child);
			onStateChanged();
		}

		public void RemoveChildren()
		{
			foreach (WishItemDataModel child in Tracks)
				child.ParentWishItem = null;
			Tracks.Clear();
			onStateChanged();
		}

		/// <summary>
		/// The configured count when the limit is switched on, otherwise NoLimit.
		/// </summary>
		protected int GetLimit(bool hasLimit, int count)
		{
			return hasLimit ? count : NoLimit;
		}

		protected string createValidUid()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Names reduced to lower-case letters and digits, so that spelling variants of
		/// punctuation, spaces and case compare equal.
		/// </summary>
		public string getFuzzyArtist() { return fuzzy(Artist); }
		public string getFuzzyTitle() { return fuzzy(Title); }
		public string getFuzzyAlbum() { return fuzzy(Album); }

		static string fuzzy(string name)
		{
			return new string((name ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
		}

		protected void onCoverPathReceived(string path)
		{
			CoverPath = path;
		}

		protected void onPrimaryPictureDownloaded(BitmapImage image)
		{
			PrimaryPicture = image;
		}

		/// <summary>
		/// Applies this client's state of the wish as the server reports it.
		/// </summary>
		protected void updateWishItemState(string clientState, jData.wishlist.FulfillmentState fulfillmentState)
		{
			ClientState = clientState;
			if (fulfillmentState != null)
			{
				FilesCount = fulfillmentState.numFulfilledInJob;
				OwnFilesCount = fulfillmentState.numFulfilledBecauseLocallyAvailable;
			}
			onStateChanged();
		}

		public void incrementFilesCount()
		{
			FilesCount++;
			onStateChanged();
		}

		void onStateChanged()
		{
			updateFulfilledTracksCount();
			Notify("IsFulfilled");
			if (ParentWishItem != null)
			{
				ParentWishItem.onChildWasUpdated();
				ParentWishItem.onStateChanged();
			}
		}

		/// <summary>
		/// A recording for this wish started or ended; the parent wish follows its children.
		/// </summary>
		internal void onTrackDownloadChanged(string trackArtist, string trackTitle, bool started)
		{
			lock (allDownloadingTracks)
			{
				Track track = allDownloadingTracks.Keys.FirstOrDefault(t => t.artist == trackArtist && t.title == trackTitle);
				if (started)
				{
					if (track == null)
						allDownloadingTracks.Add(new Track { artist = trackArtist, title = trackTitle }, 1);
					else
						allDownloadingTracks[track]++;
				}
				else if (track != null && --allDownloadingTracks[track] <= 0)
				{
					allDownloadingTracks.Remove(track);
				}
			}
			updateDownloadingTracksTitles();
			if (ParentWishItem != null)
				ParentWishItem.onTrackDownloadChanged(trackArtist, trackTitle, started);
		}

		/// <summary>
		/// The server sent a new state of this wish.
		/// </summary>
		public virtual void updateWishItem(object obj)
		{
		}

		public virtual void onChildWasUpdated()
		{
		}

		/// <summary>
		/// Starts a new fulfilment: counts and running recordings are cleared and the limit is
		/// read again from the configuration.
		/// </summary>
		internal virtual void Reset()
		{
			lock (allDownloadingTracks)
				allDownloadingTracks.Clear();
			FilesCount = 0;
			foreach (WishItemDataModel child in Tracks)
				child.Reset();
			InitLimit();
			updateDownloadingTracksTitles();
			onStateChanged();
		}

		protected virtual void updateFulfilledTracksCount()
		{
		}

		public virtual void addAllArtistsTo(HashSet<string> allArtists)
		{
			if (!string.IsNullOrEmpty(artist))
				allArtists.Add(artist);
		}

		/// <summary>
		/// Fulfilled once the files got (with the own files when they count) reach the limit; a
		/// wish without a limit is never fulfilled.
		/// </summary>
		protected virtual bool GetFulfilledState()
		{
			int count = FilesCount + (includeOwnFiles ? OwnFilesCount : 0);
			return Limit != NoLimit && count >= Limit;
		}

		protected virtual void InitLimit()
		{
			Limit = NoLimit;
		}

		protected virtual void updateDownloadingTracksTitles()
		{
		}

		/// <summary>
		/// A result track is handed on as a track wish.
		/// </summary>
		public override BaseWish convert2BaseWish()
		{
			return new TrackWish(WishUID, Artist, Title);
		}

		public override bool isChildItem()
		{
			return ParentWishItem != null;
		}

		public override string ToString()
		{
			return WishesListBoxDisplayName + " (" + WishUID + ")";
		}
	}
}
