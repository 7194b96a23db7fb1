/*
 * Per-episode processing state that records which locations show it. On each activity change it
 * reports the outcome and marks finished episodes as recorded before the base listeners run.
 */
using SolneTor;
using PostProcessing;
using Podcast;
using System.Collections.Generic;

namespace IxroVex
{
    public class PodcastItemState : ManagedItemState, IPodcastItem4PPQ
    {
        private bool recordAsAudio = false;
        private string podcastUID = string.Empty, episodeUID = string.Empty;
        private string description4PPQ = string.Empty;

        /// <summary>
        /// A set, so adding the same location twice keeps a single entry.
        /// </summary>
        private HashSet<PodcastItemLocation> locations = new HashSet<PodcastItemLocation>();

        public PodcastItemState(string podcastUID, string episodeUID, string description4PPQ)
        {
            this.podcastUID = podcastUID;
            this.episodeUID = episodeUID;
            this.description4PPQ = description4PPQ;
        }

        public void setRecordAsAudio(bool value)
        {
            recordAsAudio = value;
        }

        public void addLocation(PodcastItemLocation newLocation)
        {
            locations.Add(newLocation);
        }

        /// <summary>
        /// Returns true when no location is left; PodcastItemsStates.cleanupIdleItemStates uses
        /// this to decide whether the state may be dropped.
        /// </summary>
        public bool removeLocation(PodcastItemLocation removedLocation)
        {
            locations.Remove(removedLocation);
            return locations.Count == 0;
        }

        protected override void NotifyActivityListeners()
        {
            // Failure is checked first. The success branch also adds the episode to
            // PodcastRecordedEpisodes, which afterwards makes IsRecorded true for it.
            if (IsProcessing && IsFailed)
            {
                UserDataEvents.PodcastEpisodeRecord(episodeUID, podcastUID, downloadUrl, false);
            }
            else if (IsInMO)
            {
                UserDataEvents.PodcastEpisodeRecord(episodeUID, podcastUID, downloadUrl, true);
                PodcastRecordedEpisodes.Instance.onEpisodeRecorded(podcastUID, episodeUID);
            }
            base.NotifyActivityListeners();
        }

        #region IPodcastItem4PPQ Members

        string IPodcastItem4PPQ.getEpisodeUID()
        {
            return episodeUID;
        }

        string IPodcastItem4PPQ.getDescription()
        {
            return description4PPQ;
        }

        bool IPodcastItem4PPQ.recordAsAudio()
        {
            return recordAsAudio;
        }

        /// <summary>
        /// Stays empty until setDownloadUrl is called; both reports send whatever value it holds at
        /// that moment.
        /// </summary>
        private string downloadUrl = string.Empty;
        void IPodcastItem4PPQ.setDownloadUrl(string url)
        {
            downloadUrl = url;
        }

        #endregion
    }
}
