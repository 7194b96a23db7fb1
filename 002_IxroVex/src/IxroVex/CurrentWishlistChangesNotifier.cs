/*
 * Singleton that relays wishlist additions and removals to registered listeners. Callers pass
 * WishItem lists, and each notify method converts them to Wishlist.BaseWish objects and hands the
 * same sequence to every listener while the listener list is locked. A null list or an empty
 * listener list means nothing is converted and no listener is called.
 */
using System.Collections.Generic;
using System.Linq;
using jData.media;

namespace IxroVex
{
    public class CurrentWishlistChangesNotifier
    {
        //--------------------------------------------------------------------------------------
        // singleton

        private static volatile CurrentWishlistChangesNotifier instance = new CurrentWishlistChangesNotifier();
        public static CurrentWishlistChangesNotifier Instance { get { return instance; } private set { instance = value; } }

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so the
        /// instance field is initialised when the type is first used.
        /// </summary>
        static CurrentWishlistChangesNotifier() { }
        //--------------------------------------------------------------------------------------

        private List<IWishlistChangedListener> wishlistChangesListeners = new List<IWishlistChangedListener>();

        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private CurrentWishlistChangesNotifier()
        {
            // nothing else to do
        }

        //--------------------------------------------------------------------------------------

        public void addWishlistChangesListener(IWishlistChangedListener listener)
        {
            lock (wishlistChangesListeners)
            {
                wishlistChangesListeners.Add(listener);
            }
        }
        public void removeWishlistChangesListener(IWishlistChangedListener listener)
        {
            lock (wishlistChangesListeners)
            {
                wishlistChangesListeners.Remove(listener);
            }
        }

        //--------------------------------------------------------------------------------------

        public void notifyWishesAdded(List<WishItem> addedWishes, bool unwishAllOthers)
        {
            if (addedWishes != null)
            {
                // Listeners are called while the lock is held, so add and remove calls from other
                // threads wait until every listener has been notified.
                lock (wishlistChangesListeners)
                {
                    if (wishlistChangesListeners.Count > 0)
                    {
                        // conversion to baseWishes ...
                        IEnumerable<Wishlist.BaseWish> addedBaseWishes =
                                                                (from w in addedWishes
                                                                 let w2 = w.convert2BaseWish()
                                                                 select w2);

                        //... and notification
                        foreach (var l in wishlistChangesListeners)
                            l.onWishesAdded(addedBaseWishes, unwishAllOthers);
                    }
                }
            }
        }
        public void notifyWishesRemoved(List<WishItem> removedWishes)
        {
            // Same guards as notifyWishesAdded: null input or no listeners skips the conversion
            // entirely.
            if (removedWishes != null)
            {
                lock (wishlistChangesListeners)
                {
                    if (wishlistChangesListeners.Count > 0)
                    {
                        // conversion to baseWishes ...
                        IEnumerable<Wishlist.BaseWish> removedBaseWishes = (from w in removedWishes
                                                                            let w2 = w.convert2BaseWish()
                                                                            select w2);

                        //... and notification
                        foreach (var l in wishlistChangesListeners)
                            l.onWishesRemoved(removedBaseWishes);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------
    }
}
