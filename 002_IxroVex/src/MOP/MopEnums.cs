/*
 * Enums for the MOP namespace: collection scope, drop targets, duplicate actions and
 * recording-date preference, action origin, anywhere status, bulk check operations, context menu
 * entries, filter scope, import or export mode, and which music to show.
 */
namespace MOP
{
    /// <summary>
    /// BothCollections is its own member with value 2; MainCollection | SecondCollection is 0 | 1 =
    /// 1, which equals SecondCollection.
    /// </summary>
    public enum CollTypes
    {
        MainCollection,
        SecondCollection,
        BothCollections,
        OutsideCollection,
        SearchResultCollection,
        OfflineCollection,
        NonLocalizableCollection
    }

    public enum DropTypes
    {
        NoDrop,
        AtIndexDrop,
        GeneralDrop
    }

    public enum DuplicatesAction
    {
        ToggleVisible,
        ToggleReviewed,
        Cut,
        ToggleDeleted,
        DeleteInvisible,
        SetSelectedVisibleAndReviewed,
        SetSelectedVisibleAndDeleteOthers,
        SetSelectedVisibleAndReviewedAndDeleteOthers,
        OpenFolder
    }

    public enum DuplicatesRecodingDate
    {
        RecordingDateOldest,
        RecordingDateBest,
        RecordingDateNewest
    }

    /// <summary>
    /// FromUndefined is 0, so an unset EActionFrom reads as undefined rather than as a source.
    /// </summary>
    public enum EActionFrom
    {
        FromUndefined,
        FromMo,
        FromMp,
        FromTabPl
    }

    public enum EAnywhereStatus
    {
        AnywhereIdle,
        AnywhereProblems,
        AnywhereReady,
        AnywhereActive
    }

    public enum ECheckItemsType
    {
        UncheckAll,
        UncheckSelected,
        CheckSelected,
        CheckAll,
        CheckOwn,
        CheckForeign
    }

    /// <summary>
    /// Values are implicit, from Separator = 0 to SearchMusic = 51, so adding an entry anywhere but
    /// the end renumbers the entries after it; an unset value reads as Separator.
    /// </summary>
    public enum EContextMenuItem
    {
        Separator,
        ExportTo,
        MoreOfThisMusic,
        UnifyArtistGenres,
        AppendSelToPlaylist,
        AppendCheckToPlaylist,
        PhysicalyRemove,
        Play,
        Stop,
        OpenFolder,
        Pause,
        AudioCutter,
        LongStreamCutter,
        EditTags,
        Copyright,
        RemoveFromPlaylist,
        MarkAsReviewed,
        Refresh,
        DownloadLink,
        Normalize,
        TagsFromInternet,
        MovieTagsFromInternet,
        DeleteHiddenDuplicates,
        ExportToWinamp,
        ExportToWMP,
        ExportToVLC,
        ExportToITunes,
        ExportToDevice,
        ImportFromDevice,
        ExportToFolder,
        RingHero,
        BurnOnCD,
        SendToMAETab,
        SendToMusicTab,
        AddArtistWish,
        RemoveArtistWish,
        ArtistUpload,
        AddAlbumWish,
        RemoveAlbumWish,
        TitleUpload,
        AddFavStation,
        ShowStation,
        StationWWW,
        BrowseSource,
        ConvertWithTB,
        Buy,
        Google,
        Wikipedia,
        ShowInCollection,
        PlaylistFromArtist,
        PlaylistFromGenre,
        SearchMusic
    }

    public enum EFilterTextType
    {
        FilterDefault,
        FilterArtistOnly,
        FilterAlbumOnly,
        FilterTrackOnly
    }

    public enum EImportExport
    {
        NoImportExport,
        Import,
        Export
    }

    public enum EShowTormeraMyMusicType
    {
        ShowAll,
        ShowTormeraOnly,
        ShowMyMusicOnly
    }
}
