/*
 * Connects the podcast tab's list view to the podcast server API and keeps the shared
 * PodcastDataModel in step with the server's answers. Navigation, search, refresh and back
 * requests each run on a fresh BackgroundWorker. Their results come back through onNavigateDone
 * and are applied on the UI dispatcher by updateData, which branches on the type of response:
 * browse list, single podcast or episode list. Subscribing, favouring, pinning and drag-and-drop
 * reordering send a request first and call refreshCurrentView only when the server accepts it.
 * Selection, recording and play-state changes update the button flags on the data model.
 * setListBox and setPlaylist must be called before the first drop or response arrives.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;

using DragDropManager;

using GlobalPlayer;

using jData.broadcast;
using jData.broadcast.podcast;

using ManagedInterfaces;

using PostProcessing;

using BelsaTra.RSControls.ListBoxBehaviors;
using BelsaTra.Utils;

using IxroVex;
using IxroVex.TormeraServerAPI;

using SolneTor;

#endregion Using Directives

namespace Podcast
{
    /// <summary>
    /// Handles business logic of podcast
    /// </summary>
    public class PodcastBusinessLogic : ActivityNotifier.IStateChangeListener, ItemDisplaySetterInterface
    {
        #region Fields

        /// <summary>
        /// Server access object given to the constructor; it supplies the configurations and the
        /// post-processing service.
        /// </summary>
        private ITormeraInterfaces tormeraInterfaces;
        private IPostProcessing postProcessing;
        /// <summary>
        /// Created in setListBox; its OnDrop, IsSelectedItemDraggable and GetDragTarget events are
        /// routed to this class.
        /// </summary>
        private ListViewDragDropManager<PodcastItem> dragManager;
        /// <summary>
        /// Sub-resource name shared by the list box drag manager and the reorder request in
        /// MoveItem, so both name the same server list.
        /// </summary>
        private const string dragAndDropSubResource = "data";
        /// <summary>
        /// Row data store
        /// </summary>
        private PodcastDataModel dataModel = new PodcastDataModel();
        /// <summary>
        /// onNavigateDone compares the completing sender with this field, so only the most recently
        /// started navigation worker can update the view. The field is replaced, not reused, on
        /// every request.
        /// </summary>
        private BackgroundWorker asyncNavigationWorkerThread = new BackgroundWorker();
        /// <summary>
        /// Set while a refresh is outstanding. updateData clears it when any PodcastAPI or
        /// BroadcastAPI result is dispatched.
        /// </summary>
        private bool isRefreshRequestInProgress;
        /// <summary>
        /// Records that refreshCurrentView was called during an outstanding refresh. Any number of
        /// such calls collapse into one follow-up refresh.
        /// </summary>
        private bool launchNewRefreshRequestAfterPreviousRequestIsAnswered;
        /// <summary>
        /// Podcast from the last single-podcast response. Its UID drives the follow-up episode
        /// request, and it is passed to each EpisodeDetailItem built from the episode list.
        /// </summary>
        private jData.broadcast.podcast.Podcast singlePodcast;
        /// <summary>
        /// PodcastItem objects from the last browse list, keyed by UID. create*Item reuses a cached
        /// object instead of building a new row, and each browse update replaces the whole
        /// dictionary.
        /// </summary>
        private Dictionary<string, PodcastItem> currentPodcastItemsCache = new Dictionary<string, PodcastItem>();

        /// <summary>
        /// Guards initializePodcasts so the recorded-episodes file is loaded once. It also decides
        /// whether reconnecting or uninitializing does anything.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Read in updateData to switch the auto-play-next feature, so setPlaylist has to run
        /// before the first navigation result is applied.
        /// </summary>
        private PlayList playlist;
        #endregion Fields

        #region Constructors

        public PodcastBusinessLogic(ITormeraInterfaces tormeraInterfaces)
        {
            // The field is assigned before the null check, but the ArgumentNullException thrown
            // for null input stops construction either way.
            this.tormeraInterfaces = tormeraInterfaces;
            if (tormeraInterfaces == null)
                throw new ArgumentNullException("tormeraInterfaces");

            CommonConfig = tormeraInterfaces.getTormeraConfig().getCommonConfig();
            Config = tormeraInterfaces.getTormeraConfig().getPodcastConfig();
            postProcessing = tormeraInterfaces.getPostProcessing();
            // The shared subscribed-podcasts singleton gets the same post-processing service that
            // this instance uses for recording.
            IxroVex.AllSubscribedPodcasts.Instance.postProcessing = tormeraInterfaces.getPostProcessing();
            // Pushes the configured languages into PodcastAPI's static settings before any request
            // is made; UpdateLanguageFilter repeats this at run time.
            PodcastAPI.UpdatePodcastLanguageSettings(Config);
        }
        public void getPodcastRequestParamsForItemDisplay(out string primaryLang, out string secondLand, out string mediaType)
        {
            // The languages come from PodcastAPI's static settings, while the media type comes
            // from the data model's current request parameters.
            PodcastAPI_ParametersData prmtrs = dataModel.getCurrentParameters();
            PodcastAPI.getLanguage(out primaryLang, out secondLand);
            mediaType = prmtrs.mediaType.ToString();
        }
        /// <summary>
        /// Each navigation replaces the running worker with a fresh one. The old worker is only
        /// asked to cancel, so its DoWork may still finish. onNavigateDone skips the results of a
        /// superseded worker, which keeps a superseded request from overwriting the view.
        /// </summary>
        private void startNewWorkerAsync(DoWorkEventHandler eventHandler)
        {
            // A busy worker is only asked to cancel. Its handlers stay attached, so it can still
            // complete and reach onNavigateDone, where the sender check discards it.
            if (asyncNavigationWorkerThread.IsBusy)
                asyncNavigationWorkerThread.CancelAsync();
            asyncNavigationWorkerThread = new BackgroundWorker();
            asyncNavigationWorkerThread.WorkerSupportsCancellation = true;
            asyncNavigationWorkerThread.DoWork += eventHandler;
            asyncNavigationWorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(onNavigateDone);
            asyncNavigationWorkerThread.RunWorkerAsync();
        }
        #endregion Constructors

        #region Public Properties

        public PodcastDataModel DataModel
        {
            get { return dataModel; }
        }

        public IPodcastConfig Config { get; private set; }
        public ICommonConfig CommonConfig { get; private set; }

        #endregion Public Properties

        #region Public Methods
        public void setListBox(System.Windows.Controls.ListBox listBox)
        {
            // Binds the drag manager to the list box with the shared sub-resource. Calling this
            // again creates a second manager with its own handlers.
            dragManager = new ListViewDragDropManager<PodcastItem>(listBox, dragAndDropSubResource);
            dragManager.OnDrop += onDrop;
            dragManager.IsSelectedItemDraggable += isSelectedItemDragable;
            dragManager.GetDragTarget += getDragTarget;
        }
        #region Navigation
        /// <summary>
        /// Breadcrumb navigation
        /// </summary>
        /// <param name="breadcrumbItem"></param>
        private void breadcrumbClicked(BreadcrumbItem breadcrumbItem)
        {
            navigateTo(breadcrumbItem.NavigationUrl);
        }

        /// <summary>
        /// Click on label within (String) result list
        /// </summary>
        /// <param name="labelItem"></param>
        private void labelClicked(BroadcastLabelItem labelItem)
        {
            // Labels that are not navigable ignore the click.
            if (labelItem.IsNavigable)
                navigateTo(labelItem.NavigationURL);
        }
        private void allEpisodesClicked(BroadcastItem item)
        {
            // Items without an all-episodes URI ignore the click.
            if (!string.IsNullOrEmpty(item.AllEpisodesNavigationUri))
                navigateTo(item.AllEpisodesNavigationUri);
        }
        public void navigateTo(string url)
        {
            // Every request factory below builds its request object up front, with the current
            // parameters, and hands only its Request method to the worker as DoWork.
            startNewWorkerAsync(PodcastAPI.navigate(url, dataModel.getCurrentParameters()).Request);
        }
        /// <summary>
        /// Search
        /// </summary>
        public void search()
        {
            startNewWorkerAsync(PodcastAPI.search(dataModel.SearchText, dataModel.getCurrentParameters()).Request);
        }
        /// <summary>
        /// Navigate to Home
        /// </summary>
        public void NavigateHome()
        {
            // The search text is cleared before the current parameters are read for the home
            // request.
            dataModel.resetSearchTextTo(string.Empty);
            startNewWorkerAsync(PodcastAPI.navigateHome(dataModel.getCurrentParameters()).Request);
        }
        /// <summary>
        /// Navigate one step back
        /// </summary>
        public void NavigateBack()
        {
            // ParseQueryString on an empty string gives an empty, writable collection. Its only
            // entry names the podcast resource for the generic back request.
            NameValueCollection param = HttpUtility.ParseQueryString(string.Empty);
            param.Add("resource", "podcast");
            startNewWorkerAsync(BroadcastAPI.Back(param).Request);
        }
        /// <summary>
        /// Request episodes list for specified Podcast
        /// </summary>
        /// <param name="podcastUid"></param>
        public void RequestPodcastEpisodeList(string podcastUid)
        {
            startNewWorkerAsync(PodcastAPI.podcastEpisodeList(podcastUid, dataModel.getCurrentParameters()).Request);
        }
        #endregion Navigation

        #region Subscription
        /// <summary>
        /// Request subscribe
        /// </summary>
        /// <param name="podcastsList"></param>
        private void subscribeItems(List<PodcastItem> podcastsList)
        {
            // Only reacts when the server call returns true. The view is then refreshed and
            // subscribed episodes are fetched again so recording can pick up the new
            // subscriptions.
            if (BroadcastAPI.setFavoriteStatus(
                    TormeraServerBaseAPI.ResourceType.Podcast, 
                    podcastsList.Select(item=>item.ItemId), 
                    true, true))
            {
                refreshCurrentView();
                // This worker is deliberately not stored in asyncNavigationWorkerThread, so it
                // cannot supersede a running navigation. Its BroadcastEpisodeAPI result is still
                // accepted by onNavigateDone.
                BackgroundWorker episodesWorker = new BackgroundWorker();
                episodesWorker.DoWork += BroadcastEpisodeAPI.getSubscribedEpisodes().Request;
                episodesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(onNavigateDone);
                episodesWorker.RunWorkerAsync();
            }
        }
        private void resetSubscribedStatus(IEnumerable<PodcastItem> podcastsList)
        {
            // Tells the subscribed-podcasts singleton to drop the given podcast UIDs, independent
            // of the server call.
            IxroVex.AllSubscribedPodcasts.Instance.unsubscribePodcasts(podcastsList.Select(item=>item.PodcastUID).ToList());
        }
        /// <summary>
        /// Request unsubscribe
        /// </summary>
        /// <param name="podcastsList"></param>
        private void unSubscribeItems(List<PodcastItem> podcastsList, bool keepAsFavorites)
        {
            // The same favourite-status call as subscribing, with the last flag false.
            // keepAsFavorites is passed in the slot where subscribing passes true.
            if (BroadcastAPI.setFavoriteStatus(
                    TormeraServerBaseAPI.ResourceType.Podcast, 
                    podcastsList.Select(item => item.ItemId), 
                    keepAsFavorites, false))
            {
                refreshCurrentView();
                // Local subscribed state is reset only after the server accepts the change and a
                // refresh has been queued.
                resetSubscribedStatus(podcastsList);
            }
        }
        public void subscribeSelectedItems()
        {
            // Items that are already subscribed are filtered out. If nothing is left, an empty ID
            // list still goes to the server.
            subscribeItems(dataModel.SelectedGUIItems.OfType<PodcastItem>().Where(item=>!item.IsSubscribed ).ToList());
        }

        public void unSubscribeSelectedItems(bool keepAsFavorites)
        {
            // Only subscribed items are sent. The detail view toggle below always keeps the
            // podcast as a favourite when unsubscribing.
            unSubscribeItems(dataModel.SelectedGUIItems.OfType<PodcastItem>().Where(item => item.IsSubscribed).ToList(), keepAsFavorites);
        }
        public void toggleSubscribeDetailView()
        {
            // Null when no single-podcast view is shown or the detail item could not be built; the
            // toggle then does nothing.
            PodcastItem detailPodcast = dataModel.PodcastDetailView_Podcast;
            if (detailPodcast != null)
            {
                List<PodcastItem> list = new List<PodcastItem>();
                list.Add(detailPodcast);
                if (detailPodcast.IsSubscribed)
                    unSubscribeItems(list, true);
                else
                    subscribeItems(list);
            }
        }
        #endregion Subscription

        #region Pinning
        public void pinUnpinCurrentViewOrLabel(int? itemID, bool pinState)
        {
            // itemID may be null, and is passed on as is together with the current parameters.
            // Only a true result triggers a refresh.
            if (PodcastAPI.setPinningState(itemID, pinState, dataModel.getCurrentParameters()))
            {
                refreshCurrentView();
            }
        }
        #endregion Pinning

        /// <summary>
        /// Navigate complete callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onNavigateDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled or superseded run is not dispatched; subscribed episodes only feed the
            // recorder, so they are taken from any worker.
            if (e.Cancelled || (sender != asyncNavigationWorkerThread && !(e.Result is BroadcastEpisodeAPI)))
            {
                return;
            }
            // Worker completion may run off the UI thread, so applying the result is queued on the
            // UI dispatcher.
            UIDispatcher.BeginInvoke(() => updateData(e.Result));
        }
        private void updateData(object requestObject)
        {
            // Navigation, search, refresh and back results take this branch. Subscribed-episode
            // results take the else branch.
            if (requestObject is PodcastAPI || requestObject is BroadcastAPI)
            {
                BroadcastAPI request = requestObject as BroadcastAPI;
                // A refresh keeps the viewport. Autoscroll is switched off while the list is
                // rebuilt and then restored, so the user's scroll position is not reset.
                bool noViewportZooming = request.RequestType == BroadcastAPI.eRequestType.refreshRequest;
                Autoscroll autoscrollType = dataModel.ListBoxAutoscrollType;
                if (noViewportZooming)
                {
                    dataModel.ListBoxAutoscrollType = Autoscroll.None;
                }
                if (request.Response is jData.broadcast.ListView)
                {
                    jData.broadcast.ListView listView = request.Response as jData.broadcast.ListView;
                    // Common view data is applied only when the response derives from ListView.
                    dataModel.updateCommonViewData(listView);
                }
                // Item states no longer in use on the podcast tab are cleaned up before the new
                // rows are built.
                PodcastItemsStates.Instance.cleanupIdleItemStates(PodcastItemLocation.PodcastTab);
                if (request.Response is BrowseListView)
                {
                    updateBrowseListView(request.Response as BrowseListView);
                }
                else if (request.Response is SinglePodcastView)
                {
                    updateSinglePodcastView(request.Response as SinglePodcastView);
                    // A single-podcast response carries no episode rows, so the episode list is
                    // requested right away. That request starts a new worker and supersedes any
                    // pending navigation.
                    if (singlePodcast != null)
                        RequestPodcastEpisodeList(singlePodcast.podcastUID);
                }
                else if (request.Response is EpisodeListView)
                {
                    updateEpisodeListView(request.Response as EpisodeListView);
                }

                if (noViewportZooming)
                {
                    dataModel.ListBoxAutoscrollType = autoscrollType;
                }
                // Auto-play of the next item is enabled only while a podcast detail view is shown.
                playlist.HasAutoPlayNextFeature = dataModel.IsPodcastDetailView;
                isRefreshRequestInProgress = false;
                if (launchNewRefreshRequestAfterPreviousRequestIsAnswered)
                {
                    launchNewRefreshRequestAfterPreviousRequestIsAnswered = false;
                    // The pending refresh is queued on the dispatcher instead of being called
                    // directly, so it starts after this update has finished.
                    UIDispatcher.BeginInvoke(() => refreshCurrentView());
                }
            }
            else if (requestObject is BroadcastEpisodeAPI)
            {
                SubscribedEpisodes episodesList = (requestObject as BroadcastEpisodeAPI).Response as SubscribedEpisodes;
                if (episodesList != null)
                {
                    // The second argument decides whether recording of the new episodes starts. It
                    // is false while auto update is suspended.
                    IxroVex.AllSubscribedPodcasts.Instance.onNewSubscribedEpisodes(
                        episodesList.episodes, 
                        //if IsAutoUpdateSuspended == true, recordend episodes should be cancelled and recording shouldn't start 
                        !dataModel.IsAutoUpdateSuspended);
                }
            }
        }
        public void refreshCurrentView()
        {
            // Example: if three refreshes are requested while one is in flight, the first sets the
            // flag, the other two find it already set, and a single extra refresh runs once the
            // answer is applied.
            if (isRefreshRequestInProgress)
            {
                launchNewRefreshRequestAfterPreviousRequestIsAnswered = true;
                return;
            }
            isRefreshRequestInProgress = true;
            startNewWorkerAsync(PodcastAPI.refresh(dataModel.getCurrentParameters()).Request);
        }
        private void updateLeftSide(BrowseListView response)
        {
            // Browse lists are always shown in one column; the response is not read.
            dataModel.IsTwoColumnsViewOn = false;
        }
        private PodcastItem createPodcastItem(PodcastListItem listItem, string basePath, string originResource)
        {
            PodcastItem item = null;
            // A podcast entry without a podcast or a latest episode yields null, and the caller
            // drops it.
            if (listItem.podcast != null && listItem.latestEpisode != null)
            {
                // Reusing the cached object keeps the same row instance across refreshes, and
                // updateFromServer then overwrites its contents.
                if (currentPodcastItemsCache.ContainsKey(listItem.podcast.podcastUID))
                {
                    item = currentPodcastItemsCache[listItem.podcast.podcastUID];
                }
                else
                {
                    item = new PodcastItem(false, listItem.podcast.podcastUID, allEpisodesClicked, PodcastItemLocation.PodcastTab);
                }
                item.updateFromServer(listItem.podcast, listItem.latestEpisode, listItem);
            }
            // Base path, origin resource and navigation URL are set again on every build, so
            // reused items get this response's values.
            if (item != null)
            {
                item.BasePath = basePath;
                item.OriginResource = originResource;
                item.NavigationUrl = listItem.navigationURL;
            }
            return item;
        }
        private PodcastItem createEpisodeItem(EpisodeListItem listItem, string basePath, string originResource)
        {
            PodcastItem item = null;
            // Same as createPodcastItem, but keyed by episode UID, and it builds an episode-type
            // item (first constructor argument true).
            if (listItem.podcast != null && listItem.episode != null)
            {
                if (currentPodcastItemsCache.ContainsKey(listItem.episode.episodeUID))
                {
                    item = currentPodcastItemsCache[listItem.episode.episodeUID];
                }
                else
                {
                    item = new PodcastItem(true, listItem.episode.episodeUID, allEpisodesClicked, PodcastItemLocation.PodcastTab);
                }
                item.updateFromServer(listItem.podcast, listItem.episode, listItem);
            }
            if (item != null)
            {
                item.BasePath = basePath;
                item.OriginResource = originResource;
                item.NavigationUrl = listItem.navigationURL;
            }
            return item;
        }
        private void linkToLivingItem(Podcast_LivingItemDisplayData displayItem, Podcast_LivingItemDisplayData playItem, PodcastGUIItemBase item)
        {
            if (item != null)
            {
                // Matching is by broadcast UID. The display link and the play link are checked
                // independently, so one item can receive both.
                if (displayItem != null && item.BroadcastUID == displayItem.LivingItemBroadcastUID)
                {
                    item.setLivingItemDisplayData(displayItem);
                }
                if (playItem != null && item.BroadcastUID == playItem.LivingItemBroadcastUID)
                {
                    item.setPlayItemDisplayData(playItem);
                }
            }
        }
        private void updateBrowseListView(BrowseListView response)
        {
            // The detail flag is cleared first, so a later playlist update sees a browse view.
            dataModel.IsPodcastDetailView = false;
            updateLeftSide(response);
            dataModel.setBreadcrumbs(response.breadcrumbs, breadcrumbClicked);
            // The current play and display items are read once per update and linked to every
            // rebuilt row, so indicators survive a refresh.
            Podcast_LivingItemDisplayData playItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentPlayItem<Podcast_LivingItemDisplayData>();
            Podcast_LivingItemDisplayData displayItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentDisplayItem<Podcast_LivingItemDisplayData>();
            List<Object> data = new List<object>();
            Dictionary<string, PodcastItem> newCache = new Dictionary<string, PodcastItem>();
            foreach (object listItem in response.data)
            {
                PodcastItem item = null;
                if (listItem is PodcastListItem)
                {
                    item = createPodcastItem(listItem as PodcastListItem, response.basePath, response.resource);
                }
                else if (listItem is EpisodeListItem)
                {
                    item = createEpisodeItem(listItem as EpisodeListItem, response.basePath, response.resource);
                }
                else
                {
                    // Entries that are neither podcasts nor episodes may become labels. If
                    // tryCreateBroadcastLabelItem returns null, the entry is skipped.
                    BroadcastLabelItem labelItem = BroadcastLabelItem.tryCreateBroadcastLabelItem(listItem, labelClicked);
                    if (labelItem != null)
                        data.Add(labelItem);
                }
                if (item != null)
                {
                    data.Add(item);
                    // Only podcast and episode rows go into the new cache, keyed by BroadcastUID.
                    // Labels are never cached.
                    newCache[item.BroadcastUID] = item;
                    linkToLivingItem(displayItem, playItem, item);
                }
            }
            // The old cache is dropped. Items not in this response are no longer reused by later
            // updates.
            currentPodcastItemsCache = newCache;

            dataModel.CurrentListData = data;
        }

        private void updateEpisodeListView(EpisodeListView response)
        {
            List<Object> data = new List<object>();

            // A response without data still replaces the list, with an empty one.
            if (response.data != null)
            {
                Podcast_LivingItemDisplayData playItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentPlayItem<Podcast_LivingItemDisplayData>();
                Podcast_LivingItemDisplayData displayItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentDisplayItem<Podcast_LivingItemDisplayData>();
                foreach (var item in response.data)
                {
                    // Rows without an episode are skipped. Each kept row gets the podcast of the
                    // last single-podcast view and this response's base path and resource.
                    if (item.episode != null)
                    {
                        EpisodeDetailItem ei = new EpisodeDetailItem(item, singlePodcast, PodcastItemLocation.PodcastTab);
                        ei.BasePath = response.basePath;
                        ei.OriginResource = response.resource;
                        linkToLivingItem(displayItem, playItem, ei);
                        data.Add(ei);
                    }
                }
            }
            dataModel.CurrentListData = data;
        }

        private void updateSinglePodcastView(SinglePodcastView response)
        {
            dataModel.IsPodcastDetailView = true;
            dataModel.IsTwoColumnsViewOn = false;
            // Reuses the browse-list cache when the podcast was listed before. If podcast or
            // latest episode is missing, item is null, and linkToLivingItem accepts that.
            var item = createPodcastItem(response.data, response.basePath, response.resource);
            singlePodcast = response.data.podcast;
            Podcast_LivingItemDisplayData playItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentPlayItem<Podcast_LivingItemDisplayData>();
            Podcast_LivingItemDisplayData displayItem = IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentDisplayItem<Podcast_LivingItemDisplayData>();
            linkToLivingItem(displayItem, playItem, item);
            dataModel.PodcastDetailView_Podcast = item;
            // The list is cleared here. The episode rows arrive through the follow-up request that
            // updateData starts.
            dataModel.CurrentListData = null;
        }
        #endregion Public Methods

        #region Recording
        public void recordSelectedItems(bool recordAsAudio)
        {
            foreach (PodcastGUIItemBase selectedItem in dataModel.SelectedGUIItems)
            {
                // Running items are skipped. A processing item is restarted from the beginning,
                // and any other item is queued in post-processing with the requested audio-only
                // flag.
                if (!selectedItem.ItemState.isRunning())
                {
                    if (selectedItem.ItemState.IsProcessing)
                        //Repeat recording
                        selectedItem.ItemState.RequestAction(ManagedItemState.Action.goToStart);
                    else
                    {
                        selectedItem.ItemState.setRecordAsAudio(recordAsAudio);
                        // The item state is passed for both parameters.
                        postProcessing.AddPodcastItem(selectedItem.ItemState, selectedItem.ItemState);
                    }
                }
            }
        }
        public void stopSelectedItems()
        {
            // Only running items are asked to stop; others are left alone.
            foreach (PodcastGUIItemBase selectedItem in dataModel.SelectedGUIItems)
            {
                if (selectedItem.ItemState.isRunning())
                {
                    selectedItem.ItemState.RequestAction(ManagedItemState.Action.goToStop);
                }
            }
        }
        #endregion
        #region Initialization
        public void initializePodcasts()
        {
            if (!initialized)
            {
                initialized = true;
                //Initialize recorded episodes dictionary in order to have an ability to update GUI by timer independent method
                PodcastRecordedEpisodes.Instance.Load(System.IO.Path.Combine(Config.PodcastFolder, "RecordedEpisodes_A12.txt"), onPodcastEpisodesRecordedCountChanged);
                // Runs through the navigation worker, so a navigation started before it completes
                // supersedes it; its BroadcastEpisodeAPI result is still dispatched.
                startNewWorkerAsync(BroadcastEpisodeAPI.getSubscribedEpisodes().Request);
            }
        }
        public void onInternetReconnected()
        {
            // Before initialization a reconnect is ignored; afterwards it always resets to the
            // home view.
            if (initialized)
                NavigateHome();
        }
        public void unitializePodcasts()
        {
            if (initialized)
            {
                // Saves the recorded-episodes data only if it was loaded. initialized is left set.
                PodcastRecordedEpisodes.Instance.Save();
            }
        }
        #endregion
        #region Recorded episodes count
        /// <summary>
        /// Stop podcast GUI-refreshing timer
        /// </summary>
        public void StopAutoUpdate()
        {
            // The suspended flag is set before the recording episodes are stopped. New subscribed
            // episodes that arrive while it is set do not start recording.
            dataModel.IsAutoUpdateSuspended = true;
            IxroVex.AllSubscribedPodcasts.Instance.doActionOnRecordingEpisodes(IxroVex.AllSubscribedPodcasts.ActionType.Stop);
        }
        /// <summary>
        /// Continue podcast GUI-refreshing timer
        /// </summary>
        public void ContinueAutoUpdate()
        {
            dataModel.IsAutoUpdateSuspended = false;
            // Clears the flag and resumes recording episodes held by the shared
            // subscribed-podcasts singleton.
            IxroVex.AllSubscribedPodcasts.Instance.doActionOnRecordingEpisodes(IxroVex.AllSubscribedPodcasts.ActionType.Resume);
        }

        public void CancelSubscribedPodcastsRecording()
        {
            // Cancels recording episodes without touching the suspended flag.
            IxroVex.AllSubscribedPodcasts.Instance.doActionOnRecordingEpisodes(IxroVex.AllSubscribedPodcasts.ActionType.Cancel);
        }
        public void UpdateLanguageFilter()
        {
            // Reapplies language settings from Config, then refreshes so the current list is
            // filtered by them.
            PodcastAPI.UpdatePodcastLanguageSettings(Config);
            refreshCurrentView();
        }
        #endregion

        #region Favorite State
        private void setFavorState(IEnumerable<PodcastItem> podcasts, bool setFav)
        {
            // Uses the three-argument favourite call. When favourites are removed, local
            // subscribed status is also reset after the server accepts the change.
            if (BroadcastAPI.setFavoriteStatus(TormeraServerBaseAPI.ResourceType.Podcast, podcasts.Select(podcast => podcast.ItemId), setFav))
            {
                refreshCurrentView();
                if (!setFav)
                    resetSubscribedStatus(podcasts);
            }
        }
        public void setSelectedItemsFavorState(bool setFav)
        {
            // Picks only items whose state would change. setFav true selects non-favourites, and
            // false selects favourites.
            setFavorState(dataModel.SelectedGUIItems.OfType<PodcastItem>().Where(item=>item.IsFavorite == !setFav), setFav);
        }
        /// <summary>
        /// This expects a podcast detail view to be shown; without its podcast it does nothing, as
        /// toggleSubscribeDetailView.
        /// </summary>
        public void switchDetailViewFavoriteState()
        {
            if (dataModel.PodcastDetailView_Podcast == null)
                return;
            List<PodcastItem> podcasts = new List<PodcastItem>();
            podcasts.Add(dataModel.PodcastDetailView_Podcast);
            // The detail podcast's favourite state is toggled.
            setFavorState(podcasts, !dataModel.PodcastDetailView_Podcast.IsFavorite);
        }
        #endregion

        #region Implementation of ActivityNotifier.IStateChangedListener
        public void setPlaylist(PlayList playlist)
        {
            this.playlist = playlist;
        }
        public void setSelectedItems(IList selectedItems)
        {
            // Listeners are removed from the old selection first, so only currently selected items
            // report activity changes back to this class.
            foreach (PodcastGUIItemBase item in dataModel.SelectedGUIItems)
            {
                item.ItemState.RemoveActivityChangeListener(this);
            }
            // Selected rows that are not PodcastGUIItemBase, such as labels, are filtered out.
            dataModel.SelectedGUIItems = selectedItems.OfType<PodcastGUIItemBase>().ToList();
            foreach (PodcastGUIItemBase item in dataModel.SelectedGUIItems)
            {
                item.ItemState.AddActivityChangeListener(this);
            }
            updateSelectionButtonsState();
        }
        public void updateSelectionButtonsState()
        {
            updateFavoringButtonsState();
            updateRecordingButtonsState();
        }
        public void updateFavoringButtonsState()
        {
            bool foundNonFavorites = false;
            bool foundFavorites = false;
            // Only PodcastItem rows count. With a mixed selection of favourites and
            // non-favourites, both buttons are enabled.
            foreach (PodcastItem item in dataModel.SelectedGUIItems.OfType<PodcastItem>())
            {
                if (item.IsFavorite)
                {
                    foundFavorites = true;
                }
                else
                {
                    foundNonFavorites = true;
                }
            }
            dataModel.IsFavoringEnabled = foundNonFavorites;
            dataModel.IsUnfavoringEnabled = foundFavorites;
        }
        public void updateRecordingButtonsState()
        {
            bool foundStoppedItems = false;
            bool foundRunningItems = false;
            bool foundVideoItems = false;
            foreach (PodcastGUIItemBase item in dataModel.SelectedGUIItems)
            {
                // Example: one running audio item and one stopped video item enable start, stop
                // and record-as-audio. A single stopped audio item enables only start.
                if (item.ItemState.isRunning())
                    foundRunningItems = true;
                else
                {
                    foundStoppedItems = true;
                    //Stopped items can be started as audio only
                    if (item.IsVideo)
                        foundVideoItems = true;
                }
            }
            dataModel.IsStartRecordingEnabled = foundStoppedItems;
            dataModel.IsStopRecordingEnabled = foundRunningItems;
            dataModel.IsRecordAsAudioEnabled = foundVideoItems;
        }
        public void updateMenuCommandsState4SelectedPodcastItems()
        {
            List<PodcastGUIItemBase> selectedItems = dataModel.SelectedGUIItems;
            // Whether playback can start depends only on the first selected item; an empty
            // selection disables it.
            dataModel.IsStartPlayingEnabled = (selectedItems.Count > 0) ? selectedItems[0].CanStartPlay : false;
            // Stopping, subscribing and unsubscribing are enabled when at least one selected item
            // qualifies.
            dataModel.IsStopPlayingEnabled = selectedItems.Exists(item => item.IsPlaying);
            dataModel.IsSubscribeAllowed = selectedItems.Exists(item => !item.IsSubscribed);
            dataModel.IsUnsubscribeAllowed = selectedItems.Exists(item => item.IsSubscribed);
        }
        void ActivityNotifier.IStateChangeListener.OnActivityStateChanged()
        {
            // Called by the item states registered in setSelectedItems; only the recording buttons
            // depend on activity.
            updateRecordingButtonsState();
        }
        void ActivityNotifier.IStateChangeListener.OnProcessingStateChanged()
        {
        }
        #endregion

        #region Drag and Drop
        private PodcastItem getPodcastItemAtIndex(int index)
        {
            List<Object> Items = dataModel.CurrentListData;
            // Out-of-range indexes and rows that are not PodcastItem, such as labels or episode
            // details, give null. The list itself must already be loaded.
            return (index < Items.Count && index >= 0) ? Items[index] as PodcastItem : null;
        }

        /// <summary>
        /// Only the first row with this podcast UID is updated. The loop relies on a podcast
        /// appearing once in the current list, and it does nothing while no list is loaded.
        /// </summary>
        private void onPodcastEpisodesRecordedCountChanged(string podcastUID, int count)
        {
            if (dataModel.CurrentListData == null)
                return;
            foreach (PodcastItem i in dataModel.CurrentListData.OfType<PodcastItem>())
            {
                if (i.PodcastUID == podcastUID)
                {
                    i.RecordedEpisodesCount = count;
                    break;
                }
            }
        }

        /// <summary>
        /// Dropping a row at its own index is ignored, so no server request is made.
        /// </summary>
        private void onDrop(DropInfo dropInfo)
        {
            if (dropInfo.DragInfo.Index == dropInfo.InsertIndex)
            {
                return;
            }

            int sourceIndex = -1;
            int targetIndex = -1;
            // Translates the drag and insert positions into list indexes. The row at the first
            // index is moved relative to the row at the second.
            DropInfo.defaultTranslateDragAndDropItems(dropInfo, out sourceIndex, out targetIndex);
            PodcastItem target = getPodcastItemAtIndex(sourceIndex);
            PodcastItem source = getPodcastItemAtIndex(targetIndex);
            if (target != null && source != null && target.ItemId != source.ItemId)
            {
                // Example: moving a row from index 5 to index 2 gives targetIndex < sourceIndex,
                // so the item is placed before the target. Moving it downward places it after.
                MoveItem(target.ItemId, source.ItemId, targetIndex < sourceIndex);
            }
        }
        private bool isSelectedItemDragable(DragInfo dragInfo)
        {
            PodcastItem listitem = getPodcastItemAtIndex(dragInfo.Index);
            return listitem != null && listitem.IsDragable;
        }

        public DragInfo.eDropTarget getDragTarget(DropInfo dropInfo)
        {
            // Starts as prohibited. It becomes source if the data model accepts the dragged type
            // and target if the row under the insert point does; if both hold, it becomes
            // sourceAndTarget.
            DragInfo.eDropTarget target = DragInfo.eDropTarget.prohibited;
            int sourceIndex = dropInfo.DragInfo.Index;
            int insertIndex = dropInfo.InsertIndex;
            PodcastItem target1 = getPodcastItemAtIndex(sourceIndex);
            if (target1 != null)
            {
                if (dataModel.isDropTargetForType(target1.DragTargetType))
                {
                    target = DragInfo.eDropTarget.source;
                }
                PodcastItem target2 = getPodcastItemAtIndex(insertIndex);
                if (target2 != null && target2.isDropTargetForType(target1.DragTargetType))
                {
                    if (target == DragInfo.eDropTarget.source)
                    {
                        target = DragInfo.eDropTarget.sourceAndTarget;
                    }
                    else
                    {
                        target = DragInfo.eDropTarget.target;
                    }
                }
            }

            return target;
        }
        private void MoveItem(int itemIdSource, int itemIdTarget, bool moveBefore)
        {
            DragAndDropAPI.eDropPosition dropPosition = moveBefore ? DragAndDropAPI.eDropPosition.before : DragAndDropAPI.eDropPosition.after;
            List<DragAndDropAPI.DragSourceItem> LstSource = new List<DragAndDropAPI.DragSourceItem>();
            // Builds a one-item reorder request for the server: the podcast list's sub-resource,
            // with the item IDs sent as strings.
            LstSource.Add(new DragAndDropAPI.DragSourceItem("broadcast", TormeraServerBaseAPI.ResourceType.Podcast, dragAndDropSubResource, itemIdSource.ToString()));
            DragAndDropAPI.DropTargetItem target = new DragAndDropAPI.DropTargetItem("broadcast", TormeraServerBaseAPI.ResourceType.Podcast, dragAndDropSubResource, itemIdTarget.ToString(), dropPosition.ToString());
            DragAndDropAPI DragDropRequest = DragAndDropAPI.DropItems(LstSource, target);
            // The request runs on the calling thread. Only an error-free reply triggers a refresh.
            DragDropRequest.Request();
            if (DragDropRequest.Error == null)
            {
                refreshCurrentView();
            }
        }
        #endregion

        #region Playlist Preview

        public void setItemDisplay(object o)
        {
            Podcast_LivingItemDisplayData displayItem = o as Podcast_LivingItemDisplayData;
            if (dataModel.CurrentListData != null && displayItem != null)
            {
                // Unlike the play-count callback, every row with a matching broadcast UID is
                // updated. The rows are copied to a list before ForEach runs.
                dataModel.CurrentListData.OfType<PodcastGUIItemBase>().ToList().ForEach(itm => { if (itm.BroadcastUID == displayItem.LivingItemBroadcastUID) { itm.setLivingItemDisplayData(displayItem); } });
            }
        }

        public void setItemPlay(object o)
        {
            Podcast_LivingItemDisplayData playItem = o as Podcast_LivingItemDisplayData;
            if (dataModel.CurrentListData != null && playItem != null)
            {
                // Mirrors setItemDisplay for the play indicator. Objects that are not podcast
                // display data are ignored.
                dataModel.CurrentListData.OfType<PodcastGUIItemBase>().ToList().ForEach(itm => { if (itm.BroadcastUID == playItem.LivingItemBroadcastUID) { itm.setPlayItemDisplayData(playItem); } });
            }
        }

        #endregion
    }
}
