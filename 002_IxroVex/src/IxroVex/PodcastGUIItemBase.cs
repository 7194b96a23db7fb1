/*
 * Display item for one podcast episode that fills its bindable fields from podcast and episode
 * data and follows the episode's shared PodcastItemState. updateGUIItemData copies the data,
 * obtains the state from PodcastItemsStates for this podcast, episode and location, and registers
 * the item as that state's listener. When the state reports IsInMO, the item marks itself
 * recorded, refreshes the recorded count and moves the living display from RecordingOnly to
 * RecordedAlbum. Favorite changes are mirrored to the living display data.
 */
using SolneTor;
using jData;
using jData.broadcast.podcast;
using System;

namespace IxroVex
{
    public class PodcastGUIItemBase : BroadcastItem, ActivityNotifier.IStateChangeListener
    {
        protected PodcastEpisode episode;
        private PodcastItemLocation location;
        
        private bool wasRecordedOnce;
        private int recordedEpisodesCount;
        protected Podcast_LivingItemDisplayData playItemDisplayData;
        protected Podcast_LivingItemDisplayData livingItemDisplayData;

        public string OriginResource { get; set; }
        public string BasePath { get; set; }
        public string NavigationUrl { get; set; }
        public string PodcastUID { get; private set; }
        public string EpisodeUID { get; private set; }
        public PodcastItemState ItemState { get; private set; }
        public string BroadcastUID { get; private set; }

        /// <summary>
        /// The UIDs start empty and ItemState starts null, and they stay that way until
        /// updateGUIItemData runs.
        /// </summary>
        protected PodcastGUIItemBase(string broadcastUID, Action<BroadcastItem> onAllEpisodesClicked, PodcastItemLocation location)
            : base(onAllEpisodesClicked)
        {
            this.BroadcastUID = broadcastUID;
            PodcastUID = string.Empty;
            EpisodeUID = string.Empty;
            ItemState = null;
            this.location = location;
        }

        private string previousLogo = string.Empty;

        /// <summary>
        /// Must be called before the state listener can fire, because OnActivityStateChanged
        /// dereferences ItemState.
        /// </summary>
        protected void updateGUIItemData(jData.broadcast.podcast.Podcast podcast, PodcastEpisode episode, ListItem listItem = null)
        {
            updateFromListItem(listItem);

            this.episode = episode;

            PodcastUID = podcast.podcastUID;
            EpisodeUID = episode.episodeUID;
            RecordedEpisodesCount = Podcast.PodcastRecordedEpisodes.Instance.Count(podcast.podcastUID);

            hasVideoContent = podcast.isVideo();

            DisplayDate = episode.displayPubDate;

            EpisodesCount = podcast.episodeCount;
            // The logo image is recreated only when its URL changes, so repeated updates for the
            // same podcast reuse the existing image object.
            if (previousLogo != podcast.logo)
            {
                previousLogo = podcast.logo;
                BroadcastItemLogo = new IxroVex.Utils.CachedServerImage(podcast.logo);
            }

            PodcastAuthor = podcast.author;

            // States are shared per podcast and episode UID, so several GUI items for one episode
            // see a single state; this call also adds location to that state.
            PodcastItemState newItemState = PodcastItemsStates.Instance.getOrCreateItemState(podcast.podcastUID, episode.episodeUID, podcast.podcastName, episode.episodeName, location);
            // Registering only when the state object changes keeps repeated updates from adding
            // this item as a listener more than once.
            if (ItemState != newItemState)
            {
                ItemState = newItemState;
                ItemState.AddActivityChangeListener(this);
            }

            // Read from the recorded-episodes list, which PodcastItemState updates when an episode
            // reaches IsInMO.
            WasRecordedOnce = Podcast.PodcastRecordedEpisodes.Instance.IsRecorded(podcast.podcastUID, episode.episodeUID);
        }

        public bool WasRecordedOnce { get { return wasRecordedOnce; } private set { SetAndNotify(ref wasRecordedOnce, value, "WasRecordedOnce"); } }
        public int RecordedOnceIconState { get { return 4; } }

        private string podcastAuthor = string.Empty;
        public string PodcastAuthor { 
            get { return podcastAuthor; } 
            protected set { SetAndNotify(ref podcastAuthor, value, "PodcastAuthor"); }
        }
        public int RecordedEpisodesCount 
        { 
            get { return recordedEpisodesCount; } 
            // Also notifies EpisodesCountDisplayText, because that text is derived from the
            // counts.
            set { SetAndNotify(ref recordedEpisodesCount, value, "RecordedEpisodesCount", "EpisodesCountDisplayText"); }
        }
        public override string EpisodesCountDisplayText { 
            // The format uses only index 1, so the text is EpisodesCount alone: 3 recorded out of
            // 12 gives "12".
            get { return string.Format("{1}", RecordedEpisodesCount, EpisodesCount); }
        }

        public override bool IsFavorite
        {
            get
            {
                return base.IsFavorite;
            }
            set
            {
                // The living display copy is set after the base value so the two agree; without a
                // living display, only the base value changes.
                base.IsFavorite = value;

                if (null != livingItemDisplayData)
                    livingItemDisplayData.setFavoredState(value);
            }
        }

        public void setPlayItemDisplayData(Podcast_LivingItemDisplayData playDisplayData)
        {
            this.playItemDisplayData = playDisplayData;
            playDisplayData.setAttachedTabPlayingItem(this);
        }

        public void setLivingItemDisplayData(Podcast_LivingItemDisplayData itemDisplayData)
        {
            livingItemDisplayData = itemDisplayData;
            itemDisplayData.setAttachedTabPlayingItem(this);
        }

        void ActivityNotifier.IStateChangeListener.OnActivityStateChanged()
        {
            // Only the IsInMO case is handled; any other state change leaves the item as it is.
            if (ItemState.IsInMO)
            {
                WasRecordedOnce = true;
                RecordedEpisodesCount = Podcast.PodcastRecordedEpisodes.Instance.Count(this.PodcastUID);

                // Only RecordingOnly is upgraded; any other type is left unchanged.
                if(null != livingItemDisplayData && livingItemDisplayData.PodcastType == ItemDisplayData.ePodcastType.RecordingOnly)
                    livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.RecordedAlbum;
            }            
        }

        void ActivityNotifier.IStateChangeListener.OnProcessingStateChanged()
        {
        }
        static private System.Collections.Generic.Dictionary<string, PodcastItemState> itemStatesCollection = new System.Collections.Generic.Dictionary<string, PodcastItemState>();
    }
}
