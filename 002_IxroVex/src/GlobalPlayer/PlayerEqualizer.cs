using IxroVex;

namespace GlobalPlayer
{
    /// <summary>
    /// The equalizer logic behind EqualizerDataModel: the bands apply to the items the media
    /// engine reads, in both players.
    /// </summary>
    public class PlayerEqualizer : IEqualizerBusinessLogic
    {
        private readonly LiveItemPlayer[] players;

        /// <summary>
        /// Every player passed here gets the same gains.
        /// </summary>
        public PlayerEqualizer(params LiveItemPlayer[] players)
        {
            this.players = players;
        }

        public void onActiveStatusChanged()
        {
            apply();
        }

        public void onVolumeValuesChanged()
        {
            apply();
        }

        public bool isEqualizerUsedByCurrentPlayingItem()
        {
            LiveItemPlayer player = GlobalPlayerControlsDataModel.Instance.getCurrentItemPlayer() as LiveItemPlayer;
            // Only a LiveItemPlayer playing through the engine uses the bands; any other current
            // player answers false.
            return player != null && player.IsPlayingThroughEngine;
        }

        private void apply()
        {
            // An inactive equalizer sends null gains to the players. The stored band values stay
            // in the data model for when it is switched on again.
            double[] gains = EqualizerDataModel.Instance.IsEqualizerActive ? EqualizerDataModel.Instance.VolumeValues : null;
            foreach (LiveItemPlayer player in players)
            {
                player.setEqualizer(gains);
            }
        }
    }
}
