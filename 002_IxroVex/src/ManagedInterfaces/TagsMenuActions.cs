namespace ManagedInterfaces
{
	/// <summary>
	/// The actions of the tags menu.
	/// </summary>
	public enum TagsMenuActions
	{
		SaveTags,
		UndoTags
	}
}
