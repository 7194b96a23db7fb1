namespace Capture
{
    using CaptureCore;
    using ManagedInterfaces;

    /// <summary>
    /// One captured stream: the item model the views show, its processing state and whether it was
    /// already playing when the recording started.
    /// </summary>
    public class CapturedItem
    {
        public CapturedItem(ICaptureCoreItem coreItem)
        {
            CoreItem = coreItem;
            TormeraItem = new CaptureCoreTormeraItemBase();
        }

        public ICaptureCoreItem CoreItem { get; private set; }

        public CaptureCoreTormeraItemBase TormeraItem { get; private set; }

        public bool VideoWasAlreadyRunningWhenRecordingStarted { get; private set; }

        public void setVideoWasAlreadyRunningWhenRecordingStarted()
        {
            VideoWasAlreadyRunningWhenRecordingStarted = true;
        }

        /// <summary>
        /// Takes the backend's latest figures: keeps them for the debug view and moves the recording
        /// feedback from the free-buffer share, the video dropped by buffer overflow and the frame rates.
        /// </summary>
        public void UpdateVideoCaptureStatus(VideoCaptureStatus status)
        {
            CoreItem.VideoCaptureStatus = status;
            IVideoRecordingFeedback feedback = CoreItem.VideoRecordingFeedback;
            feedback.VideoBuffer_FreeBuffersPercent = status.allVideoBuffers > 0 ? status.freeVideoBuffers * 100 / status.allVideoBuffers : 100;
            feedback.VideoBuffer_DroppedVideoDurationSec = (int)(status.droppedVideoFrames_byVideoBufferOverflow * status.videoFrameDurationSec);
            feedback.VideoBuffer_IssueCount = status.videoBufferOverflowCount;
            feedback.OverallCapturedVideoFrameRate = status.overallCapturedVideoFrameRate_byCapturer;
            feedback.CurrentCapturedVideoFrameRate = status.currentCapturedVideoFrameRate_byCapturer;
            feedback.UpdateState();
        }
    }
}
