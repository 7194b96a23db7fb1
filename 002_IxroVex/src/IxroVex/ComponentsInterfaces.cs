/*
 * Small contracts between components: file sharing with transfer confirmation by id, equalizer
 * notifications, string fuzzing, a cancellable autotagger worker, a splash screen, track
 * downloads, and listeners for wish sessions and wish-list changes. Each is an interface only;
 * implementers supply all behaviour.
 */
using System;
using System.Collections.Generic;
using jData.events.mediaload;

namespace IxroVex
{
    public interface ITormeraShareWrapper
    {
        string GetFilePath(int iFileId);
        /// <summary>
        /// Takes a bool add flag instead of having a separate removal method; both confirmation
        /// calls below key on a transfer id string and return bool.
        /// </summary>
        void RegisterFileTransfer(string strShareId, bool add);
        bool WaitForTransferConfirmation(string strTransferId);
        bool RemoveTransferConfirmation(string strTransferId);
    }

    public interface IEqualizerBusinessLogic
    {
        void onActiveStatusChanged();
        void onVolumeValuesChanged();
        bool isEqualizerUsedByCurrentPlayingItem();
    }

    public interface IFuzzyString
    {
        string getFuzzyString(string original);
    }

    public interface IMoAutotagger
    {
        void startAutotaggerWorkerThread(Action workerThreadEndedNotification);
        void cancelAutotagger();
    }

    public interface IRSSplashScreen
    {
        void splashCreate(string imagePath, bool showSplashScreen);
        bool splashDestroy();
        void setIdMessageToBroadcast(uint id);
        void splashText(string text);
        void splashSubText(string text);
    }

    public interface ISearchTrackDownloader
    {
        void startDownloadTrack(DownloadTrack trackData, MedialoadItem medialoadItem);
    }

    /// <summary>
    /// Every callback carries the session id, so one listener can serve several sessions and tell
    /// their events apart; onDownloadedKB reports an int count of kilobytes.
    /// </summary>
    public interface IWishingSessionListener
    {
        void onWishHuntingStopped(int sessionId);
        void onAutoloadStopped(int sessionId);
        void onDownloadedKB(int sessionId, int kb);
    }

    public interface IWishlistChangedListener
    {
        void onWishesAdded(IEnumerable<Wishlist.BaseWish> addedWishes, bool unwishAllOthers);
        void onWishesRemoved(IEnumerable<Wishlist.BaseWish> removedWishes);
    }

    public interface InternetDependingTabData
    {
        bool IsEnabled { get; set; }
    }
}
