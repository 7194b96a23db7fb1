namespace jData.broadcast
{
    /// <summary>
    /// An artist label.
    /// </summary>
    public class Artist : Label
    {
    }
}
