namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A track recorded here from a stream, shown in the station's song history.
    /// </summary>
    public class HistoryTrack
    {
        public string StreamUID { get; set; }
        public string SongUID { get; set; }
        public string TrackOccurrenceUID { get; set; }
        public string FilePath { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        /// <summary>Seconds since 1970-01-01 (UTC).</summary>
        public long StartTime { get; set; }
        /// <summary>Seconds.</summary>
        public int Length { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsSavable { get; set; }
        public bool PlayOnly { get; set; }
        public bool HasRealignment { get; set; }
        public bool HasMatchTrackOnServerList { get; set; }
        public bool IsContinousRecording { get; set; }
        public ContinuousTrackEndInfo ContinuousInfo { get; set; }
        public SolneTor.ManagedItemState ItemState { get; set; }

        public bool IsSaving
        {
            get { return ItemState != null && ItemState.ProcessingState == SolneTor.ProcessingStateType.Processing; }
        }

        /// <summary>
        /// The post-processing queue finished the track: it is now in its final file.
        /// </summary>
        public void UpdateAutoRipFileDataFromPPQ(SolneTor.RippedFileData fileData)
        {
            FilePath = fileData.filePath;
            IsCompleted = true;
            if (ItemState != null)
            {
                ItemState.ProcessingState = SolneTor.ProcessingStateType.Finished;
            }
        }
    }
}
