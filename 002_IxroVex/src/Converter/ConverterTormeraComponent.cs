/*
 * Keeps a single converter component, created on first use, that holds one ConverterBusinessLogic
 * for the converter and capture tabs. Its component interface members do nothing: initialization
 * reports success and no thread-safe operations are returned.
 */
using ManagedInterfaces;

namespace Converter
{
    /// <summary>
    /// Component of the converter, shared by the converter and capture tabs (one instance).
    /// </summary>
    public class ConverterTormeraComponent : ITormeraComponent
    {
        private static ConverterTormeraComponent instance;
        private readonly ConverterBusinessLogic businessLogic = new ConverterBusinessLogic();

        /// <summary>
        /// The first call creates the instance and every later call returns that same object.
        /// </summary>
        public static ConverterTormeraComponent Instance()
        {
            if (instance == null)
                instance = new ConverterTormeraComponent();
            return instance;
        }

        public ConverterBusinessLogic getBusinessLogic()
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
            // Reports success whatever the arguments are.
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
            // No thread-safe operations are offered, so callers get null.
            return null;
        }
    }
}
