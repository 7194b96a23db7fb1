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

		/// <summary>
		/// The post-processing queue (downloads of podcast episodes).
		/// </summary>
		PostProcessing.IPostProcessing getPostProcessing();

		/// <summary>
		/// Plays items of tabs that have no player list of their own (music television).
		/// </summary>
		GlobalPlayer.IGlobalPlayerCLIHelper getGlobalPlayerCLIHelper();
	}
}
