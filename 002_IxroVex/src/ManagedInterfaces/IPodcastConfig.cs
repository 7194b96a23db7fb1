namespace ManagedInterfaces
{
	/// <summary>
	/// Podcast settings.
	/// </summary>
	public interface IPodcastConfig
	{
		string PodcastFolder { get; }
	}
}
