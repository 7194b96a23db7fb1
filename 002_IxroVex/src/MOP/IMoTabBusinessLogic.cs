/*
 * Contract for the media-library tab's logic, extending the shared device and import/export calls
 * of IMopBusinessLogic and ICustomLivePlayer. Views register with setViewGui and
 * setGlobalPlayerPlayList under a MoView value, then report selection, checks, focus, drops, key
 * actions and context-menu choices back by that view type. Further groups cover covers, duplicate
 * handling, the visual artist browser (vab calls), radio stations, inplace tag editing and movie
 * tags. IMoConfig reads and writes column-table layout, sort state and duplicate options keyed by
 * a configuration id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using ManagedInterfaces;
using GlobalPlayer;
using NewArtistBrowser;

namespace MOP
{
    /// <summary>
    /// Interface which is implemented by the business logic of the media library.
    /// </summary>
    public interface IMoTabBusinessLogic : IMopBusinessLogic, GlobalPlayer.ICustomLivePlayer
    {
        MoTabViewModel getViewModel();
        IMoConfig getMoConfig();

        void showDevices(ShowDevices showDevices);
        void setFileViewsType(ViewDisplayType displayType);
        void setTwitterMode(bool twitterMode);

        void onButtonClicked(MoTabButtons buttonType, EActionFrom from);
        void onFilterTextTypeChanged(EFilterTextType filterTextType);
        void onFilterTextChanged();
        void onDisplayOptionsChanged();
        void onCheckItems(ECheckItemsType checkItemsType);

        // functions for handling uv items
        void setGlobalPlayerPlayList(MoView viewType, ViewDisplayType displayType, PlayList viewGui);
        PlayList getCurrentGlobalPlayerPlaylist();
        void setViewGui(MoView viewType, IMoViewGui viewGui, ViewDisplayType displayType);
        void onViewSelectedItemChanged(MoView viewType);
        void onViewItemCheckChanged(UVItemViewModel uvm);
        void onViewGotFocus(MoView viewType);

        /// <summary>
        /// Fills menuItems for targetItem in the given view and returns a bool; the picked entry
        /// arrives later through onSelectedContextMenuItem.
        /// </summary>
        bool getContextMenuItems(MoView viewType, UVItemViewModel targetItem, MenuItemListViewModel menuItems);
        void onSelectedContextMenuItem(MenuItemViewModel menuItem);

        string[] getDraggedRealFiles(MoView viewType);
        string[] getDraggedMOPFiles(MoView viewType);
        void onDropFilesOnView(MoView viewType, string[] files, UVItemViewModel targetItem, EActionFrom from);

        bool onKeyAction(KeyAction action);
        /// <summary>
        /// Compares two items by the given column and sort order and returns an int, the shape used
        /// by comparison-based sorting.
        /// </summary>
        int compareItems(UVItemViewModel itemVM1, UVItemViewModel itemVM2, MoColumn sortColumn, int vSortOrder);

        // covers
        bool getCoversData(CoversViewModel coversData);
        void setCover(string cover);

        // duplicates
        bool startManagingDuplicates(UVItemViewModel itemVM, MoDuplicatesDialogViewModel viewModel);
        /// <summary>
        /// Returns a bool for the selected items and sets canCut through an out parameter, so both
        /// are assigned on every normal return.
        /// </summary>
        bool hasSelAudioCutterDuplicate(IList selectedItems, out bool canCut);
        bool cutDuplicate(UVItemViewModel itemVM, MoDuplicatesDialogViewModel viewModel, IntPtr handleWnd);
        /// <summary>
        /// Ends a duplicates session with the same MoDuplicatesDialogViewModel passed to
        /// startManagingDuplicates and cutDuplicate, plus the applyChanges flag.
        /// </summary>
        void finishManagingDuplicates(bool applyChanges, MoDuplicatesDialogViewModel viewModel);

        // tools
        void showFileInFolder(UVItemViewModel itemVM);

        // functions for handling the visual artist browser
        void vabInitialize(MoArtistDataProvider moArtistsDataProvider, IMoVabGUI moVabGUI, ArtistErrorState artistErrorState);
        /// <summary>
        /// Collection notifications each take a first and a second collection id.
        /// </summary>
        void vabNotifyCollectionChangedOrRescanned(string firstCollId, string secondCollId);
        void vabNotifyCollectionEjected(string firstCollId, string secondCollId);
        void vabNotifyArtistChanged(string artist);
        void vabNotifyArtistNewFile(string artist, bool bOwnColl);
        void vabNotifyArtistDeletedFiles(Dictionary<string, ArtistDisplayData> dic);
        void vabOpen();
        void vabClose();
        /// <summary>
        /// Overload of the parameterless vabOpen that takes the open state as a bool.
        /// </summary>
        void vabOpen(bool open);
        void vabUpdateOpenState();
        void vabMusicTabSelectArtist(string artist);
        UVItemViewModel getVabSelectedArtistItem(string artist);

        void showStationInItemDisplay(string radioStreamID);
        void setStationAsFavorite(string radioStreamID);


        /// <summary>
        /// Registers a callback that the logic can invoke with a device icon kind and a string.
        /// </summary>
        void setGUIActionUpdateMOGroupInfo(Action<EGroupTabMoDeviceIcon, string> action);

        void endCleanDuplicatesMode();

        bool initEditableDataModel(UVItemViewModel itemVM);
        void inplaceSaveTags(UVItemViewModel itemVM, bool save);

        TagsListViewModel getMovieTags(MovieAutotaggingSearchInput searchInput);
        bool getFullMovieTags(TagsViewModel tags);
        void editMovieTags(IntPtr nativeTarget, TagsViewModel tags);
    }

    /// <summary>
    /// Get and set pairs keyed by cfgId for column-table layout strings and sort state, plus the
    /// duplicates finish action and a message flag; the sort getter returns column name and
    /// direction through out parameters.
    /// </summary>
    public interface IMoConfig
    {
        string getColumnTableCtrlColumnsConfig(string cfgId);
        void setColumnTableCtrlColumnsConfig(string cfgId, string cfg);

        void getColumnTableCtrlSortInfo(string cfgId, out string columnName, out bool ascending);
        void setColumnTableCtrlSortInfo(string cfgId, string columnName, bool ascending);

        DuplicatesAction getDuplicatesFinishAction();
        void setDuplicatesFinishAction(DuplicatesAction finishAction);

        bool getDontShowWillDeleteLastDuplicateMsg();
        void setDontShowWillDeleteLastDuplicateMsg(bool show);
    }
}
