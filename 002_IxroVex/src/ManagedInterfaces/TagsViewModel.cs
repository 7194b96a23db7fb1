namespace ManagedInterfaces
{
	/// <summary>
	/// The tags of a movie: its poster and the user's tags.
	/// </summary>
	public class TagsViewModel
	{
	}
}
