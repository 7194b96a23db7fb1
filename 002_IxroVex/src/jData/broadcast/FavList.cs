namespace jData.broadcast
{
    /// <summary>
    /// A favorites list label.
    /// </summary>
    public class FavList : Label
    {
        public string favListUID;
    }
}
