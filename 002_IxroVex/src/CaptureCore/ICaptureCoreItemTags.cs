namespace CaptureCore
{
    /// <summary>
    /// The music and movie tags of a captured item.
    /// </summary>
    public interface ICaptureCoreItemTags
    {
    }
}
