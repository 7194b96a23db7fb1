using System.Collections.Generic;

namespace jData.wishlist
{
    /// <summary>
    /// A wishlist.
    /// </summary>
    public class Wishlist : ListItem
    {
        public string wishlistUID;
        public string name;
        public int numWishes;
        /// <summary>The clients fulfilling the wishlist, each with its state.</summary>
        public List<ClientForDisplay> fulfillingClients;
    }
}
