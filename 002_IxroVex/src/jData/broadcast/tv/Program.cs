namespace jData.broadcast.tv
{
    /// <summary>
    /// A TV program.
    /// </summary>
    public class Program
    {
        public string programUID;
        public string programName;
        public string channelName;
        public int episodeCount;
    }
}
