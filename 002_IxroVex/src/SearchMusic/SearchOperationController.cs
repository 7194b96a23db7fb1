/*
 * Runs music searches for the business logic. Each start or refresh replaces the current
 * SearchOperation with a new one, picks the server call by proposal type and hands the new
 * operation the previous one. Server events tagged with the search resource ID go to whichever
 * operation is current at that moment. Refreshes from filter changes can be delayed by a
 * DispatcherTimer, and a pending timer is stopped before any search, refresh or cancel. The
 * current operation is read and swapped under a lock on this instance.
 */
using System;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;
using jData.events;
using IxroVex;
using Wishlist;
using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;

namespace SearchMusic
{
    internal sealed class SearchOperationController
    {
        /// <summary>
        /// The same ID registers the event listener, tags every SearchOperation and goes into each
        /// request, which ties server events to this controller.
        /// </summary>
        private const string SEARCH_RESOURCE_ID = "SEARCH_RESOURCE_ID";

        private readonly SearchMusicBusinessLogic businessLogic;
        private readonly SearchResultsDataModel srDataModel;
        private readonly Action<IWishableItem> actionUpdateWishedState;

        private System.Windows.Threading.DispatcherTimer refreshTimer;
        /// <summary>
        /// Reset only on a new search, so a refresh cannot trigger autoplay a second time.
        /// </summary>
        private bool topHitsWasAdded = false;
        private SearchOperation currentSearchOperation;
        private SearchOperationFilterData filterData;

        public SearchOperationController(SearchMusicBusinessLogic businessLogic, SearchResultsDataModel srDataModel, Action<IWishableItem> actionUpdateWishedState)
        {
            this.businessLogic = businessLogic;
            this.srDataModel = srDataModel;
            this.actionUpdateWishedState = actionUpdateWishedState;

            // Registered once for the controller's lifetime; OnSearchEvent passes each event to
            // the current operation.
            TormeraEventsFacade.Instance.AddMessageListener("media", SEARCH_RESOURCE_ID, this.OnSearchEvent);
        }

        public void StartNewSearch()
        {
            // A new search gets a new log ID before anything is logged for it.
            this.srDataModel.UpdateSearchLogId();
            this.PerformSearchOrRefresh(true);
        }

        public void RefreshSearch(bool forceRefresh = false)
        {
            int refreshTimeout = 0;
            string forceUpdateLog;

            // A refresh happens if it is forced, or if filter data from an earlier search exists
            // and reports a change. Before any search has run, an unforced refresh does nothing.
            if (forceRefresh || ((this.filterData != null) && filterData.FilterDataHasChanged(this.srDataModel, out refreshTimeout, out forceUpdateLog)))
            {
                //Ok, now we need to refresh
                if (forceRefresh)
                {
                    forceUpdateLog = "FORCE refresh";
                }
                else
                {
                    forceUpdateLog = "";
                }
                Logger.Instance().WriteLog(LogLevels.logDEBUG, this.srDataModel.SearchLogId + " RefreshSearch: " + forceUpdateLog + " , refresh timeout (ms): " + refreshTimeout);

                // A positive timeout from the filter check delays the refresh, and each new call
                // restarts the wait by replacing the timer; a timeout of 0 refreshes at once. A
                // forced refresh skips the check, so its timeout stays 0.
                if (refreshTimeout > 0)
                {
                    this.StopRefreshTimer();

                    //Small timer which will wait until new-key-strokes arrive
                    refreshTimer = new System.Windows.Threading.DispatcherTimer();
                    // The refresh timeout is given in milliseconds; a timeout of 500 waits
                    // 500 ms.
                    refreshTimer.Interval = TimeSpan.FromMilliseconds(refreshTimeout);
                    refreshTimer.Tick += new EventHandler(delegate(object sender, EventArgs args)
                                                                {
                                                                    // PerformSearchOrRefresh stops and drops this timer
                                                                    // first, so it fires only once.
                                                                    PerformSearchOrRefresh(false);
                                                                });
                    refreshTimer.Start();
                }
                else
                {
                    this.PerformSearchOrRefresh(false);
                }
            }
        }

        public void CancelCurrentSearch()
        {
            this.CancelSearch(false);
        }

        public void CancelSearchAtShutdown()
        {
            this.CancelSearch(true);
        }

        private void CancelSearch(bool isShuttingDown)
        {
            // Stops a pending delayed refresh so it cannot restart the search after the cancel.
            this.StopRefreshTimer();

            SearchOperation previousSearchOperation = null;
            // Only shutdown clears the current operation. A normal cancel keeps it current, so
            // server events still reach it.
            lock (this)
            {
                previousSearchOperation = this.currentSearchOperation;
                if (isShuttingDown)
                {
                    this.currentSearchOperation = null;
                }
            }

            // With no operation nothing is flagged. Otherwise the operation is cancelled, and also
            // destroyed at shutdown, and the model is marked cancelled and not running.
            if (previousSearchOperation != null)
            {
                previousSearchOperation.CancelSearchAsync();
                if (isShuttingDown)
                    previousSearchOperation.DestroySearch();
                this.srDataModel.SetSearchCancelledByTheUser(true, this.srDataModel.SearchLogId);
                this.srDataModel.SetGuiSearchRunning(false, this.srDataModel.SearchLogId);
            }
        }

        private void StopRefreshTimer()
        {
            if (this.refreshTimer != null)
            {
                this.refreshTimer.Stop();
                this.refreshTimer = null;
            }
        }

        private void PerformSearchOrRefresh(bool isNewSearch)
        {
            this.StopRefreshTimer();

            Logger.Instance().WriteLog(LogLevels.logDEBUG, srDataModel.SearchLogId + (isNewSearch ? " NEW " : " SAME ") + "Search is starting ...");

            // Only a new search resets the running, background and cancelled flags; a refresh
            // keeps them.
            if (isNewSearch)
            {
                this.srDataModel.SetGuiSearchRunning(true, this.srDataModel.SearchLogId);
                this.srDataModel.SetBackgroundSearchRunning(false, this.srDataModel.SearchLogId);
                this.srDataModel.SetSearchCancelledByTheUser(false, this.srDataModel.SearchLogId);
            }

            // A fresh snapshot of the plugins and model filters is taken each time, and
            // RefreshSearch compares against it to detect later changes.
            this.filterData = new SearchOperationFilterData(this.businessLogic.PluginsStore, this.srDataModel);

            lock (this)
            {
                // in the case of a new search, reset this flag indicating whether the "topHits" group has been added or not
                if (isNewSearch)
                {
                    this.topHitsWasAdded = false;                
                }

                SearchOperation previousSearchOperation = this.currentSearchOperation;
                // Installed under the lock before the request starts, so OnSearchEvent already
                // routes events to the new operation.
                this.currentSearchOperation = new SearchOperation(SEARCH_RESOURCE_ID, this.srDataModel, this.businessLogic, this.filterData.SearchProposal, this.actionUpdateWishedState, this.OnTopHitsGroupAdded, previousSearchOperation);
            }                     

            // Called for refreshes as well as for new searches.
            srDataModel.clearSearchDataModel(false);

            SearchRequestData searchData = filterData.BuildSearchRequestData(SEARCH_RESOURCE_ID, isNewSearch);

            SearchResultsAPI call = null;
            RadioAPI call_hh_RadioHistory = null;

            // The server call is chosen by proposal type. With an album selected, an artist search
            // is narrowed to that album and tracks show their track numbers.
            if (this.filterData.SearchProposal is ArtistProposal)
            {
                string artistUID = (this.filterData.SearchProposal as ArtistProposal).ArtistUid;
                string albumUID = this.filterData.SelectedAlbumUID;
                call = SearchResultsAPI.searchByArtist(artistUID, albumUID, searchData);
                currentSearchOperation.ShowTrackNumbersForTracks = !string.IsNullOrEmpty(albumUID);
            }
            else if (this.filterData.SearchProposal is TrackProposal)
            {
                string trackUID = (this.filterData.SearchProposal as TrackProposal).TrackUid;
                // A track-only proposal passes null for the artist.
                call = SearchResultsAPI.searchByTrack(null, trackUID, searchData);
            }
            else if (this.filterData.SearchProposal is ArtistTrackProposal)
            {
                string artistUID = (this.filterData.SearchProposal as ArtistTrackProposal).ArtistUid;
                string trackUID = (this.filterData.SearchProposal as ArtistTrackProposal).TrackUid;
                call = SearchResultsAPI.searchByTrack(artistUID, trackUID, searchData);
            }
            else if (this.filterData.SearchProposal is CompilationProposal)
            {
                CompilationProposal compilationProposal = this.filterData.SearchProposal as CompilationProposal;
                string compilationUID = compilationProposal.Compilation.compilationUID;

                // Similar-to and genre searches also pass the time period and recentness from the
                // taste options. Radio-history compilations search by station UID, and any other
                // compilation searches by its compilation UID.
                if (compilationProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_similarTo)
                {
                    call = SearchResultsAPI.searchBySimilarTracks(searchData, compilationUID, this.srDataModel.MusicTasteOptionAndRecentnessOptionDM.GetTimePeriod(true), this.srDataModel.MusicTasteOptionAndRecentnessOptionDM.GetRecentness());
                }
                else if (compilationProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_genre)
                {
                    call = SearchResultsAPI.searchByGenre(compilationUID, searchData, this.srDataModel.MusicTasteOptionAndRecentnessOptionDM.GetTimePeriod(true), this.srDataModel.MusicTasteOptionAndRecentnessOptionDM.GetRecentness());
                }
                else if (compilationProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_radioHistory)
                {
                    call = SearchResultsAPI.searchByStationUID(compilationUID, searchData);
                }
                else
                {
                    call = SearchResultsAPI.searchByCompilation(compilationUID, searchData);
                }
            }

            else if (filterData.SearchProposal is RadioStationProposal)
            {
                call = SearchResultsAPI.searchByStationUID((filterData.SearchProposal as RadioStationProposal).StationUId, searchData);
            }

            // Track searches always return all results. For other proposals, BestOnly is set to
            // true only when IsBest_or_All is on, and is otherwise left unchanged.
            if ((filterData.SearchProposal is TrackProposal) || (filterData.SearchProposal is ArtistTrackProposal))
            {
                this.currentSearchOperation.BestOnly = false;
            }
            else if (this.srDataModel.IsBest_or_All)
            {
                this.currentSearchOperation.BestOnly = true;
            }

            this.currentSearchOperation.IsAlbumSelectedOnLeftSide = !string.IsNullOrEmpty(this.srDataModel.SafeGetAlbumUID());

            // An unmatched or null proposal leaves no call, logs an error and marks the GUI search
            // as stopped, while the new operation stays current.
            if (null != call)
            {
                this.currentSearchOperation.StartSearchWorkerAsync(call);
            }
            else if (null != call_hh_RadioHistory)
            {
                this.currentSearchOperation.StartSearchRadiostationHistory_WorkerAsync(call_hh_RadioHistory);
            }
            else
            {
                string proposalInfo = this.filterData.SearchProposal == null ? "NULL proposal" : this.filterData.SearchProposal.GetType().FullName;
                BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logERROR, this.srDataModel.SearchLogId + " PerformSearch: Invalid search proposal (search will STOP): " + proposalInfo);
                this.srDataModel.SetGuiSearchRunning(false, this.srDataModel.SearchLogId);
            }
        }

        private void OnSearchEvent(jData.events.TormeraAPIEventBase tormeraEvent)
        {
            SearchOperation operation = null;
            // Only the reference is read under the lock. The event is handled outside it, so
            // handling does not hold up a swap.
            lock (this)
            {
                operation = this.currentSearchOperation;
            }

            if (operation != null && tormeraEvent != null)
            {
                operation.HandleSearchEvent(tormeraEvent);
            }
        }

        private void OnTopHitsGroupAdded()
        {
            // Autoplay starts only for the first top-hits group after each new search.
            if (!this.topHitsWasAdded)
            {
                this.topHitsWasAdded = true;
                this.businessLogic.StartAutoplay();
            }
        }
    }
}
