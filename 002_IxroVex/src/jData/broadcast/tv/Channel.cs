namespace jData.broadcast.tv
{
    /// <summary>
    /// A TV channel in the left-side list.
    /// </summary>
    public class Channel : ListItem
    {
        public string text;
        public int count;
        public string logo;
        public int w;
        public int h;
    }
}
