/*
 * Provides the shared base for screen-recording video sessions, in either auto-detect or manual
 * mode. It holds a recording state whose changes raise notifications for every IsState_* flag and
 * then call the subclass hook onStateChanged. It also runs an optional auto-stop timer: activating
 * it turns a minute count into an absolute deadline in recorded seconds, and
 * HasRecordingReachedMaxDuration later compares that deadline, together with the license limit,
 * against the duration the subclass reports. Detection start and end callbacks are queued onto the
 * UI dispatcher for subscribers such as the sticker.
 */
using System;
using System.Windows;

namespace Capture
{
    /// <summary>
    /// Subclasses supply the recording engine through the abstract members: detection, recorded
    /// duration, license limit, stall and recording checks, and the reaction to state changes.
    /// </summary>
    public abstract class IRecordScreenVideoSession : VideoSession
    {
        /// <summary>
        /// autoDetectVideo picks RecordScreenAuto versus RecordScreenManual, and a manual session is exactly
        /// one that does not auto-detect.
        /// </summary>
        public IRecordScreenVideoSession(ICaptureDataModel dataModel, bool autoDetectVideo)
            : base(dataModel, autoDetectVideo ? CaptureSessionMethod.RecordScreenAuto : CaptureSessionMethod.RecordScreenManual, CaptureFeature.Video)
        {
            Sticker = null;
            // Manual mode is simply the inverse of the auto-detect flag, so the two can never
            // disagree.
            IsManualRecordingSession = !autoDetectVideo;
        }

        /// <summary>
        /// Returns the session to Init and clears the captured item and the timer. Setting State
        /// only fires onStateChanged when the state actually changes, so a reset from Init raises
        /// no hook call. The timer default goes back to 60 minutes and the user deadline to 0.
        /// </summary>
        protected void resetRecordScreenVideoSession()
        {
            State = RecordScreenVideoSessionState.Init;
            Item = null;

            InternalTimerState = TimerVisualState.Off;
            AutoStopRecordingInMinutes = 60;
            AutoStopTimeRemainedInSeconds = 0;
            _recordingMaxDurationSecByUser = 0;
        }

        public bool IsManualRecordingSession { get; private set; }

        #region Timer

        /// <summary>
        /// The license limit is checked first and wins; -1 means no license limit, and the
        /// comparison is strict, so with a limit of 600 a duration of 600 passes and 601 stops.
        /// With the timer on, the remaining seconds are refreshed on every call, e.g. deadline 3700
        /// at 3000 recorded gives 700.
        /// </summary>
        public virtual bool HasRecordingReachedMaxDuration()
        {
            int recordedDuration = getCaptureRecordedDuration();

            int maxDuration = getMaxRecordingDurationByLicense();
            if (maxDuration != -1 && recordedDuration > maxDuration)
            {
                return true;
            }

            // The user deadline is only consulted while the timer is visually On, so a cancelled
            // timer leaves its old deadline in place but no longer stops recording.
            if (IsAutoStopTimer_On)
            {
                if (recordedDuration > _recordingMaxDurationSecByUser)
                {
                    return true;
                }
                AutoStopTimeRemainedInSeconds = _recordingMaxDurationSecByUser - recordedDuration;
            }

            return false;
        }

        private int autoStopRecordingInMinutes = 60;
        /// <summary>
        /// Absolute deadline in recorded seconds, set by activateAutoStopTimer as the current
        /// duration plus the chosen span.
        /// </summary>
        private int _recordingMaxDurationSecByUser = 0;

        /// <summary>
        /// Minutes are not wrapped into hours: 125 seconds shows "02:05" and 3600 seconds shows
        /// "60:00".
        /// </summary>
        public string AutoStopFormattedTime => $"{autoStopTimeRemainedInSeconds / 60:00}:{autoStopTimeRemainedInSeconds % 60:00}";

        private int autoStopTimeRemainedInSeconds;
        public int AutoStopTimeRemainedInSeconds
        {
            get => autoStopTimeRemainedInSeconds;
            // Also notifies AutoStopFormattedTime, because that text is derived from this value
            // and has no setter of its own.
            set => SetAndNotify(ref autoStopTimeRemainedInSeconds, value, nameof(AutoStopTimeRemainedInSeconds), nameof(AutoStopFormattedTime));
        }
        public int AutoStopRecordingInMinutes
        {
            get => autoStopRecordingInMinutes;
            set => SetAndNotify(ref autoStopRecordingInMinutes, value, nameof(AutoStopRecordingInMinutes));
        }

        /// <summary>
        /// Off, Editing and On drive which timer UI is shown; only On makes the timer affect
        /// HasRecordingReachedMaxDuration.
        /// </summary>
        private enum TimerVisualState { Off, Editing, On }

        private TimerVisualState internalTimerState = TimerVisualState.Off;

        private TimerVisualState InternalTimerState
        {
            get => internalTimerState;
            set
            {
                // The three derived flags are re-announced only when the state really changes.
                if (SetAndNotify(ref internalTimerState, value))
                {
                    Notify("IsAutoStopTimer_Off");
                    Notify("IsAutoStopTimer_Editing");
                    Notify("IsAutoStopTimer_On");
                }
            }
        }

        public virtual bool IsAutoStopTimer_Off => internalTimerState == TimerVisualState.Off;
        public virtual bool IsAutoStopTimer_Editing => internalTimerState == TimerVisualState.Editing;
        public virtual bool IsAutoStopTimer_On => internalTimerState == TimerVisualState.On;

        public void editAutoStopTimer()
        {
            InternalTimerState = TimerVisualState.Editing;
        }

        /// <summary>
        /// Does nothing for zero or negative minutes, leaving the state as it was (e.g. still
        /// Editing). The deadline is relative to the duration already recorded, so 60 minutes
        /// activated at 100 s gives a deadline of 3700 s.
        /// </summary>
        public void activateAutoStopTimer()
        {
            if (AutoStopRecordingInMinutes > 0)
            {
                AutoStopTimeRemainedInSeconds = AutoStopRecordingInMinutes * 60;
                _recordingMaxDurationSecByUser = getCaptureRecordedDuration() + AutoStopTimeRemainedInSeconds;
                InternalTimerState = TimerVisualState.On;
            }
        }

        public void cancelAutoStopTimer()
        {
            InternalTimerState = TimerVisualState.Off;
        }

        #endregion

        #region RecordingSessionState

        private RecordScreenVideoSessionState state = RecordScreenVideoSessionState.Init;

        public RecordScreenVideoSessionState State
        {
            get => state;
            set
            {
                // All seven derived flags are notified before onStateChanged runs, so the subclass
                // hook sees bindings already consistent with the new state.
                if (SetAndNotify(ref state, value))
                {
                    Notify("IsState_Init");
                    Notify("IsState_AutoSetup");
                    Notify("IsState_ManualSetup");
                    Notify("IsState_Detecting");
                    Notify("IsState_Recording");
                    Notify("IsState_Finalizing");
                    Notify("IsState_Cleanup");

                    onStateChanged();
                }
            }
        }

        public virtual double MaxStickerWindowHeight => 96.0;

        public virtual bool IsState_Init => state == RecordScreenVideoSessionState.Init;
        public virtual bool IsState_AutoSetup => state == RecordScreenVideoSessionState.AutoSetup;
        public virtual bool IsState_ManualSetup => state == RecordScreenVideoSessionState.ManualSetup;
        public virtual bool IsState_Detecting => state == RecordScreenVideoSessionState.Detecting;
        public virtual bool IsState_Recording => state == RecordScreenVideoSessionState.Recording;
        public virtual bool IsState_Finalizing => state == RecordScreenVideoSessionState.Finalizing;
        public virtual bool IsState_Cleanup => state == RecordScreenVideoSessionState.Cleanup;

        #endregion RecordingSessionState

        #region CapturedItem

        private CapturedItem capturedItem;
        public CapturedItem Item
        {
            get => capturedItem;
            protected set => SetAndNotify(ref capturedItem, value);
        }

        #endregion CapturedItem

        #region Sticker

        public IRecordScreenVideoSticker Sticker { get; protected set; }

        #endregion Sticker

        #region Detection feedback for sticker

        /// <summary>
        /// Kept private so subscribers can only attach through addVideoDetectionEvents and
        /// removeVideoDetectionEvents, and raising is only done by the two methods below.
        /// </summary>
        private event Action eventVideoDetectionStarted;
        private event Action eventVideoDetectionEnded;

        public void addVideoDetectionEvents(Action videoDetectionStarted, Action videoDetectionEnded)
        {
            eventVideoDetectionStarted += videoDetectionStarted;
            eventVideoDetectionEnded += videoDetectionEnded;
        }

        public void removeVideoDetectionEvents(Action videoDetectionStarted, Action videoDetectionEnded)
        {
            eventVideoDetectionStarted -= videoDetectionStarted;
            eventVideoDetectionEnded -= videoDetectionEnded;
        }

        public void VideoDetectionStarted()
        {
            // The null check only skips the dispatch when nobody is subscribed. The handler is
            // read again inside the queued lambda with ?. because subscribers may be removed
            // before the dispatcher runs it.
            if (eventVideoDetectionStarted != null)
            {
                BelsaTra.Utils.UIDispatcher.BeginInvoke(() => { eventVideoDetectionStarted?.Invoke(); });
            }
        }
        public void VideoDetectionEnded()
        {
            if (eventVideoDetectionEnded != null)
            {
                BelsaTra.Utils.UIDispatcher.BeginInvoke(() => { eventVideoDetectionEnded?.Invoke(); });
            }
        }

        #endregion

        #region abstract

        /// <summary>
        /// Minimum top and left coordinates handed to the subclass's video detection.
        /// </summary>
        public abstract void SetVideoDetectionMinTop(int value);
        public abstract void SetVideoDetectionMinLeft(int value);

        public abstract bool DetectVideo();
        public abstract bool HasDetectedPlayback();
        /// <summary>
        /// Both durations are in seconds and are compared directly in
        /// HasRecordingReachedMaxDuration; the license value must be -1 when there is no limit.
        /// </summary>
        protected abstract int getCaptureRecordedDuration();
        protected abstract int getMaxRecordingDurationByLicense();
        public abstract bool HasRecordingStalled();
        public abstract bool IsRecording();

        /// <summary>
        /// Called after every real State change, once the IsState_* notifications have gone out.
        /// </summary>
        protected abstract void onStateChanged();

        #endregion abstract

    }
}
