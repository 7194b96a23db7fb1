namespace Capture
{
    /// <summary>
    /// What a session captures: the sound card's audio or video.
    /// </summary>
    public enum CaptureFeature
    {
        Audio,
        Video
    }
}
