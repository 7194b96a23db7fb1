using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxroVex;
using ManagedConfig;
using ManagedInterfaces;

namespace Wishlist
{
	/// <summary>
	/// The view model of the wishes tab: the wishlists, the current one (its name is kept in the
	/// configuration), its wishes tree and the fulfilment flags.
	/// </summary>
	public class WishesTabDataModel : BindableObject
	{
		public WishesTabDataModel()
		{
			Wishlists = new ObservableCollection<WishlistItem>();
			WishesTree = new WishesVisualTreeDataModel();
		}

		public ObservableCollection<WishlistItem> Wishlists { get; private set; }

		public WishesVisualTreeDataModel WishesTree { get; private set; }

		private WishlistItem currentWishlistItem;
		public WishlistItem CurrentWishlistItem
		{
			get { return currentWishlistItem; }
			private set { SetAndNotify(ref currentWishlistItem, value, "CurrentWishlistItem", "CurrentWishlistName"); }
		}

		/// <summary>
		/// Empty while no wishlist is selected.
		/// </summary>
		public string CurrentWishlistName
		{
			get { return currentWishlistItem == null ? string.Empty : currentWishlistItem.WishlistName; }
		}

		private bool isAnyFulfillingInProgress;
		public bool IsAnyFulfillingInProgress
		{
			get { return isAnyFulfillingInProgress; }
			private set { SetAndNotify(ref isAnyFulfillingInProgress, value); }
		}

		private bool isWishHuntingActive;
		public bool IsWishHuntingActive
		{
			get { return isWishHuntingActive; }
			set { SetAndNotify(ref isWishHuntingActive, value); }
		}

		private bool isAutoLoadActive;
		public bool IsAutoLoadActive
		{
			get { return isAutoLoadActive; }
			set { SetAndNotify(ref isAutoLoadActive, value); }
		}

		private bool isActivateButtonEnabled = true;
		public bool IsActivateButtonEnabled
		{
			get { return isActivateButtonEnabled; }
			set { SetAndNotify(ref isActivateButtonEnabled, value); }
		}

		public void initAllWishlists(List<WishlistItem> wishlists)
		{
			Wishlists.Clear();
			foreach (WishlistItem wishlist in wishlists)
				Wishlists.Add(wishlist);
		}

		public void addWishlistItem(WishlistItem wishlist)
		{
			Wishlists.Add(wishlist);
		}

		public void removeWishlistItem(WishlistItem wishlist)
		{
			Wishlists.Remove(wishlist);
		}

		public void removeWishlistItems(List<int> listItemIds)
		{
			foreach (WishlistItem wishlist in Wishlists.Where(w => listItemIds.Contains(w.ListItemId)).ToList())
				Wishlists.Remove(wishlist);
		}

		/// <summary>
		/// Marks the wishlist as selected and remembers its name; null selects none.
		/// </summary>
		public void setCurrentWishlist(WishlistItem wishlist)
		{
			if (currentWishlistItem != null)
				currentWishlistItem.IsWishlistItemSelected = false;
			CurrentWishlistItem = wishlist;
			if (wishlist != null)
			{
				wishlist.IsWishlistItemSelected = true;
				CMusicFinderConfig.Instance.WishGroup = wishlist.WishlistName;
			}
		}

		public List<WishlistItem> getAllWishlists()
		{
			return Wishlists.ToList();
		}

		public WishlistItem getWishlistByName(string name)
		{
			return Wishlists.FirstOrDefault(w => w.WishlistName == name);
		}

		/// <summary>
		/// The next wishlist, the first after the last one; the current one when it is the only
		/// one, null when there is none.
		/// </summary>
		public WishlistItem getWishlistAfterTheCurrentWishlist()
		{
			if (Wishlists.Count == 0)
				return null;
			return Wishlists[(Wishlists.IndexOf(currentWishlistItem) + 1) % Wishlists.Count];
		}

		/// <summary>
		/// The wishlist last selected, or the first one.
		/// </summary>
		public WishlistItem getCurrentWishlistFromRegistry()
		{
			return getWishlistByName(CMusicFinderConfig.Instance.WishGroup) ?? Wishlists.FirstOrDefault();
		}

		/// <summary>
		/// The name itself when free, otherwise the name with the first free number, e.g.
		/// "Rock (2)".
		/// </summary>
		public string getNextAvailableWishlistName(string name)
		{
			string nextName = name;
			for (int i = 2; getWishlistByName(nextName) != null; i++)
				nextName = string.Format("{0} ({1})", name, i);
			return nextName;
		}

		public List<WishItem> getSelectedWishes()
		{
			return WishesTree.Items.Where(item => item.IsSelected).Cast<WishItem>().ToList();
		}

		/// <summary>
		/// Applies the server's new data to the wishlist with the same server id.
		/// </summary>
		public void updateWishlistData(jData.wishlist.Wishlist serverData, string clientUid)
		{
			WishlistItem wishlist = Wishlists.FirstOrDefault(w => w.ListItemId == serverData.itemID);
			if (wishlist != null)
				wishlist.updateWishlistItem(serverData, clientUid);
		}

		public void updateFulfillingStatus()
		{
			IsAnyFulfillingInProgress = Wishlists.Any(w => w.IsFulfilling);
		}

		/// <summary>
		/// The local fulfilment runs while the radio hunt or the web load does.
		/// </summary>
		public bool isFulfillingInProgress_OLD_IMPLEMENTATION()
		{
			return IsWishHuntingActive || IsAutoLoadActive;
		}
	}
}
