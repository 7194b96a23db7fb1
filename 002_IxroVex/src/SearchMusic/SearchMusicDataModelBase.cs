/*
 * Holds the bindable state behind a music search screen: the proposal being searched, a
 * most-recent-first search history, the selected tab, album and compilation lists, wish-list
 * selection, context-menu flags and short start-view artist lists. Most setters go through
 * SetAndNotify and, when it reports a change, raise notifications for the computed properties
 * whose getters read that field. Several flags are read from CSearchMusicConfig.Instance in the
 * constructor and written back there when they change. Changing tabs is a two-step sequence:
 * SelectedTab records PreviousSelectedTab, and SwitchTab then compares stored per-tab results to
 * decide whether the old results can stay on screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxroVex.SearchProposal;
using IxroVex.AutoRipContext;
using jData.media;
using ManagedInterfaces;
using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;
using Wishlist;
using ManagedConfig;
using System.Web;
using IxroVex;

namespace SearchMusic
{
	#region v_glob

	//global
	public class SearchMusicDataModelBase : BindableObject
	{
		/// <summary>
		/// Created in the constructor; the SelectedTab and IsSearching setters write its
		/// IsSearchTextEditingEnabled so text editing is allowed only on the search tab while no
		/// search runs.
		/// </summary>
		public SearchProposalsUserControlDataModel searchProposalsUserControlDataModel;

		/// <summary>
		/// Static, so one value is shared by every instance of this class and its subclasses.
		/// </summary>
		public static SearchAlbumData SpecialCompilation_BestMatchingTracks;

		#region v_search
		/// <summary>
		/// Upper bound on searchProposalsHistory; addCurrentProposalItemToHistory trims the oldest
		/// entry before inserting once this many are stored.
		/// </summary>
		private const int MAX_HISTORY_ITEMS = 25;
		private bool isSearchHistoryAvailable; // search history filled ? => button enabled
		private List<SearchProposalItem> searchProposalsHistory = new List<SearchProposalItem>(); // history entries
		/// <summary>
		/// Starts as the shared ArtistProposal.EmptyProposal instance rather than null, so type
		/// checks such as "is ArtistProposal" are true at startup and history code can skip it by
		/// reference.
		/// </summary>
		private SearchProposalItem currentSearchProposal = ArtistProposal.EmptyProposal;
		private string currentSearchText = String.Empty;

		public SearchProposalItem LastTopSongSearchProposal;
		public SearchProposalItem LastArtistSearchProposal;

		//tracks
		private bool isArtistAlbumsListVisible;

		// Track 'n' Compilations
		private bool isActiveSelection_TrackList;
		private bool isActiveSelection_CompilationList;
		private bool isActiveSelection_AlbumList;
		private bool isDropdownMenuButton_Visible;

		//  List of Albums
		#endregion


		#region v_tabs

		//global
		//most of the time needed for the DataCorresponding properties for the other tabs
		private SearchTabType selectedTab;
		#endregion

		#region v_wish
		//global
		private bool showArtistBrowserWishableItemsControl = false; //list of list
		#endregion

		#region v_topArtist

		//top artist
		private GenreItem currentTopArtistsGenre;
		private List<SearchArtistGUIData> topArtists;
		#endregion

		#region v_charts

		//charts
		private List<SearchAlbumData> compilations; //last loaded compilations

		#endregion


		#region v_trackList

		//tracklist
		private bool isSearching; // is track list empty and search in progress? => cursor
		/// <summary>
		/// Holds mixed item types (tracks and result entries), hence object; the
		/// TracksAndSearchResults setter ignores null so this is never replaced by null.
		/// </summary>
		private ObservableCollection<object> tracksAndSearchResults = new ObservableCollection<object>();
		#endregion


		#region v_albumList

		//global
		private List<SearchAlbumData> currentAlbums = new List<SearchAlbumData>(); // all albums displayed in 'album list"

		private bool isAlbumsViewModeText; // otherwise images mode
		private SearchAlbumData currentSelectedAlbum; // ger Track list selected
		#endregion

		private bool isVisualArtistBrowserVisible;
		/// <summary>
		/// Holds the current music-taste and recentness choice;
		/// Update_MusicTasteOptionAndRecentnessOptionDM copies values into this instance instead of
		/// replacing it.
		/// </summary>
		public MusicTasteOptionAndRecentnessOptionDataModel MusicTasteOptionAndRecentnessOptionDM { get; set; }

		#region v_optimizing



		private bool isNormalView;
		private bool isSearchToolbarLayout2Lines;
		private bool isBest_or_All;
		private bool isHit_or_AZ;
		private bool isRankedViewAutoplayEnabled;
		#endregion

		#region v_rightpane

		private bool isWishlistBrowser;
		#endregion

		#region v_contextmenu
		private object menuItemPutOnWishlistHeader = String.Empty;
		private bool menuItemPutOnWishlistVisible;
		private bool menuItemPutOnWishlistEnabled;
		private bool menuItemSearchForTrackVisible;
		private bool menuItemSearchForTrackEnabled;
		private bool menuItemSearchForThisArtistEnabled;
		private bool menuItemSearchForThisArtistVisible;

		private bool menuItemTopSongSimilarSearchEnabled;
		private bool menuItemTopSongSimilarSearchVisible;
		private bool menuItemSearchSimilarArtistEnabled;
		private bool menuItemSearchSimilarArtistVisible;
		#endregion

		public bool IsGermanLang { get; set; }

		/// <summary>
		/// Assigns the three persisted option fields directly rather than through their setters, so
		/// no change notification fires and nothing is written back to CSearchMusicConfig during
		/// construction.
		/// </summary>
		public SearchMusicDataModelBase()
		{
			MusicTasteOptionAndRecentnessOptionDM = new MusicTasteOptionAndRecentnessOptionDataModel();
			Filter = new SearchResultFilter();

			isRankedViewAutoplayEnabled = CSearchMusicConfig.Instance.IsRankedViewAutoplayEnabled;
			isBest_or_All = CSearchMusicConfig.Instance.IsBestOnly;
			isHit_or_AZ = CSearchMusicConfig.Instance.IsHitOrder;

			searchProposalsUserControlDataModel = new SearchProposalsUserControlDataModel();

			ShowResultList = true;
			DoNotStartAutoPlay = false;

			IsGermanLang = LanguageSupport.IsCurrentLanguageGerman;
		}

		private bool isRecentnessOptionVisible = true;
		public bool IsRecentnessOptionVisible
		{
			get { return isRecentnessOptionVisible; }
			set { SetAndNotify(ref isRecentnessOptionVisible, value); }
		}

		/// <summary>
		/// Copies the recentness option, taste option, genre and similar-proposal from another
		/// model into the owned instance, then reloads its taste images. Only the radioStation
		/// taste hides the recentness option; every other taste shows it.
		/// </summary>
		public void Update_MusicTasteOptionAndRecentnessOptionDM(MusicTasteOptionAndRecentnessOptionDataModel dm)
		{
			MusicTasteOptionAndRecentnessOptionDM.UpdateRecentnessOption(dm);
			MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption = dm.MusicTasteOption;
			MusicTasteOptionAndRecentnessOptionDM.GenreItemOption = dm.GenreItemOption;
			MusicTasteOptionAndRecentnessOptionDM.SimilarProposalItem = dm.SimilarProposalItem;
			MusicTasteOptionAndRecentnessOptionDM.LoadImgsForMusicTasteSelection();

			if (MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.radioStation)
				this.IsRecentnessOptionVisible = false;
			else
				this.IsRecentnessOptionVisible = true;

			// The chart toolbar getter does not read the taste option, so this notification only
			// asks bound views to re-read it.
			Notify("IsChartToolbarVisible");
		}



		#region v_trackList

		private bool isInSearchMusicTab = true;
		/// <summary>
		/// Both notified names read isInSearchMusicTab in their getters, so they must refresh when
		/// it changes.
		/// </summary>
		public void setIsInSearchMusicTab(bool value)
		{
			SetAndNotify(ref isInSearchMusicTab, value, "IsArtistAlbumsListVisible", "Is_SearchMusic_ArtistTrack");
		}

		public IList<SearchProposalItem> SearchHistory { get { return searchProposalsHistory; } }
		public bool IsSearchHistoryAvailable
		{
			// search history filled ? => button enabled
			get { return isSearchHistoryAvailable; }
			set { SetAndNotify(ref isSearchHistoryAvailable, value); }
		}
		/// <summary>
		/// Keeps the history most-recent first with no repeated entry. The empty proposal is never
		/// stored. Example with 25 stored entries: a new proposal is not found by Remove, so the
		/// entry at index 24 is dropped and the new one inserted at 0, leaving 25; a proposal
		/// already present is removed first, the count falls to 24 and nothing else is trimmed.
		/// </summary>
		public void addCurrentProposalItemToHistory()
		{
			if (!ReferenceEquals(ArtistProposal.EmptyProposal, currentSearchProposal))
			{
				searchProposalsHistory.Remove(currentSearchProposal); // remove old item
				if (searchProposalsHistory.Count >= MAX_HISTORY_ITEMS) // remove last item if too many entries
					searchProposalsHistory.RemoveAt(SearchHistory.Count - 1);
				searchProposalsHistory.Insert(0, currentSearchProposal); // add to list
				IsSearchHistoryAvailable = true;
			}
		}
		/// <summary>
		/// Removing the last remaining entry clears IsSearchHistoryAvailable; removing an item that
		/// is not in the list leaves the flag as it was.
		/// </summary>
		public void removeFromItemHistory(SearchProposalItem item)
		{
			if (!ReferenceEquals(ArtistProposal.EmptyProposal, item))
			{
				searchProposalsHistory.Remove(item); // remove entry
				if (searchProposalsHistory.Count == 0)
					IsSearchHistoryAvailable = false;
			}
		}
		/// <summary>
		/// Takes the newest entry (index 0) out of the history; returns null on an empty history
		/// and clears IsSearchHistoryAvailable when the list becomes empty.
		/// </summary>
		public SearchProposalItem popFromItemHistory()
		{
			SearchProposalItem ret = null;
			if (searchProposalsHistory.Count > 0)
			{
				ret = searchProposalsHistory[0];
				searchProposalsHistory.RemoveAt(0);
				if (searchProposalsHistory.Count == 0)
					IsSearchHistoryAvailable = false;
			}
			return ret;
		}
		/// <summary>
		/// When the proposal changes, every getter that tests the proposal type is re-notified so
		/// toolbars, headers and the visual artist browser update together.
		/// </summary>
		public SearchProposalItem CurrentSearchProposal
		{
			get { return currentSearchProposal; }
			set
			{
				if (SetAndNotify(ref currentSearchProposal, value))
				{
					Notify("IsSearchArtistOfTrack_Enabled"); ;
					Notify("Is_SearchMusic_ArtistTrack");
					Notify("IsVisualArtistBrowserAllowed");
					Notify("IsVisualArtistBrowserVisible");
					Notify("IsAlbumToolbarVisible");
					Notify("IsResultsListHeaderMultipleHeadersLeftColumnVisible");
				}
			}
		}
		//-----------IsSearchArtistOfTrack_Enabled
		// IsSearchArtistOfTrack_Enabled
		public virtual bool IsSearchArtistOfTrack_Enabled
		{
			// Enabled for any proposal that is not an ArtistProposal, including null.
			get { return !(CurrentSearchProposal is ArtistProposal); }
		}

		//IsVisualArtistBrowserAllowed
		public virtual bool IsVisualArtistBrowserAllowed
		{
			// On the search tab only an artist search allows the browser; elsewhere an
			// artist-track search also allows it, but only while the artist album list is visible.
			get
			{
				if (isInSearchMusicTab)
				{
					return CurrentSearchProposal is ArtistProposal;
				}
				else
				{
					return (CurrentSearchProposal is ArtistProposal ||
						(CurrentSearchProposal is ArtistTrackProposal) && IsArtistAlbumsListVisible);
				}
			}
		}

		//--
		public bool IsResultsListHeaderMultipleHeadersLeftColumnVisible
		{
			// True whenever the chart toolbar shows; otherwise only for artist or artist-track
			// searches while ShowResultList is true. ShowResultList and IsWishlistBrowser notify
			// this name when they change.
			get
			{
				if (IsChartToolbarVisible)
					return true;

				if (CurrentSearchProposal is ArtistProposal || CurrentSearchProposal is ArtistTrackProposal)
				{
					if (ShowResultList == true)
						return true;
				}

				return false;
			}
		}

		//IsAlbumChartToolbarVisible
		public bool IsChartToolbarVisible
		{
			// Shown only on the charts tab and only while the wish-list browser is not the active
			// right pane.
			get
			{
				if (IsChartsTabSelected)
				{
					if (IsWishlistBrowser)
						return false;
					else
						return true;
				}
				return false;
			}
		}

		//IsArtistAlbumsListVisible
		public bool IsArtistAlbumsListVisible
		{
			// The stored flag is kept while the charts tab is selected, so leaving that tab shows
			// the list again with its previous value.
			get
			{
				// always false when charts are selected
				if (IsChartsTabSelected)
					return false;

				return isArtistAlbumsListVisible;
			}
			set
			{
				SetAndNotify(ref isArtistAlbumsListVisible, value, "IsArtistAlbumsListVisible", "IsVisualArtistBrowserAllowed");
			}
		}

		public bool Is_SearchMusic_ArtistTrack
		{
			get
			{
				// is current search an Artist track search?
				return (isInSearchMusicTab && CurrentSearchProposal is ArtistTrackProposal);
			}
		}



		//search text
		public string CurrentSearchText
		{
			get { return currentSearchText; }
			set { SetAndNotify(ref currentSearchText, value); }
		}

		//IsActiveSelection_TrackList
		public virtual bool IsActiveSelection_TrackList
		{
			get { return isActiveSelection_TrackList; }
			set { SetAndNotify(ref isActiveSelection_TrackList, value); }
		}

		//AlbumOrCompilationSelectedAndActive
		public bool IsAlbumOrCompilationSelectedAndActive
		{
			// Computed from the two selection flags; their setters notify this name. The setter
			// discards any value.
			get { return IsActiveSelection_CompilationList | IsActiveSelection_AlbumList; }
			private set { /* Readonly*/ }
		}
		//IsActiveSelection_CompilationList
		public virtual bool IsActiveSelection_CompilationList
		{
			get
			{
				return isActiveSelection_CompilationList;

			}
			set
			{
				SetAndNotify(ref isActiveSelection_CompilationList, value, "IsActiveSelection_CompilationList", "IsAlbumOrCompilationSelectedAndActive");

			}
		}

		//IsActiveSelection_AlbumList
		public virtual bool IsActiveSelection_AlbumList
		{
			get
			{
				return isActiveSelection_AlbumList;
			}
			set
			{
				SetAndNotify(ref isActiveSelection_AlbumList, value, "IsActiveSelection_AlbumList", "IsAlbumOrCompilationSelectedAndActive");
			}
		}
		public virtual bool IsDropdownMenuButton_Visible
		{
			get
			{
				// Always hidden when TormeraInfo.Instance.IsStashPC is set; the stored value is
				// still kept.
				if (TormeraInfo.Instance.IsStashPC)
					return false;
				else
					return isDropdownMenuButton_Visible;
			}
			set { SetAndNotify(ref isDropdownMenuButton_Visible, value); }
		}

		public bool IsLastSearchAndArtistSearch { get; set; }

		#endregion

		public SearchTabType PreviousSelectedTab { get; set; }
		#region v_tabs


		//global switch
		public SearchTabType SelectedTab
		{
			get { return selectedTab; }
			set
			{
				// Recorded before the change check, so assigning the current tab again makes
				// PreviousSelectedTab equal to SelectedTab, which SwitchTab then treats as
				// switching from the tab to itself.
				PreviousSelectedTab = selectedTab;

				if (SetAndNotify(ref selectedTab, value))
				{
					Notify("IsSearchTabSelected");
					Notify("IsTopArtistsTabSelected");
					Notify("IsOwnArtistsTabSelected");
					Notify("IsChartsTabSelected");
					Notify("IsArtistAlbumsListVisible");
					Notify("IsAlbumToolbarVisible");
					Notify("IsChartToolbarVisible");
					Notify("IsResultsListHeaderMultipleHeadersLeftColumnVisible");
					Notify("ArtistList_MenuItem_SearchThisArtist");
					// Same rule as in the IsSearching setter; both places must keep it, since
					// either value can change independently.
					searchProposalsUserControlDataModel.IsSearchTextEditingEnabled = IsSearchTabSelected && !IsSearching;
				}
			}
		}



		#region v_Tab_NewSearch
		//tab1 - search tab
		public virtual bool IsSearchTabSelected
		{
			get { return SelectedTab == SearchTabType.Search; }
			// Each Is...TabSelected setter ignores the passed value and always selects its own
			// tab; assigning false does not deselect.
			set { SelectedTab = SearchTabType.Search; }
		}
		#endregion

		#region v_albumlist

		//album list
		public SearchAlbumData CurrentSelectedAndFocusedAlbum { get; set; }

		public SearchAlbumData CurrentSelectedAndFocusedCompilation { get; set; }

		#endregion


		#region v_wish

		//wish list
		#region v_artistBrowswerAutoMaticWishing
		public bool ShowArtistBrowserWishableItemsControl
		{
			get { return showArtistBrowserWishableItemsControl; }
			set
			{
				SetAndNotify(ref showArtistBrowserWishableItemsControl, value);
			}
		}
		#endregion

		#region v_WishControl
		private List<IWishableItem> currentSelectedWishableItems = new List<IWishableItem>();

		//evt debug only
		public void updateWishButtonCaption()
		{
			// Raises a change for the wish-list selection without replacing the list, for when
			// items inside it changed.
			Notify("CurrentSelectedWishableItems");
		}
		public List<IWishableItem> CurrentSelectedWishableItems
		{
			get { return currentSelectedWishableItems; }
			// A null assignment is ignored, so currentSelectedWishableItems is never null and the
			// count-based getters below can index it directly.
			private set
			{
				if (value != null)
					if (SetAndNotify(ref currentSelectedWishableItems, value))
					{
						Notify("CurrentSelectedWishable_NotEmpty");
						Notify("CurrentSelectedWishable_Artist");
						Notify("CurrentSelectedWishable_Album");
						Notify("CurrentSelectedWishable_IsMultipleAlbums");
						Notify("CurrentSelectedWishable_Track");
						Notify("CurrentSelectedWishable_IsMultipleTracks");
						Notify("CurrentSelectedWishable_IsMultipleTracks");
						Notify("IsWish_UnWishBtn_Enabled");
					}
			}
		}

		/// <summary>
		/// The wishable-items control flag is set before the items, so views reacting to the item
		/// notifications already see the new flag.
		/// </summary>
		public void setCurrentSelectedWishableItems(List<IWishableItem> wishableItems, bool showABWishableItemsControl)
		{
			ShowArtistBrowserWishableItemsControl = showABWishableItemsControl;
			CurrentSelectedWishableItems = wishableItems;
		}

		/// <summary>
		/// A null item becomes an empty list, which disables the wish button through
		/// CurrentSelectedWishable_NotEmpty.
		/// </summary>
		public void setCurrentSelectedWishableItem(IWishableItem wishableItem, bool showABWishableItemsControl)
		{
			List<IWishableItem> list = new List<IWishableItem>();
			if (wishableItem != null)
				list.Add(wishableItem);

			setCurrentSelectedWishableItems(list, showABWishableItemsControl);
		}
		//wish part to win
		public bool IsWish_UnWishBtn_Enabled
		{
			// A single SearchAlbumData whose IsWishable is false disables the button; every other
			// non-empty selection enables it, and an empty one disables it.
			get
			{
				if (currentSelectedWishableItems.Count == 1 && currentSelectedWishableItems[0] is SearchAlbumData)
				{
					if ((currentSelectedWishableItems[0] as SearchAlbumData).IsWishable == false)
						return false;
				}

				return CurrentSelectedWishable_NotEmpty;
			}
		}


		public bool CurrentSelectedWishable_NotEmpty
		{
			get { return currentSelectedWishableItems.Count > 0; }
		}
		/// <summary>
		/// Returns a name only when exactly one item is selected and its wish item is an
		/// ArtistWish; otherwise null. The album and track getters below follow the same rule for
		/// their wish types.
		/// </summary>
		public string CurrentSelectedWishable_Artist
		{
			get
			{
				if (currentSelectedWishableItems.Count == 1)
				{
					BaseWish baseItem = currentSelectedWishableItems[0].getWishItem();
					if (baseItem is ArtistWish)
						return (baseItem as ArtistWish).Artist;
				}

				return null;
			}
		}
		public string CurrentSelectedWishable_Album
		{
			get
			{
				if (currentSelectedWishableItems.Count == 1)
				{
					BaseWish baseItem = currentSelectedWishableItems[0].getWishItem();
					if (baseItem is AlbumWish)
						return (baseItem as AlbumWish).Title;
				}

				return null;
			}
		}

		public bool CurrentSelectedWishable_IsMultipleAlbums
		{
			get
			{
				// Only the first item's wish type is checked, so a mixed selection counts as
				// multiple albums when its first entry is an album.
				return (currentSelectedWishableItems.Count > 1 && currentSelectedWishableItems[0].getWishItem() is AlbumWish);
			}
		}
		public string CurrentSelectedWishable_Track
		{
			get
			{
				if (currentSelectedWishableItems.Count == 1)
				{
					BaseWish baseItem = currentSelectedWishableItems[0].getWishItem();
					if (baseItem is TrackWish)
						return (baseItem as TrackWish).Title;
				}

				return null;
			}
		}

		public bool CurrentSelectedWishable_IsMultipleTracks
		{
			get
			{
				return (currentSelectedWishableItems.Count > 1 && currentSelectedWishableItems[0].getWishItem() is TrackWish);
			}
		}

		#endregion
		#endregion

		#region v_tabData

		#region v_tab2_TopArtists_dataBinding

		//tab2.1 - top artist tab

		public virtual bool IsTopArtistsTabSelected
		{
			get { return SelectedTab == SearchTabType.TopArtists; }
			set { SelectedTab = SearchTabType.TopArtists; }
		}


		public GenreItem CurrentTopArtistsGenre
		{
			get { return currentTopArtistsGenre; }
			set { SetAndNotify(ref currentTopArtistsGenre, value); }
		}

		public List<SearchArtistGUIData> TopArtists
		{
			get { return topArtists; }
			set { SetAndNotify(ref topArtists, value); }
		}
		#endregion

		#region v_tab2_OwnArtists_dataBinding

		//tab2.2 - own artist tab
		public virtual bool IsOwnArtistsTabSelected
		{
			get { return SelectedTab == SearchTabType.OwnArtists; }
			set { SelectedTab = SearchTabType.OwnArtists; }
		}

		List<SearchArtistGUIData> ownArtists = new List<SearchArtistGUIData>();

		public List<SearchArtistGUIData> OwnArtists
		{
			get { return ownArtists; }
			set { SetAndNotify(ref ownArtists, value, "OwnArtists", "IsOwnArtistsList_from_StartView_Visible"); }
		}
		#endregion

		#region v_tab3_Charts_dataBinding

		//tab2.3 - charts
		public virtual bool IsChartsTabSelected
		{
			get { return SelectedTab == SearchTabType.Charts; }
			set { SelectedTab = SearchTabType.Charts; }
		}

		/// <summary>
		/// True only when the charts tab is selected and the taste option is topCharts.
		/// </summary>
		public bool isTabAllowedInMusicRocketStandard()
		{
			if ((IsChartsTabSelected == true) && (this.MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.topCharts))
				return true;
			else
				return false;
		}

		public List<SearchAlbumData> Compilations
		{
			get { return compilations; }
			set
			{
				SetAndNotify(ref compilations, value);
			}
		}

		#endregion

		#endregion

		#region v_tracList
		//trackList
		public virtual ObservableCollection<Object> TracksAndSearchResults
		{
			// A null assignment is ignored, so clearSearchDataModel can clear the collection in
			// place.
			get { return tracksAndSearchResults; }
			set
			{
				if (value != null)
					SetAndNotify(ref tracksAndSearchResults, value);
			}
		}

		/// <summary>
		/// Clears the track collection in place, so views bound to the same instance see it empty.
		/// Albums are replaced by a new empty list only when asked.
		/// </summary>
		public virtual void clearSearchDataModel(bool alsoClearAlbums)
		{
			if (TracksAndSearchResults != null)
				TracksAndSearchResults.Clear();

			if (alsoClearAlbums)
				CurrentAlbums = new List<SearchAlbumData>(); // not sure if this is a bad idea
		}

		public bool IsSearching
		{
			get { return isSearching; }
			set
			{
				if (SetAndNotify(ref isSearching, value))
				{
					searchProposalsUserControlDataModel.IsSearchTextEditingEnabled = IsSearchTabSelected && !IsSearching;
				}
			}
		}
		#endregion

		#region v_albumList
		public bool IsAlbumsViewModeText
		{
			get { return isAlbumsViewModeText; }
			set { SetAndNotify(ref isAlbumsViewModeText, value); }
		}

		public SearchResultFilter Filter { get; private set; }


		public List<SearchAlbumData> CurrentAlbums
		{
			get { return currentAlbums; }
			set
			{
				// Null is ignored, so currentAlbums always holds a list.
				if (value != null)
					SetAndNotify(ref currentAlbums, value);
			}
		}

		// set if user changes GUI selection to a specific album
		public SearchAlbumData CurrentSelectedAlbum
		{
			get { return currentSelectedAlbum; }
			set
			{
				// When the selection changes, the order buttons and the divider are re-notified,
				// because their getters depend on whether the selected album is the "all" album.
				if (SetAndNotify(ref currentSelectedAlbum, value, "CurrentSelectedAlbum",
									"IsOrderBy_Hit_andAZ_Btns_Visible", "IsOrderBy_Hit_andAZ_Btns_Visible"))
				{
					Notify("IsDividerBetween_LessOrMoreAndHitOrAtoZ_Visible");
				}
			}
		}
		/// <summary>
		/// The divider appears only with the order buttons and only while the wish-list browser is
		/// not shown.
		/// </summary>
		public bool IsDividerBetween_LessOrMoreAndHitOrAtoZ_Visible
		{
			get
			{
				if (IsOrderBy_Hit_andAZ_Btns_Visible == true && IsWishlistBrowser == false)
					return true;
				else
					return false;
			}
		}
		public bool IsOrderBy_Hit_andAZ_Btns_Visible
		{
			get
			{
				return (CurrentSelectedAlbum != null && CurrentSelectedAlbum.IsAllAlbum);
			}
		}
		public bool IsVisualArtistBrowserVisible
		{
			get
			{
				return isVisualArtistBrowserVisible;
			}
			set
			{
				// Persists the new visibility to CSearchMusicConfig only when the value actually
				// changed.
				if (SetAndNotify(ref isVisualArtistBrowserVisible, value, "IsVisualArtistBrowserVisible", "IsResultsListHeaderMultipleHeadersLeftColumnVisible"))
				{
					CSearchMusicConfig.Instance.IsSearchVABVisible = value;
				}
			}
		}

		public bool DoNotStartAutoPlay
		{
			get;
			set;
		}

		public bool IsNormalView
		{
			get { return isNormalView; }
			set { SetAndNotify(ref isNormalView, value); }
		}

		public bool IsSearchToolbarLayout2Lines
		{
			get
			{
				return isSearchToolbarLayout2Lines;
			}
			set { SetAndNotify(ref isSearchToolbarLayout2Lines, value); }
		}

		public bool IsBest_or_All
		{
			get { return isBest_or_All; }
			set
			{
				// The auto-play button getter reads this flag, so it is notified too; the new
				// value is saved to config only on change.
				if (SetAndNotify(ref isBest_or_All, value, "IsBest_or_All", "IsAutoPlayBtnVisible"))
				{
					CSearchMusicConfig.Instance.IsBestOnly = isBest_or_All;
				}
			}
		}

		public bool IsHit_or_AZ
		{
			get { return isHit_or_AZ; }
			set
			{
				// Saved to config only when the value changes, like the other persisted options.
				if (SetAndNotify(ref isHit_or_AZ, value))
				{
					CSearchMusicConfig.Instance.IsHitOrder = isHit_or_AZ;
				}
			}
		}

		public bool IsRankedViewAutoplayEnabled
		{
			get { return isRankedViewAutoplayEnabled; }
			set
			{
				if (SetAndNotify(ref isRankedViewAutoplayEnabled, value))
				{
					CSearchMusicConfig.Instance.IsRankedViewAutoplayEnabled = isRankedViewAutoplayEnabled;
				}
			}
		}
		/// <summary>
		/// a safe method for getting the logged AlbumUID (otherwise searches for the same artist but different category are not detected as identical)
		/// </summary>
		public string SafeGetAlbumUID()
		{
			// Returns an album UID only for artist searches with a selected album; every other
			// case, including a null AlbumUID, yields String.Empty, so the result is never null.
			string albumUID = null;
			if ((CurrentSearchProposal is ArtistProposal) && (CurrentSelectedAlbum != null))
				albumUID = CurrentSelectedAlbum.AlbumUID;

			if (albumUID == null)
				albumUID = String.Empty;

			return albumUID;
		}



		#endregion

		#region v_rightPanel_RightSide_wishlist

		#region v_wishList
		public bool IsWishlistBrowser
		{
			get { return isWishlistBrowser; }
			set
			{
				// The header column, divider and auto-play button all read IsWishlistBrowser, so
				// each is re-notified on change.
				if (SetAndNotify(ref isWishlistBrowser, value, "IsWishlistBrowser", "IsAutoPlayBtnVisible"))
				{
					Notify("IsResultsListHeaderMultipleHeadersLeftColumnVisible");
					Notify("IsDividerBetween_LessOrMoreAndHitOrAtoZ_Visible");
				}
			}
		}
		#endregion

		/// <summary>
		/// Visible only in "best" mode and only while the wish-list browser is not shown.
		/// </summary>
		public bool IsAutoPlayBtnVisible
		{
			get
			{
				if (IsBest_or_All == false ||
					IsWishlistBrowser == true)
					return false;
				else
					return true;
			}
		}

		#endregion

		#region searchList

		/// <summary>
		/// True only on the search tab.
		/// </summary>
		public bool ArtistList_MenuItem_SearchThisArtist_Visible
		{
			get
			{
				if (SelectedTab == SearchTabType.Search)
					return true;
				else
					return false;
			}
		}
		#endregion
		#endregion

		#region v_contextMenu

		public bool MenuItemPutOnWishlistVisible
		{
			get { return menuItemPutOnWishlistVisible; }
			set { SetAndNotify(ref menuItemPutOnWishlistVisible, value); }
		}
		public bool MenuItemPutOnWishlistEnabled
		{
			get { return menuItemPutOnWishlistEnabled; }
			set { SetAndNotify(ref menuItemPutOnWishlistEnabled, value); }
		}
		public object MenuItemPutOnWishlistHeader
		{
			get { return menuItemPutOnWishlistHeader; }
			set { SetAndNotify(ref menuItemPutOnWishlistHeader, value); }
		}


		public bool MenuItemSearchForTrackVisible
		{
			get { return menuItemSearchForTrackVisible; }
			set { SetAndNotify(ref menuItemSearchForTrackVisible, value); }
		}
		public bool MenuItemSearchForTrackEnabled
		{
			get { return menuItemSearchForTrackEnabled; }
			set { SetAndNotify(ref menuItemSearchForTrackEnabled, value); }
		}


		public bool MenuItemSearchForThisArtistEnabled
		{
			get { return menuItemSearchForThisArtistEnabled; }
			set { SetAndNotify(ref menuItemSearchForThisArtistEnabled, value); }
		}
		public bool MenuItemSearchForThisArtistVisible
		{
			get { return menuItemSearchForThisArtistVisible; }
			set { SetAndNotify(ref menuItemSearchForThisArtistVisible, value); }
		}



		public bool MenuItemTopSongSimilarSearchEnabled
		{
			get { return menuItemTopSongSimilarSearchEnabled; }
			set { SetAndNotify(ref menuItemTopSongSimilarSearchEnabled, value); }
		}
		public bool MenuItemTopSongSimilarSearchVisible
		{
			get { return menuItemTopSongSimilarSearchVisible; }
			set { SetAndNotify(ref menuItemTopSongSimilarSearchVisible, value); }
		}

		public bool MenuItemSearchSimilarArtistEnabled
		{
			get { return menuItemSearchSimilarArtistEnabled; }
			set { SetAndNotify(ref menuItemSearchSimilarArtistEnabled, value); }
		}
		public bool MenuItemSearchSimilarArtistVisible
		{
			get { return menuItemSearchSimilarArtistVisible; }
			set { SetAndNotify(ref menuItemSearchSimilarArtistVisible, value); }
		}

		#endregion

		#region v_gui_logic_data_binding


		//album toolbar
		public bool IsAlbumToolbarVisible
		{
			// The chart toolbar takes priority and hides this one. In wish mode the empty artist
			// proposal is excluded and artist-track searches qualify; outside wish mode any
			// ArtistProposal, even the empty one, or a CompilationProposal qualifies.
			get
			{
				if (IsChartToolbarVisible == true)
					return false;

				if (IsInWishMode)
				{
					if ((CurrentSearchProposal is ArtistProposal && !ReferenceEquals(CurrentSearchProposal, ArtistProposal.EmptyProposal)) ||
						CurrentSearchProposal is ArtistTrackProposal)
						return true;
					else
						return false;
				}
				else
				{
					if (CurrentSearchProposal is ArtistProposal || CurrentSearchProposal is CompilationProposal)
						return true;
					else
						return false;
				}
			}
		}

		/// <summary>
		/// Backing field for IsInWishMode; its setter re-notifies IsAlbumToolbarVisible because
		/// that getter branches on it.
		/// </summary>
		private bool _isInWishMode;
		public bool IsInWishMode
		{
			get { return _isInWishMode; }
			set
			{
				if (SetAndNotify(ref _isInWishMode, value))
				{
					Notify("IsAlbumToolbarVisible");
				}
			}
		}

		#endregion

		/// <summary>
		/// Virtual default returning ALL; subclasses may map their own media selection.
		/// </summary>
		public virtual EAudioVideo ConvertSelectedMediaTypeTo_RealPluginType()
		{
			return EAudioVideo.ALL;
		}

		public void SetMusicSearchOption_for_RadioStationSearch(Object o)
		{
			// The "as" cast yields null when o is not an RTStreamItem; the taste option is then
			// set to radioStation and the new proposal stored as the similar proposal.
			var rp = new RadioStationProposal(o as RTStreamItem);
			MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption = (eMusicTasteOption.radioStation);
			MusicTasteOptionAndRecentnessOptionDM.SimilarProposalItem = rp;
		}


		#region v_tab3_Search_resultList

		public static string DefaulSearchBtnText_for_Search_ChartsTab;
		private string searchBtnText_for_Search_ChartsTab;
		public virtual string SearchBtnText_for_Search_ChartsTab
		{
			get { return searchBtnText_for_Search_ChartsTab; }
			set
			{
				SetAndNotify(ref searchBtnText_for_Search_ChartsTab, value);
			}
		}

		private bool showResultList = true;
		public bool ShowResultList
		{
			get { return showResultList; }
			set
			{
				SetAndNotify(ref showResultList, value, "ShowResultList", "IsResultsListHeaderMultipleHeadersLeftColumnVisible");
			}
		}

		/// <summary>
		/// One stored result per tab, written by updateLastSearchResultForTab and SwitchTab; a tab
		/// without an entry counts as empty.
		/// </summary>
		private Dictionary<SearchTabType, LastSearchResult> lastResultForEachTab = new Dictionary<SearchTabType, LastSearchResult>();

		/// <summary>
		/// TryGetValue leaves result null when the tab has no entry, so this returns null instead
		/// of throwing.
		/// </summary>
		public LastSearchResult getLastResultForTab(SearchTabType tabType)
		{
			LastSearchResult result = null;
			lastResultForEachTab.TryGetValue(tabType, out result);
			return result;
		}
		/// <summary>
		/// Call after SelectedTab has been assigned, since it compares SelectedTab with
		/// PreviousSelectedTab. Returns true only when the target tab has its own stored result and
		/// the previous result cannot be shown there, meaning the caller should load the target's
		/// results. Example: leaving Search with an artist result for an empty TopArtists tab gives
		/// isEmpty true and compatible true, so the list stays shown, the previous result is copied
		/// to TopArtists, its list selection is flagged for clearing and false is returned.
		/// </summary>
		public bool SwitchTab()
		{
			// Reset on every switch so a clear request from an earlier switch does not carry over.
			clearSelectionForOwnArtistList = false;
			clearSelectionForTopArtistList = false;

			bool isEmpty = IsTabEmpty(SelectedTab);

			bool isPrevCompatible = IsPrevTabCompatibleWithCurrentTab();

			// The charts tab always shows its list; other tabs hide it only when they are empty
			// and cannot reuse the previous tab's result.
			if (SelectedTab == SearchTabType.Charts)
				ShowResultList = true;
			else
			{
				if (isEmpty)
					ShowResultList = isPrevCompatible;
				else
					ShowResultList = true;
			}

			if (isPrevCompatible == true)
			{
				// Stores an entry for an empty target so the check below finds both entries and
				// the copy can happen.
				if (isEmpty)
					updateLastSearchResultForTab(SelectedTab);

				LastSearchResult prevTabLastSearchResult = getLastResultForTab(PreviousSelectedTab);
				LastSearchResult newTabLastSearchResult = getLastResultForTab(SelectedTab);

				// The target then takes over the previous tab's result object, so both tabs
				// describe the same results.
				if ((newTabLastSearchResult != null) && (prevTabLastSearchResult != null))
				{
					newTabLastSearchResult = prevTabLastSearchResult;
					lastResultForEachTab[SelectedTab] = newTabLastSearchResult;

					if (SelectedTab == SearchTabType.OwnArtists)
						clearSelectionForOwnArtistList = true;
					else if (SelectedTab == SearchTabType.TopArtists)
						clearSelectionForTopArtistList = true;
				}
			}


			// Non-empty and incompatible is the only case that needs a reload; every other
			// combination returns false.
			if (!isEmpty && !isPrevCompatible)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Set by SwitchTab when the target tab took over another tab's result; read only through
		/// the two methods below, which also require that tab to be selected.
		/// </summary>
		private bool clearSelectionForTopArtistList = false;
		private bool clearSelectionForOwnArtistList = false;
		public bool ClearSelectionFor_ownArtistsListBox()
		{
			return (SelectedTab == SearchTabType.OwnArtists && clearSelectionForOwnArtistList);
		}
		public bool ClearSelectionFor_topArtistsListBox()
		{
			return (SelectedTab == SearchTabType.TopArtists && clearSelectionForTopArtistList);
		}


		// used to decide if target tab is empty ==> clear
		public bool IsTabEmpty(SearchTabType tabType)
		{
			// Empty means no stored result, whether the tab has never been searched or never
			// received a copied result.
			if (getLastResultForTab(tabType) == null)
				return true;
			else
				return false;
		}
		// used to decide if thethe last tab and the target tab where the prevoius searchresult was found is suffient to keep the album, so no new Tab results needs to be loaded
		public bool IsPrevTabCompatibleWithCurrentTab()
		{
			// Compatible when the selected tab's mask in TabsCompabilityList shares a bit with the
			// previous result type, or when an artist result is carried into the top or own
			// artists tab. No previous result means not compatible.
			LastSearchResult prevTabLastSearchResult = getLastResultForTab(PreviousSelectedTab);
			if (prevTabLastSearchResult != null)
			{
				if ((LastSearchResult.TabsCompabilityList[SelectedTab] & prevTabLastSearchResult.resultType) != 0)
					return true;
				else if ((SelectedTab == SearchTabType.TopArtists) || (SelectedTab == SearchTabType.OwnArtists))
				{
					if (prevTabLastSearchResult.resultType == eResultType.artist)
						return true;
				}
			}
			return false;
		}

		//tabType specifies which tab the result belongs to
		public void updateLastSearchResultForTab(SearchTabType tabType)
		{
			// Starts as artist, so a charts tab with similarTo or genre taste and a
			// non-compilation proposal, or a tab type not handled below, is stored as an artist
			// result.
			eResultType newResultType = eResultType.artist;
			//Search OR Top OR Own
			if ((tabType == SearchTabType.Search) || (tabType == SearchTabType.TopArtists) || (tabType == SearchTabType.OwnArtists))
			{
				List<SearchAlbumData> tmpAlbums = CurrentAlbums;
				//search

				if (CurrentSearchProposal.SearchProposalType == ProposalType.Artist)
					newResultType = eResultType.artist;
				else if (CurrentSearchProposal.SearchProposalType == ProposalType.ArtistTrack)
					newResultType = eResultType.track_of_one_artist;
				else if (CurrentSearchProposal.SearchProposalType == ProposalType.Track)
					newResultType = eResultType.track_of_many_artists;
				else if (CurrentSearchProposal.SearchProposalType == ProposalType.RadioStation)
					newResultType = eResultType.radio_history;
				else if (CurrentSearchProposal.SearchProposalType == ProposalType.Compilation)
					newResultType = eResultType.compilation;
			}
			else if (tabType == SearchTabType.Charts)
			{
				// On the charts tab the type comes from the taste option; a compilation proposal
				// marked with the special similarTo or genre item type counts as best matching
				// tracks, any other compilation as a plain compilation.
				List<SearchAlbumData> tmpCompilations = Compilations;
				//charts
				if (MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.topCharts)
				{
					newResultType = eResultType.charts;
				}
				else if (MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.radioStation)
				{
					newResultType = eResultType.radio_history;
				}
				else if (MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.similarTo)
				{
					if (CurrentSearchProposal is CompilationProposal)
					{
						if ((CurrentSearchProposal as CompilationProposal).SpecialItemType == CompilationProposal.eSpecialItemType.special_similarTo)
						{
							newResultType = eResultType.best_matching_tracks;
						}
						else
							newResultType = eResultType.compilation;
					}
				}
				else if (MusicTasteOptionAndRecentnessOptionDM.MusicTasteOption == eMusicTasteOption.genre)
				{
					if (CurrentSearchProposal is CompilationProposal)
					{
						if ((CurrentSearchProposal as CompilationProposal).SpecialItemType == CompilationProposal.eSpecialItemType.special_genre)
						{
							newResultType = eResultType.best_matching_tracks;
						}
						else
							newResultType = eResultType.compilation;
					}
				}
			}

			// The new entry replaces any earlier entry for this tab and keeps the current proposal
			// with its type.
			LastSearchResult tabLastSearchResult = new LastSearchResult(newResultType, CurrentSearchProposal);

			lastResultForEachTab[tabType] = tabLastSearchResult;

		}

		//a helper method in order to fasten up the gui regarding the own tabs first start appereance (jittering)
		public int MaxNrItems_OwnArtists_List;
		/// <summary>
		/// Adjusts destination so that, once the caller appends its More button, it holds
		/// maxElements entries; returns true when the caller should append the button. Example with
		/// maxElements 5: with 8 entries it removes indices 7 to 4 and keeps 4; with 2 entries and
		/// 10 sources it drops the last entry, then adds source[1] to source[3], giving 4. A count
		/// equal to maxElements returns false.
		/// </summary>
		bool rebuildSimpleViewLists(int maxElements, ObservableCollection<SearchArtistGUIData> destination, List<SearchArtistGUIData> source)
		{

			// A null or empty source leaves destination unchanged and no button is added.
			if ((source == null) || (source.Count == 0))
				return false;

			int destination_count = destination.Count;
			if (destination_count > maxElements)
			{
				// iterate backwards, so we wont safe getting ONLY an exception
				for (int i = destination_count - 1; i >= maxElements - 1; i--)
				{
					// With maxElements 0 the loop would reach index -1, so it stops there after
					// removing every entry.
					if (i < 0) break; // just to make sure..

					destination.RemoveAt(i);
				}


				return true;
			}
			else if (destination_count < maxElements)
			{
				if (destination_count > 0)
					destination.RemoveAt(destination_count - 1); // remove lastitem, its a btn, which would otherwise be doubled but halflenghted when wexpand the list


				// Recounted after the removal so the copy resumes at the first source index not
				// yet shown.
				destination_count = destination.Count;
				// Copies at most maxElements - destination_count - 1 items, leaving one slot for
				// the More button, and stops early when the source runs out.
				for (int i = destination_count, j = 0; i < source.Count && j < maxElements - destination_count - 1; i++, j++)
				{
					destination.Add(source[i]);
				}

				return true;
			}

			return false;
		}

		private ObservableCollection<SearchArtistGUIData> ownArtists_SimpleView = new ObservableCollection<SearchArtistGUIData>();

		public bool IsOwnArtistsList_from_StartView_Visible
		{
			get { return isOwnArtistsList_from_StartView_Visible; }
			set { SetAndNotify(ref isOwnArtistsList_from_StartView_Visible, value); }
		}
		public ObservableCollection<SearchArtistGUIData> OwnArtists_SimpleView
		{
			get { return ownArtists_SimpleView; }
			set { SetAndNotify(ref ownArtists_SimpleView, value, "OwnArtists_SimpleView", "IsOwnArtistsList_from_StartView_Visible"); }
		}
		private ObservableCollection<SearchArtistGUIData> topCharts_SimpleView = new ObservableCollection<SearchArtistGUIData>();

		public int MaxNrItems_TopChart_List;
		public List<SearchArtistGUIData> TopCharts = new List<SearchArtistGUIData>();

		public ObservableCollection<SearchArtistGUIData> TopCharts_SimpleView
		{
			get { return topCharts_SimpleView; }
			set
			{
				SetAndNotify(ref topCharts_SimpleView, value);
			}
		}
		private bool isOwnArtistsList_from_StartView_Visible = true;

		private ObservableCollection<SearchArtistGUIData> topArtists_SimpleView = new ObservableCollection<SearchArtistGUIData>();

		public ObservableCollection<SearchArtistGUIData> TopArtists_SimpleView
		{
			get { return topArtists_SimpleView; }
			set
			{
				SetAndNotify(ref topArtists_SimpleView, value);
			}
		}
		public int MaxNrItems_TopArtists_List;
		public SearchArtistGUIData_MoreButton TopCharts_MoreBtn;
		public SearchArtistGUIData_MoreButton TopArtists_MoreBtn;
		public SearchArtistGUIData_MoreButton OwnArtists_MoreBtn;
		public void rebuildTopArtists_SimpleView()
		{


			// The More button is appended only when the list was rebuilt; if the count already
			// matched the maximum, nothing is added.
			if (rebuildSimpleViewLists(MaxNrItems_TopArtists_List, TopArtists_SimpleView, topArtists))
				TopArtists_SimpleView.Add(TopArtists_MoreBtn);
		}
		public void rebuildOwnArtists_SimpleView()
		{
			if (rebuildSimpleViewLists(MaxNrItems_OwnArtists_List, OwnArtists_SimpleView, ownArtists))
				OwnArtists_SimpleView.Add(OwnArtists_MoreBtn);
		}

		public void rebuildTopCharts_SimpleView()
		{
			if (rebuildSimpleViewLists(MaxNrItems_TopChart_List, TopCharts_SimpleView, TopCharts))
				TopCharts_SimpleView.Add(TopCharts_MoreBtn);
		}

		public void UpdateCompilations_for_SimpleView(CompilationResultSet resultList)
		{
			// Both lists are cleared even for a null result set, so a failed load shows an empty
			// chart list.
			TopCharts.Clear();
			TopCharts_SimpleView.Clear();
			if (resultList != null)
			{
				// Each compilation is wrapped first in SearchAlbumData and then in a top-charts
				// GUI item.
				foreach (Compilation o in resultList.data)
				{
					SearchAlbumData album = new SearchAlbumData(o);
					TopCharts.Add(new SearchArtistGUIData_TopCharts(album));
				}

			}

			// The simple view was just cleared, so the rebuild adds up to MaxNrItems_TopChart_List
			// - 1 charts plus the More button.
			rebuildTopCharts_SimpleView();
		}
		/// <summary>
		/// Fills the full list and the simple view with every artist, then trims the simple view to
		/// its maximum and adds the More button.
		/// </summary>
		public void UpdateOwnArtists_for_SimpleView(List<SearchArtistGUIData> tmpOwnArtists)
		{
			OwnArtists.Clear();
			OwnArtists.AddRange(tmpOwnArtists);
			OwnArtists_SimpleView.Clear();
			foreach (SearchArtistGUIData t in tmpOwnArtists)
				OwnArtists_SimpleView.Add(t);

			// The start-view list is shown only with at least 4 own artists; the count is taken
			// before the rebuild trims the list.
			if (OwnArtists_SimpleView.Count >= 4)
			{
				IsOwnArtistsList_from_StartView_Visible = true;
			}
			else
			{
				IsOwnArtistsList_from_StartView_Visible = false;
			}

			rebuildOwnArtists_SimpleView();
		}


		#endregion
	}
	#endregion

}
