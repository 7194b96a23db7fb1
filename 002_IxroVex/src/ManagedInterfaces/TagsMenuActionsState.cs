using System;

namespace ManagedInterfaces
{
	/// <summary>
	/// Which tags menu actions are enabled.
	/// </summary>
	[Flags]
	public enum TagsMenuActionsState
	{
		None = 0,
		SaveTags = 1,
		UndoTags = 2
	}
}
