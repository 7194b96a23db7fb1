/*
 * Handler for wish collections: add them to or remove them from the current wishlist, or upload
 * them as a community wishlist.
 */
using System.Collections.Generic;

namespace Wishlist
{
    public interface IWishesEventsHandler
    {
        void addWishesToTheCurrentWishlist(IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard);

        void removeWishesFromTheCurrentWishlist(IEnumerable<BaseWish> wishes);

        void uploadWishesAsWishlistToCommunity(IEnumerable<BaseWish> wishes);
    }
}
