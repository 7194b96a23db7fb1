namespace jData.events.mediaload
{
    /// <summary>
    /// Asks the client to load a track.
    /// </summary>
    public class DownloadTrack : TormeraAPIEventBase
    {
    }
}
