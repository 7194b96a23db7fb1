namespace SolneTor
{
    /// <summary>
    /// File record of a recorded item on its way through post-processing into the library.
    /// </summary>
    public class TormeraItemData
    {
        public TormeraItemData(SourceType sourceType)
        {
            Source = sourceType;
        }

        public SourceType Source { get; private set; }

        /// <summary>
        /// The item's file as it stands now; each processing job writes its result here.
        /// </summary>
        public string currentFilePath;

        public string DescriptionInPPQ { get; set; }
    }
}
