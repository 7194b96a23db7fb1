/*
 * Base for audio recording sessions that publishes recording state to bindings and polls data
 * quality. OnStarted resets the first-data flag and sets quality to NoDataReceived. It then
 * restarts the no-data clock and starts a 100 ms DispatcherTimer whose every tick calls the
 * derived onDataQualityTimer, and OnStopped stops that timer. The high-speed hooking and audiobook
 * options can be enabled only while they are allowed and no audio data has arrived yet. Mute and
 * volume are not stored here but are read and written through the data model for the Audio
 * feature.
 */
namespace Capture
{
    using System;
    using System.Windows.Threading;

    public abstract class SoundRecordingBase: ManagedInterfaces.BindableObject
    {
        /// <summary>
        /// Start of the current no-data period, set again by
        /// DataQuality_NoDataReceived_Interval_Init.
        /// </summary>
        private DateTime dataQuality_NoDataReceived_StartTime = DateTime.Now;

        /// <summary>
        /// Set up by initDataQualityTimer in the constructor; it runs only between OnStarted and
        /// OnStopped.
        /// </summary>
        private DispatcherTimer dataQualityTimer = new DispatcherTimer();

        /// <summary>
        /// Reset to 0 on each start; nothing in this class increases it.
        /// </summary>
        protected int _dataQualityTimer_Ticks = 0;

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            protected set
            {
                base.SetAndNotify<bool>(ref isActive, value, "IsActive");
            }
        }
        private bool isActive;

        public bool FirstAudioDataReceived
        {
            get
            {
                return firstAudioDataReceived;
            }
            set
            {
                // Besides storing the value, notifies the two CanEnable properties, whose getters
                // depend on this flag.
                base.SetAndNotify<bool>(ref firstAudioDataReceived, value, "CanEnableHighSpeedHooking", "CanEnableOptimizationsForAudiobooks");
            }
        }
        private bool firstAudioDataReceived;

        public abstract bool IsHighSpeedHookingEnabled { get; set; }

        public bool CanHaveHighSpeedHooking
        {
            get
            {
                return this.canHaveHighSpeedHooking;
            }
            set
            {
                base.SetAndNotify<bool>(ref this.canHaveHighSpeedHooking, value, "CanHaveHighSpeedHooking", "CanEnableHighSpeedHooking");
            }
        }
        private bool canHaveHighSpeedHooking = false;
        /// <summary>
        /// Returns if HighSpeedHooking should be allowed.
        /// Not possible if data has been captured already.
        /// </summary>
        public bool CanEnableHighSpeedHooking
        {
            get
            {
                // True only while hooking is allowed and no audio data has come in. Once
                // FirstAudioDataReceived is set, it turns false even if CanHaveHighSpeedHooking
                // stays true.
                return canHaveHighSpeedHooking && !firstAudioDataReceived;
            }
        }

        public bool CanHaveOptimizationsForAudiobooks
        {
            get
            {
                return canHaveOptimizationsForAudiobooks;
            }
            set
            {
                base.SetAndNotify<bool>(ref canHaveOptimizationsForAudiobooks, value, "CanHaveOptimizationsForAudiobooks", "CanEnableOptimizationsForAudiobooks");
            }
        }
        public bool canHaveOptimizationsForAudiobooks = false;

        public abstract bool IsOptimizedForAudiobooks
        {
            get;
            set;
        }

        public bool CanEnableOptimizationsForAudiobooks
        {
            get
            {
                return canHaveOptimizationsForAudiobooks && !firstAudioDataReceived;
            }
        }

        public bool IsMuted
        {
            get
            {
                return this.captureDataModel.IsCaptureFeatureMuted(CaptureFeature.Audio);
            }

            set
            {
                // Always writes and notifies, even when the value is unchanged, unlike
                // VolumeLevel.
                this.captureDataModel.SetCaptureFeatureMuted(CaptureFeature.Audio, value);
                base.Notify("IsMuted");
            }
        }

        public int VolumeLevel
        {
            get
            {
                return this.captureDataModel.GetCaptureFeatureVolumeLevel(CaptureFeature.Audio);
            }

            set
            {
                // Writes and notifies only on a real change, comparing against the data model's
                // current level.
                if(value != captureDataModel.GetCaptureFeatureVolumeLevel(CaptureFeature.Audio))
                {
                    this.captureDataModel.SetCaptureFeatureVolumelevel(CaptureFeature.Audio, value);
                    base.Notify("VolumeLevel");
                }
            }
        }

        public ESoundRecordingDataQuality DataQuality
        {
            get
            {
                return this.dataQuality;
            }
            protected set
            {
                // Also notifies IsDataReceived, which is computed from this value.
                base.SetAndNotify<ESoundRecordingDataQuality>(ref this.dataQuality, value, "DataQuality", "IsDataReceived");
            }
        }
        private ESoundRecordingDataQuality dataQuality;

        public bool IsDataReceived
        {
            get
            {
                return DataQuality != ESoundRecordingDataQuality.NoDataReceived;
            }
        }

        public int DataQuality_NoDataReceived_Interval
        {
            get
            {
                return this.dataQuality_NoDataReceived_Interval;
            }
            protected set
            {
                base.SetAndNotify<int>(ref this.dataQuality_NoDataReceived_Interval, value, "DataQuality_NoDataReceived_Interval");
            }
        }
        private int dataQuality_NoDataReceived_Interval = 0;

        protected void DataQuality_NoDataReceived_Interval_Init()
        {
            this.dataQuality_NoDataReceived_StartTime = DateTime.Now;
            this.DataQuality_NoDataReceived_Interval = 0;
        }

        protected void DataQuality_NoDataReceived_Interval_Update()
        {
            // Whole seconds since the start time, truncated, so 2.9 seconds gives 2.
            this.DataQuality_NoDataReceived_Interval = (int)(DateTime.Now - this.dataQuality_NoDataReceived_StartTime).TotalSeconds;
        }

        public int SignalStrengthLeft
        {
            get
            {
                return this.signalStrengthLeft;
            }
            set
            {
                base.SetAndNotify<int>(ref this.signalStrengthLeft, value, "SignalStrengthLeft");
            }
        }
        private int signalStrengthLeft;

        public int SignalStrengthRight
        {
            get
            {
                return this.signalStrengthRight;
            }
            set
            {
                base.SetAndNotify<int>(ref this.signalStrengthRight, value, "SignalStrengthRight");
            }
        }
        private int signalStrengthRight;

        protected SoundRecordingBase(ICaptureDataModel dm)
        {
            this.captureDataModel = dm;
            this.initDataQualityTimer();
        }

        public void OnStarted()
        {
            // Flags and quality are reset first, then the timer and no-data clock restart, and
            // IsActive turns true last. Bindings therefore see a session with no data yet when it
            // becomes active.
            this.FirstAudioDataReceived = false;
            this.DataQuality = ESoundRecordingDataQuality.NoDataReceived;
            this.startDataQualityTimer();
            this.IsActive = true;
        }

        public void OnStopped()
        {
            this.stopDataQualityTimer();
            this.IsActive = false;
        }

        private void initDataQualityTimer()
        {
            this.dataQualityTimer.Tick += new EventHandler(this.dataQualityTimer_Tick);
            // TimeSpan(0,0,0,0,100) is 100 milliseconds, so onDataQualityTimer runs about ten
            // times a second on the dispatcher of the thread that created this object.
            this.dataQualityTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }

        private void startDataQualityTimer()
        {
            // Each start begins a new no-data period at zero seconds before the timer runs.
            this.DataQuality_NoDataReceived_Interval_Init();
            this._dataQualityTimer_Ticks = 0;
            this.dataQualityTimer.Start();
        }

        private void stopDataQualityTimer()
        {
            this.dataQualityTimer.Stop();
        }

        private void dataQualityTimer_Tick(object sender, EventArgs e)
        {
            this.onDataQualityTimer();
        }

        protected abstract void onDataQualityTimer();

        private ICaptureDataModel captureDataModel;

        public CapturedItem CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            set
            {
                base.SetAndNotify<CapturedItem>(ref this.currentItem, value, "CurrentItem");
            }
        }

        private CapturedItem currentItem;
    }
}
