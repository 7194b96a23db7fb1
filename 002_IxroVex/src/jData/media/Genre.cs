namespace jData.media
{
    /// <summary>
    /// A music genre.
    /// </summary>
    public class Genre
    {
        public string genreUID;
        public string genre;
    }
}
