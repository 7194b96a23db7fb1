/*
 * Decides which list commands and menu entries are enabled or visible for the current selection in
 * a stream list. Build must run first: it stores the clicked item, the current favorites list name
 * and a copy of the selected items, and counts the selected server items and how many of them are
 * downloading. The checks then read those cached counts or query the stored copy again, and the
 * pin checks also read view flags from the data model. Most checks are virtual and can be
 * overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.BaseServices.DebugUtils;

namespace IxroVex.AutoRipContext
{
    public class ItemListOperationHelper
  {
	  protected object hitItem;
	  protected RTDataModel _dtModel;
	  protected int selectedServerItemDownloadingCount;
	  protected int selectedServerItemCount;
	  protected string currentFavList;
	  /// <summary>
	  /// Starts empty, so checks called before Build see no selection.
	  /// </summary>
	  protected List<RTListItem> selectedItemsList = new List<RTListItem>();

      public ItemListOperationHelper(RTDataModel dt)
      {
          _dtModel = dt;
      }

      public void Build(List<RTListItem> selectItems, object hit, string currentFavList)
      {
		  this.currentFavList = currentFavList;

          hitItem = hit;

          if (selectItems != null)
          {
              // A null selection keeps the previous list. Otherwise the items are copied, so later
              // changes to the caller's list do not reach the checks.
              selectedItemsList = new List<RTListItem>(selectItems);
          }

          // Counted once here. IsStopEnable, IsManualRipButtonTextRecording and the checks on
          // selectedServerItemCount use these values, so they reflect item state as of the last
          // Build.
          selectedServerItemDownloadingCount = selectedItemsList.OfType<RTListServerItem>().Count(item => item.IsDownloading);
		  selectedServerItemCount = selectedItemsList.OfType<RTListServerItem>().Count();
	  }
      #region Conditions
	  /// <summary>
	  /// Enabled when any selected server item was downloading at Build; otherwise it falls back to
	  /// any selected social item that is downloading now.
	  /// </summary>
	  public virtual bool IsStopEnable()
	  {
          if (selectedServerItemDownloadingCount <= 0)
          {
              var socItems = selectedItemsList.OfType<RTListSocialItem>();
              return (socItems.Count(item => item.IsDownloading) > 0);
          }
          else
              return true;
	  }
	  public virtual bool IsStartPlayEnable()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(item => !item.IsListening) > 0);
	  }
	  public virtual bool IsStopPlayEnable()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(item => item.IsListening) > 0);
	  }
	  /// <summary>
	  /// Needs exactly one server item with history; two such items hide it.
	  /// </summary>
	  public virtual bool IsHistoryVisible()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(item => item.HasSongHistory) == 1);
	  }
	  
	  public virtual bool IsShowStationAllowed()
	  {
		  if (hitItem != null && hitItem is RTListServerItem) return true;
		  return false; 
	  }
	  public virtual bool IsFacebookOperationEnabled()
	  {
		  return (selectedServerItemCount > 0);
	  }
	  public virtual bool IsAddRemoveFavoriteAllowed()
	  {
		  return (selectedServerItemCount > 0);
	  }
	  public virtual bool IsAddFavoriteEnable()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(item => !item.StreamItem.IsFavorite) > 0);
	  }
	  public virtual bool IsDeleteFavoriteEnable()
      {
          return (selectedItemsList.OfType<RTListServerItem>().Count(item => item.StreamItem.IsFavorite) > 0);
      }
	  /// <summary>
	  /// Checks run in order. Pin is hidden while the left view is shown; after that, only a
	  /// pinnable label item that is not yet pinned qualifies, and a pinbar item never offers Pin.
	  /// </summary>
	  public virtual bool IsMenuPinEnable()
	  {
		  if (_dtModel.RipDataContext.IsLeftViewVisible) return false;
		  if (hitItem == null) return false;

          RTListLabelItem labelItem = hitItem as RTListLabelItem;

		  if (labelItem == null) return false;
		  if (labelItem is RTListPinbarItem) return false;

          if (!labelItem.IsPinnable) return false;

		  return (!labelItem.IsPinned);
	  }
	  public virtual bool IsMenuUnPinEnable()
	  {
          if (_dtModel.RipDataContext.IsLeftViewVisible) return false;

		  if (hitItem == null) return false;

          RTListLabelItem labelItem = hitItem as RTListLabelItem;
          if (labelItem == null) return false;

		  // A pinbar item offers Unpin before the pinnable check runs, so Unpin is shown for it
		  // even when IsPinnable is false.
		  if (labelItem is RTListPinbarItem) return true;

          if (!labelItem.IsPinnable) return false;

          return labelItem.IsPinned;
	  }
	  public virtual bool IsAtLeastOneNonRecordingStreamSelected()
      {
          if (selectedItemsList.OfType<RTListServerItem>().Count(itm => !itm.IsDownloading) > 0)
		  {
			  return true;
		  }
		  return false;
	  }
	  /// <summary>
	  /// False only when at least one server item is recording and none is idle. Example: two
	  /// selected and both recording gives false; one recording and one idle gives true; nothing
	  /// recording gives true. The recording count is the cached one from Build, while the idle
	  /// count is taken now.
	  /// </summary>
	  public virtual bool IsManualRipButtonTextRecording()
      {
          using (new ScopedTraceNET("IsManualRipButtonTextRecording"))
          {
              var itl = selectedItemsList.OfType<RTListServerItem>();
              bool isSomethingRecording = selectedServerItemDownloadingCount != 0;
              bool hasNonRecording = itl.Count(itm => !itm.IsDownloading) > 0;

              if (!isSomethingRecording || hasNonRecording)
                  return true;
              return false;
          }
	  }
	  public virtual bool IsToggleRipButton_Enabled()
	  {
		  return (selectedServerItemCount > 0);
	  }
	  public virtual bool IsCutManualRipEnable()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(
                  item => !item.IsDownloading) > 0);
	  }
	  public virtual bool IsCountinousManualRipEnabled()
	  {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(itm => !itm.IsDownloading) > 0);
	  }
	  public virtual bool IsAddToBlacklistEnabled()
      {
          return (selectedItemsList.OfType<RTListServerItem>().Count(itm => !itm.StreamItem.IsBlackedListed) > 0);
	  }
	  public virtual bool IsRemoveFromBlacklistEnabled()
      {
          return (selectedItemsList.OfType<RTListServerItem>().Count(itm => itm.StreamItem.IsBlackedListed) > 0);
	  }
	  public virtual bool IsMenuCreateRecordginJobEnable()
	  {
		  return (selectedServerItemCount == 1);
	  }
	  public virtual bool IsMenuItemWebSiteEnable()
      {
		  return (selectedItemsList.OfType<RTListServerItem>().Count(itm => !String.IsNullOrEmpty(itm.StreamItem.WebSite)) == 1);
	  }
	  
	  public virtual bool IsMenuItemPinVisible()
	  {
		  return (!_dtModel.RipDataContext.IsSingleStationViewVisible); 
	  }

      public bool IsAddArtistsToWishlistEnabled()
      {
          return (selectedItemsList.OfType<RTListServerItem>().Count(itm => !String.IsNullOrEmpty(itm.ArtistName)) > 0);
      }
      /// <summary>
      /// True when any selected server item has an artist name; the Google, Wikipedia and buy
      /// checks below reuse this result.
      /// </summary>
      public bool IsSearchMusicForArtistEnabled()
      {
          var sstreamItem = selectedItemsList.OfType<RTListServerItem>().FirstOrDefault(itm => !String.IsNullOrEmpty(itm.ArtistName));
          if (sstreamItem != null)
              return true;
          return false;
      }
      public bool IsSearchOnGoogleForArtistEnabled()
      {
          return IsSearchMusicForArtistEnabled();
      }
      public bool IsSearchOnWikipediaForArtistEnabled()
      {
          return IsSearchMusicForArtistEnabled();
      }
      public bool IsBuyMusicForArtistEnabled()
      {
          return IsSearchMusicForArtistEnabled();
      }
 
      #region M A N A G E   F A V O R I T E   L I S T 
      /// <summary>
      /// True when no server item is selected. Otherwise all items must agree on the active-list
      /// status, either all zero or all non-zero, and none may have a non-zero sibling-active,
      /// sibling-other or stream-other status. Example: two items with active statuses 0 and 1 give
      /// false.
      /// </summary>
      public bool Is_Add_Del_To_ActiveList_ToggleBtnVissible()        
      {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();

        if (curRiptunesList.Count() > 0)
        {
            int zero_count = curRiptunesList.Count(item => item.StreamItem.FavStatStreamActiveList == 0);
            int notZeroCount = curRiptunesList.Count(item => item.StreamItem.FavStatStreamActiveList != 0);

            int c_count = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingActiveList != 0);
            int d_count = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingOtherList != 0);
            int f_count = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList != 0);

            if (zero_count == curRiptunesList.Count() || notZeroCount == curRiptunesList.Count() )
            {
                if (c_count == 0 && d_count == 0 && f_count == 0 )
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// With one item, shown only when that item's active-list status is 0. With several items it is
    /// always shown; with none it is hidden.
    /// </summary>
    public bool IsAddFavToActiveList_Menu_Visible()
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        if (curRiptunesList.Count() == 1)
        {
            return curRiptunesList.Count(item => item.StreamItem.FavStatStreamActiveList == 0) > 0;
        }
        else if (curRiptunesList.Count() > 1)
        {
            return true; 
        }
        return false; 
    }
    /// <summary>
    /// For one item, its active-list status must be 1, and the entry is hidden when a current
    /// favorites list is named and the item's other-list status is also 1. Example: active 1, other
    /// 1 and currentFavList set gives false; the same with no list name gives true.
    /// </summary>
    public bool IsDelFavFromActive_Menu_Visible()
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        bool hasFavList = !String.IsNullOrEmpty(currentFavList);

        if (curRiptunesList.Count() == 1)
        {
            bool actMenu = curRiptunesList.Count(item => item.StreamItem.FavStatStreamActiveList == 1) > 0;
            bool curMenu = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList == 1) > 0;

            return actMenu && !(hasFavList && curMenu);
        }
        else if (curRiptunesList.Count() > 1)
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// Needs a named current favorites list and at least one selected server item whose other-list
    /// status is exactly 1.
    /// </summary>
    public bool IsDelFavFromCurrent_Menu_Visible()      
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        bool curMenu = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList == 1) > 0;
         

        return !String.IsNullOrEmpty(currentFavList) && curMenu;
    }
    public bool IsDelFavFromOther_Menu_Visible()        
    {
        return IsDelFavFromCurrent_Menu_Visible(); 
    }

    /// <summary>
    /// Shown when any selected server item has status exactly 1 in the stream other list, sibling
    /// active list or sibling other list; the stream's own active-list status is not checked.
    /// </summary>
    public bool IsDelFavFromAll_Menu_Visible()
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        bool curMenu = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList == 1) > 0;
        bool actMenu = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingActiveList == 1) > 0;
        bool othMenu = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingOtherList == 1) > 0;

        return curMenu || actMenu || othMenu;
    }

    /// <summary>
    /// Returns a text choice of 1 or 2. One item with all four statuses zero gives 1, one item with
    /// any non-zero status gives 2, and zero or several items give 1.
    /// </summary>
    public int Get_FAV_Text()        
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        if (curRiptunesList.Count() == 1)
        {
            int betrayedCount = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList == 0 && item.StreamItem.FavStatSiblingOtherList == 0 && item.StreamItem.FavStatStreamActiveList == 0 && item.StreamItem.FavStatSiblingActiveList == 0);
            if (betrayedCount == 1)
                return 1;
            return 2; 
        }
        return 1; 
    }
    /// <summary>
    /// For one item, returns 1 when its other-list status is 1 or when none of the three checked
    /// statuses is 1, and 2 otherwise. Example: only sibling-active status 1 gives 2. Zero or
    /// several items give 1.
    /// </summary>
    public int Get_UNFAV_Text()        
    {
        var curRiptunesList = selectedItemsList.OfType<RTListServerItem>();
        if (curRiptunesList.Count() == 1)
        {
            bool curMenu = curRiptunesList.Count(item => item.StreamItem.FavStatStreamOtherList == 1) > 0;
            bool actMenu = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingActiveList == 1) > 0;
            bool othMenu = curRiptunesList.Count(item => item.StreamItem.FavStatSiblingOtherList == 1) > 0;

            if (curMenu || (!curMenu && !actMenu && !othMenu))
                return 1;
            return 2; 
        }
        return 1; 
    }
    #endregion
    #endregion

  }
}
