/*
 * Connects a notifier to collection events. Initialize stores an IMBSInfoChangedNotifier and
 * subscribes a handler to "usermedia" messages through TormeraEventsFacade, and Uninitialize
 * removes that subscription. RefreshMBSInfo forwards a device id and change text to the notifier,
 * and OnMBSInfoChanged queues that call through UIDispatcher.BeginInvoke.
 */
using System;
using ManagedInterfaces;
using BelsaTra.Utils;
using IxroVex.TormeraEvents;

namespace MOP
{
    public class MBSInfo
    {
        private static MBSInfo _instance = new MBSInfo();
        private IMBSInfoChangedNotifier MBSInfoChangedNotifier;
        /// <summary>
        /// Non-null exactly while subscribed. The null checks on it mean repeated Initialize or
        /// Uninitialize calls add or remove the listener at most once, and removal passes the same
        /// delegate that was added.
        /// </summary>
        MessageEventDelegate _collectionChangedDelegate = null;

        //---------------------------------------------------------------------

        public void Initialize(IMBSInfoChangedNotifier notifier)
        {
            MBSInfoChangedNotifier = notifier;
            RegisterMusicCollectionChangedEventHandler();
        }

        //---------------------------------------------------------------------

        public void Uninitialize()
        {
            UnregisterMusicCollectionChangedEventHandler();
        }

        //---------------------------------------------------------------------

        private void RegisterMusicCollectionChangedEventHandler()
        {
            if (_collectionChangedDelegate == null)
            {
                Logger.Instance().WriteLog(LogLevels.LOG_ERROR, "Register MusicCollectionChangedEventsHandler");
                _collectionChangedDelegate = MusicCollectionChangedEventsHandler;
                TormeraEventsFacade.Instance.AddMessageListener("usermedia", null, _collectionChangedDelegate );
            }
        }

        //---------------------------------------------------------------------

        private void UnregisterMusicCollectionChangedEventHandler()
        {
            if (_collectionChangedDelegate != null)
            {
                Logger.Instance().WriteLog(LogLevels.LOG_ERROR, "Unregister MusicCollectionChangedEventsHandler");
                TormeraEventsFacade.Instance.RemoveMessageListener("usermedia", null, _collectionChangedDelegate);
                // Cleared so that a later Initialize can subscribe again.
                _collectionChangedDelegate = null;
            }
        }

        //---------------------------------------------------------------------

        private void MusicCollectionChangedEventsHandler(jData.events.TormeraAPIEventBase tormeraEvent)
        {
        }

        //---------------------------------------------------------------------

        private void OnMBSInfoChanged(string devId, string changes)
        {
            // Queued instead of called inline, so the notifier runs later through UIDispatcher and
            // not inside this call.
            UIDispatcher.BeginInvoke(new Action(() => RefreshMBSInfo(devId, changes)));
        }

        private void RefreshMBSInfo(string devId, string changes)
        {
            // Initialize must have run first; before that the notifier field is null.
            MBSInfoChangedNotifier.mbsInfoChanged(devId, changes);
        }
    }
}
