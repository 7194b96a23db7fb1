namespace Capture
{
    /// <summary>
    /// The video side of the capture data model: whether detected videos are saved at once, and the
    /// video capture settings.
    /// </summary>
    public interface ICaptureVideoDataModel
    {
        void setAutoDownloadVideo(bool value);
        ManagedInterfaces.ICaptureVideoConfig Config { get; }
    }
}
