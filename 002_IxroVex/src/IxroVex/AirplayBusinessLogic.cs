/*
 * Sends audio to Airplay speakers found on the network by Bonjour. A single shared instance runs a
 * resolver for "_raop._tcp" services, hands found and removed services to AirplayDataModel, and
 * opens one RAOPClient for the device chosen by display name. Buffers and the current playing item
 * go to that client only while AirplayDataModel reports Airplay as active. Volume and mute changes
 * from the global player are stored and pushed to the current client. The client reference sits
 * behind a lock, so callers on other threads read it through the getter and setter.
 */
using Network.Bonjour;
using Network.Dns;
using Network.ZeroConf;
using BelsaTra.Utils;
using System;

namespace IxroVex
{
	public class AirplayBusinessLogic : GlobalPlayer.IVolumeControlListener
	{
		/// <summary>
		/// Static and shared across starts; null means Airplay is stopped.
		/// </summary>
		private static BonjourServiceResolver bsr;
		private RAOPClient clientInstance;
		private object synchObject = new object();
		private bool isMuted;
		private int volumePercent;

		public static AirplayBusinessLogic Instance { get; private set; }

		static AirplayBusinessLogic()
		{
			Instance = new AirplayBusinessLogic();
		}

		public void Resume()
		{
			Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : Resuming ...");
			StartAirplay();
		}

		public void StartAirplay()
		{
			// The volume listener is added only on the first start after a stop, so a restart does
			// not register it twice.
			if (bsr == null)
			{
				GlobalPlayer.GlobalPlayerControlsDataModel.Instance.addVolumeControlListener(this);
				Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : starting bonjour service resolver ...");
			}
			else
			{
				bsr.Dispose();
				Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : RE-starting bonjour service resolver ...");
			}

			bsr = new BonjourServiceResolver();
			bsr.ServiceFound += onServiceFound;
			bsr.ServiceRemoved += onServiceRemoved;
			try
			{
				bsr.Resolve("_raop._tcp");
			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.LOG_ERROR, "Error in StartAirplay: " + e.Message);
			}
		}

		private void onServiceFound(IService service)
		{
			AirplayDataModel.Instance.addService(service);
		}

		private void onServiceRemoved(IService service)
		{
			// A true result means the removed service was the device in use, so its client is
			// dropped.
			if (AirplayDataModel.Instance.removeService(service))
			{
				//if current device is removed disconnect it
				disconnectCurrentRAOPClient();
			}
		}

		public void StopAirplay()
		{
			if (bsr == null)
			{
				//was not started
				return;
			}

			// Removing the listener here lets the next StartAirplay add it again without
			// duplicates.
			GlobalPlayer.GlobalPlayerControlsDataModel.Instance.removeVolumeControlListener(this);

			disconnectCurrentRAOPClient();

			Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : stopping bonjour service resolver ...");
			bsr.Dispose();
			bsr = null;
		}

		public bool useAirplayDevice(string deviceDisplayName)
		{
			// Any existing client is closed before choosing, so an empty name just disconnects and
			// reports success.
			disconnectCurrentRAOPClient();
			if (string.IsNullOrEmpty(deviceDisplayName))
			{
				return true;
			}
			//returns ipv6 or ipv4
			var ep = AirplayDataModel.Instance.getDeviceEndPoint(deviceDisplayName);
			if (ep != null)
			{
				var usableIP = string.Empty;
				foreach (var ip in ep.Addresses)
				{
					Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : choosing: " + deviceDisplayName + ". with IP: " + ip.ToString());
					//take a v4 address
					if (ip.ToString().Contains(".") && !ip.ToString().StartsWith("169."))
					{
						usableIP = ip.ToString();
					}
				}
				Logger.Instance().WriteLog(LogLevels.LOG_INFO, "Airplay : using " + usableIP);

				if (initRAOPClient(usableIP, ep.Port))
				{
					AirplayDataModel.Instance.IsAirplayActive = true;
					AirplayDataModel.Instance.CurrentAirplayDevice = deviceDisplayName;
					return true;
				}
			}
			return false;
		}

		private RAOPClient getCurrentRAOPClient()
		{
			lock (this.synchObject)
			{
				return this.clientInstance;
			}
		}

		private void setCurrentRAOPClient(RAOPClient value)
		{
			lock (this.synchObject)
			{
				this.clientInstance = value;
			}
		}

		private bool initRAOPClient(string Host, int port)
		{
			if (!string.IsNullOrEmpty(Host))
			{
				var newClientInstance = new RAOPClient(Host, port);
				if (newClientInstance.Connect())
				{
					// Volume is set before the client is published, so the first buffers already
					// play at the current level, or at 0 when muted.
					newClientInstance.setVolumePercent(this.isMuted ? 0 : this.volumePercent);
					this.setCurrentRAOPClient(newClientInstance);
					return true;
				}
			}
			return false;
		}

		private void disconnectCurrentRAOPClient()
		{
			AirplayDataModel.Instance.IsAirplayActive = false;
			AirplayDataModel.Instance.CurrentAirplayDevice = string.Empty;
			// The client is swapped to null before Disconnect, so other threads stop using it
			// while it shuts down.
			var clientToDispose = this.getCurrentRAOPClient();
			this.setCurrentRAOPClient(null);
			if (clientToDispose != null)
			{
				clientToDispose.Disconnect();
			}
		}

		public bool processBuffer(byte[] buffer)
		{
			// Returns true whenever Airplay is active, even with no client or when a buffer is
			// skipped during reconnect; false only when inactive.
			if (AirplayDataModel.Instance.IsAirplayActive)
			{
				RAOPClient ci = getCurrentRAOPClient();
				if (ci != null)
				{
					if (!ci.IsConnected() && !ci.IsConnecting())
					{
						ci.Disconnect();
						ci.Connect();
					}
					if (ci.IsConnected())
					{
						// A pause time above 5000 forces a reconnect, and that buffer is dropped.
						if (ci.getPauseTime() > 5000L)
						{
							ci.Disconnect();
							ci.Connect();
							return true;
						}
						ci.processBuffer(buffer);
					}
				}
				return true;
			}
			return false;
		}

		private void updateVolumeInCurrentClient()
		{
			RAOPClient ci = getCurrentRAOPClient();
			if (ci != null)
			{
				ci.setVolumePercent(this.isMuted ? 0 : this.volumePercent);
			}
		}

		void GlobalPlayer.IVolumeControlListener.setMuted(bool isMuted)
		{
			this.isMuted = isMuted;
			this.updateVolumeInCurrentClient();
		}

		void GlobalPlayer.IVolumeControlListener.setVolume(int volumePercent)
		{
			this.volumePercent = volumePercent;
			this.updateVolumeInCurrentClient();
		}

		public void clearBuffers()
		{
			RAOPClient ci = getCurrentRAOPClient();
			if (ci != null)
			{
				ci.clearBufferQueue();
			}
		}

		public void setCurrentPlayingItem(GlobalPlayer.PlayableItem item)
		{
			if (AirplayDataModel.Instance.IsAirplayActive)
			{
				RAOPClient ci = getCurrentRAOPClient();
				if (ci != null)
				{
					ci.setCurrentPlayingItem(item);
				}
			}
		}
	}
}
