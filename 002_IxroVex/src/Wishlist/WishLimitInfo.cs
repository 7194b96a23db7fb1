namespace Wishlist
{
    /// <summary>
    /// How many files a wish may get (negative: no limit) and how many it has got.
    /// </summary>
    public class WishLimitInfo
    {
        public int Limit;
        public int FilesCount;
    }
}
