namespace ManagedInterfaces
{
	/// <summary>
	/// Start-up settings the kernel hands to each component.
	/// </summary>
	public interface ITormeraSettings
	{
	}
}
