namespace ManagedInterfaces
{
	/// <summary>
	/// A view that shows news and reloads their URLs.
	/// </summary>
	public interface INewsRefresh
	{
		void RefreshNewsURLs();
	}
}
