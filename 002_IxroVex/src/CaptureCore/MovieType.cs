namespace CaptureCore
{
    /// <summary>
    /// Whether a captured video is a movie or an episode of a series.
    /// </summary>
    public enum MovieType
    {
        None,
        Movie,
        Series
    }
}
