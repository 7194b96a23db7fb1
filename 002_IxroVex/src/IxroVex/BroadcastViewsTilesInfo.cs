namespace IxroVex
{
    /// <summary>
    /// How many tiles a row of a broadcast view holds, with and without the left side panel; the
    /// view sets them from its width and the server gets them with each list request.
    /// </summary>
    public class BroadcastViewsTilesInfo
    {
        public int RowTilesCount_IncludingLeftSide { get; set; }

        public int RowTilesCount_WithoutLeftSide { get; set; }
    }
}
