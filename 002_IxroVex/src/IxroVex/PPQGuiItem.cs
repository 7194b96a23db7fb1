/*
 * Bindable view item for one PPQ entry. It pairs the entry's item data and managed state with a
 * native pointer fixed at construction, and holds status text and progress that notify bound views
 * when set.
 */
using ManagedInterfaces;
using System;
using Utils;

namespace IxroVex
{
    public class PPQGuiItem : BindableObject
    {
        private SolneTor.TormeraItemData itemData;
        /// <summary>
        /// Protected, so derived items can read the state directly.
        /// </summary>
        protected SolneTor.ManagedItemState itemState;

        public PPQGuiItem(SolneTor.TormeraItemData data, SolneTor.ManagedItemState state, IntPtr unmanagedItem)
        {
            itemData = data;
            itemState = state;
            UnmanagedPPQItem = unmanagedItem;
        }

        public SolneTor.TormeraItemData ItemData
        {
            get { return itemData; }
        }

        public SolneTor.ManagedItemState TormeraItem
        {
            get { return itemState; }
        }

        /// <summary>
        /// Set only by the constructor; this class never reads through the pointer.
        /// </summary>
        public IntPtr UnmanagedPPQItem { get; private set; }

        private string statusText = string.Empty;
        /// <summary>
        /// The running job's text and percentage done.
        /// </summary>
        public string StatusText
        {
            get { return statusText; }
            set { SetAndNotify(ref statusText, value, "StatusText"); }
        }

        private int progress;
        public int Progress
        {
            get { return progress; }
            set { SetAndNotify(ref progress, value, "Progress"); }
        }
    }
}
