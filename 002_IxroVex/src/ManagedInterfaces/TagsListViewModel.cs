namespace ManagedInterfaces
{
	/// <summary>
	/// The tags found for a movie, to choose from.
	/// </summary>
	public class TagsListViewModel
	{
	}
}
