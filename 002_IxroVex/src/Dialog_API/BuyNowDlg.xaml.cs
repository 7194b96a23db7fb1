/*
 * Shows the buy now window for a BuyNowContent object, which becomes its DataContext for bindings.
 * The constructor sets the offer background, hides empty or unwanted panels, and turns the terms
 * entries into text runs and hyperlinks. Try clicks from the product panel and the reset button
 * both go through ChangeView. ChangeView asks for confirmation in a modal dialog before telling
 * the licence manager to switch views and closing the window. Entering a licence closes this
 * window before the licence dialog opens.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

using BelsaTra.RSControls;
using ManagedInterfaces;
using BelsaTra.Utils;

namespace Dialog_API
{
	/// <summary>
	/// Interaction logic for BuyNowDlg.xaml
	/// </summary>
	public partial class BuyNowDlg : WPFWindow
	{
        private ILicenseManager licenseManager = null;
		internal BuyNowDlg(
			BuyNowContent content, 
            ILicenseManager licenseManager)
		{
			this.InitializeComponent();
            this.licenseManager = licenseManager;

            // The panel raises its try event as a bubbling routed event, so this one subscription
            // catches it from every product item.
            this.productPanel.TryButtonClicked += new RoutedEventHandler(productPanel_TryButtonClicked);

            // adjust special offer visual 
            this.DataContext = content;
            if (content.SpecialOfferImage != null)
            {
                // The offer image fills the border and is cropped at the bottom, keeping its top
                // edge aligned.
                ImageBrush ib = new ImageBrush(content.SpecialOfferImage);
                ib.Stretch = Stretch.UniformToFill;
                ib.AlignmentY = AlignmentY.Top;
                this.backgroundImageBorder.Background = ib;
            }

            // The reset button is shown only when the active view differs from the preferred one;
            // Hidden keeps its layout space.
            this.btnResetView.Visibility = DialogAPIStatics.PreferredTormeraView != DialogAPIStatics.ActiveTormeraView ? 
                Visibility.Visible : Visibility.Hidden ;

            // hide special offer if empty
            if (string.IsNullOrEmpty(content.SpecialOfferCaption) && 
                string.IsNullOrEmpty(content.SpecialOfferText))
            {
                this.specialOfferBorder.Visibility = Visibility.Collapsed;
            }

            AddAGBs(content);
            
            // hide buy now reason panel if it not called from favorites menu
            if (!DialogAPI.Instance.CanShowBuyNowContext)
            {
                this.panelReason.Visibility = Visibility.Collapsed;
            }

		}

        private void AddAGBs(BuyNowContent content)
        {
            // hide agb box if no items
            if (content.Agbs.Count > 0)
            {
                this.gridAGB.Visibility = Visibility.Visible;

                InlineCollection inlines = this.textBlockAGB.Inlines;

                foreach (BuyNowAGB agb in content.Agbs)
                {
                    if (agb.url == null)
                    {
                        inlines.Add(new Run(agb.header));

                    }
                    else
                    {
                        Hyperlink link = new Hyperlink(new Run(agb.header));
                        link.NavigateUri = agb.url;
                        inlines.Add(link);

                    }
                }

                // One RequestNavigate handler on the window receives the bubbling events of all
                // terms hyperlinks, since hyperlinks outside a navigation host do not navigate by
                // themselves. Only absolute http or https targets are opened through the shell.
                AddHandler(
                    Hyperlink.RequestNavigateEvent,
                    new System.Windows.Navigation.RequestNavigateEventHandler(
                        delegate(object sender, System.Windows.Navigation.RequestNavigateEventArgs args)
                        {
                            if (IsWebLink(args.Uri))
                            {
                                Process.Start(args.Uri.ToString());
                            }
                        })
                );
            }
        }

        private static bool IsWebLink(Uri uri)
        {
            return uri != null && uri.IsAbsoluteUri &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        #region event handler
        void productPanel_TryButtonClicked(object sender, RoutedEventArgs e)
		{
            // The panel passes the product as the event source, so OriginalSource is the
            // BuyNowProduct rather than a control.
            eTormeraView view = BuyNowConvert.ToTormeraView((e.OriginalSource as BuyNowProduct).ProductId);
            ChangeView(view, ChangeViewConfirmationDlg.ChangeViewReason.Try);
		}

		private void btnEnterLicense_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
            this.licenseManager.openEditLicenseDlg(null);
		}

		private void btnResetView_Click(object sender, RoutedEventArgs e)
		{
            ChangeView(DialogAPIStatics.PreferredTormeraView, ChangeViewConfirmationDlg.ChangeViewReason.Reset);
		}

        private void ChangeView(eTormeraView view, ChangeViewConfirmationDlg.ChangeViewReason reason)
        {
            var dlg = new ChangeViewConfirmationDlg(
                reason,
                DialogAPIStatics.ActiveTormeraView,
                view
            );
            dlg.Owner = this;
            dlg.ShowDialog();
            // DialogResult is nullable. Only an explicit true changes the view and closes this
            // dialog; any other way of closing leaves the view as it was.
            if (dlg.DialogResult != null && dlg.DialogResult.Value)
            {
                this.licenseManager.ChangeView((int)view);
                this.Close();
            }
        }

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

        public object customDialogPos = null;
        private void BuyNowDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.customDialogPos != null)
            {
                // Positioning is queued on the UI dispatcher at Render priority instead of running
                // inside Loaded, and it is skipped when no custom position was set.
                UIDispatcher.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        DialogAPI.Instance.DoProprietaryWindowPositioning(this, null, this.customDialogPos, false);
                    }));
            }
        }
        #endregion
    }
}
