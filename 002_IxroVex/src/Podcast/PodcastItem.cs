/*
 * Represents one podcast or one episode of a podcast in the tab's lists and tiles, with the
 * constructor flag deciding which. updateFromServer copies subscription state and podcast fields
 * from server data and fills the list and tile texts differently for the two kinds. getDisplayItem
 * builds the player display data once and refreshes its playing state, path and navigation URL on
 * every call.
 */
using IxroVex;
using IxroVex.TormeraServerAPI;
using SolneTor;
using GlobalPlayer;
using jData;
using jData.broadcast.podcast;
using log4net;
using System;

namespace Podcast
{
	public class PodcastItem : PodcastGUIItemBase
	{
		public static Action<BroadcastItem> ShowPodcastDetailsFromOtherTab;

		public string Comment
		{
			get; protected set;
		}

		public string Language
		{
			get;
			protected set;
		}
		public string Name
		{
			get;
			protected set;
		}

		private bool isEpisodeOfPodcast;

		public PodcastItem(bool isEpisode, string broadcastUID, Action<BroadcastItem> allEpisodesClicked, PodcastItemLocation location)
			: base(broadcastUID, allEpisodesClicked, location)
		{
			isEpisodeOfPodcast = isEpisode;
		}

		public void updateFromServer(jData.broadcast.podcast.Podcast podcast, PodcastEpisode episode, jData.ListItem listItem = null)
		{
			// Only these two list item types carry a subscription flag, and a value of 1 means
			// subscribed. A null or other list item leaves IsSubscribed unchanged.
			if (listItem is PodcastListItem)
			{
				IsSubscribed = ((PodcastListItem)listItem).isSubscribed == 1;
			}
			else if (listItem is EpisodeListItem)
			{
				IsSubscribed = ((EpisodeListItem)listItem).isSubscribed == 1;
			}
			updateGUIItemData(podcast, episode, listItem);

			// podcast is dereferenced without a check, so a null podcast throws here. For
			// episodes, episode is dereferenced too.
			Language = podcast.language;
			Name = podcast.podcastName;
			Comment = podcast.podcastDescription;

			// For episodes, a small podcast name appears above a big episode name. For podcasts, a
			// big name appears above a small description.
			if (isEpisodeOfPodcast)
			{
				ListViewSecondAndThirdLine = episode.episodeName;
				TilesLowerBandText_FirstLine_Small = podcast.podcastName;
				TilesLowerBandText_SecondLine_Big = episode.episodeName;
			}
			else
			{
				ListViewSecondAndThirdLine = podcast.podcastDescription;
				TilesLowerBandText_FirstLine_Big = podcast.podcastName;
				TilesLowerBandText_SecondLine_Small = podcast.podcastDescription;
			}
		}

		public string ListViewSecondAndThirdLine { get; private set; }

		private string TrimNotNullOrEmpty(string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			return text.Trim();
		}

		public override ItemDisplayData getDisplayItem()
		{
			// Built only on the first call. Later calls reuse it, so the title, artist, episode
			// texts and PodcastType keep the values from that first call.
			if (livingItemDisplayData == null)
			{
				livingItemDisplayData = new Podcast_LivingItemDisplayData(BroadcastUID, PodcastUID, EpisodeUID, OriginResource, BasePath, NavigationUrl);
				// LivingItemDisplayData and DisplayItem

				livingItemDisplayData.Artist = this.PodcastAuthor;
				livingItemDisplayData.Title = this.Name;
				livingItemDisplayData.PlayerDisplayName = this.Name;
				livingItemDisplayData.Headline = this.Name;
				livingItemDisplayData.Lyrics = this.episode.episodeDescription;
				livingItemDisplayData.PodcastFirstEpisode = this.episode.episodeName;
				livingItemDisplayData.PodcastEpisodePublishDate = this.episode.displayPubDate;

				if (isEpisodeOfPodcast)
				{
					// A recorded episode gets its own display type, separate from a plain episode.
					if (WasRecordedOnce)
						livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.PODCAST_FROM_RECORDED_EPISODE;
					else
						livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.PODCAST_EPISODE;
				}
				else
					livingItemDisplayData.PodcastType = ItemDisplayData.ePodcastType.PODCAST;

				livingItemDisplayData.setAttachedTabPlayingItem(this);
			}

			// These values can change between calls, so they are copied on each call, not only
			// when the object is first built.
			livingItemDisplayData.IsPlaying = this.IsPlaying;
			if (livingItemDisplayData != null)
			{
				livingItemDisplayData.Path = this.BasePath;
				livingItemDisplayData.LivingItemNavigationUrl = this.NavigationUrl;
			}

			return livingItemDisplayData;
		}
	}
}
