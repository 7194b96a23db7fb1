using System.Collections.Generic;

namespace Wishlist
{
    /// <summary>
    /// Called by the radio and web engines while they fulfil the current wishlist, often from
    /// their own threads.
    /// </summary>
    public interface IWishFulfillingBusinessLogic
    {
        void track_DownloadStarted(string artist, string title, string wishUid);
        void track_DownloadEnded(string artist, string title, string wishUid);
        void track_IsFulfilled(string artist, string title, string wishUid);

        /// <summary>
        /// For an artist wish, the wish id of the artist's child track with that title.
        /// </summary>
        string getFinalWishId(string artistOrTrackWishUid, string title, string artist);
        bool isWishFulfilled(string wishUid);
        WishedItemTags retrieveWishedTags(string wishUid);
        bool isWishListFulfilled();
        Dictionary<string, WishLimitInfo> GetWishLimitInfos();
        void handleCriticalWishHuntingError(string errorMessage);
        void DumpWishList(string message);
        string getOrCreateArtistChildWishId(string artistWishUid, string title, bool isHit);
    }
}
