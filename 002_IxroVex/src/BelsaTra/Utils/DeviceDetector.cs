using System;
using System.Collections.Generic;
using System.Management;

namespace BelsaTra.Utils
{
	/// <summary>
	/// Lists the portable devices (players, phones) connected to the PC, as Windows' device list
	/// shows them.
	/// </summary>
	public class DeviceDetector
	{
		public class DetectedDevice
		{
			public string name;
			/// <summary>
			/// The device's system where its name tells it (Apple's players and phones: iOS); else null.
			/// </summary>
			public string os;
			public string vendor;
		}

		/// <summary>
		/// Empty when the device list can't be read.
		/// </summary>
		public List<DetectedDevice> GetDetectedDevices()
		{
			List<DetectedDevice> devices = new List<DetectedDevice>();
			try
			{
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, Manufacturer FROM Win32_PnPEntity WHERE PNPClass = 'WPD'"))
				{
					foreach (ManagementBaseObject device in searcher.Get())
					{
						DetectedDevice dv = new DetectedDevice();
						dv.name = device["Name"] as string;
						dv.vendor = device["Manufacturer"] as string;
						if (dv.name != null && (dv.name.StartsWith("iPhone") || dv.name.StartsWith("iPad") || dv.name.StartsWith("iPod")))
						{
							dv.os = "iOS";
						}
						devices.Add(dv);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Instance().WriteLog(LogLevels.l_WARN, "DeviceDetector: " + ex.Message);
			}
			return devices;
		}
	}
}
