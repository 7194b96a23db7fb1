namespace jData.broadcast.tv
{
    /// <summary>
    /// A broadcast date in the left-side list.
    /// </summary>
    public class Date : ListItem
    {
        public string text;
        public int count;
    }
}
