/*
 * Runs the TV programs screen. Each user action takes a snapshot of request parameters from the
 * data model and starts a TVProgramsAPI request on a fresh BackgroundWorker. Completions are
 * passed back to the UI dispatcher. There, any result from a worker that is no longer current is
 * dropped. The rest go to updateData, which sorts the response by type into the data model's list,
 * left filter side and program details fields. A single-program response starts a second request
 * for that program's episodes. Refreshes are run one at a time through two flags. The player's
 * current display and play items are matched to list entries by episode UID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using jData.broadcast.tv;
using jData;
using IxroVex.Utils;
using IxroVex.TormeraServerAPI;
using IxroVex;
using SolneTor;
using BelsaTra.RSControls.ListBoxBehaviors;
using jData.broadcast;
using ManagedConfig;
using BelsaTra.Utils;



namespace TVPrograms
{
    public class TVProgramsBusinessLogic : ItemDisplaySetterInterface
    {
        #region construction and destruction
        /// <summary>
        /// Loads the minimal duration filter settings once from the config. After that,
        /// setMinimalDurationValues keeps the fields and the config the same.
        /// </summary>
        public TVProgramsBusinessLogic()
        {
            dataModel = new TVProgramsDataModel();

            minimalDuration = TVProgramsConfig.Instance.MinimalDuration;
            useMinimalDurationFilter = TVProgramsConfig.Instance.UseMinimalDurationFilter;
            _worker.WorkerSupportsCancellation = true;

        }
        #endregion

        #region public properties
        public TVProgramsDataModel DataModel { get { return dataModel; } }
        #endregion

        #region control logic of _worker
        /// <summary>
        /// Only the newest request's result matters. The old worker is asked to cancel, and its
        /// completion is ignored, so a late result cannot overwrite a newer one.
        /// </summary>
        public void startNewWorkerAsync(DoWorkEventHandler eventHandler)
        {
            // A BackgroundWorker cannot be started again while it is busy. So a new one is created
            // each time, and the old one is only asked to cancel.
            if (_worker.IsBusy)
            {
                _worker.CancelAsync();
            }
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;

            _worker.DoWork += eventHandler;
            _worker.RunWorkerCompleted += onNavigateDone;

            _worker.RunWorkerAsync();
        }
        private void onNavigateDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // The check runs inside the dispatched action. It therefore compares against whichever
            // worker is current when the action runs, not when the work finished.
            UIDispatcher.BeginInvoke(new Action(() =>
            {
                if (sender != _worker)
                {
                    return;
                }
                updateData(e.Result);
            }));
        }
        #endregion

        #region view methods
        /// <summary>
        /// Fills the program details header. If the response has no program, it falls back to an
        /// empty headline, not a favorite, and item id 0. The list is emptied here; the episode
        /// request started afterwards fills it.
        /// </summary>
        private void UpdateSingleProgramView(SingleProgramView singleProgramView)
        {
            dataModel.IsProgramDetailsView = true;
            dataModel.updateCommonViewData(singleProgramView);
            dataModel.IsTwoColumnsViewOn = false;
            if (singleProgramView.data == null || singleProgramView.data.program == null)
            {
                dataModel.ProgramDetailsView_Headline = string.Empty;
                dataModel.ProgramDetailsView_IsFavorite = false;
                dataModel.ProgramDetailsView_ItemId = 0;
            }
            else
            {
                dataModel.ProgramDetailsView_Headline = singleProgramView.data.program.programName + " - " + singleProgramView.data.program.channelName;
                dataModel.ProgramDetailsView_IsFavorite = singleProgramView.data.isFavorite == 1 ? true : false;
                dataModel.ProgramDetailsView_ItemId = singleProgramView.data.itemID;
            }

            dataModel.CurrentListData = new List<object>();
        }
        #endregion

        #region upload to server
        private void RequestTVProgramEpisodeList(string programUID)
        {
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.programEpisodeList(programUID, getCurrentParametersData()).Request));
        }

        /// <summary>
        /// With negateTwoColumnsFlag set, the parameters describe the opposite of the current
        /// two-column state. navigateInSameView uses this to ask for the layout the user is
        /// switching to. In two-column mode, the left filter type and the server values of the
        /// selected left items are sent. The tile count then leaves out the left side. When the
        /// duration filter is off, minDuration is sent as 0.
        /// </summary>
        private TVProgramsAPI_ParametersData getCurrentParametersData(bool negateTwoColumnsFlag =false)
        {
            var parametersData = new TVProgramsAPI_ParametersData();
            parametersData.basePath = dataModel.CurrentBasePath;
            if (negateTwoColumnsFlag ? ! dataModel.IsTwoColumnsViewOn : dataModel.IsTwoColumnsViewOn)
            {
                parametersData.useLeftFilterData = true;
                parametersData.leftFilterType = dataModel.CurrentLeftViewFilter;
                if (dataModel.LeftViewItems != null)
                {
                    parametersData.leftSelection = dataModel.LeftViewItems.Where(item => item.IsSelected == true).Select(item => item.ValueForServer).ToList<string>();
                }
                parametersData.tilesColumnCount = dataModel.TilesInfo.RowTilesCount_WithoutLeftSide;
            }
            else
            {
                parametersData.tilesColumnCount = dataModel.TilesInfo.RowTilesCount_IncludingLeftSide;
            }
            parametersData.itemsOrderType = dataModel.CurrentItemOrderType;
            parametersData.minDuration = useMinimalDurationFilter ? minimalDuration : 0;
            parametersData.query = dataModel.SearchText;
            return parametersData;
        }
        #endregion

        #region update from server response
        private void updateData(object requestObject)
        {
            // Only a TVProgramsAPI result is used. Any other result skips to the refresh
            // bookkeeping at the end.
            if (requestObject is TVProgramsAPI)
            {
                TVProgramsAPI tvRequest = requestObject as TVProgramsAPI;
                bool refreshRequestFlag = (tvRequest.RequestType == BroadcastAPI.eRequestType.refreshRequest);
                Autoscroll previousAutoscrollType = dataModel.ListBoxAutoscrollType;
                // During a refresh, autoscroll is turned off so the rebuilt list keeps its scroll
                // position. The earlier value is put back after the update.
                if (refreshRequestFlag == true)
                {
                    dataModel.ListBoxAutoscrollType = Autoscroll.Never;
                }
                if (tvRequest.Response is jData.broadcast.tv.BrowseListView)
                {
                    updateBrowseListView(tvRequest.Response as jData.broadcast.tv.BrowseListView);
                }
                else if (tvRequest.Response is SingleProgramView)
                {
                    SingleProgramView responseData = tvRequest.Response as SingleProgramView;
                    UpdateSingleProgramView(responseData);
                    if (responseData.data != null && responseData.data.program != null)
                    {
                        RequestTVProgramEpisodeList(responseData.data.program.programUID);
                    }
                }
                else if (tvRequest.Response is EpisodeListView)
                {
                    updateBrowseListView(tvRequest.Response as EpisodeListView);
                }

                if (refreshRequestFlag == true)
                {
                    dataModel.ListBoxAutoscrollType = previousAutoscrollType;
                }
            }

            // This runs for every completion that reaches here, whether or not it was a refresh. A
            // refresh asked for while the last one was running is started now, through the
            // dispatcher.
            isRefreshRequestInProgress = false;
            if (launchNewRefreshRequestAfterPreviousRequestIsAnswered)
            {
                launchNewRefreshRequestAfterPreviousRequestIsAnswered = false;
                UIDispatcher.BeginInvoke(new Action(() =>
                {
                    refreshCurrentView();
                }));
            }
        }

        /// <summary>
        /// Two-column mode needs a filter mode that can be recognized and at least one left item.
        /// Otherwise the left side is cleared. The selection-change flag is set to false before the
        /// items are replaced. Selected IDs go into a set so that each item's lookup is
        /// constant-time. Null items are skipped.
        /// </summary>
        private void updateLeftSide(jData.broadcast.BrowseListView response)
        {
            dataModel.IsLeftViewSelectionChangeHandlingAllowed = false;
            LeftViewFilterType? filterType = TVProgramsAPI_ParametersData.convertFilterStringToType(response.leftSideMode);
            if (filterType.HasValue && response.leftSideItems != null && response.leftSideItems.Count > 0)
            {
                dataModel.IsTwoColumnsViewOn = true;
                dataModel.CurrentLeftViewFilter = filterType.GetValueOrDefault();
                HashSet<int> selectedIds = new HashSet<int>();
                if (response.leftSideSelectedItems != null)
                {
                    foreach (int id in response.leftSideSelectedItems)
                    {
                        selectedIds.Add(id);
                    }
                }
                dataModel.LeftViewItems = response.leftSideItems.Where(item => item != null).Select(item => new TVProgramsLeftViewItem(item, selectedIds.Contains(item.itemID))).ToList<TVProgramsLeftViewItem>();
            }
            else
            {
                dataModel.IsTwoColumnsViewOn = false;
                dataModel.LeftViewItems = new List<TVProgramsLeftViewItem>();
            }
        }


        /// <summary>
        /// Passes showAllEpisodes as the click action, so clicking a program entry opens its list
        /// of all episodes. A program entry is linked to the current display and play items through
        /// its latest episode's UID.
        /// </summary>
        private TVProgramItem createProgramItem(ProgramListItem listItem, TVProgram_LivingItemDisplayData displayItem, TVProgram_LivingItemDisplayData playItem, string basePath, string resource)
        {
            var viewItem = new TVProgramItem(listItem, listItem.program, listItem.latestEpisode, false, showAllEpisodes, basePath, resource);
            if (displayItem != null && viewItem.EpisodeBroadcastUID == displayItem.LivingItemBroadcastUID)
            {
                viewItem.setLivingItemDisplayData(displayItem);
            }
            if (playItem != null && viewItem.EpisodeBroadcastUID == playItem.LivingItemBroadcastUID)
            {
                viewItem.setPlayItemDisplayData(playItem);
            }
            return viewItem;
        }

        private TVProgramItem createEpisodeItem(EpisodeListItem listItem, TVProgram_LivingItemDisplayData displayItem, TVProgram_LivingItemDisplayData playItem, string basePath, string resource)
        {
            var viewItem = new TVProgramItem(listItem, listItem.program, listItem.episode, true, showAllEpisodes, basePath, resource);
            if (displayItem != null && viewItem.EpisodeBroadcastUID == displayItem.LivingItemBroadcastUID)
            {
                viewItem.setLivingItemDisplayData(displayItem);
            }
            if (playItem != null && viewItem.EpisodeBroadcastUID == playItem.LivingItemBroadcastUID)
            {
                viewItem.setPlayItemDisplayData(playItem);
            }
            return viewItem;
        }

        /// <summary>
        /// Used for the episode list of a single program. Matching by episode UID works as in the
        /// other factories.
        /// </summary>
        private TVProgramItem createEpisodeItem(EpisodeDetailListItem listItem, TVProgram_LivingItemDisplayData displayItem, TVProgram_LivingItemDisplayData playItem, string basePath, string resource)
        {
            var viewItem = new TVProgramItem(listItem,basePath,resource);
            if (displayItem != null && viewItem.EpisodeBroadcastUID == displayItem.LivingItemBroadcastUID)
            {
                viewItem.setLivingItemDisplayData(displayItem);
            }
            if (playItem != null && viewItem.EpisodeBroadcastUID == playItem.LivingItemBroadcastUID)
            {
                viewItem.setPlayItemDisplayData(playItem);
            }
            return viewItem;
        }

        /// <summary>
        /// Keeps only EpisodeDetailListItem entries; all other entries in the response are left
        /// out. No entry is selected afterwards.
        /// </summary>
        private void updateBrowseListView(EpisodeListView response)
        {
            dataModel.IsProgramDetailsView = true;
            List<object> listData = new List<object>();
            TVProgramItem itemToSelect = null;
            TVProgram_LivingItemDisplayData currentlyPlayingItem = ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentPlayItem<TVProgram_LivingItemDisplayData>();
            TVProgram_LivingItemDisplayData currentlyDisplayedItem = ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentDisplayItem<TVProgram_LivingItemDisplayData>();

            foreach (var item in response.data)
            {
                if (item is EpisodeDetailListItem)
                {
                    listData.Add(createEpisodeItem(item as EpisodeDetailListItem, currentlyDisplayedItem, currentlyPlayingItem, response.basePath, response.resource));
                }
            }

            dataModel.CurrentListData = listData;
            dataModel.SelectedTVItem = itemToSelect;
        }

        /// <summary>
        /// Program and episode entries missing their program or episode are left out. The program
        /// entry equal to the user's last selected program, compared by program UID, is selected
        /// again. Any other entry becomes a label only if tryCreateBroadcastLabelItem returns one.
        /// </summary>
        private void updateBrowseListView(jData.broadcast.tv.BrowseListView response)
        {
            dataModel.IsProgramDetailsView = false;
            dataModel.updateCommonViewData(response);
            updateLeftSide(response);
            TVProgram_LivingItemDisplayData currentlyPlayingItem = ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentPlayItem<TVProgram_LivingItemDisplayData>();
            TVProgram_LivingItemDisplayData currentlyDisplayedItem = ItemDisplayAndPlayerBusinessLogic.Instance.getCurrentDisplayItem<TVProgram_LivingItemDisplayData>();

            List<object> listData = new List<object>();
            TVProgramItem itemToSelect = null;

            foreach (var item in response.data)
            {
                if (item is ProgramListItem) 
                {
                    ProgramListItem progItem = (item as ProgramListItem);
                    if(progItem.latestEpisode != null && progItem.program !=null)
                    { 
                        TVProgramItem viewItem = createProgramItem(item as ProgramListItem, currentlyDisplayedItem, currentlyPlayingItem, response.basePath, response.resource);
                        listData.Add(viewItem);
                        if (viewItem.Equals(dataModel.LastProgramSelectedByUser))
                        {
                            itemToSelect = viewItem;
                        }
                    }
                }
                else if (item is EpisodeListItem)
                {
                    EpisodeListItem epItem = (item as EpisodeListItem);
                    if (epItem.episode != null && epItem.program!=null)
                    {
                        listData.Add(createEpisodeItem(item as EpisodeListItem, currentlyDisplayedItem, currentlyPlayingItem, response.basePath, response.resource));
                    }
                }
                else
                {
                    BroadcastLabelItem labelItem = BroadcastLabelItem.tryCreateBroadcastLabelItem(item, labelClicked);
                    if (labelItem != null)
                    {
                        listData.Add(labelItem);
                    }
                }
            }

            dataModel.CurrentListData = listData;
            dataModel.SelectedTVItem = itemToSelect;
            dataModel.setBreadcrumbs(response.breadcrumbs, breadcrumbClicked);
        }
        #endregion

        #region actions
        /// <summary>
        /// A null breadcrumb is ignored; labels navigate only when they are marked navigable.
        /// </summary>
        private void breadcrumbClicked(BreadcrumbItem breadcrumbItem)
        {
            if (breadcrumbItem != null)
            {
                navigateToUrl(breadcrumbItem.NavigationUrl);
            }
        }

        private void labelClicked(BroadcastLabelItem labelItem)
        {
            if (labelItem.IsNavigable)
            {
                navigateToUrl(labelItem.NavigationURL);
            }
        }

        /// <summary>
        /// Navigates with an empty URL, so the server stays on the current view but gets parameters
        /// for the toggled two-column state.
        /// </summary>
        public void navigateInSameView(bool negateTwoColumnsFlag)
        {
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData(negateTwoColumnsFlag);
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigate(string.Empty, parametersData).Request));
        }

        public void navigateToUrl(string relativeUrl)
        {
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData(); // tato metoda neovlivnuje zadny "aktualni navigation parameter", proto nemusi mit leftside opacnou

            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigate(relativeUrl, parametersData).Request));
        }

        /// <summary>
        /// While a refresh is running, further calls only set the pending flag. Any number of calls
        /// in that time leads to a single follow-up refresh, which updateData starts.
        /// </summary>
        public void refreshCurrentView()
        {
            if (isRefreshRequestInProgress)                     // nechceme mit vice spustenych refresh requestu najednou
            {
                launchNewRefreshRequestAfterPreviousRequestIsAnswered = true;
                return;
            }
            isRefreshRequestInProgress = true;
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.refresh(parametersData).Request));
        }

        /// <summary>
        /// Clears the selected left items so the new filter type starts with no selection.
        /// </summary>
        public void changeFilterType()
        {
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
            parametersData.leftSelection.Clear();
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigate(string.Empty, parametersData).Request));
        }

        public void showAllEpisodes(BroadcastItem tvProgramItem)
        {
            if (tvProgramItem!=null && string.IsNullOrEmpty(tvProgramItem.AllEpisodesNavigationUri) == false)
            {
                TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
                startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigate(tvProgramItem.AllEpisodesNavigationUri, parametersData).Request));
            }
        }

        public void navigateBack()
        {
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigateBack(parametersData).Request));
        }

        /// <summary>
        /// The search text is reset before the snapshot is taken, so the home request carries an
        /// empty query.
        /// </summary>
        public void navigateHome()
        {
            dataModel.resetSearchTextTo(string.Empty);
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.navigateHome(parametersData).Request));
        }

        public void search()
        {
            TVProgramsAPI_ParametersData parametersData = getCurrentParametersData();
            startNewWorkerAsync(new DoWorkEventHandler(TVProgramsAPI.search(dataModel.SearchText, parametersData).Request));
        }

        public int getMinimalDuration()
        {
            return minimalDuration;
        }

        public bool getUseMinimalDurationFilter()
        {
            return useMinimalDurationFilter;
        }

        /// <summary>
        /// Does nothing if neither value changed. Otherwise it stores both values in the fields and
        /// the config, then refreshes so the list uses the new minDuration.
        /// </summary>
        public void setMinimalDurationValues(int newMinimalDuration, bool newUseMinimalDurationFilter)
        {
            if (newMinimalDuration!=minimalDuration || newUseMinimalDurationFilter!=useMinimalDurationFilter)
            {
                minimalDuration = newMinimalDuration;
                TVProgramsConfig.Instance.MinimalDuration = newMinimalDuration;
            
                useMinimalDurationFilter = newUseMinimalDurationFilter;
                TVProgramsConfig.Instance.UseMinimalDurationFilter = newUseMinimalDurationFilter;

                refreshCurrentView();
            }
        }

        public void applyFavoriteButtonState()
        {
            // An itemID of -1 means there is no item the button applies to. In details view the
            // program header is used. In the list view, a selected program entry is used, but not
            // a single episode.
            int itemID = -1;
            bool favoritesState = false;
            if (dataModel.IsProgramDetailsView)
            {
                itemID = dataModel.ProgramDetailsView_ItemId;
                favoritesState = dataModel.ProgramDetailsView_IsFavorite;
            }
            else if((dataModel.SelectedTVItem is TVProgramItem) && ! (dataModel.SelectedTVItem as TVProgramItem).IsSingleEpisode) 
            {
                TVProgramItem item = dataModel.SelectedTVItem as TVProgramItem;
                itemID = item.ItemId;
                favoritesState = item.IsFavorite;
            }
            if (itemID >= 0)
            {
                bool favor = (dataModel.FavoritesButtonState == TVProgramsDataModel.FavoritesButtonStateType.Favor) ? true : false;
                // The server is called only when the button state differs from the item's current
                // favorite state. The refresh that follows reloads the state.
                if (favoritesState != favor)
                {
                    List<int> itemIDsList = new List<int>();
                    itemIDsList.Add(itemID);
                    BroadcastAPI.setFavoriteStatus(TormeraServerBaseAPI.ResourceType.TV, itemIDsList, favor);
                    refreshCurrentView();
                }
            }
        }
        #endregion

        /// <summary>
        /// Every list entry whose episode UID matches is linked, so a program entry and an episode
        /// entry for the same episode can both be linked. The list is copied with ToList before it
        /// is walked.
        /// </summary>
        public void setItemDisplay(object o)
        {
            TVProgram_LivingItemDisplayData tvLivingItem = o as TVProgram_LivingItemDisplayData;
            if (dataModel.CurrentListData != null && tvLivingItem != null)
            {
                dataModel.CurrentListData.OfType<TVProgramItem>().ToList().ForEach(itm =>
                {
                    if (itm.EpisodeBroadcastUID == tvLivingItem.LivingItemBroadcastUID)
                    {
                        itm.setLivingItemDisplayData(tvLivingItem);
                    }
                });
            }
        }

        public void setItemPlay(object o)
        {
            TVProgram_LivingItemDisplayData tvLivingItem = o as TVProgram_LivingItemDisplayData;
            if (dataModel.CurrentListData != null && tvLivingItem != null)
            {
                dataModel.CurrentListData.OfType<TVProgramItem>().ToList().ForEach(itm =>
                {
                    if (itm.EpisodeBroadcastUID == tvLivingItem.LivingItemBroadcastUID)
                    {
                        itm.setPlayItemDisplayData(tvLivingItem);
                    }
                });
            }
        }
    

        #region member constants and variables
        /// <summary>
        /// The following fields are the shared state of the flow above. _worker is always the
        /// current request. The two refresh flags serialize refreshes. The duration values are
        /// copied into every parameter snapshot.
        /// </summary>
        TVProgramsDataModel dataModel;
        BackgroundWorker _worker = new BackgroundWorker();
        bool isRefreshRequestInProgress = false;
        bool launchNewRefreshRequestAfterPreviousRequestIsAnswered = false;
        int minimalDuration;
        bool useMinimalDurationFilter;
        #endregion
    }
}
