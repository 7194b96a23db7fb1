/*
 * Extends PlaylistBaseItem with a playlist identifier, three track counters and three playing or
 * selection flags. Each is a virtual property that raises a notification named after itself, and
 * only when the new value differs from the stored one.
 */
using SolneTor;
using ManagedInterfaces;

namespace MOP
{
	public class PlaylistItem : PlaylistBaseItem
	{
		public virtual string UUID
        {
            get { return this.uuid; }
            set
            {
                if (this.uuid != value)
                {
                    this.uuid = value;
                    this.Notify("UUID");
                }
            }
		}
		protected string uuid;

		/// <summary>
		/// Stored exactly as given. No relation between TotalTracks, UnavailableTracks and
		/// NewTracks, such as one bounding another, is enforced here.
		/// </summary>
		public virtual int TotalTracks
		{
			get { return this.totalTracks; }
			set
			{
				if (totalTracks != value)
				{
					totalTracks = value;
					this.Notify("TotalTracks");
				}
			}
		}
		protected int totalTracks = 0;

		public virtual int UnavailableTracks
		{
			get { return this.unavailableTracks; }
			set
			{
				if (unavailableTracks != value)
				{
					unavailableTracks = value;
					this.Notify("UnavailableTracks");
				}
			}
		}
		protected int unavailableTracks = 0;

		public virtual int NewTracks
		{
			get { return this.newTracks; }
			set
			{
				if (newTracks != value)
				{
					newTracks = value;
					this.Notify("NewTracks");
				}
			}
		}
		protected int newTracks = 0;

		/// <summary>
		/// Marks this playlist as the playing one. Nothing here clears the flag on other items.
		/// </summary>
		public virtual bool IsPlayingItem
		{
			get { return isPlayingItem; }
			set
			{
				if (isPlayingItem != value)
				{
					isPlayingItem = value;
					this.Notify("IsPlayingItem");
				}
			}
		}
		protected bool isPlayingItem = false;

		/// <summary>
		/// Two independent selection flags: setting one leaves the other unchanged.
		/// </summary>
		public virtual bool IsSelectedInMP
		{
			get { return isSelectedInMP; }
			set
			{
				if (isSelectedInMP != value)
				{
					isSelectedInMP = value;
					this.Notify("IsSelectedInMP");
				}
			}
		}
		protected bool isSelectedInMP = false;

		public virtual bool IsSelectedInTabPL
		{
			get { return isSelectedInTabPL; }
			set
			{
				if (isSelectedInTabPL != value)
				{
					isSelectedInTabPL = value;
					this.Notify("IsSelectedInTabPL");
				}
			}
		}
		protected bool isSelectedInTabPL = false;
	}
}
