/*
 * Keeps the current subscribed episodes grouped by podcast and decides which episodes of newly
 * seen podcasts go to post-processing. onNewSubscribedEpisodes rebuilds the grouping under one
 * lock. For each podcast UID absent from the previous grouping, it queues episodes through
 * startDownloadIfNotAlreadyInPPQ, which also remembers each queued item state.
 * doActionOnRecordingEpisodes later sends hold, resume or remove requests to those remembered
 * states. Nothing is queued while postProcessing is null.
 */
using PostProcessing;
using Podcast;
using System.Collections.Generic;
using jData.broadcast.podcast;
using System;
using SolneTor;
using System.Linq;

namespace IxroVex
{
    public class AllSubscribedPodcasts
    {
        /// <summary>
        /// Episodes of one podcast, in the order they appear in the input list.
        /// </summary>
        private class SubscribedPodcastInfo
        {
            public List<EpisodeDownload> episodes = new List<EpisodeDownload>();
        }

        public static AllSubscribedPodcasts Instance { get; private set;}

        public IPostProcessing postProcessing;

        static AllSubscribedPodcasts()
        {
            Instance = new AllSubscribedPodcasts();
        }

        private AllSubscribedPodcasts()
        {
        }

        /// <summary>
        /// Groups episodes by podcastUID: the first episode of a UID creates its entry and later
        /// ones are appended. Example: [A1, B1, A2] gives A → [A1, A2] and B → [B1]; an empty input
        /// gives an empty dictionary.
        /// </summary>
        private Dictionary<string, SubscribedPodcastInfo> createCollection(List<EpisodeDownload> newEpisodes)
        {
            Dictionary<string, SubscribedPodcastInfo> retVal = new Dictionary<string, SubscribedPodcastInfo>();
            foreach (EpisodeDownload episode in newEpisodes)
            {
                SubscribedPodcastInfo podcastInfo = null;
                if (retVal.ContainsKey(episode.podcastUID))
                {
                    podcastInfo = retVal[episode.podcastUID];
                }
                else
                {
                    podcastInfo = new SubscribedPodcastInfo();
                    retVal[episode.podcastUID] = podcastInfo;
                }

                podcastInfo.episodes.Add(episode);
            }
            return retVal;
        }

        private Dictionary<string, SubscribedPodcastInfo> allPodcastsInfos = new Dictionary<string, SubscribedPodcastInfo>();
        private object syncObjectAllPodcasts = new object();

        public void onNewSubscribedEpisodes(List<EpisodeDownload> newEpisodes, bool startDownloadingNewerEpisodes)
        {
            lock (syncObjectAllPodcasts)
            {
                // Snapshot of the previous UIDs, taken before the field is replaced, so the loop
                // below finds podcasts that were absent last time. On the first call it is empty,
                // so every podcast counts as new, and a UID removed by unsubscribePodcasts counts
                // as new again if it comes back.
                var oldPodcastUIDs = allPodcastsInfos.Keys.ToList();

                allPodcastsInfos = createCollection(newEpisodes);

                foreach (var newPodcastUID in allPodcastsInfos.Keys.Except(oldPodcastUIDs))
                {
                    SubscribedPodcastInfo info = allPodcastsInfos[newPodcastUID];
                    // If some episode is already recorded, queues episodes in list order up to the
                    // first recorded one: [E1, E2, E3] with E3 recorded queues E1 and E2, while E1
                    // recorded queues none. If none is recorded, only the first episode is queued;
                    // the list is never empty because an entry is created only when an episode is
                    // added.
                    if (info.episodes.Exists(item => PodcastRecordedEpisodes.Instance.IsRecorded(newPodcastUID, item.episodeUID)))
                    {
                        foreach (EpisodeDownload download in info.episodes.TakeWhile(item => !PodcastRecordedEpisodes.Instance.IsRecorded(newPodcastUID, item.episodeUID)))
                        {
                            startDownloadIfNotAlreadyInPPQ(download);
                        }
                    }
                    else
                    {
                        startDownloadIfNotAlreadyInPPQ(info.episodes[0]);
                    }
                }
            }
        }

        public void unsubscribePodcasts(List<string> podcastUIDList)
        {
            lock (syncObjectAllPodcasts)
            {
                podcastUIDList.ForEach(podcastUID => allPodcastsInfos.Remove(podcastUID));
            }
        }

        public enum ActionType
        {
            Stop,
            Resume,
            Cancel
        }

        private object syncObjectRecordingEpisodes = new object();
        private List<ManagedItemState> allRecordingEpisodes = new List<ManagedItemState>();

        public void doActionOnRecordingEpisodes(ActionType actionType)
        {
            lock (syncObjectRecordingEpisodes)
            {
                // Drops states no longer processing before acting, so the list holds only items
                // still running.
                allRecordingEpisodes = allRecordingEpisodes.Where(item => item.IsProcessing).ToList();

                foreach (var item in allRecordingEpisodes)
                {
                    switch (actionType)
                    {
                        case ActionType.Stop:
                            item.RequestAction(ManagedItemState.Action.Hold);
                            break;

                        case ActionType.Resume:
                            item.RequestAction(ManagedItemState.Action.Resume);
                            break;

                        case ActionType.Cancel:
                            item.RequestAction(ManagedItemState.Action.Remove);
                            break;
                    }
                }
            }
        }

        private void startDownloadIfNotAlreadyInPPQ(EpisodeDownload downloadInfo)
        {
            if (postProcessing != null)
            {
                // The state is shared per podcast and episode, so an episode already processing,
                // wherever it was started, is not added a second time.
                var itemState = PodcastItemsStates.Instance.getOrCreateItemState(downloadInfo.podcastUID, downloadInfo.episodeUID, downloadInfo.podcastName, downloadInfo.episodeName, PodcastItemLocation.PodcastTab);
                if (!itemState.IsProcessing)
                {
                    postProcessing.AddPodcastItem(itemState, itemState);
                    // May be taken while the caller holds syncObjectAllPodcasts, so the two locks
                    // nest in that order.
                    lock (syncObjectRecordingEpisodes)
                    {
                        allRecordingEpisodes.Add(itemState);
                    }
                }
            }
        }
    }
}
