namespace SearchMusic
{
    /// <summary>
    /// A genre offered for the top artists and charts.
    /// </summary>
    public class GenreItem
    {
        public string GenreUID { get; set; }
        public string GenreDisplayName { get; set; }
    }
}
