/*
 * Holds the data for one captured stream: its source and file paths, naming, sizes, durations,
 * thumbnails and live recording statistics. Most setters compare with the old value and raise a
 * delayed UI notification only on a change. Description and the preview thumbnails are also
 * pushed, through the UI dispatcher, into an ItemDisplayData once setItemDisplayData has attached
 * one. During recording, UpdateSystemLoad and onVideoHookingFpsChanges turn buffer and frame-rate
 * figures into 0–100 percentages appended to chart histories. They also raise a one-time incident
 * when the stream's frame rate departs from the configured one. OptionsFrameRate, set by
 * onVideoHookingFpsChanges, feeds the buffer threshold in UpdateSystemLoad.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using SolneTor;
using IxroVex;
using GlobalPlayer;

namespace CaptureCore
{
    public class CaptureCoreItem : ManagedInterfaces.BindableObject, ICaptureCoreItem
    {
        /// <summary>
        /// Public field exposed read-only again through ItemData4PPQ, so both names reach the same
        /// object.
        /// </summary>
        public TormeraItemData tormeraItemData = new TormeraItemData(SourceType.Unknown);

        public TormeraItemData ItemData4PPQ => tormeraItemData;

        private CaptureCoreItemTags tags = new CaptureCoreItemTags();

        /// <summary>
        /// Null until setItemDisplayData is called; Description and the thumbnail setters only
        /// forward to it when set.
        /// </summary>
        private ItemDisplayData attachedItemDisplayData;

        private int metaWebId = 0;
        public int MetaWebId => metaWebId;

        private string appName = string.Empty;
        private string name = string.Empty;
        private string description = string.Empty;
        private bool hasSplitCandidate = false;
        private bool isTagged = false;
        private DateTime recTime = DateTime.Now;
        private string domain = string.Empty;
        private string domainInfo = string.Empty;

        public ICaptureCoreItemTags Tags
        {
            get { return tags; }
        }

        /// <summary>
        /// The id is kept as MetaWebId and cannot change afterwards. The chart collections are
        /// created here and not in Reset, so their history outlives a reset.
        /// </summary>
        public CaptureCoreItem(int id)
        {
            metaWebId = id;
            CreationTime = 0;
            TotalCompleted = 0;
            DownloadTotalSize = 0;
            ComparableSizeInfo = 0;
            SizeInfo = String.Empty;
            BackupFilePath = string.Empty;
            IsStreamRecordingContinuous = false;
            UrlNeedsResolving = false;
            PromptUserWhenUrlResolvingFails = true;
            HasUserTags = false;
            HasUserDescription = false;
            IsWebCaptured = IsScreenCaptured = IsVideoHookingCaptured = IsSoundcardCaptured = false;
            VideoHookingStreamDestroyed = false;
            IsNoMoreAvailable = false;
            isVideo = false;
            HasAppliedSessionTags = false;
            AppMainProcessName = string.Empty;
            VideoFrameSize = string.Empty;
            VideoRecordingFeedback = new VideoRecordingFeedback();
            HasSplitCandidate = false;
            SystemLoadValues = new System.Collections.ObjectModel.ObservableCollection<double>();
            VideoHookingFpsChanges = new System.Collections.ObjectModel.ObservableCollection<double>();
            VideoHookingBufferFillState = new System.Collections.ObjectModel.ObservableCollection<double>();
            MovieNameQuality = ManagedInterfaces.MovieNameQuality.None;
            AlreadySearchedMovieTags = false;
        }

        /// <summary>
        /// Clears progress, size, duration, performance and thumbnail state and swaps in a fresh
        /// feedback object. Capture type flags, names, paths other than the backup path, and the
        /// chart histories are left untouched.
        /// </summary>
        public void Reset()
        {
            TotalCompleted = 0;
            DownloadTotalSize = 0;
            ComparableSizeInfo = 0;
            SizeInfo = String.Empty;
            BackupFilePath = string.Empty;
            UrlNeedsResolving = false;

            HasRecordedDuration = false;
            RecordedDuration = 0;
            HasPerformanceIssue = false;

            PreviewThumbnail = null;

            VideoRecordingFeedback = new VideoRecordingFeedback();
        }

        public double CreationTime { get; set; }

        public bool HasSplitCandidate
        {
            get { return hasSplitCandidate; }
            set
            {
                if (hasSplitCandidate != value)
                {
                    hasSplitCandidate = value;
                    UIDelayedNotify("HasSplitCandidate");
                }
            }
        }
        public bool IsTagged
        {
            get { return isTagged; }
            set
            {
                if (isTagged != value)
                {
                    isTagged = value;
                    UIDelayedNotify("IsTagged");
                }
            }
        }

        public bool HasUserTags { get; set; }

        public string FilePath { get; set; }
        public string BackupFilePath { get; set; }
        public string GetFilePathForJoining()
        {
            // Prefers the backup path when one is set; null or empty backup falls back to
            // FilePath.
            return !String.IsNullOrEmpty( BackupFilePath ) ? BackupFilePath : FilePath;
        }

        public string FileName { get; set; }
        /// <summary>
        /// Video-hooked and web captures do not count as hard captured.
        /// </summary>
        public bool IsHardCaptured { get { return IsSoundcardCaptured || IsScreenCaptured; } }

        public bool IsSoundcardCaptured { get; set; }
        public bool IsScreenCaptured { get; set; }
        public bool IsVideoHookingCaptured { get; set; }
        public bool IsWebCaptured { get; set; }

        public bool IsRadioRipVideo
        {
            get { return IsWebCaptured && IsVideo; }
        }

        private bool videoHookingStreamDestroyed = false;
        /// <summary>
        /// Besides its UI notification, a change invokes the optional callback delegate
        /// synchronously on the setting thread.
        /// </summary>
        public bool VideoHookingStreamDestroyed
        {
            get { return videoHookingStreamDestroyed; }
            set
            {
                if (videoHookingStreamDestroyed != value)
                {
                    videoHookingStreamDestroyed = value;
                    UIDelayedNotify("VideoHookingStreamDestroyed");

                    if (VideoHookingStreamDestroyed_PropertyChanged != null)
                    {
                        VideoHookingStreamDestroyed_PropertyChanged();
                    }
                }
            }
        }

        private bool isNoMoreAvailable = false;
        public bool IsNoMoreAvailable
        {
            // Reads true once the hooked stream is destroyed, whatever the own flag says.
            get { return isNoMoreAvailable || videoHookingStreamDestroyed; }
            set
            {
                if (isNoMoreAvailable != value)
                {
                    isNoMoreAvailable = value;
                    UIDelayedNotify("IsNoMoreAvailable");
                }
            }
        }

        public VideoHookingStreamDestroyed_PropertyChangedDelegate VideoHookingStreamDestroyed_PropertyChanged { get; set; }

        public bool IsStreamRecordingContinuous { get; set; }
        public bool IsEncrypted { get; set; }
        private bool isVideo = false;
        public bool IsVideo
        {
            get { return isVideo; }
            set
            {
                if (isVideo != value)
                {
                    isVideo = value;
                    UIDelayedNotify("IsVideo");
                }
            }
        }
        
        public string AppName
        {
            get { return appName; }
            set
            {
                if (appName != value)
                {
                    appName = value;
                    UIDelayedNotify("AppName");
                }
            }
        }
        public string AppMainProcessName { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    UIDelayedNotify("Name");
                }
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    UIDelayedNotify("Description");

                    if (attachedItemDisplayData != null)
                    {
                        // The new value is captured by the queued lambda, so the headline gets
                        // this exact text even if Description changes again before the dispatcher
                        // runs.
                        BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(new Action(() => { attachedItemDisplayData.Headline = value; }));
                    }
                }
            }
        }
        public bool HasUserDescription { get; set; }
        /// <summary>
        /// Every assignment is copied into DomainInfo, which is the property that notifies and only
        /// when it changes.
        /// </summary>
        public string Domain { get => domain;
            set
            {
                domain = value;
                DomainInfo = domain;
            }
        }
        public string DomainInfo
        {
            get { return domainInfo; }
            set
            {
                if (domainInfo != value)
                {
                    domainInfo = value;
                    UIDelayedNotify("DomainInfo");
                }
            }
        }

        public DateTime RecTime
        {
            get { return recTime; }
            set
            {
                if (recTime != value)
                {
                    recTime = value;
                    UIDelayedNotify("RecTime");
                }
            }
        }
        public long DownloadTotalSize { get; set; }


        private double comparableSizeInfo = 0;
        public double ComparableSizeInfo
        {
            get { return comparableSizeInfo; }
            set
            {
                if (comparableSizeInfo != value)
                {
                    comparableSizeInfo = value;
                    UIDelayedNotify("ComparableSizeInfo");
                }
            }
        }

        private string sizeInfo = String.Empty;
        public string SizeInfo
        {
            get { return sizeInfo; }
            set
            {
                if (sizeInfo != value)
                {
                    sizeInfo = value;
                    UIDelayedNotify("SizeInfo");
                }
            }
        }


        private string frameRateFps = String.Empty; // show empty by default instead of a misleading zero value
        public string FrameRateFps
        {
            get { return frameRateFps; }
            set
            {
                if (frameRateFps != value)
                {
                    frameRateFps = value;
                    UIDelayedNotify("FrameRateFps");
                }
            }
        }

        private int variancePercentage = 0;
        public int VariancePercentage
        {
            get { return variancePercentage; }
            set
            {
                if (variancePercentage != value)
                {
                    variancePercentage = value;
                    UIDelayedNotify("VariancePercentage");
                }
            }
        }


        public long TotalCompleted { get; set; }

        private string totalCompletedInfo = string.Empty;
        public string TotalCompletedInfo
        {
            get { return totalCompletedInfo; }
            set
            {
                if (totalCompletedInfo != value)
                {
                    totalCompletedInfo = value;
                    UIDelayedNotify("TotalCompletedInfo");
                }
            }
        }

        private bool hasRecordedDuration = false;
        public bool HasRecordedDuration
        {
            get { return hasRecordedDuration; }
            set
            {
                if (hasRecordedDuration != value)
                {
                    hasRecordedDuration = value;
                    UIDelayedNotify("HasRecordedDuration");
                }
            }
        }

        private long recordedDuration = 0;
        public long RecordedDuration
        {
            get { return recordedDuration; }
            set
            {
                if (recordedDuration != value)
                {
                    recordedDuration = value;
                    UIDelayedNotify("RecordedDuration");
                }
            }
        }

        public string DownloadUrl { get; set; }
        public string DownloadUrlExtraData { get; set; }
        public string RRPartsFilePath { get; set; }
        public bool UrlNeedsResolving { get; set; }
        public bool PromptUserWhenUrlResolvingFails { get; set; }
        public string SessionName { get; set; }

        private string videoFrameSize = string.Empty; // show empty by default instead of a misleading "0 x 0" value
        public string VideoFrameSize
        {
            get { return videoFrameSize; }
            set
            {
                if (videoFrameSize != value)
                {
                    videoFrameSize = value;
                    UIDelayedNotify("VideoFrameSize");
                }
            }
        }

        public bool HasAppliedSessionTags { get; set; }

        private BitmapSource previewThumbnail = null;
        public BitmapSource PreviewThumbnail
        {
            get { return previewThumbnail; }
            set
            {
                if (previewThumbnail != value)
                {
                    previewThumbnail = value;
                    UIDelayedNotify("PreviewThumbnail");

                    if (attachedItemDisplayData != null)
                    {
                        // Both thumbnail setters write the same PrimaryPicture, so whichever of
                        // the two was set last is shown.
                        BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(new Action(() => { attachedItemDisplayData.PrimaryPicture = value; }));
                    }
                }
            }
        }

        private BitmapSource previewLiveThumbnail = null;
        public BitmapSource PreviewLiveThumbnail
        {
            get { return previewLiveThumbnail; }
            set
            {
                if (previewLiveThumbnail != value)
                {
                    previewLiveThumbnail = value;
                    UIDelayedNotify("PreviewLiveThumbnail");

                    if (attachedItemDisplayData != null)
                    {
                        BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(new Action(() => { attachedItemDisplayData.PrimaryPicture = value; }));
                    }
                }
            }
        }
        public string PreviewThumbnailFilePath { get; set; }

        private bool isVideoWindowValid = false;
        public bool IsVideoWindowValid
        {
            get { return isVideoWindowValid; }
            set
            {
                if (isVideoWindowValid != value)
                {
                    isVideoWindowValid = value;
                    UIDelayedNotify("IsVideoWindowValid");
                }
            }
        }

        private bool isEditMode = false;
        public bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                isEditMode = value;
            }
        }

        public ManagedInterfaces.VideoCaptureStatus VideoCaptureStatus { get; set; }

        private IVideoRecordingFeedback videoRecordingFeedback;
        public IVideoRecordingFeedback VideoRecordingFeedback
        {
            get { return videoRecordingFeedback; }
            // Only the constructor and Reset assign it, each time with a new
            // VideoRecordingFeedback, so subscribers get a notification on reset.
            private set
            {
                if (videoRecordingFeedback != value)
                {
                    videoRecordingFeedback = value;
                    UIDelayedNotify("VideoRecordingFeedback");
                }
            }
        }

        private bool hasPerformanceIssue = false;
        public bool HasPerformanceIssue
        {
            get { return hasPerformanceIssue; }
            set
            {
                if (hasPerformanceIssue != value)
                {
                    hasPerformanceIssue = value;
                    UIDelayedNotify("HasPerformanceIssue");
                }
            }
        }

        private bool hasEncodingError = false;
        public bool HasEncodingError
        {
            get { return hasEncodingError; }
            set
            {
                if (hasEncodingError != value)
                {                                  
                    hasEncodingError = false;     // don't show errors in UI a this point (infodialog cannot be opened)                        
                    UIDelayedNotify("HasEncodingError");
                }
            }
        }

        private bool isHighlightedSoundcardCaptureAdvertisement = false;
        public bool IsHighlightedSoundcardCaptureAdvertisement
        {
            get { return isHighlightedSoundcardCaptureAdvertisement; }
            set
            {
                if (isHighlightedSoundcardCaptureAdvertisement != value)
                {
                    isHighlightedSoundcardCaptureAdvertisement = value;
                    UIDelayedNotify("IsHighlightedSoundcardCaptureAdvertisement");
                }
            }
        }

        private bool isHighlightedVideoCaptureAdvertisement = false;
        public bool IsHighlightedVideoCaptureAdvertisement
        {
            get { return isHighlightedVideoCaptureAdvertisement; }
            set
            {
                if (isHighlightedVideoCaptureAdvertisement != value)
                {
                    isHighlightedVideoCaptureAdvertisement = value;
                    UIDelayedNotify("IsHighlightedVideoCaptureAdvertisement");
                }
            }
        }

        /// <summary>
        /// The item must not be null, because Headline and PrimaryPicture are written at once.
        /// These first writes are made directly on the caller's thread; later updates from the
        /// setters go through the dispatcher.
        /// </summary>
        public void setItemDisplayData(ItemDisplayData item)
        {
            attachedItemDisplayData = item;
            tags.setItemDisplayData(attachedItemDisplayData);
            attachedItemDisplayData.Headline = Description;
            attachedItemDisplayData.PrimaryPicture = PreviewThumbnail;
        }

        /// <summary>
        /// Changes only the displayed picture; PreviewThumbnail and PreviewLiveThumbnail keep their
        /// values.
        /// </summary>
        public void setItemDisplayPreview(BitmapSource image)
        {
            if (attachedItemDisplayData != null)
            {
                BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(new Action(() => { attachedItemDisplayData.PrimaryPicture = image; }));
            }
        }

        public ExtractPreviewThumbnailFromFileDelegate ExtractPreviewThumbnailFromFile { get; set; }

        public string AppMainWindowTitle { get; set; }
        public string SiteHintName { get; set; }
        public ManagedInterfaces.MovieNameQuality MovieNameQuality { get; set; }
        public bool AlreadySearchedMovieTags { get; set; }

        public Dictionary<string, string> NewItemStats { get; set; }
        public Dictionary<string, string> FinishedItemStats { get; set; }
        
        private Dictionary<string, string> _debugInfo = null;
        public Dictionary<string, string> DebugInfo
        {
            get => _debugInfo;
            set => SetAndNotify(ref _debugInfo, value);
        }


        private const double maxFrameRateDeviation = 0.02; // frame rate (fps) numbers closer such limit are considered the same 

        public static bool matchFrameRates(double fr1, double fr2)
        {
            // Inclusive tolerance: 29.97 and 29.98 differ by 0.01 and match, 25 and 25.03 differ
            // by 0.03 and do not.
            return Math.Abs(fr1 - fr2) <= maxFrameRateDeviation;
        }

        private int systemLoad = 0;
        public int SystemLoad
        {
            get { return systemLoad; }
            set
            {
                if (systemLoad != value)
                {
                    systemLoad = value;
                    UIDelayedNotify("SystemLoad");
                }
            }
        }
        
        public ObservableCollection<double> SystemLoadValues { get; protected set; }

        /// <summary>
        /// Buffers in use up to 2 × OptionsFrameRate − 1 count as zero load; beyond that the load
        /// is the share of the remaining buffers in use. With 30 fps the threshold is 59; 100
        /// buffers with 21 free means 79 in use and (79 − 59) × 100 / 41 ≈ 48.8, stored as 48. Any
        /// larger value from the debug system load parameters then replaces it, and the result is
        /// appended to the history.
        /// </summary>
        public void UpdateSystemLoad(ManagedInterfaces.VideoCaptureStatus status)
        {
            int allVideoBuffers = status.allVideoBuffers;
            int videoBuffersInUseThreshold = (int)(2 * OptionsFrameRate - 1);
            int newSystemLoad = (int)((Math.Max(allVideoBuffers - status.freeVideoBuffers, videoBuffersInUseThreshold) - videoBuffersInUseThreshold) * 100.0 / (allVideoBuffers - videoBuffersInUseThreshold));
            foreach (int systemLoadParameter in Capture.DebugInfoRetriever.Instance.GetSystemLoadParameters())
            {
                if (systemLoadParameter > newSystemLoad)
                    newSystemLoad = systemLoadParameter;
            }
            SystemLoad = newSystemLoad;
            SystemLoadValues.Add(newSystemLoad);
            Notify("SystemLoadValues");
        }

        public ObservableCollection<double> VideoHookingFpsChanges { get; protected set; }
        public ObservableCollection<double> VideoHookingBufferFillState { get; protected set; }

        public void onVideoHookingFpsChanges(double var, double frameRate, double optionsFrameRate)
        {
            // Variance is capped at 50 and scaled to 0–100, so 10 becomes 20.
            double newVarianceValue = Math.Min(var, 50) * 100 / 50;
            int ififo = VideoRecordingFeedback.VideoBuffer_FreeBuffersPercent;
            // Buffer pressure is 0 while half or more of the buffers are free and rises to 100 at
            // none free: 40% free gives 20.
            ififo = Math.Max(Math.Min((50 - ififo) * 2, 100), 0);
            // Blends pressure over variance: pressure 20 and variance 20 give 0.8 × 20 + 20 = 36.
            // Full pressure forces 100 whatever the variance.
            newVarianceValue = (100 - ififo) / 100d * newVarianceValue + ififo;
            VariancePercentage = (int)newVarianceValue;
            VideoHookingFpsChanges.Add(VariancePercentage);
            VideoHookingBufferFillState.Add(ififo);
            Notify("VideoHookingFpsChanges");
            Notify("VideoHookingBufferFillState");
            // Both rates are stored before the comparison because the incident report reads them
            // from these properties.
            ItemFrameRate = frameRate;
            OptionsFrameRate = optionsFrameRate;
            // A zero frame rate never counts as a mismatch, so an unknown rate does not show the
            // hint.
            setFrameRateIsDifferentThenInOptions(!matchFrameRates(frameRate, 0) && !matchFrameRates(frameRate, optionsFrameRate));
            if (frameRate > 0)
            {
                // Formatted with the current culture, unlike the invariant strings sent with the
                // incident.
                FrameRateFps = String.Format("{0}", frameRate);
            }
            else
            {
                FrameRateFps = String.Empty;
            }
        }

        private bool isFrameRateDifferentThenInOptions = false;
        private double itemFrameRate = 0;
        private double optionsFrameRate = 0;
        private bool showFrameRateDifferentThenInOptionsHint = true;

        /// <summary>
        /// Needs both a current mismatch and the user not having hidden it; hiding lasts for the
        /// rest of this item's life.
        /// </summary>
        public bool ShowFrameRateDifferentThenInOptionsHint
        {
            get { return isFrameRateDifferentThenInOptions && showFrameRateDifferentThenInOptionsHint; }
        }

        private void setFrameRateIsDifferentThenInOptions(bool value)
        {
            // The incident is sent only when the flag goes from false to true, so an ongoing
            // mismatch is reported once per transition rather than on every update.
            if (value && !isFrameRateDifferentThenInOptions)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("ItemFrameRate", ItemFrameRate.ToString("G4", System.Globalization.CultureInfo.InvariantCulture));
                properties.Add("OptionsFrameRate", OptionsFrameRate.ToString("G4", System.Globalization.CultureInfo.InvariantCulture));
                UserDataEvents.SaveVideo_Incident(UserDataEvents.SaveVideoIncidentType.fpswarn, properties);
            }
            // The notification names ShowFrameRateDifferentThenInOptionsHint, the only public
            // property derived from this flag.
            SetAndNotify(ref isFrameRateDifferentThenInOptions, value, nameof(ShowFrameRateDifferentThenInOptionsHint));
        }

        public void hideFrameRateDifferentThenInOptionsHint()
        {
            showFrameRateDifferentThenInOptionsHint = false;
            Notify(nameof(ShowFrameRateDifferentThenInOptionsHint));
        }

        public double ItemFrameRate
        {
            get { return itemFrameRate; }
            private set { SetAndNotify(ref itemFrameRate, value); }
        }
        public double OptionsFrameRate
        {
            get { return optionsFrameRate; }
            // Public setter, also written by onVideoHookingFpsChanges; UpdateSystemLoad uses its
            // latest value for the buffer threshold.
            set { SetAndNotify(ref optionsFrameRate, value); }
        }
    }
}
