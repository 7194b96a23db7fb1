/*
 * Passes wishlist add, remove and upload requests to an optional events handler set through
 * setWishesEventsHandler. While no handler is set, each call does nothing.
 */
using System.Collections.Generic;

namespace Wishlist
{
    public class WishlistBusinessLogicBase : WishlistBusinessLogicInterface
    {
        protected IWishesEventsHandler wishesEventsHandler;

        public void setWishesEventsHandler(IWishesEventsHandler handler)
        {
            wishesEventsHandler = handler;
        }

        /// <summary>
        /// These members are explicit interface implementations, so callers can reach them only
        /// through a WishlistBusinessLogicInterface reference.
        /// </summary>
        void WishlistBusinessLogicInterface.addWishesToCurrentWishlist(IEnumerable<BaseWish> wishes, bool notAllowedInRocketMusicStandard)
        {
            if (wishesEventsHandler != null) wishesEventsHandler.addWishesToTheCurrentWishlist(wishes, notAllowedInRocketMusicStandard);
        }

        void WishlistBusinessLogicInterface.removeWishesFromCurrentWishlist(IEnumerable<BaseWish> wishes)
        {
            if (wishesEventsHandler != null) wishesEventsHandler.removeWishesFromTheCurrentWishlist(wishes);
        }

        void WishlistBusinessLogicInterface.uploadWishesAsWishlistToCommunity(IEnumerable<BaseWish> wishes)
        {
            if (wishesEventsHandler != null) wishesEventsHandler.uploadWishesAsWishlistToCommunity(wishes);
        }
    }
}
