namespace IxroVex.TormeraSync
{
	/// <summary>
	/// A synchronized playlist; its entries name it by its UUID.
	/// </summary>
	public class PlaylistDescription
	{
		private string uuid = string.Empty;

		public string Name { get; set; }

		/// <summary>Kept in the payload so a removal reaches the other devices.</summary>
		public bool Deleted { get; set; }

		public bool IsDeleted() { return Deleted; }

		public void SetDeleted() { Deleted = true; }

		/// <summary>The sync id, set when the playlist is added to or read from the collection.</summary>
		public string GetUUID() { return uuid; }

		public void SetUUID(string uuid) { this.uuid = uuid; }
	}
}
