namespace CaptureCore
{
    /// <summary>
    /// The music and movie tags of a captured item.
    /// </summary>
    public interface ICaptureCoreItemTags
    {
        void set(string artist, string title, string album, int trackNumber, string genre, int year);
    }
}
