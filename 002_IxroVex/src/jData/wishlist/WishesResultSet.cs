using System.Collections.Generic;

namespace jData.wishlist
{
    /// <summary>
    /// The wishes of a wishlist.
    /// </summary>
    public class WishesResultSet
    {
        public int revision;
        public List<ListItem> groups;
        public List<ListItem> data;
    }
}
