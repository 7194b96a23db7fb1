/*
 * Abstract base for the search tabs that fetches artist albums, top artists and chart compilations
 * in the background, keeps the wished flags of every shown item in step with the wishlist, and
 * works out context menu state. Each fetch kind keeps one BackgroundWorker field: a new request
 * cancels the previous worker, runs the server call off the UI thread, then hands the result to
 * UIDispatcher.BeginInvoke, where results for a proposal or genre that is no longer current are
 * dropped. After a list is replaced in DataModel, updateAddedItemsWishedState marks its items
 * against WishInformation's current wishes. Wish toggles go to the wishlist business logic taken
 * in the constructor. Subclasses supply the search itself and the artists and tracks they
 * currently show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using jData.media;
using log4net;
using ManagedInterfaces;
using NewArtistBrowser;
using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;
using SearchMusic;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// The methods in the final region answer IWishTriggerHelper and ISearchProposalTypeProvider;
	/// state shared between the fetch workers and the UI thread lives in DataModel.
	/// </summary>
	public abstract class SearchBusinessLogicBase : IWishTriggerHelper, ISearchProposalTypeProvider
	{
        #region Fields and Constructor

        /// <summary>
        /// Taken once in the constructor; the only target of the add and remove calls made by
        /// triggerWishesInCurrentSelection and setItemWishedState.
        /// </summary>
        private WishlistBusinessLogicInterface wishlistBL;
        /// <summary>
        /// Used by isSearchAllowed and isRecordAllowed through doMusicRocketStandardCheck.
        /// </summary>
        private IFeaturesValidator featuresValidator;

        /// <summary>
        /// Passed, together with the strength flag below, into every SearchArtistGUIData built here
        /// for own and top artists; both stay false unless a subclass sets them.
        /// </summary>
        protected bool showWishedInformationOnArtists;
        protected bool showStrengthInformationOnArtists;
        /// <summary>
        /// Optional callback; RefreshButtonStateAfterWish runs it at background priority, and only
        /// when TormeraInfo.Instance.IsStashPC is true.
        /// </summary>
        public Action actionRefreshControlsAfterWish;

        /// <summary>
        /// Starts as Proposals.All and is returned by getRequiredSearchProposalsTypes, so a
        /// subclass narrows the allowed proposal kinds by changing it.
        /// </summary>
        protected Proposals requiredSearchProposalsTypes;

        /// <summary>
        /// Holds only the latest album fetch; each new request asks the previous worker to cancel
        /// and replaces it.
        /// </summary>
        private BackgroundWorker workerArtistAlbums;
        private BackgroundWorker workerTopArtistsGenres;
        /// <summary>
        /// Set to true once any compilations fetch has finished its server call, whether or not
        /// data came back; from then on InitTopCharts no longer starts a fetch.
        /// </summary>
        private bool isTopChartInitFromTopSongsTab = false;
        private BackgroundWorker workerCompilations;

        /// <summary>
        /// Only stored here by SetTabSwitchAction; subclasses read it.
        /// </summary>
        protected Action tabSwitch = null;

		/// <summary>
		/// DataModel is set before anything else so the members below can use it; wish
		/// functionality starts off until a subclass sets IsWishFunctionalityAvailable.
		/// </summary>
		protected SearchBusinessLogicBase(ITormeraInterfaces tormeraInterfaces, SearchMusicDataModelBase dataModel)
		{
            this.DataModel = dataModel;

            wishlistBL = tormeraInterfaces.getWishlistBussinessLogic();
            featuresValidator = tormeraInterfaces.getFeaturesValidator();

            requiredSearchProposalsTypes = Proposals.All;
            IsWishFunctionalityAvailable = false;
        }

        #endregion

        #region Implementation of ISearchBusinessLogicBase

        public SearchMusicDataModelBase DataModel { get; private set; }

        /// <summary>
        /// Subclasses decide how forceRefresh changes the reload.
        /// </summary>
        public abstract void refreshCurrentSearch(bool forceRefresh = false);

        /// <summary>
        /// Called by startNewSearch only after the previous search has been stopped and the model
        /// cleared.
        /// </summary>
        protected abstract void startSearchForCurrentProposal();

        /// <summary>
        /// No-op by default; subclasses that allow dragging results override it.
        /// </summary>
        public virtual void startDrag(IList<SearchResultData> searchResults)
		{ }

        /// <summary>
        /// Returns null unless overridden, so callers must handle a null list.
        /// </summary>
        public virtual List<SearchPluginInfo> GetPluginListFor_EAudioVideo(EAudioVideo mediaType)
        {
            return null;
        }

        /// <summary>
        /// Rebuilds the own-artist list from the music organizer's artist names, clears the simple
        /// view before rebuilding it, then resets every wished flag against the current artist
        /// wishes so stale flags from a previous list do not survive.
        /// </summary>
        public void refreshOwnArtists()
        {
            this.DataModel.OwnArtists = MOP.MoTabHolder.MusicOrganizerManaged.getMusicArtists().Select((artistName) => { return new SearchArtistGUIData(artistName, showWishedInformationOnArtists, showStrengthInformationOnArtists); }).ToList();
            this.DataModel.OwnArtists_SimpleView.Clear();
            this.DataModel.rebuildOwnArtists_SimpleView();

            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
        }

        /// <summary>
        /// The order matters: the running search is stopped first (true tells overrides another
        /// search follows), the tab's last result is recorded while the previous results are still
        /// in the model, and only then is the model cleared and the new search started.
        /// </summary>
        public void startNewSearch()
        {
            DataModel.IsNormalView = true;
            StopSearch(true);
            DataModel.updateLastSearchResultForTab(DataModel.SelectedTab);
            DataModel.clearSearchDataModel(true);
            startSearchForCurrentProposal();
        }
        /// <summary>
        /// The base only drops the searching flag; overrides stop their own work and receive the
        /// same argument.
        /// </summary>
        public virtual void StopSearch(bool anotherSearchIsStarted)
        {
            DataModel.IsSearching = false;
        }
        /// <summary>
        /// Handlers for the "more" entries of the top, own and chart artist lists, supplied by
        /// subclasses.
        /// </summary>
        public abstract void Click_More_TopArtists(SearchArtistGUIData_MoreButton btn);
        public abstract void Click_More_OwnArtists(SearchArtistGUIData_MoreButton btn);
        public abstract void Click_More_TopCharts(SearchArtistGUIData_MoreButton btn);

        #endregion

        #region Album fetching/filtering

        /// <summary>
        /// Does nothing while the album list is hidden. The current proposal is captured as the
        /// worker argument so onNewArtistAlbums can tell later whether the result still belongs to
        /// what is shown.
        /// </summary>
        protected void getArtistAlbumsFromServer()
        {
            if (DataModel.IsArtistAlbumsListVisible)
            {
                if (workerArtistAlbums != null)
                {
                    workerArtistAlbums.CancelAsync();
                }
                workerArtistAlbums = new BackgroundWorker();
                workerArtistAlbums.DoWork += new DoWorkEventHandler(fetchArtistAlbumsAsync);
                workerArtistAlbums.WorkerSupportsCancellation = true;
                workerArtistAlbums.RunWorkerAsync(DataModel.CurrentSearchProposal);
            }
        }

        /// <summary>
        /// Runs on the worker thread. The result always starts with an entry built from the artist
        /// itself, so even a null server result yields a one-item list; each returned album
        /// follows, tagged with the artist's name and uid.
        /// </summary>
        private void fetchArtistAlbumsAsync(object sender, DoWorkEventArgs e)
        {
            SearchProposalItem artist = e.Argument as SearchProposalItem;

            AlbumResultSet albReSet = TormeraServerAPI.ArtistBrowserAPI.getAlbumsOfArtist(artist.ArtistUid, String.Empty);

            if (e.Cancel) return;

            List<SearchAlbumData> result = new List<SearchAlbumData>();
            
            result.Add(new SearchAlbumData(artist));

            if (albReSet != null)
            {
                foreach (Album a in albReSet.data)
                {
                    result.Add(new SearchAlbumData(a, artist.ArtistName, artist.ArtistUid));
                }
            }

            // DataModel is only changed on the UI thread, so the result is handed over through the
            // dispatcher.
            UIDispatcher.BeginInvoke(() => onNewArtistAlbums(artist, result));
        }

        /// <summary>
        /// The reference check drops results for an artist the user has already left. Wished flags
        /// are set before CurrentAlbums is assigned: entries that are not all-album items are
        /// compared with album wishes, and all-album entries with artist wishes.
        /// </summary>
        private void onNewArtistAlbums(SearchProposalItem artist, List<SearchAlbumData> albums)
        {
            if (this.DataModel.CurrentSearchProposal == artist)
            {
                if (albums != null && albums.Count > 0)
                {
                    updateAddedItemsWishedState(getAlbumsAsListOfAlbumWishes(albums), WishInformation.Instance.RetrieveWishedAlbums(), true);
                    updateAddedItemsWishedState(getAllAlbumAsListOfArtistWishes(albums), WishInformation.Instance.RetrieveWishedArtists(), true);
                }
                this.DataModel.CurrentAlbums = albums;
            }
        }

        #endregion

        #region Check for wished items and set state

        /// <summary>
        /// Linear scan using isSameWish rather than reference equality; a null item or a null list
        /// gives false.
        /// </summary>
        private static bool isWishItemInWishesList(BaseWish item, IEnumerable<BaseWish> wishes)
        {
            if (item != null && wishes != null)
            {
                foreach (var wish in wishes)
                {
                    if (item.isSameWish(wish))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the flag on each matching item; non-matching items are cleared only when
        /// unwishAllOthers is true. Example: items A and B with wishes {A}: with true, A is wished
        /// and B unwished; with false, A is wished and B keeps its old flag. A null list on either
        /// side changes nothing.
        /// </summary>
        protected static void updateAddedItemsWishedState(IEnumerable<IWishableItem> searchItems, IEnumerable<BaseWish> addedWishes, bool unwishAllOthers)
        {
            if (searchItems != null && addedWishes != null)
            {
                foreach (var item in searchItems)
                {
                    if (isWishItemInWishesList(item.getWishItem(), addedWishes))
                    {
                        item.setWished(true);
                    }
                    else if (unwishAllOthers)
                    {
                        item.setWished(false);
                    }
                }
            }
        }

        /// <summary>
        /// Only clears flags: an item is touched only if it is currently wished and found among the
        /// removed wishes, so unwished items are never marked.
        /// </summary>
        protected static void updateRemovedItemsWishedState(IEnumerable<IWishableItem> searchItems, IEnumerable<BaseWish> removedWishes)
        {
            if (searchItems != null && removedWishes != null)
            {
                foreach (var item in searchItems)
                {
                    if (item.isWished() && isWishItemInWishesList(item.getWishItem(), removedWishes))
                    {
                        item.setWished(false);
                    }
                }
            }
        }

        /// <summary>
        /// Null in gives null out, which the update methods treat as nothing to do. Cast is lazy,
        /// so an element that is not an IWishableItem throws InvalidCastException only when
        /// enumerated.
        /// </summary>
        protected static IEnumerable<IWishableItem> safeCastToWishableItems(IList list)
        {
            if (list != null)
            {
                return list.Cast<IWishableItem>();
            }

            return null;
        }

        /// <summary>
        /// Full resync of every list against WishInformation: own and top artists and all-album
        /// entries against artist wishes, albums and compilations against album wishes, and the
        /// subclass artist and track lists against their own kinds.
        /// </summary>
        public virtual void UpdateAfterWishlistChanged()
        {
            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.TopArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
            updateAddedItemsWishedState(getAllAlbumAsListOfArtistWishes(this.DataModel.CurrentAlbums), WishInformation.Instance.RetrieveWishedArtists(), true);
            updateAddedItemsWishedState(getAlbumsAsListOfAlbumWishes(this.DataModel.CurrentAlbums), WishInformation.Instance.RetrieveWishedAlbums(), true);
            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.Compilations), WishInformation.Instance.RetrieveWishedAlbums(), true);
            updateAddedItemsWishedState(getCurrentWishableArtists(), WishInformation.Instance.RetrieveWishedArtists(), true);
            updateAddedItemsWishedState(getCurrentWishableTracks(), WishInformation.Instance.RetrieveWishedTracks(), true);
        }

        /// <summary>
        /// Picks the wish list matching the subtype of item; any other type, or null, gives false.
        /// </summary>
        private bool isItemWished(BaseWish item)
        {
            if (item is ArtistWish)
            {
                return isWishItemInWishesList(item, WishInformation.Instance.RetrieveWishedArtists());
            }
            else if (item is AlbumWish)
            {
                return isWishItemInWishesList(item, WishInformation.Instance.RetrieveWishedAlbums());
            }
            else if (item is TrackWish)
            {
                return isWishItemInWishesList(item, WishInformation.Instance.RetrieveWishedTracks());
            }

            return false;
        }

        public void updateItemWishedState(IWishableItem item)
        {
            item.setWished(isItemWished(item.getWishItem()));
        }

        /// <summary>
        /// Each list is compared only with added wishes of its own kind, while the current
        /// selection is compared with all of them. With unwishAllOthers true, a kind absent from
        /// addedWishes leaves an empty filter, so every item of that kind is unwished; for example,
        /// passing only artist wishes clears all album and track flags.
        /// </summary>
        public virtual void updateAddedWishes(IEnumerable<BaseWish> addedWishes, bool unwishAllOthers)
        {
            if (addedWishes != null)
            {
                // Update Artists
                var addedArtistWishes = addedWishes.Where(item => item is ArtistWish);
                updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), addedArtistWishes, unwishAllOthers);
                updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.TopArtists), addedArtistWishes, unwishAllOthers);
                updateAddedItemsWishedState(getAllAlbumAsListOfArtistWishes(this.DataModel.CurrentAlbums), addedArtistWishes, unwishAllOthers);
                updateAddedItemsWishedState(getCurrentWishableArtists(), addedArtistWishes, unwishAllOthers);

                // Update Albums
                var addedAlbumWishes = addedWishes.Where(item => item is AlbumWish);
                updateAddedItemsWishedState(getAlbumsAsListOfAlbumWishes(this.DataModel.CurrentAlbums), addedAlbumWishes, unwishAllOthers);
                updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.Compilations), addedAlbumWishes, unwishAllOthers);

                // Update Tracks
                var addedTrackWishes = addedWishes.Where(item => item is TrackWish);
                updateAddedItemsWishedState(getCurrentWishableTracks(), addedTrackWishes, unwishAllOthers);

                // Update current List Selection
                updateAddedItemsWishedState(this.DataModel.CurrentSelectedWishableItems, addedWishes, unwishAllOthers);
            }
        }

        /// <summary>
        /// removedWishes must not be null, because Where is called on it without a check. Lists are
        /// filtered by kind as in updateAddedWishes, but only flags already set are cleared.
        /// </summary>
        public virtual void updateRemovedWishes(IEnumerable<BaseWish> removedWishes)
        {
            // Update Artists
            var removedArtistWishes = removedWishes.Where(item => item is ArtistWish);
            updateRemovedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), removedArtistWishes);
            updateRemovedItemsWishedState(safeCastToWishableItems(this.DataModel.TopArtists), removedArtistWishes);
            updateRemovedItemsWishedState(getAllAlbumAsListOfArtistWishes(this.DataModel.CurrentAlbums), removedArtistWishes);
            updateRemovedItemsWishedState(getCurrentWishableArtists(), removedArtistWishes);

            // Update Albums
            var removedAlbumWishes = removedWishes.Where(item => item is AlbumWish);
            updateRemovedItemsWishedState(getAlbumsAsListOfAlbumWishes(this.DataModel.CurrentAlbums), removedAlbumWishes);
            updateRemovedItemsWishedState(safeCastToWishableItems(this.DataModel.Compilations), removedAlbumWishes);

            // Update Tracks
            var removedTrackWishes = removedWishes.Where(item => item is TrackWish);
            updateRemovedItemsWishedState(getCurrentWishableTracks(), removedTrackWishes);

            // Update current List Selection
            updateRemovedItemsWishedState(this.DataModel.CurrentSelectedWishableItems, removedWishes);
        }

        #endregion

        #region Wish management (and helpers)

        /// <summary>
        /// All-album entries stand for the artist as a whole, so they are compared with artist
        /// wishes; returns null for a null list.
        /// </summary>
        private IEnumerable<IWishableItem> getAllAlbumAsListOfArtistWishes(List<SearchAlbumData> albums)
        {
            if (albums == null)
            {
                return null;
            }

            return albums.Where(item => item.IsAllAlbum).Cast<IWishableItem>();
        }

        /// <summary>
        /// The complement of the method above: every entry that is not an all-album item is
        /// compared with album wishes.
        /// </summary>
        private IEnumerable<IWishableItem> getAlbumsAsListOfAlbumWishes(List<SearchAlbumData> albums)
        {
            if (albums == null)
            {
                return null;
            }

            return albums.Where(item => !item.IsAllAlbum).Cast<IWishableItem>();
        }

        /// <summary>
        /// Toggles the selection as a whole: if any selected item is unwished, only the unwished
        /// ones are added; if all are wished, all are removed. Example: {A wished, B unwished} adds
        /// B; {A wished, B wished} removes both. Duplicate wishes are skipped via List.Contains.
        /// Flags are not set here, and an empty selection makes no wishlist call but still
        /// refreshes controls.
        /// </summary>
        public void triggerWishesInCurrentSelection()
        {
            List<BaseWish> wishesInCurrentSelection = new List<BaseWish>();

            bool atLeastOneItemIsUnwished = DataModel.CurrentSelectedWishableItems.Any(item => !item.isWished());
            foreach (var item in DataModel.CurrentSelectedWishableItems)
            {
                // Skips items already in the target state: when adding, the wished ones; when
                // removing, none, since all are wished.
                if (item.isWished() == atLeastOneItemIsUnwished) continue;
                var wish = item.getWishItem();
                if (!wishesInCurrentSelection.Contains(wish))
                {
                    wishesInCurrentSelection.Add(wish);
                }
            }

            if (wishesInCurrentSelection.Count > 0)
            {
                if (atLeastOneItemIsUnwished)
                {
                    wishlistBL.addWishesToCurrentWishlist(wishesInCurrentSelection, !this.DataModel.isTabAllowedInMusicRocketStandard());
                }
                else
                {
                    wishlistBL.removeWishesFromCurrentWishlist(wishesInCurrentSelection);
                }
            }

            RefreshButtonStateAfterWish();
        }

        /// <summary>
        /// Unlike triggerWishesInCurrentSelection, the item's flag is set locally before the
        /// wishlist call. A null item makes no call, but the control refresh still runs.
        /// </summary>
        public void setItemWishedState(IWishableItem wishableItem, bool wish)
        {
            if (wishableItem != null)
            {
                List<BaseWish> wishesInCurrentSelection = new List<BaseWish>();
                wishesInCurrentSelection.Add(wishableItem.getWishItem());

                wishableItem.setWished(wish);

                if (wish)
                {
                    wishlistBL.addWishesToCurrentWishlist(wishesInCurrentSelection, !this.DataModel.isTabAllowedInMusicRocketStandard());
                }
                else
                {
                    wishlistBL.removeWishesFromCurrentWishlist(wishesInCurrentSelection);
                }
            }

            RefreshButtonStateAfterWish();
        }

        /// <summary>
        /// Background priority lets pending higher-priority dispatcher work run first; IsStashPC is
        /// read when the queued action runs, not when it is queued.
        /// </summary>
        private void RefreshButtonStateAfterWish()
        {
            if (actionRefreshControlsAfterWish != null)
            {
                UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        if (TormeraInfo.Instance.IsStashPC)
                        {
                            actionRefreshControlsAfterWish();
                        }
                    }));
            }
        }

        /// <summary>
        /// Subclass lists used in every wish sync; returning null is allowed, because the update
        /// methods skip null.
        /// </summary>
        protected abstract IEnumerable<IWishableItem> getCurrentWishableArtists();

        protected abstract IEnumerable<IWishableItem> getCurrentWishableTracks();

        #endregion

        #region Top Artists

        /// <summary>
        /// Fetches only when the genre actually differs, so choosing the same genre again does
        /// nothing; refreshTopArtists is the path that forces a reload.
        /// </summary>
        public void onTopArtistsGenreChanged(GenreItem genre)
        {
            if (this.DataModel.CurrentTopArtistsGenre != genre)
            {
                performTopArtistsUpdate(genre);
            }
        }

        public void refreshTopArtists()
        {
            performTopArtistsUpdate(this.DataModel.CurrentTopArtistsGenre);
        }

        /// <summary>
        /// The genre is stored and TopArtists set to null before the worker starts, so the list is
        /// empty while loading, and updateTopArtists can compare its result against this genre.
        /// </summary>
        private void performTopArtistsUpdate(GenreItem genre)
        {
            if (workerTopArtistsGenres != null)
            {
                workerTopArtistsGenres.CancelAsync();
            }

            this.DataModel.CurrentTopArtistsGenre = genre;
            this.DataModel.TopArtists = null;

            workerTopArtistsGenres = new BackgroundWorker();
            workerTopArtistsGenres.DoWork += new DoWorkEventHandler(fetchTopArtistsAsync);
            workerTopArtistsGenres.WorkerSupportsCancellation = true;
            workerTopArtistsGenres.RunWorkerAsync(genre);
        }

        /// <summary>
        /// The genre uid is read from DataModel when the worker runs, with an empty string when no
        /// genre is set; the argument is used only to tag the result for the staleness check.
        /// </summary>
        private void fetchTopArtistsAsync(object sender, DoWorkEventArgs e)
        {
            GenreItem genreItem = e.Argument as GenreItem;
            string genreUid = (this.DataModel.CurrentTopArtistsGenre != null) ? this.DataModel.CurrentTopArtistsGenre.GenreUID : string.Empty;
            List<ArtistData> artistsData = ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistsForGenreUID(genreUid, 200);

            UIDispatcher.BeginInvoke(() => updateTopArtists(genreItem, artistsData));
        }

        /// <summary>
        /// A result whose genre is no longer current is dropped. Otherwise the list is replaced,
        /// the simple view rebuilt from it, and flags reset against artist wishes.
        /// </summary>
        private void updateTopArtists(GenreItem genreItem, List<ArtistData> artistsData)
        {
            if (this.DataModel.CurrentTopArtistsGenre == genreItem)
            {
                List<SearchArtistGUIData> results = new List<SearchArtistGUIData>(artistsData.Select((item) => { return new SearchArtistGUIData(item, showWishedInformationOnArtists, showStrengthInformationOnArtists); }));
                this.DataModel.TopArtists = results;

                this.DataModel.rebuildTopArtists_SimpleView();
                updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.TopArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
            }
        }

        #endregion

        #region Top Charts

        /// <summary>
        /// A new untracked worker on each call; it is not cancelled by other requests and always
        /// asks for the "year_now" period.
        /// </summary>
        public void getTopChartsForSimpleView()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(fetchCompilationsAsync_ForSimpleView);
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The result, possibly null, is passed straight to the model on the UI thread.
        /// </summary>
        private void fetchCompilationsAsync_ForSimpleView(object sender, DoWorkEventArgs e)
        {
            CompilationResultSet crs = TormeraServerAPI.ArtistBrowserAPI.getTopChartsCompilations("year_now");

            UIDispatcher.BeginInvoke(() => DataModel.UpdateCompilations_for_SimpleView(crs));
        }

        /// <summary>
        /// Every charts change handler below refetches from the shared option model; their own
        /// arguments are not read.
        /// </summary>
        public void refreshChartsData()
        {
            updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        public void onCharts_TopChartsChanged()
        {
            updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        public void onCharts_SimilarChanged()
        {
            updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        public void onChartsGenreChanged(GenreItem genre)
        {
            updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        public void onChartsYearChanged(string yearAsString)
        {
            updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        /// <summary>
        /// Only the genre option is set and no fetch is started; defaultYear is not read.
        /// </summary>
        public void initChartsGenresAndYear(GenreItem defaultGenre, string defaultYear)
        {
            this.DataModel.MusicTasteOptionAndRecentnessOptionDM.GenreItemOption = defaultGenre;
        }

        /// <summary>
        /// Same cancel-and-replace pattern as the other fetches. The option model is passed by
        /// reference, so the worker reads whatever values it holds when it runs.
        /// </summary>
        private void updateChartsData(MusicTasteOptionAndRecentnessOptionDataModel dm)
        {
            if (workerCompilations != null)
            {
                workerCompilations.CancelAsync();
            }

            workerCompilations = new BackgroundWorker();
            workerCompilations.DoWork += new DoWorkEventHandler(fetchCompilationsAsync);
            workerCompilations.WorkerSupportsCancellation = true;
            workerCompilations.RunWorkerAsync(dm);
        }

        /// <summary>
        /// Picks the server call by taste option: top charts by period, genre by genre uid, period
        /// and recentness, similar-to by artist or track uid. Any other option, including radio
        /// station, leaves the result null.
        /// </summary>
        private void fetchCompilationsAsync(object sender, DoWorkEventArgs e)
        {
            MusicTasteOptionAndRecentnessOptionDataModel dm = e.Argument is MusicTasteOptionAndRecentnessOptionDataModel ? e.Argument as MusicTasteOptionAndRecentnessOptionDataModel : null;

            CompilationResultSet crs = null;
            if (dm != null)
            {
                if (dm.MusicTasteOption == eMusicTasteOption.topCharts)
                {
                    crs = TormeraServerAPI.ArtistBrowserAPI.getTopChartsCompilations(dm.GetTimePeriod(false));
                }
                else if (dm.MusicTasteOption == eMusicTasteOption.genre)
                {
                    crs = TormeraServerAPI.ArtistBrowserAPI.getGenreCompilations(dm.GenreItemOption.GenreUID, dm.GetTimePeriod(false), dm.GetRecentness());
                }
                else if (dm.MusicTasteOption == eMusicTasteOption.similarTo)
                {
                    string uid = null;
                    // For a similar-to proposal that is neither artist nor track, uid stays null
                    // and is passed on as is.
                    if (dm.SimilarProposalItem.SearchProposalType == ProposalType.Artist)
                    {
                        uid = dm.SimilarProposalItem.ArtistUid;
                    }
                    else if (dm.SimilarProposalItem.SearchProposalType == ProposalType.ArtistTrack)
                    {
                        uid = dm.SimilarProposalItem.TrackUid;
                    }
                    crs = TormeraServerAPI.ArtistBrowserAPI.getSimilarCompilations(uid, dm.GetTimePeriod(false), dm.GetRecentness(), 100);
                }
            }

            // A null result or null data takes the overload without server data.
            if (crs != null && crs.data != null)
            {
                UIDispatcher.BeginInvoke(() => updateCompilations(dm, crs));
            }
            else
            {
                UIDispatcher.BeginInvoke(() => updateCompilations(dm));
            }

            isTopChartInitFromTopSongsTab = true;
        }

        /// <summary>
        /// Without server data the list is empty unless the option is radio station with a
        /// RadioStationProposal, which yields that single station entry.
        /// </summary>
        private void updateCompilations(MusicTasteOptionAndRecentnessOptionDataModel dm)
        {
            List<SearchAlbumData> compi = new List<SearchAlbumData>();
            if (dm.MusicTasteOption == eMusicTasteOption.radioStation && dm.SimilarProposalItem is RadioStationProposal)
            {
                SearchData_for_RadioStation result = new SearchData_for_RadioStation(dm.SimilarProposalItem as RadioStationProposal);
                compi.Add(result);
            }
            
            this.DataModel.Compilations = new List<SearchAlbumData>(compi);
			updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.Compilations), WishInformation.Instance.RetrieveWishedAlbums(), true);
        }
		
        /// <summary>
        /// Maps each server compilation, then puts one special entry first. For similar-to and
        /// genre this is the static SpecialCompilation_BestMatchingTracks, changed in place and
        /// marked not wishable. Example: similar-to an artist with 10 results gives 11 items, the
        /// first carrying the artist uid as compilationUID. A similar-to proposal that is neither
        /// artist nor track adds nothing.
        /// </summary>
        private void updateCompilations(MusicTasteOptionAndRecentnessOptionDataModel dm, CompilationResultSet compilationsResult)
        {
            List<SearchAlbumData> compi = new List<SearchAlbumData>(compilationsResult.data.Select((item) => { return new SearchAlbumData(item); }));

            if (dm.MusicTasteOption == eMusicTasteOption.similarTo)
            {
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsSpecialItem_SimilarTo = true;
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsSpecialItem_Genre = false;
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsWishable = false;
                if (dm.SimilarProposalItem.SearchProposalType == ProposalType.Artist)
                {
                    SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.CompilationData.compilationUID = dm.SimilarProposalItem.ArtistUid;
                    compi.Insert(0, SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks);
                }
                else if (dm.SimilarProposalItem.SearchProposalType == ProposalType.ArtistTrack)
                {
                    SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.CompilationData.compilationUID = dm.SimilarProposalItem.TrackUid;
                    compi.Insert(0, SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks);
                }
            }
            else if (dm.MusicTasteOption == eMusicTasteOption.genre)
            {
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsSpecialItem_SimilarTo = false;
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsSpecialItem_Genre = true;
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.CompilationData.compilationUID = dm.GenreItemOption.GenreUID;
                SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks.IsWishable = false;
                compi.Insert(0, SearchMusicDataModelBase.SpecialCompilation_BestMatchingTracks);
            }
            else if (dm.MusicTasteOption == eMusicTasteOption.radioStation)
            {
                SearchData_for_RadioStation result = new SearchData_for_RadioStation(dm.SimilarProposalItem as RadioStationProposal);
                compi.Insert(0, result);
            }
            
            this.DataModel.Compilations = new List<SearchAlbumData>(compi);

            // The list can only be empty when the server returned no items and no special entry
            // was added.
            if (this.DataModel.Compilations.Count == 0)
            {
                DataModel.clearSearchDataModel(false);
            }

            // The list may mix compilations with the special entry, so it is checked against
            // artist and album wishes together.
            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.Compilations), WishInformation.Instance.RetrieveWishedArtists_and_Albums(), true);
        }

        #endregion

        #region Own Artists

        /// <summary>
        /// Builds and applies the own-artist list synchronously on the calling thread.
        /// </summary>
        public void getOwnArtistsForSimpleView()
        {
            var ownArtists = MOP.MoTabHolder.MusicOrganizerManaged.getMusicArtists().Select((artistName) => { return new SearchArtistGUIData(artistName, showWishedInformationOnArtists, showStrengthInformationOnArtists); }).ToList();
            this.DataModel.UpdateOwnArtists_for_SimpleView(ownArtists);
            updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
        }

		/// <summary>
		/// Worker-thread variant: the list is built off the UI thread and applied with its wish
		/// flags at background priority.
		/// </summary>
		private void fetchOwnArtistsAsync_ForSimpleView(object sender, DoWorkEventArgs e)
        {
			var ownArtists = MOP.MoTabHolder.MusicOrganizerManaged.getMusicArtists().Select((artistName) => { return new SearchArtistGUIData(artistName, showWishedInformationOnArtists, showStrengthInformationOnArtists); }).ToList();
			
            UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    this.DataModel.UpdateOwnArtists_for_SimpleView(ownArtists);
                    updateAddedItemsWishedState(safeCastToWishableItems(this.DataModel.OwnArtists), WishInformation.Instance.RetrieveWishedArtists(), true);
                }));
        }

        #endregion

        #region Search For Top Charts, used for example in the compilations
        /// <summary>
        /// Any running search is stopped each time, but a charts fetch is started only until the
        /// first compilations fetch has completed.
        /// </summary>
        public void InitTopCharts()
        {
            StopSearch(true);

            if (!isTopChartInitFromTopSongsTab)
            {
                updateChartsData(this.DataModel.MusicTasteOptionAndRecentnessOptionDM);
            }
        }
        #endregion

        #region Menu management

        /// <summary>
        /// Only subclasses can set it; read here for the wishlist menu entries.
        /// </summary>
        protected bool IsWishFunctionalityAvailable { private get; set; }

        /// <summary>
        /// Enabled once at least one selected item is wishable; the loop stops at the first
        /// unwished item, after enabling. Remove mode needs every wishable item checked before that
        /// point to be wished. Example: two wished items give enabled and remove; one wished and
        /// one unwished give add; no wishable items leave both false.
        /// </summary>
        public void ComputePutOnWishlistEnabledState(IList listBoxSelectedItems, out bool isPutOnWishlistEnabled, out bool isRemoveFromWishlist)
        {
            isPutOnWishlistEnabled = false;
            isRemoveFromWishlist = false;

            if (IsWishFunctionalityAvailable)
            {
                bool isEveryAlwaysWishedCandidateWished = true;

                // determine if remove or add entry
                foreach (IWishableItem wishableItem in listBoxSelectedItems.OfType<IWishableItem>())
                {
                    isPutOnWishlistEnabled = true;
                    if (!wishableItem.isWished())
                    {
                        isEveryAlwaysWishedCandidateWished = false;
                        break;
                    }
                }

                // Only a single selected album flagged not wishable disables the entry; in a
                // larger selection such albums do not.
                if (listBoxSelectedItems.Count == 1 && listBoxSelectedItems[0] is SearchAlbumData)
                {
                    if (!((listBoxSelectedItems[0] as SearchAlbumData).IsWishable))
                    {
                        isPutOnWishlistEnabled = false;
                    }
                }

                isRemoveFromWishlist = isPutOnWishlistEnabled && isEveryAlwaysWishedCandidateWished;
            }
        }

        /// <summary>
        /// Fills the wishlist entry from ComputePutOnWishlistEnabledState, choosing its header from
        /// the resource keys. Each search entry is enabled only for exactly one selected item and
        /// is a visibility candidate only when every selected item is of an allowed type; track
        /// search also allows WishesArtistBrowserTrack.
        /// </summary>
        public void UpdateWishAndTrackSearchMenuItems(IList listBoxSelectedItems, ResourceDictionary resources)
        {
            bool isPutOnWishlistEnabled, isRemoveFromWishlist;
            ComputePutOnWishlistEnabledState(listBoxSelectedItems, out isPutOnWishlistEnabled, out isRemoveFromWishlist);

            DataModel.MenuItemPutOnWishlistVisible = IsWishFunctionalityAvailable;
            DataModel.MenuItemPutOnWishlistEnabled = isPutOnWishlistEnabled;
            DataModel.MenuItemPutOnWishlistHeader =
                isRemoveFromWishlist ? resources["menuItemRemoveFromWishlist"] : resources["menuItemAddToWishlist"];

            // Must not be null, because its resultType is read below.
            LastSearchResult lastSearchResult_this_tab = DataModel.getLastResultForTab(DataModel.SelectedTab);

            DataModel.MenuItemSearchForTrackEnabled = (listBoxSelectedItems.Count == 1);
            bool contextMenuItemsSearchForTrackAreVisible = (listBoxSelectedItems.Count >= 1);

            DataModel.MenuItemSearchForThisArtistEnabled = (listBoxSelectedItems.Count == 1);
            bool contextMenuItemsSearchForThisArtistAreVisible = (listBoxSelectedItems.Count >= 1);

            DataModel.MenuItemTopSongSimilarSearchEnabled = (listBoxSelectedItems.Count == 1);
            bool contextMenuItemsTopSongSimilarAreVisible = (listBoxSelectedItems.Count >= 1);

            DataModel.MenuItemSearchSimilarArtistEnabled = (listBoxSelectedItems.Count == 1);
            bool contextMenuItemsSearchSimilarArtistAreVisible = (listBoxSelectedItems.Count >= 1);

            foreach (object selectedItem in listBoxSelectedItems)
            {
                if (!((selectedItem is SearchResultData) || (selectedItem is SearchTrackData) || (selectedItem is WishesArtistBrowserTrack)))
                {
                    contextMenuItemsSearchForTrackAreVisible = false;
                }
                if (!((selectedItem is SearchResultData) || (selectedItem is SearchTrackData)))
                {
                    contextMenuItemsSearchForThisArtistAreVisible = false;
                }
                if (!((selectedItem is SearchResultData) || (selectedItem is SearchTrackData)))
                {
                    contextMenuItemsTopSongSimilarAreVisible = false;
                }
                if (!((selectedItem is SearchResultData) || (selectedItem is SearchTrackData)))
                {
                    contextMenuItemsSearchSimilarArtistAreVisible = false;
                }
                
                // Stops scanning once all four candidates are false, since no later item can turn
                // them back on.
                if (!(contextMenuItemsSearchForThisArtistAreVisible | contextMenuItemsSearchForTrackAreVisible | contextMenuItemsTopSongSimilarAreVisible | contextMenuItemsSearchSimilarArtistAreVisible))
                {
                    break;
                }
            }

            // Track search is hidden when this tab already shows the tracks of one artist.
            if (lastSearchResult_this_tab.resultType == eResultType.track_of_one_artist)
            {
            	contextMenuItemsSearchForTrackAreVisible = false;
            }

            DataModel.MenuItemSearchForTrackVisible = contextMenuItemsSearchForTrackAreVisible;

            if (contextMenuItemsTopSongSimilarAreVisible && (lastSearchResult_this_tab.resultType == eResultType.artist || lastSearchResult_this_tab.resultType == eResultType.track_of_many_artists || lastSearchResult_this_tab.resultType == eResultType.track_of_one_artist || lastSearchResult_this_tab.resultType == eResultType.charts || lastSearchResult_this_tab.resultType == eResultType.best_matching_tracks || lastSearchResult_this_tab.resultType == eResultType.radio_history || lastSearchResult_this_tab.resultType == eResultType.compilation))
            {
                DataModel.MenuItemTopSongSimilarSearchVisible = true;
            }
            else
            {
                DataModel.MenuItemTopSongSimilarSearchVisible = false;
            }

            // Shown for results with tracks of many artists or compilations, and on the Charts tab
            // whatever its last result.
            if (contextMenuItemsSearchForThisArtistAreVisible && (lastSearchResult_this_tab.resultType == eResultType.track_of_many_artists || DataModel.SelectedTab == SearchTabType.Charts || lastSearchResult_this_tab.resultType == eResultType.compilation))
            {
                DataModel.MenuItemSearchForThisArtistVisible = true;
            }
            else
            {
                DataModel.MenuItemSearchForThisArtistVisible = false;
            }

            if (contextMenuItemsSearchSimilarArtistAreVisible && (lastSearchResult_this_tab.resultType == eResultType.radio_history || lastSearchResult_this_tab.resultType == eResultType.best_matching_tracks || lastSearchResult_this_tab.resultType == eResultType.charts || lastSearchResult_this_tab.resultType == eResultType.compilation))
            {
                DataModel.MenuItemSearchSimilarArtistVisible = true;
            }
            else
            {
                DataModel.MenuItemSearchSimilarArtistVisible = false;
            }
        }

        #endregion

        #region IWishTriggerHelper, ISearchProposalTypeProvider Members

        public Proposals getRequiredSearchProposalsTypes()
        {
            return requiredSearchProposalsTypes;
        }

        public void SetTabSwitchAction(Action tbSwitch)
        {
            tabSwitch = tbSwitch;
        }

        /// <summary>
        /// Sets the option model to similar-to for the proposal, with its recentness and images,
        /// before fetching, because the worker reads SimilarProposalItem from that model. The
        /// stored tabSwitch action is not run here.
        /// </summary>
        public void SearchArtistOnTopSongsTab(SearchProposalItem proposal)
        {
            DataModel.IsChartsTabSelected = true;

            DataModel.MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption = eMusicTasteOption.similarTo;

            DataModel.MusicTasteOptionAndRecentnessOptionDM.SimilarProposalItem = proposal;
            DataModel.MusicTasteOptionAndRecentnessOptionDM.SetRecentnessOption_for_SimilarArtist();

            DataModel.MusicTasteOptionAndRecentnessOptionDM.LoadImgsForMusicTasteSelection();

            updateChartsData(DataModel.MusicTasteOptionAndRecentnessOptionDM);
        }

        /// <summary>
        /// Compilation proposals are always allowed; any other proposal needs the validator check.
        /// </summary>
        public bool isSearchAllowed(SearchProposalItem proposal)
        {
            return (proposal is CompilationProposal) || featuresValidator.doMusicRocketStandardCheck();
        }

        #endregion

        #region Other Features

        /// <summary>
        /// The validator check is skipped only when called from the search tab and that tab is
        /// allowed in the standard edition; in every other case its result decides.
        /// </summary>
        protected bool isRecordAllowed(bool calledFromSearchTab)
        {
            if (calledFromSearchTab == false || DataModel.isTabAllowedInMusicRocketStandard() == false)
            {
                if (featuresValidator.doMusicRocketStandardCheck() == false)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
