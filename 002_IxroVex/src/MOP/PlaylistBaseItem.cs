/*
 * Classifies PlaylistItemTypes values and defines the bindable base for playlist entries. The
 * helper puts types into last-played and session groups. PlaylistBaseItem adds a type, a name, an
 * edited name and two edit-state flags, each raising a notification only when its value changes.
 * All members are virtual, so derived items can override them.
 */
using SolneTor;
using ManagedInterfaces;


namespace MOP
{
	public static class PlaylistItemTypesHelper
	{
		public static bool IsLastPL(PlaylistItemTypes pl)
		{
			// Both the LastPL and LocalLastPL kinds count as last playlists.
			return pl == PlaylistItemTypes.LastPL || pl == PlaylistItemTypes.LocalLastPL;
		}
        public static bool IsSessionPL(PlaylistItemTypes pl)
        {
            // Six session kinds return true; every other value, including LastPL, returns false.
            switch (pl)
            {
            case PlaylistItemTypes.WishSessionPL:
            case PlaylistItemTypes.AutoripSessionPL:
            case PlaylistItemTypes.ConvertSessionPL:
            case PlaylistItemTypes.PodcastSessionPL:
            case PlaylistItemTypes.WebSessionPL:
            case PlaylistItemTypes.SearchSessionPL:
                return true;
            default:
                return false;
            }
        }
	}

	public class PlaylistBaseItem : ItemDisplayData
	{
        public virtual PlaylistItemTypes PlaylistItemType
        {
            get { return playlistItemType; }
            set
            {
                if (playlistItemType != value)
                {
					playlistItemType = value; 
					this.Notify("PlaylistItemType");
                }
            }
        }
        protected PlaylistItemTypes playlistItemType; 

		public virtual string PlaylistName
		{
			get { return playlistName; }
			// Uses string value equality, so assigning an equal string raises nothing.
			set
			{
				if (playlistName != value)
				{
					playlistName = value;
					this.Notify("PlaylistName");
				}
			}
		}
		protected string playlistName = null;

		/// <summary>
		/// Kept apart from PlaylistName, so an edit can be held without changing the current name.
		/// Nothing in this class copies one into the other or sets IsPlaylistNameModified.
		/// </summary>
		public virtual string EditedPlaylistName
		{
			get { return editedPlaylistName; }
			set
			{
				if (editedPlaylistName != value)
				{
					editedPlaylistName = value;
					this.Notify("EditedPlaylistName");
				}
			}
		}
		protected string editedPlaylistName = null;

		public virtual bool IsPlaylistNameEditable
		{
			get { return isPlaylistNameEditable; }
			set
			{
				if (isPlaylistNameEditable != value)
				{
					isPlaylistNameEditable = value;
					this.Notify("IsPlaylistNameEditable");
				}
			}
		}
		protected bool isPlaylistNameEditable = false;
		

		public virtual bool IsPlaylistNameModified
		{
			get { return isPlaylistNameModified; }
			set
			{
				if (isPlaylistNameModified != value)
				{
					isPlaylistNameModified = value;
					this.Notify("IsPlaylistNameModified");
				}
			}
		}
		protected bool isPlaylistNameModified = false;		
	}
}
