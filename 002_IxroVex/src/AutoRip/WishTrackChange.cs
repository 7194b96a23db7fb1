namespace AutoRip
{
    /// <summary>
    /// The wished track whose announcement started a wish hunting connection.
    /// </summary>
    public class WishTrackChange
    {
        public string artist;
        public string title;
        public string tagschanged;
    }
}
