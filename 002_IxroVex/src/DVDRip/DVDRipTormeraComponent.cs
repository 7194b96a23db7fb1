/*
 * Connects the DVD tab to the component host: it builds the data model and the logic that fills
 * it, hands both out, and lists the discs once when the host starts the business logic. The other
 * host callbacks do nothing.
 */
using ManagedInterfaces;

namespace DVDRip
{
    /// <summary>
    /// Component of the DVD tab; the discs are listed when its logic starts.
    /// </summary>
    public class DVDRipTormeraComponent : ITormeraComponent
    {
        private readonly DVDRipDataModel dataModel = new DVDRipDataModel();
        /// <summary>
        /// Built in the constructor around the same dataModel that getDataModel returns, so views
        /// bound to that model see each refresh.
        /// </summary>
        private readonly DVDRipBusinessLogic businessLogic;

        public DVDRipTormeraComponent()
        {
            businessLogic = new DVDRipBusinessLogic(dataModel);
        }

        public DVDRipDataModel getDataModel()
        {
            return dataModel;
        }

        public DVDRipBusinessLogic getBusinessLogic()
        {
            return businessLogic;
        }

        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
        }

        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            // The disc list stays empty until the host calls this; the method returns true
            // whatever the drives hold.
            businessLogic.refreshDiscs();
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        void ITormeraComponent.uninitializeComponent()
        {
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
