using System.Collections.Generic;

namespace jData.broadcast
{
    /// <summary>
    /// A browsable list with an optional left-side filter list.
    /// </summary>
    public class BrowseListView : ListView
    {
        public List<ListItem> data;
        public List<ListItem> leftSideItems;
        public string leftSideMode;
        public List<int> leftSideSelectedItems;
        public string query;
    }
}
