namespace Capture
{
    /// <summary>
    /// The audio side of the capture data model.
    /// </summary>
    public interface ICaptureAudioDataModel
    {
    }
}
