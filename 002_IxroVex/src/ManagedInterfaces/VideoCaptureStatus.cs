/*
 * Plain public fields that the capture backend fills with figures on one recording. The class has
 * no logic of its own, and readers take values as they were set. The nested classes group the sync
 * analysis into one audio reading and one video reading.
 */
namespace ManagedInterfaces
{
	/// <summary>
	/// The capture backend's running figures for one video being recorded: frames captured and lost,
	/// buffer use, quality and encoder losses; vsyncStatus and its parts are null when not analysed.
	/// </summary>
	public class VideoCaptureStatus
	{
		/// <summary>
		/// Total and free counts together give the fill level: 10 buffers with 3 free means 7 in
		/// use.
		/// </summary>
		public int allVideoBuffers;
		public int freeVideoBuffers;
		public int allAudioBuffers;
		public int freeAudioBuffers;
		public int videoBufferOverflowCount;
		public int audioBufferOverflowCount;

		/// <summary>
		/// The suffix tells which stage counted the frame: the capturer, a video buffer overflow,
		/// or the encoder.
		/// </summary>
		public int capturedVideoFrames_byCapturer;
		public int missedVideoFrames_byCapturer;
		public int insertedVideoFrames_byCapturer;
		public int droppedVideoFrames_byCapturer;
		public int reconstructedVideoFrames_byCapturer;
		public int droppedVideoFrames_byVideoBufferOverflow;
		public int droppedVideoFrames_byEncoder;
		public int insertedVideoFrames_byEncoder;

		public double videoFrameDurationSec;
		public double overallCapturedVideoFrameRate_byCapturer;
		public double currentCapturedVideoFrameRate_byCapturer;
		public double droppedAudioDurationSec_byAudioBufferOverflow;
		public double currentQuality;
		public double totalQuality;
		public double overallDroppedAndInsertedVideoFrameSec_byEncoder;
		public double currentDroppedAndInsertedVideoFrameRate_byEncoder;

		public VSyncStatus vsyncStatus;

		/// <summary>
		/// Holds one audio and one video reading taken together.
		/// </summary>
		public class VSyncStatus
		{
			public AudioSync audio;
			public VideoSync video;
		}

		public class AudioSync
		{
			public double movieTime;
			/// <summary>
			/// frameNumber sits beside originalFrameNumber, so both numberings of the same frame
			/// are kept.
			/// </summary>
			public long frameNumber;
			public long originalFrameNumber;
			public double audioDelay;
			public double audioVideoSyncOffset;
		}

		public class VideoSync
		{
			public double movieTime;
			public long frameNumber;
			public long originalFrameNumber;
			public double videoDelay;
			/// <summary>
			/// Frames lost now and lost since the start are kept apart.
			/// </summary>
			public long currentFramesLost;
			public long totalFramesLost;
		}
	}
}
