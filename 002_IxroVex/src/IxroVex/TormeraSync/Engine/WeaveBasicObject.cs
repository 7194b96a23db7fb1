namespace IxroVex.TormeraSync.Engine
{
	/// <summary>
	/// One record of a sync collection as the storage server keeps it (Weave/Firefox-Sync basic object).
	/// </summary>
	public class WeaveBasicObject
	{
		public string id;
		/// <summary>Seconds since 1970 of the last change on the server.</summary>
		public double modified;
		public int sortindex;
		/// <summary>The JSON text of the payload object.</summary>
		public string payload;
	}
}
