/*
 * Singleton view model for the item display. It holds the item currently shown (never null), the
 * current playlist, edit mode, and the height rules that edit mode depends on. setDisplayItemNEW
 * swaps the item, moves the PropertyChanged subscription to the new one and raises
 * OnItemDisplayContentChanged. That event also fires when the shown item's PrimaryPicture changes.
 * Entering edit mode is allowed only when enough height is available or can be obtained through
 * actionIncreaseItemDisplayHeight, which is queued on the UI dispatcher rather than run at once.
 */
using System;
using System.ComponentModel;
using System.Windows;

using ManagedInterfaces;
using GlobalPlayer;
using BelsaTra.Utils;
using IxroVex;

namespace SolneTor
{
    // Holds all the information necessary for the display elements to provide proper data. This is the view model as contemplated in the MVVM pattern. Based on teh state of this model all image,
    // sound and control data can be retrieved.
    public class GlobalItemDisplayDataModel : BindableObject
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so this placeholder
        /// already exists when Instance is created and currentDisplayItem starts out pointing at
        /// it.
        /// </summary>
        private static ItemDisplayData noSelectionItem=new NoSelectionItem();        
        public ItemDisplayData EmptyItem { get { return noSelectionItem; } }

        static GlobalItemDisplayDataModel()
        {
            Instance = new GlobalItemDisplayDataModel();
        }
       
        private GlobalItemDisplayDataModel()
        {
            // A single handler instance is kept so that the same delegate is removed from the old
            // item and added to the new one.
            ehPropertyChanged = new PropertyChangedEventHandler(currentDisplayItem_PropertyChanged);              
        }

        
        // Points to the instance of the model singleton.
        public static GlobalItemDisplayDataModel Instance { get; private set; }

        //----------------------------------------------------------------------------------------------------
        //Current Playlist of the Sound/TAB view:
        public GlobalPlayer.PlayList CurrentDisplayList { get; set; }

        //------------------------------------------------------------------------------------
        public void replacePlaylists(PlayList oldPlaylist, PlayList newPlaylist)
        {   
            // Swaps only when oldPlaylist is the one currently displayed; otherwise the current
            // list is left untouched.
            if (CurrentDisplayList == oldPlaylist)
                CurrentDisplayList = newPlaylist;   
        }

        //------------------------------------------------------------------------------------------------
        private ItemDisplayData currentDisplayItem = noSelectionItem;
       
        public bool setDisplayItemNEW(ItemDisplayData newItem)
        {
            bool fSelChanged = false;
            // Null maps to the placeholder item, so CurrentDisplayItem never returns null.
            if (newItem == null)
                newItem = noSelectionItem;
            if (currentDisplayItem != newItem)
            {
                fSelChanged = true;
                // The old item is unsubscribed first and the new one subscribed last, so picture
                // changes are heard only from the displayed item. Removing the handler from the
                // initial placeholder, which was never subscribed, does nothing.
                currentDisplayItem.PropertyChanged -= ehPropertyChanged;
                currentDisplayItem = newItem;
                Notify("CurrentDisplayItem");
                raiseItemDisplayContentChangedEvent();
                // Player controls are told only after listeners have seen the new item.
                GlobalPlayer.GlobalPlayerControlsDataModel.Instance.onDisplayOrPlayingItemChanged();
                currentDisplayItem.PropertyChanged += ehPropertyChanged;
            }
            // True only when the displayed item actually changed.
            return fSelChanged;
        }
        public ItemDisplayData CurrentDisplayItem
        {
            get {return currentDisplayItem; }           
        }
       
        private PropertyChangedEventHandler ehPropertyChanged;
       
        private void currentDisplayItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a new primary picture counts as a content change; other property changes are
            // ignored here.
            if (e.PropertyName == "PrimaryPicture")
            {
                raiseItemDisplayContentChangedEvent();
            }
        }

        private bool isEditMode = false;
        public bool IsEditMode
        {
            get
            {
                return isEditMode;   
            }
            set
            {
                if (isEditMode != value)
                {
                    isEditMode = value;
                    Notify("IsEditMode");

                    // Both grid minimums depend on IsEditMode, so bindings must re-read them.
                    Notify("MinHeightForMainWndGrids_MP");
                    Notify("MinHeightForMainWndGrids_TAB");
                    // The item-display-only window gets 430 in edit mode and 255 otherwise, taken
                    // from MinHeightForItemDisplayOnly.
                    GlobalPlayer.GlobalPlayerControlsDataModel.Instance.UpdateItemDisplayOnlyWindowMinHeightBecauseOfEditing(Instance.MinHeightForItemDisplayOnly);
                    if (this.actionIncreaseItemDisplayHeight != null)
                        BelsaTra.Utils.UIDispatcher.BeginInvoke(actionIncreaseItemDisplayHeight);//make sure that the incrasingh of the height is not launched inside the transition, because then the transition will fail.
                }
            }
        }

        private bool isAnyTagModified = false;
        public bool IsAnyTagModified
        {
            get
            {
                return isAnyTagModified;   
            }
            set
            {
                SetAndNotify(ref isAnyTagModified, value, "IsAnyTagModified");
            }
        }

        private double currentHeight = 0;
        public double CurrentHeight
        {
            get
            {
                return currentHeight;
            }
            set
            {
                // Raises no change notification; CanEdit compares this value with
                // MinHeightEditing.
                if (value != currentHeight)
                {
                    currentHeight = value;                    
                }
            }
        }

        const double dEditingModeTaskbarHeight = 38d + 2d;
        const double dEditingMinHeightForTheGridsInMainWnd = 195d;
        public double MinHeightEditing { get { return dEditingMinHeightForTheGridsInMainWnd; } }

        const double dReadOnlyMinHeightForTheGridsInMainWnd_MP = 50d;
        public double MinHeightForMainWndGrids_MP
        {
            get
            {
                // 50 outside edit mode and 195 inside it; the TAB variant below uses the same
                // values.
                if (!IsEditMode)
                    return dReadOnlyMinHeightForTheGridsInMainWnd_MP;
                else
                    return dEditingMinHeightForTheGridsInMainWnd;
            }
        }

        const double dReadOnlyMinHeightForTheGridsInMainWnd_TAB = 50d;
        public double MinHeightForMainWndGrids_TAB
        {
            get
            {
                if (!IsEditMode)
                    return dReadOnlyMinHeightForTheGridsInMainWnd_TAB;
                else
                    return dEditingMinHeightForTheGridsInMainWnd;
            }
        }       

        const double dEditingMinHeightForItemDisplayOnly = 345d;
        const double dReadOnlyMinHeightForItemDisplayOnly = 170d;

        public double MinHeightForItemDisplayOnly
        {
            // 85 plus 345 gives 430 while editing, and 85 plus 170 gives 255 otherwise.
            get { return 85 + (IsEditMode ? dEditingMinHeightForItemDisplayOnly : dReadOnlyMinHeightForItemDisplayOnly); }
        }
        const double dMyMinHeightForEditing = dEditingMinHeightForTheGridsInMainWnd;

        public bool CanEdit()
        {
            // The checks short-circuit, so WillIncreaseItemDisplayHeight, which queues a resize,
            // runs only when edit mode is off and the current height is below 195.
            return (IsEditMode || CurrentHeight >= MinHeightEditing || WillIncreaseItemDisplayHeight());
        }

        /// <summary>
        /// Applies only to the Miniplayer and Tab positions. If the largest height available there
        /// reaches 195 and an increase action is set, the increase is queued and true is returned.
        /// For example, a current height of 120 with 300 available queues the resize and allows
        /// editing.
        /// </summary>
        private bool WillIncreaseItemDisplayHeight()
        {
            if (MainWndStatus.Instance.ItemDisplayPosition == MainWndStatus.eItemDisplayPosition.Miniplayer || MainWndStatus.Instance.ItemDisplayPosition == MainWndStatus.eItemDisplayPosition.Tab)
            {
                double increasedHeight = MainWndStatus.Instance.MaxHeightAvailableForEmbeddedItemDisplay;
                if (increasedHeight >= MinHeightEditing && this.actionIncreaseItemDisplayHeight != null)
                {
                    BelsaTra.Utils.UIDispatcher.BeginInvoke(actionIncreaseItemDisplayHeight);
                    return true;
                }
            }
            return false;
        }

        string message_EditModeIsNotPossible = "Edit mode is not possible, please resize!";
        /// <summary>
        /// Replaces the default English text shown when edit mode cannot be entered.
        /// </summary>
        public void setMessage_CannotEnterEditMode(string value)
        {
            message_EditModeIsNotPossible = value;
        }
        public void displayMessage_CannotEnterEditMode()
        {
            //using it like this the MessageBox will be modal to the mainWindow, which is much better.:
            MessageBox.Show(Application.Current.MainWindow, message_EditModeIsNotPossible, Application.Current.MainWindow.Title);            
        }

        // Represents an event that is fired when the content that should be displayed changes. That is mostly the case when a new track or an album cover image should be displayed.      
        public event EventHandler OnItemDisplayContentChanged
        {
            // The first subscriber is stored directly; later ones are combined while holding a
            // lock on the delegate current at that moment.
            add
            {
                if (ItemDisplayContentChangedEvent != null)
                {
                    lock (ItemDisplayContentChangedEvent)
                    {
                        ItemDisplayContentChangedEvent += value;
                    }
                }
                else ItemDisplayContentChangedEvent = value;
            }

            remove
            {
                // Removing when there are no subscribers does nothing.
                if (ItemDisplayContentChangedEvent != null)
                {
                    lock (ItemDisplayContentChangedEvent)
                    {
                        ItemDisplayContentChangedEvent -= value;
                    }
                }
            }
        }
        private event EventHandler ItemDisplayContentChangedEvent;

        private void raiseItemDisplayContentChangedEvent()
        {
            // The sender is this model; nothing happens when there are no subscribers.
            if (ItemDisplayContentChangedEvent != null)
            {
                ItemDisplayContentChangedEvent(this, new EventArgs());
            }
        }

        //NEW Multiple Player API
        public bool IsNextEnabled { get; private set; }
        public bool IsPrevEnabled { get; private set; }

        public void UpdateNext_Prev(bool next, bool prev)
        {
            // CurrentDisplayList must be assigned before this is called, because the new flags are
            // forwarded to it after being stored.
            this.IsNextEnabled = next;
            this.IsPrevEnabled = prev;
            CurrentDisplayList.updateNextAndPrevButtonsStateFromServerResponse(IsNextEnabled, IsPrevEnabled);
        }

        /// <summary>
        /// Assigned from outside. When it is null, neither edit mode nor CanEdit can request a
        /// larger item display.
        /// </summary>
        public System.Action actionIncreaseItemDisplayHeight;
    }
}
