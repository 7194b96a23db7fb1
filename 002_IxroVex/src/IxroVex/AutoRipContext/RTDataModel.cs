/*
 * Holds the bindable state behind the radio ripping screen: button states, enable flags, social
 * radio links and a registry of running items. It also routes list and single-station loads into
 * RipDataContext. Server items in incoming lists pass through ApplyNewServerListToRippingItem and
 * ApplyHistoryFlagToServerItems first, so each running ripping item is linked to the rows now
 * shown and each row knows whether song history exists. RunningItems is shared by ripping items,
 * keyed by stream UID, and social items, keyed by their hash code as text. Selection changes
 * rebuild _rtListOpHelper from the current selection and derive the toolbar and context menu flags
 * from it. Several updaters return early until IsMainInit is true.
 */
using System;
using jData.broadcast;
using ManagedInterfaces;
using System.Collections.Generic;
using System.Linq;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Most public setters compare with the stored value and call Notify only on a real change, so
    /// assigning the same value again raises nothing.
    /// </summary>
    public class RTDataModel : BindableObject, AutoRip.IRadioDataModel
    {
        /// <summary>
        /// Supplied by the constructor and queried per stream UID to set HasSongHistory on server
        /// items that pass through this model.
        /// </summary>
        private SongHistoryHelper _songHistoryHelper;
        /// <summary>
        /// Each Build call feeds it the current selection and favorite list; the Is... queries that
        /// follow read from that build.
        /// </summary>
        protected ItemListOperationHelper _rtListOpHelper;

        /// <summary>
        /// LoadNormalView resets this to false after each load.
        /// </summary>
        public bool IsLeftSideColumnTabChanged { get; set; }

        /// <summary>
        /// Backing store of RunningItems. It mixes RTRippingItem values keyed by stream UID with
        /// RTListSocialItem values keyed by their GetHashCode text, so readers filter by type.
        /// </summary>
        protected Dictionary<string, object> _runnnigServers;
        protected bool _isWishHuntingActive;
        private EnumRippingButtonState rippingButtonState;
        private bool isRippingButtonEnabled;
        private string massRippingTitle;
        private string _partialStartStopBtnText;
        private Dictionary<string,IEnumerable<SynchronizedStation>> allFavStations;

        private bool isSocialRadiosVisible;
        private bool isSocialRadiosEnabled;
        private bool isSocialRadiosChecked;

        /// <summary>
        /// Starts null; the SocialRadioName and SocialRadioUrl getters treat null and short lists
        /// as having no entry.
        /// </summary>
        private List<ISocialRadioLink> socialRadioLinks = null;

        public string RippingGenre
        {
            get;
            set;
        }

        private EnumManualRipButtonState manualRipButtonState;
        private bool isManualRipMenuEnabled;
        private bool isManualRipButtonEnabled;
        private bool isContextMenuRecordContinuouslyEnabled;
        private bool isContextMenuRecordAndCutEnabled;
        public bool IsMainInit
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty list in the constructor; GetServerSide_FilterByName searches it.
        /// </summary>
        public List<ServerSide_Filter> ServerSideFilters
        {
            get;
            set;
        }

        private eColumnLayoutView _columnViewButtonState;

        public eColumnLayoutView ColumnViewButtonState
        {
            get
            {
                return _columnViewButtonState;
            }
            set
            {
                if (value != _columnViewButtonState)
                {
                    _columnViewButtonState = value;
                    Notify("ColumnViewButtonState");
                }
            }
        }
        private int automaticStationsCounter;

        /// <summary>
        /// Returned by GetMassRipping_GenreTrackFilter only while mass ripping is active.
        /// </summary>
        public ServerSide_Filter GenreTrackFilter
        {
            get;
            set;
        }

        public string PartialStartStopBtnText
        {
            get
            {
                return _partialStartStopBtnText;
            }
            set
            {
                if (value != _partialStartStopBtnText)
                {
                    _partialStartStopBtnText = value;
                    Notify("PartialStartStopBtnText");
                }
            }
        }

        public EnumRippingButtonState RippingButtonState
        {
            get
            {
                return rippingButtonState;
            }
            set
            {
                if (value != rippingButtonState)
                {
                    rippingButtonState = value;
                    Notify("RippingButtonState");
                }
            }
        }

        public bool IsRippingButtonEnabled
        {
            get
            {
                return isRippingButtonEnabled;
            }
            set
            {
                if (value != isRippingButtonEnabled)
                {
                    isRippingButtonEnabled = value;
                    Notify("IsRippingButtonEnabled");
                }
            }
        }


        public bool IsSocialRadiosVisible
        {
            get
            {
                return isSocialRadiosVisible;
            }
            set
            {
                if (value != isSocialRadiosVisible)
                {
                    isSocialRadiosVisible = value;
                    Notify("IsSocialRadiosVisible");
                }
            }
        }

        public bool IsSocialRadiosEnabled
        {
            get
            {
                return isSocialRadiosEnabled;
            }
            set
            {
                if (value != isSocialRadiosEnabled)
                {
                    isSocialRadiosEnabled = value;
                    Notify("IsSocialRadiosEnabled");
                }
            }
        }

        public bool IsSocialRadiosChecked
        {
            get
            {
                return isSocialRadiosChecked;
            }
            set
            {
                if (value != isSocialRadiosChecked)
                {
                    isSocialRadiosChecked = value;
                    Notify("IsSocialRadiosChecked");
                }
            }
        }

        /// <summary>
        /// The setter has no equality check. Every assignment, even of the same list, notifies
        /// SocialRadioLinks and the six derived name and URL properties, because those getters read
        /// this list and have no setters of their own.
        /// </summary>
        public List<ISocialRadioLink> SocialRadioLinks
        {
            get
            {
                return socialRadioLinks;
            }
            set
            {
                socialRadioLinks = value;
                Notify("SocialRadioLinks");
                Notify("SocialRadioName1");
                Notify("SocialRadioName2");
                Notify("SocialRadioName3");
                Notify("SocialRadioUrl1");
                Notify("SocialRadioUrl2");
                Notify("SocialRadioUrl3");
            }
        }

        /// <summary>
        /// Name of the link at index 0, or "" when the list is null or empty. Name2 and Name3 apply
        /// the same rule to indexes 1 and 2, so a two-element list gives SocialRadioName3 = "".
        /// </summary>
        public string SocialRadioName1
        {
            get
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 0)
                {
                    return socialRadioLinks[0].Name;
                }
                return "";
            }
        }

        public string SocialRadioName2
        {
            get 
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 1)
                {
                    return socialRadioLinks[1].Name;
                }
                return "";
            }
        }

        public string SocialRadioName3
        {
            get
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 2)
                {
                    return socialRadioLinks[2].Name;
                }
                return "";
            }
        }

        /// <summary>
        /// Same rule as the name getters, returning Url at index 0; Url2 and Url3 use indexes 1 and
        /// 2.
        /// </summary>
        public string SocialRadioUrl1
        {
            get
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 0)
                {
                    return socialRadioLinks[0].Url;
                }
                return "";
            }
        }

        public string SocialRadioUrl2
        {
            get
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 1)
                {
                    return socialRadioLinks[1].Url;
                }
                return "";
            }
        }

        public string SocialRadioUrl3
        {
            get
            {
                if (socialRadioLinks != null && socialRadioLinks.Count > 2)
                {
                    return socialRadioLinks[2].Url;
                }
                return "";
            }
        }

        public bool IsContextMenuRecordAndCutEnabled
        {
            get
            {
                return isContextMenuRecordAndCutEnabled;
            }

            set
            {
                if (value != isContextMenuRecordAndCutEnabled)
                {
                    isContextMenuRecordAndCutEnabled = value;
                    Notify("IsContextMenuRecordAndCutEnabled");
                }
            }
        }

        public bool IsContextMenuRecordContinuouslyEnabled
        {
            get
            {
                return isContextMenuRecordContinuouslyEnabled;
            }

            set
            {
                if (value != isContextMenuRecordContinuouslyEnabled)
                {
                    isContextMenuRecordContinuouslyEnabled = value;
                    Notify("IsContextMenuRecordContinuouslyEnabled");
                }
            }
        }

        public bool IsManualRipButtonEnabled
        {
            get
            {
                return isManualRipButtonEnabled;
            }

            set
            {
                if (value != isManualRipButtonEnabled)
                {
                    isManualRipButtonEnabled = value;
                    Notify("IsManualRipButtonEnabled");
                }
            }
        }

        public EnumManualRipButtonState ManualRipButtonState 
        {
            get
            {
                return manualRipButtonState;
            }
            set
            {
                if (value != manualRipButtonState)
                {
                    manualRipButtonState = value;
                    Notify("ManualRipButtonState");
                }
            }
        }

        public bool IsManualRipMenuEnabled
        {
            get
            {
                return isManualRipMenuEnabled;
            }
            set
            {
                if (value != isManualRipMenuEnabled)
                {
                    isManualRipMenuEnabled = value;
                    Notify("IsManualRipMenuEnabled");
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, so callers add to and remove from the same registry this
        /// model uses.
        /// </summary>
        public Dictionary<string, object> RunningItems 
        {
            get
            {
                return _runnnigServers;
            }
        }

        public int AutomaticStationsCounter
        {
            get
            {
                return automaticStationsCounter;
            }

            set
            {
                if (value != automaticStationsCounter)
                {
                    automaticStationsCounter = value;
                    Notify("AutomaticStationsCounter");
                }
            }
        }

        /// <summary>
        /// Assigned only in the constructor, because the setter is private.
        /// </summary>
        public RTListDataContext RipDataContext { get; private set; }

        /// <summary>
        /// Stores the value only when it changes and, unlike the other setters, calls no Notify.
        /// </summary>
        public bool IsWishHuntingActive
        {
            get
            {
                return _isWishHuntingActive;
            }
            set
            {
                if (value != _isWishHuntingActive)
                {
                    _isWishHuntingActive = value;
                }
            }
        }




        public string MassRippingTitle
        {
            get
            {
                return massRippingTitle;
            }

            set
            {
                if (value != massRippingTitle)
                {
                    massRippingTitle = value;
                    Notify("MassRippingTitle");
                }
            }
        }

        /// <summary>
        /// Writes the starting UI state straight into fields, so no notifications fire: continuous
        /// start mode, ripping button enabled, social radio flags off, manual rip disabled and
        /// stopped, one-column layout. RipDataContext, _rtListOpHelper and JobLimitDataModel each
        /// receive this model. IsMainInit starts false, so the early-return updaters do nothing
        /// until it is set.
        /// </summary>
        public RTDataModel(ManagedInterfaces.IAutoRipConfig cfg, SongHistoryHelper songHistoryHelper)
        {
            rippingButtonState = EnumRippingButtonState.STATE_START_CONTINUOUS;

            isRippingButtonEnabled = true;
            isSocialRadiosVisible = isSocialRadiosEnabled = isSocialRadiosChecked = false;
            isManualRipButtonEnabled = isManualRipMenuEnabled = false;

            manualRipButtonState = EnumManualRipButtonState.STATE_STOP;

            allFavStations = new Dictionary<string, IEnumerable<SynchronizedStation>>();
            this.RipDataContext = new RTListDataContext(this,cfg);
            this._runnnigServers = new Dictionary<string, object>();
            this.IsMainInit = false;
            this.RipDataContext.IsLeftViewVisible = false;
            this._columnViewButtonState = eColumnLayoutView.layout_1_column;
            this._rtListOpHelper = new ItemListOperationHelper(this);
            this.IsLeftSideColumnTabChanged = false;
            this.JobLimitDataModel=new JobLimitDataModel(this);
            this.ServerSideFilters = new List<ServerSide_Filter>();
            this._songHistoryHelper = songHistoryHelper;
            
        }

        /// <summary>
        /// Does nothing before IsMainInit. Otherwise it derives the favorite toolbar flags from
        /// navType. For example, with navType favorite, deletion allowed, active list "A" and
        /// current list "B", the add-list, settings, remove, rename and set-current flags are all
        /// on, and sort is hidden.
        /// </summary>
        public void UpdateFavoriteSection(string activeFavList, string currentFavList, bool isDeleteFavListEnabled, eRadioViewNavigationType navType)
        {
            if (this.IsMainInit == false)
                return;

            // True only in the favorite and favoritelist_manager views; both flags receive the
            // same value.
            this.RipDataContext.IsSettingsFavoritesButtonVissible = this.RipDataContext.IsAddFavNewListEnabled = (navType == eRadioViewNavigationType.favoritelist_manager|| navType == eRadioViewNavigationType.favorite) ? true : false;
            this.RipDataContext.IsRemoveFavListEnabled = (navType == eRadioViewNavigationType.favorite) && (isDeleteFavListEnabled == true) ? true : false;
            this.RipDataContext.IsRenameFavListEnabled = (navType == eRadioViewNavigationType.favorite) ? true : false;
            // Setting the current list is offered only when it differs from the active list.
            this.RipDataContext.IsSetCurrentFavListEnabled = (navType == eRadioViewNavigationType.favorite) && (activeFavList != currentFavList) ? true : false;

            // In the two favorite views both the toggle button and the dropdown are hidden.
            // Elsewhere exactly one of them shows, as chosen by the helper after it is rebuilt
            // from the selection.
            if (navType == eRadioViewNavigationType.favorite)
            {
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = false;
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = false;
            }
            else if (navType == eRadioViewNavigationType.favoritelist_manager)
            {
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = false;
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = false;
            }
            else
            {
                this._rtListOpHelper.Build(this.RipDataContext.SelectedItemsForCurrentList, null, currentFavList);
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = this._rtListOpHelper.Is_Add_Del_To_ActiveList_ToggleBtnVissible();
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = !this.RipDataContext.IsAddRemoveFavoriteButtonVisible;
                
            }

            //hide sort button for favorites and favoriteslist manager and banned
            this.RipDataContext.IsSortButtonVisible = (
                 (navType == eRadioViewNavigationType.favorite) ||
                 (navType == eRadioViewNavigationType.favoritelist_manager)||
                 (navType == eRadioViewNavigationType.banned)
                 ) ? false : true;
        }
        public void UpdateJobButtonVisibility()
        {
            this.JobLimitDataModel.Notify_IsJobBtnVisible();
        }

        /// <summary>
        /// Points the running ripping item for this stream, if any, at the new GUI row. The row's
        /// history flag is refreshed whether or not a running item exists.
        /// </summary>
        void ReplaceGUIItemForRippingItem(RTListServerItem newSrvItem)
        {
            RTRippingItem rtItem = GetRunningItem(newSrvItem.StreamItem.StreamUID);
            if (rtItem != null)
            {
                rtItem.ReplaceGUIItem(newSrvItem);
            }
            newSrvItem.HasSongHistory = _songHistoryHelper.HasStreamHistory(newSrvItem.StreamItem.StreamUID);
        }
        /// <summary>
        /// For each changed item, server items first get their ripping link and history flag. The
        /// resource string then picks which RipDataContext list to patch. Equals is an exact,
        /// case-sensitive match, and any other resource value patches no list.
        /// </summary>
        public void ReplaceListHandler(List<RTListItem> changedList, string resource) 
        {
            changedList.ForEach((item) =>
            {
                if (item is RTListServerItem)
                {
                    RTListServerItem newSrvItem = item as RTListServerItem;
                    ReplaceGUIItemForRippingItem(newSrvItem);
                }

                if (resource.Equals("radio"))
                {
                    this.RipDataContext.ReplaceNormalViewListElement(item);
                    // Items that are not RTListServerItem arrive here as null through the as cast.
                    this.RipDataContext.ReplaceSingleStation(item as RTListServerItem);
                }
                else if (resource.Equals("suggestion"))
                {
                    this.RipDataContext.ReplaceSuggestionsListElement(item);
                }
                else if (resource.Equals("showsAndPodcats"))
                {
                    this.RipDataContext.ReplaceShowListElement(item);
                }
            });
        }


        /// <summary>
        /// Works on serverList in place. Social placeholders are replaced by the running social
        /// items at the first placeholder's index; that index stays valid after RemoveAll because
        /// nothing before it is removed. With running socials X and Y, [A, S, B, S] becomes [A, X,
        /// Y, B]; with none, it becomes [A, B]. Server items are then linked and flagged before
        /// RipDataContext loads them.
        /// </summary>
        public void LoadNormalView(List<RTListItem> serverList, List<RTListItem> leftList,List<RTListItem> leftSideOwnItems, List<RTListItem> breadcrumbs, bool isRefresh)
        {
            int socialPosition = serverList.FindIndex(itm => itm is RTListSocialItem);

            if (socialPosition != -1)
            {
                serverList.RemoveAll(itm => itm is RTListSocialItem);
                serverList.InsertRange(socialPosition, GetSocialItems().Cast<RTListItem>());
            }

            // Only RTListServerItem entries take part in ripping links and history flags; labels
            // and social items pass through unchanged.
            List<RTListServerItem> serverItems = serverList.OfType<RTListServerItem>().ToList<RTListServerItem>();
            ApplyNewServerListToRippingItem(serverItems);
            ApplyHistoryFlagToServerItems(serverItems);
            this.RipDataContext.LoadNormalListView(serverList, leftList, leftSideOwnItems, breadcrumbs,isRefresh);

            IsLeftSideColumnTabChanged = false;
        }

        /// <summary>
        /// Returns null when the UID is absent or when its value is not an RTRippingItem.
        /// </summary>
        public RTRippingItem GetRunningItem(string streamUID) 
        {
            if (RunningItems.ContainsKey(streamUID)) 
            {
                return RunningItems[streamUID] as RTRippingItem;
            }
            return null;
        }

        /// <summary>
        /// Stops the item before removing its entry; an unknown UID is ignored.
        /// </summary>
        public void RemoveRunningItems(string streamUID) 
        {
            RTRippingItem ripItem = GetRunningItem(streamUID);
            if (ripItem != null) 
            {
                ripItem.SetStopped();
                RunningItems.Remove(streamUID);
            }
        }

        /// <summary>
        /// Sets the track flag and refreshes GUI flags; does nothing for a UID that is not running.
        /// </summary>
        public void UpdateItemTrackFlag(string streamUID, bool validTrack) 
        {
            RTRippingItem rtripItem = GetRunningItem(streamUID);
            if (rtripItem != null) 
            {
                rtripItem.HasValidTrack = validTrack;
                rtripItem.UpdateGUIFlags();
            }
        }

        public void UpdateRunningItem(RTRippingItem itm) 
        {
            itm.UpdateGUIFlags();
        }

        public void UpdateServerStatus(string streamUID, int sts) 
        {
            RTRippingItem rtripItem = GetRunningItem(streamUID);
            if (rtripItem != null) 
            {
                rtripItem.UpdateServerStatus(sts);
            }
        }


        /// <summary>
        /// Attaches every visible server row with the same stream UID before registering the item.
        /// The indexer assignment replaces any earlier item under that UID instead of throwing.
        /// </summary>
        public void AddRunningItems(RTRippingItem itm) 
        {
            foreach (RTListServerItem srvItem in this.RipDataContext.getAllVisibleServerItemsMatchingUid(itm.StreamItem.StreamUID)) 
            {
                itm.AddGUIItem(srvItem);
            }
            RunningItems[itm.StreamItem.StreamUID] = itm;
        }

        /// <summary>
        /// Keyed by the item's hash code as text; RemoveRunningSocialItem and UpdateSocialItem find
        /// it only by producing the same text.
        /// </summary>
        public void AddRunningSocialItem(RTListSocialItem socialItem)
        {
            RunningItems[socialItem.GetHashCode().ToString()] = socialItem;
        }

        public void RemoveRunningSocialItem(RTListSocialItem socialItem)
        {
            RunningItems.Remove(socialItem.GetHashCode().ToString());
        }

        /// <summary>
        /// Builds a probe item from the track's name, artist title and id, and looks it up by its
        /// hash code text. A running item is updated only when its key matches the probe's.
        /// Progress is rounded up, so 151 of 1000 gives 15.1 and is stored as 16.
        /// </summary>
        public void UpdateSocialItem(ISocialRadioTrack track)
        {
            RTListSocialItem socialItem = new RTListSocialItem(track.Name,track.ArtistTitle,track.Id);
            
            object obj = null;
            RunningItems.TryGetValue(socialItem.GetHashCode().ToString(), out obj);
            if (obj != null && obj is RTListSocialItem)
            {
                (obj as RTListSocialItem).DownloadedPercent = (int)Math.Ceiling(track.DownloadedSize * 100d / track.TotalSize);
            }

        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it without touching RunningItems.
        /// </summary>
        public List<RTListSocialItem> GetSocialItems()
        {
            return RunningItems.Values.OfType<RTListSocialItem>().ToList<RTListSocialItem>();
        }

        /// <summary>
        /// Does nothing before IsMainInit. In STATE_STOP the button is always enabled; in any other
        /// state it is enabled only when recordingUrl is non-null.
        /// </summary>
        public void UpdateStartMassRippingButtonState(String recordingUrl)
        {
            if (this.IsMainInit == false)
                return;
            if (rippingButtonState == EnumRippingButtonState.STATE_STOP)
            {
                this.IsRippingButtonEnabled = true;
            }
            else
            {
                this.IsRippingButtonEnabled =  (recordingUrl != null);
            }
        }
        public void UpdateHomeAndBackButtonState(bool isBackEnable, bool isHomeEnable)
        {
            this.RipDataContext.IsBackBtnEnabled = isBackEnable;
            this.RipDataContext.IsHomeBtnEnabled = isHomeEnable;
        }
        /// <summary>
        /// Rebuilds _rtListOpHelper from the current selection and recomputes every
        /// selection-dependent button and menu flag from it. NotifySelectionChange runs only after
        /// all the flags are set.
        /// </summary>
        public void ListSelectionChanged(String currentFavList, eRadioViewNavigationType navType) 
        { 
            this._rtListOpHelper.Build(this.RipDataContext.SelectedItemsForCurrentList, null, currentFavList);
            bool isSingleStationMainSelected = false;
            // A reference comparison: true only when the selected item is the very object shown as
            // the single station's main station.
            if (this.RipDataContext.IsSingleStationViewVisible 
                && (object)this.RipDataContext.CurrentSelectedServerItem == (object)this.RipDataContext.CurrentSingleStation.MainStation)
                isSingleStationMainSelected = true;

            this.RipDataContext.IsFacebookButtonEnabled = this._rtListOpHelper.IsFacebookOperationEnabled();
            this.RipDataContext.IsAddRemoveFavoriteButtonEnabled = this._rtListOpHelper.IsAddRemoveFavoriteAllowed();
            // Add takes priority over delete; when neither applies, the state falls back to add.
            if (this._rtListOpHelper.IsAddFavoriteEnable())
            {
                this.RipDataContext.AddRemoveFavoriteButtonState = EnumAddRemoveFavoriteButtonState.STATE_ADD_FAV;
            }
            else if (this._rtListOpHelper.IsDeleteFavoriteEnable())
            {
                this.RipDataContext.AddRemoveFavoriteButtonState = EnumAddRemoveFavoriteButtonState.STATE_DEL_FAV;
            }
            else
            {
                this.RipDataContext.AddRemoveFavoriteButtonState = EnumAddRemoveFavoriteButtonState.STATE_ADD_FAV;
            }
            this.RipDataContext.IsCreaterecordingJobMenuItemEnabled = this._rtListOpHelper.IsMenuCreateRecordginJobEnable();
            this.RipDataContext.IsOpenStationWebSiteEnabled = this._rtListOpHelper.IsMenuItemWebSiteEnable();
         
            // Manual ripping is disabled while the single station's main station is selected,
            // whatever the helper reports.
            this.IsManualRipButtonEnabled = (isSingleStationMainSelected == false) && (this._rtListOpHelper.IsToggleRipButton_Enabled());
            
            this.IsContextMenuRecordAndCutEnabled = this._rtListOpHelper.IsCutManualRipEnable();
            this.IsContextMenuRecordContinuouslyEnabled = this._rtListOpHelper.IsCountinousManualRipEnabled();
            this.RipDataContext.IsAddToBlacklistEnabled = this._rtListOpHelper.IsAddToBlacklistEnabled();
            this.RipDataContext.IsRemoveFromBlacklistEnabled = this._rtListOpHelper.IsRemoveFromBlacklistEnabled();
            // Selecting the main station also forces the stop state, consistent with the disabled
            // button above.
            if (this._rtListOpHelper.IsManualRipButtonTextRecording() || isSingleStationMainSelected)
            {
                this.ManualRipButtonState = EnumManualRipButtonState.STATE_STOP;
            }
            else
            {
                this.ManualRipButtonState = EnumManualRipButtonState.STATE_START;
            }
            // The menu mirrors the button, so this line must come after IsManualRipButtonEnabled
            // is computed.
            this.IsManualRipMenuEnabled = this.IsManualRipButtonEnabled;


            if (navType == eRadioViewNavigationType.favorite)
            {
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = false;
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = false;
            }
            else if (navType == eRadioViewNavigationType.favoritelist_manager)
            {
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = false;
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = false;
            }
            else
            {
                this._rtListOpHelper.Build(this.RipDataContext.SelectedItemsForCurrentList, null, currentFavList);
                this.RipDataContext.IsAddRemoveFavoriteButtonVisible = this._rtListOpHelper.Is_Add_Del_To_ActiveList_ToggleBtnVissible();
                this.RipDataContext.IsExtenedFavDropDownBtnMenuVissible = !this.RipDataContext.IsAddRemoveFavoriteButtonVisible;
            }

            //Context Menu
            this.RipDataContext.IsAddFavToActiveFavList_Menu_Visible = this._rtListOpHelper.IsAddFavToActiveList_Menu_Visible() && this._rtListOpHelper.Get_FAV_Text() == 1;
            // Each pair of menu entries splits on the value 1 or 2 returned by Get_FAV_Text or
            // Get_UNFAV_Text, so at most one entry of each pair is visible.
            this.RipDataContext.IsAddFavStreamToActiveFavList_Menu_Visible = this._rtListOpHelper.IsAddFavToActiveList_Menu_Visible() && this._rtListOpHelper.Get_FAV_Text() == 2;
            this.RipDataContext.IsDelFavFromActiveFavList_Menu_Visible = this._rtListOpHelper.IsDelFavFromActive_Menu_Visible() && this._rtListOpHelper.Get_UNFAV_Text() == 1;
            this.RipDataContext.IsDelFavStreamFromActiveFavList_Menu_Visible = this._rtListOpHelper.IsDelFavFromActive_Menu_Visible() && this._rtListOpHelper.Get_UNFAV_Text() == 2;
            this.RipDataContext.IsDelFavFromCurrentFavList_Menu_Visible = this._rtListOpHelper.IsDelFavFromCurrent_Menu_Visible();
            this.RipDataContext.IsDelFavFromOtherFavList_Menu_Visible = this._rtListOpHelper.IsDelFavFromOther_Menu_Visible();
            this.RipDataContext.IsDelFavFromAllFavList_Menu_Visible = this._rtListOpHelper.IsDelFavFromAll_Menu_Visible();
            // Called last, after every flag above has been assigned.
            this.RipDataContext.NotifySelectionChange();
        }

        /// <summary>
        /// Ignored unless a single station is loaded and visible and data is non-null. Only the
        /// RTListServerItem entries are flagged and linked; the whole list goes to the station.
        /// </summary>
        public void LoadFrequentlyPlayingArtistsOnSingleView(List<object> data)
        {
            if (this.RipDataContext.CurrentSingleStation != null && this.RipDataContext.IsSingleStationViewVisible && data != null)
            {
                List<RTListServerItem> serverItems = data.OfType<RTListServerItem>().ToList<RTListServerItem>();
                ApplyHistoryFlagToServerItems(serverItems);
                ApplyNewServerListToRippingItem(serverItems);
                this.RipDataContext.CurrentSingleStation.LoadArtists(data);

            }
        }
        /// <summary>
        /// Passes straight through, without the visibility checks used by the other single-view
        /// loaders.
        /// </summary>
        public void LoadHistorySingleView(List<object> data, bool isRefresh)
        {
            this.RipDataContext.LoadHistorySingleView(data,isRefresh);
        }
        /// <summary>
        /// Uses the same guard and item preparation as the artists loader, then hands the data to
        /// the shows and podcasts list.
        /// </summary>
        public void LoadShowsAndPodcastsOnSingleView(List<object> data, bool isRefresh)
        {
            if (this.RipDataContext.CurrentSingleStation != null && this.RipDataContext.IsSingleStationViewVisible && data != null)
            {
                List<RTListServerItem> serverItems = data.OfType<RTListServerItem>().ToList<RTListServerItem>();
                ApplyHistoryFlagToServerItems(serverItems);
                ApplyNewServerListToRippingItem(serverItems);
                this.RipDataContext.LoadShowsAndPodcastsForSingleView(data, isRefresh);

            }
        }
        /// <summary>
        /// Uses the same guard and item preparation as the artists loader, then hands the data to
        /// the suggestion list.
        /// </summary>
        public void LoadSimilarStationsOnSingleView(List<object> data, bool isRefresh)
        {
            if (this.RipDataContext.CurrentSingleStation != null && this.RipDataContext.IsSingleStationViewVisible && data != null)
            {
                List<RTListServerItem> serverItems = data.OfType<RTListServerItem>().ToList<RTListServerItem>();
                ApplyHistoryFlagToServerItems(serverItems);
                ApplyNewServerListToRippingItem(serverItems);
                this.RipDataContext.LoadSuggestionForSingleView(data, isRefresh);

            }

        }


        /// <summary>
        /// Finds the running ripping item with the same stream UID and replaces its GUI rows for
        /// this resource with srvItem. Nothing happens when the stream is not running.
        /// </summary>
        protected void ApplyNewServerToRippingItem(RTListServerItem srvItem)
        {
            RTRippingItem targetItem = RunningItems.Values
                .OfType<RTRippingItem>().ToList<RTRippingItem>()
                .Find(itm => (itm.StreamItem.StreamUID == srvItem.StreamItem.StreamUID));

            if (targetItem != null)
            {
                targetItem.RemoveAllGUIItemsByResourceName(srvItem.ResourceName);
                targetItem.AddGUIItem(srvItem);
            }
        }

        /// <summary>
        /// For each running ripping item, all matching rows have their resource names cleared
        /// before any are added. Two rows that share a resource name therefore both stay attached,
        /// which removing and adding inside one loop would not achieve.
        /// </summary>
        protected void ApplyNewServerListToRippingItem(List<RTListServerItem> listSrvItem)
        {
            RunningItems.Values
                .OfType<RTRippingItem>().ToList<RTRippingItem>()
                .ForEach((ripItem) =>
                {
                    // Streams absent from the list keep their current GUI rows.
                    List<RTListServerItem> targets = listSrvItem.Where(itm => (itm.StreamItem.StreamUID == ripItem.StreamItem.StreamUID)).ToList<RTListServerItem>();
                    if (targets != null && targets.Count > 0)
                    {
                        foreach (RTListServerItem rmSrv in targets)
                        {
                            ripItem.RemoveAllGUIItemsByResourceName(rmSrv.ResourceName);
                        }

                        foreach (RTListServerItem addSrv in targets)
                        {
                            ripItem.AddGUIItem(addSrv);
                        }
                    }
                });
        }

        protected void ApplyHistoryFlagToServerItem(RTListServerItem srvItem)
        {
            srvItem.HasSongHistory = _songHistoryHelper.HasStreamHistory(srvItem.StreamItem.StreamUID);
        }

        protected void ApplyHistoryFlagToServerItems(List<RTListServerItem> listSrvItem)
        {
            foreach(RTListServerItem srvItem in listSrvItem)
            {
                ApplyHistoryFlagToServerItem(srvItem);
            }
        }

        /// <summary>
        /// Order matters. The station is flagged and linked before RipDataContext loads it, and
        /// ListSelectionChanged runs last so the buttons reflect the newly loaded station.
        /// </summary>
        public void LoadSingleStationView(RTListServerItem stationDetails, eRadioViewNavigationType navType, string currentFavList, bool isRefresh) 
        {

            ApplyHistoryFlagToServerItem(stationDetails);
            ApplyNewServerToRippingItem(stationDetails);
            this.RipDataContext.LoadSingleStation(stationDetails,isRefresh);
            ListSelectionChanged(currentFavList, navType);
        }


        /// <summary>
        /// Maps the subresource names data, leftSideItems and leftSideOwnItems to RipDataContext
        /// lists. An unknown name or a null list counts as 0.
        /// </summary>
        public int GetResourceItemsCount(string subresource) 
        {
            if (subresource == "data")
            {
                if (this.RipDataContext.TheList != null) 
                {
                    return this.RipDataContext.TheList.Count;
                }
            }

            else if (subresource == "leftSideItems") 
            {
                if (this.RipDataContext.LeftList != null)
                {
                    return this.RipDataContext.LeftList.Count;
                }
            }
            else if (subresource == "leftSideOwnItems")
            {
                if (this.RipDataContext.LeftSideOwnItems != null)
                {
                    return this.RipDataContext.LeftSideOwnItems.Count;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns null for a negative or out-of-range index, an unknown subresource, a null list,
        /// or a left-side entry that is not an RTListItem.
        /// </summary>
        public RTListItem GetItemFromSubResource(int index, string subresource)
        {
            RTListItem retItem = null;
            if (index >= 0) 
            {
                if (subresource == "data")
                {
                    if (this.RipDataContext.TheList != null && this.RipDataContext.TheList.Count > index)
                    {
                        retItem = this.RipDataContext.TheList[index];
                    }
                }
                else if (subresource == "leftSideItems")
                {
                    if (this.RipDataContext.LeftList != null && this.RipDataContext.LeftList.Count > index)
                    {
                        retItem = this.RipDataContext.LeftList[index] as RTListItem;
                    }
                }
                else if (subresource == "leftSideOwnItems")
                {
                    if (this.RipDataContext.LeftSideOwnItems != null && this.RipDataContext.LeftSideOwnItems.Count > index)
                    {
                        retItem = this.RipDataContext.LeftSideOwnItems[index] as RTListItem;
                    }
                }
            }
            return retItem;
        }

        public void SetStartStopButtonState_to_Stop() 
        {
            this.RippingButtonState = EnumRippingButtonState.STATE_STOP; 
        }

        /// <summary>
        /// Created in the constructor; UpdateJobButtonVisibility and
        /// GetMassRipping_GenreTrackFilter use it without checking for null.
        /// </summary>
        public JobLimitDataModel JobLimitDataModel 
        {
            get;
            set;
        }

        /// <summary>
        /// Case-insensitive name match that returns the first hit; returns null when there are no
        /// filters or none match.
        /// </summary>
        public ServerSide_Filter GetServerSide_FilterByName(string name) 
        {
            if (this.ServerSideFilters != null && this.ServerSideFilters.Count > 0)
            {
                return this.ServerSideFilters.FirstOrDefault(itm => String.Compare(itm.Name,name,true) == 0);
            }
            return null;
        }
        /// <summary>
        /// While mass ripping is active, the GenreTrackFilter property is returned; otherwise the
        /// filter named massrippingTrackFilter is returned, which may be null.
        /// </summary>
        public ServerSide_Filter GetMassRipping_GenreTrackFilter() 
        {
            return (this.JobLimitDataModel.IsMassRippingActive) ? this.GenreTrackFilter : this.GetServerSide_FilterByName("massrippingTrackFilter");
        }




    }
}
