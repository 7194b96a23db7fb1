using ManagedInterfaces;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// One wish of the current wishlist as the wishes tab and the wish list keep it.
	/// </summary>
	public abstract class WishItem : BindableObject
	{
		protected string artist;
		protected string title;

		protected WishItem(string wishUid)
		{
			WishUID = wishUid;
		}

		public string WishUID { get; protected set; }

		public string Artist
		{
			get { return artist; }
			set { SetAndNotify(ref artist, value); }
		}

		public string Title
		{
			get { return title; }
			set { SetAndNotify(ref title, value); }
		}

		/// <summary>
		/// The wish as the other tabs and the engines know it.
		/// </summary>
		public abstract BaseWish convert2BaseWish();

		/// <summary>
		/// True for a track shown under an artist or album wish.
		/// </summary>
		public abstract bool isChildItem();
	}
}
