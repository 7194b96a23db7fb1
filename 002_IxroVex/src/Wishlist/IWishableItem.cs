namespace Wishlist
{
    /// <summary>
    /// Something shown in a list that can be put on the wishlist.
    /// </summary>
    public interface IWishableItem
    {
        bool isWished();

        void setWished(bool wished);

        BaseWish getWishItem();
    }
}
