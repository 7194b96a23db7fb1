using System;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// One track of the last played list.
	/// </summary>
	public class LastPlaylistEntry
	{
		private string uuid = string.Empty;

		public DateTime CreationTime { get; set; }

		/// <summary>The track's file.</summary>
		public string Path { get; set; }

		/// <summary>Kept in the payload so a removal reaches the other devices.</summary>
		public bool Deleted { get; set; }

		public bool IsDeleted() { return Deleted; }

		public void SetDeleted() { Deleted = true; }

		public void SetUUID(string uuid) { this.uuid = uuid; }
	}
}
