using CaptureCore;

namespace PostProcessing
{
    /// <summary>
    /// The engine that joins the separately captured audio and video streams of an item into one
    /// file; one join at a time.
    /// </summary>
    public interface IAdaptiveStreamingJoiner
    {
        bool startJoin(CaptureCoreTormeraItemBase item);

        void stopCurrentJoin();

        bool isCurrentJoinReady();

        /// <summary>
        /// Percentage done of the current join.
        /// </summary>
        int getJoinProgress();

        JoinResult getCurrentJoinResult();
    }
}
