namespace SolneTor
{
    /// <summary>
    /// The audio tags set on a recorded item.
    /// </summary>
    public class TagsInformation
    {
        public string Artist;
        public string Title;
        public string Album;
        public string Genre;
        public string TrackNumber;
        public int Year;
    }
}
