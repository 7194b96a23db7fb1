/*
 * Bindable model of the PPQ item list and the download limit. Background code hands batches to
 * AddItemsToGui and RemoveItemsFromGui, which post them to the UI dispatcher. The posted work
 * changes ProcessingItems on the UI thread and then copies its count into
 * PPQCountersAndStatus.Instance. DownloadLimit reads and writes PostProcessingConfig directly.
 */
using SolneTor;
using ManagedConfig;
using ManagedInterfaces;
using PostProcessing;
using BelsaTra.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxroVex
{
    public class PPQDataModel : BindableObject
    {
        public static PPQDataModel Instance { get; private set; }

        static PPQDataModel()
        {
            Instance = new PPQDataModel();
        }

        protected PPQDataModel()
        {
            ProcessingItems = new ObservableCollection<PPQGuiItem>();
        }

        #region BACKGROUND QUEUE INTEGRATION

        /// <summary>
        /// Returns before the items are added; the list is read when the dispatcher runs the
        /// delegate, so changes made to it in between are seen.
        /// </summary>
        public void AddItemsToGui(List<PPQGuiItem> newItems)
        {
            UIDispatcher.BeginInvoke(delegate()
            {
                AddItemsOnMainThread(newItems);
            });
        }

        /// <summary>
        /// ObservableCollection.Remove skips items that are not in the collection, so removing an
        /// item twice has no further effect.
        /// </summary>
        public void RemoveItemsFromGui(List<PPQGuiItem> itemsToBeRemoved)
        {
            UIDispatcher.BeginInvoke(delegate()
            {
                RemoveItemsOnMainThread(itemsToBeRemoved);
            });
        }

        #endregion

        #region VIEWMODEL EVENT HANDLERS

        // action list

        public ObservableCollection<PPQGuiItem> ProcessingItems { get; private set; }

        private bool hasFailedItems;
        public bool HasFailedItems
        {
            get { return hasFailedItems; }
            set { SetAndNotify(ref hasFailedItems, value, "HasFailedItems"); }
        }

        // combobox options

        public static List<int> getDownloadLimitAllowedValues()
        {
            // Builds a new list on each call, so callers may change the result without affecting
            // DownloadLimitValues.
            return new List<int>() { 1, 2, 3, 4, 5, 10, 15, 20, 30, 50 };
        }

        public IEnumerable DownloadLimitValues
        {
            get { return getDownloadLimitAllowedValues(); }
        }

        public virtual int DownloadLimit
        {
            get { return PostProcessingConfig.Instance.MaxDownloadLimit; }
            set
            {
                // Writes and notifies only when the value changes, so setting the same limit
                // raises no event.
                if (PostProcessingConfig.Instance.MaxDownloadLimit != value)
                {
                    PostProcessingConfig.Instance.MaxDownloadLimit = value;
                    Notify("DownloadLimit");
                }
            }
        }

        #endregion

        #region WORK WITH THE GUI ITEMS AND THEIR COUNTERS

        private void AddItemsOnMainThread(List<PPQGuiItem> newItems)
        {
            foreach (PPQGuiItem item in newItems)
            {
                ProcessingItems.Add(item);
            }
            UpdateCountersOnMainThread();
        }

        private void RemoveItemsOnMainThread(List<PPQGuiItem> items)
        {
            foreach (PPQGuiItem item in items)
            {
                ProcessingItems.Remove(item);
            }
            UpdateCountersOnMainThread();
        }

        /// <summary>
        /// The count reflects the whole collection, not just the batch that was handled.
        /// </summary>
        private void UpdateCountersOnMainThread()
        {
            PPQCountersAndStatus.Instance.ProcessingCounter = ProcessingItems.Count;
        }

        #endregion
    }
}
