namespace jData.broadcast.tv
{
    /// <summary>
    /// A TV genre in the left-side list.
    /// </summary>
    public class Genre : ListItem
    {
        public string text;
        public int count;
        public string logo;
        public int w;
        public int h;
    }
}
