namespace ManagedInterfaces
{
	/// <summary>
	/// Settings of video capture.
	/// </summary>
	public interface ICaptureVideoConfig
	{
	}
}
