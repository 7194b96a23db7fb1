using System.Collections.Generic;
using GlobalPlayer;
using MusicTelevision;

namespace IxroVex.Tabs
{
    /// <summary>
    /// The music television tab: its channel lists (filled by MusicTelevisionDataLoader) and playing a
    /// channel through the global player.
    /// </summary>
    public class MusicTelevisionBusinessLogic
    {
        private readonly IGlobalPlayerCLIHelper globalPlayerHelper;

        public MusicTelevisionBusinessLogic(IGlobalPlayerCLIHelper globalPlayerHelper)
        {
            this.globalPlayerHelper = globalPlayerHelper;
            DataModel = new MusicTelevisionDataModel();
        }

        public MusicTelevisionDataModel DataModel { get; private set; }

        /// <summary>
        /// Replaces the server's channels in the server list and in the list of all channels.
        /// </summary>
        public void setServerChannels(List<TelevisionChannel> channels)
        {
            foreach (TelevisionChannel old in DataModel.ServerChannels)
            {
                DataModel.AllChannels.Remove(old);
            }
            DataModel.ServerChannels.Clear();
            foreach (TelevisionChannel channel in channels)
            {
                DataModel.ServerChannels.Add(channel);
                DataModel.AllChannels.Add(channel);
            }
        }

        public void playChannel(TelevisionChannel channel)
        {
            globalPlayerHelper.playItem(channel);
        }
    }
}
