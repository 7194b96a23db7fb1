namespace ManagedInterfaces
{
	/// <summary>
	/// Where the components register the interfaces they offer while the kernel calls getInterfaces.
	/// </summary>
	public class InterfacesCollector
	{
		/// <summary>
		/// The wishes component's logic for the other tabs' "put on wishlist".
		/// </summary>
		public Wishlist.WishlistBusinessLogicInterface WishlistBussinessLogic { get; set; }

		/// <summary>
		/// What the radio and web engines report the fulfilment of the current wishlist to.
		/// </summary>
		public Wishlist.IWishFulfillingBusinessLogic WishFulfillingBusinessLogic { get; set; }
	}
}
