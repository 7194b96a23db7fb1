namespace jData.broadcast
{
    /// <summary>
    /// A genre label.
    /// </summary>
    public class Genre : Label
    {
        public string genreUID;
    }
}
