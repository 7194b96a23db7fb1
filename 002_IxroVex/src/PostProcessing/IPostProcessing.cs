using IxroVex;
using SolneTor;

namespace PostProcessing
{
    /// <summary>
    /// The post-processing queue as the tabs see it.
    /// </summary>
    public interface IPostProcessing
    {
        /// <summary>
        /// Queues the download of the episode; state and item are the same object seen through
        /// its two roles.
        /// </summary>
        void AddPodcastItem(PodcastItemState state, IPodcastItem4PPQ item);

        /// <summary>
        /// Queues a job (a recording, a join); the state follows it and the row shows data.
        /// </summary>
        void addJob(PPQJob job, TormeraItemData data, ManagedItemState state);

        int getNumberOfJobs<T>() where T : PPQJob;
    }
}
