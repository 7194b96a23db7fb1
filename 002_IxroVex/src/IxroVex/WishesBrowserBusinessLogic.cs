/*
 * Drives the wishes browser search: choosing a proposal either loads an artist's albums or fetches
 * a compilation's tracks, and selecting an album fetches its tracks. Track fetches run on a
 * BackgroundWorker, which wraps each Track in a WishesArtistBrowserTrack and posts the list back
 * to the UI thread. There the list is applied only if its request is still the current one, after
 * the wished and music-organizer flags are set. Wishlist change handlers let the base class update
 * first and then refresh the wish button caption, and the More buttons switch the data model to a
 * tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using jData.media;
using GlobalPlayer;
using IxroVex;
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;
using Wishlist;
using SearchMusic;
using ManagedInterfaces.SearchMusic;
using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;
using MOP;

namespace IxroVex
{
    public class WishesBrowserBusinessLogic : SearchBusinessLogicBase, IProposalAsWishableItemSetter
    {
        private BackgroundWorker workerAlbumTracks;

        public WishesBrowserBusinessLogic(ITormeraInterfaces tormeraInterfaces)
                                            : base(tormeraInterfaces, new SearchMusicDataModelBase())
        {
            // Turns on wish-state and strength display and the wish feature, and asks for
            // artist-initial, artist-by-wish, artist browser and compilation proposals.
            showWishedInformationOnArtists = true;
            showStrengthInformationOnArtists = true;
            IsWishFunctionalityAvailable = true;
            requiredSearchProposalsTypes = SearchMusic.Proposals.ShowArtistInitiallyOnly |
                                           SearchMusic.Proposals.ShowArtistByWish |
                                           SearchMusic.Proposals.ShowArtistBrowser |
                                           SearchMusic.Proposals.ShowCompilationsBrowser;
        }

        public override void refreshCurrentSearch(bool forceRefresh = false)
        {
            // Only a visible album list has something to reload, namely the tracks of the selected
            // album; in any other state this does nothing.
            if (DataModel.IsArtistAlbumsListVisible)
            {
                getAlbumTracksAsync(DataModel.CurrentSelectedAlbum);
            }
        }

        public void setProposalAsCurrentWishableItem(IWishableItem proposalItem, bool selectionDone)
        {
            // The wished state is refreshed before the item reaches the data model; a null item is
            // passed on without that step.
            if (proposalItem != null)
                updateItemWishedState(proposalItem);
            DataModel.setCurrentSelectedWishableItem(proposalItem, selectionDone);
        }

        protected override void startSearchForCurrentProposal()
        {
            DataModel.ShowResultList = true;

            // Artist and artist-track proposals show the album list and load albums; compilation
            // proposals hide it and load tracks; any other proposal only hides the list.
            if (DataModel.CurrentSearchProposal is ArtistProposal ||
                DataModel.CurrentSearchProposal is ArtistTrackProposal)
            {
                DataModel.IsArtistAlbumsListVisible = true;
                getArtistAlbumsFromServer();
            }
            else
            {
                DataModel.IsArtistAlbumsListVisible = false;
                if (DataModel.CurrentSearchProposal is CompilationProposal)
                {
                    // The requested proposal is passed as the worker argument, so the result handler
                    // can compare it with the current one.
                    getAlbumTracksAsync(DataModel.CurrentSearchProposal);
                }
            }
        }

        private void getAlbumTracksAsync(object o)
        {
            // A null request starts nothing. Otherwise the previous worker is asked to cancel and
            // then replaced, so only the newest worker is referenced; a late result from an older
            // request is filtered out in onNewArtistTracks.
            if (o != null)
            {
                if (workerAlbumTracks != null)
                    workerAlbumTracks.CancelAsync();
                workerAlbumTracks = new BackgroundWorker();
                workerAlbumTracks.DoWork += doWorkRetrieveAlbumTracks;
                workerAlbumTracks.WorkerSupportsCancellation = true;
                // The request object itself is the worker argument, and it travels through to
                // onNewArtistTracks as the identity that is compared.
                workerAlbumTracks.RunWorkerAsync(o);
            }
        }

        private void doWorkRetrieveAlbumTracks(object sender, DoWorkEventArgs e)
        {
            TrackResultSet trs = null;

            ObservableCollection<object> result = new ObservableCollection<object>();
            if (e.Argument is SearchAlbumData)
            {
                // All-album requests use Importance when IsHit_or_AZ is true and Alphabetical when
                // it is false; a single album uses TrackNumber.
                TracksOrder tOrder =
                    (e.Argument as SearchAlbumData).IsAllAlbum
                               ? DataModel.IsHit_or_AZ
                                     ? TracksOrder.Importance
                                     : TracksOrder.Alphabetical
                               : TracksOrder.TrackNumber;

                SearchAlbumData searchData = e.Argument as SearchAlbumData;

                trs = ArtistBrowserAPI.getTracksOfArtistAlbum(searchData.ArtistUID, searchData.AlbumUID, tOrder);
            }
            else if(e.Argument is CompilationProposal)
            {
                // The data model is read here on the worker thread to get the time period and
                // recentness options for the special compilation queries.
                var model = DataModel;
                CompilationProposal cProposal = e.Argument as CompilationProposal;

                if (cProposal != null)
                {
                    // Similar-to, genre and radio-history items each call their own server query;
                    // any other compilation uses the plain compilation album query.
                    if (cProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_similarTo)
                    {
                        trs = ArtistBrowserAPI.getSimilarTracks(cProposal.Compilation.compilationUID,
                                                                model.MusicTasteOptionAndRecentnessOptionDM.GetTimePeriod(false),
                                                                model.MusicTasteOptionAndRecentnessOptionDM.GetRecentness(),
                                                                100);
                    }
                    else if (cProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_genre)
                    {
                        trs = ArtistBrowserAPI.getTracksOfGenre(cProposal.Compilation.compilationUID, 
                                                                model.MusicTasteOptionAndRecentnessOptionDM.GetTimePeriod(false),
                                                                model.MusicTasteOptionAndRecentnessOptionDM.GetRecentness(),
                                                                100);
                    }
                    else if (cProposal.SpecialItemType == CompilationProposal.eSpecialItemType.special_radioHistory)
                    {
                        trs = ArtistBrowserAPI.getTracksOfRadioStation(cProposal.Compilation.compilationUID, 
                                                                model.MusicTasteOptionAndRecentnessOptionDM.GetRecentness(),
                                                                100);
                    }
                    else
                    {
                        trs = ArtistBrowserAPI.getTracksOfCompilationAlbum(cProposal.Compilation.compilationUID, null, null);
                    }
                }
            }
            if (e.Cancel)
                return;

            // A null result set, including the one left when the argument is neither album data
            // nor a compilation, posts nothing, so the current list stays in place.
            if (trs != null)
            {
                // Compilation requests render as compilation tracks, all-album requests as title
                // only, and every other album as a numbered album track.
                WishAlbumTrackType trackType = WishAlbumTrackType.NormalAlbum;

                if (e.Argument is CompilationProposal)
                {
                    trackType = WishAlbumTrackType.Compilation;
                }
                else if (e.Argument is SearchAlbumData && (e.Argument as SearchAlbumData).IsAllAlbum)
                {
                    trackType = WishAlbumTrackType.AllAlbum;
                }

                foreach (Track t in trs.data)
                    result.Add(new WishesArtistBrowserTrack(t, trackType));

                // Applying the list is posted to the UI dispatcher; the worker thread itself never
                // assigns TracksAndSearchResults.
                UIDispatcher.BeginInvoke(new Action(() => onNewArtistTracks(e.Argument, result)));
            }
        }

        private void AddRadioStationHistory(object requestSource, ObservableCollection<object> historyList)
        {
            // Applies a history list only when the source is a data model whose current proposal
            // is the same object as this model's current proposal; any other source is ignored. It
            // then sets the wished and music-organizer flags and installs the list, as
            // onNewArtistTracks does.
            bool applyResult = false;

            if(requestSource is SearchMusicDataModelBase)
            {
                SearchMusicDataModelBase model = requestSource as SearchMusicDataModelBase;
                applyResult = (DataModel.CurrentSearchProposal == model.CurrentSearchProposal);
            }

            if(applyResult)
            {
                updateAddedItemsWishedState(historyList.Cast<IWishableItem>(), WishInformation.Instance.RetrieveWishedTracks(), true);
                MoTabHolder.MusicOrganizerManaged.markTracksAvailableInMO(historyList.Cast<IArtistTrackInMO>());
                DataModel.TracksAndSearchResults = historyList;
            }
        }

        /// <summary>
        /// Runs on the UI thread. A compilation request applies only if its proposal is still current; an
        /// album request only if the same album object is still selected. Any other source is
        /// dropped.
        /// </summary>
        private void onNewArtistTracks(object requestSource, ObservableCollection<object> tracks)
        {
            bool applyResult = false;

            if (requestSource is CompilationProposal)
            {
                applyResult = (DataModel.CurrentSearchProposal == (requestSource as CompilationProposal));
            }
            else if(requestSource is SearchAlbumData)
            {
                applyResult = DataModel.CurrentSelectedAlbum == requestSource;
            }

            if (applyResult)
            {
                // The flags are set before the list is assigned, so the model receives tracks
                // whose wished and in-MO states are already updated.
                updateAddedItemsWishedState(tracks.Cast<IWishableItem>(), WishInformation.Instance.RetrieveWishedTracks(), true);

                MoTabHolder.MusicOrganizerManaged.markTracksAvailableInMO(tracks.Cast<IArtistTrackInMO>());
                DataModel.TracksAndSearchResults = tracks;
            }
        }
        
        protected override IEnumerable<IWishableItem> getCurrentWishableArtists()
        {
            // none
            return new List<IWishableItem>();
        }

        protected override IEnumerable<IWishableItem> getCurrentWishableTracks()
        {
            // Every item must implement IWishableItem or enumeration throws InvalidCastException;
            // the tracks built in doWorkRetrieveAlbumTracks do.
            return DataModel.TracksAndSearchResults.Cast<IWishableItem>();
        }

        public override void UpdateAfterWishlistChanged()
        {
 	        // Each wishlist override lets the base class update item states first and only then
 	        // recomputes the wish button caption.
 	        base.UpdateAfterWishlistChanged();
            DataModel.updateWishButtonCaption();
        }

        public override void updateAddedWishes(IEnumerable<BaseWish> addedWishes, bool unwishAllOthers)
        {
 	        base.updateAddedWishes(addedWishes, unwishAllOthers);
            DataModel.updateWishButtonCaption();
        }

        public override void updateRemovedWishes(IEnumerable<BaseWish> removedWishes)
        {
 	        base.updateRemovedWishes(removedWishes);
            DataModel.updateWishButtonCaption();
        }

        //--------------------------------------------------------------------------------------
        #region special click methods for buttons in the GenericProposal items

        private void Click_onMore_Btn(SearchArtistGUIData_MoreButton btn)
        {
            // Switches back to the normal view and selects the tab named by the button. Top
            // Artists, Charts and Own Artists are handled, and other tab types only change the
            // view. The tabSwitch callback runs afterwards when it is set.
            DataModel.IsNormalView = true;

            if (btn.TabType == SearchMusic.SearchTabType.TopArtists)
            {
                DataModel.IsTopArtistsTabSelected = true;
            }
            else if (btn.TabType == SearchMusic.SearchTabType.Charts)
            {
                DataModel.IsChartsTabSelected = true;
            }
            else if (btn.TabType == SearchMusic.SearchTabType.OwnArtists)
            {
                DataModel.IsOwnArtistsTabSelected = true;
            }

            if (tabSwitch != null)
                tabSwitch();
        }

        public override void Click_More_TopArtists(SearchArtistGUIData_MoreButton btn)
        {
            // All three More buttons share Click_onMore_Btn, and the button's TabType picks the
            // tab.
            Click_onMore_Btn(btn);
        }

        public override void Click_More_OwnArtists(SearchArtistGUIData_MoreButton btn)
        {
            Click_onMore_Btn(btn);
        }

        public override void Click_More_TopCharts(SearchArtistGUIData_MoreButton btn)
        {
            Click_onMore_Btn(btn);
        }

        #endregion

    }
}
