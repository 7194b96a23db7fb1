namespace IxroVex
{
	/// <summary>
	/// The run state of the program: shutting down (and whether the external launcher asked for it),
	/// and whether an operation runs that must not be interrupted by a dialog or a player change.
	/// </summary>
	public class TormeraStatus
	{
		public static TormeraStatus Instance { get; } = new TormeraStatus();

		public bool ShutDownInProgress { get; set; }

		public bool IsShutDownByICE { get; set; }

		public bool IsCriticalOperationInProgress { get; set; }
	}
}
