/*
 * Enums and one small struct for the dialog API: product and view identifiers, call kinds, startup
 * reasons, action kinds, feature codes, dialog position, size, style and timing options, and
 * pre-buy feature keys. Several enums set Undefined or undefined to -1, which leaves 0 to the
 * first real member. Only types are declared here.
 */
using System;

namespace Dialog_API
{
    /// <summary>
    /// 0 is not a named member, so default(TormeraProductId) is neither Undefined nor a product,
    /// and Enum.IsDefined returns false for it.
    /// </summary>
    internal enum TormeraProductId
    {
        Undefined = -1,
        /// <summary>
        /// This is 1, while the eTormeraView member of the same name is 0, so the two enums cannot
        /// be cast into each other.
        /// </summary>
        TormeraOne = 1,
        Tunebite = 2,
        Radiotracker = 3,
        Mediaraptor = 8,
        Light = 11,
        Moviebox = 12
    }

    /// <summary>
    /// Both fields are reference types, so a default BuyNowAGB has header and url both null.
    /// </summary>
    internal struct BuyNowAGB
    {
        public string header;
        public Uri url;
    }

    /// <summary>
    /// The members are lower-case, so ToString gives clientinfo, restrictedfeature and getaction
    /// exactly as written.
    /// </summary>
    internal enum callTypes
    {
        clientinfo,
        restrictedfeature,
        getaction
    }

    /// <summary>
    /// Apart from normalStartup = 0, each value is a distinct power of two, so an OR of several
    /// decodes unambiguously; for example, trayStart | trayUpdate = 4096 | 8192 = 12288. There is
    /// no [Flags] attribute, so ToString prints such a mix as the plain number.
    /// </summary>
    public enum ciReason
    {
        normalStartup = 0,
        implausibleAffiliateID = 2,
        proxyOnUserSystem = 8,
        requestFromInstaller = 16,
        licenseChange = 32,
        containsAbo = 64,
        serverRequest = 128,
        shutdownOfTormera = 256,
        osShuttingDown = 512,
        tormeraRestarting = 1024,
        shutdownByICE = 2048,
        trayStart = 4096,
        trayUpdate = 8192,
        systemWakeup = 16384
    }

    internal enum eActionDescription_Type
    {
        DoNothing,
        Start_or_Show_Tormera,
        OpenBrowser,
        ShowDialogByDescription,
        OpenDefaultBrowser
    }

    /// <summary>
    /// Values are explicit and grouped in bands (1–6, then the 100s through the 1000s, then 9900s),
    /// so adding or reordering members never renumbers existing ones. 0 is not a member, so a
    /// default value matches no name.
    /// </summary>
    public enum eTormeraFeatures
    {
        undefined = -1,
        AppStart = 1,
        AppExit = 2,
        BuyButton = 3,
        Advertising = 4,
        Update = 5,
        Upgrade = 6,
        RadioRipping = 100,
        RadioRipMoreThanSevenStations = 101,
        SearchDownloadAudio = 200,
        SearchDownloadVideo = 201,
        WishlistHunting = 300,
        WishlistAutoload = 301,
        WishlistLimitArtists = 302,
        WishlistLimitAlbums = 303,
        WishlistLimitTracks = 304,
        WebCatchAudioSites = 400,
        WebCatchFreeVideoSites = 401,
        WebCatchOtherVideoSites = 402,
        WebRedirectRTMPELinksToScreenCapture = 405,
        WebAudioStreamRecorder = 406,
        WebScreenCapture = 407,
        WebScreenCaptureLight = 408,
        WebCatchVideoSites = 409,
        WebCaptureVideo = 410,
        WebCaptureVideo_Light = 411,
        WebAllowFingerprintInStreamRecorder = 412,
        ConvertAudioUnprotectedLicensed = 600,
        ConvertAudioUnprotectedLicenseFree = 601,
        ConvertAudioProtected = 602,
        ConvertVideoUnprotectedLicensed = 604,
        ConvertVideoUnprotectedLicenseFree = 605,
        ConvertVideoProtected = 606,
        ConvertFindDRM = 609,
        ConvertVCDWriter = 610,
        ConvertDVDRipping = 611,
        ConvertAllowBigVideoFiles = 612,
        CodecSelectLicensedMPEG4Audio = 700,
        CodecUseLicensedMPEG4AudioEncoder = 701,
        CodecUseLicensedMPEG4AudioDecoder = 702,
        CodecSelectLicensedMPEG4Video = 703,
        CodecUseLicensedMPEG4VideoEncoder = 704,
        CodecSelectLicensedH264Video = 705,
        CodecUseLicensedH264VideoEncoder = 706,
        CodecRestrictedMetaProfiles = 707,
        CodecSelectLicensedMPEG4Audio6Channels = 708,
        CodecUseLicensedMPEG4AudioEncoder6Channels = 709,
        CodecSelectLicensedHEVCVideo = 710,
        CodecUseLicensedHEVCVideoEncoder = 711,
        LassoFingerprint_Restricted = 800,
        LassoFingerprint_Full = 811,
        MOTagging = 1000,
        MOReorganize = 1001,
        MODevicesCloudStorageAndUSB = 1002,
        TestExcludedFeature = 9900,
        TestLicenseOnDemand = 9901
    }

    /// <summary>
    /// Implicit numbering continues from -1, giving TormeraOne = 0 up to TormeraStandard = 6.
    /// Mediaraptor is 3 here but 8 in TormeraProductId, so conversion must go by name, and
    /// TormeraStandard has no counterpart there.
    /// </summary>
    public enum eTormeraView
    {
        Undefined = -1,
        TormeraOne,
        Tunebite,
        Radiotracker,
        Mediaraptor,
        Light,
        Moviebox,
        TormeraStandard
    }

    internal enum eDialogPos_Type
    {
        Arbitrary,
        CenterTormera,
        RelativeTormera,
        RelativeDesktopTopLeft,
        RelativeDesktopBottomRight,
        CenterDesktop
    }

    /// <summary>
    /// With Undefined = -1, FixedSize takes 0 and is what an unassigned field holds, not Undefined;
    /// eDialogStyle_Type (Frameless) and eDialogTimingStay_Type (forever) behave the same way.
    /// </summary>
    internal enum eDialogSize_Type
    {
        Undefined = -1,
        FixedSize,
        Resizeable,
        CoverTormera,
        FullScreen
    }

    internal enum eDialogStyle_Type
    {
        Undefined = -1,
        Frameless,
        HeaderOnly,
        HeaderAndFooter
    }

    public enum eDialogTimingStay_Type
    {
        undefined = -1,
        forever,
        countdown,
        countdown_after_activity,
        countdown_after_inactivity
    }

    public enum eDialogTiming_ShowAfter_Type
    {
        popup_immediately,
        popup_afterUserAction
    }

    internal enum eDialog_Type
    {
        undefined = -1,
        bubble,
        enter_license,
        buynow,
        custom_dialog
    }

    internal enum ePickDialog
    {
        pickUpdate,
        pickBuyNow,
        pickAdditional
    }

    /// <summary>
    /// Only 0, 1 and 3 are named; a cast from 2 yields an unnamed value that ToString prints as
    /// "2".
    /// </summary>
    internal enum eUpdateAvailableResults
    {
        NoUpdate = 0,
        FreeUpdate = 1,
        EmergencyUpdate = 3
    }

    /// <summary>
    /// Values are implicit: not_set = 0, T5 = 11, and T16 = 24 because it is declared after T29 =
    /// 23. Inserting a member renumbers every later one.
    /// </summary>
    public enum preBuyNowFeatures
    {
        not_set,
        radio3Downloads,
        radio20Downloads,
        radioAllDownloads,
        search3Downloads,
        search10Downloads,
        searchAllDownloads,
        capture3Tracks,
        capture20Tracks,
        captureAllTracksAudio,
        captureAllTracksVideo,
        T5,
        T6,
        T7,
        T8,
        T10,
        T11,
        T13,
        T24,
        T24_End,
        T24_Download,
        T28_demo,
        T28_standard,
        T29,
        T16,
        T17,
        T30,
        T31,
        T32
    }
}
