/*
 * Confirmation window shown before switching editions. The constructor stores the reason and the
 * old and new views. When the window loads, it takes a title format and a confirm caption from the
 * buy-now resource dictionary according to the reason, then writes the two edition names into the
 * title.
 */
#pragma warning disable 1591

namespace Dialog_API
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using BelsaTra.RSControls;
    using BelsaTra.Utils;

    /// <summary>
    /// Interaction logic for ChangeViewConfirmationDlg.xaml.
    /// </summary>
    public partial class ChangeViewConfirmationDlg : WPFWindow
    {
        public ChangeViewConfirmationDlg(ChangeViewReason reason, eTormeraView oldView, eTormeraView newView)
        {
            this.InitializeComponent();

            this.oldView = oldView;
            this.newView = newView;
            this.reason = reason;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // res stays null when loading fails, so the dialog still opens, with an empty title
            // and caption, and the error is only logged.
            ResourceDictionary res = null;
            try
            {
                // Relative pack URI into the IxroVex assembly; the as cast gives null if the
                // loaded root is not a ResourceDictionary.
                res = Application.LoadComponent(new Uri("IxroVex;component/DialogAPI/Dialogs/BuyNowResources.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch (Exception ex)
            {
                Logger.Instance().DialogAPILog(LogLevels.Error, "Failed to load BuyNowResources.xaml! Error: " + ex.Message);
            }
            // Empty defaults are kept when the dictionary or a key is missing, or when the reason
            // is neither Try nor Reset.
            string title = "";
            string button = "";
            // Try selects the test-drive texts and Reset selects the stop-testing texts; the
            // confirm button caption follows the same reason.
            switch (reason)
            {
                case ChangeViewReason.Try:
                    if (res != null)
                    {
                        if (res.Contains("ChangeViewConfirmation_testDrive_lbl"))
                        {
                            title = res["ChangeViewConfirmation_testDrive_lbl"] as string;
                        }
                        if (res.Contains("ChangeViewConfirmation_testDrive_btn_confirm"))
                        {
                            button = res["ChangeViewConfirmation_testDrive_btn_confirm"] as string;
                        }
                    }
                    break;
                case ChangeViewReason.Reset:
                    if (res != null)
                    {
                        if (res.Contains("ChangeViewConfirmation_stopTesting_lbl"))
                        {
                            title = res["ChangeViewConfirmation_stopTesting_lbl"] as string;
                        }
                        if (res.Contains("ChangeViewConfirmation_stopTesting_btn_confirm"))
                        {
                            button = res["ChangeViewConfirmation_stopTesting_btn_confirm"] as string;
                        }
                    }
                    break;
            }
            // The translated title is a format string: {0} gets the old edition name, {1} the new
            // one, e.g. "Switch from {0} to {1}?" gives "Switch from TormeraOne to Tormera
            // Light?". A malformed translation makes string.Format throw here.
            this.tbChangeViewInfo.Text = string.Format(title, BuyNowConvert.ToString(oldView), BuyNowConvert.ToString(newView));
            this.ChangeViewConfirmation_btn_confirm.Content = button;
        }

        private void ChangeView_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true also closes the window and makes ShowDialog return
            // true; WPF throws here if the window was opened with Show instead of ShowDialog.
            this.DialogResult = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, so the caller
            // treats the change as declined.
            this.Close();
        }

        #region private members

        /// <summary>
        /// These are set once in the constructor and are read only by Window_Loaded, which runs
        /// after construction.
        /// </summary>
        private eTormeraView oldView;
        private eTormeraView newView;
        private ChangeViewReason reason;

        #endregion

        public enum ChangeViewReason
        {
            Try,
            Reset,
        }
    }
}
