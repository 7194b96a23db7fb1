/*
 * Holds the bindable state for a single radio station view. That state is the main station, its
 * frequent artists, and the shows, history and suggestion lists behind three tabs, plus a News tab
 * fed by four social URLs. Callers fill it through CreateMainStation and the Load methods, which
 * replace the collections and raise change notifications through the BindableObject base. The
 * chosen tab is persisted to the IAutoRipConfig passed in. Every tab-selected flag combines that
 * tab with IsViewVisible, so a change to either re-raises all of them together. Stream age and
 * live display data are pushed into each contained server item that has a matching stream UID.
 */
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static IxroVex.AutoRipContext.RTListDataContext;

namespace IxroVex.AutoRipContext
{
    public class SingleStationDataModel : BindableObject, INewsRefresh
    {
        /// <summary>
        /// May be null. Every use checks for null, and the constructor then falls back to the
        /// default tab and to not showing only local tracks.
        /// </summary>
        IAutoRipConfig autoRipConfig;

        RTListServerItem mainStation;
        /// <summary>
        /// One-element wrapper around mainStation for controls that bind to a list. The MainStation
        /// setter rebuilds it, so it never holds a stale station.
        /// </summary>
        ObservableCollection<RTListItem> mainStation_AS_LIST;

        List<RTListItem> frequentArtistsList = new List<RTListItem>();

        bool isViewVisible;
        RTHistoryItem selectedHistoryItem = null;
        RadioSingleStationTab selectedTab;
        bool showOnlyLocalHistoryTracks = false;

        /// <summary>
        /// Scroll behavior per list. The Load methods temporarily set these to None during a
        /// refresh so that replacing a list does not move the view.
        /// </summary>
        protected eScrollListType _scrollListBehaviorSuggestion = eScrollListType.ToTop;
        protected eScrollListType _scrollListBehaviorShowsAndPodcasts = eScrollListType.ToTop;
        protected eScrollListType _scrollListBehaviorHistory = eScrollListType.ToTop;

        ObservableCollection<object> showsTabList = new ObservableCollection<object>();
        ObservableCollection<object> playlistsHistoryList = new ObservableCollection<object>();
        ObservableCollection<object> suggestionsTabList = new ObservableCollection<object>();

        string twitterStationUrl = string.Empty;
        string facebookStationUrl = string.Empty;

        string twitterArtistUrl = string.Empty;
        string facebookArtistUrl = string.Empty;

        public SingleStationDataModel(IAutoRipConfig cfg)
        {
            // Assigned first so that MainStation_AS_LIST is never null, even before
            // CreateMainStation runs.
            MainStation = new RTListServerItem();

            ActiveList = eCurrentActiveList.none;

            autoRipConfig = cfg;

            // Writes the field directly, which skips the setter's write-back to config and its
            // notifications. A stored value outside the enum is ignored and leaves the enum
            // default.
            if (cfg != null && Enum.IsDefined(typeof(RadioSingleStationTab), cfg.CurrentSingleStationTab))
            {
                selectedTab = (RadioSingleStationTab)cfg.CurrentSingleStationTab;
            }

            ShowOnlyLocalHistoryTracks = cfg != null && cfg.getShowOnlyLocalHistoryTracks();
        }

        //------------------------ single station -----------------------

        public RTListServerItem MainStation
        {
            get
            {
                return mainStation;
            }
            set
            {
                // Reference comparison, so assigning the same object again raises nothing.
                // CreateMainStation notifies the list name itself to cover that case. A null value
                // still produces a one-element collection holding null.
                if (value != mainStation)
                {
                    mainStation = value;

                    mainStation_AS_LIST = new ObservableCollection<RTListItem>();
                    mainStation_AS_LIST.Add(mainStation);
                    Notify("MainStation");
                    Notify("MainStation_AS_LIST");
                }
            }
        }

        public ObservableCollection<RTListItem> MainStation_AS_LIST
        {
            get
            {
                return mainStation_AS_LIST;
            }
        }

        //------------------------ frequently played artists -----------------------

        public List<RTListItem> FrequentArtistsList
        {
            get { return frequentArtistsList; }
            // Also notifies IsFrequentlyPlayed_Visible, because that flag is derived from this
            // list's count.
            set { SetAndNotify(ref frequentArtistsList, value, "FrequentArtistsList", "IsFrequentlyPlayed_Visible"); }
        }

        public bool IsFrequentlyPlayed_Visible //for visibility converter
        {
            get
            {
                if (FrequentArtistsList != null && FrequentArtistsList.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsViewVisible
        {
            get
            {
                return isViewVisible;
            }
            set
            {
                if (isViewVisible != value)
                {
                    isViewVisible = value;
                    Notify("IsViewVisible");

                    // Each tab-selected flag and HideRippingButton includes IsViewVisible, so they
                    // all have to be re-raised when visibility flips.
                    notifyAllTabs();
                }
            }
        }

        //getter from button, history list is always updated
        public RTHistoryItem SelectedHistoryItem
        {
            get { return selectedHistoryItem; }
            // The two button flags are derived from the selected item, so they are notified along
            // with it.
            set { SetAndNotify(ref selectedHistoryItem, value, "SelectedHistoryItem", "IsSaveHistorySongBtnEnabled", "IsSearchHistoryTrackEnabled"); }
        }
        public bool IsSearchHistoryTrackEnabled
        {
            get
            {
                if (SelectedHistoryItem == null)
                {
                    return false;
                }
                //no artist/song info or continuous track don't have 
                if (SelectedHistoryItem.IsContinuousRecording)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Enabled only when there is a selected item with a track that is savable and not already
        /// saving. All four checks must pass.
        /// </summary>
        public bool IsSaveHistorySongBtnEnabled
        {
            get
            {
                if (SelectedHistoryItem == null)
                {
                    return false;
                }

                if (SelectedHistoryItem.Track == null)
                {
                    return false;
                }

                if (!SelectedHistoryItem.Track.IsSavable)
                {
                    return false;
                }

                if (SelectedHistoryItem.Track.IsSaving)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Lets callers re-raise the save flag when the track's IsSaving or IsSavable changes
        /// without the selected item itself changing.
        /// </summary>
        public void UpdateSaveHistorySongBtnState()
        {
            Notify("IsSaveHistorySongBtnEnabled");
        }

        //------------------------ tab state -----------------------

        public RadioSingleStationTab SelectedTab
        {
            get
            {
                // Reports Suggestions instead of Shows when IsStashPC is set, but the stored field
                // and the persisted config value stay Shows.
                if (selectedTab == RadioSingleStationTab.Shows && TormeraInfo.Instance.IsStashPC)
                {
                    return RadioSingleStationTab.Suggestions;
                }

                return selectedTab;
            }
            private set
            {
                // Compares against the raw field, not the remapped getter. Only real changes are
                // written to config as an int and announced.
                if (selectedTab != value)
                {
                    selectedTab = value;
                    if (autoRipConfig != null)
                    {
                        autoRipConfig.CurrentSingleStationTab = (int)value;
                    }
                    notifyAllTabs();
                }
            }
        }

        private void notifyAllTabs()
        {
            Notify("IsShowsTabSelected");
            Notify("IsPlaylistsTabSelected");
            Notify("IsSuggestionsTabSelected");
            Notify("IsNewsTabSelected");
            Notify("HideRippingButton");
        }

        //play button on top always inactive on playlist or on news
        public bool HideRippingButton
        {
            get
            {
                // Reads the raw selectedTab field, so the Shows-to-Suggestions remapping in the
                // getter has no effect here.
                return IsViewVisible && (selectedTab == RadioSingleStationTab.Playlists || selectedTab == RadioSingleStationTab.News);
            }
        }

        /// <summary>
        /// Redirects a request for an empty tab to Playlists. For example, asking for News while
        /// all four social URLs are empty selects Playlists. Playlists and Suggestions are always
        /// accepted.
        /// </summary>
        public void setSelectedTabIfNotDisabled(RadioSingleStationTab tab)
        {
            if (tab == RadioSingleStationTab.Shows && IsShowsTabEmpty)
            {
                tab = RadioSingleStationTab.Playlists;
            }
            else if (tab == RadioSingleStationTab.News && IsNewsTabEmpty)
            {
                tab = RadioSingleStationTab.Playlists;
            }

            SelectedTab = tab;
        }

        public eScrollListType SuggestionList_ScrollBehavior
        {
            get { return _scrollListBehaviorSuggestion; }
            set
            {
                if (_scrollListBehaviorSuggestion != value)
                {
                    _scrollListBehaviorSuggestion = value;
                    Notify("SuggestionList_ScrollBehavior");
                }
            }
        }

        public eScrollListType ShowsAndPodcastsList_ScrollBehavior
        {
            get { return _scrollListBehaviorShowsAndPodcasts; }
            set
            {
                if (_scrollListBehaviorShowsAndPodcasts != value)
                {
                    _scrollListBehaviorShowsAndPodcasts = value;
                    Notify("ShowsAndPodcastsList_ScrollBehavior");
                }
            }
        }

        public eScrollListType HistoryList_ScrollBehavior
        {
            get { return _scrollListBehaviorHistory; }
            set
            {
                if (_scrollListBehaviorHistory != value)
                {
                    _scrollListBehaviorHistory = value;
                    Notify("HistoryList_ScrollBehavior");
                }
            }
        }

        //-------------------------- single station extended info ---------------

        public void LoadArtists(List<object> freqPlayArt)
        {
            if (freqPlayArt != null)
            {
                // Items that are not RTListItem are dropped. A new list is always assigned, so the
                // visibility flag is re-raised even when the content is the same.
                FrequentArtistsList = new List<RTListItem>(freqPlayArt.OfType<RTListItem>().ToList());
            }
            else
            {
                FrequentArtistsList = new List<RTListItem>();
            }
        }

        public void LoadShowsAndPodcasts(List<object> showsAndPodcasts, bool isRefresh)
        {
            // On a refresh, scrolling is set to None while the list is replaced, then the saved
            // value is restored. When not refreshing, the restore writes back the unchanged value,
            // which the setter ignores.
            eScrollListType backupBehavior = ShowsAndPodcastsList_ScrollBehavior;
            if (isRefresh)
            {
                ShowsAndPodcastsList_ScrollBehavior = eScrollListType.None;
            }

            if (showsAndPodcasts != null)
            {
                ShowsTabList = new ObservableCollection<object>(showsAndPodcasts);
            }
            else
            {
                // A null input clears the current collection in place instead of replacing it, so
                // bindings keep the same instance.
                ShowsTabList.Clear();
            }

            ShowsAndPodcastsList_ScrollBehavior = backupBehavior;
        }

        public void LoadSuggestion(List<object> similarStations, bool isRefresh)
        {
            eScrollListType backupBehavior = SuggestionList_ScrollBehavior;

            if (isRefresh)
            {
                SuggestionList_ScrollBehavior = eScrollListType.None;
            }

            if (similarStations != null)
            {
                SuggestionsTabList = new ObservableCollection<object>(similarStations);
            }
            else
            {
                SuggestionsTabList.Clear();
            }

            // Unlike the shows and history loaders, the restore is conditional here. Without a
            // refresh nothing was changed, so the end result is the same.
            if (isRefresh)
            {
                SuggestionList_ScrollBehavior = backupBehavior;
            }
        }

        public void CreateMainStation(RTListServerItem stationDetails)
        {
            // Only a station with a stream UID is kept. Anything else becomes an empty
            // placeholder, so code reading MainStation.StreamItem sees a valid object graph.
            if (stationDetails != null && stationDetails.StreamItem != null && stationDetails.StreamItem.StreamUID != null)
            {
                MainStation = stationDetails;
            }
            else
            {
                MainStation = new RTListServerItem();
            }

            // Raised explicitly because the MainStation setter stays silent when the same instance
            // is passed again.
            Notify(nameof(MainStation_AS_LIST));

            // The News tab's URLs follow the current station, and IsNewsTabEmpty is recomputed
            // from them.
            RefreshNewsURLs();
        }

        public bool IsShowsTabEmpty
        {
            get { return showsTabList == null || showsTabList.Count == 0; }
        }
        public virtual bool IsShowsTabSelected
        {
            get { return IsViewVisible && SelectedTab == RadioSingleStationTab.Shows; }
            set { SelectedTab = RadioSingleStationTab.Shows; }
        }
        public ObservableCollection<object> ShowsTabList
        {
            get { return showsTabList; }
            set { SetAndNotify(ref showsTabList, value, "ShowsTabList", "IsShowsTabEmpty"); }
        }

        public virtual bool IsPlaylistsTabSelected
        {
            get { return IsViewVisible && SelectedTab == RadioSingleStationTab.Playlists; }
            set { SelectedTab = RadioSingleStationTab.Playlists; }
        }
        public ObservableCollection<object> PlaylistsHistoryList
        {
            get { return playlistsHistoryList; }
            set { SetAndNotify(ref playlistsHistoryList, value, "PlaylistsHistoryList"); }
        }
        public bool ShowOnlyLocalHistoryTracks

        {
            get { return showOnlyLocalHistoryTracks; }
            set { SetAndNotify(ref showOnlyLocalHistoryTracks, value, "ShowOnlyLocalHistoryTracks"); }
        }

        public virtual bool IsSuggestionsTabSelected
        {
            get { return IsViewVisible && SelectedTab == RadioSingleStationTab.Suggestions; }
            set { SelectedTab = RadioSingleStationTab.Suggestions; }
        }
        public ObservableCollection<object> SuggestionsTabList
        {
            get { return suggestionsTabList; }
            set { SetAndNotify(ref suggestionsTabList, value, "SuggestionsTabList"); }
        }

        public eCurrentActiveList ActiveList //required by jump to list command
        {
            get; set;
        }

        public bool IsNewsTabEmpty
        {
            // True only when all four station and artist URLs are null or empty.
            // setSelectedTabIfNotDisabled uses this to keep the News tab from being selected.
            get { return string.IsNullOrEmpty(TwitterStationUrl) && string.IsNullOrEmpty(FacebookStationUrl) && string.IsNullOrEmpty(TwitterArtistUrl) && string.IsNullOrEmpty(FacebookArtistUrl); }
        }

        public virtual bool IsNewsTabSelected
        {
            get { return IsViewVisible && SelectedTab == RadioSingleStationTab.News; }
            set { SelectedTab = RadioSingleStationTab.News; }
        }

        public string TwitterStationUrl
        {
            get { return twitterStationUrl; }
            set { SetAndNotify(ref twitterStationUrl, value, "TwitterStationUrl", "IsNewsTabEmpty"); }
        }
        public string FacebookStationUrl
        {
            get { return facebookStationUrl; }
            set { SetAndNotify(ref facebookStationUrl, value, "FacebookStationUrl", "IsNewsTabEmpty"); }
        }

        public string TwitterArtistUrl
        {
            get { return twitterArtistUrl; }
            set { SetAndNotify(ref twitterArtistUrl, value, "TwitterArtistUrl", "IsNewsTabEmpty"); }
        }
        public string FacebookArtistUrl
        {
            get { return facebookArtistUrl; }
            set { SetAndNotify(ref facebookArtistUrl, value, "FacebookArtistUrl", "IsNewsTabEmpty"); }
        }

        /// <summary>
        /// Ages the main station and every server item in the suggestions and shows lists. Frequent
        /// artists and history are not aged.
        /// </summary>
        public void UpdateStreamAge()
        {
            //main station item -> streamID

            if (MainStation != null)
            {
                MainStation.IncreaseAge();
            }

            if (SuggestionsTabList != null)
            {
                // ToList takes a snapshot, so the loop walks a copy and not the observable
                // collection itself.
                SuggestionsTabList.OfType<RTListServerItem>().ToList().ForEach(itm => itm.IncreaseAge());
            }

            if (ShowsTabList != null)
            {
                ShowsTabList.OfType<RTListServerItem>().ToList().ForEach(itm => itm.IncreaseAge());
            }
        }

        /// <summary>
        /// Collects matches in this order: suggestions, shows, then the main station. Comparison is
        /// ordinal, so UIDs that differ only in case do not match.
        /// </summary>
        public List<RTListServerItem> getAllVisibleServerItemsMatchingUID(string streamUID)
        {
            List<RTListServerItem> lst = new List<RTListServerItem>();

            if (SuggestionsTabList != null)
            {
                lst.AddRange(SuggestionsTabList.OfType<RTListServerItem>().Where(item => string.CompareOrdinal(item.StreamItem.StreamUID, streamUID) == 0));
            }

            if (ShowsTabList != null)
            {
                lst.AddRange(ShowsTabList.OfType<RTListServerItem>().Where(item => string.CompareOrdinal(item.StreamItem.StreamUID, streamUID) == 0));
            }

            if (string.CompareOrdinal(MainStation.StreamItem.StreamUID, streamUID) == 0)
            {
                lst.Add(MainStation);
            }

            return lst;
        }

        public void AddHistoryItem(RTHistoryItem h)
        {
            // Appends to the end of the current collection instance. A later LoadHistorySongs with
            // data replaces that instance.
            PlaylistsHistoryList.Add(h);
        }

        //do not reinsert the data
        public void LoadHistorySongs(List<object> data, bool isRefresh)
        {
            eScrollListType backupBehavior = HistoryList_ScrollBehavior;

            if (isRefresh)
            {
                HistoryList_ScrollBehavior = eScrollListType.None;
            }

            if (data != null)
            {
                PlaylistsHistoryList = new ObservableCollection<object>(data);
            }
            else
            {
                PlaylistsHistoryList.Clear();
            }

            HistoryList_ScrollBehavior = backupBehavior;
        }

        public void RefreshNewsURLs()
        {
            if (MainStation != null)
            {
                // The returned pair carries the Twitter URL in Key and the Facebook URL in Value.
                // The same convention holds for the artist lookup below.
                var stationNews = StaticInfoAPI.GetStreamTwitterAndFacebook(MainStation.StreamItem.StreamUID);
                TwitterStationUrl = stationNews.Key;
                FacebookStationUrl = stationNews.Value;

                if (!string.IsNullOrEmpty(MainStation.ArtistUID))
                {
                    var artistNews = StaticInfoAPI.GetArtistTwitterAndFacebook(MainStation.ArtistUID);
                    TwitterArtistUrl = artistNews.Key;
                    FacebookArtistUrl = artistNews.Value;
                }
                else
                {
                    TwitterArtistUrl = null;
                    FacebookArtistUrl = null;
                }
            }
            else
            {
                TwitterStationUrl = null;
                FacebookStationUrl = null;
                TwitterArtistUrl = null;
                FacebookArtistUrl = null;
            }
        }

        /// <summary>
        /// Pushes the live display data to the main station and to every server item in the
        /// frequent artists, suggestions and shows lists that shares its stream UID.
        /// </summary>
        public void SetNewLivingItem(Radio_LivingItemDisplayData radioItem)
        {
            if (mainStation.StreamItem.StreamUID == radioItem.RadioStreamItem.StreamUID)
            {
                mainStation.setLivingItemDisplayData(radioItem);
            }

            FrequentArtistsList.OfType<RTListServerItem>().ToList().ForEach(itm =>
            {
                if (itm.StreamItem.StreamUID == radioItem.RadioStreamItem.StreamUID)
                {
                    itm.setLivingItemDisplayData(radioItem);
                }
            });

            SuggestionsTabList.OfType<RTListServerItem>().ToList().ForEach(itm =>
            {
                if (itm.StreamItem.StreamUID == radioItem.RadioStreamItem.StreamUID)
                {
                    itm.setLivingItemDisplayData(radioItem);
                }
            });

            ShowsTabList.OfType<RTListServerItem>().ToList().ForEach(itm =>
            {
                if (itm.StreamItem.StreamUID == radioItem.RadioStreamItem.StreamUID)
                {
                    itm.setLivingItemDisplayData(radioItem);
                }
            });
        }
    }
}
