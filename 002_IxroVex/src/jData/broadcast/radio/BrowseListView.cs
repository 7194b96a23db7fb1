/*
 * Extends the generic browse list with radio-only data: its own left-side items, whose selections
 * are strings rather than the base class's int ids, plus station counts, server filters and
 * mass-ripping and recording links.
 */
using System.Collections.Generic;

namespace jData.broadcast.radio
{
    /// <summary>
    /// A radio station list.
    /// </summary>
    public class BrowseListView : jData.broadcast.BrowseListView
    {
        public List<ListItem> leftSideOwnItems;
        public List<string> leftSideOwnSelectedItems;
        public string Genre;
        public string activeFavList;
        public string favListName;
        public int allStationsCount;
        public int filteredStationsCount;
        public bool isDeleteFavListEnabled;
        public string massrippingTitle;
        public string massrippingNavigationURL;
        public string recordingStationsNavigationURL;
        public bool suitableForMassripping;
        public List<Filter> filters;
    }
}
