/*
 * Enums for wish-list handling, fulfilment limits, podcast placement and options pages, all
 * numbered implicitly from 0.
 */
namespace IxroVex
{
    public enum ArtistWishesSelectionType
    {
        TopHitsOnly,
        WellKnownTracks,
        CompleteOfficialDiscography,
        LoadEverything
    }

    public enum EOptionsPages
    {
        General,
        Network,
        RadioAndWish,
        SearchPlugins,
        ConvertProcess,
        OutputAndMO,
        DRM,
        Anywhere,
        UISettings,
        AudioRecording
    }

    /// <summary>
    /// FulfillingJobType and WishlistAutostopType share names but not numbers. DataAmount is 2 here
    /// and 3 in WishlistAutostopType, where 2 is EndTime, so a direct cast between them swaps
    /// meanings.
    /// </summary>
    public enum FulfillingJobType
    {
        Unlimited,
        FilesCount,
        DataAmount,
        EndTime
    }

    public enum PodcastItemLocation
    {
        PodcastTab,
        RadioSingleStation
    }

    public enum WishAlbumTrackType
    {
        AllAlbum,
        NormalAlbum,
        Compilation
    }

    public enum WishItemType
    {
        Artist,
        ArtistAlbum,
        Compilation,
        WishedTrack,
        ResultTrack,
        EmptyArtistDummyTrack
    }

    public enum WishlistAutostopType
    {
        FilesCount,
        Duration,
        EndTime,
        DataAmount
    }

    public enum WishlistCombineSourcesMethodType
    {
        PreferMusicWebsites,
        PreferRadioAndAllowOverwrite,
        Balanced
    }

    public enum WishlistFulfillmentReason
    {
        Exhausted,
        Fulfilled,
        ReachedLimit,
        Stopped
    }

    public enum WishlistState
    {
        Idle,
        Running,
        Completed
    }
}
