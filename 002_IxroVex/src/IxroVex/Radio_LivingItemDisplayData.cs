using System.Collections.Generic;
using IxroVex.AutoRipContext;
using jData;

namespace IxroVex
{
    /// <summary>
    /// A radio station in the item display or the player; the player plays it with the AutoRip
    /// player. The server tells how long the current track has been playing.
    /// </summary>
    public class Radio_LivingItemDisplayData : LivingItemDisplayData
    {
        private bool showPlayTime;
        private int currentPlayTimeInSeconds;

        public Radio_LivingItemDisplayData(string broadcastUID, RTStreamItem streamItem, string originResource, string path, string navigationUrl)
            : base(broadcastUID, originResource, path, navigationUrl)
        {
            RadioStreamItem = streamItem;
        }

        public RTStreamItem RadioStreamItem { get; private set; }

        /// <summary>
        /// The server's id of the stream, taken from its item-display entry.
        /// </summary>
        public int ItemID { get; private set; }

        /// <summary>
        /// Whether the server's age of the track is exact (not for advertisements).
        /// </summary>
        public bool PreciseAge { get; set; }

        public bool ShowPlayTime { get { return showPlayTime; } set { SetAndNotify(ref showPlayTime, value, "ShowPlayTime"); } }

        /// <summary>
        /// Seconds the current track has been playing, as the server reported.
        /// </summary>
        public int CurrentPlayTimeInSeconds { get { return currentPlayTimeInSeconds; } }

        public void setCurrentPlayTimeInSeconds(int seconds)
        {
            SetAndNotify(ref currentPlayTimeInSeconds, seconds < 0 ? 0 : seconds, "CurrentPlayTimeInSeconds");
        }

        public void updateShowPlayTime(bool runningState)
        {
            ShowPlayTime = runningState;
        }

        public override void parseLivingItemIntoItemDisplayData(List<ListItem> data, string resource)
        {
            base.parseLivingItemIntoItemDisplayData(data, resource);
            if (data != null && data.Count > 0)
            {
                ItemID = data[0].itemID;
            }
        }
    }
}
