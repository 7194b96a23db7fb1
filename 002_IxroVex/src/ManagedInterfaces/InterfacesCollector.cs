namespace ManagedInterfaces
{
	/// <summary>
	/// Where the components register the interfaces they offer while the kernel calls getInterfaces.
	/// </summary>
	public class InterfacesCollector
	{
	}
}
