using IxroVex;
using ManagedInterfaces;

namespace GlobalPlayer
{
    /// <summary>
    /// Sets up the global player every tab plays through: the live player and the radio (AutoRip)
    /// player with their track-end and AirPlay hand-over, volume and equalizer, and the update
    /// timer of the player controls.
    /// </summary>
    public class GlobalPlayerComponent : ITormeraComponent
    {
        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
            collector.setInterface<IGlobalPlayerCLIHelper>(new GlobalPlayerCLIHelper());
        }

        /// <summary>
        /// Runs on the UI thread, where the update timer ticks.
        /// </summary>
        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            LiveItemPlayer livePlayer = new LiveItemPlayer();
            AutoRipItemPlayer autoRipPlayer = new AutoRipItemPlayer();
            foreach (LiveItemPlayer player in new LiveItemPlayer[] { livePlayer, autoRipPlayer })
            {
                player.TrackEnded = ItemDisplayAndPlayerBusinessLogic.trackEnded;
                player.BufferReady = buffer => AirplayBusinessLogic.Instance.processBuffer(buffer);
                GlobalPlayerControlsDataModel.Instance.addVolumeControlListener(player);
            }
            PlayList.LivePlayerInstance = livePlayer;
            PlayList.AutoRipPlayerInstance = autoRipPlayer;

            EqualizerDataModel.Instance.EqualizerBusinessLogic = new PlayerEqualizer(livePlayer, autoRipPlayer);
            GlobalPlayerControlsDataModel.Instance.startUpdateTimer();
            AirplayBusinessLogic.Instance.StartAirplay();
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        /// <summary>
        /// Playback and the AirPlay search stop when the program shuts down.
        /// </summary>
        void ITormeraComponent.uninitializeComponent()
        {
            AirplayBusinessLogic.Instance.StopAirplay();
            if (PlayList.LivePlayerInstance != null)
            {
                PlayList.LivePlayerInstance.stopPlaying();
                PlayList.AutoRipPlayerInstance.stopPlaying();
            }
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
