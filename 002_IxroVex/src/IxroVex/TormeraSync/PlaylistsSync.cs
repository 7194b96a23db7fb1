/*
 * Syncs user playlists as two linked collections: PlaylistsCollection holds the list descriptions
 * and PlaylistEntryCollection holds their tracks, grouped by the owning list's UUID.
 * PlaylistsSynchronizer is the UI-facing API: it creates, renames and deletes lists by updating
 * both collections in order, and passes track edits to the entry collection. After Initialize,
 * changes in either collection trigger a refresh on the UI dispatcher, and a finished entry merge
 * is reported as an account change.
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
	/// playlist entry Metadata und Collection
	internal class PlaylistEntryCollection : SyncCollection<PlaylistEntry>
	{
		public PlaylistEntryCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback) :
			base(eCollection.playlistentries, new PlaylistEntryMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}
	}

	internal class PlaylistEntryMetadata: PayloadMetadata<PlaylistEntry>
	{
		protected override string _GenerateId(PlaylistEntry playlistEntry)
		{
			// A new GUID per call; the entry keeps it once SetUUID stores it.
			return Guid.NewGuid().ToString();
		}

		protected override bool _IsDeleted(PlaylistEntry playlistEntry)
		{
			return playlistEntry.IsDeleted();
		}

		protected override void _SetDeleted(PlaylistEntry playlistEntry)
		{
			playlistEntry.SetDeleted();
		}

		protected override string _GroupByProperty(PlaylistEntry playlistEntry)
		{
			// Grouping by PlaylistId is what lets ItemsFromList(uuid) return only the tracks of
			// one list.
			return playlistEntry.PlaylistId;
		}

		protected override PropertyInfo _GroupByPropertyInfo(PlaylistEntry playlistEntry)
		{
			return null;
		}

		protected override void _SetSyncId(PlaylistEntry playlistEntry, string id)
		{
			playlistEntry.SetUUID(id);
		}
	}

	/// playlist Metadata und Collection
	internal class PlaylistsCollection: SyncCollection<PlaylistDescription>
	{
		/// <summary>
		/// Descriptions are not grouped, so the empty key returns all lists.
		/// </summary>
		public PlaylistsCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback) :
			base(eCollection.playlists, new PlaylistsMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}
	}

	internal class PlaylistsMetadata: PayloadMetadata<PlaylistDescription>
	{
		protected override string _GenerateId(PlaylistDescription playlist)
		{
			return Guid.NewGuid().ToString();
		}

		protected override bool _IsDeleted(PlaylistDescription playlist)
		{
			return playlist.IsDeleted();
		}

		protected override void _SetDeleted(PlaylistDescription playlist)
		{
			playlist.SetDeleted();
		}

		protected override string _GroupByProperty(PlaylistDescription playlist)
		{
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(PlaylistDescription playlist)
		{
			return null;
		}

		protected override void _SetSyncId(PlaylistDescription playlist, string id)
		{
			playlist.SetUUID(id);
		}
	}

	public class PlaylistsSynchronizer: GenericSync.ISyncCollectionListener
	{
		/// <summary>
		/// Null until Initialize runs.
		/// </summary>
		private IPlaylistSynchronizerNotifier PlaylistSynchronizerNotifier;

		/// <summary>
		/// Must be called before either collection changes, since the refresh and merge callbacks
		/// use the notifier.
		/// </summary>
		public void Initialize(IPlaylistSynchronizerNotifier notifier)
		{
			using (new ScopedTraceNET("PlaylistsSynchronizer.Initialize"))
			{
				PlaylistSynchronizerNotifier = notifier;

				// The playlists merge callback does nothing; only the entries merge notifies the
				// UI.
				TormeraSync.Instance().Playlists.SetMergeCollectionFinishedDelegate(MergePlaylistsFinished);
				TormeraSync.Instance().PlaylistEntries.SetMergeCollectionFinishedDelegate(MergePlaylistEntriesFinished);
				TormeraSync.Instance().Playlists.AddListener(this);
				TormeraSync.Instance().PlaylistEntries.AddListener(this);
			}
		}

		/// <summary>
		/// Fires for changes in either collection; the refresh is queued on the UI dispatcher.
		/// </summary>
		public void ItemListModified(ISyncCollection modifiedSyncCollection)
		{
			UIDispatcher.BeginInvoke(() =>
					{
						RefreshPlaylists();
					});
		}

		#region Notifications
		private void RefreshPlaylists()
		{
			PlaylistSynchronizerNotifier.playlistSynchronizerRefresh();
		}

		private void MergePlaylistsFinished()
		{
		}

		private void MergePlaylistEntriesFinished()
		{
			PlaylistSynchronizerNotifier.playlistSynchronizerAccountChanged();
		}
		#endregion

		#region Playlist Sync functions
		/// <summary>
		/// The UUID is read after Playlists.Add, and every entry's PlaylistId is set before
		/// PlaylistEntries.Add, so the new tracks land in the new list's group. Returns that UUID.
		/// </summary>
		public string AddNew(string newName, List<PlaylistEntry> trackList)
		{
			PlaylistDescription playlistDescription = new PlaylistDescription();
			playlistDescription.Name = newName;
			TormeraSync.Instance().Playlists.Add(playlistDescription);

			string listId = playlistDescription.GetUUID();
			foreach (PlaylistEntry entry in trackList)
			{
				entry.PlaylistId = listId;
			}

			TormeraSync.Instance().PlaylistEntries.Add(trackList);
			return listId;
		}

		/// <summary>
		/// Linear search over all lists; it stops at the first match and does nothing if no list
		/// has the uuid.
		/// </summary>
		public void Rename(string uuid, string newName)
		{
			foreach (PlaylistDescription description in TormeraSync.Instance().Playlists.ItemsFromList(string.Empty))
			{
				if (description.GetUUID() == uuid)
				{
					description.Name = newName;
					TormeraSync.Instance().Playlists.Modified(description);
					break;
				}
			}
		}

		/// <summary>
		/// Removes the description first and then every entry grouped under its uuid, so no tracks
		/// remain for a deleted list; an unknown uuid changes nothing.
		/// </summary>
		public void Delete(string uuid)
		{
			foreach (PlaylistDescription description in TormeraSync.Instance().Playlists.ItemsFromList(string.Empty))
			{
				if (description.GetUUID() == uuid)
				{
					TormeraSync.Instance().Playlists.Remove(description);
					IEnumerable<PlaylistEntry> trackList = TormeraSync.Instance().PlaylistEntries.ItemsFromList(uuid);
					TormeraSync.Instance().PlaylistEntries.Remove(trackList);
					break;
				}
			}
		}

		/// <summary>
		/// Refreshes content of local playlists
		/// </summary>
		public IEnumerable<PlaylistDescription> Refresh()
		{
			return TormeraSync.Instance().Playlists.ItemsFromList(string.Empty);
		}

		/// <summary>
		/// Counts by walking the enumeration, as ItemsFromList gives no count.
		/// </summary>
		public int CountLists()
		{
			int count = 0;
			foreach (PlaylistDescription list in TormeraSync.Instance().Playlists.ItemsFromList(string.Empty))
			{
				count++;
			}
			return count;
		}

		public IEnumerable<PlaylistEntry> GetTrackList(string uuid)
		{
			// Returns the tracks whose PlaylistId equals uuid.
			return TormeraSync.Instance().PlaylistEntries.ItemsFromList(uuid);
		}

		/// <summary>
		/// Insert new entries to a list with uuid
		/// </summary>
		/// <param name="trackList">tracklist to add</param>
		/// <param name="position">position until we shall insert</param>
		public void InsertTracks(IEnumerable<PlaylistEntry> trackList, int position)
		{
			// Each entry's PlaylistId must already name the target list, since only the tracks and
			// position are passed.
			TormeraSync.Instance().PlaylistEntries.Insert(trackList, position);
		}

		/// <summary>
		/// Add new entries to a list with uuid
		/// </summary>
		/// <param name="trackList">tracklist to add</param>
		public void AppendTracks(IEnumerable<PlaylistEntry> trackList)
		{
			// Entries go to whichever list their PlaylistId names.
			TormeraSync.Instance().PlaylistEntries.Add(trackList);
		}

		/// <summary>
		/// Remove entries from list with uuid
		/// </summary>
		/// <param name="trackList">tracklist to remove</param>
		public void RemoveTracks(IEnumerable<PlaylistEntry> trackList)
		{
			TormeraSync.Instance().PlaylistEntries.Remove(trackList);
		}

		/// <summary>
		/// changes ids of a playlist entry.
		/// </summary>
		/// <param name="trackList"></param>
		public void SaveModifiedTracks(IEnumerable<PlaylistEntry> trackList)
		{
			// Marks the given entries as changed so they are uploaded again.
			TormeraSync.Instance().PlaylistEntries.Modified(trackList);
		}
		#endregion
	}
}
