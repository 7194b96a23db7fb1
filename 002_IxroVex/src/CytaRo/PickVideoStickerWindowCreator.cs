using Capture;

namespace CytaRo
{
    /// <summary>
    /// Makes the small window of a video recording sticker.
    /// </summary>
    public class PickVideoStickerWindowCreator : IPickVideoStickerWindowCreator
    {
        public IPickVideoStickerWindow Create(IPickVideoSticker sticker)
        {
            return new PickVideoStickerWindow(sticker);
        }
    }
}
