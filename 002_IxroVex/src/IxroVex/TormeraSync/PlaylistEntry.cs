namespace IxroVex.TormeraSync
{
	/// <summary>
	/// One track of a synchronized playlist.
	/// </summary>
	public class PlaylistEntry
	{
		private string uuid = string.Empty;

		/// <summary>The UUID of the playlist (PlaylistDescription) the entry belongs to.</summary>
		public string PlaylistId { get; set; }

		/// <summary>The track's file.</summary>
		public string Path { get; set; }

		/// <summary>Kept in the payload so a removal reaches the other devices.</summary>
		public bool Deleted { get; set; }

		public bool IsDeleted() { return Deleted; }

		public void SetDeleted() { Deleted = true; }

		public void SetUUID(string uuid) { this.uuid = uuid; }
	}
}
