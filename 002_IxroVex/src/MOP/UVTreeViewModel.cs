/*
 * View model for a tree tied to a fixed view type. It holds the top-level items, the selected
 * item, the first visible index and the check-box and expander flags, raising notifications
 * through SetAndNotify. getItemPath turns an item into its index path from the root by walking
 * Parent links upward.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using ManagedInterfaces;

namespace MOP
{
    public class UVTreeViewModel : BindableObject
    {
        public UVTreeViewModel(MoView viewType)
        {
            this.viewType = viewType;
        }

        public UVItemListViewModel Items 
        { 
            get { return items; }
            set { this.SetAndNotify(ref items, value, "Items"); }
        }

        private MoView viewType;
        public MoView ViewType { get { return viewType; } }

        /// <summary>
        /// Starts as an empty list, so Items is non-null unless a caller assigns null.
        /// </summary>
        UVItemListViewModel items = new UVItemListViewModel();

        private UVItemViewModel selectedItem;
        public UVItemViewModel SelectedItem
        {
            get { return selectedItem; }
            set { this.SetAndNotify(ref selectedItem, value, "SelectedItem"); }
        }

        int firstVisibleIndex;
        public int FirstVisibleIndex 
        {
            get { return firstVisibleIndex; }
            set { this.SetAndNotify(ref firstVisibleIndex, value, "FirstVisibleIndex"); }
        }

        bool hasCheckBoxes;
        public bool HasCheckBoxes
        {
            get { return hasCheckBoxes; }
            set { this.SetAndNotify(ref hasCheckBoxes, value, "HasCheckBoxes"); }
        }

        /// <summary>
        /// Expanders are on by default; check boxes are off by default.
        /// </summary>
        private bool hasExpanders = true;
        public bool HasExpanders
        {
            get { return hasExpanders; }
            set { this.SetAndNotify(ref hasExpanders, value, "HasExpanders"); }
        }

        /// <summary>
        /// Returns null for a null item or one not found in its list; otherwise it returns the
        /// indices from root to item. For example, a child at index 2 under a top-level item at
        /// index 0 gives [0, 2]. If an ancestor is missing from its list, the walk stops and
        /// returns only the part below it.
        /// </summary>
        public List<int> getItemPath(UVItemViewModel item)
        {
            List<int> indexPath = null;

            while (item != null)
            {
                // A top-level item has no Parent, so it is looked up in Items; any other item is
                // looked up in its parent's Children.
                int index = (item.Parent != null ? item.Parent.Children : Items).IndexOf(item);
                
                if (index == -1)
                    break;

                if (indexPath == null)
                    indexPath = new List<int>();
                    
                // Inserting at the front gives a root-first path even though the walk goes from
                // leaf to root.
                indexPath.Insert(0, index);

                item = item.Parent;
            }
            return indexPath;
        }
    }
}
