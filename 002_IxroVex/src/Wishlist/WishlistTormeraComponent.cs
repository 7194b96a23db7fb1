using IxroVex;
using ManagedInterfaces;

namespace Wishlist
{
	/// <summary>
	/// The wishes component. The wish list, the tab's data model and the fulfilling logic exist
	/// from initializeComponent, so getInterfaces can offer them; the tab logic, which talks to
	/// the server, comes with initializeBussinessLogic and is then wired to them.
	/// </summary>
	public class WishlistTormeraComponent : ITormeraComponent
	{
		const string DefaultWishlistName = "My Wishlist";

		static WishlistTormeraComponent instance;

		public static WishlistTormeraComponent Instance()
		{
			if (instance == null)
				instance = new WishlistTormeraComponent();
			return instance;
		}

		readonly WishlistBusinessLogicBase wishlistBusinessLogic = new WishlistBusinessLogicBase();
		WishesList wishesList;
		WishesTabDataModel dataModel;
		WishFulfillingBusinessLogic wishFulfillingBusinessLogic;
		WishesTabBusinessLogic wishesTabBusinessLogic;
		WishesBrowserBusinessLogic wishesBrowserBusinessLogic;

		private WishlistTormeraComponent()
		{
		}

		/// <summary>
		/// Null until initializeBussinessLogic has run.
		/// </summary>
		public WishesTabBusinessLogicBase getWishesTabBusinessLogic()
		{
			return wishesTabBusinessLogic;
		}

		public WishlistBusinessLogicInterface getWishlistBussinessLogic()
		{
			return wishlistBusinessLogic;
		}

		/// <summary>
		/// The artist browser that adds wishes; null until initializeBussinessLogic has run.
		/// </summary>
		public WishesBrowserBusinessLogic getWishesBrowserBusinessLogic()
		{
			return wishesBrowserBusinessLogic;
		}

		void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
		{
			dataModel = new WishesTabDataModel();
			wishesList = new WishesList(dataModel.WishesTree);
			wishFulfillingBusinessLogic = new WishFulfillingBusinessLogic(wishesList, dataModel);
		}

		void ITormeraComponent.getInterfaces(InterfacesCollector collector)
		{
			collector.setInterface<WishlistBusinessLogicInterface>(wishlistBusinessLogic);
			collector.setInterface<IWishFulfillingBusinessLogic>(wishFulfillingBusinessLogic);
		}

		bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
		{
			wishesTabBusinessLogic = new WishesTabBusinessLogic(tormeraInterfaces, dataModel, wishesList, wishFulfillingBusinessLogic.JobLimitsDataModel, DefaultWishlistName);
			wishFulfillingBusinessLogic.setWishesTabBusinessLogicBase(wishesTabBusinessLogic);
			wishlistBusinessLogic.setWishesEventsHandler(wishesTabBusinessLogic);
			CurrentWishingSessionNotifier.registerListener(wishesTabBusinessLogic);
			wishesBrowserBusinessLogic = new WishesBrowserBusinessLogic(tormeraInterfaces);
			return true;
		}

		void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
		{
		}

		void ITormeraComponent.uninitializeComponent()
		{
			if (wishesTabBusinessLogic != null)
			{
				CurrentWishingSessionNotifier.unRegisterListener(wishesTabBusinessLogic);
				wishesTabBusinessLogic.stopWishesTab();
			}
		}

		IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
		{
			return null;
		}
	}
}
