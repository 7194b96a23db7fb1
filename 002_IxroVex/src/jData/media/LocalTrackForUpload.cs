namespace jData.media
{
    /// <summary>
    /// A local track reported to the server.
    /// </summary>
    public class LocalTrackForUpload
    {
        public string artist;
        public string title;
        /// <summary>Seconds.</summary>
        public int duration;
    }
}
