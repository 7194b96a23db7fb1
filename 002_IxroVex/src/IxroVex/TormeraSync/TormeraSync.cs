using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ManagedInterfaces;
using BelsaTra.Utils;
using IxroVex.TormeraEvents;
using jData.events;
using jData.events.Sync;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Owns the synchronized collections (one per eCollection the program keeps: playlists, their
	/// entries, the last playlist, pinned categories, naming rules, recently used stations and
	/// podcasts; kept under the user's application data) and hands them the logged-in account; each
	/// account change is followed by a sync of every collection, and a collection the server says
	/// changed ("userdata" ChangedCollection event) is synchronized again.
	/// </summary>
	public class TormeraSync
	{
		public delegate void AuthenticationFailedDelegate();

		private static readonly object instanceLock = new object();
		private static TormeraSync instance;

		private readonly List<ISyncCollection> collections = new List<ISyncCollection>();

		/// <summary>
		/// Tells the user when the storage server refuses the account or its certificate (set by the kernel).
		/// </summary>
		public static ITormeraSyncUiService UiService { get; set; }

		public ISyncCollection<PlaylistDescription> Playlists { get; private set; }
		public ISyncCollection<PlaylistEntry> PlaylistEntries { get; private set; }
		public ISyncCollection<LastPlaylistEntry> LastPlaylistEntries { get; private set; }
		public ISyncCollection<PinnedCategory> PinnedRadio { get; private set; }
		public ISyncCollection<PinnedCategory> PinnedPodcasts { get; private set; }
		public ISyncCollection<NamingRule> NamingRules { get; private set; }
		public ISyncCollection<LRUStation> LRUStations { get; private set; }
		public ISyncCollection<LRUPodcast> LRUPodcasts { get; private set; }

		private MessageEventDelegate collectionChangedDelegate;

		public static TormeraSync Instance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new TormeraSync(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelsaTra", "TormeraSync"));
				}
				return instance;
			}
		}

		/// <summary>
		/// The uuid marks this client's uploads, so the events of a change do not come back to it as
		/// someone else's.
		/// </summary>
		private TormeraSync(string storagePath)
		{
			string uuid = Guid.NewGuid().ToString();
			AuthenticationFailedDelegate authenticationFailed = OnAuthenticationFailed;
			CertificationValidationFailedDelegate certificationFailed = OnCertificationValidationFailed;
			Playlists = new PlaylistsCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			PlaylistEntries = new PlaylistEntryCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			LastPlaylistEntries = new LastPlaylistEntryCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			collections.Add(Playlists);
			collections.Add(PlaylistEntries);
			collections.Add(LastPlaylistEntries);
			PinnedRadio = new PinnedRadioCategoryCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			PinnedPodcasts = new PinnedPodcastCategoryCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			NamingRules = new NamingRulesCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			LRUStations = new LRUStationCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			LRUPodcasts = new LRUPodcastCollection(null, storagePath, uuid, authenticationFailed, certificationFailed);
			collections.AddRange(new ISyncCollection[] { PinnedRadio, PinnedPodcasts, NamingRules, LRUStations, LRUPodcasts });
			foreach (ISyncCollection collection in collections)
			{
				collection.Init();
			}
		}

		/// <summary>
		/// Every collection switches to the account at once; the syncs run on a background thread.
		/// From the first call on, the server's change events of the collections are heard.
		/// </summary>
		public void onAccountChanged(ITormeraLoginAccount account, bool keepSyncData)
		{
			if (collectionChangedDelegate == null && TormeraEventsFacade.Instance != null)
			{
				collectionChangedDelegate = OnCollectionChanged;
				TormeraEventsFacade.Instance.AddMessageListener("userdata", null, collectionChangedDelegate);
			}
			foreach (ISyncCollection collection in collections)
			{
				collection.OnLoginStateChange(account, keepSyncData);
			}
			new Thread(() =>
			{
				foreach (ISyncCollection collection in collections)
				{
					collection.OnLoginDone();
				}
			}) { IsBackground = true, Name = "TormeraSync" }.Start();
		}

		/// <summary>
		/// Another device changed the collection: it is synchronized off the events thread.
		/// </summary>
		private void OnCollectionChanged(TormeraAPIEventBase tormeraEvent)
		{
			ChangedCollection changed = tormeraEvent as ChangedCollection;
			foreach (ISyncCollection collection in collections)
			{
				if (changed != null && collection.getCollectionType().ToString() == changed.collection)
				{
					ThreadPool.QueueUserWorkItem(state => collection.Synchronize());
				}
			}
		}

		private void OnAuthenticationFailed()
		{
			Logger.Instance().WriteLog(LogLevels.logWarn, "TormeraSync: the storage server refused the account");
			UiService?.onAuthenticationFailed();
		}

		private void OnCertificationValidationFailed()
		{
			Logger.Instance().WriteLog(LogLevels.logError, "TormeraSync: the storage server's certificate is not valid");
			UiService?.onCertificationValidationFailed();
		}
	}
}
