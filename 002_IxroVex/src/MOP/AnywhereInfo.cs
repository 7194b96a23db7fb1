/*
 * Listens for "userdata" messages from TormeraEventsFacade. When a ChangedCollection event names
 * the "anywhere" collection, it hands a refresh to UIDispatcher.BeginInvoke, and the refresh calls
 * the notifier given to Initialize. Call Initialize before any such event arrives, because
 * RefreshAnywhereInfo uses that notifier without a null check. Uninitialize removes the listener.
 * The stored delegate also serves as the "registered" flag, so repeated Initialize or Uninitialize
 * calls neither add nor remove the listener twice.
 */
namespace MOP
{
    using System;

    using ManagedInterfaces;

    using jData.events;
    using jData.events.Sync;

    using IxroVex.TormeraEvents;

    using BelsaTra.Utils;

    public class AnywhereInfo
    {
        private static AnywhereInfo _instance = new AnywhereInfo();

        #region Properties
        private IAnywhereInfoChangedNotifier AnywhereInfoChangedNotifier;
        #endregion

        public void Initialize(IAnywhereInfoChangedNotifier notifier)
        {
            this.AnywhereInfoChangedNotifier = notifier;
            this.RegisterCollectionChangedEventsHandler();
        }

        public void Uninitialize()
        {
            this.UnregisterCollectionChangedEventsHandler();
        }

        #region Event Handlers
        /// <summary>
        /// Holds the exact delegate object passed to AddMessageListener, so that
        /// RemoveMessageListener gets the same instance back. It stays null whenever no listener is
        /// registered.
        /// </summary>
        private IxroVex.TormeraEvents.MessageEventDelegate _collectionChangedDelegate;

        private void RegisterCollectionChangedEventsHandler()
        {
            if (this._collectionChangedDelegate == null)
            {
                Logger.Instance().WriteLog(LogLevels.debugAlways, "Register AnywhereCollectionChangedEventsHandler");
                this._collectionChangedDelegate = new IxroVex.TormeraEvents.MessageEventDelegate(this.AnywhereCollectionChangedEventsHandler);
                TormeraEventsFacade.Instance.AddMessageListener("userdata", null, this._collectionChangedDelegate);
            }
        }

        private void UnregisterCollectionChangedEventsHandler()
        {
            if (this._collectionChangedDelegate != null)
            {
                Logger.Instance().WriteLog(LogLevels.debugAlways, "Unregister AnywhereCollectionChangedEventsHandler");
                TormeraEventsFacade.Instance.RemoveMessageListener("userdata", null, this._collectionChangedDelegate);
                this._collectionChangedDelegate = null;
            }
        }

        /// <summary>
        /// Null events, events of other types and other collection names are all ignored. Only a
        /// ChangedCollection whose collection equals "anywhere" leads to a refresh.
        /// </summary>
        private void AnywhereCollectionChangedEventsHandler(TormeraAPIEventBase tormeraEvent)
        {
            if (tormeraEvent == null)
                return;
            if (tormeraEvent is ChangedCollection)
            {
                var collectionChangedEvent = tormeraEvent as ChangedCollection;
                var collection = collectionChangedEvent.collection;
                if (!string.IsNullOrEmpty(collection) && collection == "anywhere")
                {
                    OnAnywhereInfoChanged();
                }
            }
        }
        #endregion
        private void OnAnywhereInfoChanged()
        {
            // The refresh is passed to UIDispatcher.BeginInvoke rather than called directly, so
            // the notifier is not invoked on the thread that delivered the event.
            UIDispatcher.BeginInvoke(new Action(() => this.RefreshAnywhereInfo()));
        }

        private void RefreshAnywhereInfo()
        {
            this.AnywhereInfoChangedNotifier.anywhereInfoChanged();
        }
    }
}
