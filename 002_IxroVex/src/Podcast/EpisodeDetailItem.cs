/*
 * Represents one podcast episode in the GUI, built from an episode list entry together with its
 * podcast. The constructor keeps the podcast's author and identifier in fields and hands the
 * episode data to the base through updateGUIItemData. getDisplayItem builds a display object on
 * first use from the episode data held by the base, tags it as recorded manually or automatically,
 * and refreshes its playing state, path and navigation URL on every call.
 */
using SolneTor;
using IxroVex;
using jData;
using BelsaTra.ArtistBrowser;
using jData.broadcast.podcast;

namespace Podcast
{
    public class EpisodeDetailItem : PodcastGUIItemBase
    {
        // --------- Constructors ----------

        private string podcastAuthor = string.Empty;
        /// <summary>
        /// Set from the podcast in the constructor and later passed as the podcast identifier when
        /// display data is first built.
        /// </summary>
        private string podcastUID = string.Empty;

        /// <summary>
        /// The list item's episode UID becomes the base item's identifier; the second base argument
        /// is passed as null.
        /// </summary>
        public EpisodeDetailItem(EpisodeDetailListItem listItem, jData.broadcast.podcast.Podcast podcast, PodcastItemLocation location)
			:base(listItem.episode.episodeUID, null, location)
		{
			Title = listItem.episode.episodeName;
            Description = listItem.episode.episodeDescription;

            podcastAuthor = podcast.author;
            podcastUID = podcast.podcastUID;

			NavigationUrl = listItem.navigationURL;

            updateGUIItemData(podcast, listItem.episode, listItem);
		}

        public string Title { get; protected set; }
        public string Description { get; protected set; }

        // --------- Methods -------------

        public override ItemDisplayData getDisplayItem()
        {
            // Built only once and then reused, so title, headline, description and recording type
            // reflect the episode as it was at first call.
            if (livingItemDisplayData == null)
            {
                livingItemDisplayData = new global::IxroVex.Podcast_LivingItemDisplayData(EpisodeUID, podcastUID, EpisodeUID, OriginResource, BasePath, NavigationUrl);
                livingItemDisplayData.Artist = this.PodcastAuthor;
                livingItemDisplayData.Title = this.episode.episodeName;
                livingItemDisplayData.PlayerDisplayName = this.episode.episodeName;
                livingItemDisplayData.Headline = this.episode.episodeName;
                livingItemDisplayData.Lyrics = this.episode.episodeDescription;
                livingItemDisplayData.PodcastEpisodePublishDate = episode.displayPubDate;

                // Any item not flagged WasRecordedOnce is labelled as recorded automatically.
                if (WasRecordedOnce)
                {
                    livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.EpisodeRecordedManually;
                }
                else
                {
                    livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.EpisodeRecordedAutomatically;
                }

                livingItemDisplayData.setAttachedTabPlayingItem(this);
            }
            
            // These three values are rewritten on every call, so the cached object tracks the
            // item's current state.
            livingItemDisplayData.IsPlaying = IsPlaying;
            livingItemDisplayData.Path = this.BasePath;
            livingItemDisplayData.LivingItemNavigationUrl = this.NavigationUrl;

            return livingItemDisplayData;
        }
    }

}
