/*
 * Keeps the shown item and the playing item in step, for local playlists and for server-backed
 * "living" items. A single instance is built by the static constructor and reaches the shared
 * display and player data models through their own Instance properties. Server work goes through
 * RequestView and RequestSpawn, which wrap a BroadcastAPI call in a MapElement and run it at once
 * through AddRequest. Server messages come in through LivingItemMessageEventHandler and are
 * checked against per-resource revisions. The current living play and display items are each
 * guarded by their own lock, because broadcast callbacks read and update them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalPlayer;
using BelsaTra.Utils;
using jData.events;
using jData.events.List;
using SolneTor;
using BelsaTra.BaseServices.DebugUtils;
using System.Collections.Specialized;
using System.Web;
using IxroVex.TormeraServerAPI;
using System.Windows.Threading;
using IxroVex.TormeraSessions;

namespace IxroVex
{
    public partial class ItemDisplayAndPlayerBusinessLogic 
    {
        /// <summary>
        /// Set once by the static constructor, so every caller shares this one object.
        /// </summary>
        public static ItemDisplayAndPlayerBusinessLogic Instance { get; private set; }

        public GlobalItemDisplayDataModel DisplayItem_DataModel { get; private set; }
        public GlobalPlayerControlsDataModel PlayingItem_DataModel { get; private set; }

        /// <summary>
        /// Carries the arguments of one server request from the Request_* methods through
        /// RequestView or RequestSpawn to OnServerRequestDone. Fields that a caller does not set
        /// keep their constructor or language defaults: resource and navigationUrl stay null.
        /// </summary>
        public class RequestParams
        {
            public enum ItemType { radio, podcast, unknown }
            /// <summary>
            /// Null means the request does not change the favourite state.
            /// </summary>
            public Nullable<bool> setAsFavorites;
            public bool startPlaying;
            public String basePath;
            public String resource;
            public String originResource;
            public String spawnResource;
            public String navigationUrl;            
            public LivingItemDisplayData livingItem;
            public Action<object> SingleStationRequestDelegate;
            /// <summary>
            /// The constructor does not set this, so it holds the enum default, radio, until a
            /// caller assigns it through getItemType.
            /// </summary>
            public ItemType itemType;

            public RequestParams()
            {
                this.setAsFavorites = null;
                this.startPlaying = false;
                this.SingleStationRequestDelegate = null;
                this.startPlaying = false;
                this.basePath = null;
                this.originResource = null;
                this.spawnResource = null;
                this.livingItem = null;
            }

            /// <summary>
            /// Radio is tested first, then podcast. Any other type, including TV program items and
            /// null, maps to unknown.
            /// </summary>
            public static RequestParams.ItemType getItemType(Object item)
            {
                if (item is Radio_LivingItemDisplayData)
                    return RequestParams.ItemType.radio;
                else if (item is Podcast_LivingItemDisplayData)
                    return RequestParams.ItemType.podcast;
                else
                    return RequestParams.ItemType.unknown;
            }
        }

        /// <summary>
        /// Pairs one prepared BroadcastAPI call with the parameters and lists that are needed to
        /// handle its result.
        /// </summary>
        private class MapElement
        {
            public RequestParams RequestParam { get; private set; }
            public PlayList PlayList { get; set; }
            public PlayList DisplayList { get; set; }
            private BroadcastAPI broadCast;

            public MapElement(BroadcastAPI brd, RequestParams reqParams)
            {
                this.RequestParam = reqParams;
                this.broadCast = brd;
            }

            /// <summary>
            /// Sends the wrapped request and returns its raw result without interpreting it.
            /// </summary>
            public object execute()
            {
                return this.broadCast.Request();
            }
        };

        /// <summary>
        /// Queue of requests in which the head entry counts as the one in progress;
        /// RemoveCurrentRequestWhenDone_and_StartNext pops it and runs the next entry.
        /// </summary>
        private List<MapElement> mapLivingItems = new List<MapElement>();
        /// <summary>
        /// Tracks a revision for the item display and current playing item resources. Server
        /// messages whose revision does not match are dropped.
        /// </summary>
        private AutoRipContext.ServerRequestResurceRevisionHelper _requestResurceRevisionHelper;
        private TormeraEvents.MessageEventDelegate _messageEventDelegate;

        private Podcast.PodcastBusinessLogic _podcastBusinessLogic;

        /// <summary>
        /// Each lock guards only its own field, _playItem or _displayItem. The broadcast callbacks
        /// below read or change these fields while holding the lock.
        /// </summary>
        object _lockPlay = new object();
        object _lockDisplay = new object();
        LivingItemDisplayData _playItem;
        LivingItemDisplayData _displayItem;

        /// <summary>
        /// Runs before the first use of Instance. Both data models start on the same empty
        /// PlayList, and the playing item is set to the current display item, so the two sides
        /// begin in step.
        /// </summary>
        static ItemDisplayAndPlayerBusinessLogic() 
        {
            Instance = new ItemDisplayAndPlayerBusinessLogic();
            PlayList pl = new PlayList();
            GlobalPlayerControlsDataModel.Instance.CurrentPlayList = pl;
            GlobalItemDisplayDataModel.Instance.CurrentDisplayList = pl;
            GlobalPlayerControlsDataModel.Instance.setPlayingItemNEW(GlobalItemDisplayDataModel.Instance.CurrentDisplayItem);
        }

        /// <summary>
        /// Binds the two global data models and registers one handler for three server messages:
        /// broadcast item display, broadcast current playing item, and the music organizer
        /// resource. Only the first two get revision tracking. It also subscribes to session
        /// changes so that those revisions can be reset.
        /// </summary>
        ItemDisplayAndPlayerBusinessLogic()
        {
            DisplayItem_DataModel = GlobalItemDisplayDataModel.Instance;
            PlayingItem_DataModel = GlobalPlayerControlsDataModel.Instance;

            _messageEventDelegate = new TormeraEvents.MessageEventDelegate(LivingItemMessageEventHandler);
            TormeraEvents.TormeraEventsFacade.Instance.AddMessageListener("broadcast", TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY, _messageEventDelegate);
            TormeraEvents.TormeraEventsFacade.Instance.AddMessageListener("broadcast", TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM, _messageEventDelegate); 
            TormeraEvents.TormeraEventsFacade.Instance.AddMessageListener(TormeraServerAPI.BroadcastDisplayAPI.FUNCTIONALITY, TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_MUSICORGANIZER, _messageEventDelegate); 

            _requestResurceRevisionHelper = new AutoRipContext.ServerRequestResurceRevisionHelper(false);
            _requestResurceRevisionHelper.AddResource(TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY);
            _requestResurceRevisionHelper.AddResource(TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM);

            TormeraSession.Instance.TormeraSessionChanged += new Action<bool>(OnTormeraSessionChanged);
        }

        /// <summary>
        /// Optional. Until this is set, getRequestViewQueryParams sends no language or media type
        /// parameters.
        /// </summary>
        public void setPodcastBusinessLogic(Podcast.PodcastBusinessLogic o)
        {
            _podcastBusinessLogic = o;
        }

        /// <summary>
        /// Compares by reference, so an equal but separate PlayList returns false.
        /// </summary>
        public static bool isCurrentDisplayList(PlayList pl)
        {
            return pl == GlobalItemDisplayDataModel.Instance.CurrentDisplayList;
        }

        /// <summary>
        /// Compares by identity rather than by reference where the types allow it. Two radio items
        /// match when both have stream items with equal StreamUID. Podcast and TV items match on
        /// PlayableEpisodeUID. If either radio stream item is null, control falls through to the
        /// final reference comparison of the playable item.
        /// </summary>
        public bool isItemSameAsPlayingItem(ItemDisplayData selectedItem)
        {
            if (selectedItem is Radio_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is Radio_LivingItemDisplayData)
            {
                Radio_LivingItemDisplayData im1 = selectedItem as Radio_LivingItemDisplayData;
                Radio_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as Radio_LivingItemDisplayData;

                if (im1.RadioStreamItem != null && im2.RadioStreamItem != null)
                {
                    return im1.RadioStreamItem.StreamUID == im2.RadioStreamItem.StreamUID;
                }
            }
            else if (selectedItem is Podcast_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is Podcast_LivingItemDisplayData)
            {
                Podcast_LivingItemDisplayData im1 = selectedItem as Podcast_LivingItemDisplayData;
                Podcast_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as Podcast_LivingItemDisplayData;

                return im1.PlayableEpisodeUID == im2.PlayableEpisodeUID;
            }
            else if (selectedItem is TVProgram_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is TVProgram_LivingItemDisplayData)
            {
                TVProgram_LivingItemDisplayData im1 = selectedItem as TVProgram_LivingItemDisplayData;
                TVProgram_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as TVProgram_LivingItemDisplayData;

                return im1.PlayableEpisodeUID == im2.PlayableEpisodeUID;
            }

            // Reached for mixed types or other types, and for radios without stream items. Here
            // only the same object counts as equal.
            return selectedItem.getPlayableItem() == GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem;
        }

        /// <summary>
        /// "Connected" here means that the shown item and the playing item are the same item,
        /// tested with the same rules as isItemSameAsPlayingItem. Podcast and TV episode UIDs must
        /// both be non-null before they are compared. Otherwise the check falls back to comparing
        /// references.
        /// </summary>
        public static bool isConnectedMode()
        {
            if (GlobalItemDisplayDataModel.Instance.CurrentDisplayItem is Radio_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is Radio_LivingItemDisplayData)
            {
                Radio_LivingItemDisplayData im1 = GlobalItemDisplayDataModel.Instance.CurrentDisplayItem as Radio_LivingItemDisplayData;
                Radio_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as Radio_LivingItemDisplayData;

                if (im1.RadioStreamItem != null && im2.RadioStreamItem != null)
                {
                    return im1.RadioStreamItem.StreamUID == im2.RadioStreamItem.StreamUID;
                }
            }
            else if (GlobalItemDisplayDataModel.Instance.CurrentDisplayItem is Podcast_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is Podcast_LivingItemDisplayData)
            {
                Podcast_LivingItemDisplayData im1 = GlobalItemDisplayDataModel.Instance.CurrentDisplayItem as Podcast_LivingItemDisplayData;
                Podcast_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as Podcast_LivingItemDisplayData;

                if (im1.PlayableEpisodeUID != null && im2.PlayableEpisodeUID != null)
                {
                    return im1.PlayableEpisodeUID == im2.PlayableEpisodeUID;
                }
            }
            else if (GlobalItemDisplayDataModel.Instance.CurrentDisplayItem is TVProgram_LivingItemDisplayData && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is TVProgram_LivingItemDisplayData)
            {
                TVProgram_LivingItemDisplayData im1 = GlobalItemDisplayDataModel.Instance.CurrentDisplayItem as TVProgram_LivingItemDisplayData;
                TVProgram_LivingItemDisplayData im2 = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem as TVProgram_LivingItemDisplayData;

                if (im1.PlayableEpisodeUID != null && im2.PlayableEpisodeUID != null)
                {
                    return im1.PlayableEpisodeUID == im2.PlayableEpisodeUID;
                }
            }

            return GlobalItemDisplayDataModel.Instance.CurrentDisplayItem.getPlayableItem() == GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem;
        }

        /// <summary>
        /// Has an effect only when nothing is playing and the display item's playable item is a
        /// LivingItemDisplayData. Any other kind of item leaves the player untouched.
        /// </summary>
        public void resetCurrentPlayingItemToDisplayItemIfNotPlaying()
        {
            if (!GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.IsPlaying)
            {
                PlayableItem currentPlayable = null;
                ItemDisplayData displayItem = GlobalItemDisplayDataModel.Instance.CurrentDisplayItem;
                if (displayItem != null)
                {
                    currentPlayable = displayItem.getPlayableItem();
                }

                LivingItemDisplayData livingItem = currentPlayable as LivingItemDisplayData;
                if (livingItem != null)
                {
                    // For server lists, the playing resource is spawned from the item display
                    // resource on the server side. This is used instead of assigning the item
                    // locally.
                    if (GlobalItemDisplayDataModel.Instance.CurrentDisplayList.IsTormeraServerList)
                    {
                        RequestParams requestParams = new RequestParams();

                        // The empty parameters are filled in by RequestSpawn_CurrentlyPlaying.
                        RequestSpawn_CurrentlyPlaying(requestParams);
                    }
                    else
                    {
                        // For local lists, the player takes over the display list and the display
                        // item directly.
                        PlayingItem_DataModel.CurrentPlayList = DisplayItem_DataModel.CurrentDisplayList;
                        PlayingItem_DataModel.setPlayingItemNEW(livingItem);
                    }
                }
            }
        }


        /// <summary>
        /// The display item's flag is cleared only when it represents the same item as the player,
        /// so a different item that is being browsed keeps its state.
        /// </summary>
        public void setPlayStateToStop()
        {
            PlayingItem_DataModel.CurrentPlayingItem.IsPlaying = false;

            if (isConnectedMode())
            {
                if (DisplayItem_DataModel.CurrentDisplayItem != null)
                {
                    DisplayItem_DataModel.CurrentDisplayItem.IsPlaying = false;
                }
            }
        }

        public void setPlayState(PlayList pl, PlayableItem item, bool startPlay)
        {
            PlayingItem_DataModel.CurrentPlayList = pl;
            // Next and previous enablement is copied from the display model only when the exact
            // same object is shown, because those flags describe the display list's position.
            if (DisplayItem_DataModel.CurrentDisplayItem == item)
            {
                PlayingItem_DataModel.UpdateNext_Prev(DisplayItem_DataModel.IsNextEnabled, DisplayItem_DataModel.IsPrevEnabled);
            }

            PlayingItem_DataModel.CurrentPlayingItem.IsPlaying = startPlay;

            // In connected mode the display item mirrors the play flag, and the next and previous
            // state is copied again so that both views agree.
            if (isConnectedMode())
            {
                DisplayItem_DataModel.CurrentDisplayItem.IsPlaying = startPlay;
                PlayingItem_DataModel.UpdateNext_Prev(DisplayItem_DataModel.IsNextEnabled, DisplayItem_DataModel.IsPrevEnabled);
            }

            AirplayBusinessLogic.Instance.setCurrentPlayingItem(item);
        }

        /// <summary>
        /// Same as setPlayState except for the play flag: it switches the playing list and item but
        /// does not start or stop playback.
        /// </summary>
        public void setCurrentPlayingItemX(PlayList pl, PlayableItem item)
        {
            PlayingItem_DataModel.CurrentPlayList = pl;
            PlayingItem_DataModel.setPlayingItemNEW(item);

            if (DisplayItem_DataModel.CurrentDisplayItem == item)
            {
                PlayingItem_DataModel.UpdateNext_Prev(DisplayItem_DataModel.IsNextEnabled, DisplayItem_DataModel.IsPrevEnabled);
            }

            AirplayBusinessLogic.Instance.setCurrentPlayingItem(item);
        }


        //METHODS FOR REQUEST TORMERA SERVERs


        public void setCurrentDisplayItemFromMOP(PlayList playList, Radio_LivingItemDisplayData item, Nullable<bool> setAsFav = null)
        {
            setCurrentDisplayItem(playList, item);
        }

        /// <summary>
        /// At each call site in this class, resource names the resource to be set and spawnResource
        /// the one it is taken from. For example, RequestSpawn_CurrentlyPlaying sets the current
        /// playing item from the item display.
        /// </summary>
        private void RequestSpawn(RequestParams requestParams, PlayList displayList, PlayList playList)
        {
            BroadcastAPI broadCastRequestPlayingItem = TormeraServerAPI.BroadcastAPI.Spawn(requestParams.resource, requestParams.spawnResource);

            MapElement element = new MapElement(broadCastRequestPlayingItem, requestParams);
            element.PlayList = playList;
            element.DisplayList = displayList;
            AddRequest(element);
        }

        /// <summary>
        /// Asks the server to show the item at basePath with navigationUrl. The query carries the
        /// target resource and the origin resource.
        /// </summary>
        private void RequestView(RequestParams requestParams, PlayList displayList, PlayList playList)
        {
            NameValueCollection queryParams = getRequestViewQueryParams(requestParams.resource, requestParams.originResource);

            BroadcastAPI broadCastRequestNavigation = TormeraServerAPI.BroadcastAPI.RequestItemDisplayView(requestParams.basePath, requestParams.navigationUrl, queryParams);

            MapElement element = new MapElement(broadCastRequestNavigation, requestParams);
            element.PlayList = playList;
            element.DisplayList = displayList;
            AddRequest(element);
        }

        /// <summary>
        /// Runs the request immediately, in call order, and passes its result together with the
        /// request's parameters and lists to OnServerRequestDone. The element is not added to
        /// mapLivingItems.
        /// </summary>
        private void AddRequest(MapElement m)
        {

            OnServerRequestDone(m.execute(), m.RequestParam, m.DisplayList, m.PlayList);
        }


        private NameValueCollection getRequestViewQueryParams(string resource, string originResource)
        {
            // ParseQueryString on an empty string gives an empty, writable collection whose
            // ToString produces URL-encoded query text.
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            queryParams.Add("originResource", originResource);
            queryParams.Add("includeSublists", "false");

            // Language and media type are optional. Each one is added only when it is non-empty.
            // For example, a primary language of "en" with empty secondary language and media type
            // adds only primaryLanguage=en.
            if (_podcastBusinessLogic != null)
            {
                String primaryLanguage = String.Empty;
                String secondaryLanguage = String.Empty;
                String mediaType = String.Empty;
                _podcastBusinessLogic.getPodcastRequestParamsForItemDisplay(out primaryLanguage, out secondaryLanguage, out mediaType);

                if (!String.IsNullOrEmpty(primaryLanguage))
                {
                    queryParams.Add("primaryLanguage", primaryLanguage);
                }
                if (!String.IsNullOrEmpty(secondaryLanguage))
                {
                    queryParams.Add("secondaryLanguage", secondaryLanguage);
                }
                if (!String.IsNullOrEmpty(mediaType))
                {
                    queryParams.Add("mediaType", mediaType);
                }
            }

            return queryParams;
        }

        /// <summary>
        /// Does nothing for local lists; only server lists are sent to the server.
        /// </summary>
        public void ForwardBtn_For_RadioList(PlayList displayList, LivingItemDisplayData item, Action<object> externalJobAfterRequestDone, bool debugDoNoStartPlay = false)
        {
            if (displayList.IsTormeraServerList)
            {
                Request_SingleStation(item, externalJobAfterRequestDone, displayList, null, debugDoNoStartPlay);
            }
        }


        /// <summary>
        /// Takes an Object and casts it to RequestParams. It overwrites resource and spawnResource,
        /// so the caller only needs to supply the remaining fields.
        /// </summary>
        private void RequestSpawn_CurrentlyPlaying(Object obj)
        {
            RequestParams requestParams = obj as RequestParams;
            requestParams.resource = BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM;
            requestParams.spawnResource = BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY;

            RequestSpawn(requestParams, null, null);
        }

        /// <summary>
        /// The item display is re-spawned from the new playing item only in connected mode. A user
        /// who is browsing a different item keeps seeing that item.
        /// </summary>
        public void Request_Next_or_Prev_PlayingItem_and_ItemDisplay(Boolean next, Boolean startPlay = false)
        {
            RequestNext_or_Prev(next, TormeraServerAPI.BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM, startPlay, isConnectedMode());
        }

        /// <summary>
        /// Requests only the item display resource. No play list is passed and startPlaying stays
        /// false, so playback is not affected.
        /// </summary>
        private void Request_ItemDisplay(LivingItemDisplayData item, Action<object> externalJobAfterRequestDone, PlayList displayList)
        {
            RequestParams requestParams = new RequestParams();
            requestParams.livingItem = null;
            requestParams.resource = BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY;
            requestParams.originResource = item.OriginResource;
            requestParams.basePath = item.Path;
            requestParams.navigationUrl = item.LivingItemNavigationUrl;
            requestParams.SingleStationRequestDelegate = externalJobAfterRequestDone;

            // Ensures exactly one trailing slash, for example "/radio" becomes "/radio/". A path
            // that already ends with "/" is left unchanged, and a null path stays null.
            if (requestParams.basePath != null && !requestParams.basePath.EndsWith("/"))
            {
                requestParams.basePath += "/";
            }

            requestParams.itemType = RequestParams.getItemType(item);

            RequestView(requestParams, displayList, null);
        }


        //----------------------------------------------------------

        public void SelectionChange_for_ServerList(LivingItemDisplayData item, Boolean playAfter, PlayList displayList, PlayList playList)
        {
            if (item == null)
            {
                return;
            }

            if (PlayingItem_DataModel.CurrentPlayingItem.IsPlaying)
            {
                if (!item.IsPlaying)
                {
                    Request_ItemDisplay(item, null, displayList);
                    return;
                }
            }

            // Sets both next and previous to false on the current play list before the new request
            // goes out.
            PlayingItem_DataModel.CurrentPlayList.updateNextAndPrevButtonsStateFromServerResponse(false, false);

            Request_PlayingItem_and_ItemDisplay(item, playAfter, displayList, playList, null);
        }

        //----------------------------------------------------------
        public void Request_PlayingItem(LivingItemDisplayData item, Boolean playAfter, PlayList playList, Action<object> singleStationHandler)
        {
            RequestParams requestParams = new RequestParams();
            requestParams.resource = BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM;
            requestParams.originResource = item.OriginResource;
            requestParams.basePath = item.Path;
            requestParams.startPlaying = playAfter;
            requestParams.navigationUrl = item.LivingItemNavigationUrl;
            requestParams.SingleStationRequestDelegate = singleStationHandler;

            // Same trailing-slash rule as in Request_ItemDisplay.
            if (requestParams.basePath != null)
            {
                if (!requestParams.basePath.EndsWith("/"))
                {
                    requestParams.basePath += "/";
                }
            }

            requestParams.itemType = RequestParams.getItemType(item);

            RequestView(requestParams, null, playList);
        }

        /// <summary>
        /// Order matters. The playing item is requested first, and then the item display is spawned
        /// from the current playing resource, so the display shows what was just loaded. Because
        /// AddRequest runs each request immediately, the first request has returned before the
        /// spawn starts.
        /// </summary>
        public void Request_PlayingItem_and_ItemDisplay(LivingItemDisplayData item, Boolean playAfter, PlayList displayList, PlayList playList, Action<object> singleStationHandler)
        {
            Request_PlayingItem(item, playAfter, playList, singleStationHandler);

            RequestParams requestParams = new RequestParams();
            requestParams.resource = BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY;
            requestParams.spawnResource = BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM;
            requestParams.basePath = item.Path;
            requestParams.navigationUrl = item.LivingItemNavigationUrl;
            requestParams.originResource = item.OriginResource;

            RequestSpawn(requestParams, displayList, playList);
          }

        /// <summary>
        /// Passing a null list keeps the current display list and never touches the player.
        /// </summary>
        public void setCurrentDisplayItem(PlayList displayList, ItemDisplayData displayItem)
        {
            using (new ScopedTraceNET("ItemDisplayAndPlayerBusinessLogic.setCurrentDisplayItem"))
            {
                if (displayList != null)
                {
                    DisplayItem_DataModel.CurrentDisplayList = displayList;
                }

                DisplayItem_DataModel.setDisplayItemNEW(displayItem);

                // While nothing is playing, the player follows the display: the same list and item
                // are set, and the next and previous buttons are recomputed from that list.
                if (!PlayingItem_DataModel.CurrentPlayingItem.IsPlaying)
                {
                    if (displayList != null)
                    {
                        PlayingItem_DataModel.CurrentPlayList = displayList;
                        PlayingItem_DataModel.setPlayingItemNEW(displayItem);
                        PlayingItem_DataModel.CurrentPlayList.updateNextAndPrevButtonsState();
                    }
                }
            }
        }

        /// <summary>
        /// Starts playback only when nothing is already playing. Otherwise, or when
        /// debugDoNoStartPlay is set, it requests only the item display and leaves the current
        /// playback running.
        /// </summary>
        private void Request_SingleStation(LivingItemDisplayData item, Action<object> externalJobAfterRequestDone, PlayList displayList, PlayList playList, bool debugDoNoStartPlay = false)
        {
            Boolean playAfter = !PlayingItem_DataModel.CurrentPlayingItem.IsPlaying;

            if (playAfter && !debugDoNoStartPlay)
            {
                Request_PlayingItem_and_ItemDisplay(item, playAfter, displayList, playList, externalJobAfterRequestDone);
            }
            else
            {
                Request_ItemDisplay(item, externalJobAfterRequestDone, null);
            }
        }

        /// <summary>
        /// First moves resourceName forward or back on the server and passes startPlay through to
        /// the result handler. Then, if asked, it re-spawns the item display from the current
        /// playing resource so that the display follows the new item.
        /// </summary>
        public void RequestNext_or_Prev(Boolean next, String resourceName, Boolean startPlay, Boolean requestSpawnItemDisplay)
        {
            BroadcastAPI broadcast = null;

            if (next)
            {
                broadcast = TormeraServerAPI.BroadcastAPI.Next(resourceName);
            }
            else
            {
                broadcast = TormeraServerAPI.BroadcastAPI.Previous(resourceName);
            }

            RequestParams requestParams = new RequestParams();
            requestParams.startPlaying = startPlay;

            MapElement element = new MapElement(broadcast, requestParams);

            AddRequest(element);

            if (requestSpawnItemDisplay)
            {
                requestParams = new RequestParams();
                requestParams.resource = BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY;
                requestParams.spawnResource = BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM;

                RequestSpawn(requestParams, null, null);
            }
        }


        /// <summary>
        /// Shows the model's EmptyItem and keeps the current display list. When nothing is playing,
        /// setCurrentDisplayItem makes the player follow as well.
        /// </summary>
        public void resetCurrentDisplayItem()
        {
            setCurrentDisplayItem(GlobalItemDisplayDataModel.Instance.CurrentDisplayList, GlobalItemDisplayDataModel.Instance.EmptyItem);
        }

        /// <summary>
        /// The caller's thread is not assumed. The two early returns ignore a player that is
        /// already Idle and ignore end notices that arrive during a play command. The real handling
        /// is queued on the UI dispatcher.
        /// </summary>
        public static void trackEnded(ItemPlayerBase player, TrackEndState trackEndState)
        {
            Logger.Instance().WriteLog(LogLevels.logINFO, "GLOBAL PLAYER received trackEnded notification (" + trackEndState.ToString() + "), state is " + player.getPlayerDataModel().PlayingState);

            if (player.getPlayerDataModel().PlayingState == PlayingStateType.Idle)
            {
                Logger.Instance().WriteLog(LogLevels.logINFO, "GLOBAL PLAYER ignore trackEnded notification because player is already Idle");
                return;
            }

            if (GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress)
            {
                Logger.Instance().WriteLog(LogLevels.logINFO, "GLOBAL PLAYER ignore trackEnded notification because IsPlayCommandInProgress");
                return;
            }

            UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                onTrackEnded(player, trackEndState);

            }));
        }

        static private void onTrackEnded(ItemPlayerBase player, TrackEndState trackEndState)
        {
            Logger.Instance().WriteLog(LogLevels.logINFO, "GLOBAL PLAYER onTrackEnded ENTER");

            // A notice from a player that is no longer current only sets that player to Idle, so a
            // stale end notice cannot change the current list.
            if (GlobalPlayerControlsDataModel.Instance.getCurrentItemPlayer() == player)
            {
                PlayList playingListModel = GlobalPlayerControlsDataModel.Instance.CurrentPlayList;

                // Lists that do not handle track end notices only record errors. A normal end is
                // left to such a list.
                if (playingListModel.HandleTrackEndedNotification)
                {
                    // Error maps to PlayingError. FinishedOk and any other end state map to Idle.
                    player.getPlayerDataModel().setPlayingState(trackEndState == TrackEndState.Error ? PlayingStateType.PlayingError : PlayingStateType.Idle);

                    playingListModel.onTrackEndedNotification(trackEndState == TrackEndState.Error);

                    bool wasPlaying = false;
                    // After a normal end, the finished item is marked as not playing before
                    // AutoPlayNextItem runs. If no next item starts, the player falls back to the
                    // display item.
                    if (trackEndState == TrackEndState.FinishedOk)
                    {
                        GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.IsPlaying = false;

                        if (playingListModel.AutoPlayNextItem(false))
                        {
                            wasPlaying = true;
                        }
                        else
                        {
                            Instance.resetCurrentPlayingItemToDisplayItemIfNotPlaying();
                        }
                    }
                    else if (trackEndState == TrackEndState.Error)
                    {
                        // The item is held in a local before AutoPlayNextItem runs, so the flag
                        // cleared afterwards belongs to the failed item and not to whatever
                        // CurrentPlayingItem holds after the call. If auto-play fails, the flag is
                        // left as it is and the player resets to the display item.
                        PlayableItem currItem = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem;

                        if (playingListModel.AutoPlayNextItem(false))
                        {
                            currItem.IsPlaying = false;
                            wasPlaying = true;
                        }
                        else
                        {
                            Instance.resetCurrentPlayingItemToDisplayItemIfNotPlaying();
                        }
                    }

                    // When no next item was started, including for end states other than
                    // FinishedOk and Error, video mode is switched off.
                    if (!wasPlaying)
                    {
                        GlobalPlayerControlsDataModel.Instance.IsPlayingVideo = false;
                    }
                }
                else if (trackEndState == TrackEndState.Error)
                {
                    player.getPlayerDataModel().setPlayingState(PlayingStateType.PlayingError);
                }
            }
            else
            {
                player.getPlayerDataModel().setPlayingState(PlayingStateType.Idle);
            }

            Logger.Instance().WriteLog(LogLevels.logINFO, "GLOBAL PLAYER onTrackEnded EXIT");
        }

        /// <summary>
        /// Handles server messages for the living items. ReplaceItems with a stale revision is
        /// dropped. Otherwise its data is parsed into the play item or the display item, depending
        /// on the resource, on the UI dispatcher. Messages for any other resource, such as the
        /// music organizer, fall through with no effect.
        /// </summary>
        private void LivingItemMessageEventHandler(TormeraAPIEventBase tormeraEvent)
        {
            if (tormeraEvent is ReplaceItems)
            {
                ReplaceItems entity = tormeraEvent as ReplaceItems;
                if (entity != null)
                {
                    // Example: if the helper holds revision 4 for the item display and a message
                    // arrives with revision 3, that message is discarded.
                    int currentRevision = _requestResurceRevisionHelper.GetRevision(entity.resource);
                    if (entity.revision != currentRevision)
                    {
                        return;
                    }

                    LivingItemDisplayData livingItem = null;
                    if (BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM.Equals(entity.resource))
                    {
                        // The reference is read under the lock, but the parsing runs later on the
                        // UI thread on that captured object, even if the field is replaced in the
                        // meantime.
                        lock (_lockPlay)
                        {
                            livingItem = _playItem; 
                        }
                    }
                    else if (BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY.Equals(entity.resource))
                    {
                        lock (_lockDisplay)
                        {
                            livingItem = _displayItem; 
                        }
                    }

                    if (null != livingItem)
                    {
                        UIDispatcher.BeginInvoke((Action)(() =>
                        {
                            livingItem.parseLivingItemIntoItemDisplayData(entity.data, entity.resource);
                        }));

                        return;
                    }
                }
            }
            else if (tormeraEvent is ResourceTerminated)
            {
                ResourceTerminated entity = tormeraEvent as ResourceTerminated;

                // Only termination of the item display resource is handled. It resets the display
                // to the empty item on the UI thread.
                if (BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY == entity.resource)
                {
                    UIDispatcher.BeginInvoke((Action)(() =>
                    {
                        resetCurrentDisplayItem();
                    }));
                    return;
                }
            }
        }

        /// <summary>
        /// Treats the head of mapLivingItems as finished, removes it, and starts the new head, if
        /// any. On an empty list it does nothing.
        /// </summary>
        private void RemoveCurrentRequestWhenDone_and_StartNext()
        {
            if (mapLivingItems.Count > 0)
            {
                mapLivingItems.RemoveAt(0);
            }
            if (mapLivingItems.Count > 0)
            {
                mapLivingItems.ElementAt(0).execute();
            }
        }

        /// <summary>
        /// Sends a request only when the favourite state would change. For example, addToFav true
        /// on an item that is already favoured sends nothing, and so does false on an item that is
        /// not favoured. The request carries only this item's ItemID and targets the item display
        /// resource.
        /// </summary>
        public void AddRadioStreamToFavList(Radio_LivingItemDisplayData radioLivingItem, Boolean addToFav)
        {
            BroadcastAPI broadcast = null;

            List<int> streamids = new List<int>();
            streamids.Add(radioLivingItem.ItemID);

            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY);

            if (addToFav && !radioLivingItem.IsFavored)
            {
                broadcast = TormeraServerAPI.BroadcastAPI.AddStreamIDsToActiveFavList(streamids, queryParams);
            }
            else if (!addToFav && radioLivingItem.IsFavored)
            {
                broadcast = TormeraServerAPI.BroadcastAPI.DeleteStreamIDsFromActiveFavList(streamids, queryParams);
            }

            if (broadcast != null)
            {
                broadcast.Request();
            }
        }


        /// <summary>
        /// Sets the living item that server messages for the current playing resource are parsed
        /// into. The lock pairs with the readers in the broadcast callbacks and getCurrentPlayItem.
        /// </summary>
        public void setPlayItem(LivingItemDisplayData i)
        {
            lock (_lockPlay)
            {
                _playItem = i;
            }
        }

        /// <summary>
        /// Returns null when no item is set or when the item is a different subtype. For example,
        /// asking for Radio_LivingItemDisplayData while a podcast item is stored returns null.
        /// </summary>
        public T getCurrentPlayItem<T>() where T : LivingItemDisplayData
        {
            T ret = default(T); 

            lock (_lockPlay)
            {
                T t = _playItem as T;
                if (t != null)
                {
                    ret = t;
                }
            }
            return ret;
        }

        /// <summary>
        /// Counterpart of setPlayItem for the item display resource.
        /// </summary>
        public void setDisplayItem(LivingItemDisplayData i)
        {
            lock (_lockDisplay)
            {
                _displayItem = i;
            }
        }

        public T getCurrentDisplayItem<T>() where T : LivingItemDisplayData
        {
            T ret = default(T);

            lock (_lockDisplay)
            {
                T t = _displayItem as T;
                if (t != null)
                {
                    ret = t;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only radio items whose broadcast UID matches are updated. If the play item and the
        /// display item share the broadcast, both are updated. The getters hold the locks only
        /// while reading, so the updates themselves run outside the lock.
        /// </summary>
        public void onUpdate_PlayTimeInSeconds(string broadcastUID, int age)
        {
            Radio_LivingItemDisplayData playItem = getCurrentPlayItem<Radio_LivingItemDisplayData>();
            if (playItem != null)
            {
                if (playItem.LivingItemBroadcastUID == broadcastUID)
                {
                    playItem.setCurrentPlayTimeInSeconds(age);
                }
            }

            Radio_LivingItemDisplayData displayItem = getCurrentDisplayItem<Radio_LivingItemDisplayData>();
            if (displayItem != null)
            {
                if (displayItem.LivingItemBroadcastUID == broadcastUID)
                {
                    displayItem.setCurrentPlayTimeInSeconds(age);
                }
            }
        }

        /// <summary>
        /// Same matching rules as onUpdate_PlayTimeInSeconds, applied to the show play time state.
        /// </summary>
        public void onUpdateShowPlayTime(String broadcastUID, Boolean runningState)
        {
            Radio_LivingItemDisplayData playItem = getCurrentPlayItem<Radio_LivingItemDisplayData>();
            if (playItem != null)
            {
                if (playItem.LivingItemBroadcastUID == broadcastUID)
                {
                    playItem.updateShowPlayTime(runningState);
                }
            }

            Radio_LivingItemDisplayData displayItem = getCurrentDisplayItem<Radio_LivingItemDisplayData>();
            if (displayItem != null)
            {
                if (displayItem.LivingItemBroadcastUID == broadcastUID)
                {
                    displayItem.updateShowPlayTime(runningState);
                }
            }
        }

        /// <summary>
        /// Unlike the two methods above, this accepts any living item type and updates it while
        /// holding the matching lock.
        /// </summary>
        public void onPlayingStateChanged(String broadcastUID, Boolean playingState)
        {
            lock (_lockPlay)
            {
                if (_playItem != null)
                {
                    if (_playItem.LivingItemBroadcastUID == broadcastUID)
                    {
                        _playItem.IsPlaying = playingState;
                    }
                }
            }

            lock (_lockDisplay)
            {
                if (_displayItem != null)
                {
                    if (_displayItem.LivingItemBroadcastUID == broadcastUID)
                    {
                        _displayItem.IsPlaying = playingState;
                    }
                }
            }
        }

        /// <summary>
        /// Each matching item gets both arrow flags together, under its own lock.
        /// </summary>
        public void onRecordingStateChanged(String broadcastUID, Boolean isGreenArrowVisible, Boolean isYellowArrowVisible)
        {
            lock (_lockPlay)
            {
                if (_playItem != null)
                {
                    if (_playItem.LivingItemBroadcastUID == broadcastUID)
                    {
                        _playItem.IsGreenArrowVisible = isGreenArrowVisible;
                        _playItem.IsYellowArrowVisible = isYellowArrowVisible;
                    }
                }
            }

            lock (_lockDisplay)
            {
                if (_displayItem != null)
                {
                    if (_displayItem.LivingItemBroadcastUID == broadcastUID)
                    {
                        _displayItem.IsGreenArrowVisible = isGreenArrowVisible;
                        _displayItem.IsYellowArrowVisible = isYellowArrowVisible;
                    }
                }
            }
        }

        private PlayList _singleStationPlayList;
        public void SetSingleStationPlayList(PlayList pl)
        {
            _singleStationPlayList = pl;
        }

        /// <summary>
        /// Any session change resets every tracked revision, on the UI dispatcher. Messages are
        /// then checked against the reset revisions.
        /// </summary>
        private void OnTormeraSessionChanged(bool accountChanged)
        {
            UIDispatcher.Dispatcher.BeginInvoke((Action)(() =>
                _requestResurceRevisionHelper.ResetRevisions()));
        }

        /// <summary>
        /// Always asks for playback, into the given play list. The next and previous buttons are
        /// turned off before the request.
        /// </summary>
        public void HandleMouseDblClick(ItemDisplayData item, PlayList displayList, PlayList playList)
        {
            PlayingItem_DataModel.CurrentPlayList.updateNextAndPrevButtonsStateFromServerResponse(false, false);

            Request_PlayingItem((item as LivingItemDisplayData), true, playList, null);
        }

        /// <summary>
        /// A living item is loaded and played through the server, with the display spawned from the
        /// player. Any other item is played by its local display list. Either way the pause flag is
        /// cleared.
        /// </summary>
        public void Play()
        {
            if (DisplayItem_DataModel.CurrentDisplayItem is LivingItemDisplayData)
            {
                PlayingItem_DataModel.CurrentPlayList.updateNextAndPrevButtonsStateFromServerResponse(false, false);

                Request_PlayingItem_and_ItemDisplay((GlobalItemDisplayDataModel.Instance.CurrentDisplayItem as LivingItemDisplayData), true, null, null, null);
            }
            else
            {
                DisplayItem_DataModel.CurrentDisplayList.playObject(GlobalItemDisplayDataModel.Instance.CurrentDisplayItem, true);
            }
            PlayingItem_DataModel.PlayerCommandState.IsPaused = false;
        }

        /// <summary>
        /// When video is full screen, the mode that was active before full screen is restored
        /// first. Each of the two flags is checked on its own, so both restores can run.
        /// </summary>
        public void Stop()
        {
            if (PlayingItem_DataModel.IsVideoFullScreen)
            {
                if (PlayingItem_DataModel.IsVideoBeforeFullScreenInMain)
                {
                    PlayingItem_DataModel.setEmbeddedMode();
                }
                if (PlayingItem_DataModel.IsVideoBeforeFullScreenItemDisplayOnly)
                {
                    PlayingItem_DataModel.setItemDisplayOnlyMode();
                }
            }

            PlayingItem_DataModel.CurrentPlayList.stopCurrentItem();
            PlayingItem_DataModel.PlayerCommandState.IsPaused = false;
        }

        /// <summary>
        /// The local pause flag is flipped without reading the player, so it relies on togglePause
        /// also flipping. AirPlay buffers are cleared only when the new state is paused.
        /// </summary>
        public void Pause()
        {
            PlayingItem_DataModel.CurrentPlayList.togglePause();
            PlayingItem_DataModel.PlayerCommandState.IsPaused = !PlayingItem_DataModel.PlayerCommandState.IsPaused;

            if (PlayingItem_DataModel.PlayerCommandState.IsPaused)
            {
                AirplayBusinessLogic.Instance.clearBuffers();
            }
        }

        /// <summary>
        /// The choice of path depends on the display list. For local lists, if the shown item is
        /// the one playing, playback moves to the neighbouring item. Otherwise only the selection
        /// moves, without playing, and the player follows it only when nothing is playing. For
        /// server lists, the current item stops without being replaced and the server is asked for
        /// the neighbour.
        /// </summary>
        public void Next_or_Prev(Boolean next, Boolean playItem)
        {
            if (!DisplayItem_DataModel.CurrentDisplayList.IsTormeraServerList)
            {
                if (PlayingItem_DataModel.CurrentPlayingItem.IsPlaying && (PlayingItem_DataModel.CurrentPlayingItem == DisplayItem_DataModel.CurrentDisplayItem))
                {
                    if (next)
                        PlayingItem_DataModel.CurrentPlayList.playNextItem(PlayingItem_DataModel.CurrentPlayingItem, true);
                    else
                        PlayingItem_DataModel.CurrentPlayList.playPreviousItem(PlayingItem_DataModel.CurrentPlayingItem, true);
                    PlayingItem_DataModel.PlayerCommandState.IsPaused = false;
                }
                else
                {
                    ItemDisplayData item = null;

                    if (next)
                        item = DisplayItem_DataModel.CurrentDisplayList.selectNextItem(DisplayItem_DataModel.CurrentDisplayItem, false);
                    else
                        item = DisplayItem_DataModel.CurrentDisplayList.selectPreviousItem(DisplayItem_DataModel.CurrentDisplayItem, false);

                    // A null result, or the same item returned at a list edge, leaves both models
                    // unchanged.
                    if (item != null)
                    {
                        if (DisplayItem_DataModel.CurrentDisplayItem != item)
                        {

                            DisplayItem_DataModel.setDisplayItemNEW(item);
                            resetCurrentPlayingItemToDisplayItemIfNotPlaying();
                        }
                    }
                }

                PlayingItem_DataModel.PlayerCommandState.IsPaused = false;
            }
            else
            {
                // The current playing item is kept, so isConnectedMode, which is evaluated in the
                // request that follows, still compares against it.
                PlayingItem_DataModel.CurrentPlayList.stopCurrentItem_dontchangecurrentplayingitem();
                
                Request_Next_or_Prev_PlayingItem_and_ItemDisplay(next, playItem);
            }
        }

        /// <summary>
        /// Both shortcuts always request playback of the new item.
        /// </summary>
        public void Next()
        {
            Next_or_Prev(true, true);
        }

        public void Previous()
        {
            Next_or_Prev(false, true);
        }

    }
}
