/*
 * Shared enumerations for the media library and mini player: item kinds, import and export action
 * states, tabs, views, key actions, table columns, text colors, playlist kinds and sorting,
 * buttons and display filters. Every enum here has its first member at 0, so that member is its
 * default value. Where no value is written, members are numbered by position, so inserting a
 * member shifts every later value. MoView and UVItemType use distinct powers of two, so their
 * members can be OR-ed into masks and tested with bitwise AND.
 */
namespace MOP
{
    /// <summary>
    /// Unknown is 0 and so the default; the rest run from 1 to 29 in declaration order.
    /// </summary>
    public enum ItemTypes
    {
        Unknown,
        Text,
        Dir,
        AudioMusicFile,
        VideoMusicFile,
        LongStream,         // radio, tv capturing, fast tv
        PictureFile,
        TextFile,
        OtherFile,
        Album,
        Artist,
        Genre,
        AudioFavStation,    // radio, fast tv
        AudioBanStation,    // radio, fast tv
        AudioWished,
        VideoWished,
        AudioSearchResult,
        VideoSearchResult,
        AudioDownloading,
        VideoDownloading,
        SourceNone,
        SourceMulti,
        SourceRadio,
        SourceSearch,
        SourceWish,
        SourcePodcast,
        SourceCaptureAudio,
        SourceCaptureVideo,
        SourceConvert,
        SourceDvdRip,
    }

    /// <summary>
    /// Import and Export members come in pairs for Queue, Run, Succeeded and Failed: odd values 1,
    /// 3, 5 and 7 are the Import side, even values 2 to 8 the Export side, and None is 0.
    /// </summary>
    public enum ItemActions
    {
        None,
        ImportQueue,
        ExportQueue,
        ImportRun,
        ExportRun,
        ImportSucceeded,
        ExportSucceeded,
        ImportFailed,
        ExportFailed
    }

    public enum MoTab
    {
        TabNone,
        TabMusic,
        TabMoviesAndEntertainment,
        TabFiles
    }

    /// <summary>
    /// Each view has its own bit, e.g. Artists | Albums is 0x6; None is 0 and so can't be tested
    /// with AND.
    /// </summary>
    public enum MoView
    {
        None            = 0,
        Genres          = 0x1,
        Artists         = 0x2,
        Albums          = 0x4,
        RootDirs        = 0x8,
        SubDirs         = 0x10,
        OwnFiles        = 0x20,
        ForeignFiles    = 0x40,
        AllFiles        = 0x80,
        DuplicateFiles  = 0x100,
        MaeCategories   = 0x200
    }

    /// <summary>
    /// Values are explicit and not contiguous, 21 to 22 and 31 to 38, with 0 as Invalid, which is
    /// also what default(MediaType) gives. Any int casts to this enum without error, so a check
    /// against Invalid alone does not reject a number outside these sets.
    /// </summary>
    public enum MediaType
    {
        Invalid         = 0,    // The value is not valid
        MusicFiles      = 21,   // Media type for the Music Files tab
        MusicVideos     = 22,   // Media type for the Music Videos tab
        Movies          = 31,   // Media type for the Movies tab
        TVSeries        = 32,   // Media type for the TV Series tab
        VideoPodcasts   = 33,   // Media type for the Videopodcasts tab
        OtherVideos     = 34,   // Media type for the Other Videos tab
        RecordedStreams = 35,   // Media type for the Recorded Streams tab
        AudioPodcasts   = 36,   // Media type for the Audiopodcasts tab
        AudioBooks      = 37,   // Media type for the Audiobooks tab
        OtherAudios     = 38    // Media type for the Other Audios tab
    }

    /// <summary>
    /// KeyAction and PlaylistKeyAction share names but not numbers: SetReviewed is 7 here and 3 in
    /// PlaylistKeyAction, so map between them by name, not by casting.
    /// </summary>
    public enum KeyAction
    {
        None,
        Delete,
        QuickDelete,
        Check,
        AppendToPlaylist,
        Left,
        Right,
        SetReviewed,
        AudioCutter,
        SaveTag,        // inplace
        RefreshFirstDevice,
        RefreshSecondDevice
    }

    public enum PlaylistKeyAction
    {
        None,
        Delete,
        QuickDelete,
        SetReviewed,
        AudioCutter,
        SaveTag,
        InplaceSaveTags,
        InplaceCancelTags
    }

    /// <summary>
    /// Columns are numbered by position from None = 0, so a stored column number keeps its meaning
    /// only while the member order is kept.
    /// </summary>
    public enum MoColumn
    {
        None,
        MoTabType,
        MaeType,
        TrackName,
        SearchForTags,
        Duplicates,
        PureTitle,
        TitleSuffix,
        Artist,
        AlbumArtist,
        Album,
        Year,
        TrackNumber,
        Genre,
        SongDuration,
        Quality,
        QualityScore,
        RecordingTime,
        Resolution,
        Bitrate,
        Size,
        Path,
        FileName,
        Format,
        Source,
        Visible,
        Reviewed,
        MovieActors,
        MovieDirectors,
        MovieProducers,
        MovieWriters,
        MovieStudio,
        TvShow,
        TvSeasonNumber,
        TvEpisodeNumber,
        TvNetworkName
    }

    /// <summary>
    /// Each value is one bit; the blank lines split it into genre (0x1 to 0x4), artist (0x8 to
    /// 0x20), album (0x40 to 0x100), category (0x200 to 0x2000) and item-kind (0x4000 to 0x200000)
    /// groups. For example, Genre | Artist | Album is 0x2 + 0x10 + 0x80 = 0x92.
    /// </summary>
    public enum UVItemType
    {
        None                    = 0x0,
        AllGenres               = 0x1,
        Genre                   = 0x2,
        OtherGenres             = 0x4,
        AllArtists              = 0x8,
        Artist                  = 0x10,
        OtherArtists            = 0x20,
        AllAlbums               = 0x40,
        Album                   = 0x80,
        OtherAlbums             = 0x100,

        AllMaeCategories        = 0x200,
        MaeAudioVideoCategory   = 0x400,
        MaeMainCategory         = 0x800,
        MaeCategory             = 0x1000,
        OtherMaeCategories      = 0x2000,

        Dir                     = 0x4000,
        File                    = 0x8000,
        Text                    = 0x10000,
        InplaceFile             = 0x20000,
        SearchResult            = 0x40000,
        OfflineFile             = 0x80000,
        Source                  = 0x100000,
        NonLocalizableObject    = 0x200000
    }

    /// <summary>
    /// Numbered from 0 by position; each of the own, foreign and both kinds has a plain and a
    /// ChangedTags member, while the search-result, offline and non-localizable colors have one
    /// each.
    /// </summary>
    public enum ItemTextColorType
    {
        ColorTextOwnCollItem,
        ColorTextOwnCollItemChangedTags,
        ColorTextForeignCollItem,
        ColorTextForeignCollItemChangedTags,
        ColorTextBothCollItem,
        ColorTextBothCollItemChangedTags,
        ColorTextSearchResultCollItem,
        ColorTextOfflineCollItem,
        ColorTextNonLocalizableCollItem
    }

    public enum QualityTypes
    {
        Normal,
        RTQualityNotInBounds,
        RTQualityFailed,
        TBConversionDamaged,
        VRCopyright,
        Purchased,
        Reviewed
    }

    /// <summary>
    /// Values run from 0 to 7 by position; InplacePL is set to 9, so 8 names no member, and LastPL,
    /// MostPlayedTracksPL and LocalLastPL become 10, 11 and 12.
    /// </summary>
    public enum PlaylistItemTypes
    {
        GroupPL,
        UserPL,
        WishSessionPL,
        AutoripSessionPL,
        ConvertSessionPL,
        PodcastSessionPL,
        WebSessionPL,
        SearchSessionPL,
        InplacePL = 9,
        LastPL,
        MostPlayedTracksPL,
        LocalLastPL
    }

    /// <summary>
    /// The sort members take 0 to 4; GroupedByArtist is set to 6, leaving 5 unnamed, and the two
    /// grouped members after it are 7 and 8.
    /// </summary>
    public enum PlaylistSort
    {
        UserPlaylist,
        SortByTrack,
        SortByArtist,
        SortByTimeAsc,
        SortByTimeDesc,
        GroupedByArtist = 6,
        GroupedByArtistAlbum,
        GroupedBySource
    }

    public enum ShowDevices
    {
        FirstDeviceOnly,
        SecondDeviceOnly,
        BothDevices
    }

    public enum ViewDisplayType
    {
        SimpleList,
        ImageList,
        RichList,
        ColumnTable
    }

    public enum MoTabButtons
    {
        Import,
        Export,
        Anywhere,
        Delete,
        AppendToMPPlaylist,
        SimilarBack
    }

    public enum MiniPlayerButtons
    {
        Delete,
        RemoveFromPlaylist,
        FilterByArtist,
        ExportTo,
        NewPlaylist,
        CreatePlaylist,
        ClonePlaylist,
        RenamePlaylist, 
        DeletePlaylist,
        ImportPlaylist,
        ExportPlaylist,
        SelectPlaylistInMP,
        AppendNew,
        AppendToMPPlaylist,
        ShowRichView,
        AudioCutter,
        HideDuplicates,
    }

    public enum MoLogicalView
    {
        ArtistView,      // list of all available artists
        GenreArtistView, // list of all artists mapped to genres
        GenreView        // list of genres which can be selected on click
    }

    /// <summary>
    /// ShowAll is 0 in each of the three EShow enums, so an unset value of any of them is ShowAll.
    /// </summary>
    public enum EShowAudioVideoType
    {
        ShowAll,
        ShowAudioOnly,
        ShowVideoOnly,
        ShowNonAudioVideoOnly
    }

    public enum EShowPurchasedRecordedType
    {
        ShowAll,
        ShowPurchasedOnly,
        ShowNotPurchasedAndRecordedOnly,
        ShowNotPurchasedAndNotRecordedOnly
    }

    public enum EShowReviewedType
    {
        ShowAll,
        ShowReviewedOnly,
        ShowNotReviewedOnly
    }
}
