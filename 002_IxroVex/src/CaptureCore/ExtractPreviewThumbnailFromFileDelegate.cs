namespace CaptureCore
{
    /// <summary>
    /// Makes a preview picture from a recorded file; null when none can be made.
    /// </summary>
    public delegate System.Windows.Media.Imaging.BitmapSource ExtractPreviewThumbnailFromFileDelegate(string filePath);
}
