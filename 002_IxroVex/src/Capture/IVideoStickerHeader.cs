namespace Capture
{
    /// <summary>
    /// The header part of a video sticker.
    /// </summary>
    public interface IVideoStickerHeader
    {
    }
}
