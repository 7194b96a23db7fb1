using System.Windows;

namespace CytaRo.Views
{
    /// <summary>
    /// The converter view: its one command opens the conversion options page.
    /// </summary>
    public partial class ConverterView : ResourceDictionary
    {
        public ConverterView()
        {
            InitializeComponent();
        }

        private void EncodingProfile_Click(object sender, RoutedEventArgs e)
        {
            TabConverterNormalView.ChangeEncodingProfileDialog();
        }
    }
}
