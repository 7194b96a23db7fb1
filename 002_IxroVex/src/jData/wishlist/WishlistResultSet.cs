using System.Collections.Generic;

namespace jData.wishlist
{
    /// <summary>
    /// The user's wishlists.
    /// </summary>
    public class WishlistResultSet
    {
        public int revision;
        public List<Wishlist> data;
    }
}
