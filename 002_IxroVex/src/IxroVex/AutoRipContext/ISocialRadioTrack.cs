namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A track being downloaded from a social radio; sizes in bytes.
    /// </summary>
    public interface ISocialRadioTrack
    {
        string Name { get; }
        string ArtistTitle { get; }
        int Id { get; }
        long DownloadedSize { get; }
        long TotalSize { get; }
    }
}
