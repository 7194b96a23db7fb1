using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxroVex;
using IxroVex.Tabs;
using MusicTelevision;
using TVPrograms;

namespace CytaRo.Views
{
    /// <summary>
    /// The TV tab's views: TV programs and music television; each button calls the logic shown.
    /// </summary>
    public partial class TVView : ResourceDictionary
    {
        private TVProgramsBusinessLogic started;

        public TVView()
        {
            InitializeComponent();
        }

        private static TVProgramsBusinessLogic logic(object sender)
        {
            return (TVProgramsBusinessLogic)((FrameworkElement)sender).DataContext;
        }

        /// <summary>
        /// The first time the tab shows, the home page is requested.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            TVProgramsBusinessLogic programs = logic(sender);
            if (programs == null || started == programs)
                return;
            started = programs;
            programs.navigateHome();
        }

        private void Back_Click(object sender, RoutedEventArgs e) { logic(sender).navigateBack(); }
        private void Home_Click(object sender, RoutedEventArgs e) { logic(sender).navigateHome(); }
        private void Search_Click(object sender, RoutedEventArgs e) { logic(sender).search(); }
        private void Refresh_Click(object sender, RoutedEventArgs e) { logic(sender).refreshCurrentView(); }
        private void Favourite_Click(object sender, RoutedEventArgs e) { logic(sender).applyFavoriteButtonState(); }
        private void FilterType_DropDownClosed(object sender, System.EventArgs e) { logic(sender).changeFilterType(); }

        /// <summary>
        /// The request is built for the other layout; the server's answer switches the column.
        /// </summary>
        private void TwoColumns_Click(object sender, RoutedEventArgs e) { logic(sender).navigateInSameView(true); }

        /// <summary>
        /// A ticked or unticked entry of the filter column asks for the programs it selects.
        /// </summary>
        private void LeftItem_Click(object sender, RoutedEventArgs e)
        {
            ((TVProgramsBusinessLogic)((FrameworkElement)sender).Tag).navigateInSameView(false);
        }

        /// <summary>
        /// A number the box cannot read leaves the filter as it is.
        /// </summary>
        private void Minimal_Click(object sender, RoutedEventArgs e)
        {
            Button apply = (Button)sender;
            int minutes;
            if (int.TryParse(((TextBox)apply.Tag).Text, out minutes) && minutes >= 0)
                logic(sender).setMinimalDurationValues(minutes, ((CheckBox)apply.CommandParameter).IsChecked == true);
        }

        /// <summary>
        /// A label navigates to its page, a program opens its episodes.
        /// </summary>
        private void List_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            object item = ((ListBox)sender).SelectedItem;
            if (item is BroadcastLabelItem)
                ((BroadcastLabelItem)item).OnClicked();
            else if (item is TVProgramItem && !((TVProgramItem)item).IsSingleEpisode)
                ((TVProgramItem)item).OnAllEpisodesClicked();
        }

        private void PlayChannel_Click(object sender, RoutedEventArgs e)
        {
            playSelected((ListBox)((FrameworkElement)sender).Tag);
        }

        private void Channel_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            playSelected((ListBox)sender);
        }

        private static void playSelected(ListBox channels)
        {
            TelevisionChannel channel = channels.SelectedItem as TelevisionChannel;
            if (channel != null)
                ((MusicTelevisionBusinessLogic)channels.DataContext).playChannel(channel);
        }
    }
}
