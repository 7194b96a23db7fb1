using System.Collections.Generic;
using GlobalPlayer;
using jData;
using SolneTor;

namespace IxroVex
{
    /// <summary>
    /// Display data of an item the server keeps alive: it is addressed by its broadcast UID and
    /// view path, and server updates are applied to it while it is shown or played.
    /// </summary>
    public class LivingItemDisplayData : ItemDisplayData
    {
        private bool isFavored, isGreenArrowVisible, isYellowArrowVisible;
        private PlayableItem attachedTabPlayingItem;

        public LivingItemDisplayData(string broadcastUID, string originResource, string path, string navigationUrl)
        {
            LivingItemBroadcastUID = broadcastUID;
            OriginResource = originResource;
            Path = path;
            LivingItemNavigationUrl = navigationUrl;
            id4Logging = GetType().Name + " " + broadcastUID;
        }

        public string LivingItemBroadcastUID { get; private set; }
        public string LivingItemNavigationUrl { get; set; }
        public string OriginResource { get; set; }
        public string Path { get; set; }

        public bool IsFavored { get { return isFavored; } set { SetAndNotify(ref isFavored, value, "IsFavored"); } }
        public bool IsGreenArrowVisible { get { return isGreenArrowVisible; } set { SetAndNotify(ref isGreenArrowVisible, value, "IsGreenArrowVisible"); } }
        public bool IsYellowArrowVisible { get { return isYellowArrowVisible; } set { SetAndNotify(ref isYellowArrowVisible, value, "IsYellowArrowVisible"); } }

        /// <summary>
        /// The play state is mirrored into the tab row this display data belongs to.
        /// </summary>
        public override bool IsPlaying
        {
            get { return base.IsPlaying; }
            set
            {
                base.IsPlaying = value;
                if (attachedTabPlayingItem != null)
                {
                    attachedTabPlayingItem.IsPlaying = value;
                }
            }
        }

        /// <summary>
        /// Links the tab row whose playing marker follows this item.
        /// </summary>
        public void setAttachedTabPlayingItem(PlayableItem tabItem)
        {
            attachedTabPlayingItem = tabItem;
        }

        /// <summary>
        /// Applies a server ReplaceItems payload: the first entry gives the item's navigation URL
        /// and favourite state.
        /// </summary>
        public virtual void parseLivingItemIntoItemDisplayData(List<ListItem> data, string resource)
        {
            if (data == null || data.Count == 0)
            {
                return;
            }
            ListItem item = data[0];
            if (!string.IsNullOrEmpty(item.navigationURL))
            {
                LivingItemNavigationUrl = item.navigationURL;
            }
            IsFavored = item.isFavorite != 0;
        }
    }
}
