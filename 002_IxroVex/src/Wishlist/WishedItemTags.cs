namespace Wishlist
{
    /// <summary>
    /// The tags a fulfilling engine writes into a file recorded for a wish.
    /// </summary>
    public class WishedItemTags
    {
        public string Artist;
        public string Title;
        public string Album;
    }
}
