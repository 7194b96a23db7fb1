/*
 * Contracts and states for the global player: a video host control exposing a WPF Panel
 * placeholder, a volume listener taking a mute flag and a percentage, and enums for playback
 * state, dialog size mode and video host location.
 */
using System.Windows.Controls;

namespace GlobalPlayer
{
    public interface IVideoPlayerUserControl
    {
        Panel VideoPlaceHolder { get; }
        void setVisible(bool visible);
    }

    public interface IVolumeControlListener
    {
        void setMuted(bool isMuted);
        void setVolume(int volumePercent);
    }

    public enum PlayingStateType
    {
        Idle,
        Buffering,
        Playing,
        Paused,
        PlayingError
    }

    public enum VideoDialogModeType
    {
        UserDefined,
        X1,
        X2,
        X5,
        Maximized,
        FullScreen
    }

    public enum VideoHostState
    {
        MainTab,
        Miniplayer,
        Detached,
        ItemDisplayOnlyMode
    }
}
