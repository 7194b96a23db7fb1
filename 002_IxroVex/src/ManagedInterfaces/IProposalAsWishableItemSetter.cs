namespace ManagedInterfaces.SearchMusic
{
	/// <summary>
	/// Business logic that turns search proposals into wishable items.
	/// </summary>
	public interface IProposalAsWishableItemSetter
	{
	}
}
