namespace ManagedInterfaces
{
	/// <summary>
	/// Settings of audio capture.
	/// </summary>
	public interface ICaptureAudioConfig
	{
	}
}
