/*
 * Base for video capture sessions. Starting a session clears its item list, stores the session
 * info and decides whether to show a hint that this PC is too weak for Full HD recording. Repeated
 * stops after the first are ignored until the next start. Started streams are stamped with the
 * site name and movie name quality the first time they appear, and flagged when they started
 * within five seconds of the session. While HasDebugInfo is on, a one-second DispatcherTimer
 * refreshes PerformanceInfo.DebugInfo from the shared DebugInfoRetriever, and mute and volume go
 * through the data model for the Video feature.
 */
namespace Capture
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;

    using CaptureCore;

    using ManagedInterfaces;

    using BelsaTra.Utils;

    public abstract class VideoSession : CaptureSession
    {
        public static bool SimulateVideoFailureOnPerformanceButton = false;

        public bool IsBotheredByGoogleChrome { get; protected set; }

        /// <summary>
        /// Streams that start within this span (5 seconds) after SessionStartedTime are treated as
        /// already running before recording began.
        /// </summary>
        public static TimeSpan MinSecondsToDetectIfVideoWasAlreadyRunningWhenSessionStarted = new TimeSpan(0, 0, 5);

        private bool waitingForItems = true;

        private bool hasItems;

        private CaptureCore.ICaptureCoreItem performanceInfo;

        private bool isPcTooWeakToRecordFullHd;

        private bool showPcTooWeakToRecordFullHdHint = true;

        private bool _hasDebugInfo;

        private DispatcherTimer debugInfoTimer;

        /// <summary>
        /// Items already stamped in this session. It is cleared on start and stop, and an item
        /// leaves it when its stream is removed.
        /// </summary>
        private List<CapturedItem> _allItems = new List<CapturedItem>();

        /// <summary>
        /// Lets stopCaptureSession run the base stop only once; each start resets it.
        /// </summary>
        private bool _sessionAlreadyStopped;

        protected VideoSession(ICaptureDataModel dataModel, CaptureSessionMethod sessionType,
            CaptureFeature captureFeature)
            : base(dataModel, sessionType, captureFeature)
        {
            IsBotheredByGoogleChrome = false;

            // Created stopped; only the HasDebugInfo setter starts and stops it.
            debugInfoTimer = new DispatcherTimer();
            debugInfoTimer.Interval = TimeSpan.FromSeconds(1.0);
            debugInfoTimer.Tick += debugInfoTimer_Tick;
        }

        #region CaptureSession
        public override bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            _sessionAlreadyStopped = false;

            _allItems.Clear();

            // Must be set before the hint check on the next line, because CanPlayFullHdVideo reads
            // CurrentSessionInfo.
            this.CurrentSessionInfo = sessionInfo;

            // Example: site key "InstantVideo.Amazon.com" (compared lower-case), a 1920x1080
            // screen and a 2400 MHz maximum CPU clock give true. Any other site key always gives
            // false.
            isPcTooWeakToRecordFullHd = CanPlayFullHdVideo() && !CanRecordFullHdVideo();

            return base.startCaptureSession(sessionInfo);
        }

        #region stopCaptureSession
        public override void stopCaptureSession()
        {
            if (_sessionAlreadyStopped)
            {
                return;
            }

            _sessionAlreadyStopped = true;

            base.stopCaptureSession();

            // Cleared after the base stop has run.
            _allItems.Clear();
        }
        #endregion

        #endregion

        #region WaitingForItems
        public bool HasItems
        {
            get
            {
                return hasItems;
            }
            set
            {
                base.SetAndNotify<bool>(ref hasItems, value, "HasItems", "WaitingForItems");
            }
        }

        public virtual bool WaitingForItems
        {
            get
            {
                return waitingForItems;
            }
            set
            {
                base.SetAndNotify<bool>(ref waitingForItems, value, "WaitingForItems");
            }
        }
        #endregion

        #region PerformanceInfo
        public CaptureCore.ICaptureCoreItem PerformanceInfo
        {
            get
            {
                return performanceInfo;
            }
            set
            {
                base.SetAndNotify<CaptureCore.ICaptureCoreItem>(ref performanceInfo, value, "PerformanceInfo");
            }
        }
        #endregion

        #region Hint: PcTooWeakToRecordFullHdHint
        public bool ShowPcTooWeakToRecordFullHdHint
        {
            get
            {
                // Once hidden, the hint stays hidden for this session object, since nothing in
                // this class sets showPcTooWeakToRecordFullHdHint back to true.
                return isPcTooWeakToRecordFullHd && showPcTooWeakToRecordFullHdHint;
            }
        }

        public void hideHint_PcTooWeakToRecordFullHdHint()
        {
            showPcTooWeakToRecordFullHdHint = false;

            base.Notify("ShowPcTooWeakToRecordFullHdHint");
        }

        private bool CanPlayFullHdVideo()
        {
            if (CurrentSessionInfo != null && CurrentSessionInfo.SiteSourceKey != null)
            {
                if (CurrentSessionInfo.SiteSourceKey.ToLower() == "instantvideo.amazon.com")
                {
                    if (HasFullHdDisplays())
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        private bool CanRecordFullHdVideo()
        {
            uint maxClockSpeedMhz = BelsaTra.Utils.MachineConfiguration.getCpuMaxClockSpeed();

            // if value is 0 there was something wrong with the query, so better return not false
            if (maxClockSpeedMhz == 0)
            {
                // A clock reading of 0 means the query failed and is treated as capable, so no
                // hint is shown.
                return true;
            }

            // The limit is inclusive: 2500 MHz counts as too weak, while 2501 MHz does not.
            if (maxClockSpeedMhz <= 2500)
            {
                return false;
            }

            return true;
        }
        private bool HasFullHdDisplays()
        {
            // Any one screen is enough, but both sides must reach Full HD, so 1920x1200 counts and
            // 1680x1050 does not.
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                // found a fullhd screen
                if ((screen.Bounds.Width >= 1920) && (screen.Bounds.Height >= 1080))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region VideoChannel
        public override void OnStreamCreated(CapturedItem item)
        {
            base.OnStreamCreated(item);
        }

        public override void OnStreamStarted(CapturedItem item)
        {
            // check if stream was started before the session
            if (DateTime.Now - SessionStartedTime <= MinSecondsToDetectIfVideoWasAlreadyRunningWhenSessionStarted)
            {
                // The time check runs on every start of the item, not only its first.
                item.setVideoWasAlreadyRunningWhenRecordingStarted();
            }

            // Site name and quality are copied only the first time an item starts in this session;
            // a removed item that starts again is stamped again.
            if (!_allItems.Contains(item))
            {
                if (CurrentSessionInfo != null)
                {
                    item.CoreItem.SiteHintName = CurrentSessionInfo.SiteName;
                    item.CoreItem.MovieNameQuality = CurrentSessionInfo.MovieNameQuality;
                }
                _allItems.Add(item);
            }

            base.OnStreamStarted(item);
        }

        public override void OnStreamRemoved(CapturedItem item)
        {
            _allItems.Remove(item);

            base.OnStreamRemoved(item);
        }
        #endregion

        #region Volume
        public void UpdateVolume()
        {
            // Raises change notifications so bindings read mute and volume again from the data
            // model after another part changed them.
            Notify("IsMuted");
            Notify("VolumeLevel");
        }

        public virtual bool IsMuted
        {
            get
            {
                return dataModel.IsCaptureFeatureMuted(CaptureFeature.Video);
            }

            set
            {
                // Writes and notifies only when the value actually differs from the data model.
                if (value != dataModel.IsCaptureFeatureMuted(CaptureFeature.Video))
                {
                    dataModel.SetCaptureFeatureMuted(CaptureFeature.Video, value);
                    Notify("IsMuted");
                }
            }
        }

        public virtual int VolumeLevel
        {
            get
            {
                return dataModel.GetCaptureFeatureVolumeLevel(CaptureFeature.Video);
            }

            set
            {
                if (value != dataModel.GetCaptureFeatureVolumeLevel(CaptureFeature.Video))
                {
                    dataModel.SetCaptureFeatureVolumelevel(CaptureFeature.Video, value);
                    Notify("VolumeLevel");
                }
            }
        }
        #endregion

        #region HasDebugInfo
        public bool HasDebugInfo
        {
            get { return _hasDebugInfo; }
            set 
            { 
                // The timer is started or stopped only on a real change. Turning debug info off
                // also clears PerformanceInfo.DebugInfo.
                if (_hasDebugInfo != value)
                {
                    _hasDebugInfo = value;
                    if (_hasDebugInfo == true)
                    {
                        if (!debugInfoTimer.IsEnabled)
                        {
                            debugInfoTimer.Start();
                        }
                    }
                    else
                    {
                        if (debugInfoTimer.IsEnabled)
                        {
                            debugInfoTimer.Stop();
                        }

                        if (PerformanceInfo != null)
                        {
                            PerformanceInfo.DebugInfo = null;
                        }
                    }
                }
                // Raised on every set, even when the value did not change.
                Notify("HasDebugInfo");
            }
        }

        public bool VSyncAnalysis
        {
            get 
            { 
                return dataModel.VideoDataModel.Config.VSyncAnalysis;
            }
            set 
            { 
                // Stored in the shared video config, and the next timer tick passes it to
                // Retrieve.
                dataModel.VideoDataModel.Config.VSyncAnalysis = value;
                Notify("VSyncAnalysis");
            }
        }
        #endregion

        #region DebugInfo Timer Handlers
        private void debugInfoTimer_Tick(object sender, EventArgs e)
        {
            if (PerformanceInfo != null)
            {
                // Each tick replaces DebugInfo with a new dictionary. Ticks are skipped while
                // PerformanceInfo is null, and the first one comes one second after the timer
                // starts.
                PerformanceInfo.DebugInfo = DebugInfoRetriever.Instance.Retrieve(PerformanceInfo, VSyncAnalysis);
            }
        }
        #endregion
    }
}
