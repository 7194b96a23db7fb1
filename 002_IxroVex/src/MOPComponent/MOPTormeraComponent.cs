using System;
using System.IO;
using BelsaTra.Utils;
using IxroVex;
using ManagedInterfaces;
using MOP;
using SolneTor;

namespace MOPComponent
{
    /// <summary>
    /// The music organizer component. The collection exists from the constructor, because the
    /// post-processing queue is built on it right after; the organizer, the tab and the mini player
    /// logic are set in MoTabHolder, where the other tabs and the views find them.
    /// </summary>
    public class MOPTormeraComponent : ITormeraComponent
    {
        private readonly MusicCollection musicCollection;
        private readonly MusicOrganizerManaged organizer;
        private readonly MoTabBusinessLogic moTabBusinessLogic;
        private readonly MiniPlayerBusinessLogic miniPlayerBusinessLogic;
        private readonly TormeraShareWrapper shareWrapper;

        public MOPTormeraComponent()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelsaTra", "Tormera_" + GenUtils.GetVelraTixGeneration()))
        {
        }

        /// <summary>
        /// The collection and the view settings are kept in dataFolder.
        /// </summary>
        public MOPTormeraComponent(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            musicCollection = new MusicCollection(Path.Combine(dataFolder, "MusicCollection.json"));
            organizer = new MusicOrganizerManaged(musicCollection);
            shareWrapper = new TormeraShareWrapper(musicCollection);
            moTabBusinessLogic = new MoTabBusinessLogic(organizer, new MoConfig(Path.Combine(dataFolder, "MusicOrganizerViews.json")));
            miniPlayerBusinessLogic = new MiniPlayerBusinessLogic(organizer);

            MoTabHolder.MusicOrganizerManaged = organizer;
            MoTabHolder.MoTabBusinessLogic = moTabBusinessLogic;
            MoTabHolder.MiniPlayerBusinessLogic = miniPlayerBusinessLogic;
            ItemDisplayData.MOP_ItemDisplayActionsExecutor = moTabBusinessLogic;
        }

        /// <summary>
        /// The collection finished post-processing jobs add their files to.
        /// </summary>
        public MusicCollection getMoInterfaceForPPQ()
        {
            return musicCollection;
        }

        public IMoTabBusinessLogic getMoTabBusinessLogic()
        {
            return moTabBusinessLogic;
        }

        public IMiniPlayerBusinessLogic getMiniPlayerBusinessLogic()
        {
            return miniPlayerBusinessLogic;
        }

        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
        }

        /// <summary>
        /// Starts listening to the wishlist, the server's local-track queries and its Anywhere changes,
        /// and reads the music folders again.
        /// </summary>
        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            organizer.start(tormeraInterfaces);
            organizer.scanMusicCollection(null);
            shareWrapper.startSharing();
            miniPlayerBusinessLogic.getDataModel().AnywhereInfoObj.Initialize(shareWrapper);
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        void ITormeraComponent.uninitializeComponent()
        {
            organizer.stop();
            shareWrapper.stopSharing();
            miniPlayerBusinessLogic.getDataModel().AnywhereInfoObj.Uninitialize();
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
