using System;
using System.Collections.Generic;
using SolneTor;
using GlobalPlayer;
using jData;

using jData.broadcast.radio;

using AutoRip;
using IxroVex.AutoRipContext;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Base class for RTListViews
    /// this Class should reflect some of the ListItem properties of DP
    /// </summary>
    public class RTListItem : PlayableItem
    {
        /// <summary>
        /// Default item with no navigation target and no source class name, but still draggable.
        /// </summary>
        public RTListItem()
        {
            NavigationUrl = null;
            IsDragSource = true;
            JDataClassName = null;
        }

        /// <summary>
        /// A null list item leaves every ID at zero and every reference empty; IsDragSource then
        /// stays false.
        /// </summary>
        public RTListItem(ListItem lstItem)
        {
            if (lstItem != null)
            {
                ItemID = lstItem.itemID;
                GroupID = lstItem.groupID;
                NavigationUrl = lstItem.navigationURL;
                IsDragSource = lstItem.isDragSource;
                DropTargetForTypes = lstItem.dropTargetForTypes;
                // Runtime type of the source item, so subclasses of ListItem are recorded by their
                // own full name.
                JDataClassName = lstItem.GetType().FullName;
            }
        }

        public string ResourceName { get; set; }
        //the viewpath for a sublist
        //this is needed for 'Back' navigation on the browselist
        public string ViewPath { get; set; }

        /// <summary>
        /// The base item has no name of its own; the setter ignores the value so subclasses decide
        /// whether a name is stored.
        /// </summary>
        public virtual string Name
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// True if a navigation panel should be added if ListItemData is casted to RTListViewItem
        /// </summary>
        public virtual bool IsNavigable
        {
            get { return true; }
        }

        /// <summary>
        /// true if shoud be shown
        /// </summary>
        public virtual bool IsVisible
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// item is in wishlist
        /// </summary>
        public virtual bool IsWishHunting
        {
            get { return false; }
            set { }
        }

        public virtual bool IsDownloading
        {
            get { return false; }
            set { }
        }

        #region DP ListItem Properties

        public List<string> DropTargetForTypes { get; set; }

        /// indicates if an item or data for an item can be dragged/dragged from list -> save to autorecording list
        public bool IsDragSource { get; set; }

        /// unique ID of a visible item
        public int ItemID { get; set; }

        /// unique ID for the group. Items are in the same group when they have the same groupID
        public int GroupID { get; set; }

        /// Navigation URL to a new panel (eg for navigation to subgenres)
        public string NavigationUrl { get; set; }

        /// <summary>
        /// The base item has no display data; callers must expect null unless a subclass supplies
        /// it.
        /// </summary>
        public override ItemDisplayData getDisplayItem()
        {
            return null;
        }

        public string JDataClassName { get; set;}
        #endregion

        #region Printout
        /// <summary>
        /// Declared with "virtual" rather than "override", so this hides object.ToString and is
        /// only called through an RTListItem reference.
        /// </summary>
        public virtual string ToString()
        {
            return "ItemID:" + ItemID.ToString();
        }
        #endregion
    }
}
