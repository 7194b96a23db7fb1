/*
 * Keeps the last played playlist in step with the sync server and tells the UI when it changes.
 * LastPlaylistEntryCollection stores the entries under fresh GUID ids, and
 * LastPlaylistSynchronizer forwards add, remove and modify calls to the shared collection from
 * TormeraSync.Instance(). After Initialize registers it, list changes are marshalled to the UI
 * dispatcher as a refresh, and a finished merge is reported as an account change.
 */
using fastJSON;
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using BelsaTra.Utils;
using BelsaTra.BaseServices.DebugUtils;

namespace IxroVex.TormeraSync
{
	/// last playlist entry Metadata und Collection
	internal class LastPlaylistEntryCollection : SyncCollection<LastPlaylistEntry>
	{
		/// <summary>
		/// Entries count as equal when creation time, path and deleted mark all match; fullData is
		/// passed as false.
		/// </summary>
		public LastPlaylistEntryCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback) :
			base(eCollection.lastplaylistentries, new LastPlaylistEntryMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*fullData*/ false, 
			new PayloadComparer<LastPlaylistEntry>((entry1, entry2) => entry1.CreationTime == entry2.CreationTime && entry1.Path == entry2.Path && entry1.Deleted == entry2.Deleted))
		{
		}
	}

	internal class LastPlaylistEntryMetadata : PayloadMetadata<LastPlaylistEntry>
	{
		/// <summary>
		/// A new GUID on every call, so the id is not derived from the entry; once SetUUID has
		/// stored it the entry keeps it.
		/// </summary>
		protected override string _GenerateId(LastPlaylistEntry playlistEntry)
		{
			return Guid.NewGuid().ToString();
		}

		protected override bool _IsDeleted(LastPlaylistEntry playlistEntry)
		{
			// Deletion is a flag on the entry, so removed entries stay in the collection marked
			// deleted rather than disappearing at once.
			return playlistEntry.IsDeleted();
		}

		protected override void _SetDeleted(LastPlaylistEntry playlistEntry)
		{
			playlistEntry.SetDeleted();
		}

		protected override string _GroupByProperty(LastPlaylistEntry playlistEntry)
		{
			// Every entry shares the empty group, which is why Refresh asks for the empty key.
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(LastPlaylistEntry playlistEntry)
		{
			return null;
		}

		protected override void _SetSyncId(LastPlaylistEntry playlistEntry, string id)
		{
			// Stores the collection's id on the entry so later Modified and Remove calls refer to
			// the same record.
			playlistEntry.SetUUID(id);
		}
	}

	public class LastPlaylistSynchronizer: GenericSync.ISyncCollectionListener
	{
		/// <summary>
		/// Null until Initialize runs; a refresh or merge callback before then would dereference
		/// null.
		/// </summary>
		private ILastPlaylistSynchronizerNotifier LastPlaylistSynchronizerNotifier;

		/// <summary>
		/// Must run once before any collection change, since it installs the merge delegate and
		/// registers this object as listener.
		/// </summary>
		public void Initialize(ILastPlaylistSynchronizerNotifier notifier)
		{
			using (new ScopedTraceNET("LastPlaylistSynchronizer.Initialize"))
			{
				LastPlaylistSynchronizerNotifier = notifier;

				TormeraSync.Instance().LastPlaylistEntries.SetMergeCollectionFinishedDelegate(MergeLastPlaylistFinished);
				TormeraSync.Instance().LastPlaylistEntries.AddListener(this);
			}
		}

		public void ItemListModified(ISyncCollection modifiedSyncCollection)
		{
			// Collection changes can arrive off the UI thread, so the notifier is called later on
			// the UI dispatcher.
			UIDispatcher.BeginInvoke(() =>
			{
				RefreshLastPlaylist();
			});
		}

		#region Notifications
		private void RefreshLastPlaylist()
		{
			LastPlaylistSynchronizerNotifier.lastplaylistSynchronizerRefresh();
		}

		/// <summary>
		/// Runs directly in the merge callback, not through the dispatcher.
		/// </summary>
		private void MergeLastPlaylistFinished()
		{
			LastPlaylistSynchronizerNotifier.lastplaylistSynchronizerAccountChanged();
		}
		#endregion

		#region LastPlaylist Sync functions
		/// <summary>
		/// Refreshes content of local playlists
		/// </summary>
		public IEnumerable<LastPlaylistEntry> Refresh()
		{
			// The empty key matches the empty group every entry has, so this returns the whole
			// last playlist.
			return TormeraSync.Instance().LastPlaylistEntries.ItemsFromList(string.Empty);
		}

		/// <summary>
		/// Add new entries to the last playlist
		/// </summary>
		/// <param name="trackList">tracklist to add</param>
		public void Add(List<LastPlaylistEntry> trackList)
		{
			TormeraSync.Instance().LastPlaylistEntries.Add(trackList);
		}

		/// <summary>
		/// Remove LastPlaylistEntries from the last playlist
		/// </summary>
		/// <param name="trackList">tracklist to remove</param>
		public void Remove(List<LastPlaylistEntry> trackList)
		{
			TormeraSync.Instance().LastPlaylistEntries.Remove(trackList);
		}

		/// <summary>
		/// changes ids of a playlist entry.
		/// </summary>
		/// <param name="trackList"></param>
		public void SaveModifiedTracks(IEnumerable<LastPlaylistEntry> trackList)
		{
			// Marks the given entries as changed so they are written again.
			TormeraSync.Instance().LastPlaylistEntries.Modified(trackList);
		}
		#endregion
	}
}
