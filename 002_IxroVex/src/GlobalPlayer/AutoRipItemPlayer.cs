namespace GlobalPlayer
{
    /// <summary>
    /// Plays radio streams. A stream has no end position, so it is never seekable.
    /// </summary>
    public class AutoRipItemPlayer : LiveItemPlayer
    {
        protected override bool isSeekable()
        {
            return false;
        }
    }
}
