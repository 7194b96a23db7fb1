namespace jData.broadcast.tv
{
    /// <summary>
    /// The detail view of one program.
    /// </summary>
    public class SingleProgramView : jData.broadcast.ListView
    {
        public ProgramListItem data;
    }
}
