/*
 * Single, lazily created component that connects the radio recorder to the host. getInterfaces
 * hands the host this object as IAutoRipper4MusicFinder, and initializeBussinessLogic creates the
 * RTBusinessLogic that the music finder calls are forwarded to. Until the business logic exists,
 * startMusicFinder returns false and the stop calls do nothing. uninitializeComponent stops the
 * business logic once it has been built.
 */
using IxroVex.AutoRipContext;
using ManagedInterfaces;

namespace AutoRip
{
    /// <summary>
    /// The radio component. Its business logic is built with initializeBussinessLogic; before that
    /// the wish hunting it offers through getInterfaces is answered by the business logic once it
    /// exists.
    /// </summary>
    public class AutoRipTormeraComponent : ITormeraComponent, IAutoRipper4MusicFinder
    {
        static AutoRipTormeraComponent instance;

        public static AutoRipTormeraComponent Instance()
        {
            if (instance == null)
                instance = new AutoRipTormeraComponent();
            return instance;
        }

        RTBusinessLogic businessLogic;

        private AutoRipTormeraComponent()
        {
        }

        /// <summary>
        /// Null until initializeBussinessLogic has run.
        /// </summary>
        public IRadioBussinessLogic GetBussinessLogic()
        {
            return businessLogic;
        }

        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
            collector.setInterface<IAutoRipper4MusicFinder>(this);
        }

        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            // Each call builds a new business logic from the host's interfaces and always reports
            // success; the finder and shutdown calls depend on this field.
            businessLogic = new RTBusinessLogic(tormeraInterfaces);
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        void ITormeraComponent.uninitializeComponent()
        {
            // Nothing is stopped when initializeBussinessLogic never ran; the field keeps its
            // reference afterwards.
            if (businessLogic != null)
            {
                businessLogic.Stop();
            }
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            // The host gets null, so this component offers no thread-safe operations.
            return null;
        }

        bool IAutoRipper4MusicFinder.startMusicFinder(System.Collections.Generic.IEnumerable<Wishlist.BaseWish> wishes, int sessionId)
        {
            // Returns false before the business logic is built; after that, the business logic's
            // own answer.
            return businessLogic != null && businessLogic.startMusicFinder(wishes, sessionId);
        }

        void IAutoRipper4MusicFinder.stopMusicFinder()
        {
            if (businessLogic != null)
            {
                businessLogic.stopMusicFinder();
            }
        }
    }
}
