/*
 * Routes the podcast tab's events to the PodcastBusinessLogic bound as each sender's DataContext.
 * On the first Loaded for a given logic, the view links a new PlayList with it, loads the episodes
 * and shows the home page. The buttons then forward straight to the logic. A list selection is
 * handed to the logic before the menu command states are recomputed, so the commands act on what
 * is now selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GlobalPlayer;
using IxroVex;
using Podcast;

namespace CytaRo.Views
{
    /// <summary>
    /// The podcast tab's view: each button calls the podcast logic the tab shows.
    /// </summary>
    public partial class PodcastView : ResourceDictionary
    {
        public PodcastView()
        {
            InitializeComponent();
        }

        private static PodcastBusinessLogic logic(object sender)
        {
            // A DataContext of another type throws InvalidCastException here. A null DataContext
            // returns null, which only View_Loaded checks for.
            return (PodcastBusinessLogic)((FrameworkElement)sender).DataContext;
        }

        /// <summary>
        /// The first time the tab shows, the logic gets its playlist (the list's answers set its
        /// auto play), loads the recorded episodes and the home page.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            PodcastBusinessLogic podcasts = logic(sender);
            // Loaded can fire again each time the tab is shown. Comparing against the remembered
            // logic skips a second setup, while a different DataContext still gets its own.
            if (podcasts == null || started == podcasts)
                return;
            started = podcasts;
            PlayList playlist = new PlayList();
            // The links go both ways, playlist to logic and logic to playlist, and both are made
            // before initializePodcasts runs.
            playlist.setLivingItemSetter(podcasts);
            podcasts.setPlaylist(playlist);
            podcasts.initializePodcasts();
            podcasts.NavigateHome();
        }

        /// <summary>
        /// Holds the last logic this view set up. It is compared by reference.
        /// </summary>
        private PodcastBusinessLogic started;

        private void Back_Click(object sender, RoutedEventArgs e) { logic(sender).NavigateBack(); }
        private void Home_Click(object sender, RoutedEventArgs e) { logic(sender).NavigateHome(); }
        private void Search_Click(object sender, RoutedEventArgs e) { logic(sender).search(); }
        private void Refresh_Click(object sender, RoutedEventArgs e) { logic(sender).refreshCurrentView(); }
        private void DetailSubscribe_Click(object sender, RoutedEventArgs e) { logic(sender).toggleSubscribeDetailView(); }
        private void Subscribe_Click(object sender, RoutedEventArgs e) { logic(sender).subscribeSelectedItems(); }
        private void Unsubscribe_Click(object sender, RoutedEventArgs e) { logic(sender).unSubscribeSelectedItems(true); }
        private void Favourite_Click(object sender, RoutedEventArgs e) { logic(sender).setSelectedItemsFavorState(true); }
        private void Unfavourite_Click(object sender, RoutedEventArgs e) { logic(sender).setSelectedItemsFavorState(false); }
        private void Record_Click(object sender, RoutedEventArgs e) { logic(sender).recordSelectedItems(false); }
        private void RecordAudio_Click(object sender, RoutedEventArgs e) { logic(sender).recordSelectedItems(true); }
        private void Stop_Click(object sender, RoutedEventArgs e) { logic(sender).stopSelectedItems(); }

        private void DetailFavourite_Click(object sender, RoutedEventArgs e)
        {
            // With no podcast in the detail view, the click does nothing.
            if (logic(sender).DataModel.PodcastDetailView_Podcast != null)
                logic(sender).switchDetailViewFavoriteState();
        }

        private void Breadcrumb_Click(object sender, RoutedEventArgs e)
        {
            ((BreadcrumbItem)((FrameworkElement)sender).DataContext).OnClicked();
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PodcastBusinessLogic podcasts = logic(sender);
            // The selection is stored first because updateMenuCommandsState4SelectedPodcastItems
            // then reads it.
            podcasts.setSelectedItems(((ListBox)sender).SelectedItems);
            podcasts.updateMenuCommandsState4SelectedPodcastItems();
        }

        /// <summary>
        /// A label navigates to its page, a podcast opens its episodes.
        /// </summary>
        private void List_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            object item = ((ListBox)sender).SelectedItem;
            // Any other item, or no selection at all (null), is ignored.
            if (item is BroadcastLabelItem)
                ((BroadcastLabelItem)item).OnClicked();
            else if (item is PodcastItem)
                ((PodcastItem)item).OnAllEpisodesClicked();
        }
    }
}
