using System.Collections.Generic;

namespace Wishlist
{
    /// <summary>
    /// What the other tabs use to change the current wishlist.
    /// </summary>
    public interface WishlistBusinessLogicInterface
    {
        void addWishesToCurrentWishlist(IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard);

        void removeWishesFromCurrentWishlist(IEnumerable<BaseWish> wishes);

        void uploadWishesAsWishlistToCommunity(IEnumerable<BaseWish> wishes);
    }
}
