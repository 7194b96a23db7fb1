using System.Collections.Generic;
using Wishlist;

namespace ManagedInterfaces
{
	/// <summary>
	/// Loads the wishes from music web sites.
	/// </summary>
	public interface IAutoLoadManager
	{
		/// <summary>
		/// Null when the load started, otherwise why it did not (an empty text shows nothing).
		/// </summary>
		string startAutoload(IEnumerable<BaseWish> wishes, int sessionId);

		void stopAutoLoad();
	}
}
