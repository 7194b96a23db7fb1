/*
 * Handles the buttons and wishlist list of the wishes tab. Each handler finds the tab logic by
 * walking up from the control that raised the event to the nearest data context of type
 * WishesTabBusinessLogicBase, then calls one operation on it, mostly on the data model's current
 * wishlist. Handlers that act on one wishlist do nothing while none is current.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVex;
using Wishlist;

namespace CytaRo.Views
{
	/// <summary>
	/// The wishes tab's view: each command calls the tab logic (WishesTabBusinessLogicBase) on the
	/// current wishlist.
	/// </summary>
	public partial class WishesView : ResourceDictionary
	{
		public WishesView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Null when no element up the visual tree carries such a data context; only the selection
		/// handler checks for that.
		/// </summary>
		private static WishesTabBusinessLogicBase wishesOf(object control)
		{
			return ViewContext.Of<WishesTabBusinessLogicBase>(control);
		}

		/// <summary>
		/// Reads the current wishlist afresh on each call, so a handler's check and its action each
		/// look it up.
		/// </summary>
		private static WishlistItem currentOf(object control)
		{
			return wishesOf(control).DataModel.CurrentWishlistItem;
		}

		private void Wishlists_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			WishesTabBusinessLogicBase wishes = wishesOf(sender);
			// Only a change that adds exactly one item counts; one that adds none or several does
			// nothing.
			WishlistItem wishlist = e.AddedItems.Count == 1 ? e.AddedItems[0] as WishlistItem : null;
			if (wishes == null || wishlist == null)
				return;
			// An entry whose isButton is true stands for the "new wishlist" action, not a list, so
			// selecting it creates and selects a new wishlist.
			if (wishlist.isButton())
				wishes.createAndSelectNewWishlist("New wishlist");
			else
				wishes.switchToWishlist(wishlist, false);
		}

		private void NewWishlist_Click(object sender, RoutedEventArgs e)
		{
			wishesOf(sender).createAndSelectNewWishlist("New wishlist");
		}

		private void RenameWishlist_Click(object sender, RoutedEventArgs e)
		{
			if (currentOf(sender) != null)
				wishesOf(sender).getNewNameAndRenameWishlist(currentOf(sender), "Rename wishlist");
		}

		private void DeleteWishlist_Click(object sender, RoutedEventArgs e)
		{
			if (currentOf(sender) != null)
				wishesOf(sender).deleteWishlistItem(currentOf(sender));
		}

		private void ImportWishlist_Click(object sender, RoutedEventArgs e)
		{
			wishesOf(sender).openWishlistFromLocalStorage();
		}

		private void ExportWishlist_Click(object sender, RoutedEventArgs e)
		{
			WishlistItem wishlist = currentOf(sender);
			if (wishlist == null)
				return;
			// A null path skips the save; the static save then writes the wishlist, found by its
			// UID, to the chosen file.
			string filePath = wishesOf(sender).openSaveWishlistAsDialog(wishlist.WishlistName);
			if (filePath != null)
				WishesTabBusinessLogicBase.saveWishlistToFile(wishlist.WishlistUID, filePath);
		}

		/// <summary>
		/// A wish is typed as artist and title (a track) or artist alone; its id is looked up when
		/// it is added.
		/// </summary>
		private void AddWish_Click(object sender, RoutedEventArgs e)
		{
			Button add = (Button)sender;
			// The artist box is the button's Tag and the title box its CommandParameter; both are
			// trimmed, so blanks count as empty.
			string artist = ((TextBox)add.Tag).Text.Trim(), title = ((TextBox)add.CommandParameter).Text.Trim();
			if (artist.Length == 0)
				return;
			// Artist "X" with an empty title gives an ArtistWish; with title "Y" a TrackWish. The
			// id starts as null.
			BaseWish wish = title.Length == 0 ? (BaseWish)new ArtistWish(null, artist) : new TrackWish(null, artist, title);
			wishesOf(sender).addWishesToTheCurrentWishlist(new[] { wish }, true);
		}

		private void RemoveWishes_Click(object sender, RoutedEventArgs e)
		{
			wishesOf(sender).deleteSelectedWishes();
		}

		private void StartFulfilling_Click(object sender, RoutedEventArgs e)
		{
			if (currentOf(sender) != null)
				wishesOf(sender).startWishlistFulfilling(currentOf(sender));
		}

		private void StopFulfilling_Click(object sender, RoutedEventArgs e)
		{
			if (currentOf(sender) != null)
				wishesOf(sender).stopWishlistFulfilling(currentOf(sender), false);
		}
	}
}
