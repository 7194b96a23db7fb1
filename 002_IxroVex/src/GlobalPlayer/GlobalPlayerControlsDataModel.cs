/*
 * Keeps one process-wide instance holding the global player's shared state: the item now playing,
 * the current playlist and its player data model, volume and mute, shuffle, and where the single
 * video surface is hosted. A new item goes through setPlayingItemNEW, which stops the old item and
 * installs the data model of the player that get_ItemPlayer picks, while the timer started by
 * startUpdateTimer polls that player every 500 ms. Volume and mute changes go both to
 * property-change notifications and to registered listeners. Video hosting moves one shared
 * UIElement between the four placeholders registered by initVideoPlayerGUI, and
 * updateVideoPlayerLocation also resizes the main window when entering or leaving
 * ItemDisplayOnlyMode.
 */
using SolneTor;
using IxroVex;
using Int = System.Int32;
using BelsaTra.RSControls;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ManagedInterfaces;
using BelsaTra;

namespace GlobalPlayer
{
    public class GlobalPlayerControlsDataModel : BindableObject
    {
        /// <summary>
        /// Starts as PlayableItem.DummyItem rather than null, so members such as IsPlaying and
        /// Id4Logging can be read without a null check; setPlayingItemNEW maps a null argument back
        /// to DummyItem to keep it that way.
        /// </summary>
        protected PlayableItem currentPlayingItem = PlayableItem.DummyItem;
        private PlayList currentPlayList = new PlayList();
        /// <summary>
        /// Placeholder until setPlayingItemNEW installs the data model owned by the item player
        /// chosen for the new item.
        /// </summary>
        private PlayerDataModel currentPlayerDataModel = new PlayerDataModel("DummyPlayerDataModel");
        private List<IVolumeControlListener> volumeControlsListeners = new List<IVolumeControlListener>();

        /// <summary>
        /// A counter rather than a flag, so overlapping play commands each add one and remove one.
        /// Example: two starts in flight give 2; after one finishes the value is 1 and
        /// IsPlayCommandInProgress still reads true.
        /// </summary>
        private int isPlayCommandInProgress = 0;

        private DispatcherTimer updateTimer;

        // volume
        private bool isMuted = false;
        /// <summary>
        /// Percent; the Volume setter only accepts 0 to 100, but InitializeVolume writes this field
        /// without that check.
        /// </summary>
        private int volume = 50;

        private bool isShuffleOn = false;

        // video host state
        private VideoHostState currentVideoHostState = VideoHostState.Miniplayer;
        /// <summary>
        /// One placeholder per host state, filled by initVideoPlayerGUI; until then
        /// showOrHideVideoInHolder finds no entry and does nothing.
        /// </summary>
        private Dictionary<VideoHostState, IVideoPlayerUserControl> videoPlaceHolders = new Dictionary<VideoHostState, IVideoPlayerUserControl>();

        private bool isPlayingVideo = false;
        private bool isVideoFullScreen = false;
        private System.Windows.UIElement videoHost;

        /// <summary>
        /// Recorded by onMainWndFoldingStateChanged so setEmbeddedMode can choose between MainTab
        /// and Miniplayer without being told.
        /// </summary>
        private bool tormeraMainWindowShowsTabsOnly;

        /// <summary>
        /// The host state toggleItemDisplayOnlyMode returns to when it leaves ItemDisplayOnlyMode;
        /// it is overwritten each time the toggle enters that mode.
        /// </summary>
        private VideoHostState videoHostStateBeforeItemDisplayOnly = VideoHostState.ItemDisplayOnlyMode;
        /// <summary>
        /// Main window Topmost value captured when leaving ItemDisplayOnlyMode and written back at
        /// idle priority after the next entry into it.
        /// </summary>
        private bool isPinnedInItemDisplayOnly = false;
        /// <summary>
        /// Normal-mode minimum window size stored in unzoomed units, so it can be rescaled with
        /// whatever zoom is active when ItemDisplayOnlyMode is left.
        /// </summary>
        private Size minSize_Tormera;

        // DetachedVideoWindow
        Size detachedVideoSize = new Size(0, 0);
        bool isVideoSizeBound = true;
        int videoSizeFactor = 1;

        private string playingVideoName = "";
        public Rect rectVideoWindow = new Rect(0, 0, 0, 0);
        /// <summary>
        /// -1 until a caller sets PlayingVideoState.
        /// </summary>
        private int playingVideoState = -1;

        /// <summary>
        /// Creates the singleton before first use and hands mediaKeyHandler to WPFWindow, so media
        /// keys anywhere reach this instance.
        /// </summary>
        static GlobalPlayerControlsDataModel()
        {
            Instance = new GlobalPlayerControlsDataModel();
            WPFWindow.MediaKeyHandler = Instance.mediaKeyHandler;
        }

        public static GlobalPlayerControlsDataModel Instance
        {
            get;
            private set;
        }

        public bool IsPlayCommandInProgress
        {
            get { return isPlayCommandInProgress > 0; }
            // Each true must be paired with a false, as ItemPlayerBase.startPlaying does around
            // its start attempt; the log line records the count left after the change.
            set
            {
                if (value)
                {
                    isPlayCommandInProgress++;
                }
                else
                {
                    isPlayCommandInProgress--;
                }
                Logger.Instance().WriteLog(LogLevels.KIP_RELEVANT, "GLOBAL PLAYER set IsPlayCommandInProgress to " + value + ", remains " + isPlayCommandInProgress);
            }
        }

        public void startUpdateTimer()
        {
            // Only the first call creates and starts the timer; later calls find updateTimer set
            // and do nothing, so the tick handler is never attached twice.
            if (updateTimer == null)
            {
                updateTimer = new DispatcherTimer();
                updateTimer.Interval = TimeSpan.FromMilliseconds(500);
                updateTimer.Tick += updateTimer_Tick;
                updateTimer.Start();
            }
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Polls only while the current item reports it is playing, and always asks the player
            // matching the current item's type.
            if (CurrentPlayingItem.IsPlaying)
            {
                getCurrentItemPlayer().updateTimeAndPosition();
            }
        }

        /// <summary>
        /// Returns true only when the item changed. The old item is stopped while it is still
        /// current, then the new item's player data model is installed before CurrentPlayingItem is
        /// notified, so bindings see a matching item and model. Example: passing null while
        /// DummyItem is current returns false and changes nothing.
        /// </summary>
        public bool setPlayingItemNEW(PlayableItem newItem)
        {
            bool result = false;

            if (newItem == null)
            {
                newItem = PlayableItem.DummyItem;
            }
            if (currentPlayingItem != newItem)
            {
                result = true;
                if (currentPlayingItem.IsPlaying)
                {
                    CurrentPlayList.stopCurrentItem();
                }
                currentPlayingItem = newItem;
                CurrentPlayerDataModel = get_ItemPlayer(newItem).getPlayerDataModel();
                Logger.Instance().WriteLog(LogLevels.KIP_RELEVANT, "GLOBAL PLAYER new CurrentPlayingItem is " + currentPlayingItem.Id4Logging);
                Notify("CurrentPlayingItem");

                onDisplayOrPlayingItemChanged();
            }

            return result;
        }

        public virtual PlayableItem CurrentPlayingItem
        {
            get { return currentPlayingItem; }
        }

        public void onDisplayOrPlayingItemChanged()
        {
            Notify("DisplayCurrentPlayingAsButton");
        }

        public bool DisplayCurrentPlayingAsButton
        {
            get
            {
                // True outside connected mode, or whenever a video is playing; the IsPlayingVideo
                // setter notifies this name as well, so the binding follows both inputs.
                return !ItemDisplayAndPlayerBusinessLogic.isConnectedMode() || IsPlayingVideo;
            }
        }

        public PlayList CurrentPlayList
        {
            get { return currentPlayList; }
            // The outgoing list's item is stopped with the variant that keeps CurrentPlayingItem,
            // then the incoming list refreshes its next and previous buttons; the value must be
            // non-null because that refresh is called on it.
            set
            {
                if (currentPlayList != value)
                {
                    if (currentPlayList != null)
                    {
                        currentPlayList.stopCurrentItem_dontchangecurrentplayingitem();
                    }
                    currentPlayList = value;
                    currentPlayList.updateNextAndPrevButtonsState();
                    Notify("CurrentPlayList");
                }
            }
        }
        public ItemPlayerBase getCurrentItemPlayer()
        {
            return get_ItemPlayer(currentPlayingItem);
        }

        public ItemPlayerBase get_ItemPlayer(PlayableItem item)
        {
            // Radio_LivingItemDisplayData items use the shared AutoRipPlayerInstance; items of
            // every other type use LivePlayerInstance.
            if (item is Radio_LivingItemDisplayData)
            {
                return PlayList.AutoRipPlayerInstance;
            };

            return PlayList.LivePlayerInstance;
        }
        /// <summary>
        /// Unlike the CurrentPlayList setter, this swap does not stop the old list's item; it acts
        /// only when oldPlaylist is the current list and newPlaylist is non-null, and otherwise
        /// does nothing.
        /// </summary>
        public void replacePlaylists(PlayList oldPlaylist, PlayList newPlaylist)
        {
            if (currentPlayList == oldPlaylist)
            {
                if (newPlaylist != null)
                {
                    currentPlayList = newPlaylist;
                    currentPlayList.updateNextAndPrevButtonsState();
                    Notify("CurrentPlayList");
                }
            }
        }

        // player datamodel
        public PlayerDataModel CurrentPlayerDataModel
        {
            get { return currentPlayerDataModel; }
            set
            {
                if (currentPlayerDataModel != value)
                {
                    currentPlayerDataModel = value;
                    Notify("CurrentPlayerDataModel");
                }
            }
        }

        // volume
        public void addVolumeControlListener(IVolumeControlListener listener)
        {
            // A new listener is pushed the current mute and volume at once so it starts in sync.
            // Adding the same listener twice makes it receive every change twice, and one remove
            // takes out only one entry.
            volumeControlsListeners.Add(listener);
            listener.setMuted(isMuted);
            listener.setVolume(volume);
        }

        public void removeVolumeControlListener(IVolumeControlListener listener)
        {
            volumeControlsListeners.Remove(listener);
        }

        public bool IsMuted
        {
            get { return isMuted; }
            set
            {
                // Listeners are called only on a real change, so setting the same mute value twice
                // causes no second call.
                if (isMuted != value)
                {
                    isMuted = value;
                    Notify("IsMuted");
                    foreach (IVolumeControlListener listener in volumeControlsListeners)
                    {
                        listener.setMuted(isMuted);
                    }
                }
            }
        }

        public int Volume
        {
            get { return volume; }
            set
            {
                // Values outside 0 to 100, or equal to the current one, are ignored without
                // notice; for example 120 leaves the volume unchanged. An accepted change also
                // unmutes, and IsMuted then calls the listeners only if it was muted.
                if (volume != value && value >= 0 && value <= 100)
                {
                    volume = value;

                    Notify("Volume");

                    foreach (IVolumeControlListener listener in volumeControlsListeners)
                    {
                        listener.setVolume(volume);
                    }

                    IsMuted = false;
                }
            }
        }

        /// <summary>
        /// Writes the fields directly, so no range check, no unmute and no Notify take place; only
        /// the listeners hear the new values.
        /// </summary>
        public void InitializeVolume(Int volumePercent, bool muted)
        {
            volume = volumePercent;
            isMuted = muted;

            foreach (IVolumeControlListener listener in volumeControlsListeners)
            {
                listener.setMuted(isMuted);
                listener.setVolume(volume);
            }
        }

        /// <summary>
        /// Shuffle is used only when the user switched it on and the current playlist reports it
        /// can shuffle; turning it on for a playlist that cannot shuffle leaves this false.
        /// </summary>
        public bool UseShuffle()
        {
            bool shuffle = false;
            if (IsShuffleOn)
            {
                if (CurrentPlayList.CanShuffle)
                {
                    shuffle = true;
                }
            }
            return shuffle;
        }

        public bool IsShuffleOn
        {
            get { return isShuffleOn; }
            set
            {
                if (isShuffleOn != value)
                {
                    isShuffleOn = value;
                    Notify("IsShuffleOn");
                    // The current playlist refreshes its next and previous buttons after every
                    // shuffle change.
                    CurrentPlayList.updateNextAndPrevButtonsState();
                }
            }
        }

        // video
        public bool IsPlayingVideo
        {
            get { return isPlayingVideo; }
            set
            {
                // set it slightly delayed to make the play screen work again
                if (SetAndNotify(ref isPlayingVideo, value, "IsPlayingVideo", "DisplayCurrentPlayingAsButton"))
                {
                    // The holder update is queued on the UI dispatcher; the lambda reads
                    // currentVideoHostState when it runs, so a host switch made in between is
                    // respected, while value is the one captured here.
                    UIDispatcher.BeginInvoke(() =>
                    {
                        showOrHideVideoInHolder(currentVideoHostState, value);
                    });
                }
            }
        }

        public bool IsVideoDetached
        {
            get { return currentVideoHostState == VideoHostState.Detached; }
        }

        public bool IsItemDisplayOnlyMode
        {
            get { return currentVideoHostState == VideoHostState.ItemDisplayOnlyMode; }
        }

        public bool IsVideoFullScreen
        {
            get { return isVideoFullScreen; }
            set
            {
                if (isVideoFullScreen != value)
                {
                    isVideoFullScreen = value;
                    Notify("IsVideoFullScreen");

                    // The detached window is asked to readjust only when the video is detached and
                    // playing; other hosts size themselves.
                    if (IsVideoDetached && isPlayingVideo)
                    {
                        raiseAdjustVideoWindowEvent();
                    }
                }
            }
        }

        public void setVideoMode(VideoDialogModeType mode)
        {
            // Ignored unless a video is playing. X5 and Maximized change nothing. X1 and X2 leave
            // full screen, bind the size and set the factor, and the factor setter raises the
            // adjust event even when the factor is unchanged.
            if (IsPlayingVideo)
            {
                switch (mode)
                {
                    case VideoDialogModeType.X5:
                    case VideoDialogModeType.Maximized:
                        // not supported yet
                        break;
                    case VideoDialogModeType.FullScreen:
                        IsVideoFullScreen = true;
                        break;
                    case VideoDialogModeType.X1:
                        IsVideoFullScreen = false;
                        IsVideoSizeBound = true;
                        VideoSizeFactor = 1;
                        break;
                    case VideoDialogModeType.X2:
                        IsVideoFullScreen = false;
                        IsVideoSizeBound = true;
                        VideoSizeFactor = 2;
                        break;
                }
            }
        }

        public Size DetachedVideoSize
        {
            get { return detachedVideoSize; }
            set
            {
                if (detachedVideoSize != value)
                {
                    detachedVideoSize = value;
                    // A new detached size resizes the window only while it is bound and not in
                    // full screen; otherwise the size is just stored.
                    if (isVideoSizeBound && !isVideoFullScreen)
                    {
                        raiseAdjustVideoWindowEvent();
                    }
                }
            }
        }

        public bool IsVideoSizeBound
        {
            get { return isVideoSizeBound; }
            set
            {
                // Raises neither Notify nor the adjust event, so changing it alone does not resize
                // the window.
                if (isVideoSizeBound != value)
                {
                    isVideoSizeBound = value;
                }
            }
        }

        public int VideoSizeFactor
        {
            get { return videoSizeFactor; }
            set
            {
                // No equality check: assigning the same factor still raises the adjust event while
                // bound, which is how X1 or X2 in setVideoMode always trigger a resize.
                videoSizeFactor = value;
                if (isVideoSizeBound)
                {
                    raiseAdjustVideoWindowEvent();
                }
            }
        }

        private void raiseAdjustVideoWindowEvent()
        {
            // The private event is null while nobody subscribes, so raising it is skipped then.
            if (AdjustVideoWindowEvent != null)
            {
                AdjustVideoWindowEvent(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Custom accessors; the first subscriber is stored as the delegate and later ones are combined
        /// under a lock on the current delegate.
        /// </summary>
        private event EventHandler AdjustVideoWindowEvent;
        public event EventHandler OnAdjustVideoWindow
        {
            add
            {
                if (AdjustVideoWindowEvent != null)
                {
                    lock (AdjustVideoWindowEvent)
                    {
                        AdjustVideoWindowEvent += value;
                    }
                }
                else
                {
                    AdjustVideoWindowEvent = value;
                }
            }
            remove
            {
                if (AdjustVideoWindowEvent != null)
                {
                    lock (AdjustVideoWindowEvent)
                    {
                        AdjustVideoWindowEvent -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Called by ItemPlayerBase.startPlaying when a video item starts with popUpVideoWindow
        /// set.
        /// </summary>
        public void raisePopToFrontEvent()
        {
            if (PopToFrontEvent != null)
            {
                PopToFrontEvent(this, new System.EventArgs());
            }
        }

        private event EventHandler PopToFrontEvent;
        /// <summary>
        /// Same accessor pattern as OnAdjustVideoWindow; removing a handler while there are no
        /// subscribers does nothing.
        /// </summary>
        public event EventHandler OnPopToFront
        {
            add
            {
                if (PopToFrontEvent != null)
                {
                    lock (PopToFrontEvent)
                    {
                        PopToFrontEvent += value;
                    }
                }
                else
                {
                    PopToFrontEvent = value;
                }
            }
            remove
            {
                if (PopToFrontEvent != null)
                {
                    lock (PopToFrontEvent)
                    {
                        PopToFrontEvent -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Registers one placeholder for each host state and puts videoHost only into the
        /// placeholder of the current state, Miniplayer unless it was already changed.
        /// </summary>
        public void initVideoPlayerGUI(UIElement videoHost,
            IVideoPlayerUserControl videoPlaceholderMain,
            IVideoPlayerUserControl videoPlaceholderMP,
            IVideoPlayerUserControl videoPlaceholder_ItemDisplayOnlyMode,
            IVideoPlayerUserControl videoPlaceHolderDetached)
        {
            this.videoHost = videoHost;

            videoPlaceHolders[VideoHostState.MainTab] = videoPlaceholderMain;
            videoPlaceHolders[VideoHostState.Miniplayer] = videoPlaceholderMP;
            videoPlaceHolders[VideoHostState.ItemDisplayOnlyMode] = videoPlaceholder_ItemDisplayOnlyMode;
            videoPlaceHolders[VideoHostState.Detached] = videoPlaceHolderDetached;

            videoPlaceHolders[currentVideoHostState].VideoPlaceHolder.Children.Add(videoHost);
        }

        public void onMainWndFoldingStateChanged(bool showVideoInTabsOnly)
        {
            tormeraMainWindowShowsTabsOnly = showVideoInTabsOnly;
            // Moves the video only while it is embedded in MainTab or Miniplayer; when detached or
            // in ItemDisplayOnlyMode the flag is just stored for setEmbeddedMode. Example: in
            // Miniplayer with showVideoInTabsOnly true the video moves to MainTab.
            if ((currentVideoHostState == VideoHostState.MainTab) ||
                (VideoHostState.Miniplayer == currentVideoHostState))
            {
                VideoHostState newVideoHostState = showVideoInTabsOnly ? VideoHostState.MainTab : VideoHostState.Miniplayer;
                if (newVideoHostState != currentVideoHostState)
                {
                    updateVideoPlayerLocation(newVideoHostState);
                }
            }
        }

        private void showOrHideVideoInHolder(VideoHostState videoHostState, bool show)
        {
            // States with no registered placeholder are ignored.
            if (videoPlaceHolders.ContainsKey(videoHostState))
            {
                IVideoPlayerUserControl videoPlaceHolder = videoPlaceHolders[videoHostState];

                if (show)
                {
                    // A WPF element can have only one visual parent, so the host is added only to
                    // an empty placeholder and must already have been removed from the old one.
                    if (videoPlaceHolder.VideoPlaceHolder.Children.Count == 0)
                    {
                        videoPlaceHolder.VideoPlaceHolder.Children.Add(videoHost);
                    }

                    videoPlaceHolder.setVisible(show);

                    // The detached window is told to readjust both when it gains and when it loses
                    // the video.
                    if (videoHostState == VideoHostState.Detached)
                    {
                        raiseAdjustVideoWindowEvent();
                    }
                }
                else
                {
                    if (videoPlaceHolder.VideoPlaceHolder.Children.Count > 0)
                    {
                        videoPlaceHolder.VideoPlaceHolder.Children.Clear();
                    }
                    videoPlaceHolder.setVisible(false);

                    if (videoHostState == VideoHostState.Detached)
                    {
                        raiseAdjustVideoWindowEvent();
                    }

                }
            }
        }

        public void setDetachedMode()
        {
            updateVideoPlayerLocation(VideoHostState.Detached);
        }

        public void setEmbeddedMode()
        {
            // Returns the video to whichever embedded host matches the last folding state reported
            // by onMainWndFoldingStateChanged.
            updateVideoPlayerLocation(tormeraMainWindowShowsTabsOnly ? VideoHostState.MainTab : VideoHostState.Miniplayer);
        }

        public void setItemDisplayOnlyMode()
        {
            updateVideoPlayerLocation(VideoHostState.ItemDisplayOnlyMode);
        }

        public void toggleItemDisplayOnlyMode()
        {
            // Entering records the current host so leaving can go back to it.
            if (IsItemDisplayOnlyMode)
            {
                updateVideoPlayerLocation(videoHostStateBeforeItemDisplayOnly);
            }
            else
            {
                videoHostStateBeforeItemDisplayOnly = currentVideoHostState;
                setItemDisplayOnlyMode();
            }
        }

        private void updateVideoPlayerLocation(VideoHostState newVideoHostState)
        {
            // Work is done when the host changes, or when full screen is on, so a call with the
            // same host still leaves full screen.
            bool sizeUpdateNeeded = (currentVideoHostState != newVideoHostState || IsVideoFullScreen);

            if (sizeUpdateNeeded)
            {
                // special code for ItemDisplay-Only-Mode

                // vorher
                if (currentVideoHostState == VideoHostState.ItemDisplayOnlyMode)
                {
                    // The pin state is read before Topmost is cleared, so a later entry into
                    // ItemDisplayOnlyMode can restore it.
                    isPinnedInItemDisplayOnly = System.Windows.Application.Current.MainWindow.Topmost;
                    System.Windows.Application.Current.MainWindow.Topmost = false;
                }

                // Do it
                showOrHideVideoInHolder(currentVideoHostState, false);
                // The old holder is emptied before the new one is filled, which keeps videoHost
                // from having two parents at once.
                IsVideoFullScreen = false;

                if (IsPlayingVideo)
                {
                    showOrHideVideoInHolder(newVideoHostState, true);
                }

                // UI stuff
                double zoomFactor = 1.0;
                // Zoom defaults to 1.0 when the appZoom resource is missing; when present it must
                // be a boxed double for the cast to succeed.
                if (System.Windows.Application.Current.Resources.Contains("appZoom"))
                {
                    zoomFactor = (double)System.Windows.Application.Current.Resources["appZoom"];
                }

                bool npsChanged = false;
                if (newVideoHostState == VideoHostState.ItemDisplayOnlyMode)
                {
                    // Example: MinWidth 900 at zoom 1.5 is stored as 600 and later restored as 600
                    // times the zoom active then.
                    npsChanged = true;

                    // Set Min-Size for ItemDisplayOnlyMode
                    minSize_Tormera.Width = Application.Current.MainWindow.MinWidth / zoomFactor;
                    minSize_Tormera.Height = Application.Current.MainWindow.MinHeight / zoomFactor;
                }
                else if (currentVideoHostState == VideoHostState.ItemDisplayOnlyMode)
                {
                    // back to normal mode
                    npsChanged = true;
                }

                // The state switches after the holders are updated and before the window is
                // repositioned, and both notifications follow so bindings read the new state.
                currentVideoHostState = newVideoHostState;
                Notify("IsVideoDetached");
                Notify("IsItemDisplayOnlyMode");

                // new
                if (npsChanged)
                {
                    Rect rect;
                    // currentVideoHostState already equals the new state here, so this picks the
                    // target mode's stored rectangle.
                    if (currentVideoHostState == VideoHostState.ItemDisplayOnlyMode)
                    {
                        rect = GenUtils.ZoomRect(MainWndStatus.Instance.MainWndItemDisplayOnlyRect, zoomFactor, false);

                        // ItemDisplayOnlyMode uses a fixed minimum width of 600 scaled by zoom,
                        // e.g. 900 at zoom 1.5, and a height from GlobalItemDisplayDataModel.
                        Application.Current.MainWindow.MinWidth = 600 * zoomFactor;
                        Application.Current.MainWindow.MinHeight = GlobalItemDisplayDataModel.Instance.MinHeightForItemDisplayOnly * zoomFactor;
                    }
                    else
                    {
                        rect = GenUtils.ZoomRect(MainWndStatus.Instance.MainWndRect, zoomFactor, false);

                        Application.Current.MainWindow.MinWidth = minSize_Tormera.Width * zoomFactor;
                        Application.Current.MainWindow.MinHeight = minSize_Tormera.Height * zoomFactor;
                    }

                    ChromeCorrectionHelper.SetWindowPosition(Application.Current.MainWindow, rect);
                }

                // Video-In-NPS: Reset Window on Topmost
                if (newVideoHostState == VideoHostState.ItemDisplayOnlyMode)
                {
                    // Queued at ApplicationIdle so the pin state is restored only after the
                    // repositioning and other pending higher-priority work has run.
                    UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                        new Action(() =>
                            {
                                System.Windows.Application.Current.MainWindow.Topmost = isPinnedInItemDisplayOnly;
                            }));
                }
            }
        }

        public void UpdateItemDisplayOnlyWindowMinHeightBecauseOfEditing(double minHeightForItemDisplay)
        {
            // Ignored outside ItemDisplayOnlyMode; the given height is in unzoomed units and is
            // multiplied by appZoom like the other minimum sizes.
            if (currentVideoHostState == VideoHostState.ItemDisplayOnlyMode)
            {
                double zoomFactor = 1.0;
                if (System.Windows.Application.Current.Resources.Contains("appZoom"))
                {
                    zoomFactor = (double)System.Windows.Application.Current.Resources["appZoom"];
                }

                Application.Current.MainWindow.MinHeight = minHeightForItemDisplay * zoomFactor;
            }
        }

        public void initStatesForFullScreen()
        {
            // Snapshot of the host before full screen; MainTab and Miniplayer both count as main.
            IsVideoBeforeFullScreenInMain = (currentVideoHostState == VideoHostState.MainTab) || (currentVideoHostState == VideoHostState.Miniplayer);
            IsVideoBeforeFullScreenDetached = (currentVideoHostState == VideoHostState.Detached);
            IsVideoBeforeFullScreenItemDisplayOnly = (currentVideoHostState == VideoHostState.ItemDisplayOnlyMode);
        }

        public bool IsVideoBeforeFullScreenInMain
        {
            get;
            private set;
        }

        public bool IsVideoBeforeFullScreenDetached
        {
            get;
            private set;
        }

        public bool IsVideoBeforeFullScreenItemDisplayOnly
        {
            get;
            private set;
        }

        private PlayerCommandState playerCommandState = new PlayerCommandState();
        public PlayerCommandState PlayerCommandState
        {
            get { return playerCommandState; }
        }

        void mediaKeyHandler(System.Windows.Input.KeyEventArgs e)
        {
            // Keys not listed leave Handled false so they keep routing to other handlers.
            bool handled = true;
            switch (e.Key)
            {
                case System.Windows.Input.Key.VolumeMute:
                    {
                        IsMuted = !IsMuted;
                        break;
                    }
                case System.Windows.Input.Key.VolumeDown:
                    // Volume moves in steps of 2 and is clamped: 99 up gives Min(100, 101) = 100,
                    // 1 down gives 0, and the guards skip a change at either limit. Going through
                    // the Volume setter also unmutes.
                    if (Volume > 0)
                        Volume = Math.Max(0, Volume - 2);
                    break;
                case System.Windows.Input.Key.VolumeUp:
                    if (Volume < 100)
                        Volume = Math.Min(100, Volume + 2);
                    break;
                case System.Windows.Input.Key.MediaNextTrack:
                    PlayerControlCommands.Next();
                    break;
                case System.Windows.Input.Key.MediaPreviousTrack:
                    PlayerControlCommands.Previous();
                    break;
                case System.Windows.Input.Key.MediaStop:
                    PlayerControlCommands.Stop();
                    break;
                case System.Windows.Input.Key.MediaPlayPause:
                    {
                        // Play-pause starts playback when Play can run and pauses otherwise.
                        if (PlayerControlCommands.CanExecutePlay())
                            PlayerControlCommands.Play();
                        else
                            PlayerControlCommands.Pause();
                    }
                    break;
                default:
                    handled = false;
                    break;
            }

            e.Handled = handled;
        }

        public string PlayingVideoName
        {
            get { return playingVideoName; }
            set
            {
                // Notifies only when the name actually changes.
                if (value != playingVideoName)
                {
                    playingVideoName = value;
                    Notify("PlayingVideoName");
                }
            }
        }

        public int PlayingVideoState
        {
            get { return playingVideoState; }
            set
            {
                if (value != playingVideoState)
                {
                    playingVideoState = value;
                    Notify("PlayingVideoState");
                }
            }
        }

        /// <summary>
        /// Last next and previous flags passed to UpdateNext_Prev, kept so
        /// UpdateNextPrev_FromStoredResult can apply them again; both are false before the first
        /// call.
        /// </summary>
        protected bool nextEnabled = false;
        protected bool previousEnabled = false;

        public void UpdateNext_Prev(bool next, bool prev)
        {
            nextEnabled = next;
            previousEnabled = prev;
            CurrentPlayList.updateNextAndPrevButtonsStateFromServerResponse(this.nextEnabled, this.previousEnabled);
        }

        public void UpdateNextPrev_FromStoredResult()
        {
            // Reapplies the stored flags to whatever list is current now, without a new response.
            CurrentPlayList.updateNextAndPrevButtonsStateFromServerResponse(this.nextEnabled, this.previousEnabled);
        }
    }
}
