namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Represents Meta-Information of an item which is 'syncable' to the Tormera Cloud.
	/// </summary>
	public class SyncInfo
	{
		/// <summary>
		/// Represents the unique identifier that identifies one item within a specific collection of the Tormera Cloud.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// The timestamp of the last load/change operation. This value represents the number of <i>seconds since 1970</i>.
		/// </summary>
		public double Modified { get; set; }

		/// <summary>
		/// This int value expresses the item's position in a list of converted SyncInfo instances. It originated from an Mozilla Weave/Firefox-Sync GET response and is called `sortindex`.
		/// </summary>
		public int SortIndex { get; set; }

		/// <summary>
		/// Constructor for an SyncInfo instance. Values must be provided at initialization. Use the properties setter to update values.
		/// </summary>
		/// <param name="id">Represents the unique identifier that identifies one item within a specific collection of the Tormera Cloud.</param>
		/// <param name="modified">The timestamp of the last load/change operation. This value represents the number of <i>seconds since 1970</i>.</param>
		/// <param name="sortIndex">This int value expresses the item's position in a list of converted SyncInfo instances. It originated from an Mozilla Weave/Firefox-Sync GET response and is called `sortindex`.</param>
		public SyncInfo(string id, double modified, int sortIndex)
		{
			// The id is fixed for the lifetime of the instance; only Modified and SortIndex can
			// change after construction.
			Id = id;
			// Seconds since 1970 as a double, so fractional server timestamps such as
			// 1290035601.49 keep their fraction.
			Modified = modified;
			SortIndex = sortIndex;
		}
	}
}
