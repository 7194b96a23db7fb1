using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using IxroVex;

namespace CytaRo
{
    /// <summary>
    /// Lists the wishlists that finished fulfilling, and why; one window gathers them until the user
    /// closes it.
    /// </summary>
    public class FulfilledWishlistsDialog : Window
    {
        private static FulfilledWishlistsDialog openDialog;
        private readonly ObservableCollection<string> wishlists = new ObservableCollection<string>();

        private FulfilledWishlistsDialog()
        {
            Title = "Wishlists";
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ShowInTaskbar = false;
            Owner = Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible ? Application.Current.MainWindow : null;
            StackPanel panel = new StackPanel() { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock() { Text = "These wishlists have ended:", Margin = new Thickness(0, 0, 0, 6) });
            panel.Children.Add(new ListBox() { ItemsSource = wishlists, MaxHeight = 240 });
            Button close = new Button() { Content = "OK", MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            close.Click += (s, e) => Close();
            panel.Children.Add(close);
            Content = panel;
            Closed += (s, e) => openDialog = null;
        }

        public static void OnNewFulfilledWishlist(string wishlistName, WishlistFulfillmentReason reason)
        {
            if (openDialog == null)
            {
                openDialog = new FulfilledWishlistsDialog();
                openDialog.Show();
            }
            openDialog.wishlists.Add(wishlistName + ": " + describe(reason));
        }

        private static string describe(WishlistFulfillmentReason reason)
        {
            switch (reason)
            {
                case WishlistFulfillmentReason.Fulfilled: return "all wishes fulfilled";
                case WishlistFulfillmentReason.ReachedLimit: return "the job limit was reached";
                case WishlistFulfillmentReason.Exhausted: return "nothing more was found";
                default: return "stopped";
            }
        }
    }
}
