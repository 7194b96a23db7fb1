/*
 * Menu items form a tree in which each MenuItemViewModel holds a child MenuItemListViewModel.
 * cleanUpInvisibleItems prunes that tree recursively: it drops hidden items, parents left without
 * children, and separators that lead, trail or repeat. MoContextMenuItemViewModel computes
 * visibility and enabled state from its separator status, so a disabled context entry counts as
 * invisible and is pruned as well.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ManagedInterfaces;

namespace MOP
{
    public class MenuItemViewModel : BindableObject
    {
        #region Construction and Destruction

        public MenuItemViewModel()
        {
            MenuItems = new MenuItemListViewModel();
            IsSeparator = false;
            IsVisible = true;
            IsEnabled = true;
        }

        #endregion

        #region Public Properties
        
        public string Text { get; set; }
        public virtual bool IsVisible { get; set; }
        public virtual bool IsEnabled { get; set; }
        public virtual bool IsSeparator { get; set; }

        /// <summary>
        /// Created in the constructor and never replaced; an empty list means the item has no
        /// submenu.
        /// </summary>
        public MenuItemListViewModel MenuItems
        {
            get;
            private set;
        }

        #endregion
    }

    public class MenuItemListViewModel : ObservableCollection<MenuItemViewModel>
    {
        public void Add(MenuItemListViewModel items)
        {
            foreach ( MenuItemViewModel item in items )
            {
                this.Add( item );
            }
        }

        public void cleanUpInvisibleItems()
        {
            List<MenuItemViewModel> itemsToRemove = new List<MenuItemViewModel>();

            // Removals are collected and applied after the loop, because removing from the
            // collection during foreach would throw.
            foreach ( MenuItemViewModel item in this.Items )
            {
                if ( !item.IsVisible )
                {
                    itemsToRemove.Add( item );
                }
                else if ( item.MenuItems.Count > 0 )
                {
                    // Only items that already had children are checked here. An item whose submenu
                    // becomes empty after the recursive cleanup is dropped, while an item whose
                    // submenu was empty from the start stays.
                    item.MenuItems.cleanUpInvisibleItems();
                    if ( item.MenuItems.Count == 0 )
                    {
                        itemsToRemove.Add( item );
                    }
                }
            }

            foreach ( MenuItemViewModel item in itemsToRemove )
            {
                this.Remove( item );
            }

            itemsToRemove.Clear();

            // Starting as true when the list has items makes a leading separator count as a
            // repeat, so it is removed. Example: [Sep, A, Sep, Sep, B, Sep] queues the first Sep
            // and the fourth item in this loop, the trailing step queues the last one, and [A,
            // Sep, B] remains.
            bool previousItemIsSeparator = this.Count > 0;
            MenuItemViewModel lastKeptSeparator = null;
            
            foreach ( MenuItemViewModel item in this.Items )
            {
                if ( item.IsSeparator )
                {
                    if ( previousItemIsSeparator )
                    {
                        itemsToRemove.Add( item );
                    }
                    else
                    {
                        previousItemIsSeparator = true;
                        lastKeptSeparator = item;
                    }
                }
                else
                {
                    previousItemIsSeparator = false;
                }
            }

            // A separator that ends the list is removed too. The kept separator that starts the
            // trailing run is queued, as the rest of the run is already queued as duplicates. If
            // every item is a separator the last one is queued twice, which is harmless because
            // the second Remove finds nothing.
            if ( previousItemIsSeparator )
            {
                itemsToRemove.Add( lastKeptSeparator ?? this.Items[this.Count - 1] );
            }

            foreach ( MenuItemViewModel item in itemsToRemove )
            {
                this.Remove( item );
            }
        }
    }

    public class MoContextMenuItemViewModel : MenuItemViewModel
    {
        #region Public Properties

        public override bool IsVisible { 
            get {
                // A disabled item that is not a separator reports invisible, so
                // cleanUpInvisibleItems removes it; a separator's visibility depends only on
                // isVisible.
                return this.isVisible && (this.IsSeparator || this.IsEnabled);
            }
            set {
                SetAndNotify( ref this.isVisible, value, "IsVisible" );
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return this.isEnabled && !this.IsSeparator;
            }
            set
            {
                // IsVisible is notified too, because its getter reads IsEnabled.
                SetAndNotify ( ref this.isEnabled, value, "IsEnabled", "IsVisible" );
            }
        }

        public override bool IsSeparator
        {
            get
            {
                // An item is a separator if it is flagged as one or if its action is
                // EContextMenuItem.Separator; in that case IsEnabled returns false.
                return this.isSeparator || this.MenuItemAction == EContextMenuItem.Separator;
            }
            set
            {
                // Both IsEnabled and IsVisible read IsSeparator, so both are re-notified.
                SetAndNotify( ref this.isSeparator, value, "IsSeparator", "IsEnabled", "IsVisible" );
            }
        }

        #endregion

        #region Protected Members

        protected bool isSeparator = false;
        protected bool isVisible = true;
        protected bool isEnabled = true;

        #endregion

        #region Public Members

        public EContextMenuItem MenuItemAction { get; set; }

        public int MenuItemStringParam { get; set; }

        public int MenuItemIntParam { get; set; }

        #endregion

    }
}
