/*
 * Backs the save-all video session, which shows the five most recent captured streams newest
 * first. Stream created and removed callbacks are queued onto the UI dispatcher, so the observable
 * collection is only changed on that thread. PerformanceInfo follows the newest added item and
 * falls back to the first remaining item when its item is removed. A delayed removal can keep the
 * only item visible when it did not finish OK, until the next item arrives.
 */
using System.Collections.ObjectModel;

namespace Capture
{
    public abstract class ISaveAllVideoSession : VideoSession
    {
        /// <summary>
        /// Holds an item whose removal was held back; it is dropped as soon as another item is
        /// added.
        /// </summary>
        private CapturedItem _lastSuccessfull;
        public ObservableCollection<CapturedItem> CapturedItems { get; private set; }
        private const int keepLastItemCount = 5;

        public ISaveAllVideoSession(ICaptureDataModel dataModel)
            : base(dataModel, CaptureSessionMethod.SaveAll, CaptureFeature.Video)
        {
            CapturedItems = new ObservableCollection<CapturedItem>();
        }

        public void resetSession()
        {
            _lastSuccessfull = null;
            WaitingForItems = true;
            CapturedItems.Clear();

            UpdateProps();
        }

        /// <summary>
        /// Turns on automatic video download and clears the previous session's items before the
        /// base session starts.
        /// </summary>
        public override bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            dataModel.VideoDataModel.setAutoDownloadVideo(true);
            resetSession();

            return base.startCaptureSession(sessionInfo);
        }

        #region Screen Capture

        public override void OnStreamCreated(CapturedItem item)
        {
            base.OnStreamCreated(item);

            BelsaTra.Utils.UIDispatcher.BeginInvoke(() => { addCapturedItem(item); });
        }

        public override void OnStreamRemoved(CapturedItem item)
        {
            base.OnStreamRemoved(item);

            BelsaTra.Utils.UIDispatcher.BeginInvoke(() => { removeCapturedItem(item); });
        }

        /// <summary>
        /// Runs on the UI thread. Duplicates are not inserted again but still become the
        /// PerformanceInfo source. When five items are already shown the oldest, at the end, is
        /// removed before inserting at the front: five items plus a new one leaves the new one at
        /// index 0 and drops the old index 4.
        /// </summary>
        private void addCapturedItem(CapturedItem item)
        {
            if(_lastSuccessfull != null)
            {
                CapturedItems.Remove(_lastSuccessfull);
                _lastSuccessfull = null;
            }

            if (!CapturedItems.Contains(item) )
            {
                if (CapturedItems.Count >= keepLastItemCount)
                {
                    CapturedItems.RemoveAt(CapturedItems.Count - 1);
                }
                CapturedItems.Insert(0, item);
            }

            PerformanceInfo = item.CoreItem;

            UpdateProps();
        }

        private void removeCapturedItem(CapturedItem item)
        {
            CapturedItems.Remove(item);
            // Only replaces PerformanceInfo if it belonged to the removed item, picking the newest
            // remaining item, or null when the list is empty.
            if (PerformanceInfo == item.CoreItem)
            {
                CaptureCore.ICaptureCoreItem newPerfInfo = CapturedItems.Count > 0 ? CapturedItems[0].CoreItem : null;
                PerformanceInfo = newPerfInfo;
            }

            UpdateProps();
        }

        private void UpdateProps()
        {
            HasItems = CapturedItems.Count > 0;
            // WaitingForItems latches false once any item has appeared and is only set back to
            // true by resetSession.
            WaitingForItems = WaitingForItems && !HasItems;
        }

        protected void DelayedRemoveItem(CapturedItem item)
        {
            BelsaTra.Utils.UIDispatcher.BeginInvoke(() => { onDelayedRemoveItem(item); });
        }

        private void onDelayedRemoveItem(CapturedItem item)
        {
            // When the item did not finish OK and is the last one shown, it stays visible and is
            // parked instead of removed; addCapturedItem clears it later. In every other case it
            // is removed at once.
            if( item.TormeraItem.ActivityState != SolneTor.ActivityStateType.TormeraFinishedOk
            && CapturedItems.Count == 1)
            {
                _lastSuccessfull = item;
                return;
            }
            removeCapturedItem(item); 
        }
        #endregion Screen Capture
    }
}
