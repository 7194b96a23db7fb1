using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ManagedInterfaces;
using BelsaTra.Utils;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Owns the synchronized collections the program reads (playlists, their entries, the last
	/// playlist; kept under the user's application data) and hands them the logged-in account; each
	/// account change is followed by a sync of every collection.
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
			foreach (ISyncCollection collection in collections)
			{
				collection.Init();
			}
		}

		/// <summary>
		/// Every collection switches to the account at once; the syncs run on a background thread.
		/// </summary>
		public void onAccountChanged(ITormeraLoginAccount account, bool keepSyncData)
		{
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
