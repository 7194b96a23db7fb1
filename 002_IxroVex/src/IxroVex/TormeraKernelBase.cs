using System;
using System.Collections.Generic;
using System.Threading;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace IxroVex
{
	/// <summary>
	/// Drives the components through the ITormeraComponent contract, in the order they were added
	/// (a component added twice is driven once): initializeComponent, getInterfaces, initializeBussinessLogic,
	/// notifications, uninitializeComponent. The second part (TormeraKernelBase.2.cs) starts the
	/// services around them: licence, Dialog API, login, discovery and the usage session.
	/// </summary>
	public abstract partial class TormeraKernelBase : ITormeraSettings
	{
		private readonly List<ITormeraComponent> components = new List<ITormeraComponent>();
		private bool businessLogicsInitialized;

		protected ITormeraConfig tormeraConfig;
		protected readonly InterfacesCollector interfacesCollector = new InterfacesCollector();
		protected ITormeraInterfaces tormeraInterfaces;

		/// <summary>
		/// True when an external launcher started the program hidden.
		/// </summary>
		public abstract bool IsStartedHiddenByICE();

		protected void addComponents(IEnumerable<ITormeraComponent> newComponents)
		{
			foreach (ITormeraComponent component in newComponents)
			{
				if (component != null && !components.Contains(component))
					components.Add(component);
			}
		}

		protected void removeAllComponents()
		{
			components.Clear();
		}

		/// <summary>
		/// Phases 1 and 2: every component initialises, then offers its interfaces; the services the
		/// components get are built from them.
		/// </summary>
		protected void initializeComponents()
		{
			foreach (ITormeraComponent component in components)
				component.initializeComponent(this);
			foreach (ITormeraComponent component in components)
				component.getInterfaces(interfacesCollector);
			tormeraInterfaces = new TormeraInterfaces(tormeraConfig, interfacesCollector);
		}

		/// <summary>
		/// Phase 3: every business logic starts; the first that fails stops the start (no main window).
		/// Then the components hear that all are up, and their thread-safe work runs off the UI thread.
		/// </summary>
		public bool initAllBusinessLogics(ITormeraSyncUiService syncUiService)
		{
			TormeraSync.TormeraSync.UiService = syncUiService;
			bool startedByICE = IsStartedHiddenByICE();
			foreach (ITormeraComponent component in components)
			{
				if (!component.initializeBussinessLogic(tormeraInterfaces, startedByICE))
				{
					Logger.Instance().WriteLog(LogLevels.ERROR, "Kernel: business logic of " + component.GetType().Name + " failed to start");
					return false;
				}
			}
			businessLogicsInitialized = true;
			notifyComponents(ETormeraNotifications.AllBusinessLogicsInitialized);
			foreach (ITormeraComponent component in components)
			{
				IComponentThreadSafeOperations operations = component.getComponentThreadSafeOperations();
				if (operations != null)
					ThreadPool.QueueUserWorkItem(state => runThreadSafeOperations(operations));
			}
			return true;
		}

		private static void runThreadSafeOperations(IComponentThreadSafeOperations operations)
		{
			try
			{
				operations.execute();
			}
			catch (Exception ex)
			{
				Logger.Instance().WriteLog(LogLevels.ERROR, "Kernel: thread-safe operations of " + operations.GetType().Name + " failed: " + ex.Message);
			}
		}

		public void notifyComponents(ETormeraNotifications notification)
		{
			foreach (ITormeraComponent component in components)
				component.onNotificationFromKernel(notification);
		}

		/// <summary>
		/// Every component is uninitialised, also when its business logic never started; then the usage
		/// session ends.
		/// </summary>
		public void uninitializeComponents()
		{
			if (businessLogicsInitialized)
				notifyComponents(ETormeraNotifications.ApplicationClosing);
			foreach (ITormeraComponent component in components)
			{
				try
				{
					component.uninitializeComponent();
				}
				catch (Exception ex)
				{
					Logger.Instance().WriteLog(LogLevels.ERROR, "Kernel: uninitializing " + component.GetType().Name + " failed: " + ex.Message);
				}
			}
			businessLogicsInitialized = false;
			UserDataEvents.StopSession();
		}
	}
}
