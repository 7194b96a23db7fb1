using System.Windows;
using DVDRip;

namespace CytaRo.Views
{
    /// <summary>
    /// The DVD view: its one command lists the discs in the drives again.
    /// </summary>
    public partial class DvdView : ResourceDictionary
    {
        public DvdView()
        {
            InitializeComponent();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            ((DVDRipBusinessLogic)((FrameworkElement)sender).DataContext).refreshDiscs();
        }
    }
}
