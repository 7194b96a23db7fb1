namespace Wishlist
{
    /// <summary>
    /// A wished artist.
    /// </summary>
    public class ArtistWish : BaseWish
    {
        public ArtistWish(string wishUid, string artist)
            : base(wishUid, artist)
        {
        }
    }
}
