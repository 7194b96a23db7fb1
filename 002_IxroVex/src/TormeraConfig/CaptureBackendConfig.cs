/*
 * Registers the capture backend's update source and update switch in the shared Config store with
 * their defaults. Each property reads the store on every access, so a changed value shows on the
 * next read.
 */
using BelsaTra.BaseServicesNet;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// Where the capture backend updates from and whether it updates at all.
	/// </summary>
	public class CaptureBackendConfig : ICaptureBackendConfig
	{
		public const string key_UpdateUrl = "MACHINE.CaptureBackend.UpdateUrl";
		public const string key_UpdateEnabled = "MACHINE.CaptureBackend.UpdateEnabled";

		public CaptureBackendConfig()
		{
			Config.Instance.Register(key_UpdateUrl, "http://update.tormera.example/CaptureBackend/MetaWebExInterface.dll");
			Config.Instance.Register(key_UpdateEnabled, true);
		}

		public string UpdateUrl
		{
			get { return Config.Instance.GetString(key_UpdateUrl); }
		}

		public bool UpdateEnabled
		{
			get { return Config.Instance.Is(key_UpdateEnabled); }
		}
	}
}
