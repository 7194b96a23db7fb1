/*
 * Holds the bindable state of one broadcast entry on top of PlayableItem. The constructor sets
 * neutral defaults, and updateFromListItem then copies identity, favourite, navigation and
 * drag-and-drop data from a server list item. Derived properties such as PodcastIconState and
 * ShowFolgenButton are computed from these on each read. The all-episodes click is routed to the
 * callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalPlayer;
using IxroVex.Utils;
using SolneTor;
using jData;

namespace IxroVex
{
  /// <summary>
  /// ViewModel(DataModel) for ListBoxItems in several Views(that support tiles as well as list views)
  /// It is not especially an platform independent item
  /// </summary>
  public class BroadcastItem : PlayableItem
  {
    public BroadcastItem(Action<BroadcastItem> actionOnAllEpisodesClicked)
    {
      this.actionOnAllEpisodesClicked = actionOnAllEpisodesClicked;

      this.ItemId = 0;
      this.Is_TVProgram = false;
      this.DisplayDate = string.Empty;

      this.TilesLowerBandText_FirstLine_Big = null;
      this.TilesLowerBandText_FirstLine_Small = null;
      this.TilesLowerBandText_SecondLine_Big = null;
      this.TilesLowerBandText_SecondLine_Small = null;

      this.IsDragable = false;
      this.DragTargetType = string.Empty;
      this.BroadcastItemLogo = null;
    }

    public void updateFromListItem(ListItem listItem)
    {
      // A null item leaves every property unchanged.
      if (null == listItem)
        return;

      this.ItemId = listItem.itemID;

      // The server sends the favourite flag as an integer; only 1 counts as favourite.
      this.IsFavorite = 1 == listItem.isFavorite;

      this.AllEpisodesNavigationUri = listItem.navigationURL;

      this.IsDragable = listItem.isDragSource;
      // Stores the runtime type name of the list item, which isDropTargetForType on other items
      // compares against their accepted types.
      this.DragTargetType = listItem.GetType().ToString();

      // An absent or empty list keeps the previous drop targets; these start as null, which makes
      // isDropTargetForType return false.
      if (listItem.dropTargetForTypes != null && listItem.dropTargetForTypes.Count > 0)
      {
        this.dropTargetForTypes = listItem.dropTargetForTypes;
      }
    }

    private List<string> dropTargetForTypes = null;

    public bool Is_TVProgram { get; protected set; }
    public string DisplayDate { get; protected set; }
    public int DurationMins { get; protected set; }

    public string TilesLowerBandText_FirstLine_Big { get; protected set; }
    public string TilesLowerBandText_FirstLine_Small { get; protected set; }
    public string TilesLowerBandText_SecondLine_Big { get; protected set; }
    public string TilesLowerBandText_SecondLine_Small { get; protected set; }
    public int ItemId { get; protected set; }
    public bool IsDragable { get; protected set; }
    public string DragTargetType { get; private set; }
    public bool isDropTargetForType(string type)
    {
      return (dropTargetForTypes != null) && dropTargetForTypes.Contains(type);
    }

    private bool isFavorite = false;
    public virtual bool IsFavorite
    {
      get
      {
        return this.isFavorite;
      }

      set
      {
        // Also notifies PodcastIconState, which is derived from this flag.
        base.SetAndNotify(ref this.isFavorite, value, "IsFavorite", "PodcastIconState");
      }
    }

    private bool isSubscribed = false;
    public bool IsSubscribed
    {
      get
      {
        return this.isSubscribed;
      }

      protected set
      {
        base.SetAndNotify(ref this.isSubscribed, value, "IsSubscribed", "PodcastIconState");
      }
    }

    /// <summary>
    /// Bit-style value: 3 for favourite, 7 for favourite and subscribed, and 0 when not favourite
    /// even if subscribed, plus 16 for video that is not a TV program. Example: a favourite,
    /// subscribed video podcast gives 7 + 16 = 23.
    /// </summary>
    public int PodcastIconState
    {
      get
      {
        int state = 0;

        if (this.IsFavorite)
        {
          state = 3;

          if (this.IsSubscribed)
          {
            state = 7;
          }
        }

        if (this.IsVideo && !this.Is_TVProgram)
        {
          state += 16;
        }

        return state;
      }
    }

    /// <summary>
    /// Uses the same 16 as the video part of PodcastIconState, but without the TV program
    /// exception.
    /// </summary>
    public int VideoIconState
    {
      get
      {
        if (!this.IsVideo)
          return 0;

        return 16;
      }
    }

    public CachedImageBase BroadcastItemLogo { get; protected set; }

    private string allEpisodesNavigationUri = string.Empty;

    public string AllEpisodesNavigationUri
    {
      get
      {
        return this.allEpisodesNavigationUri;
      }

      protected set
      {
        this.SetAndNotify(ref this.allEpisodesNavigationUri, value, "AllEpisodesNavigationUri", "ShowFolgenButton");
      }
    }

    /// <summary>
    /// True only when there is more than one episode and a navigation target for them.
    /// </summary>
    public bool ShowFolgenButton
    {
      get
      {
        return EpisodesCount > 1 && !string.IsNullOrEmpty(AllEpisodesNavigationUri);
      }
    }

    private int episodesCount = 0;

    public int EpisodesCount
    {
      get
      {
        return episodesCount;
      }

      protected set
      {
        this.SetAndNotify(ref episodesCount, value, "EpisodesCountDisplayText");
      }
    }

    public virtual string EpisodesCountDisplayText
    {
      get
      {
        return episodesCount.ToString();
      }
    }

    private Action<BroadcastItem> actionOnAllEpisodesClicked;

    /// <summary>
    /// Passes this item to the callback; without a callback the click does nothing.
    /// </summary>
    public void OnAllEpisodesClicked()
    {
      if (actionOnAllEpisodesClicked != null)
      {
        actionOnAllEpisodesClicked.Invoke(this);
      }
    }
  }
}
