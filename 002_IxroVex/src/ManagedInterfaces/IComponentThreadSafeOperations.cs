namespace ManagedInterfaces
{
	/// <summary>
	/// Operations of a component that other threads may call.
	/// </summary>
	public interface IComponentThreadSafeOperations
	{
	}
}
