namespace ManagedInterfaces
{
	/// <summary>
	/// Where files dragged onto the organizer are, while a second device is active.
	/// </summary>
	public enum ETypeOfMODraggedFiles_SecondDeviceActivated
	{
		NoMOFiles,
		FirstDeviceFiles,
		SecondDeviceFiles
	}
}
