namespace Capture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Threading;

    using CaptureCore;
    using ManagedInterfaces;
    using MetaWebEx;

    /// <summary>
    /// The capture component, one instance for the play and playing tabs: the data model the capture
    /// sessions run on. It starts and stops the backend's capture for the calling session, turns the
    /// streams the backend captures into captured items, passes their events to the running session that
    /// owns the stream and, once a second, the backend's figures to the items.
    /// </summary>
    public class CaptureTormeraComponent : ITormeraComponent, ICaptureDataModel, ICaptureAudioDataModel, ICaptureVideoDataModel, ICaptureVideoConfig
    {
        /// <summary>
        /// A finished item of a "save all" session stays listed this long.
        /// </summary>
        public const int SaveAllFinishedItemAgeingSec = 5;

        private static CaptureTormeraComponent instance;

        private CaptureHost host = new CaptureHost();
        private DispatcherTimer statusTimer = new DispatcherTimer();
        private ILicenseManager licenseManager;
        private ITormeraConfig tormeraConfig;

        private Dictionary<CapturedStream, CapturedItem> items = new Dictionary<CapturedStream, CapturedItem>();
        private List<CapturedItem> recentItems = new List<CapturedItem>();
        /// <summary>
        /// The stream each session captures until it stops, and the session each stream belongs to.
        /// </summary>
        private Dictionary<object, CapturedStream> activeStreams = new Dictionary<object, CapturedStream>();
        private Dictionary<CapturedStream, object> owners = new Dictionary<CapturedStream, object>();
        /// <summary>
        /// True while the sound recording session starts or stops; any other feature call comes from the
        /// video session.
        /// </summary>
        private bool audioSessionCalls;
        private bool[] muted = new bool[2];
        private int[] volumeLevels = { 100, 100 };
        private Dictionary<CapturedStream, int> lastCapturedFrames = new Dictionary<CapturedStream, int>();
        /// <summary>
        /// The audio and the video part captured at once from one source, each mapped to the other.
        /// </summary>
        private Dictionary<CapturedStream, CapturedStream> otherParts = new Dictionary<CapturedStream, CapturedStream>();
        private PostProcessing.IPostProcessing postProcessing;

        private CaptureSession videoSession;
        private SoundRecordingAudioSession audioSession;

        public static CaptureTormeraComponent Instance()
        {
            if (instance == null)
            {
                instance = new CaptureTormeraComponent();
            }
            return instance;
        }

        private CaptureTormeraComponent()
        {
            host.StreamCreated += s => BelsaTra.Utils.UIDispatcher.BeginInvoke(() => onStreamCreated(s));
            host.StreamStarted += s => BelsaTra.Utils.UIDispatcher.BeginInvoke(() => onStreamStarted(s));
            host.StreamEnded += s => BelsaTra.Utils.UIDispatcher.BeginInvoke(() => onStreamEnded(s));
            statusTimer.Interval = TimeSpan.FromSeconds(1);
            statusTimer.Tick += (s, e) => updateStatus();
        }

        /// <summary>
        /// Makes the item model of a stream the backend captures.
        /// </summary>
        public Func<CapturedStream, ICaptureCoreItem> CreateCoreItem { get; set; } = stream => new CaptureCoreItem(stream.Id)
        {
            FilePath = stream.FilePath,
            FileName = Path.GetFileName(stream.FilePath),
            Name = stream.Source,
            IsVideo = stream.IsVideo,
            IsWebCaptured = true,
            RecTime = stream.StartTime
        };

        public ICaptureDataModel getDataModel()
        {
            return this;
        }

        #region Sessions the tabs start

        public SaveAllVideoSession StartSaveAllSession(CaptureSessionInfo sessionInfo)
        {
            return startVideoSession(new SaveAllVideoSession(this, SaveAllFinishedItemAgeingSec), sessionInfo);
        }

        public PickVideoSession StartPickVideoSession(CaptureSessionInfo sessionInfo)
        {
            return startVideoSession(new PickVideoSession(this), sessionInfo);
        }

        public RecordScreenVideoSession StartRecordScreenSession(bool autoDetectVideo, CaptureSessionInfo sessionInfo)
        {
            return startVideoSession(new RecordScreenVideoSession(this, autoDetectVideo), sessionInfo);
        }

        public SoundRecordingWithTaggingSession StartSoundRecordingWithTaggingSession(CaptureSessionInfo sessionInfo)
        {
            StopAudioSession();
            SoundRecordingWithTaggingSession session = new SoundRecordingWithTaggingSession(this);
            audioSession = session;
            audioSessionCalls = true;
            bool started = session.startCaptureSession(sessionInfo);
            audioSessionCalls = false;
            if (!started)
            {
                audioSession = null;
                return null;
            }
            session.State = SoundRecordingWithTaggingAudioSessionState.Active;
            return session;
        }

        public void StopVideoSession()
        {
            if (videoSession != null)
            {
                CaptureSession session = videoSession;
                session.stopCaptureSession();
                videoSession = null;
            }
        }

        public void StopAudioSession()
        {
            if (audioSession != null)
            {
                audioSessionCalls = true;
                audioSession.stopCaptureSession();
                audioSessionCalls = false;
                SoundRecordingWithTaggingSession tagging = audioSession as SoundRecordingWithTaggingSession;
                if (tagging != null)
                {
                    tagging.State = SoundRecordingWithTaggingAudioSessionState.Idle;
                }
                audioSession = null;
            }
        }

        private T startVideoSession<T>(T session, CaptureSessionInfo sessionInfo) where T : CaptureSession
        {
            StopVideoSession();
            videoSession = session;
            if (!session.startCaptureSession(sessionInfo))
            {
                videoSession = null;
                return null;
            }
            return session;
        }

        #endregion

        #region What the sessions ask about their items

        public long GetCapturedBytes(CapturedItem item)
        {
            CapturedStream stream = findStream(item);
            return stream != null ? stream.BytesRead : 0;
        }

        public double GetRecordedSeconds(CapturedItem item)
        {
            CapturedStream stream = findStream(item);
            return stream != null ? stream.RecordedSec : 0;
        }

        /// <summary>
        /// The longest screen recording the licence allows in seconds, -1 for no limit: 10 minutes
        /// at screen-capture level 0 (also without a licence manager), 30 minutes at the Light level.
        /// </summary>
        public int GetMaxRecordingDurationByLicense()
        {
            if (licenseManager == null || licenseManager.GetBestFeatureLevel((int)Dialog_API.eTormeraFeatures.WebScreenCapture) <= 0)
            {
                return 10 * 60;
            }
            if (licenseManager.GetBestFeatureLevel((int)Dialog_API.eTormeraFeatures.WebScreenCaptureLight) == 1)
            {
                return 30 * 60;
            }
            return -1;
        }

        private CapturedStream findStream(CapturedItem item)
        {
            return items.Where(pair => pair.Value == item).Select(pair => pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// The session a feature call comes from.
        /// </summary>
        private object CallingSession => audioSessionCalls ? (object)audioSession : videoSession;

        private bool ownedBy(CapturedStream stream, object session)
        {
            object owner;
            return session != null && owners.TryGetValue(stream, out owner) && owner == session;
        }

        #endregion

        #region Backend events

        private void onStreamCreated(CapturedStream stream)
        {
            CapturedItem item = new CapturedItem(CreateCoreItem(stream));
            item.TormeraItem.ActivityState = SolneTor.ActivityStateType.Running;
            items[stream] = item;
            recentItems.Insert(0, item);
            if (ownedBy(stream, audioSession))
            {
                audioSession.CurrentItem = item;
            }
            else if (ownedBy(stream, videoSession))
            {
                videoSession.OnStreamCreated(item);
            }
            statusTimer.Start();
            // A part of the other kind still recording from the same source is captured at once with this one.
            CapturedStream other = items.Where(pair => pair.Key.IsVideo != stream.IsVideo && pair.Key.Source == stream.Source
                && pair.Value.TormeraItem.ActivityState == SolneTor.ActivityStateType.Running).Select(pair => pair.Key).FirstOrDefault();
            if (other != null)
            {
                otherParts[stream] = other;
                otherParts[other] = stream;
            }
        }

        private void onStreamStarted(CapturedStream stream)
        {
            CapturedItem item;
            if (items.TryGetValue(stream, out item) && ownedBy(stream, videoSession))
            {
                videoSession.OnStreamStarted(item);
            }
        }

        private void onStreamEnded(CapturedStream stream)
        {
            CapturedItem item;
            if (!items.TryGetValue(stream, out item))
            {
                return;
            }
            updateItem(stream, item);
            item.CoreItem.IsNoMoreAvailable = true;
            item.TormeraItem.ActivityState = stream.Error == null && stream.BytesRead > 0
                ? SolneTor.ActivityStateType.TormeraFinishedOk : SolneTor.ActivityStateType.Failed;
            foreach (object session in activeStreams.Where(pair => pair.Value == stream).Select(pair => pair.Key).ToList())
            {
                activeStreams.Remove(session);
            }
            if (ownedBy(stream, videoSession))
            {
                videoSession.OnStreamFinished(item);
            }
            queueJoin(stream);
        }

        /// <summary>
        /// Once both parts of a source finished well, the queue joins them (video first) into one
        /// file, which goes into the music collection.
        /// </summary>
        private void queueJoin(CapturedStream stream)
        {
            CapturedStream other;
            CapturedItem video, audio;
            if (postProcessing == null || !otherParts.TryGetValue(stream, out other)
                || !items.TryGetValue(stream.IsVideo ? stream : other, out video) || !items.TryGetValue(stream.IsVideo ? other : stream, out audio)
                || video.TormeraItem.ActivityState != SolneTor.ActivityStateType.TormeraFinishedOk || audio.TormeraItem.ActivityState != SolneTor.ActivityStateType.TormeraFinishedOk)
            {
                return;
            }
            otherParts.Remove(stream);
            otherParts.Remove(other);
            string videoPart = video.CoreItem.GetFilePathForJoining();
            SolneTor.TormeraItemData data = video.CoreItem.ItemData4PPQ;
            data.DescriptionInPPQ = Path.GetFileName(videoPart);
            PostProcessing.ConcatenatingStreamJoiner joiner = new PostProcessing.ConcatenatingStreamJoiner(new[] { videoPart, audio.CoreItem.GetFilePathForJoining() }, Path.ChangeExtension(videoPart, ".mp4"));
            postProcessing.addJob(new IxroVex.AdaptiveStreamJoining_PPQJob(joiner, video.TormeraItem), data, new SolneTor.ManagedItemState());
        }

        private void updateStatus()
        {
            bool running = false;
            foreach (KeyValuePair<CapturedStream, CapturedItem> pair in items.ToList())
            {
                if (!pair.Key.IsFinished)
                {
                    updateItem(pair.Key, pair.Value);
                    running = true;
                }
            }
            if (!running)
            {
                statusTimer.Stop();
            }
        }

        /// <summary>
        /// Fills the item from what the backend read: recorded seconds and, for video, the capture
        /// figures (frame rates in frames per second of movie, lowered by the frames lost to full buffers).
        /// </summary>
        private void updateItem(CapturedStream stream, CapturedItem item)
        {
            item.CoreItem.RecordedDuration = (long)stream.RecordedSec;
            item.CoreItem.HasRecordedDuration = true;
            if (!stream.IsVideo)
            {
                return;
            }
            int captured = stream.CapturedFrames;
            int dropped = stream.DroppedFrames;
            int lastCaptured;
            lastCapturedFrames.TryGetValue(stream, out lastCaptured);
            lastCapturedFrames[stream] = captured;
            double fullRate = 1.0 / CapturedStream.FrameDurationSec;
            double quality = captured > 0 ? (captured - dropped) / (double)captured : 1.0;
            VideoCaptureStatus status = new VideoCaptureStatus
            {
                allVideoBuffers = CapturedStream.AllBuffers,
                freeVideoBuffers = stream.FreeBuffers,
                videoBufferOverflowCount = stream.BufferOverflowCount,
                capturedVideoFrames_byCapturer = captured,
                droppedVideoFrames_byVideoBufferOverflow = dropped,
                videoFrameDurationSec = CapturedStream.FrameDurationSec,
                overallCapturedVideoFrameRate_byCapturer = fullRate * quality,
                currentCapturedVideoFrameRate_byCapturer = captured > lastCaptured ? fullRate * quality : 0,
                currentQuality = quality,
                totalQuality = quality
            };
            item.UpdateVideoCaptureStatus(status);
        }

        #endregion

        #region ICaptureDataModel

        public ICaptureAudioDataModel AudioDataModel => this;

        public ICaptureVideoDataModel VideoDataModel => this;

        /// <summary>
        /// Starts the backend capturing the given source (the hooked site's stream: a URL or a file)
        /// into the capture folder for the calling session, as video for a video session; false without
        /// a source or when that session already captures.
        /// </summary>
        public bool StartCaptureFeature(CaptureFeature feature, string siteHintSourceKey)
        {
            object session = CallingSession;
            if (string.IsNullOrEmpty(siteHintSourceKey) || session == null || activeStreams.ContainsKey(session))
            {
                return false;
            }
            CapturedStream stream = host.StartCapture(siteHintSourceKey, getCaptureFolder(), session == videoSession);
            activeStreams[session] = stream;
            owners[stream] = session;
            return true;
        }

        /// <summary>
        /// Stops the calling session's capture; the session is free to start again before the
        /// stream's end arrives.
        /// </summary>
        public void StopCaptureFeature(CaptureFeature feature)
        {
            object session = CallingSession;
            CapturedStream stream;
            if (session != null && activeStreams.TryGetValue(session, out stream))
            {
                activeStreams.Remove(session);
                host.StopCapture(stream);
            }
        }

        private string getCaptureFolder()
        {
            string temp = tormeraConfig != null ? tormeraConfig.getCommonConfig().getTempFolder() : null;
            return Path.Combine(string.IsNullOrEmpty(temp) ? Path.GetTempPath() : temp, "Capture");
        }

        public void SetCaptureFeatureMuted(CaptureFeature feature, bool value)
        {
            muted[(int)feature] = value;
        }

        public bool IsCaptureFeatureMuted(CaptureFeature feature)
        {
            return muted[(int)feature];
        }

        public int GetCaptureFeatureVolumeLevel(CaptureFeature feature)
        {
            return volumeLevels[(int)feature];
        }

        public void SetCaptureFeatureVolumelevel(CaptureFeature feature, int value)
        {
            volumeLevels[(int)feature] = Math.Max(0, Math.Min(100, value));
        }

        /// <summary>
        /// Finalize stops the item's recording and keeps its file; Cancel stops it and deletes the file.
        /// </summary>
        public bool doAction(CapturedItem item, CapturedItemAction action)
        {
            CapturedStream stream = findStream(item);
            if (stream == null || action == CapturedItemAction.None)
            {
                return false;
            }
            if (action == CapturedItemAction.Cancel)
            {
                return DeleteItem(stream.IsVideo, item, false);
            }
            host.StopCapture(stream);
            return true;
        }

        public bool DeleteItems(bool video, List<CapturedItem> selectedItems, bool deleteFromMop)
        {
            bool deleted = true;
            foreach (CapturedItem item in selectedItems.ToList())
            {
                deleted &= DeleteItem(video, item, deleteFromMop);
            }
            return deleted;
        }

        public void DeleteAllItems(bool video)
        {
            DeleteItems(video, items.Where(pair => pair.Key.IsVideo == video).Select(pair => pair.Value).ToList(), false);
        }

        public bool SetItemTags(CapturedItem item, SolneTor.TagsInformation tags)
        {
            if (tags == null || item.CoreItem.Tags == null)
            {
                return false;
            }
            int trackNumber;
            int.TryParse(tags.TrackNumber, out trackNumber);
            item.CoreItem.Tags.set(tags.Artist, tags.Title, tags.Album, trackNumber, tags.Genre, tags.Year);
            return true;
        }

        /// <summary>
        /// The movie tags view model carries no fields to take over yet, so nothing is set.
        /// </summary>
        public bool SetMovieTags(CapturedItem item, TagsViewModel movieTags)
        {
            return false;
        }

        /// <summary>
        /// No movie database is reachable from the capture backend, so nothing is tagged.
        /// </summary>
        public bool AutotagMovie(CapturedItem item)
        {
            item.CoreItem.MovieNameQuality = MovieNameQuality.None;
            return false;
        }

        public CapturedItemAction AskForCancelOrFinalize(IntPtr parentHwnd)
        {
            switch (System.Windows.MessageBox.Show("Keep what was recorded so far? (No deletes it.)", "Stop recording", System.Windows.MessageBoxButton.YesNoCancel))
            {
                case System.Windows.MessageBoxResult.Yes:
                    return CapturedItemAction.Finalize;
                case System.Windows.MessageBoxResult.No:
                    return CapturedItemAction.Cancel;
                default:
                    return CapturedItemAction.None;
            }
        }

        public bool AskDeleteFilesDlg(int nrFiles)
        {
            return System.Windows.MessageBox.Show(string.Format("Delete {0} file(s)?", nrFiles), "Delete", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;
        }

        public int MostRecentItemsCount => recentItems.Count;

        bool GlobalPlayer.ICustomLivePlayer.PlayItem(object item)
        {
            CapturedItem captured = item as CapturedItem;
            if (captured == null || !File.Exists(captured.CoreItem.FilePath))
            {
                return false;
            }
            System.Diagnostics.Process.Start(captured.CoreItem.FilePath);
            return true;
        }

        #endregion

        #region ICapturedItemSaver

        /// <summary>
        /// A captured item is saved once its file is complete and not empty.
        /// </summary>
        public bool SaveItem(CapturedItem item)
        {
            CapturedStream stream = findStream(item);
            return stream != null && stream.IsFinished && stream.Error == null && new FileInfo(stream.FilePath).Length > 0;
        }

        public void StopOrFinalizeItem(CapturedItem item, IntPtr parentHwnd)
        {
            doAction(item, AskForCancelOrFinalize(parentHwnd));
        }

        /// <summary>
        /// The save window keeps no state here, so its closing changes nothing.
        /// </summary>
        public void SetSaveVideoWindowClosed(CapturedItem item)
        {
        }

        /// <summary>
        /// Stops the item's recording, deletes its file and takes it out of the lists and the session.
        /// </summary>
        public bool DeleteItem(bool video, CapturedItem item, bool deleteFromMop)
        {
            CapturedStream stream = findStream(item);
            if (stream == null || stream.IsVideo != video)
            {
                return false;
            }
            host.StopCapture(stream);
            items.Remove(stream);
            lastCapturedFrames.Remove(stream);
            recentItems.Remove(item);
            if (File.Exists(stream.FilePath))
            {
                File.Delete(stream.FilePath);
            }
            if (ownedBy(stream, videoSession))
            {
                videoSession.OnStreamRemoved(item);
            }
            owners.Remove(stream);
            return true;
        }

        #endregion

        #region ICaptureVideoDataModel

        public bool AutoDownloadVideo { get; private set; }

        public void setAutoDownloadVideo(bool value)
        {
            AutoDownloadVideo = value;
        }

        public ICaptureVideoConfig Config => this;

        public bool VSyncAnalysis { get; set; }

        #endregion

        #region ITormeraComponent

        public void initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        public void getInterfaces(InterfacesCollector collector)
        {
        }

        public bool initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            licenseManager = tormeraInterfaces.getLicenseManager();
            tormeraConfig = tormeraInterfaces.getTormeraConfig();
            postProcessing = tormeraInterfaces.getPostProcessing();
            return true;
        }

        public void onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        public void uninitializeComponent()
        {
            StopVideoSession();
            StopAudioSession();
        }

        public IComponentThreadSafeOperations getComponentThreadSafeOperations()
        {
            return null;
        }

        #endregion
    }
}
