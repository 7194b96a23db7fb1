using ManagedInterfaces;

namespace SearchMusic
{
    /// <summary>
    /// The music search component: its logic, plugins store and results data model are made when
    /// the kernel starts the business logic.
    /// </summary>
    public class SearchMusicTormeraComponent : ITormeraComponent
    {
        static SearchMusicTormeraComponent instance;

        public static SearchMusicTormeraComponent Instance()
        {
            if (instance == null)
                instance = new SearchMusicTormeraComponent();
            return instance;
        }

        SearchMusicTabBusinessLogic businessLogic;

        private SearchMusicTormeraComponent()
        {
        }

        /// <summary>
        /// Null until initializeBussinessLogic has run.
        /// </summary>
        public SearchMusicBusinessLogic getBusinessLogic()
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
            businessLogic = new SearchMusicTabBusinessLogic(tormeraInterfaces, new CatalogueSearchPluginsStore(), new SearchResultsDataModel());
            // Searches wait until the plugins store reports its plugins ready.
            businessLogic.PluginsStore.setPluginActions(businessLogic.onSearchPluginsInitialized, null);
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        void ITormeraComponent.uninitializeComponent()
        {
            if (businessLogic != null)
            {
                businessLogic.OnStopBeforeClosing();
                businessLogic.CleanUpSearchMusicBusinessLogic();
            }
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
