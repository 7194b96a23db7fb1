namespace SolneTor
{
    /// <summary>
    /// Where a recorded item came from.
    /// </summary>
    public enum SourceType
    {
        Unknown,
        Radio,
        Podcast,
        Capture,
        Search
    }
}
