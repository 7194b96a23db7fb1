/*
 * Shared types for the capture feature: enums for session modes, per-session states, download
 * outcomes and filters, delegates that pass a CapturedItem or return a yes/no answer, and the
 * interfaces through which callers reach the capture data model, save or delete items, and open
 * sticker windows. ICaptureDataModel folds in the feature-state, live-player and saver contracts,
 * so one object fills all three roles. Only declarations appear here; no state is held and no code
 * runs.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace Capture
{
    /// <summary>
    /// None is 0, so an unassigned field or default(CaptureSessionMethod) reads as None rather than
    /// as a real mode.
    /// </summary>
    public enum CaptureSessionMethod
    {
        None,
        InternetRecordingAudio,
        SoundRecordingContinuosly,
        SoundRecordingWithTagging,
        PickVideo,
        SaveAll,
        RecordScreenAuto,
        RecordScreenManual
    }

    /// <summary>
    /// Failed is 0, so a DownloadResult left at its default value reports a failure, not Finished.
    /// </summary>
    public enum DownloadResult
    {
        Failed,
        Stopped,
        Finished
    }

    public delegate void DownloadStartedDelegate(CapturedItem item);

    public delegate void DownloadStoppedDelegate(CapturedItem item, DownloadResult result);

    public delegate void ItemRemovedDelegate(CapturedItem item);

    /// <summary>
    /// If several handlers are combined into one of these bool-returning delegates, invoking it
    /// returns only the last handler's result and the earlier answers are lost.
    /// </summary>
    public delegate bool ShowAskToOpenBrowserDialogDelegate();

    public delegate bool ShowComputerRunningOnBatteryDialogDelegate();

    public delegate bool ShowNotEnoughRamToStartVideoRecordingDialogDelegate();

    public enum ESoundRecordingDataQuality
    {
        NoDataReceived,
        Good,
        VolumeLevelTooLow
    }

    public enum EVideoFilterType
    {
        ShowAll,
        LastN,
        BigVideo,
        ScreenCapture
    }

    public enum GoogleChromeBothererIntensity
    {
        Lowest,
        Low,
        High,
        Highest
    }

    /// <summary>
    /// Because it inherits ICapturedItemSaver, every capture data model can be passed wherever a
    /// saver is expected, such as IPickVideoSticker.ItemSaver. SetItemTags is declared here with
    /// the same signature as in the base interface, so a single public method in an implementing
    /// class satisfies both.
    /// </summary>
    public interface ICaptureDataModel : ICaptureFeaturesStates, GlobalPlayer.ICustomLivePlayer, ICapturedItemSaver
    {
        ICaptureAudioDataModel AudioDataModel { get; }
        ICaptureVideoDataModel VideoDataModel { get; }
        bool StartCaptureFeature(CaptureFeature feature, string siteHintSourceKey);
        void StopCaptureFeature(CaptureFeature feature);
        void SetCaptureFeatureMuted(CaptureFeature feature, bool value);
        bool IsCaptureFeatureMuted(CaptureFeature feature);
        int GetCaptureFeatureVolumeLevel(CaptureFeature feature);
        void SetCaptureFeatureVolumelevel(CaptureFeature feature, int value);
        bool doAction(CapturedItem item, CapturedItemAction action);
        bool DeleteItems(bool video, List<CapturedItem> selectedItems, bool deleteFromMop);
        void DeleteAllItems(bool video);
        bool SetItemTags(CapturedItem item, SolneTor.TagsInformation tags);
        bool SetMovieTags(CapturedItem item, TagsViewModel movieTags);
        bool AutotagMovie(CapturedItem item);
        CapturedItemAction AskForCancelOrFinalize(IntPtr parentHwnd);
        bool AskDeleteFilesDlg(int nrFiles);
        int MostRecentItemsCount { get; }
    }

    public interface ICapturedItemSaver
    {
        bool SaveItem(CapturedItem item);
        void StopOrFinalizeItem(CapturedItem item, IntPtr parentHwnd);
        void SetSaveVideoWindowClosed(CapturedItem item);
        bool DeleteItem(bool video, CapturedItem item, bool deleteFromMop);
        bool SetItemTags(CapturedItem item, SolneTor.TagsInformation tags);
    }

    public interface IGoogleChromeBotherer
    {
        GoogleChromeBothererIntensity Intensity { get; }
        void UpdateIntensity();
        bool StartNoSandbox(string url);
        bool Kill();
        bool isGoogleChromeDefaultBrowser();
    }

    public interface IPickVideoSticker : IVideoSticker
    {
        bool HasAutoHide { get; }
        bool IsAutoHidden { get; set; }
        bool IsAttached { get; set; }
        bool IsOverlapped { get; set; }
        void onVideoStickerWindowClosed();
        bool HasOneItem { get; }
        CapturedItem FrontItem { get; }
        ICapturedItemSaver ItemSaver { get; }
    }

    public interface IPickVideoStickerWindow
    {
        void OpenWindow();
        void CloseWindow();
    }

    /// <summary>
    /// Windows for a sticker are obtained through this factory, so code that holds only the
    /// interfaces can get one; the returned window is then driven through OpenWindow and
    /// CloseWindow.
    /// </summary>
    public interface IPickVideoStickerWindowCreator
    {
        IPickVideoStickerWindow Create(IPickVideoSticker sticker);
    }

    /// <summary>
    /// Only the position, the size and the fullscreen flag are writable here; the four Min values
    /// are read-only, and the interface does not tie the setters to them.
    /// </summary>
    public interface IRecordScreenVideoArea
    {
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int MinLeft { get; }
        int MinTop { get; }
        int MinWidth { get; }
        int MinHeight { get; }
        bool IsFullscreen { get; set; }
    }

    public interface IRecordScreenVideoSticker : IVideoSticker
    {
        IRecordScreenVideoArea Area { get; }
        IVideoStickerHeader FullFeaturedHeader { get; }
        IVideoStickerHeader MinimalisticHeader { get; }
        bool IsMinimalistic { get; }
        bool IsFullscreen { get; set; }
    }

    public enum PickVideoSessionState
    {
        Idle,
        ActiveKnown,
        ActiveUnknown
    }

    public enum PresetTagsResponse
    {
        Yes,
        No,
        Cancel
    }

    /// <summary>
    /// Members take implicit values from Init = 0 to Cleanup = 6 in declaration order, so inserting
    /// a state shifts every later number.
    /// </summary>
    public enum RecordScreenVideoSessionState
    {
        Init,
        AutoSetup,
        ManualSetup,
        Detecting,
        Recording,
        Finalizing,
        Cleanup
    }

    public enum SiteHintPlayerType
    {
        Web,
        App
    }

    public enum SoundRecordingWithTaggingAudioSessionState
    {
        Idle,
        Active
    }

    /// <summary>
    /// NotAvailable is 0 and is what any unset VideoItemState holds.
    /// </summary>
    public enum VideoItemState
    {
        NotAvailable,
        Recorded,
        Available,
        Filtered,
        Recording,
        Error
    }
}
