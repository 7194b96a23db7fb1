using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using fastJSON;
using IxroVex.TormeraSync.Engine;
using IxroVex.TormeraSync.GenericSync;
using ManagedInterfaces;
using BelsaTra.Utils;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// A collection kept locally in a file under the storage path and synchronized with the cloud
	/// storage of the logged-in account: local changes are uploaded at once, remote changes merged in.
	/// Items are ordered by their sort index (highest first), lists by the metadata's group name.
	/// </summary>
	public abstract class SyncCollection<T> : ISyncCollection<T> where T : new()
	{
		/// <summary>A collection without full data downloads only this many of the newest records.</summary>
		private const int PartialItemsCount = 100;

		/// <summary>What the local file holds.</summary>
		private class LocalState
		{
			public double lastSync;
			public List<string> pending = new List<string>();
			public List<WeaveBasicObject> items = new List<WeaveBasicObject>();
		}

		private readonly eCollection collection;
		private readonly PayloadMetadata<T> metadata;
		private readonly string storageFile;
		private readonly string uuid;
		private readonly TormeraSync.AuthenticationFailedDelegate authenticationFailed;
		private readonly CertificationValidationFailedDelegate certificationFailed;
		private readonly bool fullData;
		private readonly PayloadComparer<T> comparer;
		private readonly object sync = new object();
		private readonly List<ISyncCollectionListener> listeners = new List<ISyncCollectionListener>();

		private List<WboSyncItem<T>> items = new List<WboSyncItem<T>>();
		/// <summary>Ids of the items changed locally and not yet uploaded.</summary>
		private HashSet<string> pending = new HashSet<string>();
		private double lastSync;
		private TormeraCloudComunicator communicator;
		private bool synchWasDone;
		private bool accountChanged;
		private MergeCollectionFinishedDelegate mergeFinished;
		private MergeCollectionKeepLocalDelegate<T> keepLocal;

		/// <summary>
		/// Account changes reach the collection through OnLoginStateChange (TormeraSync.onAccountChanged).
		/// </summary>
		protected SyncCollection(eCollection collection, PayloadMetadata<T> metadata, ITormeraLogin tormeraLogin, string storagePath, string uuid,
			TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback, PayloadComparer<T> comparer)
			: this(collection, metadata, tormeraLogin, storagePath, uuid, authenticationFailedCallback, certificationFailedCallback, true, comparer)
		{
		}

		protected SyncCollection(eCollection collection, PayloadMetadata<T> metadata, ITormeraLogin tormeraLogin, string storagePath, string uuid,
			TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback, bool fullData, PayloadComparer<T> comparer)
		{
			this.collection = collection;
			this.metadata = metadata;
			this.storageFile = Path.Combine(storagePath, collection + ".json");
			this.uuid = uuid;
			this.authenticationFailed = authenticationFailedCallback;
			this.certificationFailed = certificationFailedCallback;
			this.fullData = fullData;
			this.comparer = comparer;
		}

		/// <summary>
		/// Whether the item has to be uploaded: by default when it changed locally since the last upload.
		/// </summary>
		protected virtual bool IsModified(WboSyncItem<T> item)
		{
			return pending.Contains(item.SyncInfo.Id);
		}

		/// <summary>Reads the local file.</summary>
		public void Init()
		{
			lock (sync)
			{
				if (!File.Exists(storageFile))
				{
					return;
				}
				try
				{
					LocalState state = JSON.Instance.ToObject<LocalState>(File.ReadAllText(storageFile));
					lastSync = state.lastSync;
					pending = new HashSet<string>(state.pending);
					items = state.items.Select(ToItem).ToList();
				}
				catch (Exception e)
				{
					Logger.Instance().WriteLog(LogLevels.ERROR, "TormeraSync " + collection + ": local data not readable: " + e.Message);
				}
			}
		}

		public void AddListener(ISyncCollectionListener listener)
		{
			lock (listeners)
			{
				listeners.Add(listener);
			}
		}

		public void RemoveListener(ISyncCollectionListener listener)
		{
			lock (listeners)
			{
				listeners.Remove(listener);
			}
		}

		/// <summary>
		/// Talks to the new account's storage from now on. Kept data is uploaded to it on the next
		/// sync; otherwise the local data is dropped and the account's data downloaded.
		/// </summary>
		public void OnLoginStateChange(ITormeraLoginAccount loginInfo, bool keepSyncData)
		{
			lock (sync)
			{
				communicator = loginInfo == null ? null : new TormeraCloudComunicator(loginInfo, collection, uuid, authenticationFailed, certificationFailed, JSON.Instance.SerializeNullValues);
				lastSync = 0;
				synchWasDone = false;
				accountChanged = true;
				if (keepSyncData)
				{
					pending = new HashSet<string>(items.Select(i => i.SyncInfo.Id));
				}
				else
				{
					items = new List<WboSyncItem<T>>();
					pending = new HashSet<string>();
				}
				Save();
			}
		}

		public void OnLoginDone()
		{
			Synchronize();
		}

		/// <summary>
		/// Downloads and merges the remote changes, then uploads the local ones. Listeners hear of
		/// merged changes; the first sync after an account change calls the merge-finished delegate.
		/// </summary>
		public void Synchronize()
		{
			bool changed;
			MergeCollectionFinishedDelegate finished = null;
			lock (sync)
			{
				if (communicator == null)
				{
					return;
				}
				changed = Merge(fullData ? communicator.GetWBOList(lastSync) : communicator.GetLastModifiedItems(PartialItemsCount));
				bool uploaded = Upload();
				Save();
				if (uploaded)
				{
					synchWasDone = true;
					if (accountChanged)
					{
						accountChanged = false;
						finished = mergeFinished;
					}
				}
			}
			if (changed)
			{
				NotifyListeners();
			}
			if (finished != null)
			{
				finished();
			}
		}

		public eCollection getCollectionType()
		{
			return collection;
		}

		public bool SynchWasDone()
		{
			return synchWasDone;
		}

		public Dictionary<string, IEnumerable<T>> Items()
		{
			lock (sync)
			{
				return Live().GroupBy(p => metadata.GroupByProperty(p)).ToDictionary(g => g.Key, g => (IEnumerable<T>)g.ToList());
			}
		}

		public IEnumerable<T> ItemsFromList(string name)
		{
			lock (sync)
			{
				return Live().Where(p => metadata.GroupByProperty(p) == (name ?? string.Empty)).ToList();
			}
		}

		public IEnumerable<T> LastModifiedItems(int itemsCount)
		{
			lock (sync)
			{
				return items.Where(i => !metadata.IsDeleted(i.Payload)).OrderByDescending(i => i.SyncInfo.Modified).Take(itemsCount).Select(i => i.Payload).ToList();
			}
		}

		public void Add(IEnumerable<T> newItems)
		{
			Insert(newItems, int.MaxValue);
		}

		public void Add(T item)
		{
			Insert(new[] { item }, int.MaxValue);
		}

		public void Insert(T item, int index)
		{
			Insert(new[] { item }, index);
		}

		/// <summary>
		/// Inserts before the index-th item of the list the items belong to (past its end: at the
		/// end). An item whose id is already there replaces it.
		/// </summary>
		public void Insert(IEnumerable<T> newItems, int index)
		{
			lock (sync)
			{
				foreach (T payload in newItems.ToList())
				{
					string id = metadata.GenerateId(payload);
					metadata.SetSyncId(payload, id);
					items.RemoveAll(i => i.SyncInfo.Id == id);
					List<WboSyncItem<T>> group = Group(metadata.GroupByProperty(payload));
					int position = index >= group.Count ? (group.Count == 0 ? items.Count : items.IndexOf(group[group.Count - 1]) + 1) : items.IndexOf(group[Math.Max(index, 0)]);
					items.Insert(position, new WboSyncItem<T> { SyncInfo = new SyncInfo(id, Now(), 0), Payload = payload });
					pending.Add(id);
					if (index < int.MaxValue)
					{
						index++;
					}
				}
				Renumber();
				SaveAndUpload();
			}
		}

		/// <summary>
		/// A payload that can carry the deleted mark stays until the removal is uploaded; any other
		/// is dropped locally only.
		/// </summary>
		public void Remove(IEnumerable<T> removedItems)
		{
			lock (sync)
			{
				foreach (T payload in removedItems.ToList())
				{
					WboSyncItem<T> item = Find(payload);
					if (item == null)
					{
						continue;
					}
					metadata.SetDeleted(payload);
					if (metadata.IsDeleted(payload))
					{
						item.SyncInfo.Modified = Now();
						pending.Add(item.SyncInfo.Id);
					}
					else
					{
						items.Remove(item);
						pending.Remove(item.SyncInfo.Id);
					}
				}
				Renumber();
				SaveAndUpload();
			}
		}

		public void Remove(T item)
		{
			Remove(new[] { item });
		}

		public void Modified(T item)
		{
			Modified(new[] { item });
		}

		public void Modified(IEnumerable<T> modifiedItems)
		{
			lock (sync)
			{
				foreach (T payload in modifiedItems)
				{
					WboSyncItem<T> item = Find(payload);
					if (item != null)
					{
						item.SyncInfo.Modified = Now();
						pending.Add(item.SyncInfo.Id);
					}
				}
				SaveAndUpload();
			}
		}

		public void MoveItem(int originalIndex, int finalIndex, string listName)
		{
			lock (sync)
			{
				List<WboSyncItem<T>> group = Group(listName ?? string.Empty);
				if (originalIndex < 0 || originalIndex >= group.Count || finalIndex < 0 || finalIndex >= group.Count)
				{
					return;
				}
				WboSyncItem<T> moved = group[originalIndex];
				group.RemoveAt(originalIndex);
				group.Insert(finalIndex, moved);
				// The group's items take the group's places in the whole list in their new order.
				List<int> places = items.Select((item, place) => new { item, place }).Where(x => group.Contains(x.item)).Select(x => x.place).ToList();
				for (int i = 0; i < places.Count; i++)
				{
					items[places[i]] = group[i];
				}
				Renumber();
				SaveAndUpload();
			}
		}

		/// <summary>A list exists through its items, so there is nothing to store for an empty one.</summary>
		public void CreateList(string listName)
		{
		}

		public void DeleteList(string listName)
		{
			Remove(ItemsFromList(listName));
		}

		public void RenameList(string originalName, string newName)
		{
			lock (sync)
			{
				foreach (WboSyncItem<T> item in Group(originalName ?? string.Empty))
				{
					var property = metadata.GroupByPropertyInfo(item.Payload);
					if (property != null)
					{
						property.SetValue(item.Payload, newName, null);
						item.SyncInfo.Modified = Now();
						pending.Add(item.SyncInfo.Id);
					}
				}
				SaveAndUpload();
			}
		}

		public int CountItemsInList(string listName)
		{
			return ItemsFromList(listName).Count();
		}

		public void SetMergeCollectionFinishedDelegate(MergeCollectionFinishedDelegate deleg)
		{
			mergeFinished = deleg;
		}

		public void SetMergeCollectionKeepLocalDelegate(MergeCollectionKeepLocalDelegate<T> deleg)
		{
			keepLocal = deleg;
		}

		/// <summary>
		/// A remote record replaces the local item unless the local one was changed since the last
		/// upload and is newer (or the keep-local delegate keeps it); a remote record equal to the
		/// local item (by the comparer, else Equals) changes nothing. True when the list changed.
		/// </summary>
		private bool Merge(List<WeaveBasicObject> remote)
		{
			bool changed = false;
			foreach (WeaveBasicObject wbo in remote)
			{
				WboSyncItem<T> incoming;
				try
				{
					incoming = ToItem(wbo);
				}
				catch (Exception e)
				{
					Logger.Instance().WriteLog(LogLevels.ERROR, "TormeraSync " + collection + ": bad record " + wbo.id + ": " + e.Message);
					continue;
				}
				lastSync = Math.Max(lastSync, wbo.modified);
				WboSyncItem<T> local = items.FirstOrDefault(i => i.SyncInfo.Id == wbo.id);
				if (local == null)
				{
					if (!metadata.IsDeleted(incoming.Payload))
					{
						items.Add(incoming);
						changed = true;
					}
					continue;
				}
				if (pending.Contains(local.SyncInfo.Id))
				{
					bool keep = keepLocal != null ? keepLocal(local) : local.SyncInfo.Modified >= wbo.modified;
					if (keep)
					{
						continue;
					}
					pending.Remove(local.SyncInfo.Id);
				}
				else if (comparer != null ? comparer(incoming.Payload, local.Payload) : Equals(incoming.Payload, local.Payload))
				{
					local.SyncInfo.SortIndex = wbo.sortindex;
					continue;
				}
				if (metadata.IsDeleted(incoming.Payload))
				{
					items.Remove(local);
				}
				else
				{
					items[items.IndexOf(local)] = incoming;
				}
				changed = true;
			}
			if (remote.Count > 0)
			{
				items = items.OrderByDescending(i => i.SyncInfo.SortIndex).ToList();
			}
			return changed;
		}

		/// <summary>
		/// Sends the modified items in one request; deleted ones the server took are dropped. False
		/// when the request failed.
		/// </summary>
		private bool Upload()
		{
			List<WboSyncItem<T>> modified = items.Where(IsModified).ToList();
			if (modified.Count == 0)
			{
				return true;
			}
			TormeraCloudResponse response = communicator.UpdateWBO(modified.Select(i => WboSyncItemConverter<T>.ConvertBack(i, JSON.Instance.SerializeNullValues)).ToList());
			if (response.Error)
			{
				return false;
			}
			double modifiedTime = response.Modified;
			foreach (string id in response.Success)
			{
				pending.Remove(id);
				WboSyncItem<T> item = modified.FirstOrDefault(i => i.SyncInfo.Id == id);
				if (item == null)
				{
					continue;
				}
				if (!double.IsNaN(modifiedTime))
				{
					item.SyncInfo.Modified = modifiedTime;
				}
				if (metadata.IsDeleted(item.Payload))
				{
					items.Remove(item);
				}
			}
			if (!double.IsNaN(modifiedTime))
			{
				lastSync = Math.Max(lastSync, modifiedTime);
			}
			return true;
		}

		private void NotifyListeners()
		{
			List<ISyncCollectionListener> current;
			lock (listeners)
			{
				current = listeners.ToList();
			}
			foreach (ISyncCollectionListener listener in current)
			{
				listener.ItemListModified(this);
			}
		}

		/// <summary>
		/// Keeps a local change and uploads it on a background thread (not while no account is set).
		/// </summary>
		private void SaveAndUpload()
		{
			Save();
			ThreadPool.QueueUserWorkItem(state => Synchronize());
		}

		private void Save()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(storageFile));
				LocalState state = new LocalState { lastSync = lastSync, pending = pending.ToList(), items = items.Select(i => WboSyncItemConverter<T>.ConvertBack(i, true)).ToList() };
				File.WriteAllText(storageFile, JSON.Instance.ToJSON(state, false));
			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.ERROR, "TormeraSync " + collection + ": local data not written: " + e.Message);
			}
		}

		private WboSyncItem<T> ToItem(WeaveBasicObject wbo)
		{
			WboSyncItem<T> item = WboSyncItemConverter<T>.Convert(wbo);
			metadata.SetSyncId(item.Payload, wbo.id);
			return item;
		}

		private IEnumerable<T> Live()
		{
			return items.Select(i => i.Payload).Where(p => !metadata.IsDeleted(p));
		}

		private List<WboSyncItem<T>> Group(string name)
		{
			return items.Where(i => !metadata.IsDeleted(i.Payload) && metadata.GroupByProperty(i.Payload) == name).ToList();
		}

		private WboSyncItem<T> Find(T payload)
		{
			return items.FirstOrDefault(i => ReferenceEquals(i.Payload, payload)) ?? items.FirstOrDefault(i => Equals(i.Payload, payload));
		}

		/// <summary>
		/// The sort index falls from the first item of each list to its last, so a download sorted
		/// by index keeps the order; items whose index changes are uploaded again.
		/// </summary>
		private void Renumber()
		{
			foreach (var group in items.Where(i => !metadata.IsDeleted(i.Payload)).GroupBy(i => metadata.GroupByProperty(i.Payload)))
			{
				List<WboSyncItem<T>> list = group.ToList();
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].SyncInfo.SortIndex != list.Count - i)
					{
						list[i].SyncInfo.SortIndex = list.Count - i;
						pending.Add(list[i].SyncInfo.Id);
					}
				}
			}
		}

		private static double Now()
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}
}
