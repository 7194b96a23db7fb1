namespace ManagedInterfaces
{
	/// <summary>
	/// Settings of video capture.
	/// </summary>
	public interface ICaptureVideoConfig
	{
		/// <summary>
		/// Whether the recording analyses audio/video sync (shown in the debug view).
		/// </summary>
		bool VSyncAnalysis { get; set; }
	}
}
