namespace jData.broadcast.radio
{
    /// <summary>
    /// One station entry on its own.
    /// </summary>
    public class SingleStationEntity : jData.broadcast.ListView
    {
        public ListItem data;
    }
}
