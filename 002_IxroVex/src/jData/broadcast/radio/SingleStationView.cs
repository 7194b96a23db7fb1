namespace jData.broadcast.radio
{
    /// <summary>
    /// The detail view of one station.
    /// </summary>
    public class SingleStationView : BrowseListView
    {
        public StreamListItem stationDetails;
    }
}
