using IxroVex;

namespace PostProcessing
{
    /// <summary>
    /// The post-processing queue as the podcast tab sees it.
    /// </summary>
    public interface IPostProcessing
    {
        /// <summary>
        /// Queues the download of the episode; state and item are the same object seen through
        /// its two roles.
        /// </summary>
        void AddPodcastItem(PodcastSolneTortate state, IPodcastItem4PPQ item);
    }
}
