namespace jData.broadcast.tv
{
    /// <summary>
    /// An episode with its program.
    /// </summary>
    public class EpisodeListItem : ListItem
    {
        public Program program;
        public ProgramEpisode episode;
    }
}
