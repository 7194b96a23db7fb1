namespace GlobalPlayer
{
	using System;
	using System.Collections.Generic;
	using SolneTor;

	/// <summary>
	/// A playlist over a tab's list of items: it keeps the selected item, and next and previous
	/// move along the list (or to a random other item when shuffle is on) and play there.
	/// </summary>
	public class ItemsPlayList : PlayList
	{
		private static readonly Random random = new Random();
		private ItemDisplayData selectedItem;

		public ItemsPlayList( IList<ItemDisplayData> items, ICustomLivePlayer customLivePlayer )
		{
			Items = items;
			this.customLivePlayer = customLivePlayer;
			HasAutoPlayNextFeature = true;
			CanShuffle = true;
		}

		public IList<ItemDisplayData> Items { get; private set; }

		public ItemDisplayData SelectedItem
		{
			get { return selectedItem; }
			set { SetAndNotify( ref selectedItem, value, "SelectedItem" ); }
		}

		protected override ItemDisplayData getSelectedObject()
		{
			return selectedItem;
		}

		public override bool isEmpty()
		{
			return Items.Count == 0;
		}

		public override void selectCurrentDisplayItem( PlayableItem item )
		{
			int index = indexOf( item );
			if( index >= 0 )
			{
				SelectedItem = Items[index];
			}
		}

		public override ItemDisplayData selectNextItem( PlayableItem currentItem, bool playableOnly )
		{
			return select( find( currentItem, 1, playableOnly ) );
		}

		public override ItemDisplayData selectPreviousItem( PlayableItem currentItem, bool playableOnly )
		{
			return select( find( currentItem, -1, playableOnly ) );
		}

		protected override ItemDisplayData startPlayNext( PlayableItem currentItem, bool popUpVideoWindow )
		{
			ItemDisplayData next = selectNextItem( currentItem, true );
			if( next != null )
			{
				playDisplayItem( next, popUpVideoWindow, true );
			}
			return next;
		}

		protected override ItemDisplayData startPlayPrev( PlayableItem currentItem )
		{
			ItemDisplayData previous = selectPreviousItem( currentItem, true );
			if( previous != null )
			{
				playDisplayItem( previous, true, false );
			}
			return previous;
		}

		/// <summary>
		/// Next and previous are offered when there is a playable item that way from the selection.
		/// </summary>
		public override void updateNextAndPrevButtonsState()
		{
			CanPlayNext = find( selectedItem, 1, true ) != null;
			CanPlayPrevious = find( selectedItem, -1, true ) != null;
		}

		private ItemDisplayData select( ItemDisplayData item )
		{
			if( item != null )
			{
				SelectedItem = item;
			}
			return item;
		}

		private int indexOf( PlayableItem item )
		{
			for( int i = 0; i < Items.Count; i++ )
			{
				if( Items[i] == item || ( item != null && Items[i].getPlayableItem() == item ) )
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The nearest item in the direction (from the first or last one when the current item is
		/// not in the list), null at the end of the list; with shuffle a random other item.
		/// </summary>
		private ItemDisplayData find( PlayableItem currentItem, int direction, bool playableOnly )
		{
			int current = indexOf( currentItem );
			bool shuffle = GlobalPlayerControlsDataModel.Instance.UseShuffle();
			List<ItemDisplayData> candidates = new List<ItemDisplayData>();
			for( int step = 1; step <= Items.Count; step++ )
			{
				int i = current >= 0 ? current + direction * step : ( direction > 0 ? step - 1 : Items.Count - step );
				if( !shuffle && ( i < 0 || i >= Items.Count ) )
				{
					break;
				}
				i = ( i % Items.Count + Items.Count ) % Items.Count;
				if( i != current && ( !playableOnly || Items[i].getPlayableItem() != null ) )
				{
					if( !shuffle )
					{
						return Items[i];
					}
					candidates.Add( Items[i] );
				}
			}
			return candidates.Count == 0 ? null : candidates[random.Next( candidates.Count )];
		}
	}
}
