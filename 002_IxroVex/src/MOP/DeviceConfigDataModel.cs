/*
 * Describes the device configuration view. DeviceConfigItem is one bindable entry with a name, an
 * icon, a type and state flags, and DeviceConfigItemList is an observable collection of such
 * entries. DeviceConfigDataModel groups entries into a current device, its actions, and lists of
 * configured, new and export-only devices. The model's own scalar properties are plain
 * auto-properties that raise nothing when assigned. Callers therefore refill the model through
 * reset and the list properties, then call NotifyAll to push the state to bindings at once.
 */
using ManagedInterfaces;
using System;
using System.Collections.ObjectModel;

namespace MOP
{
	// ---------------------------------------------------------------

	public class DeviceConfigItem : BindableObject
	{
		public enum EDeviceType
		{
			Standard = 0,
			ImportExport,
			ExportOnly
		}

		public IntPtr deviceInfo;

		protected int iconIndex;
		public int IconIndex
		{
			set { SetAndNotify(ref iconIndex, value, "IconIndex"); }
			get { return iconIndex; }
		}

		protected string name;
		public string Name
		{
			set { SetAndNotify(ref name, value, "Name"); }
			get { return name; }
		}

		protected string description;
		public string Description
		{
			set { SetAndNotify(ref description, value, "Description"); }
			get { return description; }
		}

		/// <summary>
		/// Entries start enabled, and every other bool flag of an entry starts false.
		/// </summary>
		protected bool isEnabled = true;
		public bool IsEnabled
		{
			set { SetAndNotify(ref isEnabled, value, "IsEnabled"); }
			get { return isEnabled; }
		}

		protected bool isCurrent;
		public bool IsCurrent
		{
			set { SetAndNotify(ref isCurrent, value, "IsCurrent"); }
			get { return isCurrent; }
		}

		protected EDeviceType currentDeviceType;
		public EDeviceType CurrentDeviceType
		{
			set { SetAndNotify(ref currentDeviceType, value, "CurrentDeviceType"); }
			get { return currentDeviceType; }
		}


		protected bool isOffline;
		public bool IsOffline
		{
			set { SetAndNotify(ref isOffline, value, "IsOffline"); }
			get { return isOffline; }
		}

		protected bool isMouseOver;
		public bool IsMouseOver
		{
			set { SetAndNotify(ref isMouseOver, value, "IsMouseOver"); }
			get { return isMouseOver; }
		}
	}

	// ---------------------------------------------------------------

	public class DeviceConfigItemList : ObservableCollection<DeviceConfigItem>
	{
	}

	// ---------------------------------------------------------------

	public class DeviceConfigDataModel : BindableObject
	{
		public DeviceConfigItem currentDevice;

		/// <summary>
		/// Clears the model in place rather than replacing it. The four lists keep their instances,
		/// so bound views stay attached and receive the collections' own reset events. IsEmpty,
		/// EmptyText and CurrentDevice change silently until NotifyAll runs.
		/// </summary>
		public void reset()
		{
			IsEmpty                = false;
			EmptyText              = null;
			CurrentDevice          = null;
			CurrentDeviceActions.Clear();
			ConfiguredDevices.Clear();
			NewDevices.Clear();
			ExportOnlyDevices.Clear();
		}
		/// <summary>
		/// The Has... values are derived from CurrentDevice and the list counts and have no setter,
		/// so this method is where their changes are announced. IsFirstDevice and IsMoTab are not
		/// included.
		/// </summary>
		public void NotifyAll()
		{
			Notify("IsEmpty");
			Notify("EmptyText");
			Notify("HasCurrentDevice");
			Notify("CurrentDevice");
			Notify("HasConfiguredDevices");
			Notify("HasNewDevices");
			Notify("HasExportOnlyDevices");
		}


		public bool IsFirstDevice { get; set; }
		public bool IsMoTab { get; set; }

		public bool IsEmpty { get; set; }
		public string EmptyText { get; set; }

		public bool HasCurrentDevice 
		{ 
			get
			{
				return (CurrentDevice != null);
			}
		}

		public DeviceConfigItem CurrentDevice { get; set; }
		
		/// <summary>
		/// Each list is created once and exposed without a setter, so the same instance lives for
		/// the model's whole lifetime.
		/// </summary>
		DeviceConfigItemList currentDeviceActions = new DeviceConfigItemList();
		public DeviceConfigItemList CurrentDeviceActions 
		{ 
			get
			{
				return currentDeviceActions;
			}
		}

		public bool HasConfiguredDevices 
		{ 
			get
			{
				return (ConfiguredDevices.Count > 0);
			}
		}

		DeviceConfigItemList configuredDevices = new DeviceConfigItemList();
		public DeviceConfigItemList ConfiguredDevices 
		{ 
			get
			{
				return configuredDevices;
			}
		}

		public bool HasNewDevices 
		{ 
			get
			{
				return (NewDevices.Count > 0);
			}
		}
		DeviceConfigItemList newDevices = new DeviceConfigItemList();
		public DeviceConfigItemList NewDevices 
		{ 
			get
			{
				return newDevices;
			}
		}

		public bool HasExportOnlyDevices 
		{ 
			get
			{
				return (ExportOnlyDevices.Count > 0);
			}
		}
		DeviceConfigItemList exportOnlyDevices = new DeviceConfigItemList();
		public DeviceConfigItemList ExportOnlyDevices 
		{ 
			get
			{
				return exportOnlyDevices;
			}
		}

	}
}
