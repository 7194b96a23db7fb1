namespace CaptureCore
{
    /// <summary>
    /// Called when the hooked video stream of an item has been destroyed.
    /// </summary>
    public delegate void VideoHookingStreamDestroyed_PropertyChangedDelegate();
}
