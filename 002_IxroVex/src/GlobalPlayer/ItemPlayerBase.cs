/*
 * Base for item players: startPlaying runs the shared start sequence of marking a play command in
 * progress, setting the global video state, putting the data model into Buffering and calling the
 * overridable startActualPlayer, whose result decides whether the item is marked playing or
 * everything falls back to Idle. stopPlaying sets Idle before calling stopActualPlayer. The
 * remaining virtual members do nothing or return IntPtr.Zero here, so a subclass supplies the real
 * player.
 */
using System;

namespace GlobalPlayer
{
    public class ItemPlayerBase
    {
        public ItemPlayerBase()
        {
            // Each player owns one data model named after its runtime type, which
            // setPlayingItemNEW installs as the current one.
            playerDataModel = new PlayerDataModel(GetType().ToString());
            CanAutoUpdateTimeAndPosition = true;
        }

        public PlayerDataModel getPlayerDataModel()
        {
            return playerDataModel;
        }

        public bool startPlaying(ICustomLivePlayer customLivePlayer, PlayableItem item, bool popUpVideoWindow, PlayList pl, bool? next)
        {
            bool startPlayback = false;

            // A null item returns false without touching any state.
            if (item != null)
            {
                System.Diagnostics.Trace.WriteLine("*** startPlaying ***");
                // Paired with the reset after the start attempt, so the in-progress counter ends
                // where it began.
                GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress = true;

                GlobalPlayerControlsDataModel.Instance.IsPlayingVideo = item.IsVideo;

                if (popUpVideoWindow && item.IsVideo)
                {
                    GlobalPlayerControlsDataModel.Instance.raisePopToFrontEvent();
                }

                playerDataModel.setPlayingState(PlayingStateType.Buffering);

                if (startActualPlayer(customLivePlayer, item))
                {
                    //player/playing of item started, we assume this as true and only revert to false if somting fails
                    item.IsPlaying = true;
                    IxroVex.EqualizerDataModel.Instance.onPlayingStarted();
                }
                else
                {
                    item.IsPlaying = false;
                    GlobalPlayerControlsDataModel.Instance.IsPlayingVideo = false;
                    playerDataModel.setPlayingState(PlayingStateType.Idle);
                }
                GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress = false;
                startPlayback = item.IsPlaying;
            }

            return startPlayback;
        }

        protected virtual bool startActualPlayer(ICustomLivePlayer customLivePlayer, PlayableItem item)
        {
            // The base player starts nothing, so startPlaying on it resets the item, video flag
            // and state to idle and returns false.
            return false;
        }

        public virtual void setZoomInState(bool zoomIn)
        { }

        public void stopPlaying()
        {
            // will be set to idle but may be overlayed by futher commands like stop asap
            playerDataModel.setPlayingState(PlayingStateType.Idle);

            stopActualPlayer();
        }

        protected virtual void stopActualPlayer()
        {
        }

        public virtual void pauseOrResumePlaying()
        {
        }

        public virtual void updateTimeAndPosition()
        {
        }

        public virtual void seekTo(double percent)
        { }

        public virtual IntPtr CreateVideoWindow(IntPtr ptrParentWnd)
        {
            return IntPtr.Zero;
        }

        public virtual void DestroyVideoWindow()
        {
        }

        public bool CanAutoUpdateTimeAndPosition { get; set; }

        public virtual IntPtr CreateBrowserWindow(String ID, IntPtr ptrParentWnd)
        {
            return IntPtr.Zero;
        }

        public virtual void DestroyBrowserWindow(String ID)
        {
        }

        protected PlayerDataModel playerDataModel;
    }
}
