namespace Capture
{
    /// <summary>
    /// The sound recording session that tags what it records. Ten times a second it checks whether the
    /// backend delivered new sound data: with data the quality is Good, without data for a second it
    /// reports NoDataReceived and counts the seconds since data last came.
    /// </summary>
    public class SoundRecordingWithTaggingSession : SoundRecordingWithTaggingAudioSession
    {
        private const int TicksWithoutDataForNoData = 10;

        private CaptureTormeraComponent component;
        private CapturedItem lastItem;
        private long lastBytes;
        private bool isHighSpeedHookingEnabled;
        private bool isOptimizedForAudiobooks;

        public SoundRecordingWithTaggingSession(CaptureTormeraComponent component)
            : base(component)
        {
            this.component = component;
        }

        public override bool IsHighSpeedHookingEnabled
        {
            get { return isHighSpeedHookingEnabled; }
            set { SetAndNotify(ref isHighSpeedHookingEnabled, value, "IsHighSpeedHookingEnabled"); }
        }

        public override bool IsOptimizedForAudiobooks
        {
            get { return isOptimizedForAudiobooks; }
            set { SetAndNotify(ref isOptimizedForAudiobooks, value, "IsOptimizedForAudiobooks"); }
        }

        /// <summary>
        /// The program has no dialog to preset the tags of a session, so none are preset.
        /// </summary>
        public override PresetTagsResponse AskSetSessionTags()
        {
            return PresetTagsResponse.No;
        }

        protected override void onDataQualityTimer()
        {
            if (CurrentItem != lastItem)
            {
                lastItem = CurrentItem;
                lastBytes = 0;
            }
            long bytes = CurrentItem != null ? component.GetCapturedBytes(CurrentItem) : 0;
            if (bytes > lastBytes)
            {
                lastBytes = bytes;
                _dataQualityTimer_Ticks = 0;
                FirstAudioDataReceived = true;
                DataQuality = ESoundRecordingDataQuality.Good;
                DataQuality_NoDataReceived_Interval_Init();
                return;
            }
            if (++_dataQualityTimer_Ticks >= TicksWithoutDataForNoData)
            {
                DataQuality = ESoundRecordingDataQuality.NoDataReceived;
                DataQuality_NoDataReceived_Interval_Update();
            }
        }
    }
}
