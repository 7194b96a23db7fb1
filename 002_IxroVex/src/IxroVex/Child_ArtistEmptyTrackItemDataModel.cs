namespace IxroVex
{
	/// <summary>
	/// Empty tracks are needed by the artist item to communicate their number of unrated tracks
	/// </summary>
	public class Child_ArtistEmptyTrackItemDataModel : WishItemDataModel
	{
		/// <summary>
		/// Placeholder child with no real wish uid.
		/// </summary>
		public Child_ArtistEmptyTrackItemDataModel(WishesVisualTreeDataModel guiTree)
			: base(WishItemType.EmptyArtistDummyTrack, "UNDEFINED_WISH_UID", -1, guiTree)
		{
		}
	}
}
