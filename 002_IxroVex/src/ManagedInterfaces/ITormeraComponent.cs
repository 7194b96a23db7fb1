namespace ManagedInterfaces
{
	/// <summary>
	/// The contract each component gives the kernel, called in this order: initializeComponent, getInterfaces,
	/// initializeBussinessLogic, notifications, uninitializeComponent.
	/// </summary>
	public interface ITormeraComponent
	{
		void initializeComponent(ITormeraSettings tormeraSettings);

		void getInterfaces(InterfacesCollector collector);

		bool initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE);

		void onNotificationFromKernel(ETormeraNotifications notification);

		void uninitializeComponent();

		IComponentThreadSafeOperations getComponentThreadSafeOperations();
	}
}
