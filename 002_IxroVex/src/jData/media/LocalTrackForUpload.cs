namespace jData.media
{
    /// <summary>
    /// A local track reported to the server.
    /// </summary>
    public class LocalTrackForUpload
    {
    }
}
