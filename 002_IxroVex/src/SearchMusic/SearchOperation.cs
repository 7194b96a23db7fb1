using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;
using IxroVex.TormeraServerAPI;
using jData;
using jData.broadcast.radio;
using jData.events;
using jData.events.List;
using jData.media;
using Wishlist;

namespace SearchMusic
{
    /// <summary>
    /// One run of a music search: sends the request, turns the reply and the result events of the
    /// search resource into the groups of the results list (a group row followed by its results)
    /// and keeps the list up to date until it is cancelled or destroyed. The list is changed on
    /// the UI thread only.
    /// </summary>
    internal sealed class SearchOperation
    {
        private readonly string resourceId;
        private readonly string logId;
        private readonly SearchResultsDataModel dataModel;
        private readonly SearchProposalItem proposal;
        private readonly Action<IWishableItem> actionUpdateWishedState;
        private readonly Action onTopHitsAdded;

        /// <summary>
        /// Every item shown, by its item id, with the id of the item it follows.
        /// </summary>
        private readonly Dictionary<int, CacheGroupItem> itemsById = new Dictionary<int, CacheGroupItem>();
        /// <summary>
        /// Results that came before their group (events may overtake the reply); added with it.
        /// </summary>
        private readonly List<ListItem> resultsWithoutGroup = new List<ListItem>();
        private int totalResultsCount;
        private volatile bool isCanceled;
        private volatile bool isDestroyed;

        public bool BestOnly { get; set; }
        public bool ShowTrackNumbersForTracks { get; set; }
        public bool IsAlbumSelectedOnLeftSide { get; set; }

        /// <summary>
        /// The previous operation of the same resource is destroyed: its late replies and events
        /// must not reach the list this one fills.
        /// </summary>
        public SearchOperation(string resourceId, SearchResultsDataModel dataModel, SearchMusicBusinessLogic businessLogic, SearchProposalItem proposal,
            Action<IWishableItem> actionUpdateWishedState, Action onTopHitsAdded, SearchOperation previousSearchOperation)
        {
            this.resourceId = resourceId;
            this.logId = dataModel.SearchLogId;
            this.dataModel = dataModel;
            this.proposal = proposal;
            this.actionUpdateWishedState = actionUpdateWishedState;
            this.onTopHitsAdded = onTopHitsAdded;
            if (previousSearchOperation != null)
            {
                previousSearchOperation.DestroySearch();
            }
        }

        public void StartSearchWorkerAsync(SearchResultsAPI call)
        {
            runWorker(call, response =>
            {
                TrackResultSet tracks = response as TrackResultSet;
                return tracks == null || tracks.data == null ? null : tracks.data.Cast<ListItem>().ToList();
            });
        }

        public void StartSearchRadiostationHistory_WorkerAsync(RadioAPI call)
        {
            runWorker(call, response =>
            {
                SimpleListView history = response as SimpleListView;
                return history == null || history.data == null ? null : history.data;
            });
        }

        /// <summary>
        /// Runs the request on a worker; the items of the reply are added on the UI thread.
        /// </summary>
        private void runWorker(TormeraServerBaseAPI call, Func<object, List<ListItem>> itemsOfResponse)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                List<ListItem> items = itemsOfResponse(call.Request());
                UIDispatcher.BeginInvoke(() => onSearchReply(items, call.Error));
            };
            worker.RunWorkerAsync();
        }

        private void onSearchReply(List<ListItem> items, TormeraServerBaseAPI.RequestError error)
        {
            if (isCanceled || isDestroyed)
            {
                return;
            }
            if (items == null)
            {
                Logger.Instance().WriteLog(LogLevels.warning, logId + " search failed: " + (error != null ? error.Description : "no results"));
            }
            else
            {
                addItems(items, null);
            }
            dataModel.SetGuiSearchRunning(false, logId);
        }

        /// <summary>
        /// Called on the events thread for every event of the search resource.
        /// </summary>
        public void HandleSearchEvent(TormeraAPIEventBase searchEvent)
        {
            if (isDestroyed || !string.Equals(searchEvent.resource, resourceId))
            {
                return;
            }
            UIDispatcher.BeginInvoke(() =>
            {
                if (isCanceled || isDestroyed)
                {
                    return;
                }
                if (searchEvent is InsertItems)
                {
                    dataModel.SetBackgroundSearchRunning(true, logId);
                    addItems((searchEvent as InsertItems).data, (searchEvent as InsertItems).predecessorItemID);
                }
                else if (searchEvent is ReplaceItems)
                {
                    List<ListItem> items = (searchEvent as ReplaceItems).data;
                    // A replaced item keeps its place: the new one follows the old one's predecessor.
                    foreach (ListItem item in items)
                    {
                        CacheGroupItem old;
                        int? predecessorId = itemsById.TryGetValue(item.itemID, out old) ? old.predecessorID : null;
                        removeItem(item.itemID);
                        addItems(new List<ListItem> { item }, predecessorId);
                    }
                }
                else if (searchEvent is DeleteItems)
                {
                    (searchEvent as DeleteItems).itemIDList.ForEach(removeItem);
                    updateCounts();
                }
                else if (searchEvent is RefreshList)
                {
                    itemsById.Clear();
                    resultsWithoutGroup.Clear();
                    totalResultsCount = 0;
                    dataModel.clearSearchDataModel(false);
                }
                else if (searchEvent is ResourceTerminated)
                {
                    dataModel.SetBackgroundSearchRunning(false, logId);
                }
            });
        }

        /// <summary>
        /// Adds groups and results; a result goes into its group (by groupID) and is shown below
        /// it, all of them or, with BestOnly, the first with a "show all" row; a result whose group
        /// has not come yet waits for it. The first group added fires the top-hits callback.
        /// </summary>
        private void addItems(List<ListItem> items, int? predecessorId)
        {
            bool groupAdded = false;
            foreach (ListItem item in items)
            {
                SearchMusicGroupBase group = createGroup(item);
                if (group != null)
                {
                    insertGroup(predecessorId, group);
                    predecessorId = item.itemID;
                    groupAdded = true;
                    reportWishedState(group as IWishableItem);
                    if (group.ListItemData is Artist)
                    {
                        dataModel.setFirstArtistCoverUrl((group.ListItemData as Artist).coverUrl);
                    }
                    continue;
                }
                if (item is TrackHistoryListItem)
                {
                    dataModel.TracksAndSearchResults.Add(new RadioHistorySearchItem(item as TrackHistoryListItem, ++totalResultsCount));
                    continue;
                }
                CacheGroupItem groupItem;
                if (!itemsById.TryGetValue(item.groupID, out groupItem) || groupItem.GetGroup() == null)
                {
                    resultsWithoutGroup.Add(item);
                    continue;
                }
                group = groupItem.GetGroup();
                SearchResultData result = item is LocalTrack ? new SearchResultData(item as LocalTrack, group)
                    : item is TrackSearchResult ? new SearchResultData(item as TrackSearchResult, group, null, false, BestOnly) : null;
                if (result == null)
                {
                    continue;
                }
                group.SearchResults.Add(result);
                totalResultsCount++;
                reportWishedState(result);
                if (!BestOnly || group.SearchResults.Count == 1)
                {
                    dataModel.TracksAndSearchResults.Insert(endOfGroup(group), result);
                }
                else if (group.SearchResults.Count == 2)
                {
                    dataModel.TracksAndSearchResults.Insert(endOfGroup(group), new ShowAllResultsOfGroupItem(group.ListItemData, showAllResultsOfGroup));
                }
            }
            List<ListItem> groupCame = resultsWithoutGroup.Where(item => itemsById.ContainsKey(item.groupID)).ToList();
            resultsWithoutGroup.RemoveAll(groupCame.Contains);
            if (groupCame.Count > 0)
            {
                addItems(groupCame, null);
            }
            updateCounts();
            if (groupAdded && onTopHitsAdded != null)
            {
                onTopHitsAdded();
            }
        }

        private SearchMusicGroupBase createGroup(ListItem item)
        {
            if (item is Track)
            {
                return new SearchTrackData(item as Track, proposal != null ? proposal.ArtistName : string.Empty, ShowTrackNumbersForTracks, !(proposal is ArtistProposal));
            }
            if (item is Artist)
            {
                return new ArtistDataForTrackSearch(item as Artist);
            }
            if (item is TopHits)
            {
                return new TopHitsGroupData(item as TopHits);
            }
            return null;
        }

        private void reportWishedState(IWishableItem item)
        {
            if (item != null && actionUpdateWishedState != null)
            {
                actionUpdateWishedState(item);
            }
        }

        /// <summary>
        /// The index after the last row shown below the group.
        /// </summary>
        private int endOfGroup(SearchMusicGroupBase group)
        {
            var list = dataModel.TracksAndSearchResults;
            int index = list.IndexOf(group) + 1;
            while (index < list.Count && !(list[index] is SearchMusicGroupBase))
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Inserts a group below the rows of its predecessor group, or at the end when there is
        /// none.
        /// </summary>
        private void insertGroup(int? predecessorId, SearchMusicGroupBase group)
        {
            CacheGroupItem predecessor;
            bool hasPredecessor = predecessorId.HasValue && itemsById.TryGetValue(predecessorId.Value, out predecessor);
            int index = hasPredecessor ? endOfGroup(itemsById[predecessorId.Value].GetGroup()) : dataModel.TracksAndSearchResults.Count;
            dataModel.TracksAndSearchResults.Insert(index, group);
            itemsById[group.GroupID] = new CacheGroupItem(group, predecessorId);
        }

        private void removeItem(int itemId)
        {
            CacheGroupItem cached;
            if (!itemsById.TryGetValue(itemId, out cached))
            {
                return;
            }
            itemsById.Remove(itemId);
            SearchMusicGroupBase group = cached.GetGroup();
            totalResultsCount -= group.SearchResults.Count;
            foreach (object row in dataModel.TracksAndSearchResults.Where(row => row == group || group.SearchResults.Contains(row)
                || (row is ShowAllResultsOfGroupItem && (row as ShowAllResultsOfGroupItem).ListItemData == group.ListItemData)).ToList())
            {
                dataModel.TracksAndSearchResults.Remove(row);
            }
        }

        /// <summary>
        /// Shows the results of a best-only group that were held back.
        /// </summary>
        private void showAllResultsOfGroup(int groupId)
        {
            CacheGroupItem cached;
            if (!itemsById.TryGetValue(groupId, out cached))
            {
                return;
            }
            var list = dataModel.TracksAndSearchResults;
            SearchMusicGroupBase group = cached.GetGroup();
            object showAll = list.FirstOrDefault(row => row is ShowAllResultsOfGroupItem && (row as ShowAllResultsOfGroupItem).ListItemData == group.ListItemData);
            list.Remove(showAll);
            foreach (SearchResultData result in group.SearchResults.Where(r => !list.Contains(r)).ToList())
            {
                dataModel.TracksAndSearchResults.Insert(endOfGroup(group), result);
            }
            group.WasExpanded = true;
            updateCounts();
        }

        private void updateCounts()
        {
            dataModel.VisibleResultsCount = dataModel.TracksAndSearchResults.OfType<SearchResultData>().Count();
            dataModel.TotalResultsCount = totalResultsCount;
        }

        /// <summary>
        /// Stops taking replies and events; what is shown stays.
        /// </summary>
        public void CancelSearchAsync()
        {
            isCanceled = true;
        }

        /// <summary>
        /// Stops for good (a newer search took over or the program ends).
        /// </summary>
        public void DestroySearch()
        {
            isCanceled = true;
            isDestroyed = true;
        }
    }
}
