/*
 * Hands the components' business logic the kernel's services. The config is fixed when the object
 * is built, while every other getter asks the collector on each call rather than caching the
 * result.
 */
using ManagedInterfaces;

namespace IxroVex
{
	/// <summary>
	/// The kernel's services as the components' business logic gets them: the configuration, and
	/// whatever the kernel and the components put into the InterfacesCollector.
	/// </summary>
	public class TormeraInterfaces : ITormeraInterfaces
	{
		private readonly ITormeraConfig tormeraConfig;
		/// <summary>
		/// The same collector the kernel fills with its own services and the components' interfaces
		/// before building this object in initializeComponents.
		/// </summary>
		private readonly InterfacesCollector collector;

		public TormeraInterfaces(ITormeraConfig tormeraConfig, InterfacesCollector collector)
		{
			this.tormeraConfig = tormeraConfig;
			this.collector = collector;
		}

		public ITormeraConfig getTormeraConfig()
		{
			return tormeraConfig;
		}

		public IFeaturesValidator getFeaturesValidator()
		{
			// Whatever the collector returns is passed through unchanged, including when nothing
			// was set for that type.
			return collector.getInterface<IFeaturesValidator>();
		}

		public ILicenseManager getLicenseManager()
		{
			return collector.getInterface<ILicenseManager>();
		}

		public ITormeraLogin getTormeraLogin()
		{
			return collector.getInterface<ITormeraLogin>();
		}

		public Wishlist.WishlistBusinessLogicInterface getWishlistBussinessLogic()
		{
			return collector.getInterface<Wishlist.WishlistBusinessLogicInterface>();
		}

		public IAutoRipper4MusicFinder getAutoRipper4MusicFinder()
		{
			return collector.getInterface<IAutoRipper4MusicFinder>();
		}

		public IAutoLoadManager getAutoLoadManager()
		{
			return collector.getInterface<IAutoLoadManager>();
		}

		public PostProcessing.IPostProcessing getPostProcessing()
		{
			return collector.getInterface<PostProcessing.IPostProcessing>();
		}

		public GlobalPlayer.IGlobalPlayerCLIHelper getGlobalPlayerCLIHelper()
		{
			return collector.getInterface<GlobalPlayer.IGlobalPlayerCLIHelper>();
		}
	}
}
