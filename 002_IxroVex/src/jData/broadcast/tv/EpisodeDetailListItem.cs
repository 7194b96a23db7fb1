namespace jData.broadcast.tv
{
    /// <summary>
    /// An episode in a program's episode list.
    /// </summary>
    public class EpisodeDetailListItem : ListItem
    {
        public ProgramEpisode episode;
    }
}
