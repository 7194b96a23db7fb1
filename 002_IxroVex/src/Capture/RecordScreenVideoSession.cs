/*
 * Runs a screen recording session as a state machine: setup, Detecting, Recording, Finalizing and
 * Cleanup. Start resets the session, asks the base to start and then begins detection and a
 * one-second poll timer. Stream callbacks track the session's single item and move it from
 * detection to recording. Stop, a finished stream or the poll all lead to Cleanup, and reaching
 * Cleanup stops the timer.
 */
namespace Capture
{
    using System;
    using System.Windows.Threading;

    /// <summary>
    /// The screen recording session (auto: waits for a video to play; manual: records the chosen area
    /// at once). Once a second it checks the recording against the licence and user limits and for a
    /// stall, and stops it when one is reached or the stream ended.
    /// </summary>
    public class RecordScreenVideoSession : IRecordScreenVideoSession
    {
        /// <summary>
        /// No new data for this long counts as a stalled recording.
        /// </summary>
        private static readonly TimeSpan StallTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Supplies the captured byte count and the recorded seconds for the item, and the licence
        /// limit.
        /// </summary>
        private CaptureTormeraComponent component;
        private DispatcherTimer pollTimer = new DispatcherTimer();
        /// <summary>
        /// Byte count seen at the last stall check; any change in it restarts the stall clock held
        /// in lastDataTime.
        /// </summary>
        private long lastBytes;
        private DateTime lastDataTime;

        public RecordScreenVideoSession(CaptureTormeraComponent component, bool autoDetectVideo)
            : base(component, autoDetectVideo)
        {
            this.component = component;
            pollTimer.Interval = TimeSpan.FromSeconds(1);
            // Each tick runs on the dispatcher thread, so poll never runs alongside the session's
            // other UI-thread calls.
            pollTimer.Tick += (s, e) => poll();
            resetRecordScreenVideoSession();
        }

        public int VideoDetectionMinTop { get; private set; }

        public int VideoDetectionMinLeft { get; private set; }

        public override bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            resetRecordScreenVideoSession();
            // Manual sessions record a chosen area, so the setup state differs, but both kinds go
            // on to Detecting.
            State = IsManualRecordingSession ? RecordScreenVideoSessionState.ManualSetup : RecordScreenVideoSessionState.AutoSetup;
            if (!base.startCaptureSession(sessionInfo))
            {
                // Entering Cleanup makes onStateChanged stop the timer, although it was not
                // started on this path.
                State = RecordScreenVideoSessionState.Cleanup;
                return false;
            }
            DetectVideo();
            // Starts the stall clock at session start, so a stream that never delivers data counts
            // as stalled 30 seconds later.
            lastDataTime = DateTime.Now;
            pollTimer.Start();
            return true;
        }

        public override void stopCaptureSession()
        {
            // Stopped first so no tick can call stopCaptureSession again while this stop is
            // running.
            pollTimer.Stop();
            // Finalizing is set only when there is something to finish; from a setup state the
            // session goes straight to Cleanup.
            if (IsRecording() || IsState_Detecting)
            {
                State = RecordScreenVideoSessionState.Finalizing;
            }
            base.stopCaptureSession();
            State = RecordScreenVideoSessionState.Cleanup;
        }

        public override void OnStreamCreated(CapturedItem item)
        {
            base.OnStreamCreated(item);
            // The newest created stream replaces any earlier one as the session's item.
            Item = item;
            PerformanceInfo = item.CoreItem;
        }

        public override void OnStreamStarted(CapturedItem item)
        {
            base.OnStreamStarted(item);
            VideoDetectionEnded();
            State = RecordScreenVideoSessionState.Recording;
        }

        public override void OnStreamFinished(CapturedItem item)
        {
            base.OnStreamFinished(item);
            // Ignores other streams, and the Cleanup check keeps a stream that finishes after a
            // stop from stopping the session a second time.
            if (item == Item && !IsState_Cleanup)
            {
                stopCaptureSession();
            }
        }

        private void poll()
        {
            // Checked only while Recording, so detection can wait for playback for any length of
            // time.
            if (IsRecording() && (HasRecordingReachedMaxDuration() || HasRecordingStalled()))
            {
                stopCaptureSession();
            }
        }

        public override void SetVideoDetectionMinTop(int value)
        {
            VideoDetectionMinTop = value;
        }

        public override void SetVideoDetectionMinLeft(int value)
        {
            VideoDetectionMinLeft = value;
        }

        public override bool DetectVideo()
        {
            State = RecordScreenVideoSessionState.Detecting;
            VideoDetectionStarted();
            return true;
        }

        public override bool HasDetectedPlayback()
        {
            return Item != null && component.GetCapturedBytes(Item) > 0;
        }

        protected override int getCaptureRecordedDuration()
        {
            // Fractional seconds are dropped; with no item the duration is 0.
            return Item != null ? (int)component.GetRecordedSeconds(Item) : 0;
        }

        protected override int getMaxRecordingDurationByLicense()
        {
            return component.GetMaxRecordingDurationByLicense();
        }

        public override bool HasRecordingStalled()
        {
            // This check also updates lastBytes and lastDataTime, so calling it counts as a check.
            // Example: bytes stay at 5000 from second 0 to second 31, so 31 s is more than 30 s
            // and the recording has stalled.
            long bytes = Item != null ? component.GetCapturedBytes(Item) : 0;
            if (bytes != lastBytes)
            {
                lastBytes = bytes;
                lastDataTime = DateTime.Now;
            }
            return DateTime.Now - lastDataTime > StallTime;
        }

        public override bool IsRecording()
        {
            return IsState_Recording;
        }

        protected override void onStateChanged()
        {
            if (IsState_Cleanup)
            {
                pollTimer.Stop();
            }
        }
    }
}
