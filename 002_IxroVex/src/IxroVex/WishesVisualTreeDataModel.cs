using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ManagedInterfaces;

namespace IxroVex
{
	/// <summary>
	/// The wishes tree of the wishes tab: the wishes in list order, and the flat list the view
	/// shows, where the children of an expanded wish follow it.
	/// </summary>
	public class WishesVisualTreeDataModel : BindableObject
	{
		public WishesVisualTreeDataModel()
		{
			Items = new ObservableCollection<WishItemDataModel>();
			VisibleItems = new ObservableCollection<WishItemDataModel>();
		}

		public ObservableCollection<WishItemDataModel> Items { get; private set; }

		public ObservableCollection<WishItemDataModel> VisibleItems { get; private set; }

		public void UpdateVisibleItems()
		{
			VisibleItems.Clear();
			foreach (WishItemDataModel item in Items)
			{
				VisibleItems.Add(item);
				if (item.IsExpanded)
				{
					foreach (WishItemDataModel child in item.Tracks)
						VisibleItems.Add(child);
				}
			}
		}

		/// <summary>
		/// The items go, in their order, after the wish with the given server id; without one, or
		/// when it is not found, at the end.
		/// </summary>
		public void addItemsSorted(IEnumerable<WishItem> wishItems, int? predecessorId)
		{
			int index = Items.Count;
			if (predecessorId.HasValue)
			{
				WishItemDataModel predecessor = Items.FirstOrDefault(item => item.ItemId == predecessorId.Value);
				if (predecessor != null)
					index = Items.IndexOf(predecessor) + 1;
			}
			foreach (WishItemDataModel item in wishItems.OfType<WishItemDataModel>())
				Items.Insert(index++, item);
			UpdateVisibleItems();
		}

		public void removeWishItems(List<WishItem> wishItems)
		{
			foreach (WishItemDataModel item in wishItems.OfType<WishItemDataModel>())
				Items.Remove(item);
			UpdateVisibleItems();
		}

		public bool isAtLeastOneArtistWish()
		{
			return Items.Any(item => item.ItemType == WishItemType.Artist);
		}
	}
}
