namespace GlobalPlayer
{
	using SolneTor;

	public partial class PlayList
	{
		/// <summary>
		/// Display data is played as it is; any other playable item through its display data.
		/// Anything else gives null, which plays nothing.
		/// </summary>
		protected virtual ItemDisplayData convertToItemDisplayData( object item )
		{
			ItemDisplayData displayItem = item as ItemDisplayData;
			if( displayItem == null && item is PlayableItem )
			{
				displayItem = ( item as PlayableItem ).getDisplayItem();
			}
			return displayItem;
		}
	}
}
