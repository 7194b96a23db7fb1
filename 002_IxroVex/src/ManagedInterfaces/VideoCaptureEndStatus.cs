namespace ManagedInterfaces
{
	/// <summary>
	/// The capture backend's totals for a video once its recording ended, sent with the stop event.
	/// </summary>
	public class VideoCaptureEndStatus
	{
		public int capturedVideoFrames_byCapturer;
		public int missedVideoFrames_byCapturer;
		public int droppedVideoFrames_byCapturer;
		public int insertedVideoFrames_byCapturer;
		public int droppedVideoFrames_byVideoBufferOverflow;
		public int droppedVideoFrames_byEncoder;
		public int insertedVideoFrames_byEncoder;
		public int videoBufferOverflowCount;
		public int audioBufferOverflowCount;

		public double videoFrameDurationSec;
		public double droppedAudioDurationSec_byAudioBufferOverflow;
		public double droppedAudioDurationSec_byVideoBufferOverflow;
	}
}
