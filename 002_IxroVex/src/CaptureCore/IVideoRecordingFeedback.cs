namespace CaptureCore
{
    /// <summary>
    /// The recording-health state of a video and the buffer and frame-rate figures it is worked out from.
    /// </summary>
    public interface IVideoRecordingFeedback
    {
        VideoRecordingFeedbackState State { get; }
        int VideoBuffer_FreeBuffersPercent { get; set; }
        int VideoBuffer_DroppedVideoDurationSec { get; set; }
        int VideoBuffer_IssueCount { get; set; }
        double OverallCapturedVideoFrameRate { get; set; }
        double CurrentCapturedVideoFrameRate { get; set; }
        void UpdateState();
    }
}
