namespace jData.broadcast.tv
{
    /// <summary>
    /// A program with its latest episode.
    /// </summary>
    public class ProgramListItem : ListItem
    {
        public Program program;
        public ProgramEpisode latestEpisode;
    }
}
