/*
 * Enums for server API requests: artist request kind, podcast media type and track order.
 */
namespace IxroVex.TormeraServerAPI
{
    internal enum ArtistRequestType
    {
        IsMusicRequest,
        Others
    }

    public enum PodcastMediaType
    {
        audio,
        video,
        all
    }

    public enum TracksOrder
    {
        Importance,
        Alphabetical,
        TrackNumber
    }
}
