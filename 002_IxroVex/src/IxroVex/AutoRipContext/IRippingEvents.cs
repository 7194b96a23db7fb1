using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// What a stream recorder reports, from its own thread.
    /// </summary>
    public interface IRippingEvents
    {
        void OnDataReceived(string streamUID, long bytes);

        void OnServerStatus(string streamUID, eServerStatus status);

        /// <summary>A recording file was closed: a continuous recording or one track.</summary>
        void OnFileDone(ContinuousTrackEndInfo info, bool continuous);

        /// <param name="stopCode">the code the recorder was stopped with (0 when the stream ended by itself)</param>
        void OnRecorderStopped(string streamUID, int stopCode);
    }
}
