/*
 * Abstract base for the music organizer that connects it to login, wishlist and local-track query
 * events, and leaves the actual work to derived classes. A derived class calls initFeatures, then
 * startOperations, and later stopOperations to detach. Local-track queries arrive through
 * TormeraEventsFacade and are answered on a BackgroundWorker: the derived class fills items for
 * each artist and title, and the reporter sends them with the device id. Wishlist changes, plus
 * the current wished artists and albums at start, all reach the derived class through
 * onWishesAddedOrRemoved.
 */
using Wishlist;
using jData;
using jData.media;
using jData.events;
using System;
using System.Collections.Generic;
using IxroVex.TormeraEvents;
using ManagedInterfaces;
using System.ComponentModel;

namespace IxroVex
{
    public abstract class MusicOrganizerManagedBase : IMusicOrganizerManaged, IWishlistChangedListener
    {
        protected abstract DateTime getTimeInfoForLocalTrackItems();

        Wishlist.WishlistBusinessLogicInterface wishlistBusinessLogic;

        ManagedInterfaces.ITormeraLogin tormeraLogin;

        /// <summary>
        /// Subscribed in startOperations and unsubscribed in stopOperations using the field's value
        /// at each moment. It must be assigned before startOperations and left unchanged until
        /// stopOperations, or the removal will not match the handler that was added.
        /// </summary>
        protected Action<ManagedInterfaces.ITormeraLoginAccount, bool> actionOnAccountChanged;

        protected MusicOrganizerManagedBase()
        {
        }

        /// <summary>
        /// Must run before startOperations, which uses tormeraLogin. This also registers the
        /// local-tracks listener, which stopOperations clears again.
        /// </summary>
        protected void initFeatures(ITormeraInterfaces tormeraInterfaces)
        {
            tormeraLogin = tormeraInterfaces.getTormeraLogin();
            wishlistBusinessLogic = tormeraInterfaces.getWishlistBussinessLogic();

            TormeraEventsFacade.Instance.setGetLocalTracksEventsListener(OnGetLocalTracksEvents);
        }

        /// <summary>
        /// Moves handling off the raising thread, so HandleLocalTracksEvent and the abstract
        /// methods it calls run on a thread-pool thread.
        /// </summary>
        private void OnGetLocalTracksEvents(GetMultipleLocalTracks evt)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += HandleLocalTracksEvent;
            bw.RunWorkerAsync(evt);
        }

        protected abstract void getLocalTrackItemsForArtistAndTracks(string artist, string title, List<jData.media.LocalTrackForUpload> items);

        protected abstract string getDeviceIdForLocalTrackItems();

        /// <summary>
        /// An argument that is not a GetMultipleLocalTracks, or one with no queries, sends nothing.
        /// Otherwise one reporter collects the results for all queries, and a single send follows
        /// the last query.
        /// </summary>
        public void HandleLocalTracksEvent(object sender, DoWorkEventArgs e)
        {
            GetMultipleLocalTracks evt = e.Argument as GetMultipleLocalTracks;
            if (evt != null && evt.trackQueries.Count > 0)
            {
                // The time value is read once per event, before any query is handled.
                LocalTracksReporter itemsReporter = new LocalTracksReporter(getTimeInfoForLocalTrackItems());
                foreach (TrackQuery trackQueryData in evt.trackQueries)
                {
                    // The derived class appends its matches to the list the reporter hands out for
                    // this event.
                    getLocalTrackItemsForArtistAndTracks(trackQueryData.artist, trackQueryData.title, itemsReporter.getItems(evt));
                }
                itemsReporter.sendTracksDataToServer(getDeviceIdForLocalTrackItems());
            }
        }

        protected void startOperations()
        {
            tormeraLogin.TormeraAccountChanged += actionOnAccountChanged;
            CurrentWishlistChangesNotifier.Instance.addWishlistChangesListener(this);

            // Replays the current wishes as additions, so the derived class starts in step with
            // the whole wishlist and not only with later changes.
            onWishesAddedOrRemoved(WishInformation.Instance.RetrieveWishedArtists(), true);
            onWishesAddedOrRemoved(WishInformation.Instance.RetrieveWishedAlbums(), true);
        }

        protected void stopOperations()
        {
            // Detaches in the reverse order of startOperations and also clears the local-tracks
            // listener set by initFeatures.
            CurrentWishlistChangesNotifier.Instance.removeWishlistChangesListener(this);
            tormeraLogin.TormeraAccountChanged -= actionOnAccountChanged;
            TormeraEventsFacade.Instance.setGetLocalTracksEventsListener(null);
        }

        void IWishlistChangedListener.onWishesAdded(IEnumerable<BaseWish> addedWishes, bool unwishAllOthers)
        {
            onWishesAddedOrRemoved(addedWishes, true);
        }

        void IWishlistChangedListener.onWishesRemoved(IEnumerable<BaseWish> removedWishes)
        {
            onWishesAddedOrRemoved(removedWishes, false);
        }

        // IMusicOrganizerManaged

        public abstract bool hasUnsavedTags();

        public abstract void setTab(ETabButtonsSelection tab);

        public abstract void onActiveTabStateChanged(ETabButtonsSelection tabSelection);

        public abstract ETypeOfMODraggedFiles_SecondDeviceActivated GetTypeOfDraggedFiles_SecondDeviceActivated(string[] dragFilePaths);

        public abstract void Drop_SecondDeviceActivated(string[] dragFilePaths, bool copyToSecondDevice);

        public abstract bool SecondDeviceIsEjected();
        
        public abstract void DropToMOTab(ETabButtonsSelection tab, string[] dragFilePaths);

        public abstract void LoadSkin();

        public abstract void setActiveDevice(char drive);

        public abstract bool scanMusicCollection(string installerMusicCollectionFolder);

        public abstract TagsMenuActionsState getTagsMenuActionsState(MoFunctionsLocation location);

        public abstract void onTagsMenuAction(TagsMenuActions action, object parameter = null);

        public abstract IEnumerable<string> getMusicCollectionGenresList();

        public abstract bool isArtistInMusicCollection(string artist);

        public abstract void selectArtistAlbumOrTrackInMusicCollection(string artist, string album, string track);

        public abstract List<string> getMusicArtists();

        public abstract void markTracksAvailableInMO(IEnumerable<IArtistTrackInMO> tracks);

        public abstract bool setMovieTags(string uid, TagsViewModel tags);

        public abstract int startWishlistTormeraSession(string sessionName);

        public abstract bool hasWishlistSession(string sessionName);

        public abstract void switchToWishlistSession(string sessionName, bool selectLast1000IfSessionIsNotFound);

        /// <summary>
        /// Receives both the start-up replay and later listener calls; added is false only for
        /// removals.
        /// </summary>
        protected abstract void onWishesAddedOrRemoved(IEnumerable<BaseWish> wishes, bool added);
    }
}
