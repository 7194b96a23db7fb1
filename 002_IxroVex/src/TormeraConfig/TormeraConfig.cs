using System;
using System.Net;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// The program's configuration: typed sections over the keys of the Config store (Config.Instance,
	/// initialised by Main before this is made). Each section registers its keys with their defaults.
	/// </summary>
	public class TormeraConfig : ITormeraConfig
	{
		private readonly CommonConfig commonConfig = new CommonConfig();
		private readonly CaptureBackendConfig captureBackendConfig = new CaptureBackendConfig();
		private readonly AutoRipConfig autoRipConfig = new AutoRipConfig();
		private readonly PodcastConfig podcastConfig = new PodcastConfig();

		public ICommonConfig getCommonConfig()
		{
			return commonConfig;
		}

		public ICaptureBackendConfig getCaptureBackendConfig()
		{
			return captureBackendConfig;
		}

		public IAutoRipConfig getAutoRipConfig()
		{
			return autoRipConfig;
		}

		public IPodcastConfig getPodcastConfig()
		{
			return podcastConfig;
		}

		/// <summary>
		/// The proxy the program's own requests take: the configured one ("host:port"), else the system's.
		/// </summary>
		public IWebProxy getTormeraHttpProxy()
		{
			string proxy = commonConfig.getTormeraHttpProxy();
			if (String.IsNullOrEmpty(proxy))
				return WebRequest.GetSystemWebProxy();
			return new WebProxy(proxy, true);
		}

		/// <summary>
		/// Writes every registered key with its value into the log; the password stays out.
		/// </summary>
		public void WriteConfigKeysToLog()
		{
			Logger.Instance().WriteLog(LogLevels.INFO, "Config keys in use:" + Environment.NewLine +
				Config.Instance.ToString("^(?!" + CommonConfig.key_LoginPassword.Replace(".", "\\.") + "$)"));
		}

		/// <summary>
		/// The store writes every change at once, so nothing is left to flush when the program ends.
		/// </summary>
		public void UninitializeRSConfig()
		{
			Logger.Instance().WriteLog(LogLevels.VERBOSE, "TormeraConfig: closed");
		}
	}
}
