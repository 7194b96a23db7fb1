using System;

namespace Wishlist
{
    /// <summary>
    /// A wish handed between the tabs and to the fulfilling engines. It is identified by its wish
    /// UID; a wish built without a known UID is matched by its names instead.
    /// </summary>
    public abstract class BaseWish
    {
        const string UndefinedWishUid = "UNDEFINED_WISH_UID";

        protected BaseWish(string wishUid, string artist)
        {
            WishUid = wishUid;
            Artist = artist;
        }

        public string WishUid { get; private set; }

        public string Artist { get; private set; }

        /// <summary>
        /// Empty UIDs and the placeholder UID are not valid.
        /// </summary>
        public static bool isValidWishUid(string wishUid)
        {
            return !string.IsNullOrEmpty(wishUid) && wishUid != UndefinedWishUid;
        }

        /// <summary>
        /// Wishes of the same kind are the same when their UIDs match; when either UID is not
        /// valid, the names are compared ignoring case.
        /// </summary>
        public bool isSameWish(BaseWish other)
        {
            if (other == null || other.GetType() != GetType())
                return false;

            if (isValidWishUid(WishUid) && isValidWishUid(other.WishUid))
                return WishUid == other.WishUid;

            return string.Compare(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public override string ToString()
        {
            return Artist;
        }
    }
}
