/*
 * Lays out the products of the buy now content and turns clicks on their buttons and links into
 * actions. Item buttons share one click handler that dispatches by the button's Tag. Buy opens the
 * product's shop url, info opens a popup, and try raises a bubbling routed event that the hosting
 * BuyNowDlg handles. On load, the sub product area is enlarged when the content has sub products,
 * and it folds in and out through named storyboard resources. The edition flags of the main window
 * status decide which shop link and fallback website appear.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Dialog_API
{
    /// <summary>
    /// Interaction logic for BuyNowProductPanel.xaml
    /// </summary>
    public partial class BuyNowProductPanel : UserControl
    {
        public BuyNowProductPanel()
        {
            InitializeComponent();

            // When IsVelmeDexVersion is set, tormeraLink is hidden and IsVelmeDexRemix chooses
            // which of the two partner links is visible. Otherwise both partner links are hidden.
            if (IxroVex.MainWndStatus.Instance.IsVelmeDexVersion)
            {
                tormeraLink.Visibility = Visibility.Collapsed;
                tormeraLink_VelmeDexPartner.Visibility = IxroVex.MainWndStatus.Instance.IsVelmeDexRemix ? Visibility.Collapsed : Visibility.Visible;
                tormeraLink_VelmeDexPartner_Remix.Visibility = IxroVex.MainWndStatus.Instance.IsVelmeDexRemix ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                tormeraLink_VelmeDexPartner.Visibility = Visibility.Collapsed;
                tormeraLink_VelmeDexPartner_Remix.Visibility = Visibility.Collapsed;
            }
        }

        private void ProductPanel_Loaded(object sender, RoutedEventArgs e)
        {
            BuyNowContent content = this.DataContext as BuyNowContent;

            // These fixed heights apply only to the layout with sub products; otherwise the
            // heights are left unchanged.
            if (content != null && content.HasSubProducts)
            {
                this.subProductItemsGrid.Height = 80;
                this.mainProductItems.Height = 244;
            }
        }

        #region Handle Events

        /// <summary>
        /// Tracks the fold state so repeated clicks do not restart the same storyboard.
        /// </summary>
        bool cheaperEditionsFoldedOut = false;

        private void OnFoldOutCheaperEditions(object sender, MouseButtonEventArgs e)
        {
            if (!cheaperEditionsFoldedOut)
            {
                RunStoryboard("storyboardFoldOutSubProducts");
                cheaperEditionsFoldedOut = true;
            }
        }

        private void OnFoldInCheaperEditions(object sender, MouseButtonEventArgs e)
        {
            if (cheaperEditionsFoldedOut)
            {
                RunStoryboard("storyboardFoldInSubProducts");
                cheaperEditionsFoldedOut = false;
            }
        }

        private void RunStoryboard(string id)
        {
            Storyboard storyboard = (Storyboard)this.FindResource(id);
            // Compose hands off from any running animation instead of replacing it, so folding in
            // midway continues from the current values.
            storyboard.Begin(this, HandoffBehavior.Compose);
        }
        #endregion

        // raised when a product button of main/sub product is clicked 
        // used to find the corresponding productId
        private void productItemButton_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves every item button: the button's Tag picks the action and its
            // CommandParameter carries the product. Tags other than the three constants do
            // nothing.
            Button b = e.OriginalSource as Button;
            if (b != null)
            {

                BuyNowProduct p = b.CommandParameter as BuyNowProduct;
                string tag = b.Tag as string;
                switch (tag)
                {
                    case PRODUCT_CMD_BUY:
                        this.buyButton_Click(p);
                        return;

                    case PRODUCT_CMD_TRY:
                        this.tryButton_Click(p);
                        return;

                    case PRODUCT_CMD_INFO:
                        this.infoButton_Click(b, p);
                        return;
                }
            }
            else
            {
                // when hyperlink is clicked, open url in a new (or the default) browser
                Hyperlink l = e.OriginalSource as Hyperlink;
                if (l != null)
                {
                    BuyNowProduct p = l.CommandParameter as BuyNowProduct;
                    try
                    {
                        Uri linkUri;
                        // Only absolute http or https links are opened, and any exception,
                        // including one from Process.Start, is swallowed.
                        if (Uri.TryCreate(p.FurtherInfoLinkUrl, UriKind.Absolute, out linkUri) &&
                            (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(p.FurtherInfoLinkUrl);
                        }
                    }
                    catch (Exception)
                    {
                    
                    }
                }
            }
        }

        const string PRODUCT_CMD_BUY = "BUY";
        const string PRODUCT_CMD_TRY = "TRY";
        const string PRODUCT_CMD_INFO = "INFO";

        // do not use to bind event, because the Click event is defined 
        // at least for two controls placed in parent panel
        // e.g. InfoButton and BuyButton for Original and SubProductButtons

        private void buyButton_Click(BuyNowProduct product)
        {
            BelsaTra.Utils.BrowserHelper.OpenUrl(product.ShopUrl);
        }

        /// <summary>
        /// Registered as bubbling so it travels up to the hosting dialog, which subscribes through
        /// TryButtonClicked.
        /// </summary>
        public static readonly RoutedEvent TryButtonClickEvent = EventManager.RegisterRoutedEvent(
            "BuyNowProductPanel_TryButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(BuyNowProductPanel));

        public event RoutedEventHandler TryButtonClicked
        {
            add { AddHandler(TryButtonClickEvent, value); }
            remove { RemoveHandler(TryButtonClickEvent, value); }
        }

        private void tryButton_Click(BuyNowProduct product)
        {
            // The product is passed as the event source, and the dialog reads it back from
            // OriginalSource.
            this.RaiseEvent(new RoutedEventArgs(TryButtonClickEvent, product));
        }

        private void infoButton_Click(Button clickedButton, BuyNowProduct product)
        {
            // A new popup is created on each click, anchored at the clicked button and bound to
            // the product.
            InfoPopup popup = new InfoPopup();
            popup.PlacementTarget = clickedButton;
            popup.DataContext = product;
            popup.IsOpen = true;
        }

        private void OpenFallbackWebsite_Click(object sender, RoutedEventArgs e)
        {
            if (IxroVex.MainWndStatus.Instance.IsVelmeDexVersion)
            {
                BelsaTra.Utils.BrowserHelper.OpenUrl("http://www.partner-shop.example/purchase");
            }
            else
            {
                BelsaTra.Utils.BrowserHelper.OpenUrl("http://www.vendor.example");
            }
           
        }
    }

}
