/*
 * Contracts for synchronized collections: a non-generic base for lifecycle and login events, a
 * generic version that adds item and named-list operations, delegates for merge callbacks and
 * payload comparison, and enums for notification mode and collection kind. Listeners receive the
 * non-generic base, so one listener can watch collections of any payload type.
 */
using System.Collections.Generic;
using IxroVex.TormeraSync.GenericSync;
using ManagedInterfaces;

namespace IxroVex.TormeraSync
{
    public delegate void CertificationValidationFailedDelegate();

    public delegate void MergeCollectionFinishedDelegate();

    /// <summary>
    /// Given a local item wrapped in WboSyncItem, returns a bool decision; it is installed through
    /// SetMergeCollectionKeepLocalDelegate.
    /// </summary>
    public delegate bool MergeCollectionKeepLocalDelegate<T>(WboSyncItem<T> wboLocalItem);

    public delegate bool PayloadComparer<T>(T lhs, T rhs);

    public interface ISyncCollection
    {
        void Init();
        void AddListener(ISyncCollectionListener listener);
        void RemoveListener(ISyncCollectionListener listener);
        void OnLoginStateChange(ITormeraLoginAccount loginInfo, bool keepSyncData);
        void OnLoginDone();
        void Synchronize();
        eCollection getCollectionType();
        bool SynchWasDone();
    }

    /// <summary>
    /// The new() constraint requires every payload type to have a public parameterless constructor,
    /// so an implementation can create payloads with new TPayload().
    /// </summary>
    public interface ISyncCollection<TPayload> : ISyncCollection where TPayload : new()
    {
        Dictionary<string, IEnumerable<TPayload>> Items();
        IEnumerable<TPayload> ItemsFromList(string name);
        IEnumerable<TPayload> LastModifiedItems(int itemsCount);
        void Add(IEnumerable<TPayload> items);
        void Add(TPayload item);
        void Insert(IEnumerable<TPayload> items, int index);
        void Insert(TPayload item, int index);
        void Remove(IEnumerable<TPayload> items);
        void Remove(TPayload item);
        void Modified(TPayload item);
        void Modified(IEnumerable<TPayload> items);
        void MoveItem(int originalIndex, int finalIndex, string listName);
        void CreateList(string listName);
        void DeleteList(string listName);
        void RenameList(string originalName, string newName);
        int CountItemsInList(string listName);
        void SetMergeCollectionFinishedDelegate(MergeCollectionFinishedDelegate deleg);
        void SetMergeCollectionKeepLocalDelegate(MergeCollectionKeepLocalDelegate<TPayload> deleg);
    }

    public enum NotifySyncListener
    {
        DisableNotification,
        EnableNotification,
        ForceNotification
    }

    /// <summary>
    /// Values are implicit, from favourites = 0 to lastplaylistentries = 11; getCollectionType
    /// returns one of them.
    /// </summary>
    public enum eCollection
    {
        favourites,
        pinnedradio,
        pinnedpodcasts,
        podcasts,
        lrustations,
        lrupodcasts,
        anywhere,
        playlists,
        playlistentries,
        namingrules,
        devices,
        lastplaylistentries
    }
}
