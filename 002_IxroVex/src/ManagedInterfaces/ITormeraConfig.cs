namespace ManagedInterfaces
{
	/// <summary>
	/// The typed configuration, split into sections.
	/// </summary>
	public interface ITormeraConfig
	{
		ICommonConfig getCommonConfig();

		ICaptureBackendConfig getCaptureBackendConfig();

		IAutoRipConfig getAutoRipConfig();

		IPodcastConfig getPodcastConfig();
	}
}
