using SolneTor;
using PostProcessing;
using System.Collections.Generic;

namespace IxroVex
{
    /// <summary>
    /// Shares one item state per podcast and episode pair, so every view and the queue see the same
    /// object.
    /// </summary>
    public class PodcastItemsStates
    {
        public static PodcastItemsStates Instance { get; private set; }

        static PodcastItemsStates()
        {
            Instance = new PodcastItemsStates();
        }

        /// <summary>
        /// Looks up the state by episode UID inside the podcast's list and creates it with a
        /// "podcast---episode" description if it is missing. The location is added while the lock
        /// is held.
        /// </summary>
        public PodcastItemState getOrCreateItemState(string podcastUID, string episodeUID, string podcastName, string episodeName, PodcastItemLocation location)
        {
            PodcastItemState itemState = null;
            lock (syncObject)
            {
                List<PodcastItemState> podcastStates = null;
                if (itemStatesCollection.ContainsKey(podcastUID))
                {
                    podcastStates = itemStatesCollection[podcastUID];
                }
                else
                {
                    podcastStates = new List<PodcastItemState>();
                    itemStatesCollection[podcastUID] = podcastStates;
                }

                foreach (PodcastItemState state in podcastStates)
                {
                    if (((IPodcastItem4PPQ)state).getEpisodeUID() == episodeUID)
                    {
                        itemState = state;
                    }
                }

                if (itemState == null)
                {
                    string description = string.Format("{0}---{1}", podcastName, episodeName);
                    itemState = new PodcastItemState(podcastUID, episodeUID, description);
                    podcastStates.Add(itemState);
                }
                itemState.addLocation(location);
            }
            return itemState;
        }

        /// <summary>
        /// Removes the location from every state. States left without any location are kept if they
        /// are still processing; otherwise their listeners are dropped and they leave the
        /// collection. States that still have locations are kept in the collection.
        /// </summary>
        public void cleanupIdleItemStates(PodcastItemLocation location)
        {
            lock (syncObject)
            {
                Dictionary<string, List<PodcastItemState>> remainingStates = new Dictionary<string, List<PodcastItemState>>();
                foreach (KeyValuePair<string, List<PodcastItemState>> podcastStates in itemStatesCollection)
                {
                    List<PodcastItemState> processingStates = new List<PodcastItemState>();
                    foreach (PodcastItemState state in podcastStates.Value)
                    {
                        if (state.removeLocation(location))
                        {
                            if (state.IsProcessing)
                            {
                                processingStates.Add(state);
                            }
                            else
                            {
                                state.RemoveAllListeners();
                            }
                        }
                        else
                        {
                            processingStates.Add(state);
                        }
                    }
                    if (processingStates.Count > 0)
                    {
                        remainingStates[podcastStates.Key] = processingStates;
                    }
                }
                itemStatesCollection = remainingStates;
            }
        }

        private object syncObject = new object();
        private Dictionary<string, List<PodcastItemState>> itemStatesCollection = new Dictionary<string, List<PodcastItemState>>();
    }
}
