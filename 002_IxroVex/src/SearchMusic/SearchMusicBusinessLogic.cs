/*
 * Music-search controller for concrete players. It routes search starts through one
 * SearchOperationController, defers them while plugins are still initializing, and puts recording
 * behind a legal warning and a permission check. Subclasses supply the recording, player linking,
 * extra-info loading and background searcher. Extra info for a result loads on a BackgroundWorker
 * and is written back on completion. GUI callbacks for scrolling, selection and autoplay are held
 * as actions, and each caller skips a missing one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxroVex;
using System.Windows.Threading;
using IxroVex.TormeraServerAPI;
using IxroVex.TormeraEvents;
using BelsaTra.Utils;
using ManagedInterfaces;
using IxroVex.Utils;
using jData.events;
using Wishlist;
using EAudioVideo = SearchMusic.EAudioVideo;
using BelsaTra.ArtistBrowser;
using GlobalPlayer;

namespace SearchMusic
{
    public abstract class SearchMusicBusinessLogic : SearchBusinessLogicBase, ICustomLivePlayer
    {
        #region Fields

        readonly SearchResultsDataModel searchResultsDataModel;
        readonly IFeaturesValidator featuresValidator;
        readonly ILicenseManager licenseManager;

        /// <summary>
        /// Created once in the constructor and reused for every search. At creation it registers
        /// itself for server search events.
        /// </summary>
        readonly SearchOperationController currentSearchOperation;

        bool startSearchAsSoonAsPluginsAreInitialized = false; // true when the search was stopped because plugins were not initialized, otherwise this is false

        Action actionUpdateScrollPosition;
        Action<object> actionSelectExpandedItem;
        Action<bool> actionSetFocusOnAlbumsAndPlayFirstAvailableItem; // used for autoplay

        #endregion Fields

        #region Properties

        public SearchPluginsStore PluginsStore { get; private set; }

        #endregion Properties

        #region Constructors

        public SearchMusicBusinessLogic(ITormeraInterfaces tormeraInterfaces, SearchPluginsStore pluginsStore, SearchResultsDataModel dm)
            : base(tormeraInterfaces, dm)
        {
            this.searchResultsDataModel = dm;
            this.featuresValidator = tormeraInterfaces.getFeaturesValidator();
            this.licenseManager = tormeraInterfaces.getLicenseManager();
            this.PluginsStore = pluginsStore;

            // Hands the controller this instance and the wished-state callback, which it passes on
            // to every SearchOperation it creates.
            this.currentSearchOperation = new SearchOperationController(this, dm, this.updateItemWishedState);

            // Registers BuildBackgroundSearcher as a factory with the manager.
            // CleanUpSearchMusicBusinessLogic shuts that manager down again.
            ServerControlledSearchManager.Instance.Initialize(this.BuildBackgroundSearcher);
        }

        #endregion Constructors

        protected abstract void StartRecord(IList<SearchResultData> searchResults, bool forceEncodeAsAudio, int formatNumber);
        protected abstract void LinkSearchResultsToPlayer(IList<SearchResultData> searchResults);
        protected abstract void DoLoadExtraInfoAndPreview(ExtraInfoBuilder extraInfoBuilder);
        protected abstract IBackgroundSearcher BuildBackgroundSearcher();

        public void setGUIActions(Action searchPluginsChanged, Action searchPluginsInitialized, Action updateScrollPosition, Action<object> selectExpandedItem)
        {
            this.PluginsStore.setPluginActions(searchPluginsInitialized, searchPluginsChanged);
            this.actionUpdateScrollPosition = updateScrollPosition;
            this.actionSelectExpandedItem = selectExpandedItem;
        }

        /// <summary>
        /// Clears only the plugin actions and the scroll callback; the select-item callback and the
        /// autoplay action stay set.
        /// </summary>
        public void resetGUIActions()
        {
            this.PluginsStore.resetPluginActions();
            this.actionUpdateScrollPosition = null;
        }

        /// <summary>
        /// Clears the waiting flag first, so that commonStartSearch starts a deferred search
        /// instead of deferring it again.
        /// </summary>
        public void onSearchPluginsInitialized()
        {
            this.searchResultsDataModel.WaitingForPluginsInitialization = false;
            // when the notification indicating that the plugins were initialized has been received
            // and the search has already started, do start the search
            if (this.startSearchAsSoonAsPluginsAreInitialized)
            {
                this.commonStartSearch();
            }
        }

        /// <summary>
        /// Both gates must pass, in this order: the legal warning dialog first, then
        /// isRecordAllowed. Refusing either one returns without recording.
        /// </summary>
        private void startRecord(IList<SearchResultData> searchResults, bool forceEncodeAsAudio, int formatNumber, bool calledFromSearchTab)
        {
            if (!UserConfirmationDialogsManager.showLegalWarning4SearchMusicRecord())
            {
                return;
            }

            if (!this.isRecordAllowed(calledFromSearchTab))
            {
                return;
            }

            this.StartRecord(searchResults, forceEncodeAsAudio, formatNumber);
        }

        /// <summary>
        /// Uses the same permission check as recording from the search tab, but shows no legal
        /// warning.
        /// </summary>
        public void linkSearchResultsToPlayer(IList<SearchResultData> searchResults)
        {
            if (this.isRecordAllowed(true))
            {
                this.LinkSearchResultsToPlayer(searchResults);
            }
        }

        public void Record(IList<SearchResultData> searchResults)
        {
            // Record and RecordAsAudio pass -1 as the format number; only
            // RecordVideoInSpecificFormat supplies one.
            this.startRecord(searchResults, false, -1, true);
        }

        public void RecordAsAudio(IList<SearchResultData> searchResults)
        {
            this.startRecord(searchResults, true, -1, true);
        }

        public void RecordVideoInSpecificFormat(IList<SearchResultData> searchResults, uint formatNumber)
        {
            // In the default unchecked context, a formatNumber above int.MaxValue wraps to a
            // negative int here.
            this.startRecord(searchResults, false, ((int)formatNumber), true);
        }

        /// <summary>
        /// Only results whose item is still processing get a cancel request; the others are left
        /// alone.
        /// </summary>
        public void StopRecord(IList<SearchResultData> searchResults)
        {
            foreach (var searchResult in searchResults)
            {
                if (searchResult.TormeraItem.IsProcessing)
                {
                    searchResult.TormeraItem.RequestAction(SolneTor.ManagedItemState.Action.Cancel);
                }
            }
        }

        public bool isSaveAsVideoAllowed()
        {
            return this.featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_SAVE_AS_VIDEO, false);
        }

        public abstract bool playSearchResult(SearchResultData searchResult);

        /// <summary>
        /// An artist proposal also loads that artist's albums and is remembered as the last artist
        /// search, while any other proposal hides the album list. Both paths then start the search,
        /// which may be deferred.
        /// </summary>
        protected override void startSearchForCurrentProposal()
        {
            this.DataModel.ShowResultList = true;

            if (this.DataModel.CurrentSearchProposal is ArtistProposal)
            {
                this.DataModel.LastArtistSearchProposal = this.DataModel.CurrentSearchProposal;
                this.DataModel.IsArtistAlbumsListVisible = true;
                this.getArtistAlbumsFromServer();
            }
            else
            {
                this.DataModel.IsArtistAlbumsListVisible = false;
            }

            this.commonStartSearch();
        }

        private void commonStartSearch()
        {
            // While plugins are initializing, the search is only flagged, and
            // onSearchPluginsInitialized starts it later.
            if (this.searchResultsDataModel.WaitingForPluginsInitialization)
            {
                this.startSearchAsSoonAsPluginsAreInitialized = true;
            }
            else
            {
                this.currentSearchOperation.StartNewSearch();
            }
        }

        public abstract List<string> retrieveQualityChoosingDataFromPlugin(SearchResultData resultData);

        public void LoadSearchResultExtraInfoAndPreview(SearchResultData searchResult)
        {
            // Skips results that already have extra info or are flagged as loading it, so repeated
            // calls do not start duplicate workers.
            if (!searchResult.HasExtraInfoLoaded && !searchResult.IsExtraInfoLoading)
            {
                ExtraInfoBuilder extraInfoBuilder = new ExtraInfoBuilder(searchResult, this.DataModel.CurrentSelectedAlbum);
                var worker = new BackgroundWorker();
                worker.DoWork += this.DoWork_LoadExtraInfoAndPreview;
                worker.RunWorkerCompleted += this.RunWorkerCompleted_LoadExtraInfoAndPreview;
                worker.WorkerSupportsCancellation = false;
                worker.WorkerReportsProgress = false;
                worker.RunWorkerAsync(extraInfoBuilder);
            }
        }

        private void DoWork_LoadExtraInfoAndPreview(object sender, DoWorkEventArgs e)
        {
            ExtraInfoBuilder extraInfoBuilder = e.Argument as ExtraInfoBuilder;
            // Set before the null check so the completion handler receives this same builder, or
            // null.
            e.Result = extraInfoBuilder; // pass it back to the completion method
            if (extraInfoBuilder != null)
            {
                // Runs on the BackgroundWorker's thread, not the caller's.
                this.DoLoadExtraInfoAndPreview(extraInfoBuilder);
            }
        }

        private void RunWorkerCompleted_LoadExtraInfoAndPreview(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the work threw, the builder is discarded and nothing is stored.
            ExtraInfoBuilder extraInfoBuilder = (e.Error == null) ? e.Result as ExtraInfoBuilder : null;
            if (extraInfoBuilder != null)
            {
                // BackgroundWorker raises completion on the synchronization context captured by
                // RunWorkerAsync. When that was the UI thread, storing happens back on it.
                extraInfoBuilder.StoreExtraInfoIntoSearchResult();
            }
        }


        #region Methods


        public override void StopSearch(bool anotherSearchIsStarted)
        {
            // When another search is about to start, the running operation is not cancelled here.
            // PerformSearchOrRefresh replaces it and hands it to its successor as the previous
            // operation.
            if (!anotherSearchIsStarted)
            {
                this.currentSearchOperation.CancelCurrentSearch();
            }
        }

        public override void refreshCurrentSearch(bool forceRefresh = false)
        {
            currentSearchOperation.RefreshSearch(forceRefresh);
        }

        #endregion Methods


        #region ICustomLivePlayer Members

        bool ICustomLivePlayer.PlayItem(object item)
        {
            // Accepts only SearchResultData; any other item returns false without playing.
            return ((item is SearchResultData) && this.playSearchResult(item as SearchResultData));
        }

        public void CleanUpSearchMusicBusinessLogic()
        {
            // Cancels and destroys the running operation before shutting down the background
            // search manager.
            this.currentSearchOperation.CancelSearchAtShutdown();
            ServerControlledSearchManager.Instance.Shutdown();
        }

        #endregion ICustomLivePlayer Members

        public void updateScrollPosition()
        {
            if (this.actionUpdateScrollPosition != null)
            {
                this.actionUpdateScrollPosition.Invoke();
            }
        }

        public void SelectItemInList(object item)
        {
            if (this.actionSelectExpandedItem != null)
            {
                this.actionSelectExpandedItem.Invoke(item);
            }
        }

        public void OnStopBeforeClosing()
        {
            this.PluginsStore.CleanUpPluginsStore();
        }

        public void SetActionForAutoplay(Action<bool> actionForAutoplay)
        {
            this.actionSetFocusOnAlbumsAndPlayFirstAvailableItem = actionForAutoplay;
        }

        public void StartAutoplay()
        {
            // Autoplay needs all four conditions: ranked-view autoplay enabled, the autoplay
            // button visible, no suppression flag, and a registered action. The suppression flag
            // is cleared afterwards either way, so it blocks only one attempt.
            if (this.DataModel.IsRankedViewAutoplayEnabled && this.DataModel.IsAutoPlayBtnVisible && !this.DataModel.DoNotStartAutoPlay && this.actionSetFocusOnAlbumsAndPlayFirstAvailableItem != null)
            {
                this.actionSetFocusOnAlbumsAndPlayFirstAvailableItem.Invoke(true);
            }

            this.DataModel.DoNotStartAutoPlay = false;
        }

        /// <summary>
        /// ALL keeps every plugin, VIDEO keeps the non-audio plugins and AUDIO keeps the audio
        /// plugins; any other value gives an empty list.
        /// </summary>
        public override List<SearchPluginInfo> GetPluginListFor_EAudioVideo(EAudioVideo mediaType)
        {
            List<SearchPluginInfo> plugins = new List<SearchPluginInfo>();

            foreach (SearchPluginInfo plugin in this.PluginsStore.AllSearchPlugins)
            {
                if (mediaType == EAudioVideo.ALL)
                {
                    plugins.Add(plugin);
                }
                else if (mediaType == EAudioVideo.VIDEO && !plugin.IsAudio)
                {
                    plugins.Add(plugin);
                }
                else if (mediaType == EAudioVideo.AUDIO && plugin.IsAudio)
                {
                    plugins.Add(plugin);
                }
            }

            return plugins;
        }

        private void ClickOnMoreBtn_SimpleView(SearchArtistGUIData_MoreButton btn)
        {
            // Switches to the normal view and selects the tab that matches the button; an
            // unmatched tab type only switches the view. The tab-switch callback runs afterwards
            // if it is set.
            this.DataModel.IsNormalView = true;

            if (btn.TabType == SearchTabType.TopArtists)
            {
                this.DataModel.IsTopArtistsTabSelected = true;
            }
            else if (btn.TabType == SearchTabType.Charts)
            {
                this.DataModel.IsChartsTabSelected = true;
            }
            else if (btn.TabType == SearchTabType.OwnArtists)
            {
                this.DataModel.IsOwnArtistsTabSelected = true;
            }

            if (this.tabSwitch != null)
            {
                this.tabSwitch.Invoke();
            }
        }

        public override void Click_More_TopArtists(SearchArtistGUIData_MoreButton btn)
        {
            this.ClickOnMoreBtn_SimpleView(btn);
        }

        public override void Click_More_OwnArtists(SearchArtistGUIData_MoreButton btn)
        {
            this.ClickOnMoreBtn_SimpleView(btn);
        }

        public override void Click_More_TopCharts(SearchArtistGUIData_MoreButton btn)
        {
            this.ClickOnMoreBtn_SimpleView(btn);
        }

        protected override IEnumerable<IWishableItem> getCurrentWishableArtists()
        {
            // Wishable artists are the ArtistDataForTrackSearch entries among the displayed tracks
            // and results.
            return this.DataModel.TracksAndSearchResults.OfType<IWishableItem>().Where(item => item is ArtistDataForTrackSearch);
        }

        protected override IEnumerable<IWishableItem> getCurrentWishableTracks()
        {
            // Wishable tracks include both raw search results and track entries.
            return this.DataModel.TracksAndSearchResults.OfType<IWishableItem>().Where(item => item is SearchResultData || item is SearchTrackData);
        }
    }
}
