using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
        /// The files selected in the files view go to the mini player's playlist.
        /// </summary>
        private void AddToPlaylist_Click(object sender, RoutedEventArgs e)
        {
            MoTabBusinessLogic organizer = logic<MoTabBusinessLogic>(sender);
            organizer.onViewGotFocus(MoView.AllFiles);
            organizer.onButtonClicked(MoTabButtons.AppendToMPPlaylist, EActionFrom.FromMo);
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

        private void Track_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentPlaylistDataModel playlist = shown(sender);
            playlist.SelectedItems = ((ListBox)sender).SelectedItems.OfType<MiniPlayerItem>().ToList();
            logic<MiniPlayerBusinessLogic>(sender).onSelectionChangedInPlaylist(playlist);
        }

        #endregion
    }
}
