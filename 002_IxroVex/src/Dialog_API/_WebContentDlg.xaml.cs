/*
 * Window that shows buy-now web content. The browser navigates to the content's redirect URI, and
 * the content object becomes the data context for bindings. One button closes the window; the
 * other closes it and then opens the license entry dialog.
 */
using ManagedInterfaces;
using BelsaTra.RSControls;
using System.Windows;
using System.Windows.Controls;

namespace Dialog_API
{
    /// <summary>
    /// Interaction logic for WebContentDlg.xaml
    /// </summary>
    public partial class WebContentDlg : WPFWindow
    {
        private ILicenseManager licenseManager;
        private object posData;
        internal WebContentDlg(BuyNowContent content, ILicenseManager licenseManager)
        {
            this.InitializeComponent();
            this.licenseManager = licenseManager;
            this.webBrowser.Source = content.WebPageRedirectUri;
            base.DataContext = content;
        }

        /// <summary>
        /// Must be called before the window loads to take effect, because positioning happens only
        /// in the Loaded handler.
        /// </summary>
        public void SetPositionData(object posData)
        {
            this.posData = posData;
        }

        private void WebContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (posData != null)
            {
                DialogAPI.Instance.DoProprietaryWindowPositioning(this, null, posData, false);
            }
        }
        private void btnEnterLicense_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes before the license editor opens.
            this.Close();
            licenseManager.openEditLicenseDlg(null);
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
