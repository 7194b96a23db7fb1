namespace jData.broadcast.tv
{
    /// <summary>
    /// One episode of a TV program.
    /// </summary>
    public class ProgramEpisode
    {
        public string programEpisodeUID;
        public string episodeName;
        public string description;
        public string thumbnailUrl;
        public string displayDate;
        public string time;
        public int durationMins;
    }
}
