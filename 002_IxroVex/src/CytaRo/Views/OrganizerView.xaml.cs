using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MOP;
using MOPComponent;

namespace CytaRo.Views
{
    /// <summary>
    /// The organizer views: the panel inside each template shows the view model the logic hands
    /// out; each control carries the logic in its Tag and calls it.
    /// </summary>
    public partial class OrganizerView : ResourceDictionary
    {
        private Point dragStart;

        public OrganizerView()
        {
            InitializeComponent();
        }

        private static T logic<T>(object sender)
        {
            return (T)((FrameworkElement)sender).Tag;
        }

        private void MoTab_Loaded(object sender, RoutedEventArgs e)
        {
            Border root = (Border)sender;
            ((FrameworkElement)root.Child).DataContext = ((MoTabBusinessLogic)root.DataContext).getViewModel();
        }

        private void MiniPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            Border root = (Border)sender;
            ((FrameworkElement)root.Child).DataContext = ((MiniPlayerBusinessLogic)root.DataContext).getDataModel();
        }

        #region Collection

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            MoTabViewModel viewModel = box.DataContext as MoTabViewModel;
            if (viewModel == null || viewModel.Filters.FilterText == box.Text)
                return;
            viewModel.Filters.FilterText = box.Text;
            logic<MoTabBusinessLogic>(sender).onFilterTextChanged();
        }

        private void FilterType_DropDownClosed(object sender, System.EventArgs e)
        {
            object filterType = ((ComboBox)sender).SelectedItem;
            if (filterType is EFilterTextType)
                logic<MoTabBusinessLogic>(sender).onFilterTextTypeChanged((EFilterTextType)filterType);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            logic<MoTabBusinessLogic>(sender).refresh();
        }

        /// <summary>
        /// The organizer's button acts on the files selected in the view.
        /// </summary>
        private static void click(object sender, MoView view, MoTabButtons button)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onViewGotFocus(view);
            organizer.onButtonClicked(button, EActionFrom.FromMo);
        }

        /// <summary>
        /// The files selected in the files view go to the mini player's playlist.
        /// </summary>
        private void AddToPlaylist_Click(object sender, RoutedEventArgs e)
        {
            click(sender, MoView.AllFiles, MoTabButtons.AppendToMPPlaylist);
        }

        /// <summary>
        /// The duplicates of the selected file (or else of the first file that has some).
        /// </summary>
        private void Duplicates_Click(object sender, RoutedEventArgs e)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            MoTabViewModel viewModel = organizer.getViewModel();
            MoDuplicatesDialog.manageDuplicates(organizer, viewModel.AllFilesViewData.SelectedItems.OfType<UVItemViewModel>().FirstOrDefault()
                                                           ?? viewModel.DuplicateFilesViewData.Items.FirstOrDefault());
        }

        private void Cover_Click(object sender, RoutedEventArgs e)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onViewGotFocus(MoView.AllFiles);
            MoCoversDialog.chooseCover(organizer);
        }

        /// <summary>
        /// The list of devices is read each time it opens.
        /// </summary>
        private void Devices_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox devices = (ComboBox)sender;
            DeviceConfigDataModel model = new DeviceConfigDataModel();
            logic<MoTabBusinessLogic>(sender).updateDeviceConfigData(model);
            devices.ItemsSource = model.ConfiguredDevices;
            devices.SelectedItem = model.CurrentDevice;
        }

        private void Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DeviceConfigItem device = ((ComboBox)sender).SelectedItem as DeviceConfigItem;
            if (device != null)
                useDevice(sender, device);
        }

        /// <summary>
        /// The device's files are read again when they are shown.
        /// </summary>
        private static void useDevice(object sender, DeviceConfigItem device)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onDeviceSelected(false, device);
            organizer.refresh();
        }

        private void DeviceFolder_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    useDevice(sender, new DeviceConfigItem() { Name = folder.SelectedPath });
            }
        }

        private void ShowDevice_Changed(object sender, RoutedEventArgs e)
        {
            logic<MoTabBusinessLogic>(sender).showDevices(((CheckBox)sender).IsChecked == true ? ShowDevices.BothDevices : ShowDevices.FirstDeviceOnly);
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            click(sender, MoView.AllFiles, MoTabButtons.Export);
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            click(sender, MoView.ForeignFiles, MoTabButtons.Import);
        }

        private void CancelCopy_Click(object sender, RoutedEventArgs e)
        {
            logic<MoTabBusinessLogic>(sender).cancelImportExport();
        }

        private void CopyDetails_Click(object sender, RoutedEventArgs e)
        {
            logic<MoTabBusinessLogic>(sender).showImportExportDetails();
        }

        /// <summary>
        /// The selected files can be dragged out (onto a playlist, the export button or a folder).
        /// </summary>
        private void Files_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(null);
        }

        private void Files_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Vector moved = dragStart - e.GetPosition(null);
            if (e.LeftButton != MouseButtonState.Pressed || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
                return;
            string[] files = logic<MoTabBusinessLogic>(sender).getDraggedRealFiles(MoView.AllFiles);
            if (files.Length > 0)
                DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(DataFormats.FileDrop, files), DragDropEffects.Copy);
        }

        /// <summary>
        /// The menu holds what the organizer offers for the selected file.
        /// </summary>
        private void Files_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListBox list = (ListBox)sender;
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            MenuItemListViewModel menuItems = new MenuItemListViewModel();
            list.ContextMenu.Items.Clear();
            organizer.onViewGotFocus(MoView.AllFiles);
            if (!organizer.getContextMenuItems(MoView.AllFiles, list.SelectedItem as UVItemViewModel, menuItems))
            {
                e.Handled = true;
                return;
            }
            foreach (MenuItemViewModel item in menuItems)
            {
                MenuItem entry = new MenuItem() { Header = item.Text, IsEnabled = item.IsEnabled };
                entry.Click += (s, a) => organizer.onSelectedContextMenuItem(item);
                list.ContextMenu.Items.Add(entry);
            }
        }

        /// <summary>
        /// The files selected in the files view play one after another.
        /// </summary>
        private void PlayFiles_Click(object sender, RoutedEventArgs e)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onViewGotFocus(MoView.AllFiles);
            organizer.PlayItem(organizer.getViewModel().AllFilesViewData.SelectedItems.OfType<UVItemViewModel>().FirstOrDefault());
        }

        /// <summary>
        /// The view's selection is handed to its view model; a genre, artist or album filters the files.
        /// </summary>
        private void View_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox list = (ListBox)sender;
            UVListViewModel view = list.DataContext as UVListViewModel;
            if (view == null)
                return;
            view.SelectedItems = list.SelectedItems.Cast<object>().ToList();
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onViewGotFocus(view.ViewType);
            organizer.onViewSelectedItemChanged(view.ViewType);
        }

        #endregion

        #region Playlists

        private static CurrentPlaylistDataModel shown(object sender)
        {
            return logic<MiniPlayerBusinessLogic>(sender).getDataModel().MiniplayerPlaylist;
        }

        private void NewPlaylist_Click(object sender, RoutedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).onButtonClicked(shown(sender), MiniPlayerButtons.NewPlaylist);
        }

        private void DeletePlaylist_Click(object sender, RoutedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).onButtonClicked(shown(sender), MiniPlayerButtons.DeletePlaylist);
        }

        private void RemoveFromPlaylist_Click(object sender, RoutedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).onButtonClicked(shown(sender), MiniPlayerButtons.RemoveFromPlaylist);
        }

        private void PlayTracks_Click(object sender, RoutedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).PlayItem(shown(sender).SelectedItems.FirstOrDefault());
        }

        private void PlaylistFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).setMPFilter(((TextBox)sender).Text);
        }

        private void Playlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            logic<MiniPlayerBusinessLogic>(sender).onSelectedPlaylistChangedInMiniplay(((ListBox)sender).SelectedItem as PlaylistItem);
        }

        /// <summary>
        /// The files dropped and the index of the item they were dropped on (-1 below the items).
        /// </summary>
        private static string[] dropped(object sender, DragEventArgs e, out int targetIdx)
        {
            ListBox list = sender as ListBox;
            DependencyObject source = e.OriginalSource as DependencyObject;
            ListBoxItem target = list != null && source != null ? ItemsControl.ContainerFromElement(list, source) as ListBoxItem : null;
            targetIdx = target == null ? -1 : list.ItemContainerGenerator.IndexFromContainer(target);
            return e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0];
        }

        private void Tracks_Drop(object sender, DragEventArgs e)
        {
            int targetIdx;
            string[] files = dropped(sender, e, out targetIdx);
            if (files.Length > 0)
                logic<MiniPlayerBusinessLogic>(sender).onFilesDropOnPlaylist(shown(sender), files, targetIdx);
        }

        private void Playlists_Drop(object sender, DragEventArgs e)
        {
            int targetIdx;
            string[] files = dropped(sender, e, out targetIdx);
            MiniPlayerBusinessLogic player = logic<MiniPlayerBusinessLogic>(sender);
            if (files.Length > 0)
                player.onFilesDropOnPlaylist(player.getDataModel().Playlists, files, targetIdx);
        }

        /// <summary>
        /// The selected tracks, or the files dropped on the button, go to the second device.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            MiniPlayerBusinessLogic player = logic<MiniPlayerBusinessLogic>(sender);
            player.onFilesDropOnExportButton(player.copySelectedMOPFilesFromPlaylist(shown(sender)));
        }

        private void ExportButton_Drop(object sender, DragEventArgs e)
        {
            int targetIdx;
            string[] files = dropped(sender, e, out targetIdx);
            if (files.Length > 0)
                logic<MiniPlayerBusinessLogic>(sender).onFilesDropOnExportButton(files);
        }

        private void Track_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentPlaylistDataModel playlist = shown(sender);
            playlist.SelectedItems = ((ListBox)sender).SelectedItems.OfType<MiniPlayerItem>().ToList();
            logic<MiniPlayerBusinessLogic>(sender).onSelectionChangedInPlaylist(playlist);
        }

        #endregion
    }
}
