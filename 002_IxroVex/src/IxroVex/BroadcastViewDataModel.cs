/*
 * Holds view-level state for broadcast browsing pages: navigation and pin button states,
 * breadcrumbs, the current list data, search text and the active tiles panel. updateCommonViewData
 * copies parts of each server list response into these bindable properties, and views query
 * isDropTargetForType and isSearchAllowed when the user drags or types. Search text set from a
 * response arms a one-shot flag, so the resulting text change does not start a new search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.RSControls;
using ManagedInterfaces;

namespace IxroVex
{
  public class BroadcastViewDataModel : BindableObject
  {
    public BroadcastViewDataModel()
    {
      this.CurrentBasePath = string.Empty;
    }

    #region properties

    public string CurrentBasePath { get; private set; }

    private bool isBackNavigationAllowed = false;

    public bool IsBackNavigationAllowed
    {
      get { return isBackNavigationAllowed; }
      private set { this.SetAndNotify(ref isBackNavigationAllowed, value, "IsBackNavigationAllowed"); }
    }

    private bool isHomeNavigationAllowed = false;

    public bool IsHomeNavigationAllowed
    {
      get { return isHomeNavigationAllowed; }
      private set { this.SetAndNotify(ref isHomeNavigationAllowed, value, "IsHomeNavigationAllowed"); }
    }

    private bool isPinButtonEnabled = false;
    private int pinnedButtonState = 0;

    public bool IsPinButtonEnabled
    {
      get { return isPinButtonEnabled; }
      private set { this.SetAndNotify(ref isPinButtonEnabled, value, "IsPinButtonEnabled"); }
    }

    public int PinnedButtonState
    {
      get
      {
        return pinnedButtonState;
      }

      private set
      {
        this.SetAndNotify(ref pinnedButtonState, value, "PinnedButtonState");
      }
    }

    /// <summary>
    /// Starts empty and is replaced by each non-episode response, possibly with null, which
    /// isDropTargetForType treats as no accepted types.
    /// </summary>
    private List<string> dropTargetForTypes = new List<string>();

    public bool isDropTargetForType(string type)
    {
      return (dropTargetForTypes != null) && dropTargetForTypes.Contains(type);
    }

    /// <summary>
    /// update part of ViewDataModel that belongs to all Views(Explore, Search(in future),...)
    /// </summary>
    public void updateCommonViewData(jData.broadcast.ListView response)
    {
      // Episode list responses leave the base path, navigation, pin and drop-target state of the
      // previous page untouched.
      if (!(response is jData.broadcast.podcast.EpisodeListView))
      {
        this.CurrentBasePath = response.basePath;
        this.IsBackNavigationAllowed = response.isBackEnabled;
        this.IsHomeNavigationAllowed = !response.isHome;
        this.IsPinButtonEnabled = null != response.isPinned;
        // The pin button shows only when the response carries a pin value; a missing value maps to
        // state 0.
        this.PinnedButtonState = (null == response.isPinned) ? 0 : response.isPinned.Value;
        this.dropTargetForTypes = response.data_dropTargetForTypes;
      }

      if (response is jData.broadcast.BrowseListView)
      {
        // Browse responses carry the query that produced them, and resetSearchTextTo pushes it
        // into the search box.
        this.resetSearchTextTo((response as jData.broadcast.BrowseListView).query);
      }

      if (null != CurrentTilesItemsPanel)
      {
        // Lets the current tiles panel recompute item sizes for the new data.
        CurrentTilesItemsPanel.setDoNOTcomputeSizeOfItems(false, "response from server");
      }
    }

    private bool isItemPinningEnabled = false;

    public bool IsItemPinningEnabled
    {
      get
      {
        return isItemPinningEnabled;
      }

      private set
      {
        this.SetAndNotify(ref isItemPinningEnabled, value, "IsItemPinningEnabled");
      }
    }

    private bool isItemUnpinningEnabled = false;

    public bool IsItemUnpinningEnabled
    {
      get
      {
        return isItemUnpinningEnabled;
      }

      private set
      {
        this.SetAndNotify(ref isItemUnpinningEnabled, value, "IsItemUnpinningEnabled");
      }
    }

    /// <summary>
    /// For a pinnable item exactly one of pin and unpin is enabled, matching its current state; a
    /// null or unpinnable item disables both.
    /// </summary>
    public void updateItemPinningState(BroadcastLabelItem item)
    {
      if (null != item && item.Is_Pinnable)
      {
        this.IsItemPinningEnabled = !item.Is_Pinned;
        this.IsItemUnpinningEnabled = item.Is_Pinned;
      }
      else
      {
        IsItemPinningEnabled = false;
        IsItemUnpinningEnabled = false;
      }
    }

    private List<BreadcrumbItem> breadcrumbs = null;

    public List<BreadcrumbItem> Breadcrumbs
    {
      get
      {
        return breadcrumbs;
      }

      // Notify is raised even when the same list is set again, and the first entry is changed to
      // hide its arrow.
      set
      {
        breadcrumbs = value;

        if(null != breadcrumbs && breadcrumbs.Count > 0)
          breadcrumbs[0].ShowArrowAfterBreadcrumb = false;

        this.Notify("Breadcrumbs");
      }
    }

    public void setBreadcrumbs(List<jData.broadcast.Label> breadcrumbs, Action<BreadcrumbItem> actionOnClicked)
    {
      if (null == breadcrumbs)
      {
        this.Breadcrumbs = null;
        return;
      }

      var items = from label in breadcrumbs
                  select new BreadcrumbItem(label, actionOnClicked);

      // Reversed so the last server label comes first and gets no arrow, e.g. labels A, B, C
      // become C, B, A with C unmarked.
      this.Breadcrumbs = items.Reverse().ToList();
    }

    private List<object> currentListData = new List<object>();

    public List<object> CurrentListData
    {
      get
      {
        return currentListData;
      }

      set
      {
        this.SetAndNotify(ref currentListData, value, "CurrentListData");
      }
    }

    private BelsaTra.RSControls.ListBoxBehaviors.Autoscroll listBoxAutoscrollType = BelsaTra.RSControls.ListBoxBehaviors.Autoscroll.ToEnd;

    public BelsaTra.RSControls.ListBoxBehaviors.Autoscroll ListBoxAutoscrollType
    {
      get
      {
        return listBoxAutoscrollType;
      }

      set
      {
        this.SetAndNotify(ref listBoxAutoscrollType, value, "ListBoxAutoscrollType");
      }
    }

    private string searchText = string.Empty;

    public string SearchText
    {
      get
      {
        return searchText;
      }

      set
      {
        this.SetAndNotify(ref searchText, value, "SearchText");
      }
    }

    /// <summary>
    /// Only applies when the current or the new text is empty; between two non-empty texts the box
    /// keeps the user's text, e.g. "jazz" stays when the server sends "rock". An applied change
    /// sets ignoreSearchTextChange.
    /// </summary>
    public void resetSearchTextTo(string newText)
    {
      if (this.SearchText == newText)
        return;

      // we have to ignore the text when empty
      if (string.IsNullOrEmpty(this.SearchText) || string.IsNullOrEmpty(newText))
      {
        this.ignoreSearchTextChange = true;
        this.SearchText = newText;
      }
    }

    private bool ignoreSearchTextChange = false;

    /// <summary>
    /// Returns false once after resetSearchTextTo applied a text, consuming the flag, so the search
    /// triggered by that text change is skipped.
    /// </summary>
    public bool isSearchAllowed()
    {
      if (ignoreSearchTextChange)
      {
        ignoreSearchTextChange = false;
        return false;
      }

      // here we can restrict search functionality
      return true;
    }

    public BroadcastViewsTilesInfo TilesInfo
    {
      get
      {
        return tilesInfo;
      }
    }

    VirtualWrapPanelWithTilesAndLines currentTilesItemsPanel = null;

    public VirtualWrapPanelWithTilesAndLines CurrentTilesItemsPanel
    {
      get
      {
        return this.currentTilesItemsPanel;
      }

      set
      {
        this.currentTilesItemsPanel = value;

        // Lets derived view models configure the new panel; the base does nothing.
        setUseExtraLargeTileWidthInCurrentPanel();
      }
    }

    protected virtual void setUseExtraLargeTileWidthInCurrentPanel()
    {
    }

    #endregion

    #region private members

    BroadcastViewsTilesInfo tilesInfo = new BroadcastViewsTilesInfo();

    #endregion
  }
}
