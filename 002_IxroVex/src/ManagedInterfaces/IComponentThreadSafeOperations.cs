namespace ManagedInterfaces
{
	/// <summary>
	/// Work of a component that may run on any thread; the kernel runs it off the UI thread once
	/// all business logics are up.
	/// </summary>
	public interface IComponentThreadSafeOperations
	{
		void execute();
	}
}
