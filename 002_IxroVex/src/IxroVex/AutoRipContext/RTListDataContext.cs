/*
 * Holds the bindable state of a radio list screen with two modes. The normal mode is TheList with
 * its left-side filter lists and breadcrumbs; the single-station mode keeps its data in a
 * SingleStationDataModel. Server responses arrive through LoadNormalListView, LoadSingleStation
 * and the single-view loaders, and the Replace methods swap one refreshed item into a visible list
 * at its old position. SelectedItemsForCurrentList is the selection shared by all of them: a fresh
 * load clears or prunes it, and a refresh rebinds its entries to the newly received instances so
 * the selection survives. IsSingleStationViewVisible, stored on CurrentSingleStation, decides
 * which list is active and which Replace or lookup path runs. The remaining members are button and
 * menu flags that raise change notifications through Notify and SetAndNotify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

using BelsaTra.BaseServices.DebugUtils;

using GlobalPlayer;
 

using IxroVex.TormeraServerAPI;
 
 

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Every setter that changes a bound value calls Notify or SetAndNotify with its own property
    /// name. Computed properties are re-notified by the setters they depend on, for example
    /// IsInfoBarVisible by both station counts and IsLeftSideCountryFilter by
    /// NavigationTypeBtnState.
    /// </summary>
    public class RTListDataContext : BroadcastViewDataModel
    {
        /// <summary>
        /// LoadNormalListView replaces this list wholesale instead of editing it, then raises
        /// BreadcrumbItems itself, because the property has no setter that could notify.
        /// </summary>
        protected List<RTListLabelItem> _breadcrumbItems;
        /// <summary>
        /// Tells which list the current selection belongs to. Through CurrentActiveList the value
        /// is stored on CurrentSingleStation while the single-station view is visible, and in
        /// _currentActiveList otherwise.
        /// </summary>
        public enum eCurrentActiveList
        { 
            none,
            normalViewList,
            singleView_RadioAndPoscastsStations,
            singleView_SuggestionList,
			singleView_MainStation
        };
        public RTListDataContext(RTDataModel dtModel, ManagedInterfaces.IAutoRipConfig cfg)
		{
            // All collections start empty rather than null, so bindings and the Clear calls in
            // UpdateLeftSide and LoadSingleStation work before the first server response.
            _serverList = new ObservableCollection<RTListItem>();
            _leftList = new ObservableCollection<object>();
            _leftListSelectedItems = new ObservableCollection<RTListLeftSideItem>();
            _leftSideOwnSelectedItems = new ObservableCollection<RTListLeftSideItem>();
            _leftSideOwnItems = new ObservableCollection<object>();
            _dataModel = dtModel;
            // Must run before CurrentActiveList is assigned below, because that setter reads
            // IsSingleStationViewVisible, which dereferences CurrentSingleStation. The none value
            // lands on whichever side the new model's IsViewVisible selects.
            CurrentSingleStation = new SingleStationDataModel(cfg);
            _breadcrumbItems = new List<RTListLabelItem>();            
            TriggerSearch = true;
            SelectedItemsForCurrentList = new List<RTListItem>();
            CurrentActiveList = eCurrentActiveList.none;
            RemoveCurrentSelectionFromList = false;
            DonComputeItemsSize = false;
		}
        public bool IsRefreshResponse { get; set; }
        /// <summary>
        /// Within this class it becomes true only through a non-refresh load; the Replace methods
        /// hold it false while they swap an item and then restore the saved value.
        /// </summary>
        public bool RemoveCurrentSelectionFromList { get; set; }
        /// <summary>
        /// UpdateLeftSide resets both flags to false before it rebuilds the selected-item
        /// collections; no code here sets them to true.
        /// </summary>
        public bool IsLeftViewSelectionChangeFire { get; set; }
        public bool IsLeftViewOwnItemsSelectionChangeFire { get; set; }
        
        public static int MAX_OWN_ITEMS_BEFORE_SCROLL = 10; // max number of selected owned items after all will be swiched to combobox        
        public enum eScrollListType
        {
            None, // will saved last single view list scroll position
            ToTop, // will srell on top every time
            SelectedItem, // will scroll to the selected item if there is one                     
        }
    
        /// <summary>
        /// Defaults to ToTop. LoadNormalListView switches it to None for the duration of a
        /// same-size refresh and then puts the previous value back.
        /// </summary>
        protected eScrollListType _scrollListBehaviorForNormalView = eScrollListType.ToTop;
        public eScrollListType ScrollListBehaviorForNormalView
        {
            get { return _scrollListBehaviorForNormalView; }
            set
            {
                if (_scrollListBehaviorForNormalView != value)
                {
                    _scrollListBehaviorForNormalView = value;
                    Notify("ScrollListBehaviorForNormalView");
                }
            }
        }

        protected eCurrentActiveList _currentActiveList ;
        /// <summary>
        /// Storage follows IsSingleStationViewVisible, so each side keeps its own last value. A
        /// value written while one view is shown is not what is read back after the view switches.
        /// </summary>
        public eCurrentActiveList CurrentActiveList { get
        {
            if (IsSingleStationViewVisible)
                return CurrentSingleStation.ActiveList;
            return _currentActiveList;
        } set
        {
            if (IsSingleStationViewVisible)
                CurrentSingleStation.ActiveList = value;
            else
                _currentActiveList = value; 
        } }
       
        
        /// <summary>
        /// Starts at 120 and notifies only on an actual change.
        /// </summary>
        protected double _maxLeftSideOwnList = 120;
        public double MaxLeftSideOwnList
        {
            get { return _maxLeftSideOwnList; }
            set
            {
                if (value != _maxLeftSideOwnList)
                {
                    _maxLeftSideOwnList = value;
                    Notify("MaxLeftSideOwnList");
                }
            }
        }

        protected ObservableCollection<object> _leftSideOwnItems;
        public ObservableCollection<object> LeftSideOwnItems
        {
            get { return _leftSideOwnItems; }
            set
            {
                // Notifies even when the same instance is assigned. LoadNormalListView bypasses
                // this setter by writing the field and then raising LeftSideOwnItems once, after
                // the collection is filled.
                _leftSideOwnItems = value;
                Notify("LeftSideOwnItems");
            }
        }

        protected ObservableCollection<RTListLeftSideItem> _leftSideOwnSelectedItems;
        public ObservableCollection<RTListLeftSideItem> LeftSideOwnSelectedItems
        {
            get { return _leftSideOwnSelectedItems; }
            set
            {
                if (value != _leftSideOwnSelectedItems)
                {
                    _leftSideOwnSelectedItems = value;
                    Notify("LeftSideOwnSelectedItems");
                }
            }
        }


        protected ObservableCollection<object> _leftList;
        public ObservableCollection<object> LeftList
        {
            get { return _leftList; }
            set 
            {
                // Like LeftSideOwnItems, this notifies without an equality check;
                // LoadNormalListView writes _leftList directly and raises LeftList only after
                // filling it.
                _leftList = value;
                Notify("LeftList");
            }
        }

        protected ObservableCollection<RTListLeftSideItem> _leftListSelectedItems;
        public ObservableCollection<RTListLeftSideItem> LeftListSelectedItems
        {
            get { return _leftListSelectedItems; }
            set 
            {
                if (value != _leftListSelectedItems)
                {
                    _leftListSelectedItems = value;
                    Notify("LeftListSelectedItems");
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, keeping only server items from the current selection.
        /// Example: a selection of server items with IDs 4 and 9 plus one label item gives [4, 9].
        /// </summary>
        public List<int> SelectedRTServerItemIds
        {
            get
            {
                return SelectedItemsForCurrentList.OfType<RTListServerItem>().Select(p => p.ItemID).ToList();
            }
        }
        

        protected eLeftSideNavigationType _navigationTypeBtn;
        /// <summary>
        /// Changing the navigation type also re-notifies both derived filter flags, since their
        /// getters compare against this value.
        /// </summary>
        public eLeftSideNavigationType NavigationTypeBtnState {
            get { return _navigationTypeBtn; }
            set
            {
                if (value != _navigationTypeBtn)
                {
                    _navigationTypeBtn = value;
                    Notify("NavigationTypeBtnState");
                    Notify("IsLeftSideCountryFilter");
                    Notify("IsLeftSideGenreFilter");
                }
            }
        }

        public bool IsLeftSideCountryFilter
        {
            // Derived from NavigationTypeBtnState; writes to this property are discarded by the
            // empty setter.
            get { return NavigationTypeBtnState==eLeftSideNavigationType.countries; }
            set { }
        }
        public bool IsLeftSideGenreFilter
        {
            get { return NavigationTypeBtnState == eLeftSideNavigationType.subgenres; }
            set { }
        }


        protected int _totalStations;
        /// <summary>
        /// A value of -1 here or in FilteredStations hides the info bar (see IsInfoBarVisible), so
        /// both setters also notify IsInfoBarVisible.
        /// </summary>
        public int TotatlStations 
        {
            get { return _totalStations; }
            set 
            {
                if (value != _totalStations)
                {
                    _totalStations = value;
                    Notify("TotatlStations");
                    Notify("IsInfoBarVisible");
                }
            }
        }

        protected int _filteredStations;
        public int FilteredStations 
        {
            get { return _filteredStations; }
            set 
            {
                if (value != _filteredStations)
                {
                    _filteredStations = value;
                    Notify("FilteredStations");
                    Notify("IsInfoBarVisible");
                }
            }
        }
        
        protected bool _isLeftViewVisible;
        public bool IsLeftViewVisible
        {
            get {return _isLeftViewVisible;}
            set {
                if (value != _isLeftViewVisible)
                {
                    _isLeftViewVisible = value;
                    Notify("IsLeftViewVisible");
                }
            }
        }

        /// <summary>
        /// Created once in the constructor and never replaced, because the setter is private and
        /// not used again. Members such as IsSingleStationViewVisible and CurrentActiveList
        /// dereference it without null checks.
        /// </summary>
        public SingleStationDataModel CurrentSingleStation
        {
            get;
            private set;
        }

        
        /// <summary>
        /// Stored on CurrentSingleStation rather than in a field here. A change also re-notifies
        /// IsRestrictedToOneColumn, which depends on it, and asks _dataModel to recompute job
        /// button visibility. It also flips where CurrentActiveList reads and writes.
        /// </summary>
        public bool IsSingleStationViewVisible
        {
            get { return CurrentSingleStation.IsViewVisible; }
            set 
            {
                if (CurrentSingleStation.IsViewVisible != value)
                {
                    CurrentSingleStation.IsViewVisible = value;
                    Notify("IsSingleStationViewVisible");
                    Notify("IsRestrictedToOneColumn");
                    Notify("IsJobBtnVisible");
                    _dataModel.UpdateJobButtonVisibility();
                }
            }
        }

        public bool IsRestrictedToOneColumn
        {            
            // True in the single-station view or whenever TormeraInfo.Instance.IsStashPC is set.
            // Only the IsSingleStationViewVisible setter re-notifies it here, so a change to
            // IsStashPC alone raises nothing from this class.
            get { return IsSingleStationViewVisible || TormeraInfo.Instance.IsStashPC; }
        }

        protected bool isSortButtonVisible = true;

        public bool IsSortButtonVisible
        {
            get { return isSortButtonVisible; }
            set { SetAndNotify(ref isSortButtonVisible, value); }
        }

        /// <summary>
        /// Read-only view of _breadcrumbItems; LoadNormalListView replaces the list and raises the
        /// notification.
        /// </summary>
        public List<RTListLabelItem> BreadcrumbItems {
            get { return _breadcrumbItems; }
        }

          
        protected bool _isHomeBtnEnabled = true;
        public bool IsHomeBtnEnabled
        {
            get { return _isHomeBtnEnabled; }
            set
            {
                if (value != _isHomeBtnEnabled)
                {
                    _isHomeBtnEnabled = value;
                    Notify("IsHomeBtnEnabled");
                }
            }
        }

        protected bool _isBackBtnEnabled;
        public bool IsBackBtnEnabled
        {
            get { return _isBackBtnEnabled; }
            set
            {
                if (value != _isBackBtnEnabled)
                {
                    _isBackBtnEnabled = value;
                    Notify("IsBackBtnEnabled");
                }
            }
        }

        /// <summary>
        /// Owning model passed to the constructor; this class uses it only to refresh job button
        /// visibility when the view mode changes.
        /// </summary>
        protected RTDataModel _dataModel;

        protected bool _isPinButtonEnabled;
        public bool IsPinButtonEnabled { get { return _isPinButtonEnabled; } set { if (value != _isPinButtonEnabled) { _isPinButtonEnabled = value; Notify("IsPinButtonEnabled"); } } }

        protected AutoRip.ePinButtonState _pinButtonState;
        public AutoRip.ePinButtonState PinButtonState { get { return _pinButtonState; } set { if (value != _pinButtonState) { _pinButtonState = value; Notify("PinButtonState"); } } }

        /// <summary>
        /// Maps the tri-state value as follows: null disables the button and shows Unpin; true
        /// enables it with Pin; false enables it with Unpin.
        /// </summary>
        public void UpdatePinButton_API30(bool? isPinned)
        {
            IsPinButtonEnabled = isPinned != null;
            PinButtonState = isPinned == true ? AutoRip.ePinButtonState.Pin : AutoRip.ePinButtonState.Unpin;
        }

        protected bool _triggerSearch;
        /// <summary>
        /// Plain flag with no notification. SetSearchTextManual clears it only for the length of
        /// its own SearchText write, and it is true again afterwards.
        /// </summary>
        public bool TriggerSearch
        {
            get { return _triggerSearch; }
            set { _triggerSearch = value; }
        }

        protected string _textSearch;
        public string SearchText
        {
            get { return _textSearch; }
            set
            {
                if (value != _textSearch)
                {
                    _textSearch = value;
                    Notify("SearchText");
                }
            }
        }        

        /// <summary>
        /// Replaces the search text only when the current text or the new text is empty. Example:
        /// with SearchText "rock", passing "jazz" changes nothing, passing "" clears it, and
        /// passing "jazz" after a clear sets it. TriggerSearch is set back to true at the end
        /// whatever it was before.
        /// </summary>
        public void SetSearchTextManual(string txt)
        {
            TriggerSearch = false;
            if (string.IsNullOrEmpty(SearchText) || string.IsNullOrEmpty(txt))
                SearchText = txt;
            TriggerSearch = true;
        }


        public bool IsInfoBarVisible
        {
            // Visible only when neither count holds the -1 marker; zero counts still show the bar.
            get { return (TotatlStations != -1 && FilteredStations != -1); }
        }

        /// <summary>
        /// The setter notifies unconditionally. LoadNormalListView assigns a new collection here on
        /// every load, so bindings rebind instead of receiving item-level changes.
        /// </summary>
        public ObservableCollection<RTListItem> TheList { get { return _serverList; } set { _serverList = value; Notify("TheList"); } }

        /// <summary>
        /// Plain auto-properties with no change notification; nothing in this class reads or writes
        /// them.
        /// </summary>
        public GlobalPlayer.PlayList RadioTabNormalViewPlaylist { get; set; }
        public GlobalPlayer.PlayList RadioTabSingleStationViewPlaylist { get; set; }

        /// <summary>
        /// Applies a list control's selection delta to SelectedItemsForCurrentList. items is the
        /// control's current item collection, and removed and added come from the selection change.
        /// Matching relies on Equals through IndexOf and Contains, so an item may be found even
        /// when the control holds a different but equal instance.
        /// </summary>
        public void SetSelectedItems(ItemCollection items, IList removed, IList added)
        {           
            foreach (object it in removed)
            {
                // Looks the removed object up in the control's items so that the control's own
                // instance is the one removed from the selection.
                int oItem = items.IndexOf(it);

                if (oItem >= 0) // The item we are removing is part of the collection --> that means the item is not been change.
                {
                    SelectedItemsForCurrentList.Remove(items.GetItemAt(oItem) as RTListItem);                                                          
                }
                else // the item has been replaced by a new object of the same type
                {
                    int indx = SelectedItemsForCurrentList.IndexOf(it as RTListItem);
                    if (indx >= 0)
                        SelectedItemsForCurrentList.RemoveAt(indx); // we have to remove the old item from the list
                }
            }

            foreach (object it in added)
            {
                // Added objects that are no longer in the control's items are ignored.
                int nItem = items.IndexOf(it);
                if (nItem >= 0)
                {
                    RTListItem li = items.GetItemAt(nItem) as RTListItem;
                    // A new server item is selected only if IsValidStream is true; label and
                    // left-side items are always accepted.
                    if (!SelectedItemsForCurrentList.Contains(li))
                    {
                            if ((li is RTListServerItem))
                            {
                                RTListServerItem si = li as RTListServerItem;
                                if (si.IsValidStream)
                                    SelectedItemsForCurrentList.Add(si);                                
                            }
                            else

                        SelectedItemsForCurrentList.Add(li);
                    }
                    else
                    {
                        // Already selected by equality, so the slot is overwritten with the
                        // control's instance. This keeps the selection pointing at the object the
                        // list actually displays.
                        SelectedItemsForCurrentList[SelectedItemsForCurrentList.IndexOf(li)] = li;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only those previously selected items that still appear in newObj, and swaps each
        /// one for the instance from newObj. Server items whose new instance is not a valid stream
        /// are dropped. newObj may be a List of object (non-RTListItem entries are skipped) or a
        /// List of RTListItem.
        /// </summary>
        private void RebuildSelectedItemsList(object newObj)
        {
            List<RTListItem> newList = null;
            if (newObj is List<object>)
            {
                List<object> lo = newObj as List<object>;
                newList = new List<RTListItem>();
                lo.ForEach(itm => { if (itm is RTListItem) newList.Add(itm as RTListItem); });
            }
            else
                newList = newObj as List<RTListItem>;
            // A snapshot is taken before clearing, because the same list is then refilled from it.
            List<RTListItem> currentSelectedList = new List<RTListItem>(SelectedItemsForCurrentList);
            SelectedItemsForCurrentList.Clear();
            currentSelectedList.ForEach(itm =>
            {
                int nI = newList.IndexOf(itm);
                if (nI >= 0)
                {
                    if (newList[nI] is RTListServerItem)
                    {
                        if ((newList[nI] as RTListServerItem).IsValidStream)
                            SelectedItemsForCurrentList.Add(newList[nI]);
                    }
                    else
                        SelectedItemsForCurrentList.Add(newList[nI]);
                }
            });
            
        }

        /// <summary>
        /// With isRefresh false this opens a station fresh: the selection becomes just the main
        /// station (when it is a valid stream) and the main-station tab is made active. With
        /// isRefresh true the current tab and selection are kept, and only the main station
        /// instance is rebound if that tab is active.
        /// </summary>
        public void LoadSingleStation(RTListServerItem stationDetail, bool isRefresh)
        {
            RemoveCurrentSelectionFromList = !isRefresh;
            // Must precede the CurrentActiveList writes below, so that they are routed to
            // CurrentSingleStation rather than to _currentActiveList.
            IsSingleStationViewVisible = true;
            IsBackBtnEnabled = true;
            IsHomeBtnEnabled = true;
            // Captured before CreateMainStation replaces it, so a refresh can remove the old
            // instance from the selection.
            RTListServerItem oldMainStation = CurrentSingleStation.MainStation;
            CurrentActiveList = CurrentSingleStation.ActiveList;
            CurrentSingleStation.CreateMainStation(stationDetail);
            if (!isRefresh)
            {
                CurrentSingleStation.ActiveList = RTListDataContext.eCurrentActiveList.singleView_MainStation;
                SelectedItemsForCurrentList.Clear();
                if (CurrentSingleStation.MainStation != null && CurrentSingleStation.MainStation.IsValidStream)
                    SelectedItemsForCurrentList.Add(CurrentSingleStation.MainStation);
            }
            else if (isRefresh && oldMainStation != null && CurrentSingleStation.ActiveList == RTListDataContext.eCurrentActiveList.singleView_MainStation)
            {
                // Removal is by equality; the new main station is then added at the end of the
                // selection, if it is a valid stream.
                SelectedItemsForCurrentList.Remove(oldMainStation);
                if (CurrentSingleStation.MainStation != null && CurrentSingleStation.MainStation.IsValidStream)
                    SelectedItemsForCurrentList.Add(CurrentSingleStation.MainStation);
            }

            // Cleared on both fresh loads and refreshes.
            CurrentSingleStation.SelectedHistoryItem = null;
        }

        /// <summary>
        /// Rebuilds the normal view from a server response. TheList, the two left-side lists and
        /// the breadcrumbs are each replaced with new collections; left-side lists drop server
        /// items and breadcrumbs keep only label items. A fresh load clears the selection, while a
        /// refresh rebinds selected entries to the new instances through
        /// RebuildSelectedItemsListOnLoadList.
        /// </summary>
        public void LoadNormalListView(List<RTListItem> objList, List<RTListItem> leftSideList, List<RTListItem> leftSideOwnItems,List<RTListItem> breadcrumbs, bool isRefresh)
        {
            using (new ScopedTraceNET("LoadNormalListView"))
            {
                var lastScrollBehavior = ScrollListBehaviorForNormalView;
                // True only for a refresh that returns as many items as are shown now. Example: 50
                // items displayed and 50 received on refresh gives true, so the scroll behavior is
                // set to None and the position is kept; 50 displayed and 48 received leaves it
                // unchanged.
                bool changeForTotalNumberOfItems = isRefresh && objList != null && objList.Count == TheList.Count;
                if (changeForTotalNumberOfItems)
                    ScrollListBehaviorForNormalView = eScrollListType.None;
                // On a refresh objList must not be null, because the else branch enumerates it.
                this.RemoveCurrentSelectionFromList = !isRefresh;
                if (RemoveCurrentSelectionFromList)
                    SelectedItemsForCurrentList.Clear();
                else
                RebuildSelectedItemsListOnLoadList(objList.OfType<RTListItem>().ToList()); 

                // Goes through the CurrentActiveList router, so if the single-station view is
                // still visible this value is stored on CurrentSingleStation.
                CurrentActiveList=eCurrentActiveList.normalViewList;
                using(new ScopedTraceNET("RTListDataContext.LoadList"))
                {
                    // Passes false to the tiles panel, when one is set, so item sizes are computed
                    // again for the new list; the Replace methods are the ones that set
                    // DonComputeItemsSize around a swap.
                    if (CurrentTilesItemsPanel != null)
                        CurrentTilesItemsPanel.setDoNOTcomputeSizeOfItems(false, "response from server");
                
                    // Goes through the TheList setter, which raises its notification immediately,
                    // while the left lists below are written to their fields and notified together
                    // at the end.
                    TheList = new ObservableCollection<RTListItem>(objList);

                    _leftList = new ObservableCollection<object>();
                    if (leftSideList != null)                         
                        foreach (RTListItem it in leftSideList)
                        {
                            if (!(it is RTListServerItem))
                                _leftList.Add(it);
                        }

                    _leftSideOwnItems = new ObservableCollection<object>();
                    if (leftSideOwnItems != null)
                    {
                        foreach (RTListItem it in leftSideOwnItems)
                        {
                            if (!(it is RTListServerItem))
                                _leftSideOwnItems.Add(it);
                        }
                    }

                    // Every label first gets a right arrow, and the last one then has it removed.
                    // Example: Home, Rock, 80s gives arrows after Home and Rock only. An empty or
                    // null breadcrumbs list leaves the new list empty.
                    _breadcrumbItems = new List<RTListLabelItem>();
                    if (breadcrumbs != null)
                    {
                        foreach (RTListItem it in breadcrumbs)
                        {
                            if (it is RTListLabelItem)
                            {
                                _breadcrumbItems.Add(it as RTListLabelItem);
                                _breadcrumbItems[_breadcrumbItems.Count - 1].HasRightArrow = true;
                            }
                        }
                        if (_breadcrumbItems.Count > 0)
                            _breadcrumbItems[_breadcrumbItems.Count - 1].HasRightArrow = false;
                    }

                    // Raised explicitly because the fields were assigned directly, bypassing the
                    // property setters.
                    Notify("LeftList");
                    Notify("BreadcrumbItems");
                    Notify("LeftSideOwnItems");
                }
                // Restores the behavior saved before the reload, including ToTop or SelectedItem.
                if (changeForTotalNumberOfItems)
                    ScrollListBehaviorForNormalView = lastScrollBehavior;
            }
        }

        void TheList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        /// <summary>
        /// A plain List with no change notification, mutated in place by most methods here. Callers
        /// must call NotifySelectionChange for bound views of CurrentSelectedServerItem to update.
        /// </summary>
        public List<RTListItem> SelectedItemsForCurrentList { get; set; }
        
        /// <summary>
        /// Returns a server item only when exactly one item is selected and it is a server item.
        /// Example: one label selected gives null, and two server items selected also give null.
        /// </summary>
        public RTListServerItem CurrentSelectedServerItem 
        {
            get
            {
                if (SelectedItemsForCurrentList != null  && SelectedItemsForCurrentList.Count == 1)
                    return SelectedItemsForCurrentList.OfType<RTListServerItem>().FirstOrDefault();
                else
                    return null;
            }            
        }

        /// <summary>
        /// Backing store of TheList.
        /// </summary>
        protected ObservableCollection<RTListItem> _serverList;

        /// <summary>
        /// Syncs the left panel with the restrictions from a response. An item is selected only if
        /// it has a NavigationUrl and its ItemID is among the restriction values. Each element of
        /// the two item lists is cast to RTListLeftSideItem by the foreach loop, so any other
        /// RTListItem type throws InvalidCastException.
        /// </summary>
        public void UpdateLeftSide(LeftSideRestrictions leftSide, List<RTListItem> leftSideItems, List<RTListItem> leftSideOwnItems)
        {
            // normal left side list
            IsLeftViewSelectionChangeFire = false;
            IsLeftViewOwnItemsSelectionChangeFire = false;
            // Visibility and the navigation type are set before the selections are rebuilt, so the
            // derived country and genre flags are already notified.
            IsLeftViewVisible = leftSide.IsLeftSideVisible();
            NavigationTypeBtnState = leftSide.LeftSideRestrictionType;
            LeftListSelectedItems.Clear();
            var filterItems = leftSide.LeftSideRestrictionValues;
            if (leftSideItems != null)
            {
                foreach (RTListLeftSideItem li in leftSideItems)
                {
                    if (li.NavigationUrl != null && filterItems.Contains(li.ItemID))
                        LeftListSelectedItems.Add(li);
                }
            }

            // left side owned list 
            LeftSideOwnSelectedItems.Clear();
            // The owned-item restriction values arrive as strings and are parsed with int.Parse; a
            // non-numeric entry throws FormatException before any owned item is selected.
            filterItems = leftSide.LeftSideOwnItemsValue.Select(int.Parse).ToList();
            if (leftSideOwnItems != null)
            {
                foreach (RTListLeftSideItem li in leftSideOwnItems)
                {
                    if (li.NavigationUrl != null && filterItems.Contains(li.ItemID))
                        LeftSideOwnSelectedItems.Add(li);
                }
            }
            
            
        }

        /// <summary>
        /// Joins the ItemIDs of selected owned items that have a non-empty NavigationUrl. Example:
        /// IDs 3 and 7 build ",3,7", and the trim gives "3,7". With no qualifying items the result
        /// is the empty string.
        /// </summary>
        public string GetLeftSideOwnSelectedItems()
        {
            string ownList = "";
            foreach (RTListLeftSideItem li in LeftSideOwnSelectedItems)
            {
                if (!string.IsNullOrEmpty(li.NavigationUrl))
                    ownList += ("," + li.ItemID);
            }
            ownList = ownList.Trim(',');
            if (string.IsNullOrEmpty(ownList))
                ownList = ""; 
            return ownList;
        }

        /// <summary>
        /// Same joining rule as GetLeftSideOwnSelectedItems, applied to LeftListSelectedItems.
        /// </summary>
        public string GetLeftSelectedItemsValues()
        {
            string selectedVals = "";
            foreach (RTListLeftSideItem li in LeftListSelectedItems)
            {
                if (!string.IsNullOrEmpty(li.NavigationUrl))
                    selectedVals += ("," + li.ItemID);
            }
            selectedVals = selectedVals.Trim(',');
            if (string.IsNullOrEmpty(selectedVals))
                selectedVals = "";
            
            return selectedVals;
        }

        /// <summary>
        /// Swaps a refreshed copy of the current station into the single-station view and reloads
        /// its social links. It does nothing when the single-station view is hidden.
        /// CurrentSingleStation.MainStation must already be set, because its ViewPath is copied
        /// onto newItem.
        /// </summary>
        public void ReplaceSingleStation(RTListServerItem newItem)
        {
            if (!IsSingleStationViewVisible)
                return;
            using (new ScopedTraceNET("RTListDataContext.ReplaceSingleStation"))
            {
                // Held false during the swap so the replacement is not treated as a fresh load,
                // then restored afterwards.
                bool oldValueForRemoveCurrentSelection = RemoveCurrentSelectionFromList;
                RemoveCurrentSelectionFromList = false;
                newItem.ViewPath = CurrentSingleStation.MainStation.ViewPath;
                CurrentSingleStation.MainStation = newItem;
                // In the returned pair the Key is used as the Twitter URL and the Value as the
                // Facebook URL; the artist lookup below uses the same layout.
                KeyValuePair<string,string> twfb= IxroVex.TormeraServerAPI.StaticInfoAPI.GetStreamTwitterAndFacebook(newItem.StreamItem.StreamUID);
                CurrentSingleStation.TwitterStationUrl = twfb.Key;
                CurrentSingleStation.FacebookStationUrl = twfb.Value;

                // Without an ArtistUID the artist links are cleared, so values from the previous
                // station do not remain.
                if (!string.IsNullOrEmpty(newItem.ArtistUID))
                {
                    twfb = IxroVex.TormeraServerAPI.StaticInfoAPI.GetArtistTwitterAndFacebook(newItem.ArtistUID);
                    CurrentSingleStation.TwitterArtistUrl = twfb.Key;
                    CurrentSingleStation.FacebookArtistUrl = twfb.Value;
                }
                else 
                {
                    CurrentSingleStation.TwitterArtistUrl = null;
                    CurrentSingleStation.FacebookArtistUrl = null;
                }

                // MainStation is already newItem at this point; the lookup in MainStation_AS_LIST
                // matches the old entry by ItemID.
                ReplaceRTListItemOnList(newItem, CurrentSingleStation.MainStation_AS_LIST);

                RemoveCurrentSelectionFromList = oldValueForRemoveCurrentSelection;
            }

        }

        /// <summary>
        /// Replaces the first RTListItem in list whose ItemID matches newItem, keeping its position
        /// and ViewPath, and returns the replaced item, or null when none matches.
        /// </summary>
        private RTListItem ReplaceRTListItemOnList(RTListItem newItem, ObservableCollection<object> list)
        {
            RTListItem oldItem = list.OfType<RTListItem>().FirstOrDefault(itm => itm.ItemID == newItem.ItemID);
            if (oldItem != null)
            {
                // While the collection change fires,
                // ThisItemShouldBeAddedToSelectedItemsOfCurrentList exposes newItem whenever the
                // old instance was selected, so handlers of that change can read it.
                if (SelectedItemsForCurrentList.Contains(oldItem))
                    ThisItemShouldBeAddedToSelectedItemsOfCurrentList = newItem;
                // DonComputeItemsSize is true only across RemoveAt and Insert. Removing then
                // inserting at the same index keeps the item's place in the list.
                DonComputeItemsSize = true;
                int oldPosition = list.IndexOf(oldItem);
                if (oldPosition != -1)
                {
                    newItem.ViewPath = oldItem.ViewPath;
                    list.RemoveAt(oldPosition);
                    list.Insert(oldPosition, newItem);
                }
                DonComputeItemsSize = false;
                ThisItemShouldBeAddedToSelectedItemsOfCurrentList = null;
            }
            return oldItem;
        }

        /// <summary>
        /// Same swap for a typed list. Here the selection check matches by ItemID instead of
        /// equality, and DonComputeItemsSize is raised even when no item matches.
        /// </summary>
        private void ReplaceRTListItemOnList(RTListItem newItem, ObservableCollection<RTListItem> list)
        {
            DonComputeItemsSize = true;
            int oldPosition = -1;
            for (int idx = 0; idx < list.Count; idx++)    
                if (list[idx].ItemID == newItem.ItemID)
                {
                    oldPosition = idx;
                    break;
                }

            // Set before the removal so it is visible to handlers of the Remove and Insert
            // notifications.
            if (SelectedItemsForCurrentList.Find(s => s.ItemID == newItem.ItemID) != null)
                ThisItemShouldBeAddedToSelectedItemsOfCurrentList = newItem;

            // When no item has the ItemID, the list is left unchanged and newItem is not added.
            if (oldPosition != -1)
            {
                newItem.ViewPath = list[oldPosition].ViewPath;
                list.RemoveAt(oldPosition);
                list.Insert(oldPosition, newItem);
            }

            DonComputeItemsSize = false;
            ThisItemShouldBeAddedToSelectedItemsOfCurrentList = null;
        }

        /// <summary>
        /// Non-null only during a swap in ReplaceRTListItemOnList, and reset to null at its end.
        /// </summary>
        public object ThisItemShouldBeAddedToSelectedItemsOfCurrentList { get; set; }
        /// <summary>
        /// True only during a swap in ReplaceRTListItemOnList; it starts false in the constructor.
        /// </summary>
        public bool DonComputeItemsSize { get; set; }

        /// <summary>
        /// Applies only while the normal view is shown; obj must be an RTListItem. The selection
        /// flag is saved and restored around the swap, as in ReplaceSingleStation.
        /// </summary>
        public void ReplaceNormalViewListElement(object obj)
        {
            if (IsSingleStationViewVisible)
                return;
            using (new ScopedTraceNET("RTListDataContext.ReplaceNormalViewListElement"))
            {
                bool oldValueForRemoveCurrentSelection = RemoveCurrentSelectionFromList;
                RemoveCurrentSelectionFromList = false;
                RTListItem newItem = obj as RTListItem;
                ReplaceRTListItemOnList(newItem, TheList);
                RemoveCurrentSelectionFromList = oldValueForRemoveCurrentSelection;
            }
        }

        /// <summary>
        /// Counterpart of ReplaceNormalViewListElement for the suggestions tab, running only while
        /// the single-station view is visible.
        /// </summary>
        public void ReplaceSuggestionsListElement(object obj)
        {
            if (!IsSingleStationViewVisible)
                return;
            using (new ScopedTraceNET("RTListDataContext.ReplaceSuggestionsListElement"))
            {
                bool oldValueForRemoveCurrentSelection = RemoveCurrentSelectionFromList;
                RemoveCurrentSelectionFromList = false;
                RTListItem newItem = obj as RTListItem;
                ReplaceRTListItemOnList(newItem, CurrentSingleStation.SuggestionsTabList);
                RemoveCurrentSelectionFromList = oldValueForRemoveCurrentSelection;
            }
        }

        /// <summary>
        /// Same pattern as ReplaceSuggestionsListElement, applied to the shows tab list.
        /// </summary>
        public void ReplaceShowListElement(object obj)
        {
            if (!IsSingleStationViewVisible)
                return;
            using (new ScopedTraceNET("RTListDataContext.ReplaceSUggestionsListElement"))
            {
                bool oldValueForRemoveCurrentSelection = RemoveCurrentSelectionFromList;
                RemoveCurrentSelectionFromList = false;
                RTListItem newItem = obj as RTListItem;
                ReplaceRTListItemOnList(newItem, CurrentSingleStation.ShowsTabList);
                RemoveCurrentSelectionFromList = oldValueForRemoveCurrentSelection;
            }
        }

        public void UpdateStreamAgeForCurrentView()
        {
            // In the single-station view the ageing is delegated; otherwise each server item in
            // TheList is aged once per call.
            if (IsSingleStationViewVisible && CurrentSingleStation != null)
            {
                CurrentSingleStation.UpdateStreamAge();
            }
            else
                TheList.OfType<RTListServerItem>().ToList().ForEach(itm => itm.IncreaseAge());
        }

        /// <summary>
        /// Forwards unchanged; unlike the shows and suggestion loaders it does not adjust the
        /// selection.
        /// </summary>
        public void LoadHistorySingleView(List<object> data, bool isRefres)
        {
            CurrentSingleStation.LoadHistorySongs(data, isRefres);
        }

        /// <summary>
        /// Adjusts the selection before CurrentSingleStation loads the new data, while ShowsTabList
        /// still holds the old items to match against. A fresh load or null data removes the old
        /// shows from the selection. A refresh with this tab active rebinds the selected entries to
        /// the new instances.
        /// </summary>
        public void LoadShowsAndPodcastsForSingleView(List<object> data, bool isRefres)
        {
            if (!isRefres || data == null)
            {
                if (CurrentSingleStation.ShowsTabList != null) // when not realod remove ShowsTabList from the window SelectedItems 
                    SelectedItemsForCurrentList.RemoveAll(itm => CurrentSingleStation.ShowsTabList.Contains(itm));
            }
            else
                if (isRefres && CurrentActiveList == RTListDataContext.eCurrentActiveList.singleView_RadioAndPoscastsStations)
                        RebuildSelectedItemsListOnLoadList(data.OfType<RTListItem>().ToList());
            // Runs last so the selection fix-up above still sees the previous ShowsTabList.
            CurrentSingleStation.LoadShowsAndPodcasts(data, isRefres);
        }

        /// <summary>
        /// Same ordering as LoadShowsAndPodcastsForSingleView, applied to SuggestionsTabList and
        /// the suggestion tab.
        /// </summary>
        public void LoadSuggestionForSingleView(List<object> data, bool isRefres)
        {
            if (!isRefres || data == null)
            {
                if (CurrentSingleStation.SuggestionsTabList != null) // when not realod remove the suggestion tab list items from the window SelectedItems
                    SelectedItemsForCurrentList.RemoveAll(itm => CurrentSingleStation.SuggestionsTabList.Contains(itm));
            }
            else if (isRefres && CurrentActiveList == RTListDataContext.eCurrentActiveList.singleView_SuggestionList)
                    RebuildSelectedItemsListOnLoadList(data.OfType<RTListItem>().ToList()); 
            // Called after the selection fix-up, which needs the old SuggestionsTabList.
            CurrentSingleStation.LoadSuggestion(data, isRefres);
        }

        /// <summary>
        /// Searches only the visible view: the single-station model when it is shown, otherwise the
        /// server items in TheList with an equal StreamUID.
        /// </summary>
        public List<RTListServerItem> getAllVisibleServerItemsMatchingUid(string streamUid)
        {
            if (IsSingleStationViewVisible)
                return CurrentSingleStation.getAllVisibleServerItemsMatchingUID(streamUid);
            return TheList.OfType<RTListServerItem>().Where(i => i.StreamItem.StreamUID == streamUid).ToList();
        }

        /// <summary>
        /// CurrentSelectedServerItem is computed from a plain List, so this is how callers announce
        /// a selection change to bindings.
        /// </summary>
        internal void NotifySelectionChange()
        {
            Notify("CurrentSelectedServerItem");
        }

        /// <summary>
        /// Accepts only Radio_LivingItemDisplayData; any other object is ignored. The data goes
        /// both to the single-station model and to every TheList server item with the same
        /// StreamUID, whichever view is visible.
        /// </summary>
        public void SetDisplayItem(object o)
        {
            Radio_LivingItemDisplayData ld = o as Radio_LivingItemDisplayData;
            if (ld != null)
            {
                if (CurrentSingleStation != null)
                    CurrentSingleStation.SetNewLivingItem(ld);
                TheList.OfType<RTListServerItem>().ToList().ForEach(itm =>
                    {
                        if (itm.StreamItem.StreamUID == ld.RadioStreamItem.StreamUID)
                        {
                            itm.setLivingItemDisplayData(ld);
                        }
                    });
            }
        }
               
        /// <summary>
        /// The flags from here on hold button and menu state set from outside; SetAndNotify assigns
        /// the value and notifies under the property's own name.
        /// </summary>
        protected bool isAddRemoveFavoriteButtonVisible;
        public bool IsAddRemoveFavoriteButtonVisible
        {
            get { return isAddRemoveFavoriteButtonVisible; }
            set { SetAndNotify(ref isAddRemoveFavoriteButtonVisible, value); }
        }

        protected bool isAddRemoveFavoriteButtonEnabled;
        public bool IsAddRemoveFavoriteButtonEnabled
        {
            get { return isAddRemoveFavoriteButtonEnabled; }
            set { SetAndNotify(ref isAddRemoveFavoriteButtonEnabled, value); }
        }

        protected AutoRip.EnumAddRemoveFavoriteButtonState addRemoveFavoriteButtonState;
        public AutoRip.EnumAddRemoveFavoriteButtonState AddRemoveFavoriteButtonState
        {
            get { return addRemoveFavoriteButtonState; }
            set { SetAndNotify(ref addRemoveFavoriteButtonState, value); }
        }

        protected bool isSettingsFavoritesButtonVissible;
        public bool IsSettingsFavoritesButtonVissible
        {
            get { return isSettingsFavoritesButtonVissible; }
            set { SetAndNotify(ref isSettingsFavoritesButtonVissible, value); }
        }

        protected bool isExtenedFavDropDownBtnMenuVissible;
        public bool IsExtenedFavDropDownBtnMenuVissible
        {
            get { return isExtenedFavDropDownBtnMenuVissible; }
            set { SetAndNotify(ref isExtenedFavDropDownBtnMenuVissible, value); }
        }

        protected bool isCreaterecordingJobMenuItemEnabled;
        public bool IsCreaterecordingJobMenuItemEnabled
        {
            get { return isCreaterecordingJobMenuItemEnabled; }
            set { SetAndNotify(ref isCreaterecordingJobMenuItemEnabled, value); }
        }


        protected bool isOpenStationWebSiteEnabled;
        public bool IsOpenStationWebSiteEnabled
        {
            get { return isOpenStationWebSiteEnabled; }
            set { SetAndNotify(ref isOpenStationWebSiteEnabled, value); }
        }

        protected bool isFacebookButtonEnabled;
        public bool IsFacebookButtonEnabled
        {
            get { return isFacebookButtonEnabled; }
            set { SetAndNotify(ref isFacebookButtonEnabled, value); }
        }

        protected bool isAddToBlacklistEnabled;
        public bool IsAddToBlacklistEnabled
        {
            get { return isAddToBlacklistEnabled; }
            set { SetAndNotify(ref isAddToBlacklistEnabled, value); }
        }

        protected bool isRemoveFromBlacklistEnabled;
        public bool IsRemoveFromBlacklistEnabled
        {
            get { return isRemoveFromBlacklistEnabled; }
            set { SetAndNotify(ref isRemoveFromBlacklistEnabled, value); }
        }

        protected bool isSetRecordingJobVisible = true;
        public bool IsSetRecordingJobVisible
        {
            get { return isSetRecordingJobVisible; }
            set { SetAndNotify(ref isSetRecordingJobVisible, value); }
        }

        protected bool isAddFavToActiveFavList_Menu_Visible;
        /// <summary>
        /// Visible when any of the seven add or delete favorite menu flags is set. Each of those
        /// seven setters passes this property's name to SetAndNotify as well, so the separator
        /// refreshes with them.
        /// </summary>
        public bool IsAddDelFav_Separator_Menu_Visible { get { return IsAddFavStreamToActiveFavList_Menu_Visible || IsAddFavToActiveFavList_Menu_Visible || IsDelFavFromActiveFavList_Menu_Visible || IsDelFavFromAllFavList_Menu_Visible || IsDelFavStreamFromActiveFavList_Menu_Visible || IsDelFavFromCurrentFavList_Menu_Visible || IsDelFavFromOtherFavList_Menu_Visible; } }
        public bool IsAddFavToActiveFavList_Menu_Visible
        {
            get { return isAddFavToActiveFavList_Menu_Visible; }
            set { SetAndNotify(ref isAddFavToActiveFavList_Menu_Visible, value, "IsAddFavToActiveFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }

        protected bool isAddFavStreamToActiveFavList_Menu_Visible;
        public bool IsAddFavStreamToActiveFavList_Menu_Visible
        {
            get { return isAddFavStreamToActiveFavList_Menu_Visible; }
            set { SetAndNotify(ref isAddFavStreamToActiveFavList_Menu_Visible, value, "IsAddFavStreamToActiveFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }


        protected bool isDelFavFromActiveFavList_Menu_Visible;
        public bool IsDelFavFromActiveFavList_Menu_Visible
        {
            get { return isDelFavFromActiveFavList_Menu_Visible; }
            set { SetAndNotify(ref isDelFavFromActiveFavList_Menu_Visible, value, "IsDelFavFromActiveFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }

        protected bool isDelFavStreamFromActiveFavList_Menu_Visible;
        public bool IsDelFavStreamFromActiveFavList_Menu_Visible
        {
            get { return isDelFavStreamFromActiveFavList_Menu_Visible; }
            set { SetAndNotify(ref isDelFavStreamFromActiveFavList_Menu_Visible, value, "IsDelFavStreamFromActiveFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }

        protected bool isDelFavFromCurrentFavList_Menu_Visible;
        public bool IsDelFavFromCurrentFavList_Menu_Visible
        {
            get { return isDelFavFromCurrentFavList_Menu_Visible; }
            set { SetAndNotify(ref isDelFavFromCurrentFavList_Menu_Visible, value, "IsDelFavFromCurrentFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }

        protected bool isDelFavFromOtherFavList_Menu_Visible;
        public bool IsDelFavFromOtherFavList_Menu_Visible
        {
            get { return isDelFavFromOtherFavList_Menu_Visible; }
            set { SetAndNotify(ref isDelFavFromOtherFavList_Menu_Visible, value, "IsDelFavFromOtherFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }
        protected bool isDelFavFromAllFavList_Menu_Visible;
        public bool IsDelFavFromAllFavList_Menu_Visible
        {
            get { return isDelFavFromAllFavList_Menu_Visible; }
            set { SetAndNotify(ref isDelFavFromAllFavList_Menu_Visible, value, "IsDelFavFromAllFavList_Menu_Visible", "IsAddDelFav_Separator_Menu_Visible"); }
        }


        protected bool isAddFavNewListEnabled;
        public bool IsAddFavNewListEnabled
        {
            get { return isAddFavNewListEnabled; }
            set { SetAndNotify(ref isAddFavNewListEnabled, value); }
        }

        protected bool isRemoveFavListEnabled;
        public bool IsRemoveFavListEnabled
        {
            get { return isRemoveFavListEnabled; }
            set { SetAndNotify(ref isRemoveFavListEnabled, value); }
        }

        protected bool isRenameFavListEnabled;
        public bool IsRenameFavListEnabled
        {
            get { return isRenameFavListEnabled; }
            set { SetAndNotify(ref isRenameFavListEnabled, value); }
        }

        protected bool isSetCurrentFavListEnabled;
        public bool IsSetCurrentFavListEnabled
        {
            get { return isSetCurrentFavListEnabled; }
            set { SetAndNotify(ref isSetCurrentFavListEnabled, value); }
        }

        /// <summary>
        /// Rebinds selected entries to the instances in a newly loaded list without removing any.
        /// Server items are matched by StreamUID and other items by equality. Selected items
        /// missing from the new list stay selected.
        /// </summary>
        private void RebuildSelectedItemsListOnLoadList(List<RTListItem> list)
        {
            list.ForEach(itm =>
            {
                if (itm is RTListServerItem)
                {
                    RTListServerItem sitm = itm as RTListServerItem;
                    // Example: if the selection holds a stream with UID "abc" and the new list has
                    // a valid item with that UID, the slot is overwritten. If that new item is not
                    // a valid stream, the old instance stays in place.
                    int same = SelectedItemsForCurrentList.FindIndex(x => x is RTListServerItem && (x as RTListServerItem).StreamItem.StreamUID == sitm.StreamItem.StreamUID);
                    if (same >= 0 && sitm.IsValidStream)
                        SelectedItemsForCurrentList[same] = sitm;
                }
                else
                {
                    // Non-server items are matched by equality, and the new instance replaces the
                    // old one at the same index.
                    int found = SelectedItemsForCurrentList.IndexOf(itm);
                    if (found >= 0)
                        SelectedItemsForCurrentList[found] = itm;
                }

            });
        }
    }
}
