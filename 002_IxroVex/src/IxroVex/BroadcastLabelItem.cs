/*
 * Builds clickable label entries (labels, genres, dates and channels) from server list items for
 * broadcast navigation. tryCreateBroadcastLabelItem is the only way in. The private constructor
 * copies the id and navigation data common to every list item, then the factory fills text, logo,
 * size and pin state according to the concrete item type. Clicks are forwarded to the callback
 * passed at creation.
 */
using System;
using jData.broadcast;
using IxroVex.Utils;

namespace IxroVex
{
  public class BroadcastLabelItem
  {
    #region constructors

    private Action<BroadcastLabelItem> actionOnClicked;

    private BroadcastLabelItem(jData.ListItem listItem, Action<BroadcastLabelItem> clicked)
    {
      actionOnClicked = clicked;

      this.ItemID = listItem.itemID;

      // Navigable exactly when the server supplied a non-empty URL.
      this.IsNavigable = !string.IsNullOrEmpty(listItem.navigationURL);
      this.NavigationURL = listItem.navigationURL;

      this.Is_Pinnable = this.Is_Pinned = false;
      this.ShowAsButtonInTileModes = false;
      this.Logo = null;
      this.LogoHeight = 0;
      this.LogoWidth = 0;
    }

    /// <summary>
    /// Returns null for anything that is not a ListItem and for a Label whose navigation target
    /// type fails validation; a ListItem of any other type yields an item with no Text or Logo.
    /// </summary>
    public static BroadcastLabelItem tryCreateBroadcastLabelItem(object obj, Action<BroadcastLabelItem> clicked)
    {
      BroadcastLabelItem item = null;
      jData.ListItem li = obj as jData.ListItem;

      if (null != li)
      {
        item = new BroadcastLabelItem(li, clicked);

        if (li is jData.broadcast.Label)
        {
          jData.broadcast.Label l = li as jData.broadcast.Label;
          if (jData.ValidateJsonHelper.IsNavigationTargetTypeValid(l.navigationTargetType))
          {
            item.Text = formatTextWithCount(l.text, l.count);
            item.Logo = new CachedServerImage(l.logo);
            item.LogoHeight = l.h >= 0 ? l.h : 0;   // trigger default height
            item.LogoWidth = l.w >= 0 ? l.w : 0;    // trigger default width
            item.ShowAsButtonInTileModes = (!string.IsNullOrEmpty(l.customStyle));
            // isPinned is nullable: null means neither pinnable nor pinned, 1 means pinnable and
            // pinned, and any other value means pinnable but unpinned.
            item.Is_Pinnable = (null != l.isPinned);
            item.Is_Pinned = (1 == ((null == l.isPinned) ? 0 : l.isPinned));
          }
          else
          {
            item = null;
          }
        }
        else if (li is jData.broadcast.tv.Genre)
        {
          jData.broadcast.tv.Genre l = li as jData.broadcast.tv.Genre;
          item.Text = formatTextWithCount(l.text, l.count);
          item.Logo = new CachedServerImage(l.logo);
          item.LogoHeight = l.h >= 0 ? l.h : 0;   // trigger default height
          item.LogoWidth = l.w >= 0 ? l.w : 0;    // trigger default width
        }
        else if (li is jData.broadcast.tv.Date)
        {
          // Dates carry only text, with no logo or size.
          jData.broadcast.tv.Date l = li as jData.broadcast.tv.Date;
          item.Text = formatTextWithCount(l.text, l.count);
        }
        else if (li is jData.broadcast.tv.Channel)
        {
          jData.broadcast.tv.Channel l = li as jData.broadcast.tv.Channel;
          item.Text = formatTextWithCount(l.text, l.count);
          item.Logo = new CachedServerImage(l.logo);
          item.LogoHeight = l.h >= 0 ? l.h : 0;   // trigger default height
          item.LogoWidth = l.w >= 0 ? l.w : 0;    // trigger default width
        }
      }

      return item;
    }

    #endregion

    #region properties

    public int ItemID { get; private set; }
    public string Text { get; private set; }
    public SolneTor.CachedImageBase Logo { get; private set; }
    public double LogoHeight { get; private set; }
    public double LogoWidth { get; private set; }
    public bool IsNavigable { get; private set; }
    public string NavigationURL { get; private set; }
    public bool ShowAsButtonInTileModes { get; private set; }
    public bool Is_Pinnable { get; private set; }
    public bool Is_Pinned { get; private set; }

    #endregion

    #region public methods

    /// <summary>
    /// Appends a positive count in parentheses, e.g. "News" with 12 gives "News (12)"; a zero or
    /// negative count leaves the text as is.
    /// </summary>
    private static string formatTextWithCount(string text, int count)
    {
      if (count <= 0)
        return text;

      return string.Format("{0} ({1})", text, count);
    }

    public void OnClicked()
    {
      // Without a callback the click is ignored.
      if (null != actionOnClicked)
      {
        actionOnClicked.Invoke(this);
      }
    }

    #endregion
  }
}
