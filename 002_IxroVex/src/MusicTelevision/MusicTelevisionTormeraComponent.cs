/*
 * Creates the music-television and TV-programs business logic objects when the host calls
 * initializeBussinessLogic, and exposes them through getters. It then hands the host a data loader
 * that wraps the music logic. Every other interface callback is empty. Until initialization
 * succeeds, both getters and getComponentThreadSafeOperations return null.
 */
using IxroVex.Tabs;
using ManagedInterfaces;

namespace MusicTelevision
{
	public class MusicTelevisionTormeraComponent : ITormeraComponent
	{
		private MusicTelevisionBusinessLogic businessLogic;
		private TVPrograms.TVProgramsBusinessLogic tvProgramsBusinessLogic;

		public MusicTelevisionTormeraComponent()
		{
			businessLogic = null;
		}

		public MusicTelevisionBusinessLogic getBusinessLogic()
		{
			return businessLogic;
		}

		/// <summary>
		/// The TV programs browser of the same tab; null until initializeBussinessLogic has run.
		/// </summary>
		public TVPrograms.TVProgramsBusinessLogic getTVProgramsBusinessLogic()
		{
			return tvProgramsBusinessLogic;
		}

		void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
		{
		}

		void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
		{
		}

		void ITormeraComponent.getInterfaces(InterfacesCollector collector)
		{
		}
		bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
		{
			// Without a config neither object is created, so the component stays uninitialized and
			// the host receives false.
			if (tormeraInterfaces.getTormeraConfig() == null)
				return false;

			businessLogic = new MusicTelevisionBusinessLogic(tormeraInterfaces.getGlobalPlayerCLIHelper());
			tvProgramsBusinessLogic = new TVPrograms.TVProgramsBusinessLogic();

			return true;
		}

		void ITormeraComponent.uninitializeComponent()
		{
		}
		IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
		{
			// A loader is built only after successful initialization, and each call produces a new
			// loader around the same business logic.
			if (businessLogic == null)
				return null;

			return new MusicTelevisionDataLoader(businessLogic);
		}
	}
}
