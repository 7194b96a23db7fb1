/*
 * Connects the wishes tab's data model to the server wishlist API. User actions such as create,
 * rename, delete, add or remove wishes, and start or stop fulfilling are sent to WishlistAPI.
 * Apart from full reloads, the local wishlists and wishes change only when list events come back
 * through the two "wishlist" message listeners. Each event carries a revision number: events for
 * the loaded revision are applied, newer ones are buffered until a reload reaches that revision,
 * and older ones are dropped. Applied changes are queued through UIDispatcher. A second, older
 * local path runs wish hunting and autoload under a static session id, and the
 * IWishingSessionListener callbacks shut it down. The constructor subscribes and loads, and
 * stopWishesTab must later undo those subscriptions.
 */
using IxroVex;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using IxroVex.TormeraSessions;
using IxroVex.JobLimits;
using jData;
using jData.events;
using jData.events.List;
using jData.wishlist;
using log4net;
using ManagedConfig;
using ManagedInterfaces;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Wishlist
{
    /// <summary>
    /// Abstract base for the wishes tab logic. Subclasses supply the dialogs, the community upload,
    /// plugin handling and the old local start of the music finder, while this class keeps the
    /// server and list-event handling.
    /// </summary>
    public abstract class WishesTabBusinessLogicBase : IWishingSessionListener, IWishesEventsHandler
    {
        public WishesList CurrentWishesList { get; private set; }
        public WishesTabDataModel DataModel { get; private set; }

        protected IFeaturesValidator featuresValidator;
        protected Action<string> actionOpenArtistBrowser;
        protected ITormeraInterfaces tormeraInterfaces;
        protected WishlistJobLimitsDataModel jobLimitDataModel;

        /// <summary>
        /// Revision of the last loaded wishlists snapshot. It starts at -1 so that events arriving
        /// before the first load are buffered instead of applied.
        /// </summary>
        int currentRevision_Wishlists = -1;
        /// <summary>
        /// Wishlist events whose revision is newer than the loaded snapshot. Both the message
        /// handler and refreshWishlists lock it.
        /// </summary>
        List<ListAPIEventBase> wishlistsEventsList = new List<ListAPIEventBase>();
        /// <summary>
        /// Same revision gating as for wishlists, but for the wishes of the currently selected
        /// wishlist; getWishesFromServer resets it on every switch.
        /// </summary>
        int currentRevision_Wishes = -1;
        List<ListAPIEventBase> wishesEventsList = new List<ListAPIEventBase>();
        protected string emptyWishlistMessage = string.Empty;
        protected string uploadedWishlistName = string.Empty;
        ITormeraAction tormeraLedPassiveAction;
        /// <summary>
        /// Static, so the last constructed instance sets the name used by all instances when wishes
        /// are added while no wishlist is selected.
        /// </summary>
        static string DefaultWishlistName = string.Empty;
        public IAutoRipper4MusicFinder autoRipper;
        public IAutoLoadManager autoLoadManager;
        static log4net.ILog logger = LogManager.GetLogger("Wishlists");

        /// <summary>
        /// CurrentSessionId starts at -1, the same value
        /// updateMusicFinderStateIfNotActive_OLD_IMPLEMENTATION restores when the old local
        /// fulfilment ends.
        /// </summary>
        static WishesTabBusinessLogicBase()
        {
            CurrentSessionId = -1;
        }

        protected WishesTabBusinessLogicBase(ITormeraInterfaces ai, WishesTabDataModel dm, WishesList wishesList, WishlistJobLimitsDataModel jldm, string defaultWishlistName)
        {
            tormeraInterfaces = ai;
            featuresValidator = ai.getFeaturesValidator();
            autoRipper = ai.getAutoRipper4MusicFinder();
            autoLoadManager = ai.getAutoLoadManager();

            CurrentWishesList = wishesList;
            DataModel = dm;
            jobLimitDataModel = jldm;
            DefaultWishlistName = defaultWishlistName;

            // Cleared before the first fetch, so a server that reports no "self" client leaves it
            // empty rather than null.
            MyClientUID = string.Empty;

            // These subscriptions and the passive action are undone by stopWishesTab, except the
            // JobFinishedEvent handler, which stays attached.
            jobLimitDataModel.JobFinishedEvent += onJobFinished;

            TormeraSession.Instance.TormeraSessionChanged += OnTormeraSessionChanged;
            TormeraEventsFacade.Instance.AddMessageListener("wishlist", "wishlists", WishlistsAPIMessageEventsHandler);
            TormeraEventsFacade.Instance.AddMessageListener("wishlist", "wishes", WishesAPIMessageEventsHandler);

            tormeraLedPassiveAction = TormeraActionsMaster.Instance.registerPassiveAction(ETabButtonsSelection.WISHES, "Wishes");
            // The client UID is fetched before the wishlists because each WishlistItem built in
            // refreshWishlists is created with MyClientUID.
            fetchMeAsTargetClient();
            refreshWishlists();
            updateWishlistCapabilities(MedialoadCapabilitiesStateChange.Update);
        }

        /// <summary>
        /// Passes the registry's wishlist to switchToWishlist without forcing, so nothing is
        /// reloaded when it is already current.
        /// </summary>
        protected void tryToSelectWishlistFromRegistryOrFirstOne()
        {
            switchToWishlist(DataModel.getCurrentWishlistFromRegistry(), false);
        }
        
        public void stopWishesTab()
        {
            tormeraLedPassiveAction.unregisterAction();
            TormeraSession.Instance.TormeraSessionChanged -= OnTormeraSessionChanged;
            TormeraEventsFacade.Instance.RemoveMessageListener("wishlist", "wishlists", WishlistsAPIMessageEventsHandler);
            TormeraEventsFacade.Instance.RemoveMessageListener("wishlist", "wishes", WishesAPIMessageEventsHandler);
        }

        public ITormeraInterfaces getTormeraInterfaces()
        {
            return tormeraInterfaces;
        }

        public void setArtistBrowserOpenerAction(Action<string> action)
        {
            actionOpenArtistBrowser = action;
        }

        /// <summary>
        /// Returns false when no opener was set with setArtistBrowserOpenerAction, so callers can
        /// tell that the browser could not be shown.
        /// </summary>
        public bool openArtistBrowser(string artist)
        {
            if (actionOpenArtistBrowser != null)
            {
                actionOpenArtistBrowser(artist);
                return true;
            }
            return false;
        }

        public WishlistJobLimitsDataModel getWishlistJobLimitsDataModel()
        {
            return jobLimitDataModel;
        }

        public void OnUpdateOwnTracksClicked()
        {
            // With the configuration dialog enabled, the server recomputes the resulting tracks.
            // Otherwise the old path resets the local list, and it refuses to do so while the old
            // fulfilment is running.
            if (CMusicFinderConfig.Instance.WishlistFulfillmentConfigurationDialog)
            {
                WishlistAPI.refreshResultingTracks(DataModel.CurrentWishlistItem.WishlistUID, MyClientUID);
            }
            else
            {
                // old implementation
                if (DataModel.isFulfillingInProgress_OLD_IMPLEMENTATION())
                {
                    logger.Fatal("invalid operation: OnUpdateOwnTracksClicked must not be called while wishlist is running");
                    return;
                }
                resetCurrentWishlist();
                DataModel.WishesTree.UpdateVisibleItems();
            }
        }

        public abstract void OpenCommunityUrl();

        public abstract void getPluginsNumber(out int allPlugins, out int checkedPlugins);

        public abstract void selectAllPlugins();

        protected abstract bool startMusicFinder_OLD_LOCAL_IMPLEMENTATION();

        /// <summary>
        /// The argument is passed to saveWishlistToFile, which exports it as a wishlist UID. The
        /// random name in the temp folder keeps parallel uploads apart. The temp file is deleted
        /// after the upload returns, and the upload result is not checked.
        /// </summary>
        public void uploadWishlistToCommunity(string wishlistUIDOrFilePath)
        {
            string filePath = Path.GetTempPath() + Path.GetRandomFileName();
            saveWishlistToFile(wishlistUIDOrFilePath, filePath);
            uploadWishesFileToCommunity(filePath);
            File.Delete(filePath);
        }

        protected abstract bool uploadWishesFileToCommunity(string filePath);

        /// <summary>
        /// Uploads only when the wishes were added and a new wishlist UID was stored. The same
        /// static UID later makes onNewWishlistsEvent select the list once its insert event
        /// arrives.
        /// </summary>
        protected void createSelectAndUploadWishlistToCommunity(string wishListName, IEnumerable<BaseWish> wishes)
        {
            if (addWishesToNewCurrentWishlist(wishListName, wishes, false) && !string.IsNullOrEmpty(AutoSelectOnReceiveNewWishlistUID))
            {
                uploadWishlistToCommunity(AutoSelectOnReceiveNewWishlistUID);
            }
        }

        /// <summary>
        /// Imports under the file's own name and does not auto-select the resulting wishlist.
        /// </summary>
        public void useDropedFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && featuresValidator.doMusicRocketStandardCheck())
            {
                importWishlistFromFile(path, null, false, false);
            }
        }

        public void onButtonAddWishes()
        {
            openArtistBrowser(string.Empty);
        }

        public void SearchForSimilarArtists(string artist)
        {
            openArtistBrowser(artist);
        }

        /// <summary>
        /// The capability update runs on the calling thread, while the reload of the client, the
        /// wishlists and the selection is queued through UIDispatcher.
        /// </summary>
        void OnTormeraSessionChanged(bool accountChanged)
        {
            updateWishlistCapabilities(MedialoadCapabilitiesStateChange.Update);

            UIDispatcher.BeginInvoke(() => refreshAllOnSessionChanged(accountChanged));
        }

        /// <summary>
        /// Keeps the current wishlist by name when it still exists after the reload. On an account
        /// change, or when that name is gone, it moves to the wishlist after the current one. The
        /// switch is forced so the wishes are reloaded even when the item is unchanged.
        /// </summary>
        void refreshAllOnSessionChanged(bool accountChanged)
        {
            fetchMeAsTargetClient();
            refreshWishlists();
            WishlistItem wishlistItemToSwitchTo = DataModel.getWishlistByName(DataModel.CurrentWishlistName);
            if (accountChanged || wishlistItemToSwitchTo == null)
            {
                wishlistItemToSwitchTo = DataModel.getWishlistAfterTheCurrentWishlist();
            }
            switchToWishlist(wishlistItemToSwitchTo, true);
        }

        /// <summary>
        /// Update keeps the last Disable or Enable choice and only re-sends it. While enabled, each
        /// mediaload capability follows its own feature check. The method does nothing unless
        /// WishlistFulfillmentConfigurationDialog is on.
        /// </summary>
        public void updateWishlistCapabilities(MedialoadCapabilitiesStateChange stateChange)
        {
            if (CMusicFinderConfig.Instance.WishlistFulfillmentConfigurationDialog)
            {
                switch (stateChange)
                {
                    case MedialoadCapabilitiesStateChange.Disable: capabilitiesAreDisabled = true; break;
                    case MedialoadCapabilitiesStateChange.Enable: capabilitiesAreDisabled = false; break;
                    case MedialoadCapabilitiesStateChange.Update:/*nothing to do*/break;
                }
                if (capabilitiesAreDisabled)
                {
                    SessionAPI.setMedialoadCapabilities(false, false);
                }
                else
                {
                    SessionAPI.setMedialoadCapabilities(featuresValidator.isFeatureAllowed(EnumTormeraFeatures.SERVERSIDE_WISHLIST_FULLFILLMENT, false), featuresValidator.isFeatureAllowed(EnumTormeraFeatures.CLIENTSIDE_WISHLIST_FULLFILLMENT, false));
                }
            }
        }
        /// <summary>
        /// Persists between calls so that an Update after a Disable keeps sending false, false.
        /// </summary>
        bool capabilitiesAreDisabled = false;

        public string MyClientUID { get; private set; }

        /// <summary>
        /// Takes the first client flagged as self. If the result is null or has no self entry,
        /// MyClientUID keeps its previous value.
        /// </summary>
        void fetchMeAsTargetClient()
        {
            var clients = WishlistAPI.getClients();
            if (clients != null && clients.data != null)
            {
                foreach (var c in clients.data)
                {
                    if (c.self)
                    {
                        MyClientUID = c.clientUID ?? string.Empty;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads a full snapshot and then replays buffered events of exactly the snapshot revision.
        /// It drops every buffered event at or below that revision and keeps newer ones for a later
        /// refresh. Example: loaded revision 5, an event with revision 7 is buffered; a refresh
        /// returning revision 7 replays it and removes it, while an event with revision 8 would
        /// stay buffered.
        /// </summary>
        void refreshWishlists()
        {
            WishlistResultSet set = WishlistAPI.getWishlists();
            if (set != null)
            {
                currentRevision_Wishlists = set.revision;
                if (set.data != null)
                {
                    // Skipped when the set has no data, so the model keeps its old wishlists while
                    // the revision still advances.
                    DataModel.initAllWishlists(set.data.Select(wishlistItem => new WishlistItem(wishlistItem, MyClientUID)).ToList());
                }
                lock (wishlistsEventsList)
                {
                    foreach (ListAPIEventBase apiEvent in wishlistsEventsList.Where(item => item.revision == currentRevision_Wishlists))
                    {
                        handleWishlistsEvent(apiEvent);
                    }
                    wishlistsEventsList.RemoveAll(apiEvent => apiEvent.revision <= currentRevision_Wishlists);
                }
            }
        }
        
        /// <summary>
        /// Both delete methods send a server removal only; the tree changes when the matching
        /// DeleteItems wishes event arrives.
        /// </summary>
        public void deleteSelectedWishes()
        {
            removeWishItemsFromCurrentWishlist(DataModel.getSelectedWishes());
        }

        public void deleteAllWishes()
        {
            removeWishItemsFromCurrentWishlist(CurrentWishesList.getAllWishItems());
        }

        /// <summary>
        /// Only the server delete is issued here; the local item is removed later by
        /// onDeleteWishlistsEvent.
        /// </summary>
        public void deleteWishlistItem(WishlistItem wishlist)
        {
            WishlistAPI.deleteWishlist(wishlist.WishlistUID);
        }

        /// <summary>
        /// When the removed list is selected, the selection moves first. If the next wishlist is
        /// the current one itself, it was the only one and the selection becomes null.
        /// </summary>
        void doRemoveWishlist(WishlistItem wishlist)
        {
          if (wishlist.IsWishlistItemSelected)
          {
            WishlistItem wishlistItemToSwitchTo = DataModel.getWishlistAfterTheCurrentWishlist();
            // if we deleted the last wishlist, set currently selected to nothing
            if (wishlistItemToSwitchTo == DataModel.CurrentWishlistItem)
              wishlistItemToSwitchTo = null;
            switchToWishlist(wishlistItemToSwitchTo, false);
          }
          DataModel.removeWishlistItem(wishlist);
        }

        protected abstract string provideWishlistName(string dialogTitle);

        /// <summary>
        /// An empty or cancelled name skips the rename, and the new name reaches the model only
        /// through a later ReplaceItems event.
        /// </summary>
        public void getNewNameAndRenameWishlist(WishlistItem wishlist, string dialogCaption)
        {
            string newWishlistName = provideWishlistName(dialogCaption);

            if (!string.IsNullOrEmpty(newWishlistName))
            {
                WishlistAPI.renameWishlist(wishlist.WishlistUID, newWishlistName);
            }
        }

        public void createAndSelectNewWishlist(string dialogCaption)
        {
            string wishlistName = provideWishlistName(dialogCaption);

            if (!string.IsNullOrEmpty(wishlistName))
            {
                createAndSelectWishlist(wishlistName);
            }
        }

        /// <summary>
        /// Static UID of the last wishlist created or imported with selection. onNewWishlistsEvent
        /// selects a wishlist whose UID matches it when the insert event arrives. It is never
        /// cleared here, so a later insert event for the same UID would select it again.
        /// </summary>
        static string AutoSelectOnReceiveNewWishlistUID = null;
        public static void createAndSelectWishlist(string wishlistName)
        {
            AutoSelectOnReceiveNewWishlistUID = WishlistAPI.createWishlist(wishlistName);
        }

        public abstract string openSaveWishlistAsDialog(string wishlistName);

        /// <summary>
        /// Any failure while writing the file is logged and swallowed; nothing is written when the
        /// export returns null.
        /// </summary>
        public static void saveWishlistToFile(string wishlistUID, string filePath)
        {
            WishlistAPI.ExportedWishlistData export = WishlistAPI.exportWishlist(wishlistUID, null);
            if (export != null)
            {
                try
                {
                    File.WriteAllText(Path.GetFullPath(filePath), export.XmlContent);
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("Cannot save wishlist (wishlistUID={0}) in '{1}', exception={2}", wishlistUID, filePath, e.Message));
                }
            }
        }

        public abstract void openWishlistFromLocalStorage();

        /// <summary>
        /// Applies an event whose revision equals the loaded one and buffers newer ones. Events
        /// older than the snapshot are ignored, since the snapshot already includes them.
        /// </summary>
        void WishlistsAPIMessageEventsHandler(TormeraAPIEventBase tormeraEvent)
        {
            ListAPIEventBase wishlistsEvent = tormeraEvent as ListAPIEventBase;
            if (wishlistsEvent != null)
            {
                if (wishlistsEvent.revision == currentRevision_Wishlists)
                {
                    handleWishlistsEvent(wishlistsEvent);
                }
                else if (wishlistsEvent.revision > currentRevision_Wishlists)
                {
                    lock (wishlistsEventsList)
                    {
                        wishlistsEventsList.Add(wishlistsEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Each event kind is dispatched through UIDispatcher. Replace and Insert keep only
        /// Wishlist items and skip an empty result. RefreshList reloads the whole snapshot, which
        /// also replays and trims the buffered events.
        /// </summary>
        void handleWishlistsEvent(ListAPIEventBase wishlistsEvent)
        {
            if (wishlistsEvent is ReplaceItems)
            {
                List<jData.wishlist.Wishlist> replacedWishlists = ((wishlistsEvent as ReplaceItems).data ?? Enumerable.Empty<ListItem>()).OfType<jData.wishlist.Wishlist>().ToList();
                if (replacedWishlists.Count > 0)
                {
                    UIDispatcher.BeginInvoke(() => onUpdateWishlistsEvent(replacedWishlists));
                }
            }
            else if (wishlistsEvent is InsertItems)
            {
                List<jData.wishlist.Wishlist> newWishlists = ((wishlistsEvent as InsertItems).data ?? Enumerable.Empty<ListItem>()).OfType<jData.wishlist.Wishlist>().ToList();
                if (newWishlists.Count > 0)
                {
                    UIDispatcher.BeginInvoke(() => onNewWishlistsEvent(newWishlists));
                }
            }
            else if (wishlistsEvent is DeleteItems)
            {
                UIDispatcher.BeginInvoke(() => onDeleteWishlistsEvent((wishlistsEvent as DeleteItems).itemIDList));
            }
            else if (wishlistsEvent is RefreshList)
            {
                UIDispatcher.BeginInvoke(() => refreshWishlists());
            }
        }

        void onUpdateWishlistsEvent(List<jData.wishlist.Wishlist> updatedWishlists)
        {
            foreach (jData.wishlist.Wishlist updatedWishlist in updatedWishlists)
            {
                DataModel.updateWishlistData(updatedWishlist, MyClientUID);
            }
            updateMusicFinderFulfillingStatus();
        }

        /// <summary>
        /// Items without a name or UID are skipped. A wishlist whose UID matches
        /// AutoSelectOnReceiveNewWishlistUID is selected without forcing a reload.
        /// </summary>
        void onNewWishlistsEvent(List<jData.wishlist.Wishlist> newWishlists)
        {
            foreach (jData.wishlist.Wishlist newWishlist in newWishlists)
            {
                if (!string.IsNullOrEmpty(newWishlist.name) && !string.IsNullOrEmpty(newWishlist.wishlistUID))
                {
                    WishlistItem item = new WishlistItem(newWishlist.name, newWishlist.numWishes, newWishlist.wishlistUID, newWishlist.itemID);
                    DataModel.addWishlistItem(item);
                    if (string.Compare(AutoSelectOnReceiveNewWishlistUID, item.WishlistUID) == 0)
                    {
                        switchToWishlist(item, false);
                    }
                }
            }
            updateMusicFinderFulfillingStatus();
        }

        /// <summary>
        /// The current wishlist is taken out of the id list before the bulk removal, so it is still
        /// in the model when doRemoveWishlist looks for the next wishlist. The argument is
        /// evaluated before the switch, so the old current item is the one removed. The event's own
        /// id list is modified.
        /// </summary>
        void onDeleteWishlistsEvent(List<int> itemIdList)
        {
            if (itemIdList != null)
            {
                bool doRemoveCurrent = false;
                if (DataModel.CurrentWishlistItem != null && itemIdList.Contains(DataModel.CurrentWishlistItem.ListItemId))
                {
                    doRemoveCurrent = true;
                    itemIdList.Remove(DataModel.CurrentWishlistItem.ListItemId);
                }
                DataModel.removeWishlistItems(itemIdList);
                if (doRemoveCurrent)
                {
                    doRemoveWishlist(DataModel.CurrentWishlistItem);
                }
                updateMusicFinderFulfillingStatus();
            }
        }

        /// <summary>
        /// Recomputes the fulfilling state and drives the tab's passive action status from whether
        /// any wishlist is fulfilling.
        /// </summary>
        void updateMusicFinderFulfillingStatus()
        {
            DataModel.updateFulfillingStatus();
            tormeraLedPassiveAction.setActionStatus(DataModel.IsAnyFulfillingInProgress);
        }

        /// <summary>
        /// Groups are added before plain wishes, and then buffered events of the new revision are
        /// replayed. Finally every loaded item is reported with no predecessor and with
        /// unwishPreviousWishes set, so the tree is filled from the complete list.
        /// </summary>
        void getWishesFromServer(string wishlistUid)
        {
            WishesResultSet set = WishlistAPI.getWishes(wishlistUid, MyClientUID);
            if (set != null)
            {
                currentRevision_Wishes = set.revision;
                CurrentWishesList.addWishItemsFromServer(set.groups);
                CurrentWishesList.addWishItemsFromServer(set.data);
                lock (wishesEventsList)
                {
                    foreach (ListAPIEventBase apiEvent in wishesEventsList.Where(item => item.revision == currentRevision_Wishes))
                    {
                        handleWishEvent(apiEvent);
                    }
                    wishesEventsList.RemoveAll(apiEvent => apiEvent.revision <= currentRevision_Wishes);
                }
                onWishesInsertedEvent(CurrentWishesList.getAllWishItems(), null, true);
            }
        }

        /// <summary>
        /// The standard-edition check applies only when the caller asks for it. Wishes whose UID
        /// cannot be resolved are dropped, so fewer UIDs than wishes may be sent.
        /// </summary>
        public bool addWishesToWishlist(string wishlistUID, IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard)
        {
            if (notAllowedInRocketMusicStandard && !featuresValidator.doMusicRocketStandardCheck()) return false;
            var wishUIDs = obtainValidWishUIDs(wishes);
            return WishlistAPI.addWishes(wishlistUID, wishUIDs);
        }

        void WishesAPIMessageEventsHandler(TormeraAPIEventBase tormeraEvent)
        {
            ListAPIEventBase wishesEvent = tormeraEvent as ListAPIEventBase;
            if (wishesEvent != null)
            {
                if (wishesEvent.revision == currentRevision_Wishes)
                {
                    handleWishEvent(wishesEvent);
                }
                else if (wishesEvent.revision > currentRevision_Wishes)
                {
                    lock (wishesEventsList)
                    {
                        wishesEventsList.Add(wishesEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Insert and Delete change CurrentWishesList inside the queued lambda, so the list and the
        /// tree change together at dispatch time. RefreshList forces a reload of the selected
        /// wishlist.
        /// </summary>
        void handleWishEvent(TormeraAPIEventBase tormeraEvent)
        {
            if (tormeraEvent is ReplaceItems)
            {
                UIDispatcher.BeginInvoke(() => onWishesReplacedEvent((tormeraEvent as ReplaceItems).data));
            }
            else if (tormeraEvent is InsertItems)
            {
                UIDispatcher.BeginInvoke(() => onWishesInsertedEvent(CurrentWishesList.addWishItemsFromServer((tormeraEvent as InsertItems).data), (tormeraEvent as InsertItems).predecessorItemID, false));
            }
            else if (tormeraEvent is DeleteItems)
            {
                UIDispatcher.BeginInvoke(() => onWishRemovedEvent(CurrentWishesList.removeWishItems((tormeraEvent as DeleteItems).itemIDList)));
            }
            else if (tormeraEvent is RefreshList)
            {
                UIDispatcher.BeginInvoke(() => switchToWishlist(DataModel.CurrentWishlistItem, true));
            }
        }

        /// <summary>
        /// Shared by all instances and matched against the session id in the
        /// IWishingSessionListener callbacks, so callbacks from another session are ignored.
        /// </summary>
        static public int CurrentSessionId { get; private set; }

        /// <summary>
        /// Returns true only when the server returns a UID. Read errors and empty files are logged
        /// and return false. The name falls back to the file name without extension, e.g.
        /// "C:\lists\Rock.xml" becomes "Rock". When selectNewWishlist is set, the returned UID,
        /// even null, replaces the pending auto-select UID.
        /// </summary>
        public bool importWishlistFromFile(string filePath, string wishlistName, bool selectNewWishlist, bool disableErrorMessageBox)
        {
            string content = null;
            try
            {
                content = File.ReadAllText(filePath);
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Cannot open wishlist file '{0}', exception={1}", filePath, e.Message));
            }
            if (string.IsNullOrEmpty(content))
            {
                logger.Error("ImportWishlist empty content in file=" + filePath);
            }
            else
            {
                if (string.IsNullOrEmpty(wishlistName))
                {
                    wishlistName = Path.GetFileNameWithoutExtension(filePath);
                }
                if (string.IsNullOrEmpty(wishlistName))
                {
                    logger.Error("ImportWishlist cannot obtain wishlistname from file=" + filePath);
                }
                else
                {
                    string uid = WishlistAPI.importWishlist(wishlistName, content, disableErrorMessageBox);
                    if (selectNewWishlist)
                    {
                        AutoSelectOnReceiveNewWishlistUID = uid;
                    }
                    return uid != null;
                }
            }
            return false;
        }

        protected void resetCurrentWishlist()
        {
            // Logs the whole configuration at Info level before the local wish list is reset.
            logger.Info(Config.Instance.ToString(".*"));
            CurrentWishesList.Reset();
        }
        
        /// <summary>
        /// Without an auto ripper, nothing is started and the existing IsWishHuntingActive flag is
        /// returned unchanged.
        /// </summary>
        protected bool start_WishHunting()
        {
            if (autoRipper != null)
            {
                DataModel.IsWishHuntingActive = autoRipper.startMusicFinder(CurrentWishesList.getAllWishItems().Select(item => item.convert2BaseWish()), CurrentSessionId);
            }
            return DataModel.IsWishHuntingActive;
        }

        public void stop_WishHunting()
        {
            if (DataModel.IsWishHuntingActive && autoRipper != null)
            {
                autoRipper.stopMusicFinder();
            }
        }

        public bool start_Autoload()
        {
            if (autoLoadManager != null)
            {
                string errorMessage = autoLoadManager.startAutoload(CurrentWishesList.getAllWishItems().Select(item => item.convert2BaseWish()), CurrentSessionId);
                // Autoload counts as active only when the returned message is null. An empty
                // string marks it inactive without showing a message box; only a non-empty message
                // is logged and shown.
                DataModel.IsAutoLoadActive = (errorMessage == null);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    logger.Error("AutoLoad error: message = " + errorMessage);
                    System.Windows.MessageBox.Show(errorMessage, System.Windows.Application.Current.MainWindow.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            return DataModel.IsAutoLoadActive;
        }

        public void stop_Autoload()
        {
            if (DataModel.IsAutoLoadActive && autoLoadManager != null)
            {
                autoLoadManager.stopAutoLoad();
            }
        }

        /// <summary>
        /// A finished job limit counts as an automatic stop, so ManualStop becomes false.
        /// </summary>
        void onJobFinished()
        {
            logger.Debug("onJobFinished: requesting MUSICFINDER stop because job is complete");
            stopWishlist_OLD_IMPLEMENTATION(false);
        }

        /// <summary>
        /// Only a ResultingTrackItem or Track_WishItemDataModel counts; a missing wish, or one of
        /// another type, is only logged. A fulfilled wish, or its parent when it has one, may be
        /// removed on the server. The old fulfilment stops once the whole list is fulfilled.
        /// </summary>
        public void onTrackIsFulfilled(string wishUid, string trackAsString)
        {
            Utils.DebugUtil.Assert(BaseWish.isValidWishUid(wishUid), "");
            WishItemDataModel wish = CurrentWishesList.findWish(wishUid) as WishItemDataModel;

            if (wish is ResultingTrackItem || wish is Track_WishItemDataModel)
            {
                wish.incrementFilesCount();
                jobLimitDataModel.IncrementDownloadedTrackCount();
                if (WishlistJobLimitConfig.Instance.IsRemovingFulfiledFromWishList)
                {
                    WishItemDataModel parentWish = wish.ParentWishItem == null ? wish : wish.ParentWishItem;
                    if (parentWish.IsFulfilled)
                    {
                        logger.Debug("Removing fulfilled wish: " + parentWish.ToString());
                        removeWishItemsFromCurrentWishlist(new List<WishItem>() { parentWish });
                    }
                }
                if (CurrentWishesList.IsFulfilled())
                {
                    logger.Debug("onTrackIsFulfilled() detected that wishlist has been fulfilled; requesting stop");
                    stopWishlist_OLD_IMPLEMENTATION(false);
                }
            }
            else
            {
                logger.Error(string.Format("onTrackIsFulfilled cannot find track wish {0} (wishuid={1})", trackAsString, wishUid));
            }
        }

        void onWishesReplacedEvent(List<ListItem> items)
        {
            if (items != null)
            {
                foreach (ListItem item in items)
                {
                    if (CurrentWishesList.updateWishItems(item) == false)
                    {
                        logger.Error(string.Format("Replace event: cannot find&update item with id={0}", item.itemID));
                    }
                }
            }
        }

        /// <summary>
        /// The notifier receives every item, but only top-level items go into the tree, since
        /// children are not added on their own. Null or empty input does nothing.
        /// </summary>
        void onWishesInsertedEvent(List<WishItem> managedItemsList, int? predecessorItemId, bool unwishPreviousWishes)
        {
            if (managedItemsList == null || managedItemsList.Count == 0)
            {
                return;
            }

            CurrentWishlistChangesNotifier.Instance.notifyWishesAdded(managedItemsList, unwishPreviousWishes);

            DataModel.WishesTree.addItemsSorted(managedItemsList.Where(item => item.isChildItem() == false), predecessorItemId);
            updateWishesCounters();
        }

        void onWishRemovedEvent(List<WishItem> managedItems)
        {
            if (managedItems == null || managedItems.Count == 0)
            {
                return;
            }

            CurrentWishlistChangesNotifier.Instance.notifyWishesRemoved(managedItems);

            DataModel.WishesTree.removeWishItems(managedItems);
            updateWishesCounters();
        }

        /// <summary>
        /// Pushes all current wishes to WishInformation and, when a wishlist is selected, records
        /// whether its tree holds an artist wish.
        /// </summary>
        void updateWishesCounters()
        {
            WishInformation.Instance.updateAllWishes(CurrentWishesList.getAllWishItems());
            if (DataModel.CurrentWishlistItem != null)
            {
                DataModel.CurrentWishlistItem.HasAtLeastOneArtistWish = DataModel.WishesTree.isAtLeastOneArtistWish();
            }
        }

        /// <summary>
        /// True only when web wish hunting is on and at least one of audio, audio from video or
        /// music video is enabled.
        /// </summary>
        protected bool IsWebWishHuntingEnabledByUser()
        {
            return
                CMusicFinderConfig.Instance.WebWishHunting &&
                (CMusicFinderConfig.Instance.WebWishHuntingAudio ||
                CMusicFinderConfig.Instance.WebWishHuntingAudioFromVideo ||
                CMusicFinderConfig.Instance.WebWishHuntingMusicVideo);
        }

        /// <summary>
        /// Returns false without contacting the server when server-side fulfilment is not allowed,
        /// and otherwise clears the "stopped with complete files" mark before starting.
        /// </summary>
        public bool startWishlistFulfilling(WishlistItem wishlist)
        {
            if (featuresValidator.isFeatureAllowed(EnumTormeraFeatures.SERVERSIDE_WISHLIST_FULLFILLMENT, true))
            {
                wishlist.StoppedWithCompleteOnGoingFiles = false;
                return WishlistAPI.startFulfilling(WishlistJobSettingsDialogDataModel.getCurrentFulfillmentJobData(featuresValidator), wishlist.WishlistUID, MyClientUID);
            }
            return false;
        }

        public void stopAllWishlistsFulfilling()
        {
            foreach (WishlistItem wishlistItem in DataModel.getAllWishlists())
            {
                stopWishlistFulfilling(wishlistItem, false);
            }
        }

        /// <summary>
        /// Wishlists that are not fulfilling are skipped, and the flag records whether running
        /// recordings may finish before the stop.
        /// </summary>
        public void stopWishlistFulfilling(WishlistItem wishlist, bool finishRecordingsFirst)
        {
            if (wishlist.IsFulfilling)
            {
                wishlist.StoppedWithCompleteOnGoingFiles = finishRecordingsFirst;
                WishlistAPI.stopFulfilling(finishRecordingsFirst, wishlist.WishlistUID, MyClientUID);
            }
        }

        /// <summary>
        /// ManualStop is set before both stops, and nothing is stopped unless the old fulfilment is
        /// in progress.
        /// </summary>
        public void stopWishlist_OLD_IMPLEMENTATION(bool isManualStop)
        {
            logger.Debug("stopping wishlist; isManualStop=" + isManualStop.ToString());
            if (DataModel.isFulfillingInProgress_OLD_IMPLEMENTATION())
            {
                jobLimitDataModel.ManualStop = isManualStop;
                stop_WishHunting();
                stop_Autoload();
                CurrentWishesList.dumpWishlist("WL at end of stopWishlist");
            }
            else
            {
                logger.Error("stopWishlist called in wrong state!");
            }
        }

        /// <summary>
        /// Runs after each stop callback, and it ends the session only after the data model reports
        /// no old fulfilment in progress. The job limits are notified and the session id goes back
        /// to -1.
        /// </summary>
        void updateMusicFinderStateIfNotActive_OLD_IMPLEMENTATION()
        {
            if (!DataModel.isFulfillingInProgress_OLD_IMPLEMENTATION())
            {
                jobLimitDataModel.OnWishlistStopped();
                CurrentSessionId = -1;
                logger.Debug("MUSICFINDER stopped!");
            }
        }

        /// <summary>
        /// Callbacks for another session id, or for a part already marked inactive, are ignored, so
        /// a repeated stop does not end the session twice.
        /// </summary>
        void IWishingSessionListener.onWishHuntingStopped(int sessionId)
        {
            if (CurrentSessionId == sessionId && DataModel.IsWishHuntingActive)
            {
                DataModel.IsWishHuntingActive = false;
                updateMusicFinderStateIfNotActive_OLD_IMPLEMENTATION();
            }
        }

        void IWishingSessionListener.onAutoloadStopped(int sessionId)
        {
            if (CurrentSessionId == sessionId && DataModel.IsAutoLoadActive)
            {
                DataModel.IsAutoLoadActive = false;
                updateMusicFinderStateIfNotActive_OLD_IMPLEMENTATION();
            }
        }

        void IWishingSessionListener.onDownloadedKB(int _sessionId, int kb)
        {
            if (CurrentSessionId == _sessionId)
            {
                UIDispatcher.BeginInvoke(() => jobLimitDataModel.IncrementDownloadedKB(kb));
            }
        }

        /// <summary>
        /// A wish keeps its own UID when valid. Otherwise artist, track or album wishes are
        /// resolved by name through lookup calls. Wishes that still have no valid UID are left out,
        /// so the result may be shorter than the input.
        /// </summary>
        public static List<string> obtainValidWishUIDs(IEnumerable<BaseWish> wishes)
        {
            var validWishUids = new List<string>();

            foreach (BaseWish wish in wishes)
            {
                string wishUid = wish.WishUid;
                if (!BaseWish.isValidWishUid(wishUid))
                {
                    if (wish is ArtistWish)
                    {
                        wishUid = NewArtistBrowser.ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistDataByName_Synch(wish.Artist, null).ArtistUID;
                    }
                    else if (wish is TrackWish)
                    {
                        jData.media.Track track = ArtistBrowserAPI.getArtistTrack(wish.Artist, (wish as TrackWish).Title);
                        if (track != null)
                        {
                            wishUid = track.trackUID;
                        }
                    }
                    else if (wish is AlbumWish)
                    {
                        jData.media.Album album = ArtistBrowserAPI.getAlbumOfArtistTrack(wish.Artist, (wish as AlbumWish).Title, "Wishlist");
                        if (album != null)
                        {
                            wishUid = album.albumUID;
                        }
                    }
                }
                if (BaseWish.isValidWishUid(wishUid))
                {
                    validWishUids.Add(wishUid);
                }
            }
            return validWishUids;
        }

        /// <summary>
        /// Without a selected wishlist, a new one named DefaultWishlistName is created and then
        /// receives the wishes.
        /// </summary>
        public void addWishesToTheCurrentWishlist(IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard)
        {
            if (DataModel.CurrentWishlistItem == null)
            {
                addWishesToNewCurrentWishlist(DefaultWishlistName, wishes, notAllowedInRocketMusicStandard);
            }
            else
            {
                addWishesToWishlist(DataModel.CurrentWishlistItem.WishlistUID, wishes, notAllowedInRocketMusicStandard);
            }
        }

        /// <summary>
        /// Creation stores the new UID statically; the wishes are added only when a non-empty UID
        /// came back, and selection follows later through the insert event.
        /// </summary>
        bool addWishesToNewCurrentWishlist(string wishListName, IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard)
        {
            createAndSelectWishlist(wishListName);
            return (!string.IsNullOrEmpty(AutoSelectOnReceiveNewWishlistUID) && addWishesToWishlist(AutoSelectOnReceiveNewWishlistUID, wishes, notAllowedInRocketMusicStandard));
        }

        public void removeWishesFromTheCurrentWishlist(IEnumerable<BaseWish> wishes)
        {
            if (DataModel.CurrentWishlistItem != null)
            {
                WishlistAPI.removeWishes(DataModel.CurrentWishlistItem.WishlistUID, obtainValidWishUIDs(wishes));
            }
        }

        /// <summary>
        /// Picks a free name based on uploadedWishlistName, then creates, fills and uploads that
        /// wishlist.
        /// </summary>
        public void uploadWishesAsWishlistToCommunity(IEnumerable<BaseWish> wishes)
        {
            string wishlistName = DataModel.getNextAvailableWishlistName(uploadedWishlistName);
            createSelectAndUploadWishlistToCommunity(wishlistName, wishes);
        }

        void removeWishItemsFromCurrentWishlist(List<WishItem> wishItems)
        {
            if (DataModel.CurrentWishlistItem != null)
            {
                WishlistAPI.removeWishes(DataModel.CurrentWishlistItem.WishlistUID, wishItems.Select(wish => wish.WishUID).ToList());
            }
        }

        /// <summary>
        /// A reload is skipped when the item is already current unless forced. The old wishes are
        /// removed through onWishRemovedEvent so the tree and notifier see them go. The session
        /// playlist and recording session update only when the wishlist really changes; a null item
        /// clears the selection without loading.
        /// </summary>
        public void switchToWishlist(WishlistItem wishlistItem, bool forceRefreshEvenIfSameAsCurrentWishlist)
        {
            bool isDifferentCurrent = (wishlistItem != DataModel.CurrentWishlistItem);
            if (isDifferentCurrent || forceRefreshEvenIfSameAsCurrentWishlist)
            {
                onWishRemovedEvent(CurrentWishesList.removeAllWishItems());
                DataModel.setCurrentWishlist(wishlistItem);
                if (wishlistItem != null)
                {
                    getWishesFromServer(wishlistItem.WishlistUID);
                }
                if (isDifferentCurrent)
                {
                    updateSessionPlaylistInfo();
                    if (WishInformation.Instance.SwitchRecordingSessionsAutomatically && MOP.MoTabHolder.MusicOrganizerManaged != null)
                    {
                        MOP.MoTabHolder.MusicOrganizerManaged.switchToWishlistSession(DataModel.CurrentWishlistName, true);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a music organizer or a selected wishlist.
        /// </summary>
        public void updateSessionPlaylistInfo()
        {
            if (MOP.MoTabHolder.MusicOrganizerManaged != null && DataModel.CurrentWishlistItem != null)
            {
                DataModel.CurrentWishlistItem.HasSessionPlaylist = MOP.MoTabHolder.MusicOrganizerManaged.hasWishlistSession(DataModel.CurrentWishlistItem.WishlistName);
            }
        }

        /// <summary>
        /// Only wishlists that are fulfilling get their time-based values updated.
        /// </summary>
        public void updateTimerBasedFulfillingWishlistsProgress()
        {
            foreach (WishlistItem wishlist in DataModel.getAllWishlists())
            {
                if (wishlist.IsFulfilling)
                {
                    wishlist.updateTimeBasedValues();
                }
            }
        }
    }
}
