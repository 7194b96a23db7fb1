namespace IxroVex
{
    /// <summary>
    /// How many tiles fit in one row of a broadcast list, with and without the left filter column;
    /// the view sets them from its panel width and the requests send them as the tiles column count.
    /// </summary>
    public class BroadcastViewsTilesInfo
    {
        public int RowTilesCount_IncludingLeftSide { get; set; }

        public int RowTilesCount_WithoutLeftSide { get; set; }
    }
}
