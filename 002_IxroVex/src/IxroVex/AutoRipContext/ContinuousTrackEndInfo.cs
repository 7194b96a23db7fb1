namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// The file of a finished continuous recording; times in seconds since 1970-01-01 (UTC).
    /// </summary>
    public class ContinuousTrackEndInfo
    {
        public string streamuid;
        public string filePath;
        public long startTime;
        public long endTime;
        public string category;
        public string name;
    }
}
