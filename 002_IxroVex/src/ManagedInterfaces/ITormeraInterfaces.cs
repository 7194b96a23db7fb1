namespace ManagedInterfaces
{
	/// <summary>
	/// The kernel's services, handed to the components' business logic.
	/// </summary>
	public interface ITormeraInterfaces
	{
		ITormeraConfig getTormeraConfig();

		IFeaturesValidator getFeaturesValidator();

		ILicenseManager getLicenseManager();

		ITormeraLogin getTormeraLogin();

		/// <summary>
		/// Null while no wishes tab is there.
		/// </summary>
		Wishlist.WishlistBusinessLogicInterface getWishlistBussinessLogic();

		IAutoRipper4MusicFinder getAutoRipper4MusicFinder();

		IAutoLoadManager getAutoLoadManager();
	}
}
