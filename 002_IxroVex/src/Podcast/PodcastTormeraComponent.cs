/*
 * Plugs podcast support into the host's component interface, where most callbacks do nothing.
 * initializeBussinessLogic creates the podcast business logic and registers it with the shared
 * display and player singleton. uninitializeComponent shuts the podcasts down, and
 * getBusinessLogic returns null until initialization has run.
 */
using IxroVex;
using Microsoft.Win32;

namespace Podcast
{
	public class PodcastTormeraComponent : ManagedInterfaces.ITormeraComponent
	{
		private PodcastBusinessLogic businessLogic = null;

		void ManagedInterfaces.ITormeraComponent.initializeComponent(ManagedInterfaces.ITormeraSettings tormeraSettings)
		{
		}

		void ManagedInterfaces.ITormeraComponent.getInterfaces(ManagedInterfaces.InterfacesCollector collector)
		{
		}

		bool ManagedInterfaces.ITormeraComponent.initializeBussinessLogic(ManagedInterfaces.ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
		{
			// Each call creates and registers a fresh instance, replacing any earlier one, and
			// always reports success.
			businessLogic = new PodcastBusinessLogic(tormeraInterfaces);
			ItemDisplayAndPlayerBusinessLogic.Instance.setPodcastBusinessLogic(businessLogic);
			return true;
		}

		void ManagedInterfaces.ITormeraComponent.onNotificationFromKernel(ManagedInterfaces.ETormeraNotifications notification)
		{
		}

        void ManagedInterfaces.ITormeraComponent.uninitializeComponent()
        {
			// Skips shutdown when business logic was never created.
			if (businessLogic != null)
			{
		        businessLogic.unitializePodcasts();
			}
        }
        
        ManagedInterfaces.IComponentThreadSafeOperations ManagedInterfaces.ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }

		public PodcastBusinessLogic getBusinessLogic()
		{
			return businessLogic;
		}
	}
}
