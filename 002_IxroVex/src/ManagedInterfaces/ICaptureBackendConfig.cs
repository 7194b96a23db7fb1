namespace ManagedInterfaces
{
	/// <summary>
	/// Where the capture backend updates from.
	/// </summary>
	public interface ICaptureBackendConfig
	{
		string UpdateUrl { get; }

		bool UpdateEnabled { get; }
	}
}
