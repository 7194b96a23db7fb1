/*
 * Rates the health of a video recording from buffer and encoder measurements that callers write
 * into its properties, and turns them into one VideoRecordingFeedbackState each time UpdateState
 * is called. UpdateState rates the buffer and the encoder separately, takes the worse of the two
 * through MaxState, and marks which side caused it. Both ratings latch: once either reports ERROR,
 * it keeps doing so for the life of the object, and Copy carries those latches over.
 * CanChangeState holds a non-OK state for a fixed interval measured from the last state change,
 * and ToStats writes the current values into a string dictionary.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;
using BelsaTra.Utils;

namespace CaptureCore
{
    public class VideoRecordingFeedback : BindableObject, IVideoRecordingFeedback
    {
        #region IVideoRecordingFeedback implementation

        public VideoRecordingFeedbackState State
        {
            get
            {
                return state;
            }
            // The setter is private, so only UpdateState and Copy set the state. The change time
            // is recorded only when the value really changes, and CanChangeState measures from
            // that time.
            private set
            {
                if (state != value)
                {
                    state = value;
                    Notify("State");
                    lastStateChangeTime = DateTime.Now;
                }
            }
        }

        public bool VideoBuffer_HasIssues
        {
            get
            {
                return videoBuffer_HasIssues;
            }
            private set
            {
                if (videoBuffer_HasIssues != value)
                {
                    videoBuffer_HasIssues = value;
                    Notify("VideoBuffer_HasIssues");
                }
            }
        }

        /// <summary>
        /// Compared with 30 in GetVideoBufferState. It starts at 100 so that a fresh object rates
        /// the buffer as OK.
        /// </summary>
        public int VideoBuffer_FreeBuffersPercent
        {
            get
            {
                return videoBuffer_FreeBuffersPercent;
            }
            set
            {
                if (videoBuffer_FreeBuffersPercent != value)
                {
                    videoBuffer_FreeBuffersPercent = value;
                    Notify("VideoBuffer_FreeBuffersPercent");
                }
            }
        }

        /// <summary>
        /// Values above 10 make GetVideoBufferState report HEALED or ERROR, depending on the
        /// free-buffer percentage.
        /// </summary>
        public int VideoBuffer_DroppedVideoDurationSec
        {
            get
            {
                return videoBuffer_DroppedVideoDurationSec;
            }
            set
            {
                if (videoBuffer_DroppedVideoDurationSec != value)
                {
                    videoBuffer_DroppedVideoDurationSec = value;
                    Notify("VideoBuffer_DroppedVideoDurationSec");
                }
            }
        }

        /// <summary>
        /// No rating here reads this value; only Copy and ToStats use it.
        /// </summary>
        public int VideoBuffer_IssueCount
        {
            get
            {
                return videoBuffer_IssueCount;
            }
            set
            {
                if (videoBuffer_IssueCount != value)
                {
                    videoBuffer_IssueCount = value;
                    Notify("VideoBuffer_IssueCount");
                }
            }
        }

        public bool Encoder_HasIssues
        {
            get
            {
                return encoder_HasIssues;
            }
            private set
            {
                if (encoder_HasIssues != value)
                {
                    encoder_HasIssues = value;
                    Notify("Encoder_HasIssues");
                }
            }
        }

        public double Encoder_OverallDroppedAndInsertedVideoFrameSec
        {
            get
            {
                return encoder_OverallDroppedAndInsertedVideoFrameSec;
            }
            set
            {
                if (encoder_OverallDroppedAndInsertedVideoFrameSec != value)
                {
                    encoder_OverallDroppedAndInsertedVideoFrameSec = value;
                    Notify("Encoder_OverallDroppedAndInsertedVideoFrameSec");
                }
            }
        }

        public int Encoder_CurrentDroppedAndInsertedVideoFrameRate
        {
            get
            {
                return encoder_CurrentDroppedAndInsertedVideoFrameRate;
            }
            set
            {
                if (encoder_CurrentDroppedAndInsertedVideoFrameRate != value)
                {
                    encoder_CurrentDroppedAndInsertedVideoFrameRate = value;
                    Notify("Encoder_CurrentDroppedAndInsertedVideoFrameRate");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check and raises no notification.
        /// Values below 15.0 trigger the encoder ERROR as long as CurrentCapturedVideoFrameRate is
        /// not 0.0.
        /// </summary>
        public double OverallCapturedVideoFrameRate
        {
            get
            {
                return overallCapturedVideoFrameRate;
            }
            set
            {
                overallCapturedVideoFrameRate = value;
            }
        }

        public double CurrentCapturedVideoFrameRate
        {
            get
            {
                return currentCapturedVideoFrameRate;
            }
            set
            {
                if (currentCapturedVideoFrameRate != value)
                {
                    currentCapturedVideoFrameRate = value;
                    Notify("CurrentCapturedVideoFrameRate");
                }
            }
        }

        /// <summary>
        /// Write the measurements before calling, because the state is derived from the current
        /// property values. Both private ratings run on every call, so their latches can be set
        /// even when the other side is already ERROR.
        /// </summary>
        public void UpdateState()
        {
            VideoRecordingFeedbackState bufferState = GetVideoBufferState();
            VideoRecordingFeedbackState encoderState = GetEncoderState();

            State = MaxState(bufferState, encoderState);

            // A one-shot static switch: the first UpdateState on any instance after it is set
            // forces ERROR and clears it, so no other instance sees it. The forced state is not
            // latched, and the issue flags below are computed against it.
            if (FAKE_ERROR_STATE)
            {
                FAKE_ERROR_STATE = false;
                State = VideoRecordingFeedbackState.ERROR;
            }

            // A side is flagged when it is not OK and gives the worse state, so both are flagged when
            // both give it, and neither while both are OK.
            VideoBuffer_HasIssues = bufferState != VideoRecordingFeedbackState.OK && State == bufferState;
            Encoder_HasIssues = encoderState != VideoRecordingFeedbackState.OK && State == encoderState;
        }

        /// <summary>
        /// An OK state can always be left at once. Any other state allows a change only when more
        /// than NOTIFICATION_INTERVAL has passed since the last change.
        /// </summary>
        public bool CanChangeState()
        {
            if (state == VideoRecordingFeedbackState.OK)
            {
                return true;
            }

            // TimeSpan.Compare returns -1 when the interval is shorter than the elapsed time. For
            // example, after 12 seconds in WARNING this yields true, and after exactly 10 seconds
            // it yields false.
            return TimeSpan.Compare(NOTIFICATION_INTERVAL, DateTime.Now - lastStateChangeTime) == -1;
        }

        #endregion

        #region Private

        /// <summary>
        /// Shared by all instances and consumed by the first UpdateState that sees it.
        /// </summary>
        public static bool FAKE_ERROR_STATE = false;

        private TimeSpan NOTIFICATION_INTERVAL = new TimeSpan(0, 0, 10);

        /// <summary>
        /// With no latch set: more than 10 s dropped and under 30% free gives ERROR and sets the
        /// latch. More than 10 s dropped with 30% or more free gives HEALED. 10 s or less dropped
        /// with under 30% free gives WARNING. Anything else gives OK. For example, 12 s dropped and
        /// 20% free yields ERROR, and every later call returns ERROR even after the buffer
        /// recovers.
        /// </summary>
        private VideoRecordingFeedbackState GetVideoBufferState()
        {
            if (hasPastBufferErrors)
            {
                return VideoRecordingFeedbackState.ERROR;
            }

            VideoRecordingFeedbackState s = VideoRecordingFeedbackState.OK;

            if (VideoBuffer_DroppedVideoDurationSec > 10)
            {
                if (VideoBuffer_FreeBuffersPercent < 30)
                {
                    s = VideoRecordingFeedbackState.ERROR;
                    hasPastBufferErrors = true;
                }
                else
                {
                    s = VideoRecordingFeedbackState.HEALED;
                }
            }
            else if (VideoBuffer_FreeBuffersPercent < 30)
            {
                s = VideoRecordingFeedbackState.WARNING;
            }
            else
            {
                s = VideoRecordingFeedbackState.OK;
            }

            return s;
        }

        private VideoRecordingFeedbackState GetEncoderState()
        {
            if (hasPastEncoderErrors)
            {
                return VideoRecordingFeedbackState.ERROR;
            }

            VideoRecordingFeedbackState s = VideoRecordingFeedbackState.OK;

            // A current rate of exactly 0.0 suppresses the error even when the overall rate is
            // low. For example, overall 10.0 and current 0.0 give OK if no problem was latched
            // before. An error sets both latches together.
            if (OverallCapturedVideoFrameRate < 15.0 && CurrentCapturedVideoFrameRate != 0.0)
            {
                s = VideoRecordingFeedbackState.ERROR;
                hasPastEncoderErrors = true;
                hasPastCapturedVideoFrameRateProblems = true;
            }
            else if (hasPastCapturedVideoFrameRateProblems)
            {
                s = VideoRecordingFeedbackState.HEALED;
            }
            else
            {
                s = VideoRecordingFeedbackState.OK;
            }

            return s;
        }

        /// <summary>
        /// Ranks ERROR above WARNING above HEALED above OK and returns the higher of the two. For
        /// example, HEALED and WARNING give WARNING, and OK and OK give OK.
        /// </summary>
        private static VideoRecordingFeedbackState MaxState(VideoRecordingFeedbackState s1, VideoRecordingFeedbackState s2)
        {
            if (s1 == VideoRecordingFeedbackState.ERROR || s2 == VideoRecordingFeedbackState.ERROR)
            {
                return VideoRecordingFeedbackState.ERROR;
            }

            if (s1 == VideoRecordingFeedbackState.WARNING || s2 == VideoRecordingFeedbackState.WARNING)
            {
                return VideoRecordingFeedbackState.WARNING;
            }

            if (s1 == VideoRecordingFeedbackState.HEALED || s2 == VideoRecordingFeedbackState.HEALED)
            {
                return VideoRecordingFeedbackState.HEALED;
            }

            return VideoRecordingFeedbackState.OK;
        }

        #endregion

        /// <summary>
        /// Only another VideoRecordingFeedback is copied; any other implementation, or null, leaves
        /// this object untouched. The latches are copied too, so the copy keeps reporting ERROR
        /// wherever the source did.
        /// </summary>
        public void Copy(IVideoRecordingFeedback another)
        {
            VideoRecordingFeedback other = another as VideoRecordingFeedback;
            if (other == null)
            {
                return;
            }

            VideoBuffer_FreeBuffersPercent = other.VideoBuffer_FreeBuffersPercent;
            VideoBuffer_DroppedVideoDurationSec = other.VideoBuffer_DroppedVideoDurationSec;
            VideoBuffer_IssueCount = other.VideoBuffer_IssueCount;

            Encoder_OverallDroppedAndInsertedVideoFrameSec = other.Encoder_OverallDroppedAndInsertedVideoFrameSec;
            Encoder_CurrentDroppedAndInsertedVideoFrameRate = other.Encoder_CurrentDroppedAndInsertedVideoFrameRate;

            OverallCapturedVideoFrameRate = other.OverallCapturedVideoFrameRate;
            CurrentCapturedVideoFrameRate = other.CurrentCapturedVideoFrameRate;

            hasPastCapturedVideoFrameRateProblems = other.hasPastCapturedVideoFrameRateProblems;
            hasPastEncoderErrors = other.hasPastEncoderErrors;
            hasPastBufferErrors = other.hasPastBufferErrors;

            // State is assigned last through its setter, so if the copied state differs, the
            // change time becomes now and the CanChangeState interval restarts. The issue flags
            // are copied as they stand, not recomputed.
            State = other.State;
            VideoBuffer_HasIssues = other.VideoBuffer_HasIssues;
            Encoder_HasIssues = other.Encoder_HasIssues;
        }

        /// <summary>
        /// Uses Dictionary.Add, so the dictionary must not already hold any of these keys;
        /// otherwise an ArgumentException is thrown partway through. A null dictionary is ignored.
        /// </summary>
        public void ToStats(Dictionary<string, string> stats)
        {
            if (stats == null)
            {
                return;
            }

            stats.Add("videoRecordingFeedback.State", State.ToString());
            stats.Add("videoRecordingFeedback.VideoBuffer_HasIssues", VideoBuffer_HasIssues.ToString());
            stats.Add("videoRecordingFeedback.VideoBuffer_IssueCount", VideoBuffer_IssueCount.ToString());

            stats.Add("videoRecordingFeedback.VideoBuffer_FreeBuffersPercent", VideoBuffer_FreeBuffersPercent.ToString());
            stats.Add("videoRecordingFeedback.VideoBuffer_DroppedVideoDurationSec", VideoBuffer_DroppedVideoDurationSec.ToString());

            stats.Add("videoRecordingFeedback.Encoder_HasIssues", Encoder_HasIssues.ToString());

            stats.Add("videoRecordingFeedback.Encoder_OverallDroppedAndInsertedVideoFrameSec", Encoder_OverallDroppedAndInsertedVideoFrameSec.ToString());
            stats.Add("videoRecordingFeedback.Encoder_CurrentDroppedAndInsertedVideoFrameRate", Encoder_CurrentDroppedAndInsertedVideoFrameRate.ToString());

            stats.Add("videoRecordingFeedback.OverallCapturedVideoFrameRate", OverallCapturedVideoFrameRate.ToString());
            stats.Add("videoRecordingFeedback.CurrentCapturedVideoFrameRate", CurrentCapturedVideoFrameRate.ToString());
        }

        #region members

        /// <summary>
        /// Keeps its default value until State first changes.
        /// </summary>
        private DateTime lastStateChangeTime;

        private VideoRecordingFeedbackState state;

        private bool videoBuffer_HasIssues;
        private int videoBuffer_FreeBuffersPercent = 100;
        private int videoBuffer_DroppedVideoDurationSec;
        private int videoBuffer_IssueCount;

        private bool encoder_HasIssues;
        private double encoder_OverallDroppedAndInsertedVideoFrameSec;
        private int encoder_CurrentDroppedAndInsertedVideoFrameRate;

        /// <summary>
        /// Defaults of 25.0 keep the encoder rating out of ERROR before any measurement arrives.
        /// </summary>
        private double overallCapturedVideoFrameRate = 25.0;
        private double currentCapturedVideoFrameRate = 25.0;

        /// <summary>
        /// Set by the rating methods. Nothing in this class clears them, except Copy from an object
        /// where they are false.
        /// </summary>
        private bool hasPastBufferErrors;
        private bool hasPastEncoderErrors;
        private bool hasPastCapturedVideoFrameRateProblems;

        #endregion
    }
}
