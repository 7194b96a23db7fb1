/*
 * Exposes 60 capture settings as typed properties, each backed by a string key, a private value_
 * field and an entry in the store reached through Config.Instance. The mode is fixed at
 * construction. An online instance, such as the static Instance, rereads the store on every get
 * and writes it on every set, so its fields act only as a cache. An offline instance copies every
 * value into its fields once through LoadFromConfig, and touches the store again only when
 * SaveToConfig is called. RegisterConfigValues gives each key its default in the store and records
 * the key sections that IsKeyMine later matches against. ResetToDefaults goes through the property
 * setters, so it persists at once online but changes only fields offline.
 */
namespace ManagedConfig {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using BelsaTra.BaseServicesNet;

    /// <summary>
    /// A configuration class for the capture plugin
    /// </summary>
    public class CaptureConfig {
        #region Keys
        /// <summary>
        /// MACHINE.-prefixed keys. Each constant is the exact string handed to the store. Every key
        /// in both groups has one field, one property, one Register call, one LoadFromConfig line
        /// and one SaveToConfig line, so adding or renaming a setting means editing all of them in
        /// step. Changing a key's text points the setting at a different stored entry, and values
        /// kept under the old text are no longer read.
        /// </summary>
        public const string key_CheckAudioFingerprint = "MACHINE.TB_Capture.CheckAudioFingerprint";
        public const string key_KeepAudioFingerprints = "MACHINE.TB_Capture.KeepAudioFingerprints";
        public const string key_ApplyAudioWatermarking = "MACHINE.TB_Capture.ApplyAudioWatermarking";
        public const string key_RemoveSilenceAtBeginning = "MACHINE.TB_Capture.RemoveSilenceAtBeginning";
        public const string key_VideoBlacknessWhenNoCaptureWindow = "MACHINE.TB_Capture.VideoBlacknessWhenNoCaptureWindow";
        public const string key_StartPlaybackTimeout = "MACHINE.TB_Capture.StartPlaybackTimeout";
        public const string key_TrackPositionResetMillisecs = "MACHINE.TB_Capture.TrackPositionResetMillisecs";
        public const string key_ITunesMissingSecsAllowedInTrack = "MACHINE.TB_Capture.ITunesMissingSecsAllowedInTrack";
        public const string key_ITunesMissingSecsAllowedInAudibleTrack = "MACHINE.TB_Capture.ITunesMissingSecsAllowedInAudibleTrack";
        public const string key_PerfectAudioEndBias = "MACHINE.TB_Capture.PerfectAudioEndBias";
        public const string key_VideoFingerprintSearchThreshold = "MACHINE.TB_Capture.VideoFingerprintSearchThreshold";
        public const string key_VideoFingerprintSearchThresholdMax = "MACHINE.TB_Capture.VideoFingerprintSearchThresholdMax";
        public const string key_VideoFingerprintSearchThresholdFirst = "MACHINE.TB_Capture.VideoFingerprintSearchThresholdFirst";
        public const string key_VideoFingerprintMatchThresholdFullFrame = "MACHINE.TB_Capture.VideoFingerprintMatchThresholdFullFrame";
        public const string key_VideoFingerprintMatchThresholdSliced = "MACHINE.TB_Capture.VideoFingerprintMatchThresholdSliced";
        public const string key_KeepPerfectVideoData = "MACHINE.TB_Capture.KeepPerfectVideoData";
        public const string key_NewAssemblingAlgorithm = "MACHINE.TB_Capture.NewAssemblingAlgorithm";
        public const string key_UseNewFingerprintMatchingFormula = "MACHINE.TB_Capture.UseNewFingerprintMatchingFormula";
        public const string key_CompressedVideoSliceQuality = "MACHINE.TB_Capture.CompressedVideoSliceQuality";
        public const string key_VideoSliceType = "MACHINE.TB_Capture.VideoSliceType";
        public const string key_AnalyzeVideoAssembling = "MACHINE.TB_Capture.AnalyzeVideoAssembling";
        public const string key_AnalyzeVideoCapturing = "MACHINE.TB_Capture.AnalyzeVideoCapturing";
        public const string key_AnalyzeVideoCapturingAudioSilenceThreshold = "MACHINE.TB_Capture.AnalyzeVideoCapturingAudioSilenceThreshold";
        public const string key_MediaRevocationBaseUrl = "MACHINE.TB_Capture.MediaRevocationBaseUrl";
        public const string key_DebugForceStopPauseAtStart = "MACHINE.TB_Capture.DebugForceStopPauseAtStart";
        public const string key_DebugDisableScreenEnhancements = "MACHINE.TB_Capture.DebugDisableScreenEnhancements";
        public const string key_DebugExtractFrameValue = "MACHINE.TB_Capture.DebugExtractFrameValue";
        public const string key_DebugSynchcronizedVideoEncoderForceStopTimeout = "MACHINE.TB_Capture.DebugSynchcronizedVideoEncoderForceStopTimeout";
        public const string key_CapturePriority = "MACHINE.TB_Capture.CapturePriority";

        /// <summary>
        /// USER.-prefixed keys follow the same pattern as the MACHINE. group above. The prefix is
        /// simply part of the string, and AddMyKey relies on ConfigChangeEventArgs.SplitKey to pull
        /// a section out of it for IsKeyMine.
        /// </summary>
        public const string key_FullScreenMode = "USER.TB_Capture.FullScreenMode";
        public const string key_DebugFullScreenMode = "USER.TB_Capture.DebugFullScreenMode";
        public const string key_PerfectAudio = "USER.TB_Capture.PerfectAudio";
        public const string key_PerfectAudioRetryCount = "USER.TB_Capture.PerfectAudioRetryCount";
        public const string key_PerfectAudioForce1XSpeed = "USER.TB_Capture.PerfectAudioForce1XSpeed";
        public const string key_AudiobookSplitIntoChapters = "USER.TB_Capture.AudiobookSplitIntoChapters";
        public const string key_AudiobookChapterMinDuration = "USER.TB_Capture.AudiobookChapterMinDuration";
        public const string key_AudiobookChapterSilenceSeparatorMinDuration = "USER.TB_Capture.AudiobookChapterSilenceSeparatorMinDuration";
        public const string key_AudiobookMinOriginalAudioBitrate = "USER.TB_Capture.AudiobookMinOriginalAudioBitrate";
        public const string key_PerfectVideoPassCount = "USER.TB_Capture.PerfectVideoPassCount";
        public const string key_PerfectVideoCaptureMode = "USER.TB_Capture.PerfectVideoCaptureMode";
        public const string key_VideoSliceAutomatically = "USER.TB_Capture.VideoSliceAutomatically";
        public const string key_CompleteVideoWhenRecordingCanceled = "USER.TB_Capture.CompleteVideoWhenRecordingCanceled";
        public const string key_PlayerVolumeLevelInBatchModeEnabled = "USER.TB_Capture.PlayerVolumeLevelInBatchModeEnabled";
        public const string key_PlayerVolumeLevelInBatchMode = "USER.TB_Capture.PlayerVolumeLevelInBatchMode";
        public const string key_FirstTimeBatchingWithWmp = "USER.TB_Capture.FirstTimeBatchingWithWmp";
        public const string key_FirstTimeBatchingVideoWithItunes = "USER.TB_Capture.FirstTimeBatchingVideoWithItunes";
        public const string key_FirstTimeBatchingAudioWithItunes = "USER.TB_Capture.FirstTimeBatchingAudioWithItunes";
        public const string key_ShowProtectedVideoConversionWarning = "USER.TB_Capture.ShowProtectedVideoConversionWarning";
        public const string key_ShowUnregisterFiltersWarning = "USER.TB_Capture.ShowUnregisterFiltersWarning";
        public const string key_FreeformVideoXOffset = "USER.TB_Capture.FreeformVideoXOffset";
        public const string key_FreeformVideoYOffset = "USER.TB_Capture.FreeformVideoYOffset";
        public const string key_FreeformVideoWidth = "USER.TB_Capture.FreeformVideoWidth";
        public const string key_FreeformVideoHeight = "USER.TB_Capture.FreeformVideoHeight";
        public const string key_FreeformCaptureFullscreen = "USER.TB_Capture.FreeformCaptureFullscreen";
        public const string key_FreeformCaptureStopTimerIntervalMinutes = "USER.TB_Capture.FreeformCaptureStopTimerIntervalMinutes";
        public const string key_FreeformCaptureStopTimerMinutes = "USER.TB_Capture.FreeformCaptureStopTimerMinutes";
        public const string key_DVDRecorderAvailableOnWin8OrLater = "USER.TB_Capture.DVDRecorderAvailableOnWin8OrLater";
        public const string key_VideoFPS = "USER.TB_Capture.VideoFPS";
        public const string key_VideoResolution = "USER.TB_Capture.VideoResolution";
        public const string key_PerfectVideo = "USER.TB_Capture.PerfectVideo";
        #endregion

        #region Variables
        /// <summary>
        /// Store handle taken from Config.Instance in the constructor. Every property,
        /// LoadFromConfig and SaveToConfig go through it, while RegisterConfigValues calls
        /// Config.Instance directly instead.
        /// </summary>
        private IConfig config;

        /// <summary>
        /// Set once by the constructor and never changed. True makes every property read or write
        /// the store on each access; false makes the value_ fields the only copy until SaveToConfig
        /// runs.
        /// </summary>
        private bool onlineMode;
        /// <summary>
        /// One backing field per key, typed to match the accessor used for it: Is for bool, GetInt
        /// for int, GetDouble for double, GetString for string. Online they hold only the last
        /// value read or set through this object, and the type's default for keys never touched;
        /// offline they hold the LoadFromConfig snapshot plus any local edits.
        /// </summary>
        private int value_CheckAudioFingerprint;
        private bool value_KeepAudioFingerprints;
        private bool value_ApplyAudioWatermarking;
        private bool value_RemoveSilenceAtBeginning;
        private bool value_VideoBlacknessWhenNoCaptureWindow;
        private int value_StartPlaybackTimeout;
        private int value_TrackPositionResetMillisecs;
        private int value_ITunesMissingSecsAllowedInTrack;
        private int value_ITunesMissingSecsAllowedInAudibleTrack;
        private int value_PerfectAudioEndBias;
        private int value_VideoFingerprintSearchThreshold;
        private int value_VideoFingerprintSearchThresholdMax;
        private int value_VideoFingerprintSearchThresholdFirst;
        private double value_VideoFingerprintMatchThresholdFullFrame;
        private double value_VideoFingerprintMatchThresholdSliced;
        private bool value_KeepPerfectVideoData;
        private bool value_NewAssemblingAlgorithm;
        private bool value_UseNewFingerprintMatchingFormula;
        private int value_CompressedVideoSliceQuality;
        private int value_VideoSliceType;
        private bool value_AnalyzeVideoAssembling;
        private bool value_AnalyzeVideoCapturing;
        private int value_AnalyzeVideoCapturingAudioSilenceThreshold;
        /// <summary>
        /// One of the two string fields. Both stay null on an online object until their property is
        /// first read or set.
        /// </summary>
        private string value_MediaRevocationBaseUrl;
        private int value_DebugForceStopPauseAtStart;
        private bool value_DebugDisableScreenEnhancements;
        private bool value_DebugExtractFrameValue;
        private int value_DebugSynchcronizedVideoEncoderForceStopTimeout;
        private string value_CapturePriority;
        private bool value_FullScreenMode;
        private bool value_DebugFullScreenMode;
        private bool value_PerfectAudio;
        private int value_PerfectAudioRetryCount;
        private bool value_PerfectAudioForce1XSpeed;
        private bool value_AudiobookSplitIntoChapters;
        private int value_AudiobookChapterMinDuration;
        private int value_AudiobookChapterSilenceSeparatorMinDuration;
        private int value_AudiobookMinOriginalAudioBitrate;
        private int value_PerfectVideoPassCount;
        private int value_PerfectVideoCaptureMode;
        private bool value_VideoSliceAutomatically;
        private bool value_CompleteVideoWhenRecordingCanceled;
        private bool value_PlayerVolumeLevelInBatchModeEnabled;
        private int value_PlayerVolumeLevelInBatchMode;
        private bool value_FirstTimeBatchingWithWmp;
        private bool value_FirstTimeBatchingVideoWithItunes;
        private bool value_FirstTimeBatchingAudioWithItunes;
        private bool value_ShowProtectedVideoConversionWarning;
        private bool value_ShowUnregisterFiltersWarning;
        private int value_FreeformVideoXOffset;
        private int value_FreeformVideoYOffset;
        private int value_FreeformVideoWidth;
        private int value_FreeformVideoHeight;
        private bool value_FreeformCaptureFullscreen;
        private int value_FreeformCaptureStopTimerIntervalMinutes;
        private int value_FreeformCaptureStopTimerMinutes;
        private bool value_DVDRecorderAvailableOnWin8OrLater;
        /// <summary>
        /// Together with the two match thresholds, these are the only double fields. They must stay
        /// double because their keys are read with GetDouble and registered with double literals.
        /// </summary>
        private double value_VideoFPS;
        private int value_VideoResolution;
        private bool value_PerfectVideo;
        #endregion

        #region Singleton
        /// <summary>
        /// Runs once, before the first use of the type, and builds the shared object in online
        /// mode. So LoadFromConfig is skipped for it, and every access through Instance goes
        /// straight to the store.
        /// </summary>
        static CaptureConfig() {
            Instance = new CaptureConfig(true);
        }
        /// <summary>
        /// Only the static constructor assigns this, so every caller of Instance gets the same
        /// online object. Separate offline snapshots are made with new CaptureConfig().
        /// </summary>
        public static CaptureConfig Instance { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Create a new config. If onlineMode is passed in properties will always read and write values within the config.
        /// Otherwise variables will be initialized when this constructor is called.
        /// </summary>
        /// <param name="onlineMode">Should config be used in onlineMode</param>
        public CaptureConfig(bool onlineMode = false) {
            // The reference is captured once. Later reads and writes by this object use the store
            // it saw here, even if Config.Instance were to return a different one afterwards.
            config = BelsaTra.BaseServicesNet.Config.Instance;
            this.onlineMode = onlineMode;
            // Offline construction copies all 60 values now. Example: StartPlaybackTimeout holds
            // 60 when an offline object is built, and Instance.StartPlaybackTimeout = 90 runs
            // afterwards; the offline object still returns 60, because its getter never reads the
            // store again.
            if(!onlineMode) {
                LoadFromConfig();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers every key with its default and, pair by pair, hands the same key to AddMyKey.
        /// The type of each literal picks the Register overload: 5.00, 20.00 and 25.00 are doubles
        /// to match the GetDouble reads, quoted defaults are strings, and the rest are ints or
        /// bools. ResetToDefaults repeats these defaults as separate literals. Checked key by key,
        /// the two lists currently agree.
        /// </summary>
        public void RegisterConfigValues() {
            // Register is called on Config.Instance, not on the config field. The sections
            // gathered by AddMyKey go into this object's mySections only, so IsKeyMine answers
            // only for keys registered through the same object.
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_CheckAudioFingerprint, 0);
            AddMyKey(key_CheckAudioFingerprint);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_KeepAudioFingerprints, false);
            AddMyKey(key_KeepAudioFingerprints);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_ApplyAudioWatermarking, false);
            AddMyKey(key_ApplyAudioWatermarking);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_RemoveSilenceAtBeginning, false);
            AddMyKey(key_RemoveSilenceAtBeginning);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoBlacknessWhenNoCaptureWindow, true);
            AddMyKey(key_VideoBlacknessWhenNoCaptureWindow);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_StartPlaybackTimeout, 60);
            AddMyKey(key_StartPlaybackTimeout);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_TrackPositionResetMillisecs, 200);
            AddMyKey(key_TrackPositionResetMillisecs);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_ITunesMissingSecsAllowedInTrack, 60);
            AddMyKey(key_ITunesMissingSecsAllowedInTrack);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_ITunesMissingSecsAllowedInAudibleTrack, 1000);
            AddMyKey(key_ITunesMissingSecsAllowedInAudibleTrack);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectAudioEndBias, 300);
            AddMyKey(key_PerfectAudioEndBias);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFingerprintSearchThreshold, 25);
            AddMyKey(key_VideoFingerprintSearchThreshold);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFingerprintSearchThresholdMax, 100);
            AddMyKey(key_VideoFingerprintSearchThresholdMax);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFingerprintSearchThresholdFirst, 50);
            AddMyKey(key_VideoFingerprintSearchThresholdFirst);
            // The fractional literal is what makes this a double registration. Writing 5 instead
            // would pass an int for a key the property reads with GetDouble.
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFingerprintMatchThresholdFullFrame, 5.00);
            AddMyKey(key_VideoFingerprintMatchThresholdFullFrame);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFingerprintMatchThresholdSliced, 20.00);
            AddMyKey(key_VideoFingerprintMatchThresholdSliced);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_KeepPerfectVideoData, false);
            AddMyKey(key_KeepPerfectVideoData);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_NewAssemblingAlgorithm, true);
            AddMyKey(key_NewAssemblingAlgorithm);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_UseNewFingerprintMatchingFormula, true);
            AddMyKey(key_UseNewFingerprintMatchingFormula);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_CompressedVideoSliceQuality, 90);
            AddMyKey(key_CompressedVideoSliceQuality);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoSliceType, 2);
            AddMyKey(key_VideoSliceType);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AnalyzeVideoAssembling, false);
            AddMyKey(key_AnalyzeVideoAssembling);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AnalyzeVideoCapturing, false);
            AddMyKey(key_AnalyzeVideoCapturing);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AnalyzeVideoCapturingAudioSilenceThreshold, 4);
            AddMyKey(key_AnalyzeVideoCapturingAudioSilenceThreshold);
            // ResetToDefaults repeats this default string word for word. Changing one copy without
            // the other makes a reset disagree with a fresh registration.
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_MediaRevocationBaseUrl, "http://media-service.example/revocation");
            AddMyKey(key_MediaRevocationBaseUrl);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DebugForceStopPauseAtStart, -1);
            AddMyKey(key_DebugForceStopPauseAtStart);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DebugDisableScreenEnhancements, true);
            AddMyKey(key_DebugDisableScreenEnhancements);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DebugExtractFrameValue, false);
            AddMyKey(key_DebugExtractFrameValue);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DebugSynchcronizedVideoEncoderForceStopTimeout, 120000);
            AddMyKey(key_DebugSynchcronizedVideoEncoderForceStopTimeout);
            // Default for a free-form string setting. Nothing in this class limits CapturePriority
            // to particular words.
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_CapturePriority, "normal");
            AddMyKey(key_CapturePriority);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FullScreenMode, false);
            AddMyKey(key_FullScreenMode);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DebugFullScreenMode, false);
            AddMyKey(key_DebugFullScreenMode);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectAudio, false);
            AddMyKey(key_PerfectAudio);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectAudioRetryCount, 3);
            AddMyKey(key_PerfectAudioRetryCount);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectAudioForce1XSpeed, false);
            AddMyKey(key_PerfectAudioForce1XSpeed);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AudiobookSplitIntoChapters, false);
            AddMyKey(key_AudiobookSplitIntoChapters);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AudiobookChapterMinDuration, 1800);
            AddMyKey(key_AudiobookChapterMinDuration);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AudiobookChapterSilenceSeparatorMinDuration, 3);
            AddMyKey(key_AudiobookChapterSilenceSeparatorMinDuration);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_AudiobookMinOriginalAudioBitrate, 40);
            AddMyKey(key_AudiobookMinOriginalAudioBitrate);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectVideoPassCount, 1);
            AddMyKey(key_PerfectVideoPassCount);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectVideoCaptureMode, 0);
            AddMyKey(key_PerfectVideoCaptureMode);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoSliceAutomatically, true);
            AddMyKey(key_VideoSliceAutomatically);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_CompleteVideoWhenRecordingCanceled, false);
            AddMyKey(key_CompleteVideoWhenRecordingCanceled);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PlayerVolumeLevelInBatchModeEnabled, true);
            AddMyKey(key_PlayerVolumeLevelInBatchModeEnabled);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PlayerVolumeLevelInBatchMode, 100);
            AddMyKey(key_PlayerVolumeLevelInBatchMode);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FirstTimeBatchingWithWmp, true);
            AddMyKey(key_FirstTimeBatchingWithWmp);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FirstTimeBatchingVideoWithItunes, true);
            AddMyKey(key_FirstTimeBatchingVideoWithItunes);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FirstTimeBatchingAudioWithItunes, true);
            AddMyKey(key_FirstTimeBatchingAudioWithItunes);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_ShowProtectedVideoConversionWarning, true);
            AddMyKey(key_ShowProtectedVideoConversionWarning);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_ShowUnregisterFiltersWarning, true);
            AddMyKey(key_ShowUnregisterFiltersWarning);
            // The four freeform rectangle values are separate keys, registered, loaded and saved
            // one by one. Changing the region therefore means setting four properties.
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformVideoXOffset, 3);
            AddMyKey(key_FreeformVideoXOffset);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformVideoYOffset, 63);
            AddMyKey(key_FreeformVideoYOffset);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformVideoWidth, 320);
            AddMyKey(key_FreeformVideoWidth);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformVideoHeight, 240);
            AddMyKey(key_FreeformVideoHeight);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformCaptureFullscreen, false);
            AddMyKey(key_FreeformCaptureFullscreen);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformCaptureStopTimerIntervalMinutes, 600);
            AddMyKey(key_FreeformCaptureStopTimerIntervalMinutes);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_FreeformCaptureStopTimerMinutes, 60);
            AddMyKey(key_FreeformCaptureStopTimerMinutes);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_DVDRecorderAvailableOnWin8OrLater, false);
            AddMyKey(key_DVDRecorderAvailableOnWin8OrLater);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoFPS, 25.00);
            AddMyKey(key_VideoFPS);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_VideoResolution, 0);
            AddMyKey(key_VideoResolution);
            BelsaTra.BaseServicesNet.Config.Instance.Register(key_PerfectVideo, false);
            AddMyKey(key_PerfectVideo);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Fingerprint calculation mode - use 0 for getting fingerprint after recording, use 1 for getting fingerprint before recording
        /// </summary>
        public int CheckAudioFingerprint {
            // Every getter in the class follows this shape. Online, it rereads the store with the
            // accessor for the key's type and overwrites the field, so the result reflects changes
            // made by any other writer. Offline, it returns the field untouched. There is no
            // caching between online calls: each get is a fresh store read.
            get {
                if(onlineMode) {
                    // The summary names 0 and 1 as the meaningful values, and 0 is the registered
                    // default. Neither get nor set rejects other integers.
                    value_CheckAudioFingerprint = config.GetInt(key_CheckAudioFingerprint);
                }
                return value_CheckAudioFingerprint;
            }
            // Every setter updates the field first and only then, online, writes the same value to
            // the store, so field and store agree after an online set. Offline, the store is left
            // alone until SaveToConfig. ResetToDefaults relies on this same path.
            set {
                value_CheckAudioFingerprint = value;
                if(onlineMode) {
                    config.Set(key_CheckAudioFingerprint, value_CheckAudioFingerprint);
                }
            }
        }
        /// <summary>
        /// Should the fingerprint be kept
        /// </summary>
        public bool KeepAudioFingerprints {
            // Booleans are read through config.Is. The registered default here is false.
            get {
                if(onlineMode) {
                    value_KeepAudioFingerprints = config.Is(key_KeepAudioFingerprints);
                }
                return value_KeepAudioFingerprints;
            }
            set {
                value_KeepAudioFingerprints = value;
                if(onlineMode) {
                    config.Set(key_KeepAudioFingerprints, value_KeepAudioFingerprints);
                }
            }
        }
        /// <summary>
        /// Should the output be watermarked
        /// </summary>
        public bool ApplyAudioWatermarking {
            // Default false. Online, the value returned is whatever the store holds at the moment
            // of the get.
            get {
                if(onlineMode) {
                    value_ApplyAudioWatermarking = config.Is(key_ApplyAudioWatermarking);
                }
                return value_ApplyAudioWatermarking;
            }
            set {
                value_ApplyAudioWatermarking = value;
                if(onlineMode) {
                    config.Set(key_ApplyAudioWatermarking, value_ApplyAudioWatermarking);
                }
            }
        }
        /// <summary>
        /// Should the beginning of the record be removed if it contains silence
        /// </summary>
        public bool RemoveSilenceAtBeginning {
            // Default false. Online, two gets in a row can return different values if the store
            // changes in between. A caller that needs one consistent value for a whole operation
            // should read it once and keep it.
            get {
                if(onlineMode) {
                    value_RemoveSilenceAtBeginning = config.Is(key_RemoveSilenceAtBeginning);
                }
                return value_RemoveSilenceAtBeginning;
            }
            set {
                value_RemoveSilenceAtBeginning = value;
                if(onlineMode) {
                    config.Set(key_RemoveSilenceAtBeginning, value_RemoveSilenceAtBeginning);
                }
            }
        }
        /// <summary>
        /// When capture window is trying to capture blank screen should black be shown instead
        /// </summary>
        public bool VideoBlacknessWhenNoCaptureWindow {
            // Default true. It is one of the bool settings that start enabled.
            get {
                if(onlineMode) {
                    value_VideoBlacknessWhenNoCaptureWindow = config.Is(key_VideoBlacknessWhenNoCaptureWindow);
                }
                return value_VideoBlacknessWhenNoCaptureWindow;
            }
            set {
                value_VideoBlacknessWhenNoCaptureWindow = value;
                if(onlineMode) {
                    config.Set(key_VideoBlacknessWhenNoCaptureWindow, value_VideoBlacknessWhenNoCaptureWindow);
                }
            }
        }
        /// <summary>
        /// Timeout to wait for start playback
        /// </summary>
        public int StartPlaybackTimeout {
            // Registered default 60. The value passes through as is, with no lower bound, so 0 or
            // a negative number reaches callers unchanged.
            get {
                if(onlineMode) {
                    value_StartPlaybackTimeout = config.GetInt(key_StartPlaybackTimeout);
                }
                return value_StartPlaybackTimeout;
            }
            set {
                value_StartPlaybackTimeout = value;
                if(onlineMode) {
                    config.Set(key_StartPlaybackTimeout, value_StartPlaybackTimeout);
                }
            }
        }
        /// <summary>
        /// Time after which tracking can be resumed
        /// </summary>
        public int TrackPositionResetMillisecs {
            // The name gives milliseconds; the default of 200 is one fifth of a second.
            get {
                if(onlineMode) {
                    value_TrackPositionResetMillisecs = config.GetInt(key_TrackPositionResetMillisecs);
                }
                return value_TrackPositionResetMillisecs;
            }
            set {
                value_TrackPositionResetMillisecs = value;
                if(onlineMode) {
                    config.Set(key_TrackPositionResetMillisecs, value_TrackPositionResetMillisecs);
                }
            }
        }
        /// <summary>
        /// (used for debugging) at how many secs should play position get reset to zero and track resample forced
        /// </summary>
        public int ITunesMissingSecsAllowedInTrack {
            // Default 60 here, against 1000 for the AudibleTrack variant below. The two are stored
            // and read independently, so nothing keeps one below the other.
            get {
                if(onlineMode) {
                    value_ITunesMissingSecsAllowedInTrack = config.GetInt(key_ITunesMissingSecsAllowedInTrack);
                }
                return value_ITunesMissingSecsAllowedInTrack;
            }
            set {
                value_ITunesMissingSecsAllowedInTrack = value;
                if(onlineMode) {
                    config.Set(key_ITunesMissingSecsAllowedInTrack, value_ITunesMissingSecsAllowedInTrack);
                }
            }
        }
        /// <summary>
        /// (used for debugging) after how many secs should we give up trying to recover and relaunch itunes
        /// </summary>
        public int ITunesMissingSecsAllowedInAudibleTrack {
            // Default 1000. As with its sibling, the setter accepts any int.
            get {
                if(onlineMode) {
                    value_ITunesMissingSecsAllowedInAudibleTrack = config.GetInt(key_ITunesMissingSecsAllowedInAudibleTrack);
                }
                return value_ITunesMissingSecsAllowedInAudibleTrack;
            }
            set {
                value_ITunesMissingSecsAllowedInAudibleTrack = value;
                if(onlineMode) {
                    config.Set(key_ITunesMissingSecsAllowedInAudibleTrack, value_ITunesMissingSecsAllowedInAudibleTrack);
                }
            }
        }
        /// <summary>
        /// Integer setting with no summary. It is registered with default 300, read through GetInt,
        /// and has the same online/offline shape as the other properties.
        /// </summary>
        public int PerfectAudioEndBias {
            get {
                if(onlineMode) {
                    value_PerfectAudioEndBias = config.GetInt(key_PerfectAudioEndBias);
                }
                return value_PerfectAudioEndBias;
            }
            set {
                value_PerfectAudioEndBias = value;
                if(onlineMode) {
                    config.Set(key_PerfectAudioEndBias, value_PerfectAudioEndBias);
                }
            }
        }
        /// <summary>
        /// Search through fingerprints threshold - value indicating minimal percentage of fingerprints that needs to mach slice for slice to be confirmed, value here indicates amount of percentage to go below minimal
        /// </summary>
        public int VideoFingerprintSearchThreshold {
            // The three search thresholds default to 25, 100 for Max and 50 for First. They are
            // independent keys, and this class does not check that this value stays at or below
            // Max.
            get {
                if(onlineMode) {
                    value_VideoFingerprintSearchThreshold = config.GetInt(key_VideoFingerprintSearchThreshold);
                }
                return value_VideoFingerprintSearchThreshold;
            }
            set {
                value_VideoFingerprintSearchThreshold = value;
                if(onlineMode) {
                    config.Set(key_VideoFingerprintSearchThreshold, value_VideoFingerprintSearchThreshold);
                }
            }
        }
        /// <summary>
        /// Search through fingerprints threshold max
        /// </summary>
        public int VideoFingerprintSearchThresholdMax {
            // Default 100, the largest of the three search threshold defaults.
            get {
                if(onlineMode) {
                    value_VideoFingerprintSearchThresholdMax = config.GetInt(key_VideoFingerprintSearchThresholdMax);
                }
                return value_VideoFingerprintSearchThresholdMax;
            }
            set {
                value_VideoFingerprintSearchThresholdMax = value;
                if(onlineMode) {
                    config.Set(key_VideoFingerprintSearchThresholdMax, value_VideoFingerprintSearchThresholdMax);
                }
            }
        }
        /// <summary>
        /// Search through fingerprints threshold first
        /// </summary>
        public int VideoFingerprintSearchThresholdFirst {
            // Default 50, between the plain threshold's 25 and Max's 100.
            get {
                if(onlineMode) {
                    value_VideoFingerprintSearchThresholdFirst = config.GetInt(key_VideoFingerprintSearchThresholdFirst);
                }
                return value_VideoFingerprintSearchThresholdFirst;
            }
            set {
                value_VideoFingerprintSearchThresholdFirst = value;
                if(onlineMode) {
                    config.Set(key_VideoFingerprintSearchThresholdFirst, value_VideoFingerprintSearchThresholdFirst);
                }
            }
        }
        /// <summary>
        /// Threshold for determining if slice is confirmed in full frame matching
        /// </summary>
        public double VideoFingerprintMatchThresholdFullFrame {
            // Read with GetDouble. The default is 5.00 for full-frame matching, against 20.00 for
            // sliced matching below.
            get {
                if(onlineMode) {
                    value_VideoFingerprintMatchThresholdFullFrame = config.GetDouble(key_VideoFingerprintMatchThresholdFullFrame);
                }
                return value_VideoFingerprintMatchThresholdFullFrame;
            }
            set {
                value_VideoFingerprintMatchThresholdFullFrame = value;
                if(onlineMode) {
                    config.Set(key_VideoFingerprintMatchThresholdFullFrame, value_VideoFingerprintMatchThresholdFullFrame);
                }
            }
        }
        /// <summary>
        /// Threshold for determining if slice is confirmed in slice matching
        /// </summary>
        public double VideoFingerprintMatchThresholdSliced {
            // Default 20.00. It is stored as a double, like the full-frame threshold, so
            // fractional values can be set through this property.
            get {
                if(onlineMode) {
                    value_VideoFingerprintMatchThresholdSliced = config.GetDouble(key_VideoFingerprintMatchThresholdSliced);
                }
                return value_VideoFingerprintMatchThresholdSliced;
            }
            set {
                value_VideoFingerprintMatchThresholdSliced = value;
                if(onlineMode) {
                    config.Set(key_VideoFingerprintMatchThresholdSliced, value_VideoFingerprintMatchThresholdSliced);
                }
            }
        }
        /// <summary>
        /// Do we, for whatever reason, want to keep perfect video data content.
        /// </summary>
        public bool KeepPerfectVideoData {
            // Default false. Offline, a change takes effect in the store only through
            // SaveToConfig.
            get {
                if(onlineMode) {
                    value_KeepPerfectVideoData = config.Is(key_KeepPerfectVideoData);
                }
                return value_KeepPerfectVideoData;
            }
            set {
                value_KeepPerfectVideoData = value;
                if(onlineMode) {
                    config.Set(key_KeepPerfectVideoData, value_KeepPerfectVideoData);
                }
            }
        }
        /// <summary>
        /// New assembling algorithm with full frame matching fingerprints and bisecting in sequence depending on matches (DEBUG KEY)
        /// </summary>
        public bool NewAssemblingAlgorithm {
            // Default true. The property only stores the flag; choosing an algorithm from it is
            // left to callers.
            get {
                if(onlineMode) {
                    value_NewAssemblingAlgorithm = config.Is(key_NewAssemblingAlgorithm);
                }
                return value_NewAssemblingAlgorithm;
            }
            set {
                value_NewAssemblingAlgorithm = value;
                if(onlineMode) {
                    config.Set(key_NewAssemblingAlgorithm, value_NewAssemblingAlgorithm);
                }
            }
        }
        /// <summary>
        /// Should the new fingerprint matching formula be used on the new fingerprint matching algorithm. 
        /// When turned off calculates difference between first and last fingerprint and checks if it exceeds threshold specified above. 
        /// When turned on uses comparing of each fingerprint and applies formula depicted in fingerprint class.
        /// </summary>
        public bool UseNewFingerprintMatchingFormula {
            // Default true. Per its summary it decides how the thresholds above are applied, but
            // here it is just a bool passed to and from the store.
            get {
                if(onlineMode) {
                    value_UseNewFingerprintMatchingFormula = config.Is(key_UseNewFingerprintMatchingFormula);
                }
                return value_UseNewFingerprintMatchingFormula;
            }
            set {
                value_UseNewFingerprintMatchingFormula = value;
                if(onlineMode) {
                    config.Set(key_UseNewFingerprintMatchingFormula, value_UseNewFingerprintMatchingFormula);
                }
            }
        }
        /// <summary>
        /// Set the compressed quality of the video slice, when using compressed slice type
        /// </summary>
        public int CompressedVideoSliceQuality {
            // Default 90, alongside a VideoSliceType default of 2. The summary ties it to a
            // compressed slice type, but this class reads the two keys independently and never
            // relates them.
            get {
                if(onlineMode) {
                    value_CompressedVideoSliceQuality = config.GetInt(key_CompressedVideoSliceQuality);
                }
                return value_CompressedVideoSliceQuality;
            }
            set {
                value_CompressedVideoSliceQuality = value;
                if(onlineMode) {
                    config.Set(key_CompressedVideoSliceQuality, value_CompressedVideoSliceQuality);
                }
            }
        }
        /// <summary>
        /// Set type for video slice data
        /// </summary>
        public int VideoSliceType {
            // Integer code with default 2. The class attaches no meaning to the numbers and stores
            // any int it is given.
            get {
                if(onlineMode) {
                    value_VideoSliceType = config.GetInt(key_VideoSliceType);
                }
                return value_VideoSliceType;
            }
            set {
                value_VideoSliceType = value;
                if(onlineMode) {
                    config.Set(key_VideoSliceType, value_VideoSliceType);
                }
            }
        }
        /// <summary>
        /// Generate analyzation file containing information about slices after assembling has completed (DEBUG KEY)
        /// </summary>
        public bool AnalyzeVideoAssembling {
            // Default false. Like the other flags marked as debug keys, it uses the same get/set
            // path as ordinary settings.
            get {
                if(onlineMode) {
                    value_AnalyzeVideoAssembling = config.Is(key_AnalyzeVideoAssembling);
                }
                return value_AnalyzeVideoAssembling;
            }
            set {
                value_AnalyzeVideoAssembling = value;
                if(onlineMode) {
                    config.Set(key_AnalyzeVideoAssembling, value_AnalyzeVideoAssembling);
                }
            }
        }
        /// <summary>
        /// Generate analyzation file containing information about slices while capturing (DEBUG KEY)
        /// </summary>
        public bool AnalyzeVideoCapturing {
            // Default false. It is independent of AnalyzeVideoAssembling; either flag can be on
            // without the other.
            get {
                if(onlineMode) {
                    value_AnalyzeVideoCapturing = config.Is(key_AnalyzeVideoCapturing);
                }
                return value_AnalyzeVideoCapturing;
            }
            set {
                value_AnalyzeVideoCapturing = value;
                if(onlineMode) {
                    config.Set(key_AnalyzeVideoCapturing, value_AnalyzeVideoCapturing);
                }
            }
        }
        /// <summary>
        /// Analyze video capturing audio silence threshold (DEBUG KEY)
        /// </summary>
        public int AnalyzeVideoCapturingAudioSilenceThreshold {
            // Default 4, read through GetInt. The property does not depend on
            // AnalyzeVideoCapturing being true.
            get {
                if(onlineMode) {
                    value_AnalyzeVideoCapturingAudioSilenceThreshold = config.GetInt(key_AnalyzeVideoCapturingAudioSilenceThreshold);
                }
                return value_AnalyzeVideoCapturingAudioSilenceThreshold;
            }
            set {
                value_AnalyzeVideoCapturingAudioSilenceThreshold = value;
                if(onlineMode) {
                    config.Set(key_AnalyzeVideoCapturingAudioSilenceThreshold, value_AnalyzeVideoCapturingAudioSilenceThreshold);
                }
            }
        }
        /// <summary>
        /// Base URL for the server handling media revocation
        /// </summary>
        public string MediaRevocationBaseUrl {
            // Read with GetString. Offline, the field keeps the string loaded at construction even
            // if the store changes later.
            get {
                if(onlineMode) {
                    value_MediaRevocationBaseUrl = config.GetString(key_MediaRevocationBaseUrl);
                }
                return value_MediaRevocationBaseUrl;
            }
            // Stores whatever string it is given, null included, with no format check. Online it
            // goes to config.Set as is.
            set {
                value_MediaRevocationBaseUrl = value;
                if(onlineMode) {
                    config.Set(key_MediaRevocationBaseUrl, value_MediaRevocationBaseUrl);
                }
            }
        }
        /// <summary>
        /// Force stopping of the record after getting past assembling state for a set amount of (DEBUG KEY)
        /// </summary>
        public int DebugForceStopPauseAtStart {
            // Default -1, the only negative default registered in the class. The property passes
            // it through unchanged.
            get {
                if(onlineMode) {
                    value_DebugForceStopPauseAtStart = config.GetInt(key_DebugForceStopPauseAtStart);
                }
                return value_DebugForceStopPauseAtStart;
            }
            set {
                value_DebugForceStopPauseAtStart = value;
                if(onlineMode) {
                    config.Set(key_DebugForceStopPauseAtStart, value_DebugForceStopPauseAtStart);
                }
            }
        }
        /// <summary>
        /// Disable screen enhancements (DEBUG KEY)
        /// </summary>
        public bool DebugDisableScreenEnhancements {
            // Default true. This debug flag therefore starts switched on, unlike the other Debug
            // keys, which default to false or to a number.
            get {
                if(onlineMode) {
                    value_DebugDisableScreenEnhancements = config.Is(key_DebugDisableScreenEnhancements);
                }
                return value_DebugDisableScreenEnhancements;
            }
            set {
                value_DebugDisableScreenEnhancements = value;
                if(onlineMode) {
                    config.Set(key_DebugDisableScreenEnhancements, value_DebugDisableScreenEnhancements);
                }
            }
        }
        /// <summary>
        /// Use a value placed in top left corner of record video player to determine sync felicity (DEBUG KEY)
        /// </summary>
        public bool DebugExtractFrameValue {
            // Default false, read through config.Is.
            get {
                if(onlineMode) {
                    value_DebugExtractFrameValue = config.Is(key_DebugExtractFrameValue);
                }
                return value_DebugExtractFrameValue;
            }
            set {
                value_DebugExtractFrameValue = value;
                if(onlineMode) {
                    config.Set(key_DebugExtractFrameValue, value_DebugExtractFrameValue);
                }
            }
        }
        /// <summary>
        /// force stop timeout for synchronized video encoder (DEBUG KEY)
        /// </summary>
        public int DebugSynchcronizedVideoEncoderForceStopTimeout {
            // Default 120000, the largest integer default in the class. Like the other ints, it
            // has no range check.
            get {
                if(onlineMode) {
                    value_DebugSynchcronizedVideoEncoderForceStopTimeout = config.GetInt(key_DebugSynchcronizedVideoEncoderForceStopTimeout);
                }
                return value_DebugSynchcronizedVideoEncoderForceStopTimeout;
            }
            set {
                value_DebugSynchcronizedVideoEncoderForceStopTimeout = value;
                if(onlineMode) {
                    config.Set(key_DebugSynchcronizedVideoEncoderForceStopTimeout, value_DebugSynchcronizedVideoEncoderForceStopTimeout);
                }
            }
        }
        /// <summary>
        /// Set capture priority for audiostream threads
        /// </summary>
        public string CapturePriority {
            // String setting with default normal. Nothing here maps the text to any other value;
            // callers receive it exactly as the store returns it.
            get {
                if(onlineMode) {
                    value_CapturePriority = config.GetString(key_CapturePriority);
                }
                return value_CapturePriority;
            }
            set {
                value_CapturePriority = value;
                if(onlineMode) {
                    config.Set(key_CapturePriority, value_CapturePriority);
                }
            }
        }
        /// <summary>
        /// Use slightly streched capture window to fill away from black bars around video playing in capture window (for easier capture window sizing)
        /// </summary>
        public bool FullScreenMode {
            // Default false. This is the first of the USER. keys, and it uses the same get/set
            // shape as the MACHINE. ones.
            get {
                if(onlineMode) {
                    value_FullScreenMode = config.Is(key_FullScreenMode);
                }
                return value_FullScreenMode;
            }
            set {
                value_FullScreenMode = value;
                if(onlineMode) {
                    config.Set(key_FullScreenMode, value_FullScreenMode);
                }
            }
        }
        /// <summary>
        /// Use slightly streched capture window to fill away from black bars around video playing in capture window (for easier capture window sizing) (DEBUG KEY)
        /// </summary>
        public bool DebugFullScreenMode {
            // A separate key from FullScreenMode, with its own default of false. Setting one does
            // not change the other.
            get {
                if(onlineMode) {
                    value_DebugFullScreenMode = config.Is(key_DebugFullScreenMode);
                }
                return value_DebugFullScreenMode;
            }
            set {
                value_DebugFullScreenMode = value;
                if(onlineMode) {
                    config.Set(key_DebugFullScreenMode, value_DebugFullScreenMode);
                }
            }
        }
        /// <summary>
        /// Perfect audio tagging
        /// </summary>
        public bool PerfectAudio {
            // Default false. PerfectAudioRetryCount and PerfectAudioForce1XSpeed are read whatever
            // this flag holds.
            get {
                if(onlineMode) {
                    value_PerfectAudio = config.Is(key_PerfectAudio);
                }
                return value_PerfectAudio;
            }
            set {
                value_PerfectAudio = value;
                if(onlineMode) {
                    config.Set(key_PerfectAudio, value_PerfectAudio);
                }
            }
        }
        /// <summary>
        /// Max retry count when searching stream for best audio stream (for audiobooks)
        /// </summary>
        public int PerfectAudioRetryCount {
            // Default 3. The property does not bound the count, so 0 or a negative value passes
            // through to callers.
            get {
                if(onlineMode) {
                    value_PerfectAudioRetryCount = config.GetInt(key_PerfectAudioRetryCount);
                }
                return value_PerfectAudioRetryCount;
            }
            set {
                value_PerfectAudioRetryCount = value;
                if(onlineMode) {
                    config.Set(key_PerfectAudioRetryCount, value_PerfectAudioRetryCount);
                }
            }
        }
        /// <summary>
        /// Force setting playback speed to x1
        /// </summary>
        public bool PerfectAudioForce1XSpeed {
            // Default false. It is a separate key from PerfectAudio.
            get {
                if(onlineMode) {
                    value_PerfectAudioForce1XSpeed = config.Is(key_PerfectAudioForce1XSpeed);
                }
                return value_PerfectAudioForce1XSpeed;
            }
            set {
                value_PerfectAudioForce1XSpeed = value;
                if(onlineMode) {
                    config.Set(key_PerfectAudioForce1XSpeed, value_PerfectAudioForce1XSpeed);
                }
            }
        }
        /// <summary>
        /// Should audiobooks be split into chapters with silence as separator
        /// </summary>
        public bool AudiobookSplitIntoChapters {
            // Default false. The two chapter duration settings below are stored and read even when
            // this is false.
            get {
                if(onlineMode) {
                    value_AudiobookSplitIntoChapters = config.Is(key_AudiobookSplitIntoChapters);
                }
                return value_AudiobookSplitIntoChapters;
            }
            set {
                value_AudiobookSplitIntoChapters = value;
                if(onlineMode) {
                    config.Set(key_AudiobookSplitIntoChapters, value_AudiobookSplitIntoChapters);
                }
            }
        }
        /// <summary>
        /// Minimal duration of chapters when splitting audiobooks into chapters!
        /// </summary>
        public int AudiobookChapterMinDuration {
            // Default 1800, against 3 for the silence separator below. The two values are
            // independent keys with no check between them.
            get {
                if(onlineMode) {
                    value_AudiobookChapterMinDuration = config.GetInt(key_AudiobookChapterMinDuration);
                }
                return value_AudiobookChapterMinDuration;
            }
            set {
                value_AudiobookChapterMinDuration = value;
                if(onlineMode) {
                    config.Set(key_AudiobookChapterMinDuration, value_AudiobookChapterMinDuration);
                }
            }
        }
        /// <summary>
        /// Minimal duration of silence between chapters when splitting audiobooks into chapters!
        /// </summary>
        public int AudiobookChapterSilenceSeparatorMinDuration {
            // Default 3, read through GetInt like the other audiobook values.
            get {
                if(onlineMode) {
                    value_AudiobookChapterSilenceSeparatorMinDuration = config.GetInt(key_AudiobookChapterSilenceSeparatorMinDuration);
                }
                return value_AudiobookChapterSilenceSeparatorMinDuration;
            }
            set {
                value_AudiobookChapterSilenceSeparatorMinDuration = value;
                if(onlineMode) {
                    config.Set(key_AudiobookChapterSilenceSeparatorMinDuration, value_AudiobookChapterSilenceSeparatorMinDuration);
                }
            }
        }
        /// <summary>
        /// Minimal bitrate of resource that we would still consider audiobook
        /// </summary>
        public int AudiobookMinOriginalAudioBitrate {
            // Default 40. Any int is accepted and stored.
            get {
                if(onlineMode) {
                    value_AudiobookMinOriginalAudioBitrate = config.GetInt(key_AudiobookMinOriginalAudioBitrate);
                }
                return value_AudiobookMinOriginalAudioBitrate;
            }
            set {
                value_AudiobookMinOriginalAudioBitrate = value;
                if(onlineMode) {
                    config.Set(key_AudiobookMinOriginalAudioBitrate, value_AudiobookMinOriginalAudioBitrate);
                }
            }
        }
        /// <summary>
        /// Count of passes for recording file
        /// </summary>
        public int PerfectVideoPassCount {
            // Default 1, a single pass. Zero or a negative count is not rejected here.
            get {
                if(onlineMode) {
                    value_PerfectVideoPassCount = config.GetInt(key_PerfectVideoPassCount);
                }
                return value_PerfectVideoPassCount;
            }
            set {
                value_PerfectVideoPassCount = value;
                if(onlineMode) {
                    config.Set(key_PerfectVideoPassCount, value_PerfectVideoPassCount);
                }
            }
        }
        /// <summary>
        /// Capture mode for perfect video
        /// </summary>
        public int PerfectVideoCaptureMode {
            // Integer mode code with default 0. The class gives the numbers no meaning.
            get {
                if(onlineMode) {
                    value_PerfectVideoCaptureMode = config.GetInt(key_PerfectVideoCaptureMode);
                }
                return value_PerfectVideoCaptureMode;
            }
            set {
                value_PerfectVideoCaptureMode = value;
                if(onlineMode) {
                    config.Set(key_PerfectVideoCaptureMode, value_PerfectVideoCaptureMode);
                }
            }
        }
        /// <summary>
        /// Should video slices be automatically generated after capturing the media
        /// </summary>
        public bool VideoSliceAutomatically {
            // Default true, one of the USER. flags that start enabled.
            get {
                if(onlineMode) {
                    value_VideoSliceAutomatically = config.Is(key_VideoSliceAutomatically);
                }
                return value_VideoSliceAutomatically;
            }
            set {
                value_VideoSliceAutomatically = value;
                if(onlineMode) {
                    config.Set(key_VideoSliceAutomatically, value_VideoSliceAutomatically);
                }
            }
        }
        /// <summary>
        /// When turned on, video recording will be automatically stopped when user tries to cancel sync
        /// </summary>
        public bool CompleteVideoWhenRecordingCanceled {
            // Default false. Offline, a change reaches the store only through SaveToConfig.
            get {
                if(onlineMode) {
                    value_CompleteVideoWhenRecordingCanceled = config.Is(key_CompleteVideoWhenRecordingCanceled);
                }
                return value_CompleteVideoWhenRecordingCanceled;
            }
            set {
                value_CompleteVideoWhenRecordingCanceled = value;
                if(onlineMode) {
                    config.Set(key_CompleteVideoWhenRecordingCanceled, value_CompleteVideoWhenRecordingCanceled);
                }
            }
        }
        /// <summary>
        /// Set or reset volume in batch mode
        /// </summary>
        public bool PlayerVolumeLevelInBatchModeEnabled {
            // Default true. PlayerVolumeLevelInBatchMode below holds the level on its own key, so
            // a level stays stored even while this flag is false.
            get {
                if(onlineMode) {
                    value_PlayerVolumeLevelInBatchModeEnabled = config.Is(key_PlayerVolumeLevelInBatchModeEnabled);
                }
                return value_PlayerVolumeLevelInBatchModeEnabled;
            }
            set {
                value_PlayerVolumeLevelInBatchModeEnabled = value;
                if(onlineMode) {
                    config.Set(key_PlayerVolumeLevelInBatchModeEnabled, value_PlayerVolumeLevelInBatchModeEnabled);
                }
            }
        }
        /// <summary>
        /// Value of volume level in batch mode
        /// </summary>
        public int PlayerVolumeLevelInBatchMode {
            // Default 100. There is no clamping, so any int is stored and returned unchanged.
            get {
                if(onlineMode) {
                    value_PlayerVolumeLevelInBatchMode = config.GetInt(key_PlayerVolumeLevelInBatchMode);
                }
                return value_PlayerVolumeLevelInBatchMode;
            }
            set {
                value_PlayerVolumeLevelInBatchMode = value;
                if(onlineMode) {
                    config.Set(key_PlayerVolumeLevelInBatchMode, value_PlayerVolumeLevelInBatchMode);
                }
            }
        }
        /// <summary>
        /// Is this the first time batching with WMP
        /// </summary>
        public bool FirstTimeBatchingWithWmp {
            // Default true. On an offline object, setting it to false changes only the field, and
            // the stored value stays true until SaveToConfig is called.
            get {
                if(onlineMode) {
                    value_FirstTimeBatchingWithWmp = config.Is(key_FirstTimeBatchingWithWmp);
                }
                return value_FirstTimeBatchingWithWmp;
            }
            set {
                value_FirstTimeBatchingWithWmp = value;
                if(onlineMode) {
                    config.Set(key_FirstTimeBatchingWithWmp, value_FirstTimeBatchingWithWmp);
                }
            }
        }
        /// <summary>
        /// Is this the first time batching video with iTunes
        /// </summary>
        public bool FirstTimeBatchingVideoWithItunes {
            // Same default and the same persistence rule as FirstTimeBatchingWithWmp, kept on its
            // own key.
            get {
                if(onlineMode) {
                    value_FirstTimeBatchingVideoWithItunes = config.Is(key_FirstTimeBatchingVideoWithItunes);
                }
                return value_FirstTimeBatchingVideoWithItunes;
            }
            set {
                value_FirstTimeBatchingVideoWithItunes = value;
                if(onlineMode) {
                    config.Set(key_FirstTimeBatchingVideoWithItunes, value_FirstTimeBatchingVideoWithItunes);
                }
            }
        }
        /// <summary>
        /// Is this the first time batching audio with iTunes
        /// </summary>
        public bool FirstTimeBatchingAudioWithItunes {
            // Default true. It is independent of the video variant above, so each can be cleared
            // separately.
            get {
                if(onlineMode) {
                    value_FirstTimeBatchingAudioWithItunes = config.Is(key_FirstTimeBatchingAudioWithItunes);
                }
                return value_FirstTimeBatchingAudioWithItunes;
            }
            set {
                value_FirstTimeBatchingAudioWithItunes = value;
                if(onlineMode) {
                    config.Set(key_FirstTimeBatchingAudioWithItunes, value_FirstTimeBatchingAudioWithItunes);
                }
            }
        }
        /// <summary>
        /// Should a message box be shown when converting a protected video
        /// </summary>
        public bool ShowProtectedVideoConversionWarning {
            // Default true, read through config.Is.
            get {
                if(onlineMode) {
                    value_ShowProtectedVideoConversionWarning = config.Is(key_ShowProtectedVideoConversionWarning);
                }
                return value_ShowProtectedVideoConversionWarning;
            }
            set {
                value_ShowProtectedVideoConversionWarning = value;
                if(onlineMode) {
                    config.Set(key_ShowProtectedVideoConversionWarning, value_ShowProtectedVideoConversionWarning);
                }
            }
        }
        /// <summary>
        /// Should a message box be shown when filters are unregistered
        /// </summary>
        public bool ShowUnregisterFiltersWarning {
            // Default true. It uses the same pattern as the protected video warning flag, on a
            // separate key.
            get {
                if(onlineMode) {
                    value_ShowUnregisterFiltersWarning = config.Is(key_ShowUnregisterFiltersWarning);
                }
                return value_ShowUnregisterFiltersWarning;
            }
            set {
                value_ShowUnregisterFiltersWarning = value;
                if(onlineMode) {
                    config.Set(key_ShowUnregisterFiltersWarning, value_ShowUnregisterFiltersWarning);
                }
            }
        }
        /// <summary>
        /// Freeform video capture window X offset - offset of the capture window in offline mode
        /// </summary>
        public int FreeformVideoXOffset {
            // Default 3. The X offset plus the width, 3 + 320, gives 323 for the default region's
            // far edge.
            get {
                if(onlineMode) {
                    value_FreeformVideoXOffset = config.GetInt(key_FreeformVideoXOffset);
                }
                return value_FreeformVideoXOffset;
            }
            set {
                value_FreeformVideoXOffset = value;
                if(onlineMode) {
                    config.Set(key_FreeformVideoXOffset, value_FreeformVideoXOffset);
                }
            }
        }
        /// <summary>
        /// Freeform video capture window Y offset - offset of the capture window in offline mode
        /// </summary>
        public int FreeformVideoYOffset {
            // Default 63. The Y offset plus the height, 63 + 240, gives 303 for the default
            // region's lower edge.
            get {
                if(onlineMode) {
                    value_FreeformVideoYOffset = config.GetInt(key_FreeformVideoYOffset);
                }
                return value_FreeformVideoYOffset;
            }
            set {
                value_FreeformVideoYOffset = value;
                if(onlineMode) {
                    config.Set(key_FreeformVideoYOffset, value_FreeformVideoYOffset);
                }
            }
        }
        /// <summary>
        /// Freeform video capture window Width offset - offset of the capture window width in offline mode
        /// </summary>
        public int FreeformVideoWidth {
            // Default 320. Online, the four rectangle values are separate store reads, so getting
            // them one after another can mix old and new values if another writer changes the
            // region in between.
            get {
                if(onlineMode) {
                    value_FreeformVideoWidth = config.GetInt(key_FreeformVideoWidth);
                }
                return value_FreeformVideoWidth;
            }
            set {
                value_FreeformVideoWidth = value;
                if(onlineMode) {
                    config.Set(key_FreeformVideoWidth, value_FreeformVideoWidth);
                }
            }
        }
        /// <summary>
        /// Freeform video capture window Height offset - offset of the capture window height in offline mode
        /// </summary>
        public int FreeformVideoHeight {
            // Default 240, giving a default region of 320 by 240.
            get {
                if(onlineMode) {
                    value_FreeformVideoHeight = config.GetInt(key_FreeformVideoHeight);
                }
                return value_FreeformVideoHeight;
            }
            set {
                value_FreeformVideoHeight = value;
                if(onlineMode) {
                    config.Set(key_FreeformVideoHeight, value_FreeformVideoHeight);
                }
            }
        }
        /// <summary>
        /// Freeform video capture in fullscreen mode
        /// </summary>
        public bool FreeformCaptureFullscreen {
            // Default false. The rectangle keys are still stored and read while this is true.
            get {
                if(onlineMode) {
                    value_FreeformCaptureFullscreen = config.Is(key_FreeformCaptureFullscreen);
                }
                return value_FreeformCaptureFullscreen;
            }
            set {
                value_FreeformCaptureFullscreen = value;
                if(onlineMode) {
                    config.Set(key_FreeformCaptureFullscreen, value_FreeformCaptureFullscreen);
                }
            }
        }
        /// <summary>
        /// Freeform video capture stop timer interval minutes - timer interval for timer checking stop recording gui event.
        /// This indirectly means interval for checking whether that freeform media is still playing or not.
        /// </summary>
        public int FreeformCaptureStopTimerIntervalMinutes {
            // Default 600, against 60 for FreeformCaptureStopTimerMinutes below. Both names say
            // minutes, so by default the interval is ten times the stop time. Nothing here
            // enforces any order between them.
            get {
                if(onlineMode) {
                    value_FreeformCaptureStopTimerIntervalMinutes = config.GetInt(key_FreeformCaptureStopTimerIntervalMinutes);
                }
                return value_FreeformCaptureStopTimerIntervalMinutes;
            }
            set {
                value_FreeformCaptureStopTimerIntervalMinutes = value;
                if(onlineMode) {
                    config.Set(key_FreeformCaptureStopTimerIntervalMinutes, value_FreeformCaptureStopTimerIntervalMinutes);
                }
            }
        }
        /// <summary>
        /// Freeform video capture stop timer minutes - amount of minutes to let capturing video goes before declaring it inactive (not playing).
        /// This means amount of minutes for the timer checking stop recording gui event to start from.
        /// </summary>
        public int FreeformCaptureStopTimerMinutes {
            // Default 60, read through GetInt. It is independent of the interval setting above.
            get {
                if(onlineMode) {
                    value_FreeformCaptureStopTimerMinutes = config.GetInt(key_FreeformCaptureStopTimerMinutes);
                }
                return value_FreeformCaptureStopTimerMinutes;
            }
            set {
                value_FreeformCaptureStopTimerMinutes = value;
                if(onlineMode) {
                    config.Set(key_FreeformCaptureStopTimerMinutes, value_FreeformCaptureStopTimerMinutes);
                }
            }
        }
        /// <summary>
        /// Should DVDRecorder be available on Win8 or later
        /// </summary>
        public bool DVDRecorderAvailableOnWin8OrLater {
            // Default false, read through config.Is.
            get {
                if(onlineMode) {
                    value_DVDRecorderAvailableOnWin8OrLater = config.Is(key_DVDRecorderAvailableOnWin8OrLater);
                }
                return value_DVDRecorderAvailableOnWin8OrLater;
            }
            set {
                value_DVDRecorderAvailableOnWin8OrLater = value;
                if(onlineMode) {
                    config.Set(key_DVDRecorderAvailableOnWin8OrLater, value_DVDRecorderAvailableOnWin8OrLater);
                }
            }
        }
        /// <summary>
        /// Video frames per seconds for video slices
        /// </summary>
        public double VideoFPS {
            // Read with GetDouble, so non-integer rates can be held. The default is 25.00.
            get {
                if(onlineMode) {
                    value_VideoFPS = config.GetDouble(key_VideoFPS);
                }
                return value_VideoFPS;
            }
            set {
                value_VideoFPS = value;
                if(onlineMode) {
                    config.Set(key_VideoFPS, value_VideoFPS);
                }
            }
        }
        /// <summary>
        /// Integer code with default 0 and no summary. The class stores it like the other int
        /// settings, without interpreting it.
        /// </summary>
        public int VideoResolution {
            get {
                if(onlineMode) {
                    value_VideoResolution = config.GetInt(key_VideoResolution);
                }
                return value_VideoResolution;
            }
            set {
                value_VideoResolution = value;
                if(onlineMode) {
                    config.Set(key_VideoResolution, value_VideoResolution);
                }
            }
        }
        /// <summary>
        /// Should video data for higher quality video slices be gathered during capturing.
        /// </summary>
        public bool PerfectVideo {
            // Default false. PerfectVideoPassCount, PerfectVideoCaptureMode and
            // KeepPerfectVideoData are separate keys, read whatever this flag holds.
            get {
                if(onlineMode) {
                    value_PerfectVideo = config.Is(key_PerfectVideo);
                }
                return value_PerfectVideo;
            }
            set {
                value_PerfectVideo = value;
                if(onlineMode) {
                    config.Set(key_PerfectVideo, value_PerfectVideo);
                }
            }
        }
        #endregion

        #region Config Actions

        /// <summary>
        /// Copies all 60 stored values into the fields, using for each key the same accessor as its
        /// online getter. Being private, it runs only from the constructor of an offline object.
        /// The reads happen one after another, so a store changed by another writer partway through
        /// can yield a snapshot that mixes old and new values.
        /// </summary>
        private void LoadFromConfig() {
            value_CheckAudioFingerprint = config.GetInt(key_CheckAudioFingerprint);
            value_KeepAudioFingerprints = config.Is(key_KeepAudioFingerprints);
            value_ApplyAudioWatermarking = config.Is(key_ApplyAudioWatermarking);
            value_RemoveSilenceAtBeginning = config.Is(key_RemoveSilenceAtBeginning);
            value_VideoBlacknessWhenNoCaptureWindow = config.Is(key_VideoBlacknessWhenNoCaptureWindow);
            value_StartPlaybackTimeout = config.GetInt(key_StartPlaybackTimeout);
            value_TrackPositionResetMillisecs = config.GetInt(key_TrackPositionResetMillisecs);
            value_ITunesMissingSecsAllowedInTrack = config.GetInt(key_ITunesMissingSecsAllowedInTrack);
            value_ITunesMissingSecsAllowedInAudibleTrack = config.GetInt(key_ITunesMissingSecsAllowedInAudibleTrack);
            value_PerfectAudioEndBias = config.GetInt(key_PerfectAudioEndBias);
            value_VideoFingerprintSearchThreshold = config.GetInt(key_VideoFingerprintSearchThreshold);
            value_VideoFingerprintSearchThresholdMax = config.GetInt(key_VideoFingerprintSearchThresholdMax);
            value_VideoFingerprintSearchThresholdFirst = config.GetInt(key_VideoFingerprintSearchThresholdFirst);
            value_VideoFingerprintMatchThresholdFullFrame = config.GetDouble(key_VideoFingerprintMatchThresholdFullFrame);
            value_VideoFingerprintMatchThresholdSliced = config.GetDouble(key_VideoFingerprintMatchThresholdSliced);
            value_KeepPerfectVideoData = config.Is(key_KeepPerfectVideoData);
            value_NewAssemblingAlgorithm = config.Is(key_NewAssemblingAlgorithm);
            value_UseNewFingerprintMatchingFormula = config.Is(key_UseNewFingerprintMatchingFormula);
            value_CompressedVideoSliceQuality = config.GetInt(key_CompressedVideoSliceQuality);
            value_VideoSliceType = config.GetInt(key_VideoSliceType);
            value_AnalyzeVideoAssembling = config.Is(key_AnalyzeVideoAssembling);
            value_AnalyzeVideoCapturing = config.Is(key_AnalyzeVideoCapturing);
            value_AnalyzeVideoCapturingAudioSilenceThreshold = config.GetInt(key_AnalyzeVideoCapturingAudioSilenceThreshold);
            value_MediaRevocationBaseUrl = config.GetString(key_MediaRevocationBaseUrl);
            value_DebugForceStopPauseAtStart = config.GetInt(key_DebugForceStopPauseAtStart);
            value_DebugDisableScreenEnhancements = config.Is(key_DebugDisableScreenEnhancements);
            value_DebugExtractFrameValue = config.Is(key_DebugExtractFrameValue);
            value_DebugSynchcronizedVideoEncoderForceStopTimeout = config.GetInt(key_DebugSynchcronizedVideoEncoderForceStopTimeout);
            value_CapturePriority = config.GetString(key_CapturePriority);
            value_FullScreenMode = config.Is(key_FullScreenMode);
            value_DebugFullScreenMode = config.Is(key_DebugFullScreenMode);
            value_PerfectAudio = config.Is(key_PerfectAudio);
            value_PerfectAudioRetryCount = config.GetInt(key_PerfectAudioRetryCount);
            value_PerfectAudioForce1XSpeed = config.Is(key_PerfectAudioForce1XSpeed);
            value_AudiobookSplitIntoChapters = config.Is(key_AudiobookSplitIntoChapters);
            value_AudiobookChapterMinDuration = config.GetInt(key_AudiobookChapterMinDuration);
            value_AudiobookChapterSilenceSeparatorMinDuration = config.GetInt(key_AudiobookChapterSilenceSeparatorMinDuration);
            value_AudiobookMinOriginalAudioBitrate = config.GetInt(key_AudiobookMinOriginalAudioBitrate);
            value_PerfectVideoPassCount = config.GetInt(key_PerfectVideoPassCount);
            value_PerfectVideoCaptureMode = config.GetInt(key_PerfectVideoCaptureMode);
            value_VideoSliceAutomatically = config.Is(key_VideoSliceAutomatically);
            value_CompleteVideoWhenRecordingCanceled = config.Is(key_CompleteVideoWhenRecordingCanceled);
            value_PlayerVolumeLevelInBatchModeEnabled = config.Is(key_PlayerVolumeLevelInBatchModeEnabled);
            value_PlayerVolumeLevelInBatchMode = config.GetInt(key_PlayerVolumeLevelInBatchMode);
            value_FirstTimeBatchingWithWmp = config.Is(key_FirstTimeBatchingWithWmp);
            value_FirstTimeBatchingVideoWithItunes = config.Is(key_FirstTimeBatchingVideoWithItunes);
            value_FirstTimeBatchingAudioWithItunes = config.Is(key_FirstTimeBatchingAudioWithItunes);
            value_ShowProtectedVideoConversionWarning = config.Is(key_ShowProtectedVideoConversionWarning);
            value_ShowUnregisterFiltersWarning = config.Is(key_ShowUnregisterFiltersWarning);
            value_FreeformVideoXOffset = config.GetInt(key_FreeformVideoXOffset);
            value_FreeformVideoYOffset = config.GetInt(key_FreeformVideoYOffset);
            value_FreeformVideoWidth = config.GetInt(key_FreeformVideoWidth);
            value_FreeformVideoHeight = config.GetInt(key_FreeformVideoHeight);
            value_FreeformCaptureFullscreen = config.Is(key_FreeformCaptureFullscreen);
            value_FreeformCaptureStopTimerIntervalMinutes = config.GetInt(key_FreeformCaptureStopTimerIntervalMinutes);
            value_FreeformCaptureStopTimerMinutes = config.GetInt(key_FreeformCaptureStopTimerMinutes);
            value_DVDRecorderAvailableOnWin8OrLater = config.Is(key_DVDRecorderAvailableOnWin8OrLater);
            value_VideoFPS = config.GetDouble(key_VideoFPS);
            value_VideoResolution = config.GetInt(key_VideoResolution);
            value_PerfectVideo = config.Is(key_PerfectVideo);
        }
        /// <summary>
        /// Writes every field back, all 60 of them, not just the ones changed. So anything another
        /// writer stored after this snapshot was taken is overwritten. Example: an offline object
        /// loads PerfectAudioRetryCount 3, Instance later sets 5, and SaveToConfig then writes 3
        /// back. On an online object, the fields hold only what it last read or set, with 0, false
        /// or null for untouched keys, and those are what get written.
        /// </summary>
        public void SaveToConfig() {
            config.Set(key_CheckAudioFingerprint, value_CheckAudioFingerprint);
            config.Set(key_KeepAudioFingerprints, value_KeepAudioFingerprints);
            config.Set(key_ApplyAudioWatermarking, value_ApplyAudioWatermarking);
            config.Set(key_RemoveSilenceAtBeginning, value_RemoveSilenceAtBeginning);
            config.Set(key_VideoBlacknessWhenNoCaptureWindow, value_VideoBlacknessWhenNoCaptureWindow);
            config.Set(key_StartPlaybackTimeout, value_StartPlaybackTimeout);
            config.Set(key_TrackPositionResetMillisecs, value_TrackPositionResetMillisecs);
            config.Set(key_ITunesMissingSecsAllowedInTrack, value_ITunesMissingSecsAllowedInTrack);
            config.Set(key_ITunesMissingSecsAllowedInAudibleTrack, value_ITunesMissingSecsAllowedInAudibleTrack);
            config.Set(key_PerfectAudioEndBias, value_PerfectAudioEndBias);
            config.Set(key_VideoFingerprintSearchThreshold, value_VideoFingerprintSearchThreshold);
            config.Set(key_VideoFingerprintSearchThresholdMax, value_VideoFingerprintSearchThresholdMax);
            config.Set(key_VideoFingerprintSearchThresholdFirst, value_VideoFingerprintSearchThresholdFirst);
            config.Set(key_VideoFingerprintMatchThresholdFullFrame, value_VideoFingerprintMatchThresholdFullFrame);
            config.Set(key_VideoFingerprintMatchThresholdSliced, value_VideoFingerprintMatchThresholdSliced);
            config.Set(key_KeepPerfectVideoData, value_KeepPerfectVideoData);
            config.Set(key_NewAssemblingAlgorithm, value_NewAssemblingAlgorithm);
            config.Set(key_UseNewFingerprintMatchingFormula, value_UseNewFingerprintMatchingFormula);
            config.Set(key_CompressedVideoSliceQuality, value_CompressedVideoSliceQuality);
            config.Set(key_VideoSliceType, value_VideoSliceType);
            config.Set(key_AnalyzeVideoAssembling, value_AnalyzeVideoAssembling);
            config.Set(key_AnalyzeVideoCapturing, value_AnalyzeVideoCapturing);
            config.Set(key_AnalyzeVideoCapturingAudioSilenceThreshold, value_AnalyzeVideoCapturingAudioSilenceThreshold);
            config.Set(key_MediaRevocationBaseUrl, value_MediaRevocationBaseUrl);
            config.Set(key_DebugForceStopPauseAtStart, value_DebugForceStopPauseAtStart);
            config.Set(key_DebugDisableScreenEnhancements, value_DebugDisableScreenEnhancements);
            config.Set(key_DebugExtractFrameValue, value_DebugExtractFrameValue);
            config.Set(key_DebugSynchcronizedVideoEncoderForceStopTimeout, value_DebugSynchcronizedVideoEncoderForceStopTimeout);
            config.Set(key_CapturePriority, value_CapturePriority);
            config.Set(key_FullScreenMode, value_FullScreenMode);
            config.Set(key_DebugFullScreenMode, value_DebugFullScreenMode);
            config.Set(key_PerfectAudio, value_PerfectAudio);
            config.Set(key_PerfectAudioRetryCount, value_PerfectAudioRetryCount);
            config.Set(key_PerfectAudioForce1XSpeed, value_PerfectAudioForce1XSpeed);
            config.Set(key_AudiobookSplitIntoChapters, value_AudiobookSplitIntoChapters);
            config.Set(key_AudiobookChapterMinDuration, value_AudiobookChapterMinDuration);
            config.Set(key_AudiobookChapterSilenceSeparatorMinDuration, value_AudiobookChapterSilenceSeparatorMinDuration);
            config.Set(key_AudiobookMinOriginalAudioBitrate, value_AudiobookMinOriginalAudioBitrate);
            config.Set(key_PerfectVideoPassCount, value_PerfectVideoPassCount);
            config.Set(key_PerfectVideoCaptureMode, value_PerfectVideoCaptureMode);
            config.Set(key_VideoSliceAutomatically, value_VideoSliceAutomatically);
            config.Set(key_CompleteVideoWhenRecordingCanceled, value_CompleteVideoWhenRecordingCanceled);
            config.Set(key_PlayerVolumeLevelInBatchModeEnabled, value_PlayerVolumeLevelInBatchModeEnabled);
            config.Set(key_PlayerVolumeLevelInBatchMode, value_PlayerVolumeLevelInBatchMode);
            config.Set(key_FirstTimeBatchingWithWmp, value_FirstTimeBatchingWithWmp);
            config.Set(key_FirstTimeBatchingVideoWithItunes, value_FirstTimeBatchingVideoWithItunes);
            config.Set(key_FirstTimeBatchingAudioWithItunes, value_FirstTimeBatchingAudioWithItunes);
            config.Set(key_ShowProtectedVideoConversionWarning, value_ShowProtectedVideoConversionWarning);
            config.Set(key_ShowUnregisterFiltersWarning, value_ShowUnregisterFiltersWarning);
            config.Set(key_FreeformVideoXOffset, value_FreeformVideoXOffset);
            config.Set(key_FreeformVideoYOffset, value_FreeformVideoYOffset);
            config.Set(key_FreeformVideoWidth, value_FreeformVideoWidth);
            config.Set(key_FreeformVideoHeight, value_FreeformVideoHeight);
            config.Set(key_FreeformCaptureFullscreen, value_FreeformCaptureFullscreen);
            config.Set(key_FreeformCaptureStopTimerIntervalMinutes, value_FreeformCaptureStopTimerIntervalMinutes);
            config.Set(key_FreeformCaptureStopTimerMinutes, value_FreeformCaptureStopTimerMinutes);
            config.Set(key_DVDRecorderAvailableOnWin8OrLater, value_DVDRecorderAvailableOnWin8OrLater);
            config.Set(key_VideoFPS, value_VideoFPS);
            config.Set(key_VideoResolution, value_VideoResolution);
            config.Set(key_PerfectVideo, value_PerfectVideo);
        }

        /// <summary>
        /// Assigns through the property setters. An online object therefore writes each default to
        /// the store immediately, while an offline object only changes its fields and needs
        /// SaveToConfig to persist them. The values repeat those passed to Register; keep both
        /// lists aligned when a default changes.
        /// </summary>
        public void ResetToDefaults() {
            CheckAudioFingerprint = 0;
            KeepAudioFingerprints = false;
            ApplyAudioWatermarking = false;
            RemoveSilenceAtBeginning = false;
            VideoBlacknessWhenNoCaptureWindow = true;
            StartPlaybackTimeout = 60;
            TrackPositionResetMillisecs = 200;
            ITunesMissingSecsAllowedInTrack = 60;
            ITunesMissingSecsAllowedInAudibleTrack = 1000;
            PerfectAudioEndBias = 300;
            VideoFingerprintSearchThreshold = 25;
            VideoFingerprintSearchThresholdMax = 100;
            VideoFingerprintSearchThresholdFirst = 50;
            VideoFingerprintMatchThresholdFullFrame = 5.00;
            VideoFingerprintMatchThresholdSliced = 20.00;
            KeepPerfectVideoData = false;
            NewAssemblingAlgorithm = true;
            UseNewFingerprintMatchingFormula = true;
            CompressedVideoSliceQuality = 90;
            VideoSliceType = 2;
            AnalyzeVideoAssembling = false;
            AnalyzeVideoCapturing = false;
            AnalyzeVideoCapturingAudioSilenceThreshold = 4;
            MediaRevocationBaseUrl = "http://media-service.example/revocation";
            DebugForceStopPauseAtStart = -1;
            DebugDisableScreenEnhancements = true;
            DebugExtractFrameValue = false;
            DebugSynchcronizedVideoEncoderForceStopTimeout = 120000;
            CapturePriority = "normal";
            FullScreenMode = false;
            DebugFullScreenMode = false;
            PerfectAudio = false;
            PerfectAudioRetryCount = 3;
            PerfectAudioForce1XSpeed = false;
            AudiobookSplitIntoChapters = false;
            AudiobookChapterMinDuration = 1800;
            AudiobookChapterSilenceSeparatorMinDuration = 3;
            AudiobookMinOriginalAudioBitrate = 40;
            PerfectVideoPassCount = 1;
            PerfectVideoCaptureMode = 0;
            VideoSliceAutomatically = true;
            CompleteVideoWhenRecordingCanceled = false;
            PlayerVolumeLevelInBatchModeEnabled = true;
            PlayerVolumeLevelInBatchMode = 100;
            FirstTimeBatchingWithWmp = true;
            FirstTimeBatchingVideoWithItunes = true;
            FirstTimeBatchingAudioWithItunes = true;
            ShowProtectedVideoConversionWarning = true;
            ShowUnregisterFiltersWarning = true;
            FreeformVideoXOffset = 3;
            FreeformVideoYOffset = 63;
            FreeformVideoWidth = 320;
            FreeformVideoHeight = 240;
            FreeformCaptureFullscreen = false;
            FreeformCaptureStopTimerIntervalMinutes = 600;
            FreeformCaptureStopTimerMinutes = 60;
            DVDRecorderAvailableOnWin8OrLater = false;
            VideoFPS = 25.00;
            VideoResolution = 0;
            PerfectVideo = false;
        }
        #endregion

        /// <summary>
        /// Upper-cased section names collected by AddMyKey while RegisterConfigValues runs. As a
        /// HashSet, it stores repeated sections once. It starts empty, so IsKeyMine returns false
        /// for every key until RegisterConfigValues has run on this same object.
        /// </summary>
        private HashSet<string> mySections = new HashSet<string>();

        /// <summary>
        /// Keeps only the section part that ConfigChangeEventArgs.SplitKey returns. When SplitKey
        /// reports failure, nothing is added for that key. Upper-casing here pairs with the
        /// upper-casing in IsKeyMine to make the later match case-insensitive.
        /// </summary>
        private void AddMyKey(string key) {
            string section;
            string id;
            if (ConfigChangeEventArgs.SplitKey(key, out section, out id)) {
                mySections.Add(section.ToUpper());
            }
        }

        /// <summary>
        /// Tests a key against this object's recorded sections by prefix. The key is upper-cased
        /// and checked with StartsWith against each section, returning true at the first hit. Null
        /// or empty keys return false before any upper-casing, which keeps ToUpper from being
        /// called on null. Each call scans mySections once.
        /// </summary>
        public bool IsKeyMine(string key) {
            if (string.IsNullOrEmpty(key))
                return false;
            var upper = key.ToUpper();
            // Only the start of the key is compared. With a recorded section ABC, the key abc.Item
            // becomes ABC.ITEM and matches, while xabc.Item becomes XABC.ITEM and does not.
            foreach (var my in mySections) {
                if (upper.StartsWith(my))
                    return true;
            }
            // Reached when mySections is empty or no section is a prefix of the upper-cased key.
            return false;
        }
    }
}
