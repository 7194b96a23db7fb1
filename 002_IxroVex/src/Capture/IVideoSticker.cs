namespace Capture
{
    /// <summary>
    /// A small window shown over a video while a session picks or records it.
    /// </summary>
    public interface IVideoSticker
    {
    }
}
